/*
 * Bundles the league event, the player's group, this week's standings for the player and others,
 * last week's results, unclaimed rewards and recent games.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;

namespace Baseball.DAO.League
{
    public class LeagueDataResult : BaseResult
    {
        public LeagueEvent leagueEvent;
        public LeagueGroup group;
        public LeagueGroupMember thisWeekCurrentMember;
        public List<LeagueGroupMember> thisWeekOtherMembers;
        public List<LeagueGroupMember> lastWeekResults;
        public List<LeagueGroupMember> uncollectedRewards;
        public List<GameHistoryEntryResult> recentGames;
    }
}
