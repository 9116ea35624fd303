using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Wraps a list of players in one result.
    /// </summary>
    public class PlayerListResult : BaseResult
    {
        public List<PlayerResult> players;
    }
}
