/*
 * Game deep link against a friend: it builds the opponent from that friend and sets the return
 * link to a FriendsDeepLink.
 */
using Baseball.DAO.Results;

public class PlayFriendlyGameDeepLink : PlayGameDeepLink
{
	#region Constructors

	public PlayFriendlyGameDeepLink(Baseball.DAO.Results.FriendResult friend)
	{
		this.friend = friend;
		opponent = new Baseball.DAO.Results.OpponentResult(friend);
		ReturnDeepLink = new FriendsDeepLink();
	}

	#endregion

	#region Attributes

	public Baseball.DAO.Results.FriendResult friend;

	#endregion
}
