/*
 * Per-achievement progress: the level reached, the level claimed and the raw progress value.
 */
namespace Baseball.DAO.Results
{
    public class AchievementProgressResult : BaseResult
    {
        public string achievementId;
        public int levelAchieved;
        public int levelClaimed;        
        public int progress;
    }
}
