/*
 * Two small results: one lists progress for many achievements, the other only flags whether any
 * reward is uncollected.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class GetAchievementsProgressResult : BaseResult
    {
        public List<AchievementProgressResult> achievements;
    }

    public class HasUncollectedAchievementsResult : BaseResult
    {
        public bool hasUncollectedAchievements;
    }
}
