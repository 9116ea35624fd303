/*
 * Fills one game-history row. It finds the user's side by comparing the home team id with the
 * active user's team id, then shows the opponent's name and the user's own level, wins and losses.
 * Both buttons are disabled on every Init. The score always reads home runs first, for example "3
 * - 5", whichever side the user was on.
 */
using UnityEngine;

public class GameHistoryEntry : MonoBehaviour 
{
	public UILabel winLossTitleLabel;
	public UILabel opponentTeamLabel;
	public UILabel winCountLabel;
	public UILabel lossCountLabel;
	public UILabel scoreLabel;
	public UILabel teamLevelLabel;

	public UIButton rematchButton;
	public UIButton detailsButton;

	public UISprite backgroundSprite;

	public Color loseColor;
	public Color winColor;

	public void Init(bool isRecent, Baseball.DAO.Results.GameHistoryEntryResult result, int homeTotalRuns, int awayTotalRuns)
	{
		rematchButton.isEnabled = false;
		detailsButton.isEnabled = false;

		// Any game where the home id is not the user's team is treated as the user being away. The
		// away id is never checked.
		bool isLocalHome = result.homeTeamId == ApplicationSession.Instance.activeUser.team.id;
		opponentTeamLabel.text = isLocalHome ? result.awayTeamName : result.homeTeamName;

		// Win or loss and the row colour are decided by the user's runs against the opponent's. A
		// tie shows "LOSE".
		bool isWin = isLocalHome ? homeTotalRuns > awayTotalRuns : awayTotalRuns > homeTotalRuns;
		winLossTitleLabel.text = isWin ? "WIN" : "LOSE";
		teamLevelLabel.text = isLocalHome ? result.homeTeamLevel.ToString() : result.awayTeamLevel.ToString();
		backgroundSprite.color = isWin ? winColor : loseColor;
		scoreLabel.text = homeTotalRuns.ToString() + " - " + awayTotalRuns.ToString();

		winCountLabel.text = isLocalHome ? result.homeTeamWins.ToString() : result.awayTeamWins.ToString();
		lossCountLabel.text = isLocalHome ? result.homeTeamLosses.ToString() : result.awayTeamLosses.ToString();
	}
}
