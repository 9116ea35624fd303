/*
 * Shows a one-off banner message. Create can first play tween group 2 to offset the banner.
 * ShowMessage then colours the background, writes the uppercased text into the main label and both
 * echo labels, plays the main tween, and waits for it to end plus messageTimeOnScreen seconds
 * before invoking the callback.
 */
using System.Collections;
using UnityEngine;

public class InGameMessagePanel : BasePanel
{
    [Header("Labels")]
    public UILabel message;
    public UILabel echo;
    public UILabel echo2;

    [Header("Sprites")]
    public UISprite background;
    public UIPlayTween playTween;
    public float messageTimeOnScreen = 2.5f;

    public static InGameMessagePanel Create(string message, Color color, System.Action OnTweenFinished, bool offsetMessage)
    {
        var panel = PanelHelper.Create<InGameMessagePanel>("InGameMessagePanel", UIRoot.Scaling.ConstrainedOnMobiles);

        if (offsetMessage)
        {
            // The main group is saved and restored, so only group 2 plays here and the later main
            // play uses the original group.
            var mainTweenGroup = panel.playTween.tweenGroup;
            panel.playTween.tweenGroup = 2;
            panel.playTween.Play(true);
            panel.playTween.tweenGroup = mainTweenGroup;
        }

        panel.Show(message, color, OnTweenFinished);
        return panel;
    }

    void Show(string message, Color color, System.Action OnTweenFinished)
    {
        StartCoroutine(ShowMessage(message, color, OnTweenFinished));
    }

    IEnumerator ShowMessage(string message, Color color, System.Action OnTweenFinished)
    {
        background.color = color;

        var tweenFinished = false;
        // Set all labels and force caps.
        var allCapsMessage = message.ToUpper();
        this.message.text = allCapsMessage;
        echo.text = allCapsMessage;
        echo2.text = allCapsMessage;

        // The true argument registers a one-shot callback, so a replayed tween does not keep
        // stacking handlers.
        EventDelegate.Add(playTween.onFinished, () =>
        {
            tweenFinished = true;
        }, true);

        playTween.Play(true);
        while (!tweenFinished) yield return null;

        // With the default 2.5, the callback fires 2.5 s after the tween ends.
        yield return new WaitForSeconds(messageTimeOnScreen);
        OnTweenFinished();
    }
}
