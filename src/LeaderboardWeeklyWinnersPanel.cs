/*
 * Animates the weekly leaderboard results: the top three finishers, the player's own row, a
 * statistic switch, a rewards message and the exit. Entry rows are created on the first
 * DisplayEntries call and reused, so a later call for the second statistic only refills and
 * replays them. Each stage coroutine sets currentState, plays one tween group on the panel, and
 * yields each frame until the tween's onFinished callback writes the matching Complete state. Init
 * sets the first statistic's name and the week range, and SwitchStat sets the second name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using System;

public class LeaderboardWeeklyWinnersPanel : BasePanel {

    enum AnimationState {
        None,
        IntroPlaying,
        IntroComplete,
        ShowNextButtonPlaying,
        ShowNextButtonComplete,
        HideNextButtonPlaying,
        HideNextButtonComplete,
        SwitchStatPlaying,
        SwitchStatComplete,
        RewardsPlaying,
        RewardsComplete,
        ExitPlaying,
        ExitComplete
    }

    AnimationState currentState = AnimationState.None;

    public UIButton nextButton;

    [Header("Leaderboard")]
    public GameObject leaderboardEntryPrefab;
    public GameObject rewardsMessage;
    public UILabel rewardsMessageLabel;
    public UIGrid topThreeGrid;
    public UIGrid playerGrid;
    public UILabel weekRangeLabel;
    public UILabel firstStatLabel;
    public UILabel secondStatLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int introTweenGroup = 21;
    public int showNextButtonTweenGroup = 22;
    public int hideNextButtonTweenGroup = 23;
    public int switchStatTweenGroup = 24;
    public int exitTweenGroup = 25;
    public int noRewardsTweenGroup = 26;
    /// <summary>
    /// Seconds between each top-three reveal, and also before and after the player's row.
    /// </summary>
    public float delayBetweenPositions = .5f;

    LeaderboardEntry playerEntry = null;
    /// <summary>
    /// Index i holds finishing position i + 1.
    /// </summary>
    LeaderboardEntry[] topThreeEntries = new LeaderboardEntry[3];



    public static LeaderboardWeeklyWinnersPanel Create() {
        var panel = PanelHelper.Create<LeaderboardWeeklyWinnersPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClicklistener() {
        var clickListener = new ClickListener();
        clickListener.Attach(nextButton);
        return clickListener;
    }

    public void Init(LeaderboardStatistic initialLeaderboardStat, DateTime weekStartTime) {
        firstStatLabel.text = EnumConverter.LeaderboardStatisticToDisplayName(initialLeaderboardStat);

        var weekEndTime = weekStartTime.AddDays(7);
        // The end is start plus seven days; "m" prints month and day in the current culture.
        weekRangeLabel.text = weekStartTime.Date.ToString("m") + " to " + weekEndTime.Date.ToString("m");
    }

    public IEnumerator InitialSequence() {
        currentState = AnimationState.IntroPlaying;
        PlayTween(introTweenGroup, AnimationState.IntroComplete);
        while (currentState != AnimationState.IntroComplete) {
            yield return null;
        }
    }


    public IEnumerator DisplayEntries(LeaderboardEventUncollectedRewardResult rewardResult) {
        // A null playerEntry marks the first call, which builds the three top rows and the player
        // row exactly once.
        if (playerEntry == null) {
            for (int i = 0; i < 3; i++) {
                topThreeEntries[i] = CreateEntry(topThreeGrid.gameObject);
            }
            playerEntry = CreateEntry(playerGrid.gameObject);
            StartCoroutine(OneTick(topThreeGrid));
            yield return null; // this is needed to wait one tick for one of the reposition calls to finish
        }

        SetLeaderboardData(rewardResult);

        // Reveals third, then second, then first. The flag marks the row at the player's own
        // position; for example, position 2 flags index 1 only.
        for (int i = 2; i >= 0; i--) {
            if (topThreeEntries[i] != null) {
                topThreeEntries[i].PlayWeeklyFinishTweenGroup(i + 1, rewardResult.position == (i + 1));
            }
            yield return new WaitForSeconds(delayBetweenPositions);
        }

        // With the default 0.5 s delay, the five waits add 2.5 s to the sequence, not counting the
        // tweens themselves.
        yield return new WaitForSeconds(delayBetweenPositions);

        if (playerEntry != null) {
            // The player's row always plays with position -1 and the player flag set.
            playerEntry.PlayWeeklyFinishTweenGroup(-1, true);
        }

        yield return new WaitForSeconds(delayBetweenPositions);
    }

    public IEnumerator ShowNextButton() {
        currentState = AnimationState.ShowNextButtonPlaying;
        PlayTween(showNextButtonTweenGroup, AnimationState.ShowNextButtonComplete);
        while (currentState != AnimationState.ShowNextButtonComplete) {
            yield return null;
        }
    }

    public IEnumerator HideNextButton() {
        currentState = AnimationState.HideNextButtonPlaying;
        PlayTween(hideNextButtonTweenGroup, AnimationState.HideNextButtonComplete);
        while (currentState != AnimationState.HideNextButtonComplete) {
            yield return null;
        }
    }

    public IEnumerator SwitchStat(LeaderboardStatistic newLeaderboardStat) {
        // The text is set before the tween starts, so the new name is in place while the switch
        // plays.
        secondStatLabel.text = EnumConverter.LeaderboardStatisticToDisplayName(newLeaderboardStat);

        currentState = AnimationState.SwitchStatPlaying;
        PlayTween(switchStatTweenGroup, AnimationState.SwitchStatComplete);
        while (currentState != AnimationState.SwitchStatComplete) {
            yield return null;
        }
    }

    public IEnumerator RewardsMessage(bool hasRewards) {
        rewardsMessage.SetActive(true);
        // Only the label text depends on hasRewards; both outcomes play the same tween group.
        if (hasRewards) {
            rewardsMessageLabel.text = StringTable.GetExpandedString("leaderboard.congrats");
        }
        else {
            rewardsMessageLabel.text = StringTable.GetExpandedString("leaderboard.norewards");
        }

        currentState = AnimationState.RewardsPlaying;
        PlayTween(noRewardsTweenGroup, AnimationState.RewardsComplete);
        while (currentState != AnimationState.RewardsComplete) {
            yield return null;
        }
    }

    public IEnumerator ExitPanel() {
        currentState = AnimationState.ExitPlaying;
        PlayTween(exitTweenGroup, AnimationState.ExitComplete);
        while (currentState != AnimationState.ExitComplete) {
            yield return null;
        }
    }

    void SetLeaderboardData(LeaderboardEventUncollectedRewardResult rewardResult) {
        // If the player finished in the top three, their own data fills that slot. The other slots
        // take topFinishers[i] only while the list is long enough. For example, with the player
        // fifth and two finishers listed, slots 0 and 1 are filled and slot 2 keeps whatever it
        // held before, which is the previous statistic's data on a reuse.
        for (int i = 0; i < 3; i++) {
            if (topThreeEntries[i] != null) {
                if (rewardResult.position == (i + 1)) {
                    topThreeEntries[i].Init(CreatePlayerEntryResult(rewardResult), rewardResult.statistic, true);
                }
                else if (rewardResult.topFinishers.Count > i) {
                    topThreeEntries[i].Init(rewardResult.topFinishers[i], rewardResult.statistic, false);
                }
            }
        }

        if (playerEntry != null) {
            // The player row is filled even when the player also appears in the top three.
            playerEntry.Init(CreatePlayerEntryResult(rewardResult), rewardResult.statistic, true);
        }
    }

    /// <summary>
    /// Combines the result's position, value and rewards with the active team's level, logo, id,
    /// name and location.
    /// </summary>
    LeaderboardFinisherResult CreatePlayerEntryResult(LeaderboardEventUncollectedRewardResult rewardResult) {
        TeamResult activeTeam = ApplicationSession.Instance.activeUser.team;
        return new LeaderboardFinisherResult(){
            position = rewardResult.position,
            value = rewardResult.value,
            level = activeTeam.level,
            logoSku = activeTeam.logoSku,
            teamId = activeTeam.id,
            name = activeTeam.name,
            location = activeTeam.location,
            rewards = rewardResult.rewards
        };
    }

    LeaderboardEntry CreateEntry(GameObject parent) {
        // The prefab must carry a LeaderboardEntry component, or the null this returns is skipped
        // by the null checks in DisplayEntries and SetLeaderboardData.
        var obj = NGUITools.AddChild(parent, leaderboardEntryPrefab);
        LeaderboardEntry entry = obj.GetComponent<LeaderboardEntry>();
        return entry;
    }

    void PlayTween(int tweenGroup, AnimationState stateOnComplete) {
        PlayTween(tweenGroup, stateOnComplete, gameObject);
    }

    void PlayTween(int tweenGroup, AnimationState stateOnComplete, GameObject target) {
        playTween.tweenGroup = tweenGroup;
        playTween.tweenTarget = target;

        // This callback is what moves currentState to the awaited Complete value and ends the
        // waiting coroutine's loop.
        EventDelegate.Add(playTween.onFinished, () => {
            currentState = stateOnComplete;
        });

        playTween.Play(true);
    }
}
