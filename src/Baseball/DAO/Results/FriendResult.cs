/*
 * A friend's shared team fields plus nullable league, hits, coins, win-loss and friendly totals,
 * any of which may be null, and the friendly game, its client state, friendship state, sender team
 * and read flags.
 */
using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class FriendResult : BaseTeamResult
    {
        public LeagueDivision? leagueDivision;
        public int? leaguePosition;
        public int? hits;
        public int? hitsPosition;
        public int? coins;
        public int? coinsPosition;
        public int? wins;
        public int? losses;
        public int? totalFriendlyWins;
        public int? totalFriendlyLosses;

        public bool hasFreeFriendlyGame;
        public FriendlyGameClientState state;
        public FriendlyGameResult friendlyGame;
        public FriendshipState friendshipState;
        public long? senderTeamId;
        public bool acceptanceAcknowledged;
        public bool hasUnreadMessages;
    }
}
