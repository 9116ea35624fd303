/*
 * Returns the user, granted items and balance after collecting referral rewards.
 */
namespace Baseball.DAO.Results
{
    public class CollectReferralRewardsResult : BaseResult
    {
        public UserResult user;
        public ItemContainerResult itemContainer;   
        public BalanceResult balance;
    }
}
