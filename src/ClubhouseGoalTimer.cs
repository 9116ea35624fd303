/*
 * Splits a goal's remaining time into two displayed digit pairs. While at least one hour remains,
 * it shows hours and minutes; below an hour, it shows minutes and seconds, so 0 h 45 m 10 s shows
 * 45 and 10.
 */
using UnityEngine;

public class ClubhouseGoalTimer : SimpleTimer
{
    protected override string LeftDigitText
    {
        get
        {
            // Whole hours in total, so 1 day 0 h 30 m shows 24 hours and 30 minutes.
            var showDaysAndHours = RemainingTime.TotalHours >= 1;
            return showDaysAndHours ? TimeHelper.TimeString((int)RemainingTime.TotalHours) : TimeHelper.TimeString(RemainingTime.Minutes);
        }
    }

    protected override string MiddleDigitText
    {
        get
        {
            var showDaysAndHours = RemainingTime.TotalHours >= 1;
            return showDaysAndHours ? TimeHelper.TimeString(RemainingTime.Minutes) : TimeHelper.TimeString(RemainingTime.Seconds);
        }
    }
}
