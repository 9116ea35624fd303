/*
 * Base deep link for player screens, holding the target player.
 */
using Baseball.DAO.Results;

public class PlayerDeepLink : DeepLink
{
	#region Attributes

	public PlayerResult player;

	#endregion

	#region Constructors

	public PlayerDeepLink()
	{
	}

	#endregion
}
