/*
 * Runs the pre-game loading screen for a GameData match. Create stores the GameData and hides the
 * main contents. Init reads that GameData, picks the resume or start section, adds the scouting
 * report only for a new game and adds tips. It then fills the stats entry, both team cards and the
 * friendly header, and Show finally reveals the contents. Friendly games differ only in which
 * stats prefab is used and in the header naming the opponent.
 */
using System;
using Baseball.DAO;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using UnityEngine;

public class GameLoaderPanel : BasePanel {
	private ScoutingReportEntry scoutingReportEntry;

	private GameData gameData;

	[Header("Prefabs")]
	public GameObject scoutingReportPrefab;
	public GameObject gameTipsPrefab;
	public GameObject gameStatsPrefab;
	public GameObject friendlyGameStatsPrefab;

	[Header("Locators")]
	public GameObject gameStatsLocator;
	public GameObject scoutingReportLocator;
	public GameObject gameTipsLocator;

	public GameObject mainPanelContents;
	[Header("Sections")]
	public GameObject resumeSection;
	public GameObject startSection;
	public GameObject friendlyGameHeaderSection;

	[Header("FriendlyGame")]
	public UILabel friendlyGameHeader;

	/// <summary>
	/// Per-side label, clubhouse and logo references, serializable so awayTeam and homeTeam can be
	/// set in the inspector.
	/// </summary>
	[Serializable]
	public class Team {
		[Header("Labels")]
		public UILabel teamName;
		public UILabel teamCity;

		[Header("Clubhouse")]
		public GameObject clubhouseInfo;
		public UILabel clubhouseName;

		[Header("Textures")]
		public TeamLogoTexture teamLogo;
	}

	public Team awayTeam;
	public Team homeTeam;

	public static GameLoaderPanel Create(GameData gameData) {
		GameLoaderPanel panel = PanelHelper.Create<GameLoaderPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
		panel.gameData = gameData;
		// Kept hidden until Show is called, so Init can fill the panel first.
		panel.mainPanelContents.SetActive(false);
		return panel;
	}

	public void Init(StartGameResult gameResult) {
		// A resumable game shows the resume section and skips the scouting report built from
		// gameData's biases and thresholds.
		bool isResumable = ApplicationLogic.IsGameResumeAvailable;

		resumeSection.SetActive(isResumable);
		startSection.SetActive(!isResumable);

		if (!isResumable) {
			GameObject scoutingReport = NGUITools.AddChild(scoutingReportLocator, scoutingReportPrefab);
			scoutingReportEntry = scoutingReport.GetComponent<ScoutingReportEntry>();
			scoutingReportEntry.InitBattingBar(gameData.battingBias, gameData.opponentThreshold, gameData.teamThreshold);
			scoutingReportEntry.InitPitchingBar(gameData.pitchingBias, gameData.opponentThreshold, gameData.teamThreshold);
		}

		NGUITools.AddChild(gameTipsLocator, gameTipsPrefab);
		// SetTeams runs before SetHeader; both test the same result's game type, so the stats
		// prefab and the header agree.
		SetTeams(gameResult);
		SetHeader(gameResult);
	}

	public void Show() {
		mainPanelContents.SetActive(true);
	}

	private void SetTeams(StartGameResult gameResult) {
		CreateStatsEntry(gameResult);
		SetAwayTeam(gameResult);
		SetHomeTeam(gameResult);
	}

	private void SetHeader(StartGameResult gameResult) {
		bool isFriendly = IsFriendlyGame(gameResult);

		friendlyGameHeaderSection.SetActive(isFriendly);

		if (!isFriendly) {
			return;
		}

		// When the user's team is home, the opponent is the away team, otherwise the home team.
		string opponentsName = ApplicationLogic.IsUserTeam(gameResult.game.homeTeam.teamId) ?
			gameResult.game.awayTeam.name : gameResult.game.homeTeam.name;

		friendlyGameHeader.text = string.Format(StringTable.GetExpandedString("friend.gameloader.header"), opponentsName);
	}

