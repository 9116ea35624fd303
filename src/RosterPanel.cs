/*
 * Drives a roster screen where players are dragged between fielding positions, bench slots and a
 * grid of reserve batters. Init takes a LineupLogic and fills the infield, outfield and bench
 * containers. A coroutine then rebuilds the reserve grid from RosterLogic.AllReservePlayers, with
 * pitchers removed and a trailing recruit entry added. A drop onto a container is written back
 * into the LineupLogic and sets HasLineupChanged, while an entry pushed out of a container joins
 * the reserve list. One ClickListener is shared by every info button and the store button, so
 * entries are attached and detached from it as they come and go.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class RosterPanel : BasePanel
{
    public GameObject entryPrefab;
    public GameObject morePlayersPrefab;

    public UIGrid inactiveGrid;

    public GameObject benchContent;
    public UIToggle benchToggle;
    public UISprite benchToggleHighlight;
    public UILabel benchToggleLabel;
    public UILabel benchToggleLabelHighlight;

    public GameObject infieldContent;
    public UIToggle infieldToggle;
    public UISprite infieldToggleHighlight;
    public UILabel infieldToggleLabel;
    public UILabel infieldToggleLabelHighlight;

    public GameObject outfieldContent;
    public UIToggle outfieldToggle;
    public UISprite outfieldToggleHighlight;
    public UILabel outfieldToggleLabel;
    public UILabel outfieldToggleLabelHighlight;

    public RosterDragDropContainer catcherContainer;
    public RosterDragDropContainer firstBaseContainer;
    public RosterDragDropContainer secondBaseContainer;
    public RosterDragDropContainer thirdBaseContainer;
    public RosterDragDropContainer shortStopContainer;
    public RosterDragDropContainer leftFieldContainer;
    public RosterDragDropContainer centerFieldContainer;
    public RosterDragDropContainer rightFieldContainer;
    public RosterDragDropContainer benchSlot1;
    public RosterDragDropContainer benchSlot2;
    public RosterDragDropContainer benchSlot3;
    public RosterDragDropContainer inactiveContainer;

	/// <summary>
	/// Called when any reserve entry starts or stops a drag; they default to empty lambdas so the
	/// drag handlers can invoke them without a null check.
	/// </summary>
	public Action OnDragStart = () => { return; };
	public Action OnDragEnd = () => { return; };

	/// <summary>
	/// Set by every drop onto a container; nothing in this class resets it.
	/// </summary>
	public bool HasLineupChanged { get; private set; }
	
    private RosterRecruitMoreEntry moreEntry;
    /// <summary>
    /// Shared listener for the info buttons and the store button; callers obtain it through
    /// CreateClicklistener.
    /// </summary>
    private ClickListener c = new ClickListener();
    /// <summary>
    /// Reserve entries whose info buttons are attached to c; destroyed entries compare equal to
    /// null in Unity and stay in the list until pruned or cleared.
    /// </summary>
    private System.Collections.Generic.List<RosterEntryBig> allInactiveEntries = new System.Collections.Generic.List<RosterEntryBig>();
    private System.Collections.Generic.List<RosterEntryBig> allActiveEntries = new System.Collections.Generic.List<RosterEntryBig>();
    private LineupLogic lineups;

    public static RosterPanel Create()
    {
        return PanelHelper.Create<RosterPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Attaches every position and bench entry created by CreateContainerEntry; reserve entries and
    /// the store button are attached as they are built. Calling it twice attaches the active
    /// buttons again.
    /// </summary>
    public ClickListener CreateClicklistener()
    {
        foreach(RosterEntryBig item in allActiveEntries)
        {
            c.Attach(item.playerInfoButton);
        }
        return c;
    }

	private void Start ()
    {
        EventDelegate.Add(benchToggle.onChange, OnBenchToggle);
        EventDelegate.Add(infieldToggle.onChange, OnInfieldToggle);
        EventDelegate.Add(outfieldToggle.onChange, OnOutfieldToggle);

        // Bench slots get the drop handler here because a slot that InitBench leaves empty never
        // passes through CreateContainerEntry.
        benchSlot1.OnDroppedEntry = OnContainerDrop;
        benchSlot2.OnDroppedEntry = OnContainerDrop;
        benchSlot3.OnDroppedEntry = OnContainerDrop;
    }
    public override bool DoWeNeedAPanelInitFade { get { return true; } }

    /// <summary>
    /// Must run before any drop, since OnContainerDrop writes into lineups; positions are filled at
    /// once, but the reserve grid appears over the following frames.
    /// </summary>
    public void Init(LineupLogic lineups)
    {
        this.lineups = lineups;
        InitBench();
        InitInfield();
        InitOutfield();
        StartCoroutine(RefreshInactiveBatters());
    }

    private void InitBench()
    {
        // Pairs bench ids in order with slots 1 to 3 and creates an entry only while the index is
        // below the unlocked count. Example: 2 active slots and bench ids [a, b, c] fill slots 1
        // and 2 with a and b, skip c, and hide slot 3.
        int activeBenchSlots = UserLogic.GetNumberOfActiveBenchSlots();
        int i = 0;

        RosterDragDropContainer container = null;

        foreach(long id in lineups.bench)
        {
            if(i == 0)
            {
                container = benchSlot1;
            }
            else if (i == 1)
            {
                container = benchSlot2;
            }
            else if (i == 2)
            {
                container = benchSlot3;
            }

            if (activeBenchSlots > i)
            {
                CreateContainerEntry(container, RosterLogic.GetPlayerById(id), DisplayType.Info);
            }
            i++;
        }

        // With 1 active slot both checks pass, so slot 2 and slot 3 are hidden.
        if(activeBenchSlots < 3)
        {
            benchSlot3.gameObject.SetActive(false);
        }

        if(activeBenchSlots < 2)
        {
            benchSlot2.gameObject.SetActive(false);
        }
    }

    private void InitInfield()
    {
        // infield
        CreateContainerEntry(catcherContainer, RosterLogic.Catcher, DisplayType.PositionAndInfo);
        CreateContainerEntry(firstBaseContainer, RosterLogic.FirstBase, DisplayType.PositionAndInfo);
        CreateContainerEntry(secondBaseContainer, RosterLogic.SecondBase, DisplayType.PositionAndInfo);
        CreateContainerEntry(thirdBaseContainer, RosterLogic.ThirdBase, DisplayType.PositionAndInfo);
        CreateContainerEntry(shortStopContainer, RosterLogic.ShortStop, DisplayType.PositionAndInfo);
    }

    private void InitOutfield()
    {
        // outfield
        CreateContainerEntry(leftFieldContainer, RosterLogic.LeftField, DisplayType.PositionAndInfo);
        CreateContainerEntry(centerFieldContainer, RosterLogic.CenterField, DisplayType.PositionAndInfo);
        CreateContainerEntry(rightFieldContainer, RosterLogic.RightField, DisplayType.PositionAndInfo);
    }

    IEnumerator RefreshInactiveBatters()
    {
        // Each yield return 1 waits one frame, so teardown and rebuild run after Init has
        // returned.
        yield return 1;

        // Destroy existing inactive batters
        foreach (Transform trans in inactiveGrid.transform)
        {
            // Unity defers Destroy to the end of the frame, so the second yield lets the old
            // children go before new ones are added to the grid.
            Destroy(trans.gameObject);
        }

        // The recruit entry's GameObject is already among the grid children destroyed above; this
        // removes its store button from the shared listener.
        if (moreEntry != null)
        {
            c.Detach(moreEntry.storeButton);
            Destroy(moreEntry);
        }

        RemoveInactivesFromClicklistener();
        yield return 1;


        // Only non-pitchers are kept, ordered by PlayerResult.CompareBySumOfBatterAttributes,
        // before entries are made.
        List<PlayerResult> inactives = new List<PlayerResult>();
        foreach (var pr in RosterLogic.AllReservePlayers)
        {
            if (pr.role == PlayerRole.Pitcher) //Filter out pitchers
                continue;
            inactives.Add(pr);
        }

        inactives.Sort(Baseball.DAO.Results.PlayerResult.CompareBySumOfBatterAttributes);


        // Create batters
        CreateInactiveEntries(inactives);
        CreateStoreButton();

        // Started after all entries and the store button exist, so it sees the full set of grid
        // children.
        StartCoroutine(OneTick(inactiveGrid));
    }

    private void RemoveInactivesFromClicklistener()
    {
        foreach (RosterEntryBig entry in allInactiveEntries)
        {
            c.Detach(entry.playerInfoButton);
        }
        // Clear inactive batter list
        allInactiveEntries.Clear();
    }

    /// <summary>
    /// Places one entry under the container's grid and records it as the container's current entry.
    /// It also registers the drop and replace callbacks and adds the entry to allActiveEntries for
    /// CreateClicklistener.
    /// </summary>
    private void CreateContainerEntry(RosterDragDropContainer container, PlayerResult player, DisplayType displayType = DisplayType.Info)
    {
        GameObject go = NGUITools.AddChild(container.containerGrid, entryPrefab);
        RosterEntryBig b = go.GetComponent<RosterEntryBig>();
        b.Init(player, container, displayType);
        container.currentEntry = b;
        container.OnDroppedEntry = OnContainerDrop;
        container.OnReplacedEntry = OnReplacedEntry;
        allActiveEntries.Add(b);
    }

    private void CreateInactiveEntries(List<PlayerResult> inactives)
    {
        // Names are "Player000" followed by a 1-based index, so the tenth entry becomes
        // Player00010.
        int index = 1;
        foreach (var player in inactives)
        {
            // Create child
            GameObject child = NGUITools.AddChild(inactiveGrid.gameObject, entryPrefab);
            child.name = "Player000" + index.ToString();
            index++;

            RosterEntryBig b = child.GetComponent<RosterEntryBig>();
            // Reserve entries are draggable and parented to the grid; their drag events are wired
            // so that a drag locks the toggles and store button.
            b.Init(player, DisplayType.Dragable, inactiveGrid.gameObject);

            // Hook up events
            b.OnListChange += OnListChange;
			b.OnEntryDragStart += OnRosterEntryDragStart;
			b.OnEntryDragEnd += OnRosterEntryDragEnd;
            c.Attach(b.playerInfoButton);

            // Add to list
            allInactiveEntries.Add(b);
        }
    }

    private void CreateStoreButton()
    {
        // Added after the player entries, so it is the last child created under the grid.
        GameObject child = NGUITools.AddChild(inactiveGrid.gameObject, morePlayersPrefab);
        child.name = "zzzzStore";
        moreEntry = child.GetComponent<RosterRecruitMoreEntry>();
        c.Attach(moreEntry.storeButton);
    }

    public void RefreshPlayerEntry(RosterEntryBig playerEntry)
    {
        playerEntry.RefreshName(RosterLogic.GetPlayerById(playerEntry.Player.id));
    }

    /// <summary>
    /// A bench container replaces by its benchPosition. A field container passes its current
    /// entry's player as the one being replaced and the dropped entry's player as the newcomer.
    /// </summary>
    private void OnContainerDrop(RosterDragDropContainer container, RosterEntryBig rosterEntry)
    {
		HasLineupChanged = true;
        if (container.position == PlayerPosition.Bench)
        {
            lineups.ReplacePlayerOnBench(container.benchPosition, rosterEntry.Player);
        }
        else
        {
            lineups.ReplacePlayerInLineups(container.position, container.currentEntry.Player, rosterEntry.Player);
        }
    }

    private void OnListChange()
    {
        StartCoroutine(OneTick(inactiveGrid));
    }

	/// <summary>
	/// Calls OnDragStart, then disables the three toggles and, if it exists, the store button;
	/// OnRosterEntryDragEnd re-enables exactly this set.
	/// </summary>
	private void OnRosterEntryDragStart()
	{
		OnDragStart ();

		//disable the toggles
		infieldToggle.enabled = false;
		outfieldToggle.enabled = false;
		benchToggle.enabled = false;

		if (moreEntry != null) {
			moreEntry.storeButton.enabled = false;
		}
	}
	private void OnRosterEntryDragEnd()
	{
		OnDragEnd ();
		//enable the toggles
		infieldToggle.enabled = true;
		outfieldToggle.enabled = true;
		benchToggle.enabled = true;

		if (moreEntry != null) {
			moreEntry.storeButton.enabled = true;
		}
	}

    private void OnReplacedEntry(RosterDragDropContainer container, RosterEntryBig rosterEntry)
    {
		// The replaced entry is wired the same way as entries from CreateInactiveEntries, so
		// dragging it disables the toggles and store button and a list change lays out the grid.
		rosterEntry.OnListChange += OnListChange;
		rosterEntry.OnEntryDragStart += OnRosterEntryDragStart;
		rosterEntry.OnEntryDragEnd += OnRosterEntryDragEnd;
        // Pruning destroyed entries before adding the new one stops the list from filling with
        // dead references between grid rebuilds.
        allInactiveEntries.RemoveAll(re => re == null);
        allInactiveEntries.Add(rosterEntry);
        c.Attach(rosterEntry.playerInfoButton);
    }

    /// <summary>
    /// When on, each toggle shows its content, swaps the plain label for the highlight label and
    /// shows the highlight sprite. The three handlers differ only in which widgets they drive.
    /// </summary>
    void OnBenchToggle()
    {
        bool active = benchToggle.value;

		benchContent.SetActive(active);

        benchToggleHighlight.gameObject.SetActive(active);
        benchToggleLabel.gameObject.SetActive(!active);
        benchToggleLabelHighlight.gameObject.SetActive(active);
    }

    void OnInfieldToggle()
    {
        bool active = infieldToggle.value;

		infieldContent.SetActive(active);

        infieldToggleHighlight.gameObject.SetActive(active);
        infieldToggleLabel.gameObject.SetActive(!active);
        infieldToggleLabelHighlight.gameObject.SetActive(active);       
    }

    void OnOutfieldToggle()
    {
        bool active = outfieldToggle.value;

		outfieldContent.SetActive(active);

        outfieldToggleHighlight.gameObject.SetActive(active);
        outfieldToggleLabel.gameObject.SetActive(!active);
        outfieldToggleLabelHighlight.gameObject.SetActive(active);
    }

    void OnDestroy()
    {
        foreach(RosterEntryBig entry in allInactiveEntries)
        {
            if(entry != null)
            {
                entry.OnEntryDragStart -= OnDragStart;
                entry.OnEntryDragEnd -= OnDragEnd;
            }
        }

        // Removes the same three toggle callbacks that Start added.
        EventDelegate.Remove(benchToggle.onChange, OnBenchToggle);
        EventDelegate.Remove(infieldToggle.onChange, OnInfieldToggle);
        EventDelegate.Remove(outfieldToggle.onChange, OnOutfieldToggle);
    }
}
