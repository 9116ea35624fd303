/*
 * Holds lineups as player ids plus the team; unlike its neighbours it does not extend BaseResult.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    [System.Serializable]
    public class SetTeamLineupResult
    {
        public List<long> battingLineup;
        public List<long> fieldingLineup;
        public List<long> bench;
        public TeamResult team;
    }
}
