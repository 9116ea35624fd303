/*
 * Deep link to a leaderboard with a time window and a statistic; the parameterless form picks
 * Weekly and leaves stat at its default.
 */
using Baseball.DAO.Results;

public class LeaderboardDeepLink : DeepLink
{
	#region Constructors

	public LeaderboardDeepLink()
	{
		time = TimeWindow.Weekly;
	}

	public LeaderboardDeepLink(TimeWindow time, LeaderboardStatistic statistic)
	{
		this.time = time;
		stat = statistic;
	}

	#endregion

	#region Public members

	public TimeWindow time;
	public LeaderboardStatistic stat;

	#endregion
}
