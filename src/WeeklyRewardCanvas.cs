/*
 * Menu canvas for the weekly progress goal. Init shows a generating placeholder when the session
 * has no progress goal; otherwise it fills the header and remaining count and starts a countdown
 * to the goal's end. The timer is created once and then reused. When it expires, the
 * pending-result label appears and the timer is hidden.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class WeeklyRewardCanvas : TimedCanvas
{
    public GameObject rewardsActiveSection;
    public GameObject generatingNewRewards;
    public UILabel rewardTitleLabel;
    public UILabel progressStat;
    public UILabel resultPending;

    private ProgressGoalResult progressGoal;

    public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
    {
        Index = index;
        this.deepLink = deepLink;

        canvasButton.menuCanvas = this;
        progressGoal = ApplicationSession.Instance.progressGoal;
        var showAsGenerating = progressGoal == null;
        rewardsActiveSection.SetActive(!showAsGenerating);
        generatingNewRewards.gameObject.SetActive(showAsGenerating);

        // Nothing below runs without a goal, so the timer is not started.
        if (showAsGenerating) return;

        if (resultPending != null) resultPending.gameObject.SetActive(false);

        rewardTitleLabel.text = ProgressLogic.ProgressHeader.ToUpper();
        progressStat.text = ProgressLogic.RemainingToNextTier.ToString();
        StartTimer();
    }

    public void StartTimer()
    {
        if (timer == null)
        {
            var timerGO = NGUITools.AddChild(timerLocator, timerPrefab);
            timer = timerGO.GetComponent<TimerEntry>();
            timer.OnTimerExpired += OnTimerExpired;
        }

        timer.gameObject.SetActive(true);
        timer.Init(TimerEntry.TimerType.Simple, progressGoal.end, TimerEntry.OriginalDurationSpanType.MultipleDays);
    }

    public void ProgressUpdate()
    {
        // Passes only the index, so deepLink is reset to null.
        Init(Index);
    }

    private void OnTimerExpired()
    {
        timer.OnTimerExpired -= OnTimerExpired;
        if (resultPending != null) resultPending.gameObject.SetActive(true);
        timer.gameObject.SetActive(false);
    }
}
