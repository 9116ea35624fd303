/*
 * First-time-experience message panel, created through PanelHelper with mobile-constrained
 * scaling. It shows and hides a message section and plays either a tap tween or a close tween on
 * one shared UIPlayTween. It can also spawn a coin flair and wait until that flair's tween
 * finishes.
 */
using System.Collections;


using UnityEngine;



public class FTEMessagePanel : BasePanel
{
    // Prefabs
    public GameObject coinFlairPrefab;

    // Sections
    public GameObject messageSection;

    // Labels
    public UILabel messageLabel;

    // Animations
    public int tapTween;
    public int closeTween;
    public UIPlayTween playTween;

    public static FTEMessagePanel Create()
    {
        return PanelHelper.Create<FTEMessagePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public IEnumerator Intro()
    {
        // Only waits two seconds and then ends.
        yield return new WaitForSeconds(2);
    }

    public void SetAndShowMessage(string message)
    {
        messageLabel.text = message;
        ShowMessage();
    }

    public void ShowTap()
    {
        // The group is set before Play because one UIPlayTween serves both the tap group and the
        // close group.
        playTween.tweenGroup = tapTween;
        playTween.Play(true);
    }

    public void CloseMessage()
    {
        playTween.tweenGroup = closeTween;
        playTween.Play(true);
    }

    public void HideMessage()
    {
        messageSection.SetActive(false);
    }

    public void ShowMessage()
    {
        messageSection.SetActive(true);
    }

    /// <summary>
    /// The coroutine ends only after the flair tween's onFinished fires. The flair object stays a
    /// child of the panel afterwards.
    /// </summary>
    public IEnumerator ShowFlair()
    {
        var isFinished = false;
        GameObject flairObject = NGUITools.AddChild(gameObject, coinFlairPrefab);

        var flairTween = flairObject.GetComponent<UIPlayTween>();
        EventDelegate.Add(flairTween.onFinished, delegate
        {
            isFinished = true;
        });
        flairTween.Play(true);

        while (!isFinished)
        {
            yield return null;
        }
    }
}
