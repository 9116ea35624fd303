/*
 * Returns the active buffs and the updated balance after a team boost purchase.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class PurchaseAndActivateTeamBoostResult : BaseResult
    {
        public List<BuffResult> buffs;
        public BalanceResult balance;

        public PurchaseAndActivateTeamBoostResult()
        { 
        }
    }
}
