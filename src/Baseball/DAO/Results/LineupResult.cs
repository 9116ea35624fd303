using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Batting and fielding orders as player ids.
    /// </summary>
    public class LineupResult : BaseResult
    {
        public List<long> battingLineup;
        public List<long> fieldingLineup;
    }
}
