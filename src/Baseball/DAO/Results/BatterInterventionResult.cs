/*
 * Returns only the updated balance after a batter intervention.
 */
namespace Baseball.DAO.Results
{
    public class BatterInterventionResult : BaseResult
    {
    	public BalanceResult balance;
	}
}
