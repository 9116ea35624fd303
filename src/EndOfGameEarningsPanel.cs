/*
 * Shows the coins and XP earned by the game just played, reading every figure from static game,
 * reward and end-of-game logic. Init must run first: it picks the win or lose visuals, fills the
 * outcome, bonus and total labels, chooses the league or non-league bonus caption, aims the
 * currency fly-out tween at a caller-supplied target, and adds a league logo for league members.
 * ShowEarnings then plays four tween groups strictly one after another, and CloseDown cuts any
 * running sequence short before playing the hide and exit groups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndOfGameEarningsPanel : BasePanel
{
	[Header("Parent Objects")]
	public GameObject gameEarningsObject;

	[Header("Win/Lose")]
	public GameObject winObject;
	public GameObject loseObject;
	public GameObject winVfxObject;

	[Header("XP")]
	public UILabel outcomeXP;
	public UILabel outcomeVfxXP;
	public UILabel bonusXp;
	public UILabel bonusVfxXp;
	public UILabel totalXp;

	[Header("Coins")]
	public UILabel outcomeCoins;
	public UILabel outcomeVfxCoins;
	public UILabel bonusCoins;
	public UILabel bonusVfxCoins;
	public UILabel totalCoins;
	public UILabel leagueBonusLabel;
	public UILabel nonLeagueBonusLabel;
	
	[Header ("Currency")]
	public UILabel softCurrencyVfxTranslateLabel;
	public TweenTransform softCurrencyTransform;

	[Header ("League Logo")]
	public LeagueLogoEntryLocator gameEarningsLeagueLogoEntry;

	[Header("Tweens")]
	public UIPlayTween playTween;

	/// <summary>
	/// Each number is passed to PlayTweenHelper to select the tweens on this panel with that tween
	/// group, so changing a value means changing the group set on those tweens as well.
	/// </summary>
	public int showGameEarningsTweenGroup = 49;
	public int showOutcomeAndBonusTweenGroup = 50;
	public int showTotalTweenGroup = 51;
	public int showRevengeBonusTweenGroup = 52;
	public int translateEarningsTweenGroup = 53;
	public int hideGameEarningsTweenGroup = 55;
	public int exitTweenGroup = 74;

	public List<UITweener> skippableTweens = new List<UITweener>();

	public static EndOfGameEarningsPanel Create()
	{
		return PanelHelper.Create<EndOfGameEarningsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void Init(GameObject transformTarget)
	{
		// The win effect is switched on together with the win section and stays on until CloseDown
		// turns it off.
		InitWinLossObjects(GameLogic.DidUserTeamWin);
		InitEarnings();
		SetBonusLabels();
		SetTransformTarget(transformTarget);
		SetLeagueLogo();
	}

	void InitWinLossObjects(bool userTeamWon)
	{
		winObject.SetActive(userTeamWon);
		loseObject.SetActive(!userTeamWon);
		winVfxObject.SetActive(userTeamWon);
	}

	void InitEarnings()
	{
		// The chained assignment writes the same text to the plain label and its effects copy, so
		// both always show the same figure.
		outcomeVfxXP.text = outcomeXP.text = GameRewardLogic.GameEarningXPAmount.ToString();
		bonusVfxXp.text = bonusXp.text = GameRewardLogic.GameEarningXpBonuses.ToString();
		totalXp.text = GameRewardLogic.GameEarningXpTotal.ToString();

		outcomeVfxCoins.text = outcomeCoins.text = GameRewardLogic.GameEarningsBaseAmount.ToString();
		bonusVfxCoins.text = bonusCoins.text = GameRewardLogic.GameEarningsBonuses.ToString();
		totalCoins.text = GameRewardLogic.GameEarningsSubTotal.ToString();

		// The flying currency label carries the coin subtotal, which is the same figure shown in
		// totalCoins.
		softCurrencyVfxTranslateLabel.text = GameRewardLogic.GameEarningsSubTotal.ToString();
	}

	void SetBonusLabels()
	{
		bool showLeagueResults = EndOfGameLogic.ShowLeagueResults;
		leagueBonusLabel.gameObject.SetActive(showLeagueResults);
		nonLeagueBonusLabel.gameObject.SetActive(!showLeagueResults);
	}

	void SetTransformTarget(GameObject target)
	{
		// Only the destination is set here, and the tween's start stays as configured on the
		// component.
		softCurrencyTransform.to = target.transform;
	}

	void SetLeagueLogo()
	{
		if (EndOfGameLogic.IsLeagueMember)
		{
			LeagueLogoEntry.Create(EndOfGameLogic.LeagueMember.division, gameEarningsLeagueLogoEntry);
		}
	}

	public IEnumerator ShowEarnings()
	{
		// Each yield waits for its group to finish before the next group starts.
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showGameEarningsTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showOutcomeAndBonusTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showTotalTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, translateEarningsTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator CloseDown()
	{
		// This halts coroutines started on this panel, including the waits of an unfinished
		// ShowEarnings, and then hands skippableTweens to TweenHelper.SkipTweens before the hide
		// groups play.
		StopAllCoroutines();
		TweenHelper.SkipTweens(skippableTweens);
		winVfxObject.SetActive(false);
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hideGameEarningsTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, exitTweenGroup, AnimationOrTween.Direction.Forward));
	}
}
