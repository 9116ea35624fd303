/*
 * Renders one tier of a progress-goal reward track. Init labels the tier with the goal's stat and
 * threshold, spawns its reward items into the grid, and shows the tier as current, completed or
 * future. For the current tier, the progress bar is shifted left by the unfilled fraction.
 * StartProgressSequence later slides the bar back to zero, writes the goal's value into the labels
 * and plays the tier-up tween. The fade coroutines swap tween groups when the current tier
 * changes. State is read from ApplicationSession's progressGoal and from ProgressLogic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class ProgressRewardTierEntry : MonoBehaviour
{
    public ProgressRewardDefResult rewardDef;
    private ProgressRewardDefResult currentRewardDef;

    public GameObject rewardPrefab;
    public UIGrid rewardsGrid;

    public GameObject completeSection;
    public GameObject currentSection;

    #region Header
    [Header("Header")]
    public UILabel progressStat;
    public UILabel progressValue;
    #endregion

    #region Progress Bar
    [Header("Progress Bar")]
    public UIProgressBar firstTierProgressBar;
    public GameObject progressBar;
    public UILabel progressLabel;
    public UILabel progressLabelScale;
    public UISprite progressBarSprite;
    public UISprite firstTierProgressBarSprite;
    #endregion

    #region Tweens
    [Header("Tweens")]
    public UIPlayTween playTween;
    public TweenAlpha currentTierGlow;
    public int tierCompleteTweenGroup = 114;
    public int tierCurrentTweenGroup = 109;
    public int tierUpTweenGroup = 110;
    public int fadeToCompleteTweenGroup = 112;
    public int newCurrentTierTweenGroup = 113;
    #endregion

    #region Progress Animation
    [Header("Progress Animation")]
    public float progressAnimStartDelay = 1f;
    public float progressAnimLength = 0.6f;
    [Space(10)] // for separating in inspector

    public float entryWidth = 245f;
    public float halfEntryWidth = 120f;
    #endregion

    public void Init(ProgressRewardDefResult def, ProgressRewardDefResult currentDef, ProgressRewardPanel rewardPanel)
    {
        rewardDef = def;
        currentRewardDef = currentDef;
        progressStat.text = ApplicationSession.Instance.progressGoal.stat.ToString().ToUpper();
        progressValue.text = def.value.ToString();

        PopulateRewards(def);

        // Check Completion and Set Up Progress Bar
        if (def == currentDef)
        {
            DisplayTierCurrent();
        }
        else if (ProgressLogic.HasPassedTier(def))
        {
            DisplayTierComplete();
        }
        else // future tier make it look like nothing is here
        {
            DisplayTierFuture();
        }
    }

    private void DisplayTierComplete()
    {
        currentSection.SetActive(false);
        progressBar.SetActive(false);
        completeSection.SetActive(true);
        playTween.tweenGroup = tierCompleteTweenGroup;
        playTween.Play(true);
    }

    private void DisplayTierCurrent()
    {
        ProgressRewardDefResult previousTier = null;

        // IndexOf gives -1 when the tier is not in the list. Both -1 and 0 leave previousTier
        // null, so the first-tier layout is used.
        int tierIndex = ApplicationSession.Instance.progressGoal.rewards.IndexOf(currentRewardDef);

        if (tierIndex > 0)
            previousTier = ApplicationSession.Instance.progressGoal.rewards[tierIndex - 1];

        int currentProgress = ApplicationSession.Instance.progressGoal.value;
        // When the tier shown as current is not ProgressLogic's current tier, progress is shown
        // one lower, so a goal value of 50 shows 49. StartProgressSequence later writes the full
        // value.
        if (currentRewardDef != ProgressLogic.CurrentTier)
            currentProgress--;
        
        // Set Up Progress Bar To Lowest Tier
        Vector3 newLocalPosition = progressBar.gameObject.transform.localPosition;

        if (previousTier == null)
        {
            progressBarSprite.gameObject.SetActive(false);
            firstTierProgressBarSprite.gameObject.SetActive(true);
            // The first tier uses half the entry width and the tier progress fraction. A progress
            // of 0.25 gives x = -120 × 0.75 = -90.
            newLocalPosition.x = -halfEntryWidth * (1f - ProgressLogic.CurrentTierProgress);
            firstTierProgressBar.value = ProgressLogic.CurrentTierProgress;
        }
        else
        {
            float predecessorProgress = currentProgress - previousTier.value;
            float tierTotal = currentRewardDef.value - previousTier.value;
            // The offset is the unfilled share of the span between tiers. With previous 20,
            // current 50 and progress 35, the fraction is 15/30 = 0.5, so x = -245 × 0.5 = -122.5.
            newLocalPosition.x = -entryWidth * (1f - (predecessorProgress / tierTotal));
        }
        progressBar.gameObject.transform.localPosition = newLocalPosition;
        
        // Display the section
        completeSection.SetActive(false);
        currentSection.SetActive(true);
        playTween.tweenGroup = tierCurrentTweenGroup;
        playTween.Play(true);

        progressBar.gameObject.SetActive(true);

        progressLabelScale.text = progressLabel.text = currentProgress.ToString();
    }

    private void DisplayTierFuture()
    {
        // turn off display overlays
        currentSection.SetActive(false);
        completeSection.SetActive(false);
        progressBar.gameObject.SetActive(false);
    }

    private void PopulateRewards(ProgressRewardDefResult def)
    {
        // With no items, nothing is added and the grid is not repositioned.
        if (def.items == null || def.items.Count <= 0)
            return;
        
        foreach (var item in def.items)
        {
            // Each call adds new children, so calling Init twice duplicates the rewards.
            var span = NGUITools.AddChild(rewardsGrid.gameObject, rewardPrefab);
            span.name = item.displayName;
            ItemEntry entry = span.GetComponent<ItemEntry>();
            entry.InitWithoutTooltip(item);
        }
        rewardsGrid.Reposition();
    }

    public IEnumerator FadeOutCurrentTier()
    {
        playTween.tweenGroup = fadeToCompleteTweenGroup;
        playTween.Play(true);

        // The wait lets a caller yielding on this coroutine continue once the fade has had time to
        // play.
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator FadeInCurrentTier()
    {
        currentSection.SetActive(true);

        playTween.tweenGroup = newCurrentTierTweenGroup;
        playTween.Play(true);
        yield return new WaitForSeconds(0.5f);

        // After the intro tween, the regular current-tier tween group is played.
        playTween.tweenGroup = tierCurrentTweenGroup;
        playTween.Play(true);
    }

    public IEnumerator StartProgressSequence()
    {
        // The label and tween update wait until the bar has finished sliding.
        yield return StartCoroutine(PlayTierProgress());

        currentTierGlow.enabled = false;
        progressLabelScale.text = progressLabel.text = ApplicationSession.Instance.progressGoal.value.ToString();

        playTween.tweenGroup = tierUpTweenGroup;
        playTween.Play(true);
    }

    private IEnumerator PlayTierProgress()
    {
        yield return new WaitForSeconds(progressAnimStartDelay);

        float distanceToCover = progressBar.gameObject.transform.localPosition.x;
        // Steps are sized from the current frame time. At 60 fps, 0.6 s / 0.0167 s gives 36 ticks,
        // so 37 frames move the bar from its start x to 0.
        var ticks = (int)Mathf.Ceil(progressAnimLength / RealTime.deltaTime);
        var newLocalPosition = progressBar.gameObject.transform.localPosition;
        for (int i = 0; i <= ticks; i++)
        {
            float fraction = (float)i / (float)ticks;

            newLocalPosition.x = distanceToCover * (1 - fraction);
            progressBar.gameObject.transform.localPosition = newLocalPosition;
            
            yield return null;
        }
    }
}
