/*
 * Drives an on-screen countdown to a fixed end time using three digit slots, refreshed every frame
 * by a coroutine. Init stores the end time, shows the sections that match the timer type, resets
 * the sprite colors and sets up the dividers and unit labels. OnEnable starts RunTimer, which
 * waits for Init and then launches either the day loop or the hour loop. Each loop frame rereads
 * endTime, rewrites the digits, and turns sprites to the warning color once the remaining whole
 * hours fall to the threshold. The loop stops after raising OnTimerExpired, and
 * RefreshTimerCountdown restarts it, for example after the span type changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerEntry : MonoBehaviour
{
    /// <summary>
    /// Selects which sections Init shows. Full shows both the limited-offer and warning sections,
    /// and Simple shows none of the five.
    /// </summary>
    public enum TimerType
    {
        Simple,
        LimitedOffer,
        Warning,
        Season,
        PlayerPacksRefresh,
        LeagueStandings,
        Full
    }

    /// <summary>
    /// Chooses the layout. MultipleDays uses "/" dividers and unit labels, and shifts from days
    /// down to seconds as time runs out. MultipleHours uses ":" with no labels and shows
    /// hours:minutes:seconds.
    /// </summary>
    public enum OriginalDurationSpanType
    {
        MultipleDays,
        MultipleHours
    }

    public GameObject limitedOfferSection;
    public GameObject warningSection;
    public GameObject seasonSection;
    public GameObject leagueStandingsSection;
    public GameObject playerPacksRefreshSection;
    public UILabel leftDigit;
    public UILabel middleDigit;
    public UILabel rightDigit;
    public UILabel leftLabel;
    public UILabel middleLabel;
    public UILabel rightLabel;
    public UILabel leftDivider;
    public UILabel rightDivider;
    public OriginalDurationSpanType originalDurationSpanType;
    public UISprite topSectionWarning;
    public UISprite limitedOfferSectionWarning;
    public UISprite limitedOfferChevron;
    public UISprite warningBackgroundSprite;
    public UISprite fullBackgroundSprite;
    public UISprite seasonBackgroundSprite;
    public UISprite seasonHeaderSprite;
    public UISprite standingsBackgroundSprite;
    public UISprite standingsHeaderSprite;
    public UIWidget alphaWidget;
    public Font playerPacksRefreshTimerFont;
    /// <summary>
    /// Raised from the update loop on the first frame that remaining time is zero or less. It
    /// starts as an empty delegate, so invoking it needs no null check.
    /// </summary>
    public Action OnTimerExpired = delegate { };
    public Color normalBackground = Color.blue;
    public Color warningBackground = Color.red;
    public Color timerFont = Color.white;
    public Color dimmedDigit = Color.gray;
    /// <summary>
    /// Compared against whole remaining hours (days*24 + hours), so minutes are dropped; see
    /// WarningThresholdReached.
    /// </summary>
    public float warningThresholdInHours = 12;

    /// <summary>
    /// Latches once TimerWarning runs, so the warning colors are applied a single time.
    /// </summary>
    private bool warningOn;
    /// <summary>
    /// RunTimer spins every frame until Init sets this.
    /// </summary>
    private bool initialized;
    private DateTime endTime;

    /// <summary>
    /// Must run before the countdown shows anything, because RunTimer waits for it. If called while
    /// a loop is already running, the loop picks up the new endTime on its next frame. Section
    /// objects and sprites may be null, but the dividers, digits and labels are used without
    /// checks.
    /// </summary>
    public void Init(TimerType type, DateTime endTime, OriginalDurationSpanType durationSpanType = OriginalDurationSpanType.MultipleDays)
    {
        this.endTime = endTime;
        originalDurationSpanType = durationSpanType;

        // Toggle section visibility based on timer type
        if (limitedOfferSection != null)
        {
            limitedOfferSection.SetActive(type == TimerType.LimitedOffer || type == TimerType.Full);
        }

        if (warningSection != null)
        {
            warningSection.SetActive(type == TimerType.Warning || type == TimerType.Full);
        }

        if (seasonSection != null)
        {
            seasonSection.SetActive(type == TimerType.Season);
        }

        if (leagueStandingsSection != null)
        {
            leagueStandingsSection.SetActive(type == TimerType.LeagueStandings);
        }

        if (playerPacksRefreshSection != null)
        {
            playerPacksRefreshSection.SetActive(type == TimerType.PlayerPacksRefresh);
        }

        // Set up background colors
        SetSpriteColor(limitedOfferChevron, normalBackground);
        SetSpriteColor(warningBackgroundSprite, normalBackground);
        SetSpriteColor(fullBackgroundSprite, normalBackground);
        SetSpriteColor(seasonBackgroundSprite, normalBackground);
        SetSpriteColor(seasonHeaderSprite, normalBackground);
        SetSpriteColor(standingsBackgroundSprite, normalBackground);
        SetSpriteColor(standingsHeaderSprite, normalBackground);

        string labelDivider = GetLabelDivider(originalDurationSpanType);
        // Player-packs timers take the font color; every other type keeps whatever color the right
        // divider already has.
        var labelDividerColor = (type == TimerType.PlayerPacksRefresh) ? timerFont : rightDivider.color;
        ShowLabelDividers(labelDivider, labelDividerColor);
        if (type == TimerType.PlayerPacksRefresh)
            SetFontForTimerDigits(playerPacksRefreshTimerFont);

        // Unit labels are only used in the day layout, where they switch between DAYS/HRS/MIN and
        // HRS/MIN/SEC.
        bool digitLabelsActive = (originalDurationSpanType == OriginalDurationSpanType.MultipleDays) ? true : false;
        SetDigitLabelsActive(digitLabelsActive);

        initialized = true;
    }

    /// <summary>
    /// StopAllCoroutines also ends a RunTimer that is still waiting, so Init should have run first.
    /// Restarting is how a changed span type takes effect, since a running loop never switches
    /// layout.
    /// </summary>
    public void RefreshTimerCountdown()
    {
        StopAllCoroutines();
        if (originalDurationSpanType == OriginalDurationSpanType.MultipleDays)
        {
            StartCoroutine(UpdateDayTimer());
        }
        else if (originalDurationSpanType == OriginalDurationSpanType.MultipleHours)
        {
            StartCoroutine(UpdateHourTimer());
        }
    }

    /// <summary>
    /// Only alpha changes, so the countdown and the expiry callback keep running while hidden.
    /// </summary>
    public void Visibility(bool visible)
    {
        alphaWidget.alpha = visible ? 1f : 0f;
    }

    void ShowLabelDividers(string labelDivider, Color labelDividerColor)
    {
        leftDivider.text = labelDivider;
        leftDivider.color = labelDividerColor;
        rightDivider.text = labelDivider;
        rightDivider.color = labelDividerColor;
    }

    void SetFontForTimerDigits(Font newFont)
    {
        leftDigit.trueTypeFont = newFont;
        middleDigit.trueTypeFont = newFont;
        rightDigit.trueTypeFont = newFont;
        leftDivider.trueTypeFont = newFont;
        rightDivider.trueTypeFont = newFont;
    }

    void SetSpriteColor(UISprite sprite, Color color)
    {
        if (sprite == null) { return; }
        sprite.color = color;
    }

    /// <summary>
    /// Each enable starts a fresh RunTimer. Unity stops coroutines when the GameObject is
    /// deactivated, so after reactivation the countdown resumes from the current remaining time.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(RunTimer());
    }

    IEnumerator RunTimer()
    {
        while (!initialized)
        {
            yield return null;
        }

        if (originalDurationSpanType == OriginalDurationSpanType.MultipleDays)
        {
            StartCoroutine(UpdateDayTimer());
        }
        else if (originalDurationSpanType == OriginalDurationSpanType.MultipleHours)
        {
            StartCoroutine(UpdateHourTimer());
        }
        else
        {
            // Reached only for an enum value outside the two defined ones.
            Debug.LogError("timerOriginalDuration of " + originalDurationSpanType + " is not recognized");
        }
    }

    /// <summary>
    /// With a whole day or more left, this shows days, hours and minutes; otherwise hours, minutes
    /// and seconds. Example: 1 day 2 h 3 min shows DAYS 1, HRS 2, MIN 3. At 23 h 59 min 59 s it
    /// shows HRS 23, MIN 59, SEC 59 and starts dimming zeroed digits.
    /// </summary>
    IEnumerator UpdateDayTimer()
    {
        while (true)
        {
            TimeSpan remainingTime = TimeHelper.RemainingTimeSpan(endTime);
            bool moreThanADayLeft = remainingTime.Days > 0 ? true : false;
            leftLabel.text = moreThanADayLeft ? "DAYS" : "HRS";
            middleLabel.text = moreThanADayLeft ? "HRS" : "MIN";
            rightLabel.text = moreThanADayLeft ? "MIN" : "SEC";

            leftDigit.text = moreThanADayLeft ? TimeHelper.TimeString(remainingTime.Days) : TimeHelper.TimeString(remainingTime.Hours);
            middleDigit.text = moreThanADayLeft ? TimeHelper.TimeString(remainingTime.Hours) : TimeHelper.TimeString(remainingTime.Minutes);
            rightDigit.text = moreThanADayLeft ? TimeHelper.TimeString(remainingTime.Minutes) : TimeHelper.TimeString(remainingTime.Seconds);

            if (!moreThanADayLeft) { DimDigits(remainingTime); }
            // The warning is checked before expiry, so a timer that ends below the threshold still
            // switches to warning colors before OnTimerExpired fires.
            if (WarningThresholdReached(remainingTime)) { TimerWarning(); }
            // Ends the loop after the callback, so OnTimerExpired fires once per running loop.
            if (IsTimerExpired(remainingTime)) { yield break; }

            yield return null;
        }
    }

    /// <summary>
    /// Shows only the Hours, Minutes and Seconds components of the span; the Days part is not
    /// displayed, and there is no dimming or label switching.
    /// </summary>
    IEnumerator UpdateHourTimer()
    {
        while (true)
        {
            TimeSpan remainingTime = TimeHelper.RemainingTimeSpan(endTime);
            leftDigit.text = TimeHelper.TimeString(remainingTime.Hours);
            middleDigit.text = TimeHelper.TimeString(remainingTime.Minutes);
            rightDigit.text = TimeHelper.TimeString(remainingTime.Seconds);

            if (WarningThresholdReached(remainingTime)) { TimerWarning(); }
            if (IsTimerExpired(remainingTime)) { yield break; }

            yield return null;
        }
    }

    /// <summary>
    /// When remaining time is zero or negative, this invokes OnTimerExpired and returns true, and
    /// the caller then ends its loop.
    /// </summary>
    bool IsTimerExpired(TimeSpan remainingTime)
    {
        var timerExpired = remainingTime <= TimeSpan.Zero;
        if (!timerExpired) { return false; }

        OnTimerExpired();
        remainingTime = new TimeSpan();
        return true;
    }

    /// <summary>
    /// Example: 12 h 59 min left gives 12 hours, which is not above 12, so this returns true. 1 day
    /// 3 h gives 27 and returns false. After the first warning, warningOn makes it return false
    /// from then on.
    /// </summary>
    bool WarningThresholdReached(TimeSpan remainingTime)
    {
        int remainingNumHours = remainingTime.Days * 24 + remainingTime.Hours;
        if (warningOn || remainingNumHours > warningThresholdInHours) { return false; }

        return true;
    }

    void SetDigitLabelsActive(bool isActive)
    {
        leftLabel.gameObject.SetActive(isActive);
        middleLabel.gameObject.SetActive(isActive);
        rightLabel.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Any unrecognized value logs an error and falls back to the day divider.
    /// </summary>
    string GetLabelDivider(OriginalDurationSpanType originalDurationType)
    {
        if (originalDurationType == OriginalDurationSpanType.MultipleDays)
        {
            return "/";
        }
        else if (originalDurationType == OriginalDurationSpanType.MultipleHours)
        {
            return ":";
        }
        Debug.LogError("timerOriginalDuration of " + originalDurationSpanType + " is not recognized");
        return "/";
    }

    /// <summary>
    /// Called only when less than a day remains, so left=hours, middle=minutes, right=seconds. The
    /// left digit dims when hours are zero, and the middle when hours and minutes are both zero.
    /// The right digit dims only once no time remains. Example: 0 h 5 min 10 s dims only the left
    /// digit.
    /// </summary>
    void DimDigits(TimeSpan remainingTime)
    {
        rightDigit.color = (remainingTime <= TimeSpan.Zero) ? dimmedDigit : timerFont;
        middleDigit.color = (remainingTime.Hours <= 0 && remainingTime.Minutes <= 0) ? dimmedDigit : timerFont;
        leftDigit.color = (remainingTime.Hours <= 0) ? dimmedDigit : timerFont;
    }

    /// <summary>
    /// Sets the latch before recoloring. warningBackgroundSprite and fullBackgroundSprite keep the
    /// normal color.
    /// </summary>
    void TimerWarning()
    {
        warningOn = true;

        SetSpriteColor(topSectionWarning, warningBackground);
        SetSpriteColor(limitedOfferSectionWarning, warningBackground);
        SetSpriteColor(limitedOfferChevron, warningBackground);
        SetSpriteColor(seasonBackgroundSprite, warningBackground);
        SetSpriteColor(seasonHeaderSprite, warningBackground);
        SetSpriteColor(standingsBackgroundSprite, warningBackground);
        SetSpriteColor(standingsHeaderSprite, warningBackground);
    }
}
