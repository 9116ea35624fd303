/*
 * Carries what starting a game needs: the pitcher slot, the game, both teams' stats, the friend
 * count, reliever friends with their refresh delta, one friend and the count of pending friendly
 * games.
 */
using System.Collections.Generic;
using Baseball.DAO.Game;

namespace Baseball.DAO.Results
{
    public class StartGameResult : BaseResult
    {
        public PitcherSlotResult pitcherSlotResult;
        public Baseball.DAO.Game.Game game;
        public TeamStatsResults homeTeamStats;
        public TeamStatsResults awayTeamStats;
        public int numberOfFriends;
        public List<FriendResult> relieverFriends;
        public long friendRelieversRefreshOnDelta;
        public FriendResult friend;
        public int pendingFriendlyGames;
    }
}
