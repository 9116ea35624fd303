/*
 * Clubhouse goal progress whose expiry is measured from now, taken at construction. IsCompleted
 * needs both level and value at or above their maximums, so level 3 of 3 with value 40 of 50 is
 * not complete.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ClubhouseGoalResult : BaseResult
    {
        public ClubhouseGoalType goalType;
        public int currentLevel;
        public int maxLevel;
        public int currentValue;
        public int maxValue;
        public ClubhouseGoalState state;
        public long expiresOnDelta;
        public List<ItemResult> rewards;
        
        public DateTime ExpiresOn { get { return now.AddMilliseconds(expiresOnDelta); } }

        public bool HasExpired { get { return ExpiresOn < DateTime.UtcNow; }}

        public bool IsCompleted { get { return currentLevel >= maxLevel && currentValue >= maxValue; }}

        private DateTime now = DateTime.UtcNow;
    }
}
