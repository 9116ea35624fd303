/*
 * Returns the list of buffs produced by activating a team boost.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ActivateTeamBoostResult : BaseResult
    {
        public List<BuffResult> buffs;
	}
}
