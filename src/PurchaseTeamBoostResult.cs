/*
 * Returns the team, buffs and balance after a team boost purchase.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

public class PurchaseTeamBoostResult : BaseResult
{
    public TeamResult team;
    public List<BuffResult> buffs;
    public BalanceResult balance;

    public PurchaseTeamBoostResult()
    { 
    }
}
