/*
 * Manages one roster drop slot. RequestDrop runs CheckForConfirmation as a coroutine: a player
 * lacking the slot's required specialization is sent back to defaultContainer at once; otherwise,
 * if needsDropConfirmation is set, the coroutine fires OnDropConfirm and polls each frame until
 * ConfirmChoice records a choice. A Cancel choice returns the entry to defaultContainer; Continue
 * runs DropEntry, which moves any displaced entry to inactiveGrid as a new draggable copy, and
 * then the entry's ConfirmDrop. The Action fields let owners react at each step.
 */
using UnityEngine;
using System;
using System.Collections;
using Baseball.DAO.Results;

public class RosterDragDropContainer : UIDragDropContainer
{
    /// <summary>
    /// Recorded by ConfirmChoice and read once the coroutine stops waiting.
    /// </summary>
    public enum ProceedChoice
    {
        Cancel,
        Continue
    }

    #region public

    public DisplayType displayType;
    public PlayerPosition position;
    public PlayerSpecialization playerSpecialization = PlayerSpecialization.None;
    public bool needsDropConfirmation = false;

    public GameObject entryPrefab;
    public GameObject containerGrid;
    public GameObject inactiveGrid;
    public GameObject slotDefinition;
    
    public int benchPosition = -1;
    
    public UISprite diamondSprite;
    public UILabel positionLabel;
    
    public RosterDragDropContainer defaultContainer;
    
    public RosterEntryBig currentEntry;

    /// <summary>
    /// Start as empty lambdas so they can be invoked without null checks; assigning null makes the
    /// next invocation throw.
    /// </summary>
    public System.Action<RosterDragDropContainer, RosterEntryBig> OnDroppedEntry = (a, b) => { };
    public System.Action<RosterDragDropContainer, RosterEntryBig> OnDropConfirm = (a, b) => { };
    public System.Action<RosterDragDropContainer, RosterEntryBig> OnDropCancel = (a, b) => { };
    public System.Action<RosterDragDropContainer, RosterEntryBig> OnReplacedEntry = (a, b) => { };

    public bool isLocked = false;

    #region Public Methods

    /// <summary>
    /// If the slot holds another entry, it is replaced by a fresh draggable copy of that player in
    /// inactiveGrid. Then currentEntry takes the dropped entry.
    /// </summary>
    public void DropEntry(RosterEntryBig rosterEntry) 
    {
        if (currentEntry != null && currentEntry != rosterEntry)
        {
            Destroy(currentEntry.gameObject);
            GameObject go = NGUITools.AddChild(inactiveGrid.gameObject, entryPrefab);
            RosterEntryBig newRosterEntry = go.GetComponent<RosterEntryBig>();
            // currentEntry.Player is still readable here because Unity's Destroy takes effect at
            // the end of the frame.
            newRosterEntry.Init(currentEntry.Player, DisplayType.Dragable, inactiveGrid.gameObject);
            OnReplacedEntry(this, newRosterEntry);
            inactiveGrid.GetComponent<UIGrid>().Reposition();
            containerGrid.GetComponent<UIGrid>().Reposition();
        }
        if (displayType == DisplayType.PositionAndInfo) 
        {
            // Re-initialises the entry with this container as its owner.
            rosterEntry.Init(rosterEntry.Player, this, DisplayType.PositionAndInfo);
        }
        if(slotDefinition != null && position != PlayerPosition.Bench)
        {
            slotDefinition.SetActive(false);
        }

        // Fires before currentEntry is reassigned, so handlers still see the previous value of
        // currentEntry.
        OnDroppedEntry(this, rosterEntry);
        currentEntry = rosterEntry;
    }

    public void RequestDrop(RosterEntryBig rosterEntry, GameObject surface)
    {
        StartCoroutine(CheckForConfirmation(rosterEntry, surface));
    }

    public void ConfirmChoice(ProceedChoice choice)
    {
        proceedChoice = choice;
        waitForChoice = false;
    }

    #endregion

    #endregion

    #region private

    private ProceedChoice proceedChoice = ProceedChoice.Continue;
    private bool waitForChoice = false;

    private IEnumerator CheckForConfirmation(RosterEntryBig rosterEntry, GameObject surface)
    {
        // Only waitForChoice is reset here; proceedChoice keeps whatever the previous request or
        // ConfirmChoice left, so an unconfirmed drop follows the last choice.
        waitForChoice = false;

        if (playerSpecialization != PlayerSpecialization.None && rosterEntry.Player.specialization != playerSpecialization)
        {
            OnDropCancel(this, rosterEntry);
            rosterEntry.CancelDrop(this, defaultContainer.gameObject);
            yield break;
        }

        if (needsDropConfirmation)
        {
            waitForChoice = true;
            OnDropConfirm(this, rosterEntry);
        }

        while (waitForChoice)
        {
            // Waits one frame per pass until ConfirmChoice clears waitForChoice.
            yield return null;
        }

        if (surface == defaultContainer)
        {
            proceedChoice = ProceedChoice.Cancel;
        }

        if (proceedChoice == ProceedChoice.Cancel)
        {
            rosterEntry.CancelDrop(this, defaultContainer.gameObject);
        }
        else
        {
            DropEntry(rosterEntry);
            rosterEntry.ConfirmDrop(this, surface);
        }
    }
    #endregion
}
