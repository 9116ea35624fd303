/*
 * One member's league standing on top of the shared team fields: division, position and its
 * change, points, win streak, revenges and next division, with dates measured from now, taken at
 * construction.
 */
using System;
using Baseball.DAO.Results;

namespace Baseball.DAO.League
{
    public class LeagueGroupMember : BaseTeamResult
    {
        public long id;
        public LeagueDivision division;
        public int position;
        public int positionDelta;
        public PositionDeltaDirection positionDeltaDirection;
        public int points;
        public int winStreakCount;
        public long winStreakExpiresOnDelta;
        public DateTime WinStreakExpiresOn { get { return now.AddMilliseconds(winStreakExpiresOnDelta); } }
        /// <summary>
        /// A delta of 0 or less reads as expired, since the expiry must be later than the current
        /// UTC time.
        /// </summary>
        public bool IsStreakActive { get { return WinStreakExpiresOn > DateTime.UtcNow; } }
        public int numRevengesRemaining;
        public long revengesResetOnDelta;
        public DateTime RevengesResetOn { get { return now.AddMilliseconds(revengesResetOnDelta); } }
        /// <summary>
        /// Checks only the count, not whether RevengesResetOn has passed.
        /// </summary>
        public bool RevengesAvailable { get { return numRevengesRemaining > 0; } }
        public LeagueDivision nextDivision;
        public long createdOnDelta;
        public DateTime CreatedOn { get { return now.AddMilliseconds(createdOnDelta); } }

        private DateTime now = DateTime.UtcNow;
    }
}
