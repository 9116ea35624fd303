/*
 * Carries the new friend, granted items and updated balance after accepting a referral.
 */
namespace Baseball.DAO.Results
{
    public class AcceptFriendReferralResult : BaseResult
    {
        public FriendResult friend;
        public ItemContainerResult itemContainer;
        public BalanceResult balance;
    }
}
