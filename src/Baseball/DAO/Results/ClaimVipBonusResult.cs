/*
 * Carries the balance and item container returned when a VIP bonus is claimed.
 */
namespace Baseball.DAO.Results
{
    public class ClaimVipBonusResult : BaseResult
    {
        public BalanceResult balance;
        public ItemContainerResult itemContainer;
    }
}
