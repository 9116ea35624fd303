/*
 * A reward tier from startValue to an optional endValue, granting a player template and items.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

namespace Baseball.DAO.League
{
    public class LeagueGroupReward : BaseResult
    {
        public int startValue;
        public int? endValue;
        public LightPlayerTemplate player;
        public List<ItemResult> items;
    }
}
