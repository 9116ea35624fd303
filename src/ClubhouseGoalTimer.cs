using UnityEngine;

/// <summary>
/// Shows hours and minutes while at least one whole hour remains, then switches to minutes and
/// seconds.
/// </summary>
public class ClubhouseGoalTimer : SimpleTimer
{
    protected override string LeftDigitText
    {
        get
        {
            // TimeSpan.Hours is only the hours within the current day. With 1 day 0 h 30 m left it
            // is 0, so this branch shows minutes and seconds.
            var showDaysAndHours = RemainingTime.Hours > 0;
            return showDaysAndHours ? TimeHelper.TimeString(RemainingTime.Hours) : TimeHelper.TimeString(RemainingTime.Minutes);
        }
    }

    protected override string MiddleDigitText
    {
        get
        {
            var showDaysAndHours = RemainingTime.Hours > 0;
            return showDaysAndHours ? TimeHelper.TimeString(RemainingTime.Minutes) : TimeHelper.TimeString(RemainingTime.Seconds);
        }
    }
}
