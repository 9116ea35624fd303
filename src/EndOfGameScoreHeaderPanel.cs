/*
 * Builds the end-of-game line score: team names, one grid entry per inning with each team's runs,
 * and the runs, hits and errors totals. Each Init overload resolves the two teams and an inning
 * count, from either the live game or a friendly game result, and passes them to InitStats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EndOfGameScoreHeaderPanel : BasePanel {
	public GameObject inningStatEntry;
	public UILabel homeTeamName;
	public UILabel awayTeamName;
	public UIScrollView scoreScrollView;
	public UIGrid scoreGrid;

    public Score homeTeamScore;
    public Score awayTeamScore;

	private GameSession gameSession;
	private Baseball.DAO.Game.Game game;

   	private List<GameObject> allScores = new List<GameObject>();

	public static EndOfGameScoreHeaderPanel Create() {
		return PanelHelper.Create<EndOfGameScoreHeaderPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void Init() {
		// Uses the live game's current inning number as the column count.
		game = ApplicationSession.Instance.activeGameSession.game;
		InitStats(game.homeTeam, game.awayTeam, game.inning.number);
	}

	public void Init(Baseball.DAO.Results.FriendlyGameResult friendlyGame) {
		var inningCount = friendlyGame.awayTeamInfo.inningsScores.Count;
		// Friendly results always show at least nine innings: 7 played gives 9 columns and 11
		// gives 11. The count comes from the away team's inning scores.
		var adjustedInningCount = inningCount < 9 ? 9 : inningCount; // 9 minimum innings in display
		InitStats(friendlyGame.homeTeam, friendlyGame.awayTeam, adjustedInningCount);
    }

    private void InitStats (Baseball.DAO.Game.GameTeam homeTeam, Baseball.DAO.Game.GameTeam awayTeam, int inningCount) {
        homeTeamName.text = homeTeam.name;
        awayTeamName.text = awayTeam.name;
        // Entries are named from zero (Inning0) but labelled from one. A team with no recorded
        // runs for an inning passes -1 for that side.
        for (int i=0; i < inningCount; i++) {
			var game = NGUITools.AddChild(scoreGrid.gameObject, inningStatEntry);
			game.name = "Inning" + i;
			var entry = game.GetComponent<StatInningEntry>();
			entry.Init((i + 1).ToString(),
				i < homeTeam.inningRuns.Count ? homeTeam.inningRuns[i] : -1, i < awayTeam.inningRuns.Count ? awayTeam.inningRuns[i] : -1);
			allScores.Add(game);
        }

        homeTeamScore.runs.text = homeTeam.TotalRuns.ToString();
        homeTeamScore.hits.text = homeTeam.hitCount.ToString();
        homeTeamScore.errors.text = homeTeam.errorCount.ToString();
        awayTeamScore.runs.text = awayTeam.TotalRuns.ToString();
        awayTeamScore.hits.text = awayTeam.hitCount.ToString();
        awayTeamScore.errors.text = awayTeam.errorCount.ToString();

		StartCoroutine(OneTick(scoreScrollView, new Vector2(1f, 1f), false));
    }

	[Serializable]
	public class Score {
		public UILabel runs;
		public UILabel hits;
		public UILabel errors;
	}
}
