/*
 * Defines an achievement by id, title and category, with its list of levels.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class AchievementResult : BaseResult
    {
        public string id;
        public string title;
        public List<AchievementLevelResult> levels;
        public AchievementCategory category;
    }
}
