/*
 * Sends a friendship request for one team id and records the returned friend in the session friend
 * data. The friend is added if its team is not yet known and updated otherwise. A confirmation
 * then names the friend's upper-cased location and name. result becomes Failure when the request
 * fails and Success after the confirmation closes; this class never sets Cancelled.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class FriendshipSendRequestCommand : TypedBaseCommand<FriendshipSendRequestCommand> {
	public enum Result {
		Success,
		Failure,
		Cancelled
	}
	public Result result;

	long teamId;

	public static FriendshipSendRequestCommand Create(BaseCommand parent, long friendTeamId) {
		var command = Create(parent);
		command.teamId = friendTeamId;
		return command;
	}

	protected override IEnumerator RunInternal () {
		var sendFriendshipRequest = new SendFriendshipRequest();
		sendFriendshipRequest.args.teamId = teamId;

		var erc = ExecuteRequestCommand.Create(this, sendFriendshipRequest, "Sending friend request");
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result != ExecuteRequestCommand.Result.Success) {
			result = Result.Failure;
			yield break;
		}

		var friend = sendFriendshipRequest.response.result;
        // Looks up by the response's teamId, so a team that already appears in session data is
        // updated in place rather than added twice.
        if(FriendLogic.GetFriendWithTeamId(friend.teamId) == null) {
		    FriendLogic.AddSessionFriend(friend);
        }
        else {
            FriendLogic.UpdateSessionFriend(friend);
        }

		// In the format string, argument 0 is the location and argument 1 is the name, both
		// upper-cased.
		string confirmationMessage = string.Format(StringTable.GetExpandedString("friend.friendshipRequestSend.message"), friend.location.ToUpper(), friend.name.ToUpper());
		string confirmationTitle = StringTable.GetExpandedString("friend.friendshipRequestSend.title");
		ConfirmationCommand confirmCommand = ConfirmationCommand.CreateConfirm(this, confirmationMessage, confirmationTitle);

		yield return StartCoroutine(confirmCommand.RunAndWait());

		confirmCommand.Destroy();
		result = Result.Success;
	}	
}
