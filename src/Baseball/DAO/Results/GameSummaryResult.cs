/*
 * Post-game summary: base and league rewards, updated team and balance, optional progress goal,
 * item containers for game, level-up, leaderboard and league rewards, the lineup, league and
 * clubhouse member state, pitcher slots and pending friendly games.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class GameSummaryResult : BaseResult
    {
        public GameRewardsResult rewards;
        public LeagueGameRewardsResult leagueRewards;

        public TeamResult team;
        public BalanceResult balance;
        public int? progressGoalValue;

        public ItemContainerResult gameRewardsItemContainer;
        public ItemContainerResult levelUpRewardsItemContainer;
        public ItemContainerResult leaderboardRewardsItemContainer;
        public LineupResult lineup;

        public ItemContainerResult leagueRewardsItemContainer;
        public LeagueGroupMember leagueMember;

        public List<PitcherSlotResult> pitcherSlots;
        public ClubhouseMemberResult clubhouseMember;
        public int pendingFriendlyGames;
    }
}
