/*
 * Pairs a training milestone level with its list of buff effects.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class TrainingMilestoneResult : BaseResult
    {
        public int level;
        public List<BuffEffectResult> buffs;
    }
}
