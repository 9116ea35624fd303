using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Extends a leaderboard entry with the list of items it received.
    /// </summary>
    public class LeaderboardFinisherResult : LeaderboardEntryResult
    {
        public List<ItemResult> rewards;
    }
}
