/*
 * Returns the new opponent and the balance after the search.
 */
namespace Baseball.DAO.Results
{
    public class FindAnotherOpponentResult : BaseResult
    {
        public OpponentResult opponent;
        public BalanceResult balance;
    }
}
