/*
 * Returns the user and balance after unlocking quick games.
 */
namespace Baseball.DAO.Results
{
    public class PurchaseQuickGameUnlockResult : BaseResult
    {
        public UserResult user;
        public BalanceResult balance;

        public PurchaseQuickGameUnlockResult()
        {
        }
    }
}
