/*
 * Returns the balance after the infield depth is changed.
 */
namespace Baseball.DAO.Results
{
    public class SetInfieldDepthResult : BaseResult
    {
        public BalanceResult balance;
    }
}
