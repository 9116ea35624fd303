/*
 * Returns a click listener for the three friend tab toggles and shows or hides the header with a
 * tween group. Init does nothing.
 */
using UnityEngine;

/// <summary>
/// Handles the toggle between the Friend's tabs.
/// </summary>
public class FriendShellPanel : BasePanel {
    #region Variables
    [Header("Toggles")]
    public UIToggle friendListToggle;
    public UIToggle referBonusToggle;
    public UIToggle addFriendsToggle;

    [Header("Animation")]
    public UIPlayTween playTween;
    public int hideHeaderTweenGroup = 601;
    #endregion

    public static FriendShellPanel Create() {
        FriendShellPanel panel = PanelHelper.Create<FriendShellPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

        return panel;
    }

    public ClickListener CreateClickListener() {
        ClickListener c = new ClickListener();

        c.Attach(this.friendListToggle);
        c.Attach(this.referBonusToggle);
        c.Attach(this.addFriendsToggle);

        return c;
    }

    public void Init() {
    }

    public void ShowHeader(bool show) {
        playTween.tweenGroup = this.hideHeaderTweenGroup;
        // Showing plays the hide group in reverse and hiding plays it forward. Whatever
        // tweenTarget is already set on playTween is used.
        playTween.Play(!show);
    }
}
