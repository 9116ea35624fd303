/*
 * Drives a leaderboard screen with two switchable sections: a ranked list of entry rows and a list
 * of reward tier rows. A caller fills the two statistic tabs from the event, creates the click
 * listener, then calls Init to build entry rows and later runs CreateRewards to build tier rows;
 * TogglePanels flips between the sections. Both builders destroy their previous rows, track the
 * new ones in their own lists and record one row to scroll to, which the centering coroutines move
 * to after a short wait. A per-frame timer shows the time left until the event end that
 * CreateRewards supplies, and hides the switch button once that time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;
using Object = UnityEngine.Object;

public class LeaderboardsPanel : BasePanel
{
    /// <summary>
    /// Event end time read every frame by Timer. It starts at construction time, so until
    /// CreateRewards sets it the countdown reads 00:00:00 and the switch button stays hidden.
    /// </summary>
    private DateTime endDelta = DateTime.UtcNow;
    /// <summary>
    /// The user's own value, taken from the user row in CreateEntries and passed into every reward
    /// row. CreateRewards should therefore run after Init, or it uses 0 or a value from an earlier
    /// build.
    /// </summary>
    private int userHits;

    [Header("Prefab and Sections")]
    public GameObject leaderboardEntryPrefab;
    public GameObject rewardEntryPrefab;
    public GameObject boardSection;
    public GameObject rewardSection;

    /// <summary>
    /// One of the two statistic tabs: its toggle, a light and a dark label that TabLeft and
    /// TabRight swap, and the statistic it stands for, set from the event by
    /// SetLeaderboardStatistics.
    /// </summary>
    [Serializable]
    public class SubBoard
    {
        public UIToggle toggle;
        public UILabel lightLabel;
        public UILabel darkLabel;
        public LeaderboardStatistic statistic;
    }
    [Header("SubBoards")]
    public SubBoard leftBoard;
    public SubBoard rightBoard;

    [Header("Buttons")]
    public UIButton switchButton;

    [Header("Labels")]
    public UILabel remainingTime;
    public UILabel valueColumnHeader;
    public UILabel switchButtonLabel;

    [Header("Scroll Views")]
    public UIScrollView leaderboardScrollView;
    public UIScrollView rewardScrollView;
    public UIGrid leaderboardGrid;
    public UIGrid rewardGrid;
    /// <summary>
    /// One centering component per scroll view; each is enabled only while moving to its target row
    /// and disables itself when the move finishes.
    /// </summary>
    public UICenterOnChild centerChildTop50;
    public UICenterOnChild centerChild;

    [Header("Tweens")]
    public UIPlayTween playTween;

    /// <summary>
    /// Rows owned by this panel; ClearEntries and ClearRewards destroy and empty them before each
    /// rebuild.
    /// </summary>
    private List<GameObject> allEntries = new List<GameObject>();
    private List<GameObject> allRewards = new List<GameObject>();
    private ClickListener clickListener;

    /// <summary>
    /// Rows to scroll to after a build; a null leaderboard target leaves that view at its top.
    /// </summary>
    private GameObject leaderboardCenterObject;
    private GameObject rewardsCenterObject;
    private List<LeaderboardStatisticResult> stats;
    /// <summary>
    /// Set on the first build so the intro tween in ShowData plays once, not on every Init.
    /// </summary>
    private bool initialDataShown;

    public enum PanelState
    {
        Board,
        Reward
    }

    public PanelState CurrentPanelState { get; private set; }

    public override bool DoWeNeedAPanelInitFade { get { return true; } }

    public static LeaderboardsPanel Create()
    {
        LeaderboardsPanel panel = PanelHelper.Create<LeaderboardsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        // Starts in Board state with the boards label, matching what TogglePanels sets when it
        // returns to Board.
        panel.CurrentPanelState = PanelState.Board;
        panel.switchButtonLabel.text = StringTable.GetExpandedString("leaderboard.buttonLabel.boards");

        return panel;
    }

    /// <summary>
    /// Must run before Init, because CreateEntry attaches each row's team info to this listener and
    /// throws on a null one. ClearEntries later reuses this same instance.
    /// </summary>
    public ClickListener CreateClicklistener()
    {
        clickListener = new ClickListener();
        clickListener.Attach(switchButton);

        return clickListener;
    }

    /// <summary>
    /// Counts built leaderboard rows, including a user row appended when the user is not among the
    /// entries.
    /// </summary>
    public int EntryCount
    {
        get { return allEntries.Count; }
    }

    /// <summary>
    /// Reads stats at indexes 0 and 1, so the event needs at least two statistics. Call it before
    /// Init, because UpdateView copies a tab's light label into the column header.
    /// </summary>
    public void SetLeaderboardStatistics(LeaderboardEventResult lbEvent)
    {
        InitLeftToggle(lbEvent.stats[0]);
        InitRightToggle(lbEvent.stats[1]);
    }

    /// <summary>
    /// The header changes at once; the row builder coroutine has no wait, so its rows exist by the
    /// time StartCoroutine returns.
    /// </summary>
    public void Init(LeaderboardDataResult lbData, LeaderboardEntriesResult leaderboards, LeaderboardEntryResult userResult, TimeWindow window, LeaderboardStatistic statistic)
    {
        UpdateView(statistic);

        StartCoroutine(CreateEntries(lbData, leaderboards, userResult, window, statistic));
    }

    private void InitLeftToggle(LeaderboardStatisticResult stat)
    {
        leftBoard.statistic = stat.id;
        // Both labels of the tab get the same text; only their visibility differs.
        string displayText = leftBoard.darkLabel.text = leftBoard.lightLabel.text = stat.label;
    }

    private void InitRightToggle(LeaderboardStatisticResult stat)
    {
        rightBoard.statistic = stat.id;
        string displayText = rightBoard.darkLabel.text = rightBoard.lightLabel.text = stat.label;
    }

    private IEnumerator CreateEntries(LeaderboardDataResult lbDataResult, LeaderboardEntriesResult leaderboards, LeaderboardEntryResult userResult, TimeWindow window, LeaderboardStatistic statistic)
    {
        ClearEntries();

        leaderboardCenterObject = null;

        if (leaderboards != null)
        {
            bool userResultFound = false;

            // The user row is matched by reference, so userResult must be the very object held in
            // leaderboards.entries to be marked in place; an equal but separate object causes a
            // second user row to be appended.
            foreach (var entryResult in leaderboards.entries)
            {
                GameObject entryGameObject = CreateEntry(entryResult, lbDataResult, statistic, object.ReferenceEquals(entryResult, userResult));

                if (object.ReferenceEquals(entryResult, userResult))
                {
                    userResultFound = true;

                    // Rows at position 4 or better need no centering. Example: position 12 makes
                    // that row the scroll target, while position 3 leaves the target null and the
                    // list at its top.
                    if (entryResult.position > 4)
                    {
                        leaderboardCenterObject = entryGameObject;
                    }
                }
            }

            // The user is outside the list, so an extra user row is added after the others and
            // becomes the scroll target.
            if (!userResultFound)
            {
                leaderboardCenterObject = CreateEntry(userResult, lbDataResult, statistic, true);
            }
        }

        ShowData();

        StartCoroutine(OneTick(leaderboardGrid));

        StartCoroutine(CenterLeaderboardScrollView());

        // Without a user result, userHits keeps its previous value.
        if (userResult != null)
        {
            userHits = userResult.value;
        }

        // The countdown loop reads endDelta every frame, so it picks up the end time whenever
        // CreateRewards sets it.
        StartCoroutine(Timer());

        yield break;
    }

    /// <summary>
    /// Highlights the right tab by showing its light label and the left tab's dark label; TabLeft
    /// is the mirror. Neither changes the statistic or the column header.
    /// </summary>
    public void TabRight()
    {
        rightBoard.lightLabel.gameObject.SetActive(true);
        rightBoard.darkLabel.gameObject.SetActive(false);

        leftBoard.darkLabel.gameObject.SetActive(true);
        leftBoard.lightLabel.gameObject.SetActive(false);
    }

    public void TabLeft()
    {
        leftBoard.lightLabel.gameObject.SetActive(true);
        leftBoard.darkLabel.gameObject.SetActive(false);

        rightBoard.darkLabel.gameObject.SetActive(true);
        rightBoard.lightLabel.gameObject.SetActive(false);
    }

    private GameObject CreateEntry(LeaderboardEntryResult entryResult, LeaderboardDataResult lbDataResult, LeaderboardStatistic statistic, bool isUser)
    {
        GameObject go = NGUITools.AddChild(leaderboardGrid.gameObject, leaderboardEntryPrefab);
        // The user row gets a fixed name instead of its position.
        go.name = isUser ? "localPlayer" : entryResult.position.ToString();

        LeaderboardEntry entry = go.GetComponent<LeaderboardEntry>();
        entry.Init(entryResult, lbDataResult, statistic, isUser);

        allEntries.Add(go);

        // Registers the row's team info object with the shared listener; ClearEntries drops these
        // registrations on the next rebuild.
        clickListener.Attach(entry.teamInfoObject);

        return go;
    }

    /// <summary>
    /// Builds one row per reward tier for the chosen statistic and marks the tier that holds the
    /// user's position. The tier list is looked up by the statistic's enum name, and the event end
    /// time for the countdown is taken here.
    /// </summary>
    public IEnumerator CreateRewards(LeaderboardDataResult lbDataResult, LeaderboardEntryResult userResult, LeaderboardStatistic statistic)
    {
        ClearRewards();

        if (lbDataResult != null && lbDataResult.currentEvent != null)
        {
            LeaderboardEventResult evResult = lbDataResult.currentEvent;

            endDelta = evResult.EndsOn;
            var leaderboardStatsRewards = evResult.rewardDefs[statistic.ToString()];

            if (leaderboardStatsRewards != null)
            {
                LeaderboardRewardEntry lastEntry = null;
                LeaderboardEventRewardDefResult lastDerFullDef = null;
                rewardsCenterObject = null;
                // -1 stands for no user and is passed to every tier row.
                var currentPosition = userResult != null ? userResult.position : -1;
                var posInLb = 0;

                foreach (var entryResult in leaderboardStatsRewards)
                {
                    GameObject go = NGUITools.AddChild(rewardGrid.gameObject, rewardEntryPrefab);
                    go.name = posInLb.ToString();

                    LeaderboardRewardEntry entry = go.GetComponent<LeaderboardRewardEntry>();

                    bool isCurrent = false;

                    // Tier bounds are inclusive. Example: tiers 1–1, 2–10 and 11–25 with the user
                    // at 12 make the third tier current, and the second tier, visited just before
                    // it, gets its minUpperBoundScore as the next goal and is renamed nextTier. A
                    // user in the first tier has no previous tier, so no next goal is set.
                    if (userResult != null && userResult.position >= entryResult.lowerBound && userResult.position <= entryResult.upperBound)
                    {
                        isCurrent = true;
                        go.name = "localUser";
                        rewardsCenterObject = go;

                        if (lastEntry != null)
                        {
                            lastEntry.SetNextPositionGoalInfo(lastDerFullDef.minUpperBoundScore);
                            lastEntry.gameObject.name = "nextTier";
                        }
                    }

                    entry.Init(entryResult, isCurrent, userHits, currentPosition, statistic, false);
                    posInLb++;
                    allRewards.Add(go);

                    lastEntry = entry;
                    lastDerFullDef = entryResult;
                }

                // No tier held the user, or there is no user: a tier-less user row is appended at
                // the end, the last tier becomes the next goal and the user row becomes the scroll
                // target.
                if (rewardsCenterObject == null)
                {
                    var go = NGUITools.AddChild(rewardGrid.gameObject, rewardEntryPrefab);
                    go.name = "localUser";

                    var entry = go.GetComponent<LeaderboardRewardEntry>();
                    entry.Init(null, true, userHits, currentPosition, statistic, false);
                    allRewards.Add(go);

                    if (lastEntry != null)
                    {
                        lastEntry.SetNextPositionGoalInfo(lastDerFullDef.minUpperBoundScore);
                        lastEntry.gameObject.name = "nextTier";
                    }

                    rewardsCenterObject = go;
                }

                StartCoroutine(OneTick(rewardGrid));

                StartCoroutine(CenterRewardsScrollView());
            }
        }

        yield break;
    }

    /// <summary>
    /// Flips between the two sections, sets the button label for the new state and recenters
    /// whichever view is now shown, restarting the 0.75 second wait on each toggle.
    /// </summary>
    public void TogglePanels()
    {
        CurrentPanelState = CurrentPanelState == PanelState.Board ? PanelState.Reward : PanelState.Board;

        bool switchToLeaderboard = CurrentPanelState == PanelState.Board;

        rewardSection.SetActive(!switchToLeaderboard);
        boardSection.SetActive(switchToLeaderboard);

        switchButtonLabel.text = switchToLeaderboard ? StringTable.GetExpandedString("leaderboard.buttonLabel.boards") : StringTable.GetExpandedString("leaderboard.buttonLabel.rewards");

        if (switchToLeaderboard)
        {
            StartCoroutine(CenterLeaderboardScrollView());
        }
        else
        {
            StartCoroutine(CenterRewardsScrollView());
        }
    }

    private IEnumerator CenterLeaderboardScrollView()
    {
        // The move waits 0.75 seconds; a null target leaves the view where it is.
        StartCoroutine(OneTick(leaderboardScrollView, Vector2.zero, false));

        yield return new WaitForSeconds(0.75f);

        if (leaderboardCenterObject != null)
        {
            centerChildTop50.enabled = true;
            // Assigning replaces any earlier handler, and the component turns itself off when the
            // move ends, so it is active only for this one move.
            centerChildTop50.onFinished = delegate { centerChildTop50.enabled = false; };
            centerChildTop50.CenterOn(leaderboardCenterObject.transform);
        }
    }

    private IEnumerator CenterRewardsScrollView()
    {
        StartCoroutine(OneTick(rewardScrollView, Vector2.zero, false));

        yield return new WaitForSeconds(0.75f);

        if (rewardsCenterObject != null)
        {
            centerChild.enabled = true;
            centerChild.onFinished = delegate { centerChild.enabled = false; };
            centerChild.CenterOn(rewardsCenterObject.transform);
        }
    }

    private void ClearRewards()
    {
        foreach (var entry in allRewards)
        {
            Object.Destroy(entry);
        }

        allRewards.Clear();
    }

    private void ClearEntries()
    {
        foreach (var entry in allEntries)
        {
            Object.Destroy(entry);
        }

        allEntries.Clear();

        // DetachAll also removes the switch button, so it is attached again; the team info objects
        // of the destroyed rows stay detached.
        if (clickListener != null)
        {
            clickListener.DetachAll();
            clickListener.Attach(switchButton);
        }
    }

    /// <summary>
    /// Any statistic other than the right tab's falls back to the left column, including one that
    /// matches neither tab.
    /// </summary>
    private void UpdateView(LeaderboardStatistic stat)
    {
        bool isRightStat = stat == rightBoard.statistic;

        if (isRightStat)
        {
            ShowRightToggleColumn();
        }
        else
        {
            ShowLeftToggleColumn();
        }
    }

    private void ShowRightToggleColumn()
    {
        valueColumnHeader.text = rightBoard.lightLabel.text;
    }

    private void ShowLeftToggleColumn()
    {
        valueColumnHeader.text = leftBoard.lightLabel.text;
    }

    private IEnumerator Timer()
    {
        while (true)
        {
            // Compared against UtcNow, so endDelta is treated as UTC.
            bool expired = DateTime.UtcNow > endDelta;

            remainingTime.text = expired ? "00:00:00" : TimeHelper.RemainingDeltaTime(endDelta);
            switchButton.gameObject.SetActive(!expired);
            // Runs once per frame with no exit of its own; it ends only when the coroutine is
            // stopped along with the component.
            yield return null;
        }
    }

    private void ShowData()
    {
        if (!initialDataShown)
        {
            initialDataShown = true;
            playTween.Play(true);
        }
    }
}
