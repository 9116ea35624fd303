/*
 * Describes one VIP level with its points value and list of perks.
 */
using System.Collections.Generic;
namespace Baseball.DAO.Results
{
    public class VIPLevelResult : Baseball.DAO.Results.BaseResult
    {
        public int level;
        public int points;

        public List<VIPPerkResult> perks;
    }
}
