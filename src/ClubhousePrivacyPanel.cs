/*
 * Runs the modal that picks public or private access for a clubhouse. Init plays the "on" tween
 * group and sets the two SelectionButtons from the current privacy flag. ClosePanel plays the
 * "off" group and yields until it ends, so a caller that waits on it can remove the panel
 * afterward. Clicks on close, public and private reach the caller through the ClickListener.
 */
using UnityEngine;
using System.Collections;

public class ClubhousePrivacyPanel : BasePanel 
{
    [Header("Buttons")]
    public UIButton closeButton;
    public SelectionButton publicButton;
    public SelectionButton privateButton;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int privacyModalOnTweenGroup = 1;
    public int privacyModalOffTweenGroup = 2;

    public static ClubhousePrivacyPanel Create()
    {
        return PanelHelper.Create<ClubhousePrivacyPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach (closeButton);
        listener.Attach (publicButton.button);
        listener.Attach (privateButton.button);

        return listener;
    }

    public void Init(bool isPrivateClubhouse)
    {
        playTween.tweenGroup = privacyModalOnTweenGroup;
        playTween.Play (true);
        // The flag is passed as-is to the public button and inverted for the private one. For a
        // private clubhouse the public button gets true and the private button false, so the
        // private option is the one shown checked and made unpressable.
        publicButton.Init (isPrivateClubhouse);
        privateButton.Init (!isPrivateClubhouse);
    }

    public IEnumerator ClosePanel()
    {
        yield return StartCoroutine (PlayTweenHelper.PlayTweenAndWaitForFinish (playTween, privacyModalOffTweenGroup, AnimationOrTween.Direction.Forward));
    }

    /// <summary>
    /// A pressable option that shows either a checked set or an unchecked set of sprites.
    /// </summary>
    [System.Serializable]
    public class SelectionButton
    {
        [Header("Buttons")]
        public UIButton button;

        [Header("Sprites")]
        public UISprite checkmark;
        public UISprite checkmarkOff;
        public UISprite background;
        public UISprite backgroundOff;

        public void Init(bool isActive)
        {
            // False means the option already matches the current setting: its collider is disabled
            // so it cannot be pressed, and the checkmark and background sprites are shown instead
            // of their "Off" counterparts.
            if (isActive == false)
                    button.GetComponent<BoxCollider2D>().enabled = false;
            checkmark.gameObject.SetActive (isActive == false);
            checkmarkOff.gameObject.SetActive (isActive == true);
            background.gameObject.SetActive (isActive == false);
            backgroundOff.gameObject.SetActive (isActive == true);
        }
    }
}
