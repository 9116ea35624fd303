/*
 * Shows the user's referral code, the invite reward and invites left, a row of promo cards and a
 * rotary dial, and reformats whatever is typed into the friend code field. Create registers
 * OnCodeInputChange on the input's onChange, and OnDestroy removes it again. Init fills the
 * labels, adds the promo cards and starts the dial one frame later. The panel keeps one
 * ClickListener: CreateClickListener attaches the three buttons to it, and InitPromos adds the
 * prize card's view button to the same instance.
 */
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Handles code input and displaying promotional reward for accessing friends.
/// </summary>
public class FriendAddPanel : BasePanel {
    #region Variables
    /// <summary>
    /// Holds the last formatted value, so the next change can be compared by length to tell one
    /// typed character from a larger jump.
    /// </summary>
    private string previousCodeInputValue = string.Empty;

    public GameObject inviteRewardSection;

    [Header("Buttons")]
    public UIButton inviteButton;
    public UIButton copyButton;
    public UIButton enterButton;

    [Header("Labels")]
    public UILabel referralCodeLabel;
    public UILabel inviteCoinsReward;
    public UILabel inviteRemaining;

    [Header("Inputs")]
    public UIInput codeInput;

    [Header("Promos")]
    public GameObject friendPromoPitcherPrefab;
    public GameObject friendPromorPrizePrefab;
    public UIGrid promoGrid;
    public UICenterOnChild centerChild;
    public RotaryDial rotaryDial;
    [HideInInspector]
    public FriendPrizeCanvas friendPrizeCanvas;

    /// <summary>
    /// One listener shared by CreateClickListener and InitPromos, so the prize view button lands on
    /// the listener the caller already holds.
    /// </summary>
    private ClickListener c = new ClickListener();
    #endregion

    public static FriendAddPanel Create() {
        FriendAddPanel panel = PanelHelper.Create<FriendAddPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        // OnDestroy removes this callback by building a new delegate for the same method.
        EventDelegate.Add(panel.codeInput.onChange, new EventDelegate.Callback(panel.OnCodeInputChange));
        return panel;
    }

    public ClickListener CreateClickListener() {
        c.Attach(this.inviteButton);
        c.Attach(this.copyButton);
        c.Attach(this.enterButton);
        return c;
    }

    public void Init() {
        string refCode = ApplicationSession.Instance.activeUser.userResult.referralCode;
        // A null or empty referral code shows as an empty label.
        referralCodeLabel.text = !string.IsNullOrEmpty(refCode) ? refCode : string.Empty;

        SetInvitesRemaining();
        InitPromos();
        StartCoroutine(StartRotary());
    }

    public void SetInvitesRemaining() {
        int invitesLeft = FriendLogic.InvitesLeft;
        // The reward section is hidden when no invites are left, including zero and negative
        // counts.
        inviteRewardSection.SetActive(invitesLeft > 0);
        inviteCoinsReward.text = FriendSettings.inviteRewardCoins.ToString();
        inviteRemaining.text = invitesLeft.ToString();
    }

    public void ResetCodeInput() {
        this.codeInput.value = string.Empty;
    }

    private void InitPromos() {
        string nextAgeReward = FriendLogic.NextFriendReward;

        // Both branches add the pitcher card; the prize card and its view button are added only
        // when a friend can be referred.
        if (FriendLogic.CanReferFriend) {
            NGUITools.AddChild(this.promoGrid.gameObject, friendPromoPitcherPrefab);

            GameObject friendPrize = NGUITools.AddChild(this.promoGrid.gameObject, friendPromorPrizePrefab);
            friendPrizeCanvas = friendPrize.GetComponent<FriendPrizeCanvas>();
            friendPrizeCanvas.SetPrize(nextAgeReward);
            c.Attach(friendPrizeCanvas.viewButton);
        }
        else {
            NGUITools.AddChild(this.promoGrid.gameObject, friendPromoPitcherPrefab);
        }
    }

    private void OnCodeInputChange() {
        // True when the length changes by two or more characters at once, as a paste would.
        bool userEditedManually = Math.Abs(previousCodeInputValue.Length - codeInput.value.Length) > 1;

        if (userEditedManually && codeInput.value.Length > 14) {
            // Keeps the last 14 characters, the length of 12 letters plus two dashes, so "CODE:
            // ABCD-EFGH-IJKL" becomes "ABCD-EFGH-IJKL".
            codeInput.value = codeInput.value.Substring(codeInput.value.Length - 14);
        }

        string code = codeInput.value.ToUpper();

        // The trailing dash is read here because the letter filter below strips all dashes.
        bool endsWithADash = !string.IsNullOrEmpty(code) && code[code.Length - 1] == '-';

        //keep only the letters
        code = Regex.Replace(code, "[^A-Z]", string.Empty);

        //cap code length
        if (code.Length > 12) {
            code = code.Substring(0, 12);
        }

        //insert dashes appropriately
        if (code.Length == 12) {
            // Example: "ABCDEFGHIJKL" becomes "ABCD-EFGH-IJKL".
            codeInput.value = Regex.Replace(code, "^(.{4})(.{4})(.{4})$", "$1-$2-$3");
        }
        else if (code.Length > 8) {
            // Example: with 9 to 11 letters, "ABCDEFGHI" becomes "ABCD-EFGH-I".
            codeInput.value = Regex.Replace(code, "^(.{4})(.{4})(.+)$", "$1-$2-$3");
        }
        else if (code.Length > 4) {
            // Example: with 5 to 8 letters, "ABCDEF" becomes "ABCD-EF".
            codeInput.value = Regex.Replace(code, "^(.{4})(.+)$", "$1-$2");
        }
        else {
            codeInput.value = code;
        }

        //If code length is 4 or 8, and the last charater was a dash, that means the user has entered the delete commands for a dash.
        //Inserting a dash back into the cue to proactively allow a user to keep inputting.
        if (endsWithADash) {
            // Example: typing "abcd-" gives the letters "ABCD", which would lose the dash, so it
            // is appended back and the field shows "ABCD-".
            if (code.Length == 4 || code.Length == 8) {
                codeInput.value = codeInput.value.Insert(codeInput.value.Length, "-");
            }
        }

        // Stores the value after formatting, so the next length comparison is made against what
        // the field really shows.
        previousCodeInputValue = codeInput.value;
    }

    IEnumerator StartRotary() {
        // Waits one frame before checking whether the dial is active in the hierarchy.
        yield return 1;

        if (rotaryDial.gameObject.activeInHierarchy)
            rotaryDial.StartRotary();
    }

    void OnDestroy() {
        EventDelegate.Remove(this.codeInput.onChange, new EventDelegate.Callback(this.OnCodeInputChange));
    }

    /// <summary>
    /// Reads the settings from the session on every access, so a replaced settings object is picked
    /// up.
    /// </summary>
    FriendSettings FriendSettings {
        get {
            return ApplicationSession.Instance.settings.friendSettings;
        }
    }
}
