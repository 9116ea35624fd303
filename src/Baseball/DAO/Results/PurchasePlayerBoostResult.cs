/*
 * Returns the boosted player, the buffs and the balance after a player boost purchase.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchasePlayerBoostResult : BaseResult
    {
        public PlayerResult player;
        public List<BuffResult> buffs;
        public BalanceResult balance;

        public PurchasePlayerBoostResult()
        { 
        }
    }
}
