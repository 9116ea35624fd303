/*
 * Describes a goal on one leaderboard statistic, with start and end deltas, a target value and
 * reward tiers, each tier pairing a value with its reward items.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ProgressGoalResult : BaseResult
    {
        public long startsOnDelta;
        public long endsOnDelta;
        public LeaderboardStatistic stat;
        public int value;
        public List<ProgressRewardDefResult> rewards;

        public DateTime end;
		/// <summary>
		/// Set to the current UTC time when the instance is constructed.
		/// </summary>
		public DateTime now = DateTime.UtcNow;

        public ProgressGoalResult()
        {
        }
    }

    public class ProgressRewardDefResult : BaseResult
    {
        public int value;
        public List<ItemResult> items;
        
        public ProgressRewardDefResult()
        { 
        }
    }
}
