/*
 * Builds a scrolling column of league-division entries and animates a move from one division to
 * another. Init first creates one entry per division, highest enum value first, and marks each one
 * Locked, Incomplete, Current or Complete relative to the starting division. It then centers the
 * view on the starting entry after a short delay. When the two divisions differ,
 * AnimateDivisionChange recenters on the new entry, slides a coloured progress bar between the two
 * entries and swaps their states. centerObject and allowCenteredOnCallback are shared between the
 * centering code and that animation, so the final centering of a promotion can fire
 * OnCheckpointReached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaguesProgressPanel : BasePanel
{
    [Header("Prefabs")]
    public GameObject leaguesProgressEntryPrefab;

    [Header("Layout")]
    public UIGrid divisionEntriesGrid;
    public UIScrollView entriesScrollView;
    public UICenterOnChild centerChild;

    [Header("Progress Bar")]
    public GameObject progressBarObject;
    public TweenPosition progressBarTween;

    [Header("Animation Timing")]
    public float initialCenterDelay = 0.5f;
    public float divisionChangeCenterDelay = 1.5f;
    public float progressBarDelay = 0.75f;
    public float switchDivisionStatesDelay = 0.75f;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// Bar colour tween groups: green is played on a promotion and red on a demotion.
    /// </summary>
    public int animatedBarGreenColorTweenGroup = 55;
    public int animatedBarRedColorTweenGroup = 65;

    GameObject centerObject;
    List<LeaguesProgressEntry> allEntries;

    LeaguesProgressEntry currentEntry;
    LeaguesProgressEntry nextEntry;

    /// <summary>
    /// Only a promotion sets this, and every finished centering clears it, so the initial centering
    /// and demotions never raise OnCheckpointReached.
    /// </summary>
    bool allowCenteredOnCallback = false;

    public Action OnCheckpointReached = delegate(){};

    /// <summary>
    /// Counter embedded in each entry's object name. Starting at 10 keeps it two digits, so for up
    /// to 90 entries the string order of the names matches creation order, e.g. "000_10…" sorts
    /// before "000_11…".
    /// </summary>
    int entryIndex = 10;

    public static LeaguesProgressPanel Create()
    {
        return PanelHelper.Create<LeaguesProgressPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init(LeagueDivision previousDivision, LeagueDivision newDivision)
    {
        InitEntriesGrid(previousDivision);

        if(previousDivision != newDivision)
        {
            StartCoroutine(AnimateDivisionChange(previousDivision, newDivision));
        }
    }

    void InitEntriesGrid(LeagueDivision initialDivision)
    {
        // Becomes true once the starting division is reached. The list runs from highest to
        // lowest, so every division after that point is lower and is shown as Complete.
        bool afterInitialDivision = false;

        Array leagueDivisions = Enum.GetValues(typeof(LeagueDivision));
        // Enum.GetValues returns values in ascending order of their underlying numbers, so
        // reversing the array puts the highest division first.
        Array.Reverse(leagueDivisions);

        allEntries = new List<LeaguesProgressEntry>();

        foreach(LeagueDivision division in leagueDivisions)
        {
            if(division == LeagueDivision.None)
            {
                continue;
            }

            LeaguesProgressEntry entry = null;

            if(division == initialDivision)
            {
                entry = CreateProgressEntry(division, LeaguesProgressEntry.LeagueProgressState.Current);
                afterInitialDivision = true;
            }
            else if(afterInitialDivision)
            {
                entry = CreateProgressEntry(division, LeaguesProgressEntry.LeagueProgressState.Complete);
            }
            else if(division > ApplicationSession.Instance.settings.maxLeagueDivision)
            {
                // A division above the starting one is Locked when it exceeds the session's
                // maxLeagueDivision, and Incomplete otherwise.
                entry = CreateProgressEntry(division, LeaguesProgressEntry.LeagueProgressState.Locked);
            }
            else
            {
                entry = CreateProgressEntry(division, LeaguesProgressEntry.LeagueProgressState.Incomplete);
            }

            allEntries.Add(entry);
        }

        // If initialDivision has no entry (for example None, which the loop skips), Find returns
        // null and reading gameObject throws.
        centerObject = allEntries.Find((LeaguesProgressEntry e) => e.LeagueDivision == initialDivision).gameObject;

        StartCoroutine(ResetAndCenterScrollView());
    }

    LeaguesProgressEntry CreateProgressEntry(LeagueDivision division, LeaguesProgressEntry.LeagueProgressState progressState)
    {
        Baseball.DAO.Results.SystemSettingsResult settings = ApplicationSession.Instance.settings;

        Baseball.DAO.League.LeagueGroupReward rewards = null;

        // The rewards table is keyed by the division's enum name, and only its first row goes to
        // the entry. Divisions without a table pass null.
        if(settings.leaguePositionRewardsTables.ContainsKey(division.ToString()))
        {
            rewards = settings.leaguePositionRewardsTables[division.ToString()][0];
        }

        // Create object
        GameObject entryObject = NGUITools.AddChild(divisionEntriesGrid.gameObject, leaguesProgressEntryPrefab);
        entryObject.name = string.Format("000_{0}{1}", entryIndex, division);

        entryIndex++;

        // Init entry
        LeaguesProgressEntry entry = entryObject.GetComponent<LeaguesProgressEntry>();
        entry.Init(division, progressState, rewards);

        return entry;
    }

    IEnumerator ResetAndCenterScrollView()
    {
        // Reset the scroll view for all iterations
        StartCoroutine(OneTick(entriesScrollView, Vector2.zero, false));

        yield return new WaitForSeconds(initialCenterDelay);

        // Center on current
        CenterScrollView();
    }

    void CenterScrollView()
    {
        // Does nothing until centerObject is set. onFinished is reassigned on each call, so
        // CenteredOnObject handles every completed centering.
        if(centerObject != null)
        {
            centerChild.enabled = true;
            centerChild.onFinished = CenteredOnObject;
            centerChild.CenterOn(centerObject.transform);
        }
    }

    void CenteredOnObject()
    {
        centerChild.enabled = false;

        LeaguesProgressEntry entry = centerChild.centeredObject.GetComponent<LeaguesProgressEntry>();

        if(entry != null && entry.IsCheckpoint && allowCenteredOnCallback)
        {
            OnCheckpointReached();
        }

        allowCenteredOnCallback = false;
    }

    /// <summary>
    /// With the default delays: after 1.5 s the view recenters on the new entry, 0.75 s later the
    /// bar tween starts, one frame after that a demotion hides the old bar, and 0.75 s later both
    /// entries change state, about 3 s after the call. A promotion means newDivision has a higher
    /// enum value than currentDivision. Both divisions need entries in allEntries.
    /// </summary>
    public IEnumerator AnimateDivisionChange(LeagueDivision currentDivision, LeagueDivision newDivision)
    {
        yield return new WaitForSeconds(divisionChangeCenterDelay);

        // Cet entries initially
        currentEntry = allEntries.Find((LeaguesProgressEntry e) => e.LeagueDivision == currentDivision);
        nextEntry = allEntries.Find((LeaguesProgressEntry e) => e.LeagueDivision == newDivision);

        bool promotion = newDivision > currentDivision;

        // If we're promoting, then allow the callback to trigger the checkpoint popup
        if(promotion)
        {
            allowCenteredOnCallback = true;
        }

        // Center the panel on the news state
        centerObject = nextEntry.gameObject;
        CenterScrollView();

        yield return new WaitForSeconds(progressBarDelay);

        // Adjust the start and end points on the tween
        progressBarTween.worldSpace = true;
        // Locator positions are read in world space, which matches the worldSpace flag set just
        // above.
        progressBarTween.from = currentEntry.progressBarLocator.transform.position;
        progressBarTween.to = nextEntry.progressBarLocator.transform.position;

        progressBarObject.SetActive(true);
        // Both entries' current-position dots stay hidden while the bar travels between them.
        currentEntry.currentProgressDot.SetActive(false);
        nextEntry.currentProgressDot.SetActive(false);

        // Choose the correct tween color group
        Int32 tweenGroupToPlay = promotion ? animatedBarGreenColorTweenGroup : animatedBarRedColorTweenGroup;
        PlayTweenHelper.PlayTweenGroup(playTween, tweenGroupToPlay, AnimationOrTween.Direction.Forward);

        // Play the standard progress tween (out of the first entry & into the second)
        progressBarTween.PlayForward();

        yield return null;

        // Hide the progress bar if we're demoting
        if(promotion == false)
        {
            currentEntry.progressBar.SetActive(false);
        }

        yield return new WaitForSeconds(switchDivisionStatesDelay);

        // Update states
        if(promotion)
        {
            currentEntry.PopulateComplete();
        }
        else
        {
            currentEntry.PopulateIncomplete();
        }

        nextEntry.PopulateCurrent();

        // Reset the floor highlight if it's still active
        if(LeaguesProgressEntry.currentFloorEntry != null)
        {
            // currentFloorEntry is static and shared by all entries, so a highlight left by any
            // entry is released here.
            LeaguesProgressEntry.currentFloorEntry.ReleaseDivisionFloor();
        }

        // Animate state transitions
        currentEntry.AnimateFromCurrent(promotion);
        // The old entry's animation is started without waiting. This coroutine ends only when the
        // new entry's AnimateToCurrent completes.
        yield return StartCoroutine(nextEntry.AnimateToCurrent(promotion, newDivision));
    }
}
