/*
 * Lists batting, fielding and bench lineups as player ids, plus buffs and full player records.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class RosterResult : BaseResult
    {
        public List<long> battingLineup;
        public List<long> fieldingLineup;
        public List<long> bench;
        public List<BuffResult> buffs;
        public List<PlayerResult> players;
    }
}
