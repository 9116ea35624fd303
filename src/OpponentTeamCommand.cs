/*
 * Shows the info panel for one team, fetched by id, and reacts to taps on it until the player
 * closes it or a promotion changes the team. OnRun starts OpponentView, which creates the nav
 * handle, subscribes to the huddle break when time controls were given, requests the team info,
 * builds the panel and then hands over to the click loop in OpponentTeamView. Player info, the
 * lineup roster, the clubhouse, friend actions and promotion each run inside that loop, usually
 * while the panel underneath is hidden. TeamInfo and Result are exposed to callers, and Result
 * becomes Update only after a promotion reports a change. OnExit releases the nav handle and the
 * huddle subscription, and OnDestroy destroys whichever panels exist.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class OpponentTeamCommand : TypedBaseCommand<OpponentTeamCommand>
{
	public enum CommandResult
	{
		None,
		Update
	}

	/// <summary>
	/// The values are bit masks. canViewClubhouse and canViewFriendActions test them with the
	/// literals 1 and 2, so those literals must change if these values do.
	/// </summary>
	[System.Flags]
	public enum PermissionFlags
	{
		None = 0,
		CanViewClubhouse = 1,
		CanViewFriendActions = 2
	}

	public TeamInfoResult TeamInfo { get; private set; }

	public CommandResult Result { get; private set; }

	private TeamInfoPanel teamInfoPanel;

	private OpponentRosterViewPanel opponentRosterViewPanel;

	private long teamId;

	private PlayerInfoCommand infoCommand;

	private InGameTimeControlsCommand timeControls;

	private MenuNavCommand.NavHandle navHandle;

	private PermissionFlags permissions;

	private bool canPromoteOrDemote;

	private ClubhousePromotionCommand promotionCommand;

	/// <summary>
	/// With permissions = AllPermissions (1 | 2 = 3), both bit tests pass. With CanViewClubhouse
	/// alone (1), only this one passes.
	/// </summary>
	private bool canViewClubhouse
	{
		get
		{
			return EnumHelper.TestFlag((int)permissions, 1);
		}
	}

	private bool canViewFriendActions
	{
		get
		{
			return EnumHelper.TestFlag((int)permissions, 2);
		}
	}

	public static PermissionFlags AllPermissions
	{
		get
		{
			return PermissionFlags.CanViewClubhouse | PermissionFlags.CanViewFriendActions;
		}
	}

	/// <summary>
	/// Reads TeamInfo, so it is valid only after GetTeamInfo has succeeded. NPC teams never get
	/// friend actions, whatever the permissions say.
	/// </summary>
	private bool canFriendOpponent
	{
		get
		{
			return FriendLogic.CanAccessFriendsPage && !TeamInfo.isNpcTeam;
		}
	}

	/// <summary>
	/// Without time controls, no huddle-break handler is attached, the nav handle also gets the
	/// streak timer, and the roster view is initialised with false.
	/// </summary>
	public static OpponentTeamCommand Create(BaseCommand parent, long teamId, PermissionFlags permissions)
	{
		OpponentTeamCommand result = TypedBaseCommand<OpponentTeamCommand>.Create(parent);
		result.teamId = teamId;
		result.permissions = permissions;
		return result;
	}

	/// <summary>
	/// Used during a game: timeControls drives the huddle-break exit, and the roster view is
	/// initialised with true.
	/// </summary>
	public static OpponentTeamCommand Create(BaseCommand parent, long teamId, InGameTimeControlsCommand timeControls, PermissionFlags permissions)
	{
		OpponentTeamCommand result = TypedBaseCommand<OpponentTeamCommand>.Create(parent);
		result.teamId = teamId;
		result.timeControls = timeControls;
		result.permissions = permissions;
		return result;
	}

	protected override void OnRun()
	{
		StartCoroutine(OpponentView());
	}

	/// <summary>
	/// The flag is read only in CreatePanel, so it must be set before the command runs to affect
	/// the panel.
	/// </summary>
	public void CanPromoteOrDemote(bool canPromoteOrDemote)
	{
		this.canPromoteOrDemote = canPromoteOrDemote;
	}

	private IEnumerator OpponentView()
	{
		CreateHandle();
		if (timeControls != null)
		{
			// Subscribed before the request so a huddle break during loading still exits;
			// OnBreakHuddle and OnExit unsubscribe.
			timeControls.OnBreakHuddle += OnBreakHuddle;
		}
		// On a failed request this returns with TeamInfo still null and NotifyComplete already
		// called, so the view stops there.
		yield return StartCoroutine(GetTeamInfo());
		if (TeamInfo == null)
		{
			yield break;
		}
		CreatePanel();
		StartCoroutine(OpponentTeamView());
	}

	/// <summary>
	/// On success, TeamInfo is taken from the request's response. On failure, the error is logged
	/// and the command completes, leaving TeamInfo null.
	/// </summary>
	private IEnumerator GetTeamInfo()
	{
		GetTeamInfoRequest teamInfoRequest = new GetTeamInfoRequest();
		teamInfoRequest.args.teamId = teamId;
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, teamInfoRequest, "Getting Opponent Team and Lineup");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError((object)"TEAM LINEUP REQUEST FAILED");
			NotifyComplete();
		}
		else
		{
			TeamInfo = teamInfoRequest.response.result;
		}
	}

	private IEnumerator OpponentTeamView()
	{
		// A single listener collects every tap. The roster panel's listener is appended to it
		// later, so roster taps also arrive in this loop.
		ClickListener click = ((!(teamInfoPanel != null)) ? new ClickListener() : teamInfoPanel.CreateClickListener());
		while (true)
		{
			yield return StartCoroutine(click);
			GameObject clickTarget = click.Pop();
			if (clickTarget == teamInfoPanel.closeButton.gameObject)
			{
				yield return StartCoroutine(ExitOut());
				break;
			}
			// Player entries are matched by a name prefix, and entries without a player are
			// ignored. The roster is hidden while player info runs and is shown again afterwards.
			if (((Object)clickTarget).name.StartsWith("PlayerInfo"))
			{
				PlayerSelectEntrySmall componentInParent = clickTarget.GetComponentInParent<PlayerSelectEntrySmall>();
				if (componentInParent == null || componentInParent.Player == null)
				{
					continue;
				}
				opponentRosterViewPanel.Hide(hide: true);
				infoCommand = PlayerInfoCommand.Create(this, componentInParent.Player, TeamInfo.team.logoSku);
				yield return StartCoroutine(infoCommand.RunAndWait());
				infoCommand.Destroy();
				opponentRosterViewPanel.Hide(hide: false);
			}
			else if (clickTarget == teamInfoPanel.viewLineupButton.gameObject)
			{
				// Switches to back-only navigation, so the back button reaches OnBackButton, which
				// closes the roster and re-shows the team panel.
				navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
				MenuNavCommand.Instance.UpdateHandle(navHandle);
				teamInfoPanel.Hide(hide: true);
				opponentRosterViewPanel = OpponentRosterViewPanel.Create();
				opponentRosterViewPanel.Init(TeamInfo.lineup, timeControls != null);
				click.Append(opponentRosterViewPanel.CreateClickListener());
			}
			else if (((Object)clickTarget).name == "ButtonFriend")
			{
				yield return StartCoroutine(CheckForFriendActions());
			}
			else if (clickTarget == teamInfoPanel.clubhouseButton.gameObject)
			{
				yield return StartCoroutine(ViewClubhouse());
			}
			else if (((Object)clickTarget).name.Contains("Tab"))
			{
				opponentRosterViewPanel.OnTabChange();
			}
			// This is a separate if, not part of the chain above, so it is checked after any
			// branch that matched. TeamInfo is replaced with the promotion command's copy even
			// when nothing changed. Only a Changed result sets Update and exits the loop.
			if (clickTarget == teamInfoPanel.promoteButton.gameObject || clickTarget == teamInfoPanel.demoteButton.gameObject)
			{
				promotionCommand = ClubhousePromotionCommand.Create(this, TeamInfo, teamInfoPanel);
				yield return StartCoroutine(promotionCommand.RunAndWait());
				promotionCommand.Destroy();
				TeamInfo = promotionCommand.TeamInfo;
				if (promotionCommand.Result == ClubhousePromotionCommand.CommandResult.Changed)
				{
					Result = CommandResult.Update;
					Exit();
					break;
				}
			}
		}
	}

	/// <summary>
	/// The player's own team gets PlayerTeamPanel without any friend option. Other teams show
	/// friend actions only when both canFriendOpponent and the permission bit hold. For example,
	/// permissions = CanViewFriendActions on an NPC team passes false.
	/// </summary>
	private void CreatePanel()
	{
		if (TeamInfo.team.id == ApplicationSession.Instance.activeUser.team.id)
		{
			teamInfoPanel = PlayerTeamPanel.Create(TeamInfo, canViewClubhouse, canPromoteOrDemote);
		}
		else
		{
			teamInfoPanel = OpponentTeamPanel.Create(TeamInfo, canViewClubhouse, canPromoteOrDemote, canFriendOpponent ? canViewFriendActions : false);
		}
		teamInfoPanel.Init(TeamInfo, playIntro: true);
	}

	/// <summary>
	/// Acts only while a roster panel exists. It destroys the roster, restores the all-hidden nav
	/// template and shows the team panel again.
	/// </summary>
	private void OnBackButton()
	{
		if (opponentRosterViewPanel != null)
		{
			opponentRosterViewPanel.Destroy();
			navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
			MenuNavCommand.Instance.UpdateHandle(navHandle);
			teamInfoPanel.Hide(hide: false);
		}
	}

	/// <summary>
	/// Destroys any promotion command still held, then waits for the panel's close-down before
	/// exiting.
	/// </summary>
	private IEnumerator ExitOut()
	{
		if (promotionCommand != null)
		{
			promotionCommand.Destroy();
		}
		yield return StartCoroutine(teamInfoPanel.CloseDown());
		Exit();
	}

	/// <summary>
	/// The clubhouse is looked up by the team's clubhouseId. If the request fails, the coroutine
	/// returns quietly and the team panel stays visible and unchanged.
	/// </summary>
	private IEnumerator ViewClubhouse()
	{
		GetClubhouseDataRequest clubhouseDataRequest = new GetClubhouseDataRequest();
		clubhouseDataRequest.args.id = TeamInfo.team.clubhouseId;
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, clubhouseDataRequest, "Getting Clubhouse Data");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}
		teamInfoPanel.Hide(hide: true);
		ClubhouseInfoCommand infoCommand = ClubhouseInfoCommand.Create(this, clubhouseDataRequest.response.result.clubhouse, wasAppliedTo: false, canViewFriendActions);
		yield return StartCoroutine(infoCommand.RunAndWait());
		infoCommand.Destroy();
		teamInfoPanel.Hide(hide: false);
	}

	/// <summary>
	/// The friendship state picks the action: no friend record sends a request, Pending accepts or
	/// cancels, and Accepted opens the friends page. Any other state is only logged.
	/// </summary>
	private IEnumerator CheckForFriendActions()
	{
		FriendResult friend = FriendLogic.GetFriendWithTeamId(teamId);
		if (friend == null)
		{
			yield return StartCoroutine(SendFriendshipRequest());
		}
		else if (friend.friendshipState == FriendshipState.Pending)
		{
			yield return StartCoroutine(UpdateFriendshipState(friend));
		}
		else if (friend.friendshipState == FriendshipState.Accepted)
		{
			ViewFriendActions(friend);
		}
		else
		{
			Debug.LogWarning((object)("Unexpected friendship state: " + friend.friendshipState));
		}
	}

	private IEnumerator SendFriendshipRequest()
	{
		FriendshipSendRequestCommand sendCommand = FriendshipSendRequestCommand.Create(this, teamId);
		yield return StartCoroutine(sendCommand.RunAndWait());
		sendCommand.Destroy();
		if (sendCommand.result == FriendshipSendRequestCommand.Result.Success)
		{
			// Re-initialises the panel without the intro so it reflects the new friendship state.
			teamInfoPanel.Init(TeamInfo, playIntro: false);
		}
	}

	private IEnumerator UpdateFriendshipState(FriendResult friend)
	{
		// An incoming pending request is accepted. Any other pending request is treated as
		// outgoing and cancelled.
		FriendshipStateUpdateButton.ActionType friendshipRequestType = (FriendLogic.IsIncomingPending(friend) ? FriendshipStateUpdateButton.ActionType.AcceptRequest : FriendshipStateUpdateButton.ActionType.CancelRequest);
		FriendshipStateUpdateCommand updateCommand = FriendshipStateUpdateCommand.Create(this, friendshipRequestType, friend);
		yield return StartCoroutine(updateCommand.RunAndWait());
		updateCommand.Destroy();
		if (updateCommand.result == FriendshipStateUpdateCommand.Result.Success)
		{
			teamInfoPanel.Init(TeamInfo, playIntro: false);
		}
	}

	/// <summary>
	/// The friend is stored in FriendLogic.CurrentlySelectedFriend before the friends deep link is
	/// interjected.
	/// </summary>
	private void ViewFriendActions(FriendResult friend)
	{
		FriendLogic.CurrentlySelectedFriend = friend;
		ApplicationCommand.instance.MenuDeeplinkInterject(new FriendsDeepLink());
	}

	/// <summary>
	/// Unsubscribes here as well as in OnExit. Removing a delegate that is no longer attached has
	/// no effect in C#, so the second removal is harmless.
	/// </summary>
	private void OnBreakHuddle()
	{
		if (opponentRosterViewPanel != null)
		{
			opponentRosterViewPanel.Destroy();
		}
		timeControls.OnBreakHuddle -= OnBreakHuddle;
		Exit();
	}

	/// <summary>
	/// Back presses always go to OnBackButton. The streak timer is added only outside a game, when
	/// timeControls is null.
	/// </summary>
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onBack = OnBackButton;
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		if (timeControls == null)
		{
			navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
		}
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnExit()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		if (timeControls != null)
		{
			timeControls.OnBreakHuddle -= OnBreakHuddle;
		}
		base.OnExit();
	}

	protected override void OnDestroy()
	{
		if (teamInfoPanel != null)
		{
			teamInfoPanel.Destroy();
		}
		if (opponentRosterViewPanel != null)
		{
			opponentRosterViewPanel.Destroy();
		}
	}
}
