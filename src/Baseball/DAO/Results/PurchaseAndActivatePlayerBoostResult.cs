/*
 * Returns the buffs, balance and homerun meter value after a player boost is bought and activated.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchaseAndActivatePlayerBoostResult : BaseResult
    {
        public List<BuffResult> buffs;
        public BalanceResult balance;
        public int homerunMeterValue;

        public PurchaseAndActivatePlayerBoostResult()
        { 
        }
    }
}
