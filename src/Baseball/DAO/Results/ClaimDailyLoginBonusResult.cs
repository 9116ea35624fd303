/*
 * Returns the updated balance, granted items and the next eligible time as a string.
 */
namespace Baseball.DAO.Results
{
    public class ClaimDailyLoginBonusResult : BaseResult  
    {
        public BalanceResult balance;
        public ItemContainerResult itemContainer;
        public string nextEligible;
    }
}
