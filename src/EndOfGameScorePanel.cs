/*
 * Fills the end-of-game scoreboard from the active game session and then animates the panel out.
 * Init must run first, because it caches the session's game, which SetTeamData and SetInnings
 * read; the win sound and the winner highlight come from GameLogic instead. ExitPanel is a
 * coroutine that plays the exit tween group and yields every frame. It stops when
 * OnExitTweenComplete, which it registers on the tween's finish event, clears the exitTweenPlaying
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class EndOfGameScorePanel : BasePanel
{
	[Serializable]
	public class Team
	{
		public UILabel teamName;

		public UILabel location;

		public UILabel runs;

		public UILabel runsShadow;

		public UILabel hits;

		public UILabel errors;

		public TeamLogoTexture teamLogo;

		public TeamLogoTexture teamLogoBG;
	}

	public UIButton nextButton;

	public UIButton detailsButton;

	public GameObject homeTeamWinsObject;

	public GameObject awayTeamWinsObject;

	public GameObject awayTeamObject;

	public GameObject homeTeamObject;

	public UILabel inningsLabel;

	public GameObject inningArrowTop;

	public GameObject inningArrowBottom;

	public Team homeTeam;

	public Team awayTeam;

	public UIPlayTween playTween;

	/// <summary>
	/// ExitPanel sets this and only OnExitTweenComplete clears it; ExitPanel keeps yielding while
	/// it is true.
	/// </summary>
	private bool exitTweenPlaying;

	public int exitTweenGroup = 69;

	public List<UITweener> skippableTweens = new List<UITweener>();

	private Game game;

	private GameSummaryResult gameSummary;

	private GameSession gameSession;

	public static EndOfGameScorePanel Create()
	{
		return PanelHelper.Create<EndOfGameScorePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(nextButton);
		clickListener.Attach(detailsButton);
		clickListener.Attach(awayTeamObject);
		clickListener.Attach(homeTeamObject);
		return clickListener;
	}

	public void Init()
	{
		gameSession = ApplicationSession.Instance.activeGameSession;
		game = gameSession.game;
		PlayEndOfGameAudio();
		SetWinnerHighlight();
		SetTeamData(game.homeTeam, homeTeam);
		SetTeamData(game.awayTeam, awayTeam);
		SetInnings();
	}

	public IEnumerator ExitPanel()
	{
		// Skippable tweens are finished first, and then the shared playTween is switched to the
		// exit group before it plays.
		TweenHelper.SkipTweens(skippableTweens);
		playTween.tweenGroup = exitTweenGroup;
		EventDelegate.Add(playTween.onFinished, OnExitTweenComplete);
		exitTweenPlaying = true;
		playTween.Play(true);
		while (exitTweenPlaying)
		{
			yield return null;
		}
	}

	public void OnExitTweenComplete()
	{
		// The handler removes itself, so a later ExitPanel call registers it once more instead of
		// stacking copies.
		EventDelegate.Remove(playTween.onFinished, OnExitTweenComplete);
		exitTweenPlaying = false;
	}

	private void PlayEndOfGameAudio()
	{
		string text = ((!GameLogic.DidUserTeamWin) ? "crowdMoan" : "winsGame");
		AudioResourcePlayer.Instance.PlaySound3D(text, -1f, Camera.main.transform.position, true);
	}

	private void SetWinnerHighlight()
	{
		// The home highlight is the negation of the away result, so it shows whenever the away
		// team did not win.
		bool didAwayTeamWin = GameLogic.DidAwayTeamWin;
		awayTeamWinsObject.SetActive(didAwayTeamWin);
		homeTeamWinsObject.SetActive(!didAwayTeamWin);
	}

	private void SetInnings()
	{
		// The inning shown is the length of the longer inningRuns list. Equal counts show the
		// bottom arrow and unequal counts the top arrow; for example, away with 9 entries and home
		// with 8 gives inning 9 and the top arrow.
		int num = Mathf.Max(game.homeTeam.inningRuns.Count, game.awayTeam.inningRuns.Count);
		inningsLabel.text = num.Ordinal(true) + " INNING";
		bool flag = game.homeTeam.inningRuns.Count == game.awayTeam.inningRuns.Count;
		inningArrowTop.SetActive(!flag);
		inningArrowBottom.SetActive(flag);
	}

	private void SetTeamData(GameTeam team, Team teamContent)
	{
		teamContent.teamName.text = team.name.ToUpper();
		teamContent.location.text = team.location.ToUpper();
		// The runs label and its shadow get the same total, and the logo and its background share
		// one sku.
		string text = (teamContent.runs.text = (teamContent.runsShadow.text = team.TotalRuns.ToString()));
		teamContent.hits.text = team.hitCount.ToString();
		teamContent.errors.text = team.errorCount.ToString();
		teamContent.teamLogo.sku = team.logoSku;
		teamContent.teamLogoBG.sku = team.logoSku;
	}
}
