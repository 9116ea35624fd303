/*
 * Drives the basic end-of-game rewards screen. Init fills the win/loss, XP, coin, league point and
 * leaderboard labels from the active game session, and the caller then runs the public coroutines
 * to animate each section. The earnings coroutines play NGUI tween groups in a fixed order with
 * configurable delays. They then wait on a shared flag that only OnCoinsTweenComplete or
 * OnLeaguePointsTweenComplete clears. The league streak section builds its milestone columns from
 * the settings table and places the wins arrow at the pre-game streak count, so the arrow can
 * animate to the current count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Game;
using Baseball.DAO.Results;
using Baseball.DAO.League;

// Class is only used for the BASIC EndOfGame scene, and is used for both a FriendlyGame and a LeagueGame so it can be showing coins and/or league points
public class EndOfGameRewardsPanel : BasePanel {

	// Parent
	[Header("Parent Objects")]
	public GameObject gameEarningsObject;
	public GameObject leagueEarningsObject;
	public GameObject winStreakObject;

	// Win / Lose
	[Header("Win/Lose")]
	public GameObject winObject;
	public GameObject loseObject;
	public GameObject winVfxObject;
	public GameObject leagueWinObject;
	public GameObject leagueLoseObject;
	public GameObject leagueWinVfxObject;

	// XP
	[Header("XP")]
	public UILabel outcomeXP;
	public UILabel outcomeVfxXP;
	public UILabel bonusXp;
	public UILabel bonusVfxXp;
	public UILabel totalXp;

	// Coins
	[Header("Coins")]
	public UILabel outcomeCoins;
	public UILabel outcomeVfxCoins;
	public UILabel bonusCoins;
	public UILabel bonusVfxCoins;
	public UILabel totalCoins;
	public UILabel leagueBonusLabel;
	public UILabel nonLeagueBonusLabel;

	// LeaguePoints
	[Header("League Points")]
	public UILabel outcomeLP;
	public UILabel outcomeVfxLP;
	public UILabel winStreakLP;
	public UILabel winStreakVfxLP;
	public UILabel totalLP;
	public UILabel totalVfxLP;
	public GameObject leagueWinStreakBonusObject;
	public GameObject leagueOutcomeObject;
	public GameObject leaguePlayoffsOutcomeObject;

	// Currency
	[Header("Currency")]
	public UILabel softCurrency; // The main UILabel to show coins earned and balance
	public UILabel softCurrencyVfxScaleLabel;	// The hidden coin UILabel that scales up and rotates
	public UILabel softCurrencyVfxTranslateLabel;	// The hidden coin UILabel that just translates
	public UILabel leaguePoints; // The main UILabel to show league points earned and balance
	public UILabel leaguePointsVfxScaleLabel;	// The hidden coin UILabel that scales up and rotates
	public UILabel leaguePointsVfxTranslateLabel;	// The hidden coin UILabel that just translates

	private bool showLeagues = false;
	/// <summary>
	/// The earnings coroutines set this once their translate tween starts and then spin each frame
	/// until a completion callback clears it. Without that callback, the coroutine keeps running.
	/// </summary>
	private bool waitingForCoinUpdate = false;

	private int leagueRewardsTotal;
	private int xpTotal;
	private int leaguePointsHeaderTotal;
	private int leaguePointsTotal;

	// League Streaks
    [Header("League Streaks")]
 	public GameObject rewardPrefab;
	public UILabel streakTimerLabel;
   	public GameObject[] rewardParents;
    public UILabel[] streakLevels;
    public UILabel[] streakBonuses;
    /// <summary>
    /// Column of the highest streak tier the current streak has reached, set in
    /// InitLeagueStreakData. It stays null when no tier is reached, and DisplayLeagueStreak and
    /// CollectRewards then skip their column tweens.
    /// </summary>
    private GameObject currentWinsColumn;
    public GameObject streakBackground;
    public GameObject locatorsParent;
    public TweenTransform streakArrowTransformTween;
    public GameObject winsArrow;
    public UILabel streakWinsLabel;
    public UILabel streakWinsScaleLabel;
    /// <summary>
    /// True only when the streak count equals a tier's win count exactly, so this game's win is the
    /// one that reached it. It picks the achieved milestone tween over the plain one.
    /// </summary>
    private bool reachedWinsTierThisGame;

    [Header("Buttons")]
    public UIButton collectButton;

    [Header("LeaderboardProgress")]
    public GameObject leaderboardProgressSection;
    public UILabel leaderboardProgress;

    // Misc
    [Header("Misc")]
    public LeagueLogoEntryLocator gameEarningsLeagueLogoEntry;
    public LeagueLogoEntryLocator leagueEarningsLeagueLogoEntry;
    public UILabel winStreakLabel;

    // Tween groups.
    [Header("Tweens")]
    public UIPlayTween playTween;
	// Currency Display
	public int showGameEarningsTweenGroup = 49;
	public int hideGameEarningsTweenGroup = 55;
	public int showLeagueEarningsTweenGroup = 90;
	public int showOutcomeAndBonusTweenGroup = 50;
	public int showTotalTweenGroup = 51;
	public int showRevengeBonusTweenGroup = 52;
	public int translateEarningsTweenGroup = 53;
	public int scaleEarningsTweenGroup = 54;
	public int skillEarningsTweenGroup = 62;
	public int hideEarningsTweenGroup = 70;
	// Streak Display
	public int showWinStreakTweenGroup = 71;
	public int hideWinStreakTweenGroup = 72;
    public int exitTweenGroup = 74;
	public int timerWarningTweenGroup = 81;
	public int timerExpiredTweenGroup = 82;
	public int advanceWinsArrowTweenGroup = 111;
	public int incrementWinsTweenGroup = 112;
	public int showMilestoneAchievedTweenGroup = 116;
	public int showMilestoneTweenGroup = 113;
	public int collectRewardsTweenGroup = 114;
	public int fadeCompletedMilestonTweenGroup = 115;
	public int hideMilestoneAchievedTweenGroup = 117;

    // Animation timing.
    [Header("Animation Timing")]
    public float showGameEarningsDelay = 0.5f;
    public float showLeagueEarningsDelay = 0.5f;
    public float showOutcomeAndBonusDelay = 0.5f;
    public float showTotalDelay = 0.5f;
    public float showRevengeDelay = 0.5f;
    public float hideGameEarningsTime = 0.5f;
    public float showWinStreakTime = 0.5f;
    public float hideWinStreakTime = 0.5f;
    public float animateWinsArrowTime = 0.25f;
    public float collectRewardsTime = 0.5f;

    public static EndOfGameRewardsPanel Create() {
		return PanelHelper.Create<EndOfGameRewardsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

    /// <summary>
    /// Returns a listener bound to the collect button so the caller can react to the collect tap.
    /// </summary>
    public ClickListener CreateClicklistener() {
        var b = new ClickListener();
        b.Attach(collectButton);
        return b;
    }

    //---------------------------------------------------------------------------------
    public void Init(bool showLeagueResults) {
		showLeagues = showLeagueResults;

		InitWinLossObjects(GameLogic.DidUserTeamWin);
		InitEarningsData();
		SetLeaderboardProgress();
		leagueBonusLabel.gameObject.SetActive(showLeagues);
		nonLeagueBonusLabel.gameObject.SetActive(!showLeagues);

		// A null league event counts as not in playoffs, so the regular outcome object shows.
		bool isInPlayoffs = ApplicationSession.Instance.leagueEvent != null && ApplicationSession.Instance.leagueEvent.IsInPlayoffs;
		leagueOutcomeObject.SetActive(!isInPlayoffs);
		leaguePlayoffsOutcomeObject.SetActive(isInPlayoffs);
	}

	bool HasGameSkills() {
		var results = GameRewards();
		return results.skillXp != null || results.skillCurrency != null;
	}

	bool HasRevengeBonus() {
		var league = LeagueRewards();
		if (league == null) return false;
		return league.revengeCoins > 0;
	}

	//---------------------------------------------------------------------------------
	// INIT ROUNDHOUSE ANIMATIONS
	//---------------------------------------------------------------------------------
	public IEnumerator ShowGameEarnings() {
		// Order is: panel in, outcome and bonus rows, total, then the translate tween that carries
		// the earned amount toward the balance.
		PlayTween(gameEarningsObject, this.showGameEarningsTweenGroup);
		yield return new WaitForSeconds(showGameEarningsDelay);

		// Words animation
		PlayTween(gameEarningsObject, this.showOutcomeAndBonusTweenGroup);
		yield return new WaitForSeconds(showOutcomeAndBonusDelay);
		PlayTween(gameEarningsObject, this.showTotalTweenGroup);
		yield return new WaitForSeconds(showTotalDelay);

		PlayTween(gameEarningsObject, this.translateEarningsTweenGroup);

		// Coin / XP animation
		waitingForCoinUpdate = true;
		while (waitingForCoinUpdate) {
			yield return null;
		}
	}

	public IEnumerator HideGameEarnings() {
		// Hide the game earnings
		PlayTween(base.gameObject, hideEarningsTweenGroup);
		yield return new WaitForSeconds(hideGameEarningsTime);
		gameEarningsObject.SetActive(false);
	}

	public IEnumerator ShowLeagueEarnings() {
		// Same sequence as ShowGameEarnings, but the opening group plays on the whole panel and
		// the rest on the league earnings object. It shares waitingForCoinUpdate, so either
		// completion callback releases it.
		PlayTween(base.gameObject, this.showLeagueEarningsTweenGroup);
		yield return new WaitForSeconds(showLeagueEarningsDelay);

		// Words Animation
		PlayTween(leagueEarningsObject, this.showOutcomeAndBonusTweenGroup);
		yield return new WaitForSeconds(showOutcomeAndBonusDelay);
		PlayTween(leagueEarningsObject, this.showTotalTweenGroup);
		yield return new WaitForSeconds(showTotalDelay);

		PlayTween(leagueEarningsObject, this.translateEarningsTweenGroup);

		// Coin / XP animation
		waitingForCoinUpdate = true;
		while (waitingForCoinUpdate) {
			yield return null;
		}

	}

	public IEnumerator DisplayLeagueStreak() {
		// InitLeagueStreakData must run first, because it sets the arrow tween's from and to
		// locators and picks currentWinsColumn, which the later steps use. After the arrow moves,
		// the wins labels switch from the pre-game count to the current one before the increment
		// pulse plays.
		InitStreaksTimer();
		InitLeagueStreakData();
		PlayTween(base.gameObject, this.showWinStreakTweenGroup);
		yield return new WaitForSeconds(showWinStreakTime);
		PlayTween(winsArrow, this.advanceWinsArrowTweenGroup);
		yield return new WaitForSeconds(animateWinsArrowTime);
		UpdateStreakWinsLabels();
		PlayTween(winsArrow, this.incrementWinsTweenGroup);
		PlayTween(streakBackground, this.incrementWinsTweenGroup);
		if (currentWinsColumn != null) {
			if (reachedWinsTierThisGame) {
				PlayTween(currentWinsColumn, this.showMilestoneAchievedTweenGroup);
			} else {
				PlayTween(currentWinsColumn, this.showMilestoneTweenGroup);
			}
		}
	}

	public IEnumerator HideLeagueStreak() {
		PlayTween(base.gameObject, this.hideWinStreakTweenGroup);
		yield return new WaitForSeconds(hideWinStreakTime);
		winStreakObject.SetActive(false);
	}

	public void ShowCollectButton() {
		// Reuses the milestone group to bring in the collect button.
		PlayTween(collectButton.gameObject, this.showMilestoneTweenGroup);
	}

	public IEnumerator CollectRewards() {
		if (currentWinsColumn != null) {
			PlayTween(currentWinsColumn, this.collectRewardsTweenGroup);
		}
		PlayTween(collectButton.gameObject, this.collectRewardsTweenGroup);
		// If this game reached a tier, the achieved look is hidden and the plain milestone look is
		// played again. The Unity object check treats a destroyed column as absent.
		if (currentWinsColumn && reachedWinsTierThisGame) {
			PlayTween(currentWinsColumn, this.hideMilestoneAchievedTweenGroup);
			PlayTween(currentWinsColumn, this.showMilestoneTweenGroup);
		}
		yield return new WaitForSeconds(collectRewardsTime);
	}

	//---------------------------------------------------------------------------------
	// PRIVATE METHODS
	//---------------------------------------------------------------------------------
	private void PlayTween(GameObject target, int tweenGroup) {
		// Adds a UIPlayTween to the target on each call and plays it forward at once. With
		// includeChildren, it fires every tween on the target and its descendants whose group
		// matches, and resetOnPlay restarts them from their start values.
		var t = target.AddComponent<UIPlayTween>();
		t.includeChildren = true;
		t.trigger = AnimationOrTween.Trigger.OnActivate;
		t.tweenGroup = tweenGroup;
		t.resetOnPlay = true;
		t.Play(true);
	}

	private void InitLeagueStreakData() {
		// Example: tiers 3, 5 and 10 with bonuses 0.1, 0.2 and 0.5, and a streak of 5. Tier 3 is
		// passed, so it fades and becomes currentWinsColumn. Tier 5 equals the streak, so it gets
		// its reward icon, becomes currentWinsColumn and sets reachedWinsTierThisGame. Tier 10
		// only gets its reward icon.
		var wsbp = ApplicationSession.Instance.settings.leagueWinStreakBonusPoints;
		// Keys are win counts stored as strings, so they are sorted numerically; a string sort
		// would place 10 before 3. int.Parse throws if a key is not a number.
		List<string> sorted = wsbp.Keys.ToList().OrderBy(num => int.Parse(num)).ToList();

		var streakWins = ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember.winStreakCount;
		// leagueIndex advances only for tiers with a positive bonus, so skipped tiers leave no gap
		// in the label, bonus and reward arrays.
		int leagueIndex = 0;

		foreach (var caseLabel in sorted) {
			if (wsbp[caseLabel] <= 0) continue;
			int wins = int.Parse(caseLabel);
			if (leagueIndex < streakLevels.Length && streakLevels[leagueIndex] != null) {
				streakLevels[leagueIndex].text = caseLabel;
			}
			if (leagueIndex < streakBonuses.Length && streakBonuses[leagueIndex] != null) {
				// The bonus is a fraction shown as a percent: 0.25 becomes +25%.
				streakBonuses[leagueIndex].text = string.Format("+{0:0%}", wsbp[caseLabel]);
			}
			// Tiers at or above the current streak get the reward from the group's streak rewards
			// whose startValue equals the tier. Tiers already passed are faded.
			if (streakWins <= wins) {
				var leagueGroup = ApplicationSession.Instance.leagueGroup;
				if (leagueGroup != null) {
					var reward = leagueGroup.streakRewards.Find(lgr => lgr.startValue == wins);
					if (reward != null) {
						var go = NGUITools.AddChild(rewardParents[leagueIndex], rewardPrefab);
						var rewardComponent = go.GetComponent<LeagueStreakReward>();
						rewardComponent.Init(reward.items.First());
					}
				}
			} else {
				// streak bonus for this level in win streak has already been achieved
				var parent = streakLevels[leagueIndex].transform.parent.gameObject;
				PlayTween(parent, this.fadeCompletedMilestonTweenGroup);
			}
			// Each reached tier overwrites the column and the caption, so the last one reached,
			// which is the highest, wins.
			if (leagueIndex < streakBonuses.Length && streakBonuses[leagueIndex] != null && streakWins >= wins) {
				currentWinsColumn = streakBonuses[leagueIndex].transform.parent.gameObject;
				leagueWinStreakBonusObject.SetActive(true);
				winStreakLabel.text = streakBonuses[leagueIndex].text;
				if (streakWins == wins) {
					reachedWinsTierThisGame = true;
				}
			}
			leagueIndex += 1;
		}
		// Labels start at the pre-game streak, one less than the current count; a streak of 4
		// shows 3 until UpdateStreakWinsLabels runs.
		streakWinsLabel.text = (streakWins - 1).ToString();
		streakWinsScaleLabel.text = (streakWins - 1).ToString();
		streakArrowTransformTween.from = GetWinStreakLocator(streakWins - 1);
		streakArrowTransformTween.to = GetWinStreakLocator(streakWins - 1);

		// slight hack to setStart of tween. Bug in nGUI.
		var dur = streakArrowTransformTween.duration;
		streakArrowTransformTween.duration = 0f;
		PlayTween(winsArrow, this.advanceWinsArrowTweenGroup);
		streakArrowTransformTween.duration = dur;

		// Retargets the tween so the advance group in DisplayLeagueStreak moves the arrow from the
		// previous locator to the current one, for example Loc3 to Loc4.
		streakArrowTransformTween.from = GetWinStreakLocator(streakWins - 1);
		streakArrowTransformTween.to = GetWinStreakLocator(streakWins);
	}

	private void UpdateStreakWinsLabels() {
		var streakWins = ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember.winStreakCount;
		streakWinsLabel.text = streakWins.ToString();
		streakWinsScaleLabel.text = streakWins.ToString();
	}

	private void InitStreaksTimer() {
		// Starts the countdown, which updates every second until the streak expires.
		StartCoroutine(RefreshStreakTimer());
	}

	private IEnumerator PlayTweenAndWaitToFinish(int tweenGroup, AnimationOrTween.Direction direction) {
		bool isTweening = true;
		playTween.tweenGroup = tweenGroup;
		EventDelegate.Add(playTween.onFinished, () => {
			isTweening = false;
		}, true);
		playTween.Play(direction == AnimationOrTween.Direction.Forward);
		while (isTweening) {yield return null;}
	}

	private IEnumerator RefreshStreakTimer() {
		var leagueMember = ApplicationSession.Instance.activeGameSession.gameSummary.leagueMember;
		// Keeps the warning group from restarting every second once it has played.
		var warningPhase = false;
		while (true) {
			// Once the streak is inactive, the expired group plays and the countdown stops for
			// good.
			if (!leagueMember.IsStreakActive) {
				playTween.tweenGroup = this.timerExpiredTweenGroup;
				playTween.Play(true);
				yield break;
			}
			var remainingTime = TimeHelper.RemainingTimeSpan(leagueMember.WinStreakExpiresOn);
			// Minutes include the hours. For example, 1h 2m 5s shows as "62:" followed by the
			// seconds text.
			streakTimerLabel.text = ((int)remainingTime.TotalMinutes).ToString() + ":" + TimeHelper.TimeString(remainingTime.Seconds);
			// Below 180 seconds left, the warning group plays a single time.
			if (!warningPhase && remainingTime.TotalSeconds < 180) {
				playTween.tweenGroup = this.timerWarningTweenGroup;
				playTween.Play(true);
				warningPhase = true;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private Transform GetWinStreakLocator(int wins) {
		// Checks only the direct children of locatorsParent for the name Loc plus the count, so 4
		// finds Loc4. Returns null when nothing matches.
		foreach (Transform child in locatorsParent.transform) {
			if (child.gameObject.name.Equals("Loc" + wins)) {
				return child;
			}
		}
		return null;
	}

	//---------------------------------------------------------------------------------
	private void InitWinLossObjects(bool userTeamWon) {
		winObject.SetActive(userTeamWon);
		loseObject.SetActive(!userTeamWon);
		leagueWinObject.SetActive(userTeamWon);
		leagueWinVfxObject.SetActive(userTeamWon);
		leagueLoseObject.SetActive(!userTeamWon);
		winVfxObject.SetActive(userTeamWon);
		// The streak bonus caption shows only after a win.
		winStreakLabel.gameObject.SetActive(userTeamWon);
	}

	//---------------------------------------------------------------------------------
	void InitEarningsData() {
		if (showLeagues) {
			InitEarningsLeagues();
		} else {
			InitEarningsFTE();
		}
	}

	void SetLeaderboardProgress() {
		// The progress section is hidden for friendly games; its value is the user team's hit
		// count.
		leaderboardProgressSection.SetActive(!GameLogic.IsFriendlyGame);
        leaderboardProgress.text = GameLogic.UserTeam.hitCount.ToString();
	}

	void InitEarningsFTE() {
		// XP
		outcomeXP.text = outcomeVfxXP.text = GameRewardLogic.GameEarningXPAmount.ToString();
		bonusXp.text = bonusVfxXp.text = GameRewardLogic.GameEarningXpBonuses.ToString();
		totalXp.text = GameRewardLogic.GameEarningXpTotal.ToString();

		// Coins
		outcomeCoins.text = outcomeVfxCoins.text = GameRewardLogic.GameEarningsBaseAmount.ToString();
		bonusCoins.text = bonusVfxCoins.text = GameRewardLogic.GameEarningsBonuses.ToString();
		totalCoins.text = GameRewardLogic.GameEarningsSubTotal.ToString();

		// The translate label carries this game's subtotal. The main and scale coin labels start
		// at GameEarningTotal and are replaced by the live balance in OnCoinsTweenComplete.
		softCurrencyVfxTranslateLabel.text = GameRewardLogic.GameEarningsSubTotal.ToString();
		softCurrency.text = softCurrencyVfxScaleLabel.text = GameRewardLogic.GameEarningTotal.ToString();
	}

	private int SoftCurrencyEarning() {
		return ApplicationSession.Instance.activeUser.balance.basic - GameRewards().TotalCurrency - GetLevelUpCoins() - GameRewards().SkillCurrency;
	}

	void InitEarningsLeagues() {
		var summary = GameSummary();
		var rewards = LeagueRewards();
		var leagueMember = summary.leagueMember;
		// With no league rewards or no league member, nothing is set and the labels keep their
		// prefab text.
		if (rewards == null) return;
		if (leagueMember == null) return;
		LeagueLogoEntry.Create(leagueMember.division, gameEarningsLeagueLogoEntry);
        LeagueLogoEntry.Create(leagueMember.division, leagueEarningsLeagueLogoEntry);

		// XP
		outcomeXP.text = outcomeVfxXP.text = GameRewardLogic.GameEarningXPAmount.ToString();
		bonusXp.text = bonusVfxXp.text = GameRewardLogic.GameEarningXpBonuses.ToString();
		totalXp.text = GameRewardLogic.GameEarningXpTotal.ToString();

		// Coins
		outcomeCoins.text = outcomeVfxCoins.text = GameRewardLogic.GameEarningsBaseAmount.ToString();
		bonusCoins.text = bonusVfxCoins.text = GameRewardLogic.GameEarningsBonuses.ToString();
		totalCoins.text = GameRewardLogic.GameEarningsSubTotal.ToString();

		// LeaguePoints
		outcomeLP.text = outcomeVfxLP.text = GameRewardLogic.GameLeagueBaseAmount.ToString();
		winStreakLP.text = winStreakVfxLP.text = GameRewardLogic.GameLeagueBonuses.ToString();
		totalLP.text = totalVfxLP.text = GameRewardLogic.GameLeagueTotal.ToString();


		// soft currency translate tween
		softCurrencyVfxTranslateLabel.text = GameRewardLogic.GameEarningsSubTotal.ToString();
		// soft currency scale tween
		softCurrency.text = softCurrencyVfxScaleLabel.text = GameRewardLogic.GameEarningTotal.ToString();

		// league points translate tween
		leaguePointsVfxTranslateLabel.text = GameRewardLogic.GameLeagueTotal.ToString();
		// league points scale tween
		leaguePoints.text = leaguePointsVfxScaleLabel.text = (leagueMember.points - rewards.TotalPoints).ToString();
	}

	GameRewardsResult GameRewards() {
		// Each accessor reads the active session anew on every call rather than caching.
		return GameSummary().rewards;
	}

	GameSummaryResult GameSummary() {
		return ApplicationSession.Instance.activeGameSession.gameSummary;
	}

	LeagueGameRewardsResult LeagueRewards() {
		return GameSummary().leagueRewards;
	}

	//---------------------------------------------------------------------------------
	public void OnCoinsTweenComplete() {
		// Replaces the starting figure with the user's current balance, pulses the scale label,
		// and releases whichever earnings coroutine is waiting.
		softCurrency.text = softCurrencyVfxScaleLabel.text = ApplicationSession.Instance.activeUser.balance.basic.ToString();
		PlayTween(softCurrencyVfxScaleLabel.gameObject, scaleEarningsTweenGroup);
		waitingForCoinUpdate = false;
	}

	//---------------------------------------------------------------------------------
	public void OnLeaguePointsTweenComplete() {
		// League counterpart of OnCoinsTweenComplete. It shows the member's updated points and
		// releases the shared wait the same way.
		leaguePoints.text = leaguePointsVfxScaleLabel.text = GameRewardLogic.LeagueMemberPoints.ToString();
		PlayTween(leaguePointsVfxScaleLabel.gameObject, scaleEarningsTweenGroup);
		waitingForCoinUpdate = false;
	}

	//---------------------------------------------------------------------------------
	private int GetLevelUpCoins() {
		var summary = ApplicationSession.Instance.activeGameSession.gameSummary;
		var coinContainer = summary.levelUpRewardsItemContainer;
		var coins = 0;
		if (coinContainer != null && coinContainer.displayItems != null) {
			foreach (var rv in coinContainer.displayItems) {
				if (rv.itemType == ItemType.BasicCurrencyPackage) {
					coins += rv.quantity;
				}
			}
		}
		return coins;
	}
}
