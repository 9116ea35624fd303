/*
 * Holds a list of leaderboard events along with uncollected rewards.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LeaderboardEventListResult : BaseResult
    {
        public List<LeaderboardEventResult> events;
        public List<LeaderboardEventUncollectedRewardResult> uncollectedRewards;
    }
}
