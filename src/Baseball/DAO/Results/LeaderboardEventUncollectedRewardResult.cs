/*
 * Holds a finished window's statistic, position, value, rewards and top finishers. Its start and
 * end are offsets in milliseconds from the moment the object was created, and IsOver compares the
 * end with the current UTC time.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LeaderboardEventUncollectedRewardResult : BaseResult
    {
        public TimeWindow window;

        public LeaderboardStatistic statistic;

        public long startsOnDelta;

        public long endsOnDelta;

        public int position;

        public int value;

        public long participantId;

        public List<ItemResult> rewards;

        public List<LeaderboardFinisherResult> topFinishers;

        /// <summary>
        /// Set when the object is constructed, even though it is declared after the other fields.
        /// StartsOn and EndsOn both add their deltas to this fixed moment, not to the time of each
        /// read.
        /// </summary>
        private DateTime now = DateTime.UtcNow;

        public DateTime StartsOn
        {
            get
            {
                return now.AddMilliseconds(startsOnDelta);
            }
        }

        public DateTime EndsOn
        {
            get
            {
                return now.AddMilliseconds(endsOnDelta);
            }
        }

        public bool IsOver
        {
            get
            {
                return EndsOn < DateTime.UtcNow;
            }
        }
    }
}
