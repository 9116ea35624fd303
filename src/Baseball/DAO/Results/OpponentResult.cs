/*
 * Builds an opponent's team fields from several sources: a started game, a team, a friend, a
 * clubhouse member, a leaderboard entry, a league group member or a game history entry. Each
 * constructor copies the shared BaseTeamResult fields, but they differ in what else they fill.
 * Only the started game, team and history constructors set stats. Only the history constructor
 * sets the batting and pitching abilities, and it leaves rating unset. No constructor sets
 * leagueGroupPosition or standingsBonus.
 */
using Baseball.DAO.League;

namespace Baseball.DAO.Results
{
    public class OpponentResult : BaseTeamResult
    {
		public int? leagueGroupPosition;
		public int standingsBonus;
		public TeamStatsResults stats;

		public OpponentResult() { }

		public OpponentResult(StartGameResult result) {
			// Takes the away team's side of the started game, including its stats.
			stats = result.awayTeamStats;

			teamId = result.game.awayTeam.teamId;
			name = result.game.awayTeam.name;
			location = result.game.awayTeam.location;
			logoSku = result.game.awayTeam.logoSku;
			level = result.game.awayTeam.level;
			rating = result.game.awayTeam.rating;
			clubhouseName = result.game.awayTeam.clubhouseName;
			clubhouseId = result.game.awayTeam.clubhouseId;
		}

		public OpponentResult(TeamResult team) {
			stats = team.stats;
			
			// TeamResult names its id "id", which becomes teamId here.
			teamId = team.id;
			name = team.name;
			location = team.location;
			logoSku = team.logoSku;
			level = team.level;
			rating = team.rating;
			clubhouseName = team.clubhouseName;
			clubhouseId = team.clubhouseId;
		}

		public OpponentResult(FriendResult friend) {
			// Without stats in the source, stats stays null for this and the next three
			// constructors.
			teamId = friend.teamId;
			name = friend.name;
			location = friend.location;
			logoSku = friend.logoSku;
			level = friend.level;
			rating = friend.rating;
			clubhouseName = friend.clubhouseName;
			clubhouseId = friend.clubhouseId;
		}

		public OpponentResult(ClubhouseMemberResult result) {
			teamId = result.teamId;
			name = result.name;
			location = result.location;
			logoSku = result.logoSku;
			level = result.level;
			rating = result.rating;
			clubhouseName = result.clubhouseName;
			clubhouseId = result.clubhouseId;
		}

		public OpponentResult(LeaderboardEntryResult result)
		{
			teamId = result.teamId;
			name = result.name;
			location = result.location;
			logoSku = result.logoSku;
			level = result.level;
			rating = result.rating;
			clubhouseName = result.clubhouseName;
			clubhouseId = result.clubhouseId;
		}

		public OpponentResult(LeagueGroupMember member) {
			level = member.level;
			logoSku = member.logoSku;
			name = member.name;
			location = member.location;
			teamId = member.teamId;
			rating = member.rating;
			clubhouseName = member.clubhouseName;
			clubhouseId = member.clubhouseId;
		}

		public OpponentResult(GameHistoryEntryResult historyEntry) {
			// Uses the home team's side of the history entry. It copies abilities and stats but
			// not rating.
			level = historyEntry.homeTeamLevel;
			logoSku = historyEntry.homeTeamLogoSku;
			name = historyEntry.homeTeamName;
			teamId = historyEntry.homeTeamId;
			location = historyEntry.homeTeamLocation;
			clubhouseId = historyEntry.homeClubhouseId;
			clubhouseName = historyEntry.homeClubhouseName;
			pitchingAbility = historyEntry.homePitchingAbility;
			battingAbility = historyEntry.homeBattingAbility;
			stats = historyEntry.homeStats;
		}
    }
}
