/*
 * Adds a friend action button to the team info panel, with a caption that depends on the viewer's
 * friendship with the team being shown. Create stores the three permission flags on the new panel
 * before calling Init, because Init reads canViewFriendActions straight away. Init sets up the
 * friend section first and then passes control to the base Init.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class OpponentTeamPanel : TeamInfoPanel
{
    private const string addFriendText      = "ADD FRIEND";
    private const string cancelRequestText  = "CANCEL REQUEST";
    private const string acceptRequestText  = "ACCEPT REQUEST";
    private const string viewFriendText     = "VIEW FRIEND";

    [Header("Friend Actions")]
    public GameObject    friendActionsSection;
    public UIButton      friendActionsButton;
    public UILabel       userFriendshipAction;

    /// <summary>
    /// Set only by Create. Once false, the whole section stays hidden and the friendship lookup is
    /// skipped.
    /// </summary>
    private bool canViewFriendActions;

    /// <summary>
    /// Declared new to hide the base Create. It also sets the base flags canViewClubhouse and
    /// canPromoteOrDemote before Init runs.
    /// </summary>
    public static new OpponentTeamPanel Create(TeamInfoResult teamInfo, bool canViewClubhouse, bool canPromteOrDemote, bool canViewFriendActions)
    {
        var panel = PanelHelper.Create<OpponentTeamPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.canViewClubhouse = canViewClubhouse;
        panel.canPromoteOrDemote = canPromteOrDemote;
        panel.canViewFriendActions = canViewFriendActions;
        panel.Init(teamInfo, true);
        return panel;
    }

    public override ClickListener CreateClickListener ()
    {
        c.Attach(friendActionsButton);
        return base.CreateClickListener();
    }

    public override void Init (TeamInfoResult teamInfo, bool playIntro = true)
    {
        SetFriendActions(teamInfo);

        base.Init(teamInfo, playIntro);
    }

    private void SetFriendActions(TeamInfoResult teamInfo)
    {
        friendActionsSection.SetActive(canViewFriendActions);
        if (!canViewFriendActions)
            return;

        SetFriendActionButton(FriendLogic.GetFriendWithTeamId(teamInfo.team.teamId));
    }

    /// <summary>
    /// Finds the caption from the friendship state. A blocked friend, or any state not handled
    /// below, hides the whole section instead of showing a caption.
    /// </summary>
    private void SetFriendActionButton(FriendResult friend)
    {
        // I'm not a friend, see if I have too many friends first
        if (friend == null)
        {
            userFriendshipAction.text = addFriendText;
            // With 0 open slots the button reads ADD FRIEND but cannot be pressed; with 1 or more
            // it is enabled.
            friendActionsButton.isEnabled = FriendLogic.NumberOfOpenFriendsSlots > 0;
            return;
        }
        
        // Check to see if the friend is pending incoming or outgoing
        if (friend.friendshipState == FriendshipState.Pending)
        {
            userFriendshipAction.text = FriendLogic.IsIncomingPending(friend) ? acceptRequestText : cancelRequestText;
            return;
        }

        // I'm already a friend
        if (friend.friendshipState == FriendshipState.Accepted)
        {
            userFriendshipAction.text = viewFriendText;
            return;
        }

        // This player is blocked, don't allow interaction
        if (friend.friendshipState == FriendshipState.Blocked)
        {
            friendActionsSection.SetActive(false);
            return;
        }
        
        // Unexpected result!  Fail friendly
        friendActionsSection.SetActive(false);
        Debug.LogError("Unexpected result");
    }
}
