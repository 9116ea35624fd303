/*
 * Returns the trained player, the updated balance and any skill effect types that fired.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ApplyTrainingCardsResult : BaseResult
    {
        public PlayerResult player;
        public BalanceResult balance;
		public List<BuffEffectType> skillProcs;
    }
}
