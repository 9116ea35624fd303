/*
 * Shows three win-loss records before a friendly game. Each team's friendly record comes from the
 * start-game result, and the head-to-head record comes from the friend data. All three are written
 * as "wins-losses", for example "4-2".
 */
using UnityEngine;

public class GameLoaderFriendlyStatsEntry : MonoBehaviour
{
	[Header("AwayTeamOverallRecord")]
	public UILabel awayOverallRecord;
	public UISprite awayRecordBackground;

	[Header("HomeTeamOverallRecord")]
	public UILabel homeOverallRecord;
	public UISprite homeRecordBackground;

	[Header("Head2Head")]
	public UILabel head2Head;
	public UISprite awayHead2HeadBackground;
	public UISprite homeHead2HeadBackground;

	public void Init(Baseball.DAO.Results.StartGameResult gameResult, GameData gameData)
	{
		SetCareerRecord(awayOverallRecord, gameResult.awayTeamStats);
		SetCareerRecord(homeOverallRecord, gameResult.homeTeamStats);
		SetHead2HeadRecord(gameData);
	}

	private void SetCareerRecord(UILabel label, Baseball.DAO.Results.TeamStatsResults stats)
	{
		SetLabel(label, stats.friendlyWins, stats.friendlyLosses);
	}

	private void SetHead2HeadRecord(GameData gameData)
	{
		// Missing head-to-head counts fall back to 0, so a first meeting shows "0-0".
		int wins = gameData.friend.wins.GetValueOrDefault(0);
		int losses = gameData.friend.losses.GetValueOrDefault(0);
		SetLabel(head2Head, wins, losses);
	}

	private void SetLabel(UILabel label, int wins, int losses)
	{
		label.text = string.Format("{0}-{1}", wins, losses);
	}
}
