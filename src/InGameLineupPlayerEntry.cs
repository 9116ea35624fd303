/*
 * Shows one batter row during a game. Init binds a GamePlayer, picks home or away styling by
 * whether the player is on the user's team, and fills the name, position, batting average and
 * streak icon. It also records every child UITweener together with its authored duration. SetData
 * updates the at-bat result after each play, and SetSpeed rescales the recorded tweens by the sim
 * speed. PlayTween runs a named tween group on the shared UIPlayTween and remembers the last task,
 * which ClearOutcome checks.
 */
using System;
using System.Collections.Generic;
using Baseball.DAO.Game;
using UnityEngine;

public class InGameLineupPlayerEntry : MonoBehaviour
{
	public GameObject subLocator;
	public GameObject offOnPauseSection;
	public GameObject mlbPlayerSection;

	public UILabel playerName;
	public UILabel position;
	public UILabel atBatResult;
	public UILabel average;

	public UISprite atBatBackground;
	public UISprite teamBar;
	public UISprite streak;
	public UISprite activeBatter;

	[Header("Backgrounds and Highlights")]
	public UISprite backgroundHome;
	public UISprite highlightHome;
	public UISprite backgroundAway;
	public UISprite highlightAway;

	public UIPlayTween playTween;

	public Color atBatBackgroundGood = Color.green;
	public Color atBatBackgroundBad = Color.red;
	public Color caughtStealingColor = ColorHelper.franchiseColor;

	public System.Collections.Generic.List<TweenTarget> groupTweens;
	public System.Collections.Generic.List<UISprite> highlightSprites;

	public GamePlayer Player { get; private set; }
	/// <summary>
	/// Filled by Init. Each Init call appends the current child tweens and reads their durations at
	/// that moment. SetSpeed only affects tweens recorded here.
	/// </summary>
	List<DynamicSpeedTween> allDynamicTweens = new List<DynamicSpeedTween>();

	bool playerIsOnUserTeam;
	GameData gameData;
	/// <summary>
	/// Starts as Task.None. PlayTween skips a request for the same task, and ClearOutcome acts only
	/// after FadeOut.
	/// </summary>
	Task lastTask;

	public void Init(GamePlayer player)
	{
		this.Player = player;
		playerIsOnUserTeam = GameLogic.IsPlayerOnTeam(GameLogic.UserTeam, this.Player.id);

		// Update Backgrounds/Highlights
		if (backgroundHome != null)
		{
			backgroundHome.gameObject.SetActive(playerIsOnUserTeam);
		}
		if (backgroundAway != null)
		{
			backgroundAway.gameObject.SetActive(!playerIsOnUserTeam);
		}
		if (highlightHome != null)
		{
			highlightHome.gameObject.SetActive(playerIsOnUserTeam);
		}
		if (highlightAway != null)
		{
			highlightAway.gameObject.SetActive(!playerIsOnUserTeam);
		}

		if (mlbPlayerSection != null)
		{
			mlbPlayerSection.SetActive(player.playerType == PlayerType.MLB);
		}

		float battingAverage = PlayerLogic.GetBattingAverage(this.Player);
		UpdateBattingAverage(battingAverage);

		playerName.text = player.PlayerName;

		// The position index is looked up in the opponent's fielding lineup first and otherwise in
		// the user's.
		if (GameLogic.OpponentTeam.fieldingLineup.Contains(player.id))
		{
			position.text = LineupLogic.LineupIndexToPositionString(GameLogic.OpponentTeam.fieldingLineup.IndexOf(player.id), player.specialization);
		}
		else
		{
			position.text = LineupLogic.LineupIndexToPositionString(GameLogic.UserTeam.fieldingLineup.IndexOf(player.id), player.specialization);
		}

		// Init only ever turns the active-batter marker on, never off.
		if (GameLogic.BatterIsArcade(player.id))
		{
			activeBatter.gameObject.SetActive(true);
		}

		CheckStreak();

		UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();

		foreach (UITweener t in tweens)
		{
			DynamicSpeedTween dyTween = new DynamicSpeedTween();
			dyTween.tween = t;
			// The authored duration is kept so SetSpeed scales from the original value instead of
			// compounding. A 0.5s tween with multiplier 2 becomes 1.0s on every call.
			dyTween.baseSpeed = t.duration;

			allDynamicTweens.Add(dyTween);
		}
	}

	public void SetData(PlaySummary summary)
	{
		// Only plays that end the plate appearance show a result. Any other play clears the text
		// and makes the background transparent.
		if (summary.endsPlateAppearance)
		{
			atBatResult.text = EnumHelper.PitchOutcomeToString(summary.displayPitchOutcome);
			atBatBackground.color = PlayLogic.IsGoodAtBatOutcome(summary) ? atBatBackgroundGood : atBatBackgroundBad;
		}
		else
		{
			atBatResult.text = string.Empty;
			atBatBackground.color = Color.clear;
		}

		CheckStreak();

		// The live average comes from the play's batter stats rather than the stored season
		// average used in Init.
		float battingAverage = PlayerLogic.GetLiveBattingAverage(this.Player, summary.batterStats);
		UpdateBattingAverage(battingAverage);
	}

	public void SetRunnerOut(string atBatMessage)
	{
		atBatBackground.color = caughtStealingColor;
		atBatResult.text = atBatMessage;
	}

	public void ClearOutcome()
	{
		// Hiding the outcome is played only when the last task was FadeOut. Its completion
		// callback does nothing.
		if (lastTask != Task.FadeOut)
			return;
		
		this.PlayTween(Task.HideOutcome, () => { });
	}

	public void SetSpeed()
	{
		float multiplier = ApplicationLogic.SimSpeedMultiplier;

		foreach (DynamicSpeedTween dyTween in allDynamicTweens)
			dyTween.tween.duration = dyTween.baseSpeed * multiplier;
	}

	public enum Task
	{
		None,
		FadeIn,
		FadeOut,
		ShowOutcome,
		HideOutcome
	}

	[Serializable]
	public class TweenTarget
	{
		public Task task;
		public GameObject tweenTarget;
		public int tweenGroupId;
	}

	public void PlayTween(Task task, Action OnComplete)
	{
		// Repeating the last task completes at once without replaying. When no TweenTarget matches
		// the task, the callback also runs at once and lastTask is left unchanged.
		if (lastTask == task)
		{
			OnComplete();
			return;
		}

		TweenTarget target = this.groupTweens.Find(t => t.task == task);

		if (target == null)
		{
			OnComplete();
			return;
		}

		lastTask = task;
		this.playTween.tweenTarget = target.tweenTarget;
		this.playTween.tweenGroup = target.tweenGroupId;
		// The callback is added as one-shot, so it is removed after firing once. Later plays on
		// the shared playTween therefore do not re-run earlier callbacks.
		EventDelegate.Add(this.playTween.onFinished, () => { OnComplete(); }, true);
		this.playTween.Play(true);
	}

	private void CheckStreak()
	{
		// Does nothing until Init has set Player.
		if (Player != null)
		{
			streak.gameObject.SetActive(Player.IsStreakActive);

			if (Player.IsStreakActive)
			{
				streak.spriteName = GameLogic.StreakIcon(Player.ActiveStreakState);
			}
		}
	}

	private void UpdateBattingAverage(float battingAverage)
	{
		average.text = PlayerLogic.FormatBattingAverage(battingAverage);
	}

	public class DynamicSpeedTween
	{
		public UITweener tween;
		public float baseSpeed;
	}
}
