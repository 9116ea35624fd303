/*
 * Reports the batter control cost and the updated currency balance.
 */
namespace Baseball.DAO.Results
{
    public class AllowBatterControlResult : BaseResult
    {
        public int allowBatterControlCost;
    	public BalanceResult balance;
	}
}
