/*
 * Returns the balance, the players received and the SKUs already bought for positional packs.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchasePositionalPlayerPackResult : BaseResult
    {
        public BalanceResult balance;
        public List<PlayerResult> players;
        public List<string> purchasedSkus;

        public PurchasePositionalPlayerPackResult()
        {
        }
    }
}
