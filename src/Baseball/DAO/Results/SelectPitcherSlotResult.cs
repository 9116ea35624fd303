/*
 * Returns batting and fielding lineups as player ids and the team after choosing a pitcher slot.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class SelectPitcherSlotResult : BaseResult
    {
        public List<long> battingLineup;
        public List<long> fieldingLineup;
        public TeamResult team;
    }
}
