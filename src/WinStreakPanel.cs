using System.Collections;
using UnityEngine;
using System.Linq;

/// <summary>
/// League win-streak screen: milestone labels and bonuses, the rewards still to earn, and an arrow
/// that steps from the previous win count to the current one.
/// </summary>
public class WinStreakPanel : BasePanel
{
	// Prefabs
	[Header("Prefabs")]
	public GameObject rewardPrefab;

  // Labels
  [Header("Labels")]
  public UILabel streakWinsLabel;
  public UILabel streakWinsScaleLabel;

  // Indicators
  [Header("Indicators")]
  public GameObject streakBackground;
  public GameObject winsArrow;

  // Markers
  [Header("Markers")]
  public GameObject locatorsParent;
  public GameObject[] rewardParents;
  public UILabel[] streakLevels;
  public UILabel[] streakBonuses;

  // Tweens
  [Header("Tweens")]
	public UIPlayTween playTween;
  public TweenTransform streakArrowTransformTween;

	private bool reachedWinsTierThisGame;
	private GameObject currentWinsColumn;

	public int showWinStreakTweenGroup = 71;
	public int hideWinStreakTweenGroup = 72;
	public int advanceWinsArrowTweenGroup = 111;
	public int incrementWinsTweenGroup = 112;
	public int showMilestoneTweenGroup = 113;
	public int collectRewardsTweenGroup = 114;
	public int fadeCompletedMilestonTweenGroup = 115;
	public int showMilestoneAchievedTweenGroup = 116;
	public int hideMilestoneAchievedTweenGroup = 117;

	
	public System.Collections.Generic.List<UITweener> skippableTweens = new System.Collections.Generic.List<UITweener>();

