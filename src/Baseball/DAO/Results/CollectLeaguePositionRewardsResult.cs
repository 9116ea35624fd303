/*
 * Returns the balance and items granted for league position rewards.
 */
namespace Baseball.DAO.Results
{
    public class CollectLeaguePositionRewardsResult : BaseResult
    {
        public BalanceResult balance;
        public ItemContainerResult itemContainer;
    }
}
