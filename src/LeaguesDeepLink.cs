/*
 * Deep link into the leagues screens; when no state is passed it opens on Dashboard.
 */
using Baseball.DAO.Results;

public class LeaguesDeepLink : DeepLink
{
	#region Constructor

	public LeaguesDeepLink(LeaguesState state = LeaguesState.Dashboard)
	{
		LeagueState = state;
	}

	#endregion

	#region Public members

	public enum LeaguesState
	{
		Dashboard,
		RevengeGames
	}

	public LeaguesState LeagueState;

	#endregion
}
