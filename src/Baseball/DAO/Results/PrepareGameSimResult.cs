/*
 * Carries the list of play summaries for a simulated game.
 */
using System.Collections.Generic;
using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class PrepareGameSimResult : BaseResult
    {
        public List<PlaySummary> plays;

        public PrepareGameSimResult()
        {
        }
    }
}
