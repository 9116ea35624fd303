/*
 * Counts down to an end time and shows the remainder in three digit labels, which a coroutine
 * rewrites every frame. With a day or more left the labels show days, hours and minutes; otherwise
 * they show hours, minutes and seconds. After the end time, OnTimerExpired fires on every frame
 * until Endtimer stops the loop.
 */
using System;
using System.Collections;
using UnityEngine;

public class SimpleTimer : MonoBehaviour
{
    public Action OnTimerExpired = () => { };

    public UIWidget alphaWidget;
    [Header("Labels")]
    public UILabel leftDigit;
    public UILabel middleDigit;
    public UILabel rightDigit;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int flipTweenGroup = 1;

    protected Coroutine timerRoutine;

    private DateTime endTime;


    /// <summary>
    /// Hides the timer by alpha only, so the object stays active and the countdown keeps running.
    /// </summary>
    public void Visibility(bool visible)
    {
        if (alphaWidget != null)
        {
            alphaWidget.alpha = visible ? 1 : 0;
        }
    }

    public void Flip()
    {
        PlayTweenHelper.PlayTweenGroup(playTween, flipTweenGroup, AnimationOrTween.Direction.Forward);
    }

    public void StartTimer(DateTime endTime)
    {
        this.endTime = endTime;

        // Only one loop ever runs. A second call just moves endTime, and the running loop reads
        // the new value on its next frame.
        if (timerRoutine == null)
        {
            timerRoutine = StartCoroutine(RunTimer());
        }
    }

    public void Endtimer()
    {
        // Does nothing if no loop is running. Clearing timerRoutine lets a later StartTimer start
        // a new loop.
        if (timerRoutine == null)
        {
            return;
        }

        StopCoroutine(timerRoutine);
        timerRoutine = null;
    }

    protected virtual IEnumerator RunTimer()
    {
        while (true)
        {
            var remainingTime = RemainingTime;
            if (remainingTime <= TimeSpan.Zero)
            {
                OnTimerExpired();
                remainingTime = TimeSpan.Zero;
            }

            if (leftDigit != null)
                leftDigit.text = LeftDigitText;

            if (middleDigit != null)
                middleDigit.text = MiddleDigitText;

            if (rightDigit != null)
                rightDigit.text = RightDigitText;

            yield return null;
        }
    }

    /// <summary>
    /// Each digit property reads RemainingTime again, recomputing from the current time. Example: 1
    /// day 5 h 30 m left gives days 1, hours 5 and minutes 30, while 5 h 30 m 10 s gives hours 5,
    /// minutes 30 and seconds 10.
    /// </summary>
    protected virtual string LeftDigitText
    {
        get
        {
            var hasDays = RemainingTime.Days > 0;
            return hasDays ? TimeHelper.TimeString(RemainingTime.Days) : TimeHelper.TimeString(RemainingTime.Hours);
        }
    }

    protected virtual string MiddleDigitText
    {
        get
        {
            var hasDays = RemainingTime.Days > 0;
            return hasDays ? TimeHelper.TimeString(RemainingTime.Hours) : TimeHelper.TimeString(RemainingTime.Minutes);
        }
    }

    protected virtual string RightDigitText
    {
        get
        {
            var hasDays = RemainingTime.Days > 0;
            return hasDays ? TimeHelper.TimeString(RemainingTime.Minutes) : TimeHelper.TimeString(RemainingTime.Seconds);
        }
    }

    protected TimeSpan RemainingTime
    {
        get
        {
            return TimeHelper.RemainingTimeSpan(endTime);
        }
    }
}