	public static WinStreakPanel Create()
	{
		return PanelHelper.Create<WinStreakPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	//= Init ===========================================================================================================
	public void Init()
	{

	}

	//= Animation ======================================================================================================

	public IEnumerator DisplayLeagueStreak()
	{
		InitLeagueStreakData();

		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showWinStreakTweenGroup, AnimationOrTween.Direction.Forward));		

		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, advanceWinsArrowTweenGroup, AnimationOrTween.Direction.Forward));

		UpdateStreakWinsLabels();

		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, incrementWinsTweenGroup, AnimationOrTween.Direction.Forward));		
	}

	public IEnumerator HideLeagueStreak()
	{
		yield return StartCoroutine(PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hideWinStreakTweenGroup, AnimationOrTween.Direction.Forward));		
	}

	public IEnumerator CollectRewards()
	{
		// play the 'collect rewards' tween no matter what.  it will just be delayed in tweens where we won't ever see the reward shinies.
		if (currentWinsColumn != null)
		{
			PlayTweenHelper.PlayTweenGroup(playTween, collectRewardsTweenGroup, AnimationOrTween.Direction.Forward, currentWinsColumn);
		}

		// only bother to play the 'show milestone reached' tweens if we actually reached and we should see the reward shinies.
		if (currentWinsColumn && reachedWinsTierThisGame)
		{
			// skip previous tweens before showing the milestone.
			StopAllCoroutines();
			// Earlier coroutines are stopped and skippable tweens jumped to their end so the
			// milestone tweens start from a settled state.
			TweenHelper.SkipTweens(skippableTweens);

			PlayTweenHelper.PlayTweenGroup(playTween, hideMilestoneAchievedTweenGroup, AnimationOrTween.Direction.Forward, currentWinsColumn);
			PlayTweenHelper.PlayTweenGroup(playTween, showMilestoneTweenGroup, AnimationOrTween.Direction.Forward, currentWinsColumn);
		}

		yield break;
	}

	private void InitLeagueStreakData()
	{
		// Keys are win counts as strings; they are parsed for ordering, so "10" sorts after "9". A
		// key that is not numeric throws.
		var streakBonusLookup = ApplicationSession.Instance.settings.leagueWinStreakBonusPoints;
		var streakKeyList = streakBonusLookup.Keys.ToList().OrderBy(num => int.Parse(num)).ToList();
		int currentStreakCount = EndOfGameLogic.WinStreakCount;
		// levelIndex counts only milestones with a positive bonus, so the label, bonus and reward
		// slots line up with those milestones and not with the raw keys.
		int levelIndex = 0;

		foreach (string k in streakKeyList)
		{
			// skip streaks with a 0% bonus.
			if (streakBonusLookup[k] <= 0)
			{
				continue;
			}

			int milestoneWins = int.Parse(k);
					

			// assign win streak label.
			if (levelIndex < streakLevels.Length && streakLevels[levelIndex] != null)
			{
				streakLevels[levelIndex].text = k;
			}
					// assign win streak bonus label.
					if (levelIndex < streakBonuses.Length && streakBonuses[levelIndex] != null)
					{
						// The bonus is a fraction shown as a whole percentage, e.g. 0.25 shows
						// "+25%".
						streakBonuses[levelIndex].text = string.Format("+{0:0%}", streakBonusLookup[k]);
					}

					// init all the reward tiers that we have left to achieve.
					if (currentStreakCount <= milestoneWins)
			{
				var group = ApplicationSession.Instance.leagueGroup;
				if (group != null)
				{
					// Rewards match a milestone by exact start value; only the first item of a
					// matched reward is shown.
					var reward = group.streakRewards.Find(lgr => lgr.startValue == milestoneWins);

					if (reward != null)
					{
						var entryObject = NGUITools.AddChild(rewardParents[levelIndex], rewardPrefab);
						var entry = entryObject.GetComponent<LeagueStreakReward>();
						var item = reward.items.First();
						entry.Init(item);
					}
				}
			}

			// fade any completed reward tiers.
			else
			{
				// A completed milestone fades its column, taken from the parent of its label.
				PlayTweenHelper.PlayTweenGroup(playTween, fadeCompletedMilestonTweenGroup, AnimationOrTween.Direction.Forward, streakLevels[levelIndex].transform.parent.gameObject);
			}

			#region check for victory
			if (levelIndex < streakBonuses.Length && streakBonuses[levelIndex] != null)
			{
				if (currentStreakCount >= milestoneWins)
				{
					// Ends up as the column of the highest milestone reached, since later
					// milestones overwrite it.
					currentWinsColumn = streakBonuses[levelIndex].transform.parent.gameObject;

					// if this also just became your win level, might be time for some fun tweening later on
					if (currentStreakCount == milestoneWins)
					{
						// Only an exact match means the milestone was reached in this game; going
						// past it does not.
						reachedWinsTierThisGame = true;
					}
				}
			}
			#endregion

			levelIndex++;
		}

		// Labels start one win lower and are raised by UpdateStreakWinsLabels after the arrow
		// moves.
		streakWinsLabel.text = (currentStreakCount - 1).ToString();
		streakWinsScaleLabel.text = (currentStreakCount - 1).ToString();

		// move the indicator back one win and move the arrow to it to get ready for the win.
		streakArrowTransformTween.from = GetWinStreakLocator(currentStreakCount - 1);
		streakArrowTransformTween.to = GetWinStreakLocator(currentStreakCount - 1);

		float duration = streakArrowTransformTween.duration;
		// With duration zero, the arrow snaps to the previous win's locator; the real duration is
		// then restored, and from and to are reset for the animated step.
		streakArrowTransformTween.duration = 0;

		PlayTweenHelper.PlayTweenGroup(playTween, advanceWinsArrowTweenGroup, AnimationOrTween.Direction.Forward, winsArrow);
		streakArrowTransformTween.duration = duration;

		streakArrowTransformTween.from = GetWinStreakLocator(currentStreakCount - 1);
		streakArrowTransformTween.to = GetWinStreakLocator(currentStreakCount);
	}

	private void UpdateStreakWinsLabels()
	{
		int currentStreakCount = EndOfGameLogic.WinStreakCount;

		streakWinsLabel.text = currentStreakCount.ToString();
		streakWinsScaleLabel.text = currentStreakCount.ToString();
	}

	/// <summary>
	/// Locators are children named "Loc" plus the win count; returns null when no child matches.
	/// </summary>
	private Transform GetWinStreakLocator(int wins)
	{
		foreach (Transform child in locatorsParent.transform)
		{
			if (child.gameObject.name.Equals("Loc" + wins.ToString()))
			{
				return child;
			}
		}
		return null;
	}
}
