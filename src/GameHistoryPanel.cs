/*
 * Builds a game history screen from a GameHistoryResult. Init walks the results in order and
 * treats the last one as the most recent game. That game gets a child entry under recentGameParent
 * and also fills the panel's line score. Every earlier result becomes an entry under
 * pastGameParent. Each entry receives its own home and away run totals, and after all entries
 * exist a coroutine is started with the past-games grid.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;

public class GameHistoryPanel : BasePanel {
	/// <summary>
	/// CreateClicklistener attaches the details and rematch buttons of each entry held here, plus
	/// the back button.
	/// </summary>
	private List<GameHistoryEntry> entries = new List<GameHistoryEntry>();

	public GameObject gameHistoryEntry;
	public GameObject recentGameParent;
	public GameObject pastGameParent;

	public UILabel teamNameLabel;
	public UILabel opponentTeamNameLabel;
	public UILabel homeTotalRunsLabel;
	public UILabel awayTotalRunsLabel;
	public UILabel homeTotalHitsLabel;
	public UILabel awayTotalHitsLabel;
	public UILabel homeTotalErrorsLabel;
	public UILabel awayTotalErrorsLabel;
	public List<UILabel> teamInningScores;
	public List<UILabel> opponentInningScores;
	public UIButton backButton;

	public static GameHistoryPanel Create() {
		GameHistoryPanel panel = PanelHelper.Create<GameHistoryPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

		return panel;
	}

	public ClickListener CreateClicklistener() {
		ClickListener listener = new ClickListener();
		listener.Attach(backButton);

		foreach (GameHistoryEntry entry in entries) {
			listener.Attach(entry.detailsButton);
			listener.Attach(entry.rematchButton);
		}

		return listener;
	}

	public void Init(GameHistoryResult result) {
		int homeTotalRuns = 0;
		int awayTotalRuns = 0;
		bool isMostRecentGame = false;

		// With three results, index 2 is the most recent and indices 0 and 1 go to the past list;
		// an empty list makes no entries but still starts the coroutine.
		for (int i = 0; i < result.gameResults.Count; i++) {
			isMostRecentGame = i == result.gameResults.Count - 1;
			// Totals are reset on each pass because SetInningScores adds onto them by reference.
			homeTotalRuns = 0;
			awayTotalRuns = 0;

			GameHistoryEntryResult gameResult = result.gameResults[i];
			// Only the most recent game fills the line score; every entry gets its own run totals.
			if (isMostRecentGame) {
				SetInningScores(gameResult, ref homeTotalRuns, ref awayTotalRuns);
			} else {
				homeTotalRuns = gameResult.homeInningRuns.Sum();
				awayTotalRuns = gameResult.awayInningRuns.Sum();
			}

			GameObject go = NGUITools.AddChild(isMostRecentGame ? recentGameParent : pastGameParent, gameHistoryEntry);
			GameHistoryEntry entry = go.GetComponent<GameHistoryEntry>();
			entry.Init(isMostRecentGame, gameResult, homeTotalRuns, awayTotalRuns);
		}

		StartCoroutine(OneTick(pastGameParent.GetComponent<UIGrid>()));
	}

	private void SetInningScores(GameHistoryEntryResult result, ref int homeTotalRuns, ref int awayTotalRuns) {
		teamNameLabel.text = ApplicationSession.Instance.activeUser.team.name;
		// The opponent is whichever side's team id differs from the active user's team: the home
		// name when the user is away, otherwise the away name.
		opponentTeamNameLabel.text = result.homeTeamId != ApplicationSession.Instance.activeUser.team.id ?
			result.homeTeamName : result.awayTeamName;

		// A game longer than the row of labels shows its last innings, as the away side's count
		// sets them; the totals add up every inning. For example, runs of [1,0,2] fill three
		// labels and give a total of 3.
		int firstShown = Mathf.Max(0, result.awayInningRuns.Count - teamInningScores.Count);
		// Home innings fill teamInningScores and away innings fill opponentInningScores, each
		// shifted left by firstShown.
		for (int i = 0; i < result.homeInningRuns.Count; i++) {
			int inningScore = result.homeInningRuns[i];
			homeTotalRuns += inningScore;
			if (i >= firstShown)
				teamInningScores[i - firstShown].text = inningScore.ToString();
		}

		homeTotalRunsLabel.text = homeTotalRuns.ToString();
		homeTotalHitsLabel.text = result.homeHitCount.ToString();
		homeTotalErrorsLabel.text = result.homeErrorCount.ToString();

		for (int i = 0; i < result.awayInningRuns.Count; i++) {
			int inningScore = result.awayInningRuns[i];
			awayTotalRuns += inningScore;
			if (i >= firstShown)
				opponentInningScores[i - firstShown].text = inningScore.ToString();
		}

		awayTotalRunsLabel.text = awayTotalRuns.ToString();
		awayTotalHitsLabel.text = result.awayHitCount.ToString();
		awayTotalErrorsLabel.text = result.awayErrorCount.ToString();
	}
}
