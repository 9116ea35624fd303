/*
 * Shows the player's uncollected weekly leaderboard rewards for up to two statistics and animates
 * the panel in stages. Init fills each statistic's name and reward grid, shows a no-rewards label
 * for a missing result, and prints the week range. InitialSequence, HideCollectButton and
 * ExitPanel each set currentState, play one tween group, and yield every frame until that tween's
 * onFinished callback writes the matching Complete value. A caller can therefore yield on them one
 * after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using System;

public class LeaderboardWeeklyRewardsPanel : BasePanel {

    enum AnimationState {
        None,
        IntroPlaying,
        IntroComplete,
        HideCollectButtonPlaying,
        HideCollectButtonComplete,
        ExitPlaying,
        ExitComplete
    }

    /// <summary>
    /// Shared by the stage coroutines: PlayTween's finish callback writes it and their wait loops
    /// read it.
    /// </summary>
    AnimationState currentState = AnimationState.None;

    public UIButton collectButton;


    [Header("Leaderboard")]
    public GameObject leaderboardRewardPrefab;
    public UIGrid firstStatRewardsGrid;
    public UIGrid secondStatRewardsGrid;
    public UILabel firstStatLabel;
    public UILabel secondStatLabel;
    public UILabel firstStatNoRewardsLabel;
    public UILabel secondStatNoRewardsLabel;

    public UILabel weekRangeLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;
    /// <summary>
    /// NGUI plays only the tweeners whose tweenGroup equals the id set on playTween, so these ids
    /// must match the groups configured on the panel's tweens.
    /// </summary>
    public int introTweenGroup = 27;
    public int hideCollectButtonTweenGroup = 28;
    public int exitTweenGroup = 29;    

    public static LeaderboardWeeklyRewardsPanel Create() {
        var panel = PanelHelper.Create<LeaderboardWeeklyRewardsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClicklistener() {
        var clickListener = new ClickListener();
        clickListener.Attach(collectButton);
        return clickListener;
    }

    public void Init(
        LeaderboardEventUncollectedRewardResult firstResult,
        LeaderboardEventUncollectedRewardResult secondResult,
        DateTime weekStartTime) {
        // A null result leaves that statistic's label as it was and shows its no-rewards label in
        // place of a grid.
        if (firstResult != null) {
            firstStatLabel.text = EnumConverter.LeaderboardStatisticToDisplayName(firstResult.statistic);
        }
        if (secondResult != null) {
            secondStatLabel.text = EnumConverter.LeaderboardStatisticToDisplayName(secondResult.statistic);
        }

        if (firstResult != null) {
            // Each reward becomes a new child of the grid, so calling Init twice adds a second
            // set.
            foreach (var item in firstResult.rewards) {
                CreateReward(firstStatRewardsGrid.gameObject, item);
            }
        }
        else {
            firstStatNoRewardsLabel.gameObject.SetActive(true);
        }

        if (secondResult != null) {
            foreach (var item in secondResult.rewards) {
                CreateReward(secondStatRewardsGrid.gameObject, item);
            }
        }
        else {
            secondStatNoRewardsLabel.gameObject.SetActive(true);
        }

        // The end date is start plus seven days, so the range ends on the start day of the
        // following week. Date drops the time of day, and "m" prints month and day in the current
        // culture.
        var weekEndTime = weekStartTime.AddDays(7);
        weekRangeLabel.text = weekStartTime.Date.ToString("m") + " to " + weekEndTime.Date.ToString("m");
    }

    public IEnumerator InitialSequence() {
        currentState = AnimationState.IntroPlaying;
        PlayTween(introTweenGroup, AnimationState.IntroComplete);
        // Polls once per frame until the intro tween's finish callback sets IntroComplete.
        while (currentState != AnimationState.IntroComplete) {
            yield return null;
        }
    }

    public IEnumerator HideCollectButton() {
        currentState = AnimationState.HideCollectButtonPlaying;
        PlayTween(hideCollectButtonTweenGroup, AnimationState.HideCollectButtonComplete);
        // Same wait pattern, ended by the HideCollectButtonComplete state.
        while (currentState != AnimationState.HideCollectButtonComplete) {
            yield return null;
        }
    }


    public IEnumerator CollectRewards() {
        yield return null;
    }

    public IEnumerator ExitPanel() {
        currentState = AnimationState.ExitPlaying;
        PlayTween(exitTweenGroup, AnimationState.ExitComplete);
        // Same wait pattern, ended by the ExitComplete state.
        while (currentState != AnimationState.ExitComplete) {
            yield return null;
        }
    }

    LeaderboardFinisherResult CreatePlayerEntryResult(LeaderboardEventUncollectedRewardResult rewardResult) {
        TeamResult activeTeam = ApplicationSession.Instance.activeUser.team;
        return new LeaderboardFinisherResult() {
            position = rewardResult.position,
            value = rewardResult.value,
            level = activeTeam.level,
            logoSku = activeTeam.logoSku,
            teamId = activeTeam.id,
            name = activeTeam.name,
            location = activeTeam.location
        };
    }
    /// <summary>
    /// The prefab must carry an ItemEntry component, or GetComponent returns null and the Init call
    /// throws.
    /// </summary>
    ItemEntry CreateReward(GameObject parent, ItemResult item) {
        var obj = NGUITools.AddChild(parent, leaderboardRewardPrefab);
        ItemEntry entry = obj.GetComponent<ItemEntry>();

        entry.InitWithoutTooltip(item);
        return entry;
    }

    void PlayTween(int tweenGroup, AnimationState stateOnComplete) {
        // Targets the panel's own GameObject, so the tween group is searched across the whole
        // panel.
        PlayTween(tweenGroup, stateOnComplete, gameObject);
    }

    void PlayTween(int tweenGroup, AnimationState stateOnComplete, GameObject target) {
        playTween.tweenGroup = tweenGroup;
        playTween.tweenTarget = target;

        // This callback is what moves currentState to the awaited Complete value and so ends the
        // caller's wait loop.
        EventDelegate.Add(playTween.onFinished, () => {
            currentState = stateOnComplete;
        });

        playTween.Play(true);
    }
}
