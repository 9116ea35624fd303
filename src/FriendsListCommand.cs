/*
 * Runs the friends list screen. It builds the list panel and, before taking clicks, reopens the
 * actions screen for a friend already selected in FriendLogic and, if asked, shows notifications
 * for newly added friends. It then loops forever, dispatching each click. Every time the panel is
 * initialised, FriendLogic.Friends is split again into incoming pending, outgoing pending and
 * accepted lists. Each sub-screen hides the panels, runs a child command to completion and then
 * restores the panels. Within this class, only the invite button sets Result and calls Exit, so a
 * caller reads Result once the command has finished.
 */
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class FriendsListCommand : TypedBaseCommand<FriendsListCommand> {
	public enum CommandResult {
		None,
		Invite,
	}
	/// <summary>
	/// Stays None unless the invite button ended the command.
	/// </summary>
	public CommandResult Result { get; private set; }
	
	MenuNavCommand.NavHandle navHandle;
	FriendListPanel friendListPanel;
	FriendShellPanel shellPanel;
	ClickListener clickListener;
	bool showFriendNotifications;
	
	/// <summary>
	/// The three lists are reused for the command's lifetime: SetFriendLists clears and refills
	/// them, and the same instances are handed to the panel's Init.
	/// </summary>
	List<FriendResult> inPendingFriends = new List<FriendResult>();
	List<FriendResult> outPendingFriends = new List<FriendResult>();
	List<FriendResult> acceptedFriends = new List<FriendResult>();
	
	public static FriendsListCommand Create(BaseCommand parent, bool showFriendNotifications, FriendShellPanel shellPanel) {
		var command = Create(parent);
		command.shellPanel = shellPanel;
		command.showFriendNotifications = showFriendNotifications;
		return command;
	}

	protected override void OnRun() {
		CreatePanel();
		StartCoroutine(MainLoop());
	}
	
	IEnumerator MainLoop() {
		
		// ShowFriendActions clears CurrentlySelectedFriend when it returns, so this branch opens
		// the actions screen at most once per selection.
		if (FriendLogic.CurrentlySelectedFriend != null) {
			yield return StartCoroutine(ShowFriendActions(FriendLogic.CurrentlySelectedFriend));
		}

		if (showFriendNotifications) {
			yield return StartCoroutine(ShowFriendUpdates());
		}

		// Must run before the loop, because it fills the lists and creates the clickListener that
		// the loop waits on.
		InitPanel();
				
		while(true) {
			yield return StartCoroutine(clickListener);
			var clickTarget = clickListener.Pop();
			
			// Sort buttons and the invite button are tested before the name check. Anything that
			// matches none of them goes to CheckForFriendActions, which ignores objects that carry
			// neither a view button nor a state-update button.
			if (friendListPanel.ObjectIsSortButton(clickTarget)) {
				friendListPanel.SortList(clickTarget);
			} else if (clickTarget == friendListPanel.inviteFriendButton.gameObject) {
				InviteFriend();
			} else if (clickTarget.name.Contains("TeamInfo")) {
				// A team info click is recognised by "TeamInfo" appearing anywhere in the object's
				// name. The friend is taken from the nearest FriendListEntry above the clicked
				// object.
				yield return StartCoroutine(TeamInfo(clickTarget.GetComponentInParent<FriendListEntry>().Friend));
			} else {
				yield return StartCoroutine(CheckForFriendActions(clickTarget));
			}
		}		
	}

	/// <summary>
	/// Does nothing when FriendLogic reports no newly added friends. Otherwise the list is hidden
	/// behind an all-hidden nav handle while the notification command runs, the friends are
	/// acknowledged, and then the list, the shell header and the navigation are restored in that
	/// order.
	/// </summary>
	IEnumerator ShowFriendUpdates() {
		var addedFriends = FriendLogic.GetNewlyAddedFriends;
		if(addedFriends.Count == 0) {
			yield break;
		}
		
		friendListPanel.Hide(true);
		CreateHandle();

		var notifCommand = FriendUpdateNotificationCommand.Create(this, addedFriends);
		yield return StartCoroutine(notifCommand.RunAndWait());
		notifCommand.Destroy();

		yield return StartCoroutine(AcknowledgeFriends());

		friendListPanel.Hide(false);
		shellPanel.ShowHeader(true);
		DestroyHandle();
	}

	/// <summary>
	/// Sends every unacknowledged team id in one request. FriendLogic is marked acknowledged only
	/// when the request succeeds; on failure, local state is left unchanged.
	/// </summary>
	IEnumerator AcknowledgeFriends() {
		var unacknowledgedTeamIds = FriendLogic.GetUnacknowledgedTeamIds;
		if(unacknowledgedTeamIds.Count == 0) {
			yield break;
		}

		var acknowledgeRequest = new AcknowledgeAcceptedFriendshipsRequest();
		acknowledgeRequest.args.acceptedFriendTeamIds = unacknowledgedTeamIds;

		var erc = ExecuteRequestCommand.Create(this, acknowledgeRequest, "Updating friends");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			yield break;
		}

		FriendLogic.AcknowledgeFriends();
	}

	/// <summary>
	/// Called again after any child screen or refresh, so that the panel and its click listener
	/// always reflect the current FriendLogic data.
	/// </summary>
	void InitPanel() {
		SetFriendLists();
		friendListPanel.Init(inPendingFriends, outPendingFriends, acceptedFriends);
		clickListener = friendListPanel.CreateClickListener();
	}

	IEnumerator CheckForFriendActions(GameObject clickTarget) {

		var viewButton = clickTarget.GetComponent<FriendViewButton>();
		if(viewButton != null) {
			yield return StartCoroutine(ShowFriendActions(viewButton.friend));
			yield break;
		}
		
		var updateButton = clickTarget.GetComponent<FriendshipStateUpdateButton>();
		if(updateButton != null) {
			yield return StartCoroutine(UpdateFriendshipState(updateButton.friend, updateButton.actionType));
			yield break;	
		}
	}

	/// <summary>
	/// The friend stays recorded as selected while its actions screen is open. Afterwards the lists
	/// are rebuilt from FriendLogic before the panels reappear.
	/// </summary>
	IEnumerator ShowFriendActions(FriendResult friend) {
		FriendLogic.CurrentlySelectedFriend = friend;

		HideFriendPanels();

		var friendActions = FriendActionsCommand.Create(this, friend);
		yield return StartCoroutine(friendActions.RunAndWait());
		friendActions.Destroy();

		InitPanel();
		ShowFriendPanels();

		FriendLogic.CurrentlySelectedFriend = null;
	}

	IEnumerator UpdateFriendshipState(FriendResult friend, FriendshipStateUpdateButton.ActionType actionType) {
		var friendshipCommand = FriendshipStateUpdateCommand.Create(this, actionType, friend);
		yield return StartCoroutine(friendshipCommand.RunAndWait());
		friendshipCommand.Destroy();

		// The list is fetched again only on Success. Cancelled and Failure results leave the panel
		// as it was.
		if(friendshipCommand.result == FriendshipStateUpdateCommand.Result.Success) {
			yield return StartCoroutine(RefreshFriendList());
		}
	}

	IEnumerator TeamInfo(FriendResult teamResult) {
		HideFriendPanels();
		// Opens the friend's team by teamId with only the clubhouse-viewing permission flag.
		var opponentTeamCommand = OpponentTeamCommand.Create(this, teamResult.teamId, OpponentTeamCommand.PermissionFlags.CanViewClubhouse);
		yield return StartCoroutine(opponentTeamCommand.RunAndWait());
		opponentTeamCommand.Destroy();
		opponentTeamCommand = null;
		ShowFriendPanels();
	}

	/// <summary>
	/// InitPanel runs even when the fetch fails, in which case it rebuilds from the FriendLogic
	/// data already held.
	/// </summary>
	IEnumerator RefreshFriendList() {
		yield return StartCoroutine(GetFriendList());
		InitPanel();
	}

	IEnumerator GetFriendList() {

		var friendsRequest = new GetFriendsDataRequest();

		var erc = ExecuteRequestCommand.Create(this, friendsRequest, "Getting Friend List");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			yield break;
		}

		// Only a successful response is passed to UserLogic; a failed request returns without
		// touching friend data.
		UserLogic.HandleFriendsData(friendsRequest.response.result);
	}

	private void SetFriendLists() {		
		outPendingFriends.Clear();
		inPendingFriends.Clear();
		acceptedFriends.Clear();

		foreach(var friend in FriendLogic.Friends) {
			AddFriendToList(friend);
		}
	}
	
	private void AddFriendToList(FriendResult friend) {
		// A friend whose state is neither Accepted nor Pending is left out of all three lists.
		// Pending friends are split by IsIncomingPending into incoming and outgoing.
		switch(friend.friendshipState) {
		case(FriendshipState.Accepted):
			acceptedFriends.Add(friend);
			break;
		case(FriendshipState.Pending):
			if(FriendLogic.IsIncomingPending(friend)) {
				inPendingFriends.Add(friend);
			} else {
				outPendingFriends.Add(friend);
			}

			break;
		}
	}

	void HideFriendPanels() {
		friendListPanel.Hide(true);
		shellPanel.Hide(true);
	}

	void ShowFriendPanels() {
		friendListPanel.Hide(false);
		shellPanel.Hide(false);
	}

	void InviteFriend() {
		Result = CommandResult.Invite;
		Exit();
	}

	void CreatePanel() {
		friendListPanel = FriendListPanel.Create();
	}

	/// <summary>
	/// Registers an all-hidden navigation state for the notification sequence; DestroyHandle
	/// removes this same handle afterwards.
	/// </summary>
	void CreateHandle() {
		navHandle = new MenuNavCommand.NavHandle();
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	void DestroyHandle() {
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}

	protected override void OnDestroy() { 
	    if (friendListPanel != null) 
	        friendListPanel.Destroy(); 
    }
}
