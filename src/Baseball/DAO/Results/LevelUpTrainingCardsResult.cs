/*
 * Returns the list of items produced by levelling up training cards.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class LevelUpTrainingCardsResult : BaseResult
    {
        public List<ItemResult> items;
    }
}
