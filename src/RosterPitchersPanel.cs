/*
 * Lets the user edit pitcher lineups. Each of three lineup toggles is bound to a PlayersForSlot
 * that wraps one pitcher slot from ApplicationSession. The selected lineup's starter and relievers
 * fill the starter and reliever drag-and-drop containers, and the remaining pitchers fill the
 * bench container. Init builds the toggle and reliever lists, highlights the first toggle, then
 * GenerateSlots wraps the session slots and opens the lineup whose starter is
 * RosterLogic.StartingPitcher. A drop reported by a container triggers
 * RebuildReliefPitchersAndInactives, which writes the containers' contents back into the matching
 * session slot. RefreshInactivePitchers uses the listener c after its frame waits, so
 * CreateClickListener must have run by then.
 */
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RosterPitchersPanel : BasePanel {

    [Serializable]
    public class Toggle {
        public PlayersForSlot slotPlayers;
        public BoxCollider2D boxCollider;
        public UISprite highlightSprite;
        public UISprite normalSprite;
        public UILabel highlightLabel;
        public UILabel normalLabel;
        public UIToggle uiToggle;
    }

    /// <summary>
    /// Pairs a slot definition, matched by sku, with the session slot it describes, and resolves
    /// the slot's player ids through RosterLogic on every property read.
    /// </summary>
    public class PlayersForSlot {
        public PitcherSlotDefResult slotDef;
        public PitcherSlotResult slot;

        public PlayerResult Starter {
            // Null when there is no slot or the slot has no starter id.
            get { return slot != null && slot.starterId != null ? RosterLogic.GetPlayerById(slot.starterId.Value) : null; }
        }
        public List<PlayerResult> Relievers {
            // Builds a new list on each read, in the order of slot.relieverIds, and returns an
            // empty list when there is no slot.
            get {
                var relievers = new List<PlayerResult>();
                if (slot == null) {
                    return relievers;
                }
                foreach (var reliever in slot.relieverIds) {
                    relievers.Add(RosterLogic.GetPlayerById(reliever));
                }
                return relievers;
            }
        }
    }

    public GameObject rosterEntryPrefab;
    public GameObject morePlayersPrefab;


    // UI Objects
    public Toggle lineup1Toggle;
    public Toggle lineup2Toggle;
    public Toggle lineup3Toggle;

    public RosterDragDropContainer starterPitcherSlot;

    public RosterDragDropContainer reliefPitcher1Slot;
    public RosterDragDropContainer reliefPitcher2Slot;
    public RosterDragDropContainer reliefPitcher3Slot;

    public RosterDragDropContainer inactivePitcherSlot;
    public UIScrollView scrollView;
    public UIGrid inactiveGrid;

    // delegate for disabling scroll
    public Action OnDragStart = () => { };
    public Action OnDragEnd = () => { };

    //Has the user changed his selection
    public bool lineupHasChanged;

    public List<PitcherEntry> activePitchers = new List<PitcherEntry>();
    public List<RosterPitchersPanel.PitcherEntry> inactivePitchers = new List<RosterPitchersPanel.PitcherEntry>();
    /// <summary>
    /// Union of the active and bench entries whose info buttons are attached to c;
    /// RemovePitchersFromClickListener detaches exactly these and then clears the list.
    /// </summary>
    private List<PitcherEntry> allPitchers = new List<PitcherEntry>();
    public List<PlayersForSlot> slottedPlayers = new List<PlayersForSlot>();

    /// <summary>
    /// Reliever i of a slot is placed in element i, so a slot is expected to hold at most three
    /// relievers.
    /// </summary>
    private List<RosterDragDropContainer> relieverSlots;

    /// <summary>
    /// Store entry added after the bench players; its button is attached to c while it exists and
    /// is disabled during drags.
    /// </summary>
    private RosterRecruitMoreEntry recruitMoreEntry;

    //our current toggle
    private Toggle currentToggle;

    //all three toggles
    private List<Toggle> allToggles;

    /// <summary>
    /// Kept so OnDestroy can remove a message panel that is still open.
    /// </summary>
    private MessagingPanel messagePanel;

    public PlayersForSlot CurrentlySelectedSlot {
        // Requires a toggle to have been selected; Init selects the first one before anything
        // reads this.
        get {
            return currentToggle.slotPlayers;
        }
    }

    public static RosterPitchersPanel Create() {
        var panel = PanelHelper.Create<RosterPitchersPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public void Init() {
        // Both lists must exist before GenerateSlots, which iterates allToggles and, through
        // CreateSlotList, indexes relieverSlots.
        allToggles = new List<Toggle> {
            lineup1Toggle,
            lineup2Toggle,
            lineup3Toggle
        };

        relieverSlots = new List<RosterDragDropContainer>() {
            reliefPitcher1Slot,
            reliefPitcher2Slot,
            reliefPitcher3Slot
        };

        //generate our lineups for the given slots
        SelectToggle(lineup1Toggle);
        // Runs after the first toggle is highlighted, so currentToggle is set when the chosen
        // lineup's switch unhighlights it; with no slot definitions the first tab simply stays
        // highlighted.
        GenerateSlots();
    }

    // DELEGATES
    ClickListener c;
    /// <summary>
    /// Builds a new listener holding the info buttons of all current pitcher entries and the three
    /// lineup toggles; later bench refreshes attach and detach through this same field.
    /// </summary>
    public ClickListener CreateClickListener() {
        c = new ClickListener();
        AttachPitchersToClickListener();

        //lineup toggles
        c.Attach(lineup1Toggle.uiToggle);
        c.Attach(lineup2Toggle.uiToggle);
        c.Attach(lineup3Toggle.uiToggle);

        return c;
    }

    public void OnToggle1() {
        SwitchToggleAndCreatePlayers(lineup1Toggle);
    }

    public void OnToggle2() {
        SwitchToggleAndCreatePlayers(lineup2Toggle);
    }

    public void OnToggle3() {
        SwitchToggleAndCreatePlayers(lineup3Toggle);
    }

    /// <summary>
    /// Only replaces the selected lineup's slot object; the containers are not rebuilt here.
    /// </summary>
    public void UpdateSlot(PitcherSlotResult newSlot) {
        CurrentlySelectedSlot.slot = newSlot;
    }

    /// <summary>
    /// The old tab is unhighlighted while currentToggle still points to it, then currentToggle
    /// moves, and the bench refresh, which reads CurrentlySelectedSlot, runs over the following
    /// frames.
    /// </summary>
    void SwitchToggleAndCreatePlayers(Toggle toggle) {
        UnselecteToggle(currentToggle);
        SelectToggle(toggle);

        //create capture lists for our players
        CreateSlotList(toggle.slotPlayers);

        // delete the old inactive pitchers
        StartCoroutine(RefreshInactivePitchers());
    }

    /// <summary>
    /// Appends rather than replaces, so allPitchers has to be cleared by
    /// RemovePitchersFromClickListener before each repeat call.
    /// </summary>
    void AttachPitchersToClickListener() {
        allPitchers.AddRange(activePitchers);
        allPitchers.AddRange(inactivePitchers);

        foreach (var pitcher in allPitchers) {
            c.Attach(pitcher.rosterEntry.playerInfoButton);
        }
    }

    void RemovePitchersFromClickListener() {
        foreach (var pitcher in allPitchers) {
            c.Detach(pitcher.rosterEntry.playerInfoButton);
        }
        allPitchers.Clear();
    }

    void SelectToggle(Toggle toggle) {
        toggle.normalLabel.gameObject.SetActive(false);
        toggle.normalSprite.gameObject.SetActive(false);
        toggle.highlightSprite.gameObject.SetActive(true);
        toggle.highlightLabel.gameObject.SetActive(true);
        currentToggle = toggle;
    }

    void UnselecteToggle(Toggle toggle) {
        // Callers pass currentToggle itself, so this skips only when no tab has been highlighted
        // yet.
        if (currentToggle == null) {
            return;
        }
        toggle.highlightSprite.gameObject.SetActive(false);
        toggle.highlightLabel.gameObject.SetActive(false);
        toggle.normalLabel.gameObject.SetActive(true);
        toggle.normalSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates the player slot combinations destroys old slots.
    /// </summary>
    void GenerateSlots() {
        // With no pitcher slot definitions, no slots are built and no lineup is opened,
        // leaving the starter, reliever and bench containers empty.
        if (ApplicationSession.Instance.AllPitcherSlotDefs.Count < 1) {
            return;
        }
        int selectedIndex = 0;
        // One wrapper per session slot, in session order; slotDef stays null when no definition
        // has a matching sku.
        foreach (var slotResult in ApplicationSession.Instance.AllPitcherSlots) {
            //create a player slot
            var playerSlot = new PlayersForSlot();
            playerSlot.slot = slotResult;
            playerSlot.slotDef = ApplicationSession.Instance.AllPitcherSlotDefs.Find((def) => { return def.sku == slotResult.sku; });

            slottedPlayers.Add(playerSlot);
        }

        //mark our toggles as selectable
        SetTogglesSelectable();

        //make sure our starter slot is active
        selectedIndex = slottedPlayers.IndexOf(slottedPlayers.Find((pfs) => { return pfs.slot.starterId == RosterLogic.StartingPitcher.id; }));

        // Find gives null when no slot's starterId equals the starting pitcher's id, and
        // IndexOf(null) gives -1, so that case and any index above 2 open the first tab. Example:
        // slots with starters 7 and 12 and starting pitcher 12 give index 1 and open the second
        // tab.
        switch (selectedIndex) {
            case 0:
                OnToggle1();
                break;
            case 1:
                OnToggle2();
                break;
            case 2:
                OnToggle3();
                break;
            default:
                OnToggle1();
                break;
        }
    }

    /// <summary>
    /// Tab i is bound to the i-th wrapper whose slot is set, and the assignment inside the
    /// condition enables its collider exactly then. Example: with two filled slots, tabs 1 and 2
    /// become clickable while tab 3 gets a disabled collider and a gray sprite.
    /// </summary>
    void SetTogglesSelectable() {
        var activeSlots = slottedPlayers.FindAll(sl => { return sl.slot != null; });

        for (int i = 0; i < allToggles.Count; i++) {
            var toggle = allToggles[i];
            if (toggle.boxCollider.enabled = i < activeSlots.Count) {
                toggle.slotPlayers = activeSlots[i];
            }
            else {
                toggle.normalSprite.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Creates the Inactive drag and drop container
    /// Also resizes it to fix exactly the numbers of players we have on slot
    /// </summary>
    public IEnumerator RefreshInactivePitchers() {

        /// let the game catch up, we have something to wait for
        /// Resizer appears to be 1 frame late at fetching the size
        ///     of our slots
        yield return 1;
        // allPitchers still holds the previous entries here, so the later
        // RemovePitchersFromClickListener undoes their registrations.
        inactivePitchers.Clear();

        //Clean up the existing entries
        foreach (Transform trans in inactivePitcherSlot.containerGrid.transform) {
            GameObject.Destroy(trans.gameObject);
        }

        if (recruitMoreEntry != null) {
            c.Detach(recruitMoreEntry.storeButton);
            Destroy(recruitMoreEntry);
        }

        RemovePitchersFromClickListener();

        // Destroy takes effect at the end of the frame, so this wait lets the old bench objects
        // disappear before new children join the same grid.
        yield return 1;
        
        // The store entry's ZZZZ name sorts after every Player000 name; active and new bench info
        // buttons are then re-attached to c.
        CreatePitcherEntries(EntryType.Inactive, CreateInactiveEntries(), inactivePitcherSlot);
        CreateStoreButton();
        AttachPitchersToClickListener();
        StartCoroutine(OneTick(inactiveGrid));
    }

    /// <summary>
    /// Bench entries are draggable while starter and relief entries use the info display. Every
    /// entry gets the handlers that lock the tabs during drags, and the container keeps only the
    /// last entry as currentEntry.
    /// </summary>
    void CreatePitcherEntries(EntryType type, List<PlayerResult> players, RosterDragDropContainer container) {
        int i = 1;
        foreach (var entry in players) {
            GameObject playerEntry = NGUITools.AddChild(container.containerGrid, rosterEntryPrefab);
            playerEntry.name = "Player000" + (i++).ToString();

            //Player Entry Setup
            RosterEntryBig bigPlayerEntry = playerEntry.GetComponent<RosterEntryBig>();
            bigPlayerEntry.Init(entry, type == EntryType.Inactive ? DisplayType.Dragable : DisplayType.Info, inactiveGrid.gameObject);
            bigPlayerEntry.restriction = UIDragDropItem.Restriction.Horizontal;
            bigPlayerEntry.OnEntryDragStart += OnRosterEntryDragStart;
            bigPlayerEntry.OnEntryDragEnd += OnRosterEntryDragEnd;
            bigPlayerEntry.OnListChange += OnListChange;

            //Container callbacks
            container.currentEntry = bigPlayerEntry;
            container.OnDroppedEntry = OnContainerDrop;
            container.OnDropCancel = OnDropCancel;
            container.OnReplacedEntry = OnReplacedEntry;

            var entryData = new PitcherEntry();
            entryData.rosterEntry = bigPlayerEntry;
            if (type == EntryType.Inactive) {
                entryData.pitcherSlotResult = null;
                inactivePitchers.Add(entryData);
            }
            else {
                activePitchers.Add(entryData);
            }
        }
    }

    private void CreateStoreButton() {
        GameObject morePlayers = NGUITools.AddChild(inactiveGrid.gameObject, morePlayersPrefab);
        morePlayers.name = "ZZZZStore";
        recruitMoreEntry = morePlayers.GetComponent<RosterRecruitMoreEntry>();
        c.Attach(recruitMoreEntry.storeButton);
    }

    /// <summary>
    /// Excludes every slot's starter but only the selected slot's relievers. Example: slot A has
    /// starter 7 and relievers 3 and 4, slot B has starter 12 and reliever 5; with A selected the
    /// bench hides 7, 3, 4 and 12 but shows 5.
    /// </summary>
    List<PlayerResult> CreateInactiveEntries() {
        var invalidIds = new List<long>();

        foreach (var slot in ApplicationSession.Instance.AllPitcherSlots) {
            if (slot.starterId != null) {
                invalidIds.Add(slot.starterId.Value);
            }

            // Needs CurrentlySelectedSlot.slot to be set.
            if (slot.slotId == CurrentlySelectedSlot.slot.slotId) {
                invalidIds.AddRange(slot.relieverIds);
            }
        }

        var players = RosterLogic.AllPitchers.FindAll((pr) => { return !invalidIds.Contains(pr.id); });
        players.Sort(CompareHelper.CompareMultiple<PlayerResult>(PlayerResult.CompareByPitcherSpezialization, PlayerResult.CompareBySumOfPitcherAttributes));

        return players;
    }

    /// <summary>
    /// Refreshs the player entry after the database data has been updated
    /// </summary>
    /// <param name="playerEntry">Player entry.</param>
    public void RefreshPlayerEntry(RosterEntryBig playerEntry) {
        // Looks the player up again by id so the entry shows the updated data.
        playerEntry.RefreshName(RosterLogic.GetPlayerById(playerEntry.Player.id));
    }

    // container delegates
    void OnContainerDrop(RosterDragDropContainer container, RosterEntryBig rosterEntry) {
        // The scroll view resets at once, while the write-back to the session slot waits a frame
        // in its coroutine.
        StartCoroutine(RepositionInactiveContainer());
        // Any drop outside the bench marks the lineup changed; a later drop onto the bench keeps
        // the flag as set by earlier drops.
        lineupHasChanged |= container != inactivePitcherSlot;
        StartCoroutine(RebuildReliefPitchersAndInactives());
    }

    void OnDropCancel(RosterDragDropContainer container, RosterEntryBig rosterEntry) {
        // Only a specialization mismatch produces a message; other cancelled drops are silent.
        if (container.playerSpecialization != rosterEntry.Player.specialization) {
            StartCoroutine(MessageUser(string.Format("Unable to put {0} into {1} spot",
                                                     rosterEntry.Player.specialization,
                                                     container.playerSpecialization)));
        }
    }

    void OnReplacedEntry(RosterDragDropContainer container, RosterEntryBig rosterEntry) {
        // The displaced entry joins the bench list; += adds the actions' current delegate values,
        // which OnDestroy later removes.
        rosterEntry.OnEntryDragStart += OnDragStart;
        rosterEntry.OnEntryDragEnd += OnDragEnd;

        var entry = new PitcherEntry();
        entry.rosterEntry = rosterEntry;
        inactivePitchers.Add(entry);
        c.Attach(rosterEntry.playerInfoButton);
    }

    // roster hover delegate methods
    void OnRosterEntryDragStart() {
        // Tabs and the store button are disabled so the lineup cannot switch or the store open
        // while an entry is being dragged.
        OnDragStart();
        lineup1Toggle.uiToggle.enabled = false;
        lineup2Toggle.uiToggle.enabled = false;
        lineup3Toggle.uiToggle.enabled = false;
        if (recruitMoreEntry != null) {
            recruitMoreEntry.storeButton.enabled = false;
        }
    }

    void OnRosterEntryDragEnd() {
        OnDragEnd();
        lineup1Toggle.uiToggle.enabled = true;
        lineup2Toggle.uiToggle.enabled = true;
        lineup3Toggle.uiToggle.enabled = true;
        if (recruitMoreEntry != null) {
            recruitMoreEntry.storeButton.enabled = true;
        }
    }

    void OnListChange() {
        StartCoroutine(OneTick(inactiveGrid));
    }

    // helper to display message
    IEnumerator MessageUser(string message) {
        // The message panel is destroyed only after its click listener finishes; a second message
        // replaces the field.
        messagePanel = MessagingPanel.Create();
        messagePanel.Init(message);

        ClickListener click = messagePanel.CreateClicklistener();
        yield return StartCoroutine(click);
        messagePanel.Destroy();
    }


    IEnumerator RebuildReliefPitchersAndInactives() {
        // Waits one frame before reading the container children, then rebuilds both lists and the
        // session slot's lineup.
        yield return null;
        activePitchers.Clear();
        inactivePitchers.Clear();

        // Find gives null when no session slot has the selected slot id.
        var activeSlot = ApplicationSession.Instance.pitcherSlots.Find((r) => { return r.slotId == CurrentlySelectedSlot.slot.slotId; });
        // Reliever ids are rebuilt from scratch in container order 1 to 3; starterId changes only
        // if the starter container has a child, and the last child wins.
        activeSlot.relieverIds.Clear();

        //Recreate active starting pitcher from drop container
        foreach (Transform trans in starterPitcherSlot.containerGrid.transform) {
            var entry = FetchAndRefreshRosterEntry(trans);
            activeSlot.starterId = entry.Player.id;
            activePitchers.Add(CreatePitcherEntry(entry));
        }

        //Recreate active relief pitchers from drop container
        foreach (RosterDragDropContainer reliefContainer in relieverSlots) {
            foreach (Transform trans in reliefContainer.containerGrid.transform) {
                var entry = FetchAndRefreshRosterEntry(trans);
                activeSlot.relieverIds.Add(entry.Player.id);
                activePitchers.Add(CreatePitcherEntry(entry));
            }
        }

        //Recreate inactive pitchers from DND container
        foreach (Transform trans in inactivePitcherSlot.containerGrid.transform) {
            // Children without a RosterEntryBig are still recorded with a null rosterEntry, which
            // OnDestroy skips.
            var entry = trans.GetComponent<RosterEntryBig>();
            if (entry != null) {
                entry.OnEntryDragStart = OnRosterEntryDragStart;
                entry.OnEntryDragEnd = OnRosterEntryDragEnd;
            }
            inactivePitchers.Add(CreatePitcherEntry(entry));
        }
    }

    private RosterEntryBig FetchAndRefreshRosterEntry(Transform trans) {
        var entry = trans.GetComponent<RosterEntryBig>();
        // Plain assignment replaces earlier subscribers, so repeated rebuilds do not stack
        // handlers, and entries holding the raw OnDragStart action get the tab-locking handlers
        // instead.
        entry.OnEntryDragStart = OnRosterEntryDragStart;
        entry.OnEntryDragEnd = OnRosterEntryDragEnd;
        return entry;
    }

    private PitcherEntry CreatePitcherEntry(RosterEntryBig rosterEntry) {
        var pitcherEntry = new PitcherEntry();
        pitcherEntry.rosterEntry = rosterEntry;
        pitcherEntry.pitcherSlotResult = null;
        return pitcherEntry;
    }

    /// <summary>
    /// Old active entries are destroyed first; a missing starter leaves the starter container
    /// empty.
    /// </summary>
    void CreateSlotList(PlayersForSlot slot) {
        ClearActiveLineup();

        //create our starter
        if (slot.Starter != null) {
            CreatePitcherEntries(EntryType.Starting, new List<PlayerResult>() { slot.Starter }, starterPitcherSlot);
        }

        //create our relievers
        for (int i = 0; i < slot.Relievers.Count; i++) {
            CreatePitcherEntries(EntryType.Relief, new List<PlayerResult>() { slot.Relievers[i] }, relieverSlots[i]);
        }
    }


    /// <summary>
    /// Only activePitchers is cleared; these entries stay in allPitchers until
    /// RefreshInactivePitchers detaches them.
    /// </summary>
    void ClearActiveLineup() {
        //starter
        foreach (Transform trans in starterPitcherSlot.containerGrid.transform) {
            GameObject.Destroy(trans.gameObject);
        }

        //relievers
        foreach (RosterDragDropContainer reliever in relieverSlots) {
            foreach (Transform trans in reliever.containerGrid.transform) {
                GameObject.Destroy(trans.gameObject);
            }
        }

        activePitchers.Clear();
    }

    /// <summary>
    /// Every place in this panel that creates one leaves pitcherSlotResult null.
    /// </summary>
    public struct PitcherEntry {
        public RosterEntryBig rosterEntry;
        public PitcherSlotResult pitcherSlotResult;

        // Constructor, must init all the fields.
        public PitcherEntry(RosterEntryBig reb, PitcherSlotResult psr) {
            this.rosterEntry = reb;
            this.pitcherSlotResult = psr;
        }
    }

    // helper to reposition inactive container
    IEnumerator RepositionInactiveContainer() {
        // The position resets immediately; the yield only delays the coroutine's end by a frame.
        scrollView.ResetPosition();
        yield return 1;
    }

    void OnDestroy() {
        // Unity's bool conversion skips entries whose object is null or already destroyed.
        foreach (var inactivePitcher in inactivePitchers) {
            if (inactivePitcher.rosterEntry) {
                inactivePitcher.rosterEntry.OnEntryDragStart -= OnDragStart;
                inactivePitcher.rosterEntry.OnEntryDragEnd -= OnDragEnd;
            }
        }
        // Removes a message panel left open when this panel goes away.
        if (messagePanel != null) {
            Destroy(messagePanel.gameObject);
        }
    }
    
    //Entry types
    public enum EntryType {
        /// <summary>
        /// Inactive entries are draggable and join the bench list; Starting and Relief use the info
        /// display and join the active list.
        /// </summary>
        Inactive,
        Starting,
        Relief,
    }
}
