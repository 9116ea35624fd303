/*
 * Lets the user pick the starting pitcher from a grid of pitcher slots. Owned slots from the
 * session come first, in session order; every slot definition with no owned slot follows as an
 * empty slot, and early in progression only the first slot is built. The panel keeps one
 * SelectedSlot, listens to its regen ticks and raises OnEnergyValueChange with whether that slot
 * has any starts left. Refresh rebuilds every slot object and the click listener from fresh
 * session data, and the selection is found again through CurrentStartingPitcher.
 */
using Baseball.DAO.Results;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StartingPitcherPanel : BasePanel
{
    /// <summary>
    /// Pairs an owned slot with its definition; slot stays null for a definition the user owns no
    /// slot for.
    /// </summary>
    public class Slot
    {
        public PitcherSlotDefResult slotDef;
        public PitcherSlotResult slot;
    }

    public GameObject boostEntryPrefab;
    public GameObject pitcherEntryPrefab;
    public GameObject boostEntryLocator;
    public UIButton rosterButton;
    public UIGrid slotGrid;
    public Color tokenLabelOverrideColor;

    [HideInInspector]
    public BoostEntry boostEntry;
    private List<PitcherSlotResult> startingPitcherSlots;
    private List<PitcherSlotDefResult> startingPitcherDefs;
    private GameData gameData;
    private ApplicationSession session;
    private List<GameObject> allSlots = new List<GameObject>();
    /// <summary>
    /// One listener reused across rebuilds; RefreshSlots detaches everything before attaching the
    /// new objects.
    /// </summary>
    private ClickListener clickListener = new ClickListener();
    /// <summary>
    /// Raised directly from SetSlot and from regen ticks of the selected slot; Init already raises
    /// it, so a handler should be attached before Init.
    /// </summary>
    public event Action<bool> OnEnergyValueChange;

    public PlayerResult CurrentStartingPitcher { get; private set; }
    public PitcherSlotEntry SelectedSlot { get; private set; }

    public static StartingPitcherPanel Create()
    {
        StartingPitcherPanel panel = PanelHelper.Create<StartingPitcherPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        return panel;
    }

    public ClickListener CreateClicklistener()
    {
        AttachButtons();
        AttachSlots();
        return clickListener;
    }

    /// <summary>
    /// Slots are built before the boost entry exists, so the RefreshBoost inside SetSlot returns
    /// early and the explicit call at the end applies the boost.
    /// </summary>
    public void Init(GameData gameData)
    {
        this.gameData = gameData;
        CurrentStartingPitcher = RosterLogic.StartingPitcher;
        session = ApplicationSession.Instance;
        startingPitcherSlots = session.AllPitcherSlots;
        startingPitcherDefs = session.AllPitcherSlotDefs;
        SetStartingPitcherSlots();
        if (boostEntry == null)
        {
            GameObject boostEntryObject = NGUITools.AddChild(boostEntryLocator, boostEntryPrefab);
            boostEntry = boostEntryObject.GetComponent<BoostEntry>();
            boostEntry.SetMatchup(StringTable.GetExpandedString("boost.matchup.pitching"));
            boostEntry.SetTeamLogos(gameData.opponent.logoSku, session.activeUser.team.logoSku);
        }
        RefreshBoost();
    }

    /// <summary>
    /// Fills each existing slot object whose slot id matches a session slot, then RefreshSlots
    /// destroys and rebuilds all of them from the same session data.
    /// </summary>
    public void Refresh()
    {
        CurrentStartingPitcher = RosterLogic.StartingPitcher;
        session = ApplicationSession.Instance;
        startingPitcherSlots = session.AllPitcherSlots;
        startingPitcherDefs = session.AllPitcherSlotDefs;
        foreach (PitcherSlotResult slotResult in ApplicationSession.Instance.AllPitcherSlots)
        {
            foreach (GameObject slotObject in allSlots)
            {
                PitcherSlotEntry slotEntry = slotObject.GetComponent<PitcherSlotEntry>();
                if (slotEntry == null || slotEntry.Result == null)
                {
                    continue;
                }
                if (slotResult.slotId == slotEntry.Result.slotId)
                {
                    slotEntry.FillSlot(slotResult);
                    continue;
                }
            }
        }
        RefreshBoost();
        RefreshSlots();
    }

    /// <summary>
    /// Ignores empty slots. When the pick moves to a different pitcher, the previous slot loses its
    /// highlight, is charged for a game if it holds a pitcher, and stops feeding energy events. The
    /// new slot is then highlighted, set up for a free or charged game and made the selection.
    /// </summary>
    public void SetNewPitcher(PitcherSlotEntry slotEntry)
    {
        if (slotEntry.Player == null)
        {
            return;
        }
        if (SelectedSlot != null && (SelectedSlot.Player == null || SelectedSlot.Player.id != slotEntry.Player.id))
        {
            SelectedSlot.SetHighlight(false);
            if (SelectedSlot.Player != null)
            {
                SelectedSlot.ChargeForGame();
            }
            SelectedSlot.OnStartRegenTick -= OnTick;
        }
        slotEntry.SetHighlight(true);
        slotEntry.DetermineFreeOrChargedGame(gameData);
        SetSlot(slotEntry);
        CurrentStartingPitcher = slotEntry.Player;
    }

    /// <summary>
    /// We use this to ignore the startingPitcherSlot id that is sent when the acquire new pitcher
    /// slot purchase is made.
    /// </summary>
    public void FillPitcherSlot(PitcherSlotEntry slotEntry, PitcherSlotResult slotResult)
    {
        // Only the entry in allSlots that is the same object as slotEntry is filled; an entry this
        // panel does not hold is left unchanged.
        foreach (GameObject obj in allSlots)
        {
            PitcherSlotEntry pitcherSlot = obj.GetComponent<PitcherSlotEntry>();
            if (pitcherSlot != null)
            {
                if (pitcherSlot == slotEntry)
                {
                    slotEntry.FillSlot(slotResult);
                    continue;
                }
            }
        }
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
        bool showBoost = UserLogic.ShowPitchingBoost;
        this.boostEntry.boostSection.SetActive(showBoost);
        this.boostEntry.InitBoostButton(tokenLabelOverrideColor, isBatting: false);
        this.boostEntry.Refresh(this.gameData.pitchingBias, UserLogic.IsTeamPitchingBoosted, showBoost);
        if (ApplicationSession.Instance.activeUser.team.isPitchingBoosted)
        {
            this.boostEntry.ActivateBoost();
        }
    }

    /// <summary>
    /// The first pass keeps session slot order and finds each slot's definition by sku; the second
    /// pass adds each definition that no slot already uses.
    /// </summary>
    private void SetStartingPitcherSlots()
    {
        List<PitcherSlotEntry> entries = new List<PitcherSlotEntry>();
        List<Slot> slots = new List<Slot>();

        foreach (PitcherSlotResult slotResult in startingPitcherSlots)
        {
            Slot slot = new Slot();
            slot.slot = slotResult;
            slot.slotDef = startingPitcherDefs.Find(def => def.sku == slotResult.sku);
            slots.Add(slot);
        }

        foreach (PitcherSlotDefResult defResult in startingPitcherDefs)
        {
            if (slots.Find(slot => slot.slotDef == defResult) == null)
            {
                Slot slot = new Slot();
                slot.slotDef = defResult;
                slots.Add(slot);
            }
        }

        int index = 1;
        foreach (Slot slot in slots)
        {
            GameObject slotObject = NGUITools.AddChild(slotGrid.gameObject, pitcherEntryPrefab);
            // Names are PitcherSlot0000 followed by the index, so index 1 gives PitcherSlot00001
            // and index 10 gives PitcherSlot000010.
            slotObject.name = "PitcherSlot0000" + index;
            PitcherSlotEntry slotEntry = slotObject.GetComponent<PitcherSlotEntry>();
            if (slot.slot != null)
            {
                slotEntry.Init(index, slot.slot, gameData.gameType);
                if (slotEntry.Player != null)
                {
                    // A slot whose player is the current starting pitcher becomes the selection.
                    bool isStartingPitcher = slotEntry.Player.id == CurrentStartingPitcher.id;
                    slotEntry.SetHighlight(isStartingPitcher);
                    if (isStartingPitcher)
                    {
                        slotEntry.DetermineFreeOrChargedGame(gameData);
                        SetSlot(slotEntry);
                    }
                }
            }
            else
            {
                slotEntry.Init(index, slot.slotDef);
            }
            allSlots.Add(slotObject);
            entries.Add(slotEntry);
            // Below the pitching-boost unlock level, before the normal pitcher slot story key is
            // set, and with at most one owned slot, only the first slot is built.
            if (ApplicationSession.Instance.activeUser.team.level < ApplicationSession.Instance.settings.unlockTeamPitchingBoost
                && !StoryProgressHelper.HasKey(StartingPitcherCommand.kNormalPitcherSlot)
                && startingPitcherSlots.Count <= 1)
            {    
                break;
            }
            index++;
        }
        // If no slot holds the current starter, the first slot is selected; this needs at least
        // one slot or definition.
        if (SelectedSlot == null)
        {
            SetSlot(entries[0]);
            entries[0].SetHighlight(true);
        }
        StartCoroutine(OneTick(slotGrid));
    }

    /// <summary>
    /// Drops the selection first so the rebuild picks it again from CurrentStartingPitcher, then
    /// replaces the listener's buttons because the old slot objects are destroyed.
    /// </summary>
    private void RefreshSlots()
    {
        if (SelectedSlot != null)
        {
            SelectedSlot.OnStartRegenTick -= OnTick;
            SelectedSlot = null;
        }
        ClearEntries();
        SetStartingPitcherSlots();
        clickListener.DetachAll();
        AttachButtons();
        AttachSlots();
    }

    private void ClearEntries()
    {
        foreach (GameObject obj in allSlots)
        {
            Destroy(obj);
        }
        allSlots.Clear();
    }

    private void AttachButtons()
    {
        clickListener.Attach(rosterButton);
        if (boostEntry != null)
        {
            this.clickListener.Attach(boostEntry.tokenButton.button);
            this.clickListener.Attach(boostEntry.currencyButton.button);
        }
    }

    private void AttachSlots()
    {
        foreach (var slot in allSlots)
        {
            PitcherSlotEntry slotEntry = slot.GetComponent<PitcherSlotEntry>();
            clickListener.Append(slotEntry.CreateClickListener());
        }
    }

    /// <summary>
    /// Ticks from any slot other than the selection are ignored.
    /// </summary>
    private void OnTick(PitcherSlotEntry entry)
    {
        if (entry == SelectedSlot)
        {
            OnEnergyValueChange(entry.HasAnyStarts);
        }
    }

    /// <summary>
    /// Reports availability immediately, so listeners do not wait for the first regen tick.
    /// </summary>
    private void SetSlot(PitcherSlotEntry slot)
    {
        SelectedSlot = slot;
        SelectedSlot.OnStartRegenTick += OnTick;
        RefreshBoost();
        OnEnergyValueChange(SelectedSlot.HasAnyStarts);
    }

    /// <summary>
    /// Unsubscribes so a slot that outlives the panel no longer calls into it.
    /// </summary>
    private void OnDestroy()
    {
        if (SelectedSlot != null)
        {
            SelectedSlot.OnStartRegenTick -= OnTick;
        }
    }
}
