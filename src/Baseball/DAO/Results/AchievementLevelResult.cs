namespace Baseball.DAO.Results
{
    /// <summary>
    /// One level of an achievement, reached at its threshold progress.
    /// </summary>
    public class AchievementLevelResult : BaseResult
    {
        public int number;
        public int threshold;
        public string description;
        public string assetUrl;
        /// <summary>
        /// Reward value for claiming and purchase reward
        /// </summary>
        public ItemResult reward;
    }
}
