/*
 * Describes a league group: its division, member count, how many are promoted and demoted, streak
 * rewards and state.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

namespace Baseball.DAO.League
{
    public class LeagueGroup : BaseResult
    {
        public LeagueDivision division;
        public int numMembers;
        public int numPromoted;
        public int numDemoted;
        public List<LeagueGroupReward> streakRewards;
        public LeagueGroupState state;
    }
}
