/*
 * Returns the items granted for a loyalty reward and the new balance.
 */
namespace Baseball.DAO.Results
{
    public class GrantLoyaltyRewardResult : BaseResult
    {
        public ItemContainerResult itemContainer;
        public BalanceResult balance;
    }
}
