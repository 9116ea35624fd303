using System.Collections.Generic;
using UnityEngine;

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Batting and fielding orders as player ids.
    /// Player ids in each list refer to entries in players.
    /// </summary>
    public class LineupResult : BaseResult
    {
        public List<PlayerResult> players;
        public List<long> battingLineup;
        public List<long> fieldingLineup;
        public List<long> bench;
        public List<long> relievers;
    }
}
