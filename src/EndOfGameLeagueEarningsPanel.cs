/*
 * Shows the league points earned by the game just played, using the same flow as the coin and XP
 * earnings panel. Init fills the panel from static game and reward logic, ShowEarnings plays its
 * tween groups in order, and CloseDown stops them and plays the exit groups. The logo, points
 * labels and win-streak text are filled only when the user is a league member with rewards;
 * otherwise they keep whatever the prefab holds. A separate pair of outcome sections swaps between
 * the regular layout and the playoff layout.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
public class EndOfGameLeagueEarningsPanel : BasePanel
{
	[Header("Parent Objects")]
	public GameObject leagueEarningsObject;

	[Header("Sections")]
	public GameObject leagueWinObject;
	public GameObject leagueLoseObject;
	public GameObject leagueWinVfxObject;
	public GameObject leagueOutcomeObject;
	public GameObject leaguePlayoffsOutcomeObject;

	[Header("Labels")]
	public UILabel outcomeLP;
	public UILabel outcomeVfxLP;
	public UILabel winStreakLP;
	public UILabel winStreakVfxLP;
	public UILabel totalLP;
	public UILabel totalVfxLP;
	public UILabel leaguePointsVfxTranslateLabel;
	public UILabel winStreakLabel;
	
	[Header ("CurrencyTween")]
	public TweenTransform currencyTransform;
	
	[Header ("Logos")]
	public LeagueLogoEntryLocator leagueEarningsLeagueLogoEntry;

	[Header("Tweens")]
	public UIPlayTween playTween;

	/// <summary>
	/// These numbers must match the tween group set on the panel's tweens, and several of them
	/// share values with the coin earnings panel's defaults.
	/// </summary>
	public int showLeagueEarningsTweenGroup = 90;
	public int showOutcomeAndBonusTweenGroup = 50;
	public int showTotalTweenGroup = 51;
	public int showRevengeBonusTweenGroup = 52;
	public int translateEarningsTweenGroup = 53;
	public int hideGameEarningsTweenGroup = 55;
	public int exitTweenGroup = 74;
	public int flareLoopTweenGroup = 150;

	public List<UITweener> skippableTweens = new List<UITweener>();

	public static EndOfGameLeagueEarningsPanel Create()
	{
		return PanelHelper.Create<EndOfGameLeagueEarningsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public void Init(GameObject transformTarget)
	{
		InitWinLossObjects(GameLogic.DidUserTeamWin);
		InitEarnings();
		SetBonusLabels();
		SetTransformTarget(transformTarget);
		SetPlayoffs();
	}

	void InitWinLossObjects(bool userTeamWon)
	{
		leagueWinObject.SetActive(userTeamWon);
		leagueLoseObject.SetActive(!userTeamWon);
	}

	void InitEarnings()
	{
		// Returning here leaves the league logo and every points label untouched.
		if (!EndOfGameLogic.IsLeagueMemberAndHasRewards)
			return;

		var leagueMember = EndOfGameLogic.LeagueMember;
		LeagueLogoEntry.Create(leagueMember.division, leagueEarningsLeagueLogoEntry);
		outcomeVfxLP.text = outcomeLP.text = GameRewardLogic.GameLeagueBaseAmount.ToString();
		winStreakVfxLP.text = winStreakLP.text = GameRewardLogic.GameLeagueBonuses.ToString();
		// The total is written to three labels: the plain one, its effects copy and the
		// translating label below.
		totalVfxLP.text = totalLP.text = GameRewardLogic.GameLeagueTotal.ToString();
		leaguePointsVfxTranslateLabel.text = GameRewardLogic.GameLeagueTotal.ToString();
		// This is empty unless there is a positive streak bonus.
		winStreakLabel.text = WinStreakText;
	}
	
	void SetBonusLabels()
	{
	}
	
	void SetTransformTarget(GameObject target)
	{
		currencyTransform.to = target.transform;
	}

	void SetPlayoffs()
	{
		// Exactly one of the two outcome sections is active after this runs.
		bool playoffMode = EndOfGameLogic.IsPlayoffs;
		leagueOutcomeObject.SetActive(!playoffMode);
		leaguePlayoffsOutcomeObject.SetActive(playoffMode);
	}

	public IEnumerator ShowEarnings()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showLeagueEarningsTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showOutcomeAndBonusTweenGroup, AnimationOrTween.Direction.Forward));
		// The flare loop starts without a wait, so it keeps running while the total and translate
		// groups play.
		PlayTweenHelper.PlayTweenGroup(playTween, flareLoopTweenGroup, AnimationOrTween.Direction.Forward);
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showTotalTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, translateEarningsTweenGroup, AnimationOrTween.Direction.Forward));
	}

	public IEnumerator CloseDown()
	{
		// This stops coroutines started on this panel, including the waits inside an unfinished
		// ShowEarnings, before the hide groups play.
		StopAllCoroutines();
		TweenHelper.SkipTweens(skippableTweens);
		leagueWinVfxObject.SetActive(false);
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hideGameEarningsTweenGroup, AnimationOrTween.Direction.Forward));
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, exitTweenGroup, AnimationOrTween.Direction.Forward));
	}

	private string WinStreakText
	{
		get
		{
			double bonus = EndOfGameLogic.WinStreakBonus;
			// The "0%" format multiplies by 100 and shows a whole percent, so a bonus of 0.25
			// gives "+25%" and 0.1 gives "+10%". A bonus of zero or below gives an empty string.
			return bonus > 0 ? System.String.Format("+{0:0%}", bonus) : System.String.Empty;
		}
	}
}
