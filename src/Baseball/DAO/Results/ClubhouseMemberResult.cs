/*
 * A clubhouse member's role, state, bank contributions, goal and optional league standing on top
 * of the shared team fields; LastLogin adds lastLoginDelta milliseconds to the construction time.
 */
using System;

using Newtonsoft.Json;

using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class ClubhouseMemberResult : BaseTeamResult
    {
        public long id;
        public ClubhouseMemberRole role;
        public ClubhouseMemberState state;
        public int bankContributions;
        public ClubhouseGoalResult goal;
        public long lastLoginDelta;
        public DateTime LastLogin { get { return now.AddMilliseconds(lastLoginDelta); }}
        public LeagueDivision? leagueDivision;
        public int? leagueGroupPosition;
        private DateTime now = DateTime.UtcNow;
    }
}
