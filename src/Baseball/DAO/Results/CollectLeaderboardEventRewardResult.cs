/*
 * Returns the balance and items granted for a leaderboard event reward.
 */
namespace Baseball.DAO.Results
{
    public class CollectLeaderboardEventRewardResult : BaseResult
    {
        public BalanceResult balance;
        public ItemContainerResult itemContainer;
	}
}