	private void CreateStatsEntry(StartGameResult gameResult) {
		if (IsFriendlyGame(gameResult)) {
			CreateFriendlyStatsEntry(gameResult);
		} else {
			CreateNonFriendlyStatsEntry(gameResult);
		}
	}

	private bool IsFriendlyGame(StartGameResult gameResult) {
		// Friendly means the interactive state's game type is GameType.Friendly; every other type
		// takes the non-friendly path.
		return gameResult.game.interactiveState.gameType == GameType.Friendly;
	}

	private void CreateFriendlyStatsEntry(StartGameResult gameResult) {
		GameObject go = NGUITools.AddChild(gameStatsLocator, friendlyGameStatsPrefab);
		GameLoaderFriendlyStatsEntry statsEntry = go.GetComponent<GameLoaderFriendlyStatsEntry>();
		statsEntry.Init(gameResult, gameData);
	}

	private void CreateNonFriendlyStatsEntry(StartGameResult gameResult) {
		GameObject go = NGUITools.AddChild(gameStatsLocator, gameStatsPrefab);
		GameLoaderStatsEntry statsEntry = go.GetComponent<GameLoaderStatsEntry>();
		statsEntry.Init(gameResult, gameData);
	}

	private void SetAwayTeam(StartGameResult gameResult) {
		// Name and city are shown uppercased; the logo is chosen by setting its sku.
		awayTeam.teamName.text = gameResult.game.awayTeam.name.ToUpper();
		awayTeam.teamCity.text = gameResult.game.awayTeam.location.ToUpper();
		awayTeam.teamLogo.sku = gameResult.game.awayTeam.logoSku;

		// Each side shows the clubhouse of whichever team, user or gameData.opponent, plays there.
		string awayClubhouseName = ApplicationLogic.IsUserTeam(gameResult.game.homeTeam.teamId) ?
			gameData.opponent.clubhouseName : ClubhouseLogic.ClubhouseName;
		// A null or empty clubhouse name hides the clubhouse block and leaves its label unchanged.
		awayTeam.clubhouseInfo.SetActive(!string.IsNullOrEmpty(awayClubhouseName));
		if (!string.IsNullOrEmpty(awayClubhouseName)) {
			awayTeam.clubhouseName.text = awayClubhouseName;
		}
	}

	private void SetHomeTeam(StartGameResult gameResult) {
		homeTeam.teamName.text = gameResult.game.homeTeam.name.ToUpper();
		homeTeam.teamCity.text = gameResult.game.homeTeam.location.ToUpper();
		homeTeam.teamLogo.sku = gameResult.game.homeTeam.logoSku;

		// Mirror of the away side: the user's clubhouse when the user is home, the opponent's
		// otherwise.
		string homeClubhouseName = ApplicationLogic.IsUserTeam(gameResult.game.homeTeam.teamId) ?
			ClubhouseLogic.ClubhouseName : gameData.opponent.clubhouseName;
		homeTeam.clubhouseInfo.SetActive(!string.IsNullOrEmpty(homeClubhouseName));
		if (!string.IsNullOrEmpty(homeClubhouseName)) {
			homeTeam.clubhouseName.text = homeClubhouseName;
		}
	}

	private void CreateBattingAndPitchingStats(GameTeam team, UILabel battingLabel, UILabel pitchingLabel) {
		// Totals come from RosterLogic, with true selecting batting and false pitching; a team
		// with null players shows N/A on both labels.
		if (team.players != null) {
			int battingStats = RosterLogic.GetTeamPositionAttributesTotal(team.players, true);
			int pitchingStats = RosterLogic.GetTeamPositionAttributesTotal(team.players, false);

			battingLabel.text = battingStats.ToString();
			pitchingLabel.text = pitchingStats.ToString();

		} else {
			battingLabel.text = "N/A";
			pitchingLabel.text = "N/A";
		}
	}
}
