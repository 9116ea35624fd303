/*
 * Extends BaseTeamResult with colors, experience progress, stats, boost flags and optional
 * clubhouse and league placement.
 */
using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class TeamResult : BaseTeamResult
    {
        /// <summary>
        /// id is an alias for teamId, so reading or writing either one changes the same value.
        /// </summary>
        public long id
        {
            get { return teamId; }
            set { teamId = value; }
        }

        public double levelFraction;
        public string primaryColor;
        public string secondaryColor;

        public int xpTotal;
        public int xpEarnedThisLevel;
        public int xpTotalThisLevel;
        public TeamStatsResults stats;

        public bool isBattingBoosted;
        public bool isPitchingBoosted;
        public long? clubhouseMemberId;
        public ClubhouseMemberRole? clubhouseRole;
        public LeagueDivision? leagueDivision;
        public int? leagueGroupPosition;
    }
}
