namespace Baseball.DAO.Results
{
    /// <summary>
    /// Pairs a leaderboard statistic id with its display label.
    /// </summary>
    public class LeaderboardStatisticResult : BaseResult
    {
        public LeaderboardStatistic id;
        public string label;
    }
}
