/*
 * Describes a leaderboard event with its stats and its reward definitions keyed by string. The end
 * time is an offset from when the object was created.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LeaderboardEventResult : BaseResult
    {
        /// <summary>
        /// Set at construction. endsOnDelta is added to it in milliseconds, so 60000 means the
        /// event ends one minute after this object was built.
        /// </summary>
        private DateTime now = DateTime.UtcNow;

        public long startsOnDelta;

        public long endsOnDelta;

        public List<LeaderboardStatisticResult> stats;

        public Dictionary<string, List<LeaderboardEventRewardDefResult>> rewardDefs;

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
