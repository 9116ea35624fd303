/*
 * Describes one reward tier: a lower and upper bound, a minimum upper-bound score, a sku and the
 * items granted.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LeaderboardEventRewardDefResult : BaseResult
    {
        public int lowerBound;
        public int upperBound;
        public int minUpperBoundScore;
        public string sku;
        public List<ItemResult> items;
    }
}
