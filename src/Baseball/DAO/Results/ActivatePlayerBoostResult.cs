/*
 * Returns the buffs applied by a player boost and the resulting homerun meter value.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ActivatePlayerBoostResult : BaseResult
    {
        public List<BuffResult> buffs;
        public int homerunMeterValue;
	}
}
