/*
 * Fills a friendly-game box score from a FriendResult. Init runs in a fixed order: team names and
 * logos, then one entry per inning in the innings grid, then the runs, hits and errors totals in
 * the RHE grid. For each side, the friend's name and logo are used when the friend's team id
 * matches that side's team id; otherwise the user's own team name and logo are used. Entries are
 * added as new children of the grids, so every Init call adds another full set.
 */
using UnityEngine;

public class GameDetails : MonoBehaviour
{
	[Header("Prefabs")]
	public GameObject gameDetailsInningEntry;
	public GameObject gameDetailsRHEEntry;
	public GameObject statPrefab;

	[Header("Buttons")]
	public UIButton closeButton;

	[Header("Innings")]
	public UIGrid inningsGrid;

	[Header("RHE")]
	public UIGrid rheGrid;

	[Header("Away Team")]
	public TeamLogoTexture awayTeamLogo;
	public UILabel awayTeamName;

	[Header("Home Team")]
	public TeamLogoTexture homeTeamLogo;
	public UILabel homeTeamName;

	/// <summary>
	/// Number of inning columns drawn. It is also the window size that SetInnings uses to show only
	/// the last innings of a longer game.
	/// </summary>
	private int kCountOfInningsToShow = 9;

	public void Init(Baseball.DAO.Results.FriendResult friend)
	{
		SetTeams(friend);
		SetInnings(friend);
		SetRHE(friend);
	}

	private void SetTeams(Baseball.DAO.Results.FriendResult friend)
	{
		SetAwayTeam(friend);
		SetHomeTeam(friend);
	}

	private void SetAwayTeam(Baseball.DAO.Results.FriendResult friend)
	{
		bool isFriendsTeam = friend.teamId == friend.friendlyGame.awayTeamInfo.teamId;
		awayTeamName.text = isFriendsTeam ? friend.name : UserLogic.UserTeamName;
		awayTeamLogo.sku = isFriendsTeam ? friend.logoSku : UserLogic.UserTeamLogoSku;
	}

	private void SetHomeTeam(Baseball.DAO.Results.FriendResult friend)
	{
		bool isFriendsTeam = friend.teamId == friend.friendlyGame.homeTeamInfo.teamId;
		homeTeamName.text = isFriendsTeam ? friend.name : UserLogic.UserTeamName;
		homeTeamLogo.sku = isFriendsTeam ? friend.logoSku : UserLogic.UserTeamLogoSku;
	}

	private void SetInnings(Baseball.DAO.Results.FriendResult friend)
	{
		// The window is sized from the away team's score count. With 9 shown, a 7-inning game
		// gives limit 9 and start index 0, so it draws innings 1 to 9, with 8 and 9 empty. A
		// 12-inning game gives limit 12 and start index 3, so it draws innings 4 to 12.
		int totalNumberOfInnings = friend.friendlyGame.awayTeamInfo.inningsScores.Count;
		bool doesTheLeagueExceedInningCount = totalNumberOfInnings > kCountOfInningsToShow;
		int limit = doesTheLeagueExceedInningCount ? totalNumberOfInnings : kCountOfInningsToShow;
		int i = doesTheLeagueExceedInningCount ? totalNumberOfInnings - kCountOfInningsToShow : 0;

		// The loop always runs exactly kCountOfInningsToShow times. `remaining` only counts
		// iterations, and `i` is the inning index.
		for (int remaining = limit; remaining > limit - kCountOfInningsToShow; remaining--)
		{
			var go = NGUITools.AddChild(inningsGrid.gameObject, gameDetailsInningEntry);
			go.name = "0000" + i;
			var inning = go.GetComponent<StatInningEntry>();

			// -1 is passed for an inning with no recorded score on that side, such as the padding
			// columns of a short game.
			bool showAwayScore = i < friend.friendlyGame.awayTeamInfo.inningsScores.Count;
			int awayScore = showAwayScore ? friend.friendlyGame.awayTeamInfo.inningsScores[i] : -1;

			bool showHomeScore = i < friend.friendlyGame.homeTeamInfo.inningsScores.Count;
			int homeScore = showHomeScore ? friend.friendlyGame.homeTeamInfo.inningsScores[i] : -1;

			// The label is the 1-based inning number, and the scores go in home-then-away order.
			inning.Init((i + 1).ToString(), homeScore, awayScore);

			i++;
		}
	}

	private void SetRHE(Baseball.DAO.Results.FriendResult friend)
	{
		// Entries are created in E, H, R order.
		CreateErrors(friend);
		CreateHits(friend);
		CreateRuns(friend);
	}

	private void CreateRuns(Baseball.DAO.Results.FriendResult friend)
	{
		// Total runs are the sum of the per-inning scores. For example, [1, 0, 2] gives 3.
		int awayTotalRuns = 0;
		for (int i = 0; i < friend.friendlyGame.awayTeamInfo.inningsScores.Count; i++)
			awayTotalRuns += friend.friendlyGame.awayTeamInfo.inningsScores[i];

		int homeTotalRuns = 0;
		for (int i = 0; i < friend.friendlyGame.homeTeamInfo.inningsScores.Count; i++)
			homeTotalRuns += friend.friendlyGame.homeTeamInfo.inningsScores[i];

		CreateRHEEntry("R", homeTotalRuns, awayTotalRuns);
	}

	private void CreateHits(Baseball.DAO.Results.FriendResult friend)
	{
		CreateRHEEntry("H", friend.friendlyGame.homeTeamInfo.hits, friend.friendlyGame.awayTeamInfo.hits);
	}

	private void CreateErrors(Baseball.DAO.Results.FriendResult friend)
	{
		CreateRHEEntry("E", friend.friendlyGame.homeTeamInfo.errors, friend.friendlyGame.awayTeamInfo.errors);
	}

	/// <summary>
	/// Arguments go in home-then-away order, matching how the inning entries call the same
	/// StatInningEntry.Init.
	/// </summary>
	private void CreateRHEEntry(string header, int home, int away)
	{
		var go = NGUITools.AddChild(rheGrid.gameObject, gameDetailsRHEEntry);
		var entry = go.GetComponent<StatInningEntry>();
		entry.Init(header, home, away);
	}
}
