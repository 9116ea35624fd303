/*
 * Carries out one friendship action, chosen by the button's ActionType, on a single friend and
 * reports the outcome through result. Accept sends its request straight away and then confirms.
 * Deny, cancel and remove share a path that shows a choice prompt and sends RemoveFriendRequest;
 * block shows the same prompt but sends BlockFriendRequest. A No answer gives Cancelled, a failed
 * request gives Failure, and a completed one gives Success. FriendLogic session data changes only
 * after a successful request.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class FriendshipStateUpdateCommand : TypedBaseCommand<FriendshipStateUpdateCommand> {
	public enum Result {
		Success,
		Cancelled,
		Failure
	}
	/// <summary>
	/// Success is the enum's first value, so an ActionType not handled in the RunInternal switch
	/// leaves result at Success.
	/// </summary>
	public Result result; 

	FriendshipStateUpdateButton.ActionType requestType;
	FriendResult friend;

	/// <summary>
	/// Kept as a field so the caller of ShowWarningPrompt can read the prompt's Result after the
	/// prompt has been run and destroyed.
	/// </summary>
	ConfirmationCommand warningCommand;

	public static FriendshipStateUpdateCommand Create(BaseCommand parent, FriendshipStateUpdateButton.ActionType requestType, FriendResult friend) {
		var command = Create(parent);
		command.requestType = requestType;
		command.friend = friend;
		return command;
	}

	protected override IEnumerator RunInternal() {
		switch(requestType) {
		case FriendshipStateUpdateButton.ActionType.AcceptRequest:
			yield return StartCoroutine(AcceptFriendRequest(friend));
			break;
		case FriendshipStateUpdateButton.ActionType.DenyRequest:
			yield return StartCoroutine(DenyFriendRequest(friend));	
			break;
		case FriendshipStateUpdateButton.ActionType.CancelRequest:
			yield return StartCoroutine(CancelFriendRequest(friend));		
			break;
		case FriendshipStateUpdateButton.ActionType.Remove:
			yield return StartCoroutine(RemoveAcceptedFriend(friend));
			break;
		case FriendshipStateUpdateButton.ActionType.Block:
			yield return StartCoroutine(BlockFriend(friend));
			break;
		}
	}

	IEnumerator AcceptFriendRequest(FriendResult friend) {
		var acceptRequest = new AcceptFriendshipRequest();
		acceptRequest.args.teamId = friend.teamId;

		var erc = ExecuteRequestCommand.Create(this, acceptRequest, "Accepting friend request");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			result = Result.Failure;
			yield break;
		}

		// The session entry is replaced with the server's returned friend, not with the locally
		// held one.
		FriendLogic.UpdateSessionFriend(acceptRequest.response.result);

		var confirmationMessage = GetFriendRequestMessage("friend.friendshipRequestAccept.message", friend);
		var confirmationTitle = StringTable.GetExpandedString("friend.friendshipRequestAccept.title");

		ConfirmationCommand confirmCommand = ConfirmationCommand.CreateConfirm(this, confirmationMessage, confirmationTitle);
		yield return StartCoroutine(confirmCommand.RunAndWait());
		confirmCommand.Destroy();
		result = Result.Success;
	}

	IEnumerator DenyFriendRequest(FriendResult friend) {
		// Used as the middle of string ids: for example "remove" yields
		// "friend.remove.warningMessage" and "friend.remove.warningTitle".
		var denyKey = "friendshipRequestDeny";
		yield return StartCoroutine(PromptBeforeRemoveFriend(friend, denyKey));
	}

	IEnumerator CancelFriendRequest(FriendResult friend) {
		var cancelKey = "friendshipRequestCancel";
		yield return StartCoroutine(PromptBeforeRemoveFriend(friend, cancelKey));
	}

	IEnumerator RemoveAcceptedFriend(FriendResult friend) {
		var removeKey = "remove";
		yield return StartCoroutine(PromptBeforeRemoveFriend(friend, removeKey));
	}

	IEnumerator PromptBeforeRemoveFriend(FriendResult friend, string removeType) {
		yield return StartCoroutine(ShowWarningPrompt(friend, removeType));
		// Only an explicit No cancels; any other answer goes on to send the removal.
		if(warningCommand.Result == ConfirmationCommand.ConfirmationResult.No) {
			result = Result.Cancelled;
			yield break;
		}
		yield return StartCoroutine(RemoveFriend(friend));
	}

	IEnumerator ShowWarningPrompt(FriendResult friend, string removeType) {
		string warningMessage = GetFriendRequestMessage("friend." + removeType + ".warningMessage", friend);
		string warningTitle = StringTable.GetExpandedString("friend." + removeType + ".warningTitle");
		warningCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, null, warningMessage, warningTitle, null, false);
		yield return StartCoroutine(warningCommand.RunAndWait());
		warningCommand.Destroy();
	}

	string GetFriendRequestMessage(string id, FriendResult friend) {
		// Argument 0 of the looked-up format is the upper-cased location and argument 1 is the
		// upper-cased name.
		return string.Format(StringTable.GetExpandedString(id), friend.location.ToUpper(), friend.name.ToUpper());
	}

	IEnumerator RemoveFriend(FriendResult friend) {
		var rfr = new RemoveFriendRequest();
		rfr.args.teamId = friend.teamId;

		var erc = ExecuteRequestCommand.Create(this, rfr, "Removing friend");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			result = Result.Failure;
			yield break;
		}

		// Deny, cancel and remove all end here, so each of them drops the friend from the session
		// data.
		FriendLogic.RemoveSessionFriend(friend);

		result = Result.Success;
	}

	IEnumerator BlockFriend(FriendResult friend) {
		var blockKey = "block";
		yield return StartCoroutine(ShowWarningPrompt(friend, blockKey));
		// As with removal, only No stops the block; the prompt text comes from the "friend.block."
		// string ids.
		if(warningCommand.Result == ConfirmationCommand.ConfirmationResult.No) {
			result = Result.Cancelled;
			yield break;
		}

		var blockRequest = new BlockFriendRequest();
		blockRequest.args.teamId = friend.teamId;

		var erc = ExecuteRequestCommand.Create(this, blockRequest, "Blocking friend");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			result = Result.Failure;
			yield break;
		}

		FriendLogic.BlockSessionFriend(friend);

		result = Result.Success;
	}
}
