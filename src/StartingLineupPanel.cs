/*
 * Shows the batting lineup before a game: one draggable entry per player in the roster's batting
 * lineup, plus a boost entry, a selected-batter counter with the next slot unlock, a win streak
 * timer and team chemistry. Init fills lineupPlayers and rebuilds the entries. Unless in the
 * first-time flow, it then restores the chosen active batters from PlayerPrefs after a short
 * delay. ToggleBatter keeps gameData.activeBatters, the entry highlights and the saved index
 * string in step, dropping the earliest pick when every slot is taken. CheckLineup later reads the
 * on-screen vertical order of the entries back into a lineup. All animations go through the one
 * playTween, whose tween group is switched before each Play.
 */
using Baseball.DAO.Results;
using Baseball.DAO.League;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class StartingLineupPanel : BasePanel
{
    /// <summary>
    /// Pairs an entry with its local position so CreateLineupList can sort entries by where they
    /// sit in the grid rather than by their child order.
    /// </summary>
    public struct LineupEntry
    {
        public Vector3 position;
        public StartingLineupPlayerEntry entry;
    }

    [Header("Batters Selected")]
    public GameObject battersSelectedParent;
    public UILabel selectedBattersLabel;
    public UILabel totalBattersLabel;
    public GameObject unlockParent;
    public UILabel unlockLevelLabel;
    public UILabel unlockNumLabel;

    [Header("Streak Timer")]
    public GameObject streakTimer;
    public UILabel streakTimerLabel;
    public UILabel streakCountLabel;
    public UIButton streakTimerButton;

    [Header("Misc")]
    public GameObject boostEntryPrefab;
    public GameObject playerEntryPrefab;
    public GameObject rosterUpdateParent;
    public GameObject boostEntryLocator;
    public GameObject fteFadedSection;
    public GameObject fteTipSection;
    public GameObject mlbPlayerTooltip;
    public UIPlaySound playBallSound;

    [Header("Tweens")]
    public UIPlayTween playTween;

    [Header("Input")]
    public UIButton playBallButton;
    public UIButton autoSortButton;
    public UIButton defenseButton;
    public UIButton toggleInfoButton;
    public UILabel rosterUpdateLabel;

    [Header("TeamChemistry")]
    public TeamChemistry teamChemistry;

    [Header("ScrollView")]
    public UIPanel rosterScroll;
    public UIScrollView rosterScrollView;
    public UIGrid entryGrid;
    public Color tokenLabelOverrideColor;

    /// <summary>
    /// Invoked after the panel's own buttons are disabled or re-enabled around an entry drag; the
    /// empty default lambdas let them be called directly even when nothing else is attached.
    /// </summary>
    public Action OnDragStart = () => { };
    public Action OnDragEnd = () => { };
    /// <summary>
    /// Seconds the expanded streak timer stays fully shown before DelayAndShrinkSteakTimer shrinks
    /// it.
    /// </summary>
    public float fullTimerExposeTime = 2f;
    /// <summary>
    /// Tween group numbers handed to playTween; each Play runs the tweens belonging to whichever
    /// group was set just before it.
    /// </summary>
    public int showFteTweenGroup = 51;
    public int hideFteTweenGroup = 52;
    public int playFteTweenGroup = 53;
    public int showStreakTimerTweenGroup = 81;
    public int hideStreakTimerTweenGroup = 82;
    public int expandStreakTimerTweenGroup = 83;
    public int shrinkStreakTimerTweenGroup = 84;
    public int showPlayButtonTweenGroup = 101;
    public int closeTweenGroup = 2;
    /// <summary>
    /// Players in roster batting-lineup order. CreateEntries builds allPlayerEntries in this same
    /// order, so the same index names the same player in both lists, and the saved batter indices
    /// rely on that.
    /// </summary>
    public List<PlayerResult> lineupPlayers = new List<PlayerResult>();
    public List<GameObject> allPlayerEntries = new List<GameObject>();

    [HideInInspector]
    public BoostEntry boostEntry;
    /// <summary>
    /// Flipped on each ToggleBatterInfo call and pushed to every entry, so all entries show the
    /// same info state.
    /// </summary>
    private bool infoToggleState;
    public bool isFTE;
    public bool hasChanged;
    private GameData gameData;

    /// <summary>
    /// Comparison for List.Sort that orders by descending y, so the entry highest on screen comes
    /// first; y values -80, 0, -40 sort as 0, -40, -80.
    /// </summary>
    private int SortVertical(LineupEntry a, LineupEntry b)
    {
        return b.position.y.CompareTo(a.position.y);
    }

    public static StartingLineupPanel Create()
    {
        StartingLineupPanel panel = PanelHelper.Create<StartingLineupPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    /// <summary>
    /// Boost buttons are attached only once Init has created the boost entry; each player entry
    /// contributes its own listener.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(playBallButton);
        listener.Attach(autoSortButton);
        listener.Attach(defenseButton);
        listener.Attach(toggleInfoButton);
        if (this.boostEntry != null)
        {
            listener.Attach(boostEntry.currencyButton.button);
            listener.Attach(boostEntry.tokenButton.button);
        }
        foreach (var entry in allPlayerEntries)
        {
            StartingLineupPlayerEntry lineupEntry = entry.GetComponent<StartingLineupPlayerEntry>();
            listener.Append(lineupEntry.CreateClickListener());
        }
        return listener;
    }

    /// <summary>
    /// Targets only the entry at index 2, which is also the index SetActiveBatters saves as the
    /// default pick; it needs at least three entries, so Init must have built them first.
    /// </summary>
    public ClickListener CreateFTEClickListener()
    {
        ClickListener listener = new ClickListener();
        StartingLineupPlayerEntry primeDave = allPlayerEntries[2].GetComponent<StartingLineupPlayerEntry>();
        listener.Attach(primeDave.batterButton);
        return listener;
    }

    /// <summary>
    /// Order matters here. CreateEntries resets gameData.activeBatters before InitSelectedBatters
    /// reads its count, so the selected label starts at zero and ToggleBatter updates it once the
    /// delayed restore runs. In the first-time flow no saved batters are restored.
    /// </summary>
    public void Init(GameData gameData, bool isFte)
    {
        this.gameData = gameData;
        lineupPlayers.Clear();
        foreach (long playerId in ApplicationSession.Instance.activeUser.roster.battingLineup)
        {
            PlayerResult baseballTeamPlayer = RosterLogic.GetPlayerById(playerId);
            lineupPlayers.Add(baseballTeamPlayer);
        }
        CreateEntries(!isFte);
        rosterUpdateParent.SetActive(false);
        ApplicationSession session = ApplicationSession.Instance;
        // The boost entry is created once and kept across later Init calls; RefreshBoost still
        // runs every time.
        if (boostEntry == null)
        {
            GameObject boostEntryObject = NGUITools.AddChild(boostEntryLocator, boostEntryPrefab);
            boostEntry = boostEntryObject.GetComponent<BoostEntry>();
            boostEntry.SetMatchup(StringTable.GetExpandedString("boost.matchup.batting"));
            boostEntry.SetTeamLogos(gameData.opponent.logoSku, session.activeUser.team.logoSku);
        }
        RefreshBoost();
        InitSelectedBatters();
        InitStreak();
        teamChemistry.Init(lineupPlayers);
        if (isFte)
        {
            InitFTE();
        }
    }

    /// <summary>
    /// Takes any object under an entry. An object with no StartingLineupPlayerEntry above it
    /// changes no selection, but it still rewrites the saved indices and the label.
    /// </summary>
    public void ToggleBatter(GameObject obj)
    {
        int maxBatters = UserLogic.GetNumberOfActiveBatters();
        StartingLineupPlayerEntry entry = obj.GetComponentInParent<StartingLineupPlayerEntry>();
        if (entry != null)
        {
            // Only a new pick can overflow; deselecting an already active batter never evicts
            // anyone.
            if (gameData.activeBatters.Count >= maxBatters && !entry.isBatter)
            {
                // Find the oldest (FIFO first) active batter and remove them to free up a slot.
                long id = gameData.activeBatters[0];
                gameData.activeBatters.RemoveAt(0);
                // The evicted id is already gone from activeBatters, so only its entry's highlight
                // is turned off here.
                foreach (var currentEntry in allPlayerEntries)
                {
                    StartingLineupPlayerEntry lineupEntry = currentEntry.GetComponentInParent<StartingLineupPlayerEntry>();
                    if (lineupEntry.Player.id == id)
                    {
                        lineupEntry.ToggleBatter();
                        break;
                    }
                }
            }
            // After this toggle, entry.isBatter holds the new state, and that state decides
            // whether the id is added or removed.
            entry.ToggleBatter();
            if (entry.isBatter)
            {
                gameData.activeBatters.Add(entry.Player.id);
            }
            else
            {
                gameData.activeBatters.RemoveAll(id => id == entry.Player.id);
            }
        }
        // Rebuilds the saved form: each active id, in selection order, becomes its index in
        // allPlayerEntries. For example, with three slots and the entries at 4 and 0 picked in
        // that order, the list becomes 4, 0, -1.
        bool hasMlbPlayer = false;
        List<int> selectedIndices = new List<int>();
        foreach (long id in gameData.activeBatters)
        {
            for (int i = 0; i < allPlayerEntries.Count; i++)
            {
                StartingLineupPlayerEntry currentEntry = allPlayerEntries[i].GetComponentInParent<StartingLineupPlayerEntry>();
                if (entry != null && currentEntry.Player.id == id)
                {
                    if (!hasMlbPlayer && currentEntry.Player.playerType == PlayerType.MLB)
                    {
                        hasMlbPlayer = true;
                    }
                    selectedIndices.Add(i);
                }
            }
        }
        if (isFTE)
        {
            mlbPlayerTooltip.SetActive(hasMlbPlayer);
        }
        // Pads empty slots with -1 so the saved string holds one value per slot; SetActiveBatters
        // skips -1 on restore.
        for (int i = selectedIndices.Count; i < maxBatters; i++)
        {
            selectedIndices.Add(-1);
        }
        EncodeAndSaveActiveBatterIndices(selectedIndices);
        selectedBattersLabel.text = gameData.activeBatters.Count.ToString();
    }

    public void ToggleBatterInfo()
    {
        infoToggleState = !infoToggleState;
        foreach (var currentEntry in allPlayerEntries)
        {
            StartingLineupPlayerEntry lineupEntry = currentEntry.GetComponentInParent<StartingLineupPlayerEntry>();
            lineupEntry.ToggleInfo(infoToggleState);
        }
    }

    /// <summary>
    /// Compares the on-screen order with lineupLogic.battingLineup position by position. At the
    /// first mismatch the whole list is replaced and hasChanged is set; if no position differs,
    /// hasChanged is cleared.
    /// </summary>
    public void CheckLineup(LineupLogic lineupLogic)
    {
        List<long> lineupList = CreateLineupList();
        for (int i = 0; i < lineupList.Count; ++i)
        {
            if (lineupLogic.battingLineup[i] != lineupList[i])
            {
                this.hasChanged = true;
                lineupLogic.battingLineup = lineupList;
                lineupLogic.battingLineup.TrimExcess();
                return;
            }
        }
        this.hasChanged = false;
    }

    /// <summary>
    /// Returns early until Init has created the boost entry.
    /// </summary>
    public void RefreshBoost()
    {
        if (boostEntry == null)
        {
            return;
        }
        bool showBoost = UserLogic.ShowBattingBoost;
        this.boostEntry.boostSection.SetActive(showBoost);
        this.boostEntry.InitBoostButton(tokenLabelOverrideColor, isBatting: true);
        this.boostEntry.Refresh(this.gameData.battingBias, UserLogic.IsTeamBattingBoosted, showBoost);
        if (ApplicationSession.Instance.activeUser.team.isBattingBoosted)
        {
            boostEntry.ActivateBoost();
        }
    }

    /// <summary>
    /// Reads the lineup order from the entries' local positions rather than their child order, so
    /// the result follows wherever dragging has left each entry.
    /// </summary>
    private List<long> CreateLineupList()
    {
        List<LineupEntry> lineupEntries = new List<LineupEntry>();
        List<long> lineupList = new List<long>();
        foreach (Transform childTransform in entryGrid.transform)
        {
            StartingLineupPlayerEntry lineupEntry = childTransform.gameObject.GetComponent<StartingLineupPlayerEntry>();
            LineupEntry convertedTransform = new LineupEntry();
            convertedTransform.position = childTransform.localPosition;
            convertedTransform.entry = lineupEntry;
            lineupEntries.Add(convertedTransform);
        }
        lineupEntries.Sort(SortVertical);
        foreach (LineupEntry entry in lineupEntries)
        {
            lineupList.Add(entry.entry.Player.id);
        }
        return lineupList;
    }

    private void CreateEntries(bool setActiveBatters = true)
    {
        // Entries start at index 10, so names read 0010, 0011 and so on and stay in creation order
        // when compared as text. Positions step down one unit from y = -10, which keeps the first
        // player on top for SortVertical.
        int index = 10;
        // Existing entries are destroyed first, so repeated Init calls rebuild the list rather
        // than add to it.
        foreach (GameObject obj in allPlayerEntries)
        {
            Destroy(obj.gameObject);
        }
        allPlayerEntries.Clear();
        foreach (PlayerResult player in lineupPlayers)
        {
            GameObject rosterEntryObject = NGUITools.AddChild(entryGrid.gameObject, playerEntryPrefab);
            rosterEntryObject.transform.localPosition = new Vector3(0f, index * -1, 0f);
            StartingLineupPlayerEntry lineupEntry = rosterEntryObject.GetComponent<StartingLineupPlayerEntry>();
            lineupEntry.Init(player);
            lineupEntry.OnStartDrag += OnEntryDragStart;
            lineupEntry.OnEndDrag += OnEntryDragEnd;
            rosterEntryObject.name = index.ToString("D4");
            allPlayerEntries.Add(rosterEntryObject);
            index++;
        }
        StartCoroutine(OneTick(entryGrid));
        // Active batters always restart empty here; selections come back only through
        // SetActiveBatters and ToggleBatter.
        gameData.activeBatters = new List<long>();
        if (setActiveBatters)
        {
            StartCoroutine(SetActiveBatters());
        }
    }

    /// <summary>
    /// Waits a quarter second, then replays the saved picks through ToggleBatter, which rewrites
    /// the saved string as it goes. With no saved key, index 2 is stored as the single pick. Slots
    /// beyond the saved list are filled with the lowest indices not yet listed, so a saved 2 with
    /// three slots toggles entries 2, 0 and 1. A saved -1 leaves its slot empty.
    /// </summary>
    private IEnumerator SetActiveBatters()
    {
        yield return new WaitForSeconds(0.25f);

        if (!PlayerPrefs.HasKey("user.batterIndex"))
        {
            this.EncodeAndSaveActiveBatterIndices(new List<int> { 2 });
        }

        List<int> activeBatterIndices = GetActiveBatterIndices();
        int batterSlots = UserLogic.GetNumberOfActiveBatters();
        for (int i = 0; i < batterSlots; i++)
        {
            if (i < activeBatterIndices.Count)
            {
                if (activeBatterIndices[i] != -1)
                {
                    ToggleBatter(allPlayerEntries[activeBatterIndices[i]]);
                }
            }
            else
            {
                for (int index = 0; index < allPlayerEntries.Count; index++)
                {
                    if (!activeBatterIndices.Contains(index))
                    {
                        ToggleBatter(allPlayerEntries[index]);
                        activeBatterIndices.Add(index);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the indices as one comma-separated string under user.batterIndex, for example 4,0,-1;
    /// an empty list stores an empty string.
    /// </summary>
    private void EncodeAndSaveActiveBatterIndices(List<int> indices)
    {
        StringBuilder builder = new StringBuilder();
        foreach (int index in indices)
        {
            if (builder.Length > 0)
                builder.Append(",");
            builder.Append(index);
        }
        PlayerPrefs.SetString("user.batterIndex", builder.ToString());
    }

    /// <summary>
    /// An empty or missing value gives an empty list, and SetActiveBatters then fills every slot
    /// with the lowest free indices. Otherwise each comma-separated part is read with int.Parse.
    /// </summary>
    private List<int> GetActiveBatterIndices()
    {
        string batterIndidicesString = PlayerPrefs.GetString("user.batterIndex");
        if (string.IsNullOrEmpty(batterIndidicesString))
        {
            return new List<int>();
        }
        return batterIndidicesString.Split(',').Select(i => int.Parse(i)).ToList();
    }

    public void ShowPlayButton()
    {
        playTween.tweenGroup = showPlayButtonTweenGroup;
        playTween.Play(true);
    }

    private void InitFTE()
    {
        toggleInfoButton.gameObject.SetActive(false);
        autoSortButton.gameObject.SetActive(false);
        boostEntryLocator.SetActive(false);
        fteTipSection.SetActive(false);
        fteFadedSection.SetActive(true);
        battersSelectedParent.SetActive(false);
    }

    /// <summary>
    /// Shows the next locked slot, reading activeBatterUnlockLevels so that index n-1 holds the
    /// level for slot number n. For example, with two slots and levels 1, 5, 10, slot 3 is shown as
    /// unlocking at level 10. When no further level exists, the unlock section is hidden.
    /// </summary>
    private void InitSelectedBatters()
    {
        int maxBatters = UserLogic.GetNumberOfActiveBatters();
        totalBattersLabel.text = maxBatters.ToString();
        selectedBattersLabel.text = gameData.activeBatters.Count.ToString();
        List<int> levels = ApplicationSession.Instance.settings.activeBatterUnlockLevels;
        if (maxBatters < levels.Count)
        {
            int slotUnlockNumber = maxBatters + 1;
            int requiredLevel = levels[slotUnlockNumber - 1];
            unlockNumLabel.text = slotUnlockNumber.ToString();
            unlockLevelLabel.text = requiredLevel.ToString();
        }
        else
        {
            unlockParent.SetActive(false);
        }
    }

    /// <summary>
    /// Disables each entry's BoxCollider2D; nothing in this class enables them again.
    /// </summary>
    private void DisableDragAndDrop()
    {
        foreach (GameObject entry in allPlayerEntries)
        {
            BoxCollider2D col = entry.GetComponent<BoxCollider2D>();
            col.enabled = false;
        }
    }

    public void ShowFTE()
    {
        DisableDragAndDrop();
        fteFadedSection.SetActive(true);
        playTween.tweenGroup = showFteTweenGroup;
        playTween.Play(true);
    }

    /// <summary>
    /// The finished handler removes itself, so each HideFTE call hides the faded section once,
    /// after its own tween ends.
    /// </summary>
    public void HideFTE()
    {
        playTween.tweenGroup = hideFteTweenGroup;
        EventDelegate.Add(playTween.onFinished, OnHideFTETweenFinished);
        playTween.Play(true);
    }

    private void OnHideFTETweenFinished()
    {
        EventDelegate.Remove(playTween.onFinished, OnHideFTETweenFinished);
        fteFadedSection.SetActive(false);
    }

    /// <summary>
    /// Coroutine that plays the close tweens and yields each frame until playTween reports
    /// finished. The handler is added as one-shot, so it does not stay attached after the panel
    /// closes.
    /// </summary>
    public IEnumerator CloseDown()
    {
        bool closing = true;
        EventDelegate.Add(playTween.onFinished, () =>
        {
            closing = false;
        }, true);
        playTween.tweenGroup = closeTweenGroup;
        playTween.Play(true);
        while (closing)
        {
            yield return null;
        }
    }

    public void ShowSimpleView()
    {
        toggleInfoButton.gameObject.SetActive(false);
        autoSortButton.gameObject.SetActive(false);
        boostEntryLocator.SetActive(false);
        fteTipSection.SetActive(false);
    }

    /// <summary>
    /// Unsubscribes the drag handlers added in CreateEntries, but only for the entries currently in
    /// allPlayerEntries.
    /// </summary>
    public void ClearCallbacks()
    {
        foreach (GameObject entry in allPlayerEntries)
        {
            StartingLineupPlayerEntry lineupEntry = entry.GetComponent<StartingLineupPlayerEntry>();
            lineupEntry.OnStartDrag -= OnEntryDragStart;
            lineupEntry.OnEndDrag -= OnEntryDragEnd;
        }
    }

    /// <summary>
    /// Starts the timer coroutine only when a league member exists and has an active streak;
    /// otherwise the timer stays as the prefab left it.
    /// </summary>
    private void InitStreak()
    {
        LeagueGroupMember member = ApplicationSession.Instance.leagueMember;
        if (member == null)
        {
            return;
        }
        if (!member.IsStreakActive)
        {
            return;
        }
        StartCoroutine(UpdateStreak());
    }

    /// <summary>
    /// Polls once per second. The minutes shown are the whole total, so 1 hour 5 minutes 7 seconds
    /// shows 65 followed by the seconds part. The show tween plays only while the timer object is
    /// inactive; when the streak ends, the hide tween plays and the loop stops.
    /// </summary>
    private IEnumerator UpdateStreak()
    {
        LeagueGroupMember member = ApplicationSession.Instance.leagueMember;
        while (true)
        {
            if (!member.IsStreakActive)
            {
                playTween.tweenGroup = hideStreakTimerTweenGroup;
                playTween.Play(true);
                yield break;
            }
            TimeSpan remainingTime = TimeHelper.RemainingTimeSpan(member.WinStreakExpiresOn);
            this.streakTimerLabel.text = (int)remainingTime.TotalMinutes + ":" + TimeHelper.TimeString(remainingTime.Seconds);
            this.streakCountLabel.text = member.winStreakCount.ToString();
            if (!streakTimer.activeSelf)
            {
                streakTimer.SetActive(true);
                playTween.tweenGroup = showStreakTimerTweenGroup;
                playTween.Play(true);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void DisableStreakButton()
    {
        streakTimerButton.isEnabled = false;
    }

    /// <summary>
    /// Waits fullTimerExposeTime before shrinking, then re-enables the streak button that
    /// DisableStreakButton turned off.
    /// </summary>
    public void ShrinkStreakTimer()
    {
        StartCoroutine(DelayAndShrinkSteakTimer());
    }

    /// <summary>
    /// While an entry is dragged, the play, defense and both boost buttons are disabled so no
    /// action can start mid-drag; this needs the boost entry created in Init.
    /// </summary>
    private void OnEntryDragStart()
    {
        defenseButton.isEnabled = false;
        playBallButton.isEnabled = false;
        boostEntry.currencyButton.button.isEnabled = false;
        boostEntry.tokenButton.button.isEnabled = false;
        OnDragStart();
    }

    private void OnEntryDragEnd()
    {
        playBallButton.isEnabled = true;
        defenseButton.isEnabled = true;
        boostEntry.currencyButton.button.isEnabled = true;
        boostEntry.tokenButton.button.isEnabled = true;
        OnDragEnd();
    }

    private IEnumerator DelayAndShrinkSteakTimer()
    {
        yield return new WaitForSeconds(fullTimerExposeTime);
        playTween.tweenGroup = shrinkStreakTimerTweenGroup;
        playTween.Play(true);
        streakTimerButton.isEnabled = true;
    }

    /// <summary>
    /// Re-fetches the player by id so the entry shows current roster data.
    /// </summary>
    public void RefreshPlayerEntry(StartingLineupPlayerEntry entry)
    {
        entry.Init(RosterLogic.GetPlayerById(entry.Player.id));
    }

    public void PlayBallSound()
    {
        playBallSound.Play();
    }
}
