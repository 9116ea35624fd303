/*
 * Runs the add-friends tab inside the friends shell. A click loop handles entering a referral
 * code, copying the user's own code to the clipboard, sending an invite, or viewing referral
 * prizes. Viewing prizes sets Result to Rewards and exits so the parent can switch tabs. A
 * successful code accept may open a reward pack, then shows a confirmation and sets
 * NeedFriendListRefresh for the parent to read.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;


public class FriendsAddCommand : TypedBaseCommand<FriendsAddCommand> {
    /// <summary>
    /// Set after a successful code accept; FriendsCommand reads it to decide whether to refetch
    /// friend data, and clears it when switching away from this tab.
    /// </summary>
    public bool NeedFriendListRefresh;

    FriendAddPanel friendAddPanel;
    FriendShellPanel shellPanel;
    
    
    public FriendsAddCommand() : base() {
    }

    /// <summary>
    /// None is the default; Rewards tells the parent to open the referral bonus tab.
    /// </summary>
    public enum CommandResult {
        None,
        Rewards
    }

    public CommandResult Result { get; private set; }

    public static FriendsAddCommand Create( BaseCommand parent, FriendShellPanel shellPanel) {
        FriendsAddCommand addFriends = Create<FriendsAddCommand>( parent );
        addFriends.shellPanel = shellPanel;
        return addFriends;
    }


    protected override void OnRun() {
        CreatePanel();
        StartCoroutine( MainLoop() );
    }    

    private IEnumerator MainLoop() {
        ClickListener click = friendAddPanel.CreateClickListener();
        while (true) {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            // Targets are matched by object identity against the panel's buttons.
            if (clickTarget == friendAddPanel.enterButton.gameObject) {
                yield return StartCoroutine(AcceptFriendRequest());
            }
            else if (clickTarget == friendAddPanel.copyButton.gameObject) {
                string referralCode = friendAddPanel.referralCodeLabel.text;
                // An empty label is not copied.
                if (!string.IsNullOrEmpty(referralCode)) {
                    TORRIFENNativeUtilities.SetClipboard(referralCode);
                }
            }
            else if (clickTarget == friendAddPanel.inviteButton.gameObject) {
                FriendLogic.InviteFriend();
            }
            else if(clickTarget == friendAddPanel.friendPrizeCanvas.viewButton.gameObject) {
                Result = CommandResult.Rewards;
                Exit();
            }
        }
    }    

    /// <summary>
    /// Registers a sent invite with the server and, on success, updates the panel's
    /// remaining-invite count.
    /// </summary>
    private IEnumerator RegisterInvite() {
        RegisterInviteSentRequest inviteRequest = new RegisterInviteSentRequest();

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, inviteRequest, "Registering an Invite");
        yield return( StartCoroutine( erc.RunAndWait() ) );
        erc.Destroy();

        if( erc.result != ExecuteRequestCommand.Result.Success ) {
            yield break;
        }

        FriendLogic.HandleFriendInviteRequest(inviteRequest.response.result);
        friendAddPanel.SetInvitesRemaining();
    }
    
    private IEnumerator AcceptFriendRequest() {
        // The code is sent as typed; any validation happens in the request.
        string referralCode = friendAddPanel.codeInput.value;

        AcceptFriendReferralRequest addFriendRequest = new AcceptFriendReferralRequest();
        addFriendRequest.args.code = referralCode;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, addFriendRequest, "Connecting with Friend");
        yield return( StartCoroutine( erc.RunAndWait() ) );
        erc.Destroy();

        if( erc.result != ExecuteRequestCommand.Result.Success ) {
            yield break;
        }

        // When a pack comes back, both panels are hidden while it opens. The container and the new
        // balance are applied only after the pack command ends, and only on this path.
        if (addFriendRequest.response.result.itemContainer != null)
        {
            shellPanel.Hide(true);
            friendAddPanel.Hide(true);

            PackOpeningCommand packCommand = PackOpeningCommand.Create(this, addFriendRequest.response.result.itemContainer, true, null);
            yield return (StartCoroutine(packCommand.RunAndWait()));
            packCommand.Destroy();

            UserLogic.HandleItemContainer(addFriendRequest.response.result.itemContainer);

            UserLogic.BalanceUpdate(addFriendRequest.response.result.balance);
            shellPanel.Hide(false);
            friendAddPanel.Hide(false);
        }

        friendAddPanel.ResetCodeInput();

        // Location and name are uppercased and placed into the localized success string in that
        // order.
        string message = string.Format(StringTable.GetExpandedString("friend.add.success"), addFriendRequest.response.result.friend.location.ToUpper(), addFriendRequest.response.result.friend.name.ToUpper());

        // Set before the confirmation so the parent sees it even if this command is exited while
        // the dialog is open.
        NeedFriendListRefresh = true;

        ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, null, message, StringTable.GetExpandedString("friend.add.title"), null, false);
        yield return (StartCoroutine(confirmCommand.RunAndWait()));
        confirmCommand.Destroy();
    }

    void HandlesharingCancelledEvent () {
        
    }

    /// <summary>
    /// Registers the invite once a share finishes; the string argument is ignored.
    /// </summary>
    void HandlesharingFinishedWithActivityTypeEvent (string obj)
    {
        StartCoroutine(RegisterInvite());
    }

    private void OnBackButton() {
        Exit();
    }

    private void CreatePanel() {
        friendAddPanel = FriendAddPanel.Create();
        friendAddPanel.Init();
    }

    /// <summary>
    /// Only the add panel is destroyed; the shell panel belongs to the parent.
    /// </summary>
    protected override void OnDestroy() {
        if( friendAddPanel != null ) {
            friendAddPanel.Destroy();
        }
    }
}
