/*
 * Mirrors achievement progress after a claim and adds the updated balance.
 */
namespace Baseball.DAO.Results
{
    public class CollectAchievementRewardResult : BaseResult
    {
        public string achievementId;
        public int levelAchieved;
        public int levelClaimed;        
        public int progress;
        public BalanceResult balanceResult;
    }
}
