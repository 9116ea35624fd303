/*
 * Deep link with no fields of its own; PlayFriendlyGameDeepLink uses it as its return target.
 */
using Baseball.DAO.Results;

public class FriendsDeepLink : DeepLink
{
	#region Constructors

	public FriendsDeepLink ()
	{
	}

	#endregion
}
