/*
 * Returns the filled pitcher slot with the updated batting and fielding lineups and the team.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class FillPitcherSlotResult : BaseResult  
    {
        public PitcherSlotResult slot;
        public List<long> battingLineup;
        public List<long> fieldingLineup;
        public TeamResult team;
    }
}
