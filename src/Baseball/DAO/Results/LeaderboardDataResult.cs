/*
 * Holds the current leaderboard event and any rewards not yet collected.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LeaderboardDataResult : BaseResult
    {
        public LeaderboardEventResult currentEvent;
        public List<LeaderboardEventUncollectedRewardResult> uncollectedRewards;
    }
}
