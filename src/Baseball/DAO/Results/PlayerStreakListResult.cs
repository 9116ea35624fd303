/*
 * Holds per-player streak results and an optional delta for the next streak refresh.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PlayerStreakListResult : BaseResult
    {
        public List<PlayerStreakResult> playerStreaks;
        public long? playerStreakRefreshesOnDelta;

        public PlayerStreakListResult() { }
    }
}
