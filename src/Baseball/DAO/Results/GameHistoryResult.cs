/*
 * Wraps the list of game history entries.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class GameHistoryResult : BaseResult
    {
        public List<GameHistoryEntryResult> gameResults;
	}
}
