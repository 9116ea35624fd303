/*
 * Returned after abandoning a game: updated player streaks, league membership, team, pitcher slots
 * and the count of pending friendly games.
 */
using System.Collections.Generic;

using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class AbandonGameResult : BaseResult
    {
        public List<PlayerStreakResult> playerStreaks;
        public LeagueGroupMember leagueGroupMember;
        public TeamResult team;
        public List<PitcherSlotResult> pitcherSlots;
        public int pendingFriendlyGames;
	}
}
