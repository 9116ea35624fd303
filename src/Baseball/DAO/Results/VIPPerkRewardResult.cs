/*
 * Carries the list of items granted as a VIP perk reward.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class VIPPerkRewardResult : BaseResult
    {
        public List<ItemResult> items;
    }
}
