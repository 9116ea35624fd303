/*
 * Wraps a list of leaderboard entries in one result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Baseball.DAO.Results
{
    public class LeaderboardEntriesResult : BaseResult
    {
        public List<LeaderboardEntryResult> entries;
    }
}
