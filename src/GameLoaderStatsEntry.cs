/*
 * Fills pre-game standings and win percentage for both teams. Away values come from the start-game
 * result and GameData. Home values are read from the active user's session, so the home column
 * here always describes the user's team. Each label object is shown only when its data is present
 * and hidden otherwise.
 */
using UnityEngine;
using TORRIFEN.Extensions;

public class GameLoaderStatsEntry : MonoBehaviour
{
	[Header("AwayTeamStandings")]
	public GameObject awayStandingsSection;
	public UILabel awayStandings;

	[Header("AwayTeamWin%")]
	public UILabel awayWinPercentage;

	[Header("HomeTeamStandings")]
	public GameObject homeStandingsSection;
	public UILabel homeStandings;

	[Header("HomeTeamWin%")]
	public UILabel homeWinPercentage;

	public void Init(Baseball.DAO.Results.StartGameResult gameResult, GameData gameData)
	{
		SetAway(gameResult, gameData);
		SetHome();
	}

	private void SetAway(Baseball.DAO.Results.StartGameResult gameResult, GameData gameData)
	{
		SetAwayStats(gameResult);
		SetAwayLeague(gameData);
	}

	private void SetAwayStats(Baseball.DAO.Results.StartGameResult gameResult)
	{
		bool shouldEnableSection = gameResult.awayTeamStats != null;
		awayWinPercentage.gameObject.SetActive(shouldEnableSection);
		// The fraction is scaled to a percent with one decimal, so 0.625 becomes "62.5". When the
		// stats are null, the label is hidden and its text is set to "N/A".
		awayWinPercentage.text = shouldEnableSection ? string.Format("{0:N1}", gameResult.awayTeamStats.WinPercentage * 100) : "N/A";
	}

	private void SetAwayLeague(GameData gameData)
	{
		// Away standings need both leagues enabled and the away team to be a league member. The
		// position is formatted with Ordinal(true).
		bool shouldEnableSection = UserLogic.LeaguesEnabled && gameData.IsLeagueMemeber;
		awayStandings.gameObject.SetActive(shouldEnableSection);
		if (!shouldEnableSection)
		{
			return;
		}

		awayStandings.text = gameData.position.Ordinal(true).ToString();
	}

	private void SetHome()
	{
		SetHomeStats();
		SetHomeLeague();
	}

	private void SetHomeStats()
	{
		var userTeam = ApplicationSession.Instance.activeUser.team;
		// The home percentage is also hidden when the user's team has zero wins and zero losses,
		// so a team with no games played shows no percentage.
		bool shouldEnableSection = userTeam.stats != null && (userTeam.stats.wins != 0 || userTeam.stats.losses != 0);
		homeWinPercentage.gameObject.SetActive(shouldEnableSection);
		homeWinPercentage.text = shouldEnableSection ? string.Format("{0:N1}", userTeam.stats.WinPercentage * 100) : "N/A";
	}

	private void SetHomeLeague()
	{
		// Unlike the away side, home standings depend only on the session's league membership, not
		// on UserLogic.LeaguesEnabled.
		bool shouldEnableSection = ApplicationSession.Instance.IsLeagueMember;
		homeStandings.gameObject.SetActive(shouldEnableSection);
		if (!shouldEnableSection)
		{
			return;
		}

		homeStandings.text = ApplicationSession.Instance.leagueMember.position.Ordinal(true).ToString();
	}
}
