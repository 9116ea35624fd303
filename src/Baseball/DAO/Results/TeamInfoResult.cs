/*
 * Bundles a team with its lineup, NPC flag, stats and league membership.
 */
using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class TeamInfoResult : BaseResult
    {
        public TeamResult team;
        public LineupResult lineup;
        public bool isNpcTeam;
        public TeamStatsResults stats;
        public LeagueGroupMember leagueMember;
    }
}
