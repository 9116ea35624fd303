/*
 * Shows last week's league result for the local team and animates it in stages. Create stores the
 * league data, and Init fills the labels, logos and result message and sets LocalPlayerPromoted.
 * Each public coroutine then sets currentState to a Playing value, starts a tween group on the
 * shared UIPlayTween and polls every frame until that tween's onFinished sets the matching
 * Complete value. All stages share currentState and playTween, so one stage should finish before
 * the next one starts. The local team is found in lastWeekResults by matching the teamId of
 * thisWeekCurrentMember.
 */
using Baseball.DAO.League;
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaguesWeeklyWinnersPanel : BasePanel
{
    /// <summary>
    /// States come in Playing/Complete pairs. The coroutines wait only for the Complete value; the
    /// Playing value just marks that the stage has started.
    /// </summary>
    private enum AnimationState
    {
        None,
        IntroPlaying,
        IntroComplete,

        ShowNextButtonPlaying,
        ShowNextButtonComplete,
        HideNextButtonPlaying,
        HideNextButtonComplete,

        ResultPlaying,
        ResultComplete,

        PromotionPlaying,
        PromotionComplete,

        PromotionExitPlaying,
        PromotionExitComplete,

        ExitPlaying,
        ExitComplete,
    }

    AnimationState currentState;

    public UIButton nextButton;

    [Header("Leaderboard")]
    public GameObject leaderboardEntryPrefab;
    public UIGrid topThreeGrid;
    public UIGrid playerGrid;
    public UILabel weekRangeLabel;

    [Header("Leagues")]
    public LeagueLogoEntryLocator introLeagueLogoEntry;
    public LeagueLogoEntryLocator promotionLeagueLogoEntry;
    public LeagueLogoEntryLocator leagueLogoEntry;

    public GameObject messageParent;
    public GameObject messageNoChange;
    public GameObject messagePromotion;
    public GameObject messageTop3;
    public GameObject messageDemotion;
    public GameObject glowBoxDefault;
    public GameObject glowBoxTop3Only;
    public GameObject positionsTop3;
    public GameObject positionPlayer;

    public GameObject promotionAnimation;
    public UILabel newLeagueLabel;
    public UILabel newDivisionLabel;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public Int32 introTweenGroup = 21;
    public Int32 showNextButtonTweenGroup = 22;
    public Int32 hideNextButtonTweenGroup = 23;
    public Int32 switchStatTweenGroup = 24;
    public Int32 exitTweenGroup = 25;
    public Int32 showMessageTweenGroup = 26;
    public Int32 promotionAnimationTweenGroup = 71;
    public Int32 promotionAnimationExitTweenGroup = 72;

    public Single delayBetweenPositions = 0.5f;

    private LeaderboardEntry playerEntry;
    /// <summary>
    /// Slot i holds the row for last week's position i + 1.
    /// </summary>
    private LeaderboardEntry[] topThreeEntries = new LeaderboardEntry[3];

    public Boolean LocalPlayerPromoted { get; private set; }
    private LeagueDataResult leagueData;
    private List<LeagueGroupMember> LastWeekResults { get { return leagueData.lastWeekResults; } }

    public static LeaguesWeeklyWinnersPanel Create(LeagueDataResult leagueData)
    {
        LeaguesWeeklyWinnersPanel panel = PanelHelper.Create<LeaguesWeeklyWinnersPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.leagueData = leagueData;

        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        ClickListener clickListener = new ClickListener();
        clickListener.Attach(nextButton);

        return clickListener;
    }

    public void Init()
    {
        // The week label comes from the first uncollected reward, so that list must not be empty.
        weekRangeLabel.text = LeagueLogic.LeaguePeriodString(leagueData.uncollectedRewards[0]);

        LeagueGroupMember lastWeekMember = LastWeekResults.Find((LeagueGroupMember lgm) => lgm.teamId == leagueData.thisWeekCurrentMember.teamId);

        // A top-three finish hides the separate player row and uses the top-three glow box and
        // message. Any other finish picks its message from how the division changed.
        if(lastWeekMember.position <= 3)
        {
            positionPlayer.SetActive(false);
            glowBoxDefault.SetActive(false);
            glowBoxTop3Only.SetActive(true);
            messageTop3.SetActive(true);
        }
        else
        {
            InitMessages(lastWeekMember.division, leagueData.thisWeekCurrentMember.division);
        }

        // Divisions compare by enum value, so moving to a higher value counts as a promotion. This
        // is set even for top-three finishers, whose branch skips InitMessages.
        LocalPlayerPromoted = lastWeekMember.division < leagueData.thisWeekCurrentMember.division;

        LeagueLogoEntry.Create(lastWeekMember.division, introLeagueLogoEntry);
        LeagueLogoEntry.Create(lastWeekMember.division, leagueLogoEntry);
        // The intro and main logos show last week's division, while the promotion logo shows the
        // division of this week's group.
        LeagueLogoEntry.Create(leagueData.group.division, promotionLeagueLogoEntry);

        newLeagueLabel.text = LeagueLogic.LeagueWithoutDivisionString(leagueData.group.division);

        // For HallOfFame the division label is hidden rather than filled.
        if(leagueData.group.division == LeagueDivision.HallOfFame)
        {
            newDivisionLabel.gameObject.SetActive(false);
        }
        else
        {
            newDivisionLabel.text =  "DIVISION " + LeagueLogic.LeagueDivisionString(leagueData.group.division);
        }
    }

    void InitMessages(LeagueDivision lastWeek, LeagueDivision thisWeek)
    {
        if(lastWeek == thisWeek)
        {
            messageNoChange.SetActive(true);
        }
        else if(lastWeek < thisWeek)
        {
            messagePromotion.SetActive(true);
        }
        else
        {
            messageDemotion.SetActive(true);
        }
    }

    public void DisableGlowBoxes()
    {
        glowBoxDefault.SetActive(false);
        glowBoxTop3Only.SetActive(false);
    }

    public IEnumerator InitialSequence()
    {
        currentState = AnimationState.IntroPlaying;
        PlayTween(introTweenGroup, AnimationState.IntroComplete);

        while(currentState != AnimationState.IntroComplete)
        {
            yield return null;
        }
    }

    public IEnumerator DisplayEntries()
    {
        // Rows are created only on the first call: three top rows plus one player row. Later calls
        // reuse them and just refill the data. The one-frame yield after OneTick on the top-three
        // grid comes before any row is filled.
        if(playerEntry == null)
        {
            for(int i = 0; i < 3; i++)
            {
		        topThreeEntries[i] = CreateEntry (topThreeGrid.gameObject);
	        }

            playerEntry = CreateEntry(playerGrid.gameObject);

            StartCoroutine(OneTick(topThreeGrid));

            yield return null;
        }

        SetLeaderboardData();

        Boolean localPlayerInTop3 = false;

        // Reveals position 3, then 2, then 1, waiting delayBetweenPositions after each. With the
        // default 0.5 s that is 1.5 s, plus 0.5 s below, plus another 0.5 s when the player row is
        // shown, 2.5 s in all.
        for(Int32 i = 2; i >= 0; i--)
        {
            if(topThreeEntries[i] != null)
            {
                // If any top row is flagged as the local player, the separate player row is hidden
                // further down.
                localPlayerInTop3 |= topThreeEntries[i].IsLocalPlayer;

		        topThreeEntries[i].PlayWeeklyFinishTweenGroup(i + 1, topThreeEntries[i].IsLocalPlayer);
            }

            yield return new WaitForSeconds(delayBetweenPositions);
        }

        yield return new WaitForSeconds(delayBetweenPositions);

        if(localPlayerInTop3)
        {
            positionPlayer.SetActive(false);
        }
        else
        {
            if(playerEntry != null)
            {
		        // The player's own row is passed -1 as its position instead of a rank from 1 to 3.
		        playerEntry.PlayWeeklyFinishTweenGroup(-1, true);
            }

            yield return new WaitForSeconds(delayBetweenPositions);
        }
    }

    public IEnumerator ShowNextButton()
    {
        currentState = AnimationState.ShowNextButtonPlaying;
        PlayTween(showNextButtonTweenGroup, AnimationState.ShowNextButtonComplete);

        while(currentState != AnimationState.ShowNextButtonComplete)
        {
            yield return null;
        }
    }

    public IEnumerator HideNextButton()
    {
        currentState = AnimationState.HideNextButtonPlaying;
        PlayTween(hideNextButtonTweenGroup, AnimationState.HideNextButtonComplete);

        while(currentState != AnimationState.HideNextButtonComplete)
        {
            yield return null;
        }
    }

    public IEnumerator PromotionResultMessage()
    {
        messageParent.SetActive(true);

        currentState = AnimationState.ResultPlaying;
        PlayTween(showMessageTweenGroup, AnimationState.ResultComplete);

        while(currentState != AnimationState.ResultComplete)
        {
            yield return null;
        }
    }

    public IEnumerator PromotionAnimation()
    {
        promotionAnimation.SetActive(true);

        currentState = AnimationState.PromotionPlaying;
        PlayTween(promotionAnimationTweenGroup, AnimationState.PromotionComplete);

        while(currentState != AnimationState.PromotionComplete)
        {
            yield return null;
        }
    }

    public IEnumerator ExitPromotionAnimation()
    {
        currentState = AnimationState.PromotionExitPlaying;
        PlayTween(promotionAnimationExitTweenGroup, AnimationState.PromotionExitComplete);

        while(currentState != AnimationState.PromotionExitComplete)
        {
            yield return null;
        }
    }

    public IEnumerator ExitPanel()
    {
        currentState = AnimationState.ExitPlaying;
        PlayTween(exitTweenGroup, AnimationState.ExitComplete);

        while(currentState != AnimationState.ExitComplete)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Rewards come from the table for last week's division. playerUpMovement is this week's
    /// division minus last week's as enum numbers: for example 3 − 2 = 1 for a one-step promotion,
    /// 0 for no change, and a negative value for a demotion. The same value goes to every row.
    /// </summary>
    void SetLeaderboardData()
    {
        LeagueGroupMember localMember = LocalPlayer;

        List<LeagueGroupReward> rewards = ApplicationSession.Instance.settings.leaguePositionRewardsTables[localMember.division.ToString()];
        Int32 playerUpMovement = ((Int32)leagueData.thisWeekCurrentMember.division) - (Int32)localMember.division;

        for(Int32 i = 0; i < 3; i++)
        {
            // Top-row rewards are matched by a startValue equal to the rank. A rank with no member
            // last week leaves its row uninitialised.
            LeagueGroupReward leagueReward = rewards.Find((LeagueGroupReward lgr) => lgr.startValue == i + 1);
            LeagueGroupMember resultMember = LastWeekResults.Find((LeagueGroupMember lgm) => lgm.position == i + 1);

            if(topThreeEntries[i] != null && resultMember != null)
            {
                topThreeEntries[i].Init(resultMember, leagueReward, localMember.position == i + 1, playerUpMovement);
            }
        }

        if(playerEntry != null)
        {
            // The player row's reward is looked up by range instead, because the player can sit at
            // any position.
            playerEntry.Init(localMember, GetLeagueRewardForPosition(localMember.position), true, playerUpMovement);
        }
    }

    /// <summary>
    /// Returns the first reward whose inclusive startValue..endValue range holds the position; for
    /// example, startValue 4 and endValue 10 match position 7. Rows with no endValue are skipped,
    /// and null is returned when nothing matches.
    /// </summary>
    private LeagueGroupReward GetLeagueRewardForPosition(Int32 position)
    {
        List<LeagueGroupReward> rewards = ApplicationSession.Instance.settings.leaguePositionRewardsTables[LocalPlayer.division.ToString()];

        foreach(LeagueGroupReward reward in rewards)
        {
            if(reward.endValue == null)
            {
                continue;
            }
            
            if(position >= reward.startValue && position <= reward.endValue)
            {
                return reward;
            }
        }

        return null;
    }

    LeaderboardEntry CreateEntry(GameObject parent)
    {
        GameObject entryObject = NGUITools.AddChild(parent, leaderboardEntryPrefab);
        LeaderboardEntry entry = entryObject.GetComponent<LeaderboardEntry>();

        return entry;
    }

    void PlayTween(Int32 tweenGroup, AnimationState stateOnComplete)
    {
        PlayTween(tweenGroup, stateOnComplete, gameObject);
    }

    /// <summary>
    /// Points the shared playTween at the target and group and registers a callback that sets
    /// currentState to stateOnComplete when the tween finishes. It then plays the tween forward.
    /// </summary>
    void PlayTween(Int32 tweenGroup, AnimationState stateOnComplete, GameObject target)
    {
        playTween.tweenGroup = tweenGroup;
        playTween.tweenTarget = target;

        EventDelegate.Add(playTween.onFinished, () => { currentState = stateOnComplete; });

        playTween.Play(true);
    }

    /// <summary>
    /// Looked up again by teamId on every access. It is null if the local team is missing from last
    /// week's results, and the callers' member accesses then throw.
    /// </summary>
    LeagueGroupMember LocalPlayer
    { 
        get
        {
            return LastWeekResults.Find((LeagueGroupMember lgm) => lgm.teamId == leagueData.thisWeekCurrentMember.teamId);
        }
    }
}
