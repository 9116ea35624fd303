/*
 * Runs the pitching screen. After refreshing streaks it shows a pitchers panel with three lineup
 * toggles and loops on clicks for toggles, player info and the store. Dropping a pitcher on the
 * starter slot opens a warning panel. Once confirmed, the slot is filled on the server straight
 * away, both the panel and the session slot are updated, and the drop container is told whether to
 * keep or cancel the move. On back, if the panel reports lineup changes, every session pitcher
 * slot is sent to the server again before completion is signalled; drag events switch the back
 * button, and the nav handle and panel handlers are released on exit.
 */
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RosterPitchersCommand : TypedBaseCommand<RosterPitchersCommand>
{
    public enum LineUp
    {
        One,
        Two,
        Three
    }

    private RosterPitchersPanel rosterPitchersPanel;

    private PlayerInfoCommand infoCommand;

    private MenuNavCommand.NavHandle navHandle;

    private bool swappedPitcher = true;

    /// <summary>
    /// Exposes the swappedPitcher flag to callers.
    /// </summary>
    public bool DoWeNeedToSave
    {
        get
        {
            return this.swappedPitcher;
        }
    }

    /// <summary>
    /// The streak refresh completes before the nav handle and panel are created, so the panel is
    /// built after it.
    /// </summary>
    protected override IEnumerator RunInternal()
    {
        RefreshPlayerStreaksCommand refreshStreaksCommand = TypedBaseCommand<RefreshPlayerStreaksCommand>.Create(this);
        yield return base.StartCoroutine(refreshStreaksCommand.RunAndWait());
        refreshStreaksCommand.Destroy();
        this.CreateHandle();
        this.rosterPitchersPanel = RosterPitchersPanel.Create();
        this.rosterPitchersPanel.OnDragStart += new Action(this.OnDragStart);
        this.rosterPitchersPanel.OnDragEnd += new Action(this.OnDragEnd);
        // Waits one frame after creating the panel before the starter slot's drop event is hooked
        // and Init runs.
        yield return 1;
        this.rosterPitchersPanel.starterPitcherSlot.OnDropConfirm += new Action<RosterDragDropContainer, RosterEntryBig>(this.OnDropConfirm);
        this.rosterPitchersPanel.Init();
        ClickListener click = this.rosterPitchersPanel.CreateClickListener();
        while (true)
        {
            // One listener serves the whole loop: each yield waits for the next click, and Pop
            // returns the object that was clicked.
            yield return base.StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            // A toggle click only acts when that toggle is now on, so a click that leaves it off
            // is ignored. Each toggle forwards to the panel's matching method.
            if (clickTarget.name == "Toggle_Lineup1" && this.rosterPitchersPanel.lineup1Toggle.uiToggle.value)
            {
                this.OnToggle1();
            }
            if (clickTarget.name == "Toggle_Lineup2" && this.rosterPitchersPanel.lineup2Toggle.uiToggle.value)
            {
                this.OnToggle2();
            }
            if (clickTarget.name == "Toggle_Lineup3" && this.rosterPitchersPanel.lineup3Toggle.uiToggle.value)
            {
                this.OnToggle3();
            }
            // Objects named with the PlayerInfo prefix sit inside a roster entry. A click with no
            // entry or no player is skipped and the loop waits again.
            if (clickTarget.name.StartsWith("PlayerInfo"))
            {
                RosterEntryBig entry = clickTarget.GetComponentInParent<RosterEntryBig>();
                if (entry == null || entry.Player == null)
                {
                    continue;
                }
                // The panel is hidden while the info screen runs, then shown again, and only the
                // clicked entry is redrawn.
                this.rosterPitchersPanel.Hide(true);
                this.infoCommand = PlayerInfoCommand.Create(this, entry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
                yield return base.StartCoroutine(this.infoCommand.RunAndWait());
                this.infoCommand.Destroy();
                this.rosterPitchersPanel.Hide(false);
                this.rosterPitchersPanel.RefreshPlayerEntry(entry);
            }
            else if (clickTarget.name == "ButtonStore")
            {
                // The store button hides the panel and hands a store deep link to the application
                // command; the loop then waits for the next click.
                this.rosterPitchersPanel.Hide(true);
                StoreDeepLink storeLink = new StoreDeepLink();
                ApplicationCommand.instance.MenuDeeplinkInterject(storeLink);
            }
        }
    }

    private void OnToggle1()
    {
        this.rosterPitchersPanel.OnToggle1();
    }

    private void OnToggle2()
    {
        this.rosterPitchersPanel.OnToggle2();
    }

    private void OnToggle3()
    {
        this.rosterPitchersPanel.OnToggle3();
    }

    /// <summary>
    /// Back is ignored while a player info screen still has a live game object. Otherwise the slots
    /// are saved when the panel reports changes, and completion is notified directly when nothing
    /// changed. The owning RosterCommand reacts to that completion by showing the player choice
    /// again.
    /// </summary>
    private void OnBackButton()
    {
        if (this.infoCommand != null && this.infoCommand.gameObject != null)
        {
            return;
        }
        if (this.rosterPitchersPanel.lineupHasChanged)
        {
            this.navHandle = MenuNavCommand.TemplateAllHidden(this.navHandle);
            MenuNavCommand.Instance.UpdateHandle(this.navHandle);
            base.StartCoroutine(this.SavePitchersAndExit());
        }
        else
        {
            base.NotifyComplete();
        }
    }

    /// <summary>
    /// Sends one fill request for each non-null session slot, waiting for each before starting the
    /// next. A starter is sent only when the slot has one. A failed request is skipped and
    /// completion is still notified at the end. For example, with three slots where the second
    /// fails, the first and third are saved and the second keeps its session values.
    /// </summary>
    private IEnumerator SavePitchersAndExit()
    {
        // Walks a copy, since UpdatePitcherSlot replaces each saved slot in the session's list.
        foreach (PitcherSlotResult slotResult in ApplicationSession.Instance.pitcherSlots.ToArray())
        {
            if (slotResult == null)
            {
                continue;
            }
            FillPitcherSlotRequest fillSlotRequest = new FillPitcherSlotRequest();
            fillSlotRequest.args.slotId = slotResult.slotId;
            fillSlotRequest.args.relieverIds = slotResult.relieverIds;
            if (slotResult.starterId.HasValue)
            {
                fillSlotRequest.args.starterId = slotResult.starterId.Value;
            }
            ExecuteRequestCommand requestCommand = ExecuteRequestCommand.Create(this, fillSlotRequest, "Filling Pitcher Slot");
            yield return base.StartCoroutine(requestCommand.RunAndWait());
            requestCommand.Destroy();
            if (requestCommand.result == ExecuteRequestCommand.Result.Success)
            {
                // Only a successful response updates the stored slot and the team held in the
                // session.
                RosterLogic.UpdatePitcherSlot(fillSlotRequest.response.result);
                ApplicationSession.Instance.activeUser.team = fillSlotRequest.response.result.team;
            }
        }
        base.NotifyComplete();
    }

    /// <summary>
    /// The drop event only starts the confirmation coroutine; the container waits for
    /// ConfirmChoice, which is called at the end of ConfirmDrop.
    /// </summary>
    private void OnDropConfirm(RosterDragDropContainer container, RosterEntryBig entry)
    {
        base.StartCoroutine(this.ConfirmDrop(container, entry));
    }

    private IEnumerator ConfirmDrop(RosterDragDropContainer container, RosterEntryBig entry)
    {
        // The panel and all nav buttons are hidden while the warning is shown. The warning
        // receives the dropped player, the player currently in the slot, and the selected slot.
        this.rosterPitchersPanel.Hide(true);
        this.navHandle = MenuNavCommand.TemplateAllHidden(this.navHandle);
        MenuNavCommand.Instance.UpdateHandle(this.navHandle);
        StartingPitcherWarningPanel warningPanel = StartingPitcherWarningPanel.Create();
        warningPanel.Init(entry.Player, container.currentEntry.Player, this.rosterPitchersPanel.CurrentlySelectedSlot.slot);
        ClickListener click = warningPanel.CreateClicklistener();
        yield return base.StartCoroutine(click);
        GameObject clickTarget = click.Pop();
        // Only the continue button counts as confirmation; any other click cancels the drop.
        bool userConfirmedDrop = clickTarget == warningPanel.continueButton.gameObject;
        if (userConfirmedDrop)
        {
            // Each early exit below tears down the warning, shows the panel with back only, and
            // cancels the drop in the container.
            PitcherSlotResult slotResult = this.rosterPitchersPanel.CurrentlySelectedSlot.slot;
            // On the two early exits the warning panel is closed and the panel and nav are shown again.
            if (slotResult == null)
            {
                warningPanel.Destroy();
                this.rosterPitchersPanel.Hide(false);
                this.navHandle = MenuNavCommand.TemplateAllowBackOnly(this.navHandle);
                MenuNavCommand.Instance.UpdateHandle(this.navHandle);
                container.ConfirmChoice(RosterDragDropContainer.ProceedChoice.Cancel);
                yield break;
            }
            // The request makes the dropped player the starter and keeps the slot's existing
            // relievers.
            FillPitcherSlotRequest fillSlotRequest = new FillPitcherSlotRequest();
            fillSlotRequest.args.slotId = slotResult.slotId;
            fillSlotRequest.args.starterId = entry.Player.id;
            fillSlotRequest.args.relieverIds = slotResult.relieverIds;
            ExecuteRequestCommand requestCommand = ExecuteRequestCommand.Create(this, fillSlotRequest, "Filling Pitcher Slot");
            yield return base.StartCoroutine(requestCommand.RunAndWait());
            requestCommand.Destroy();
            if (requestCommand.result != ExecuteRequestCommand.Result.Success)
            {
                warningPanel.Destroy();
                this.rosterPitchersPanel.Hide(false);
                this.navHandle = MenuNavCommand.TemplateAllowBackOnly(this.navHandle);
                MenuNavCommand.Instance.UpdateHandle(this.navHandle);
                container.ConfirmChoice(RosterDragDropContainer.ProceedChoice.Cancel);
                yield break;
            }
            // Both the panel's slot and the session's slot are updated from the server result, so
            // the two agree.
            this.rosterPitchersPanel.UpdateSlot(fillSlotRequest.response.result.slot);
            RosterLogic.UpdatePitcherSlot(fillSlotRequest.response.result);
        }
        // This closing path is shared by a cancelled warning and a successful save. The container
        // is told to continue only when the player confirmed and the request succeeded.
        warningPanel.Destroy();
        this.rosterPitchersPanel.Hide(false);
        this.navHandle = MenuNavCommand.TemplateAllowBackOnly(this.navHandle);
        MenuNavCommand.Instance.UpdateHandle(this.navHandle);
        container.ConfirmChoice(userConfirmedDrop ? RosterDragDropContainer.ProceedChoice.Continue : RosterDragDropContainer.ProceedChoice.Cancel);
    }

    private void OnDragStart()
    {
        // Only the first dragged item disables back, and OnDragEnd re-enables it only when no
        // dragged items remain.
        if (UIDragDropItem.draggedItems.Count == 1)
        {
            this.navHandle.backButtonState = MenuNavCommand.ButtonState.Disabled;
            MenuNavCommand.Instance.UpdateHandle(this.navHandle);
        }
    }

    private void OnDragEnd()
    {
        if (UIDragDropItem.draggedItems.Count <= 0)
        {
            this.navHandle.backButtonState = MenuNavCommand.ButtonState.Enabled;
            MenuNavCommand.Instance.UpdateHandle(this.navHandle);
        }
    }

    /// <summary>
    /// Back is visible, next is hidden and no currency is shown, with the streak timer template
    /// applied last before the handle is registered.
    /// </summary>
    private void CreateHandle()
    {
        this.navHandle = new MenuNavCommand.NavHandle();
        this.navHandle.onBack = new Action(this.OnBackButton);
        this.navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        this.navHandle.nextButtonState = MenuNavCommand.ButtonState.Hidden;
        this.navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
        this.navHandle.enabledCurrencyButtons = MenuNavCommand.CurrencyFlags.None;
        this.navHandle = MenuNavCommand.TemplateStreakTimer(this.navHandle);
        MenuNavCommand.Instance.CreateHandle(this.navHandle);
    }

    protected override void OnSuspend()
    {
        if (this.rosterPitchersPanel != null)
        {
            this.rosterPitchersPanel.Hide(true);
        }
    }

    protected override void OnResume()
    {
        if (this.rosterPitchersPanel != null)
        {
            this.rosterPitchersPanel.Hide(false);
        }
    }

    /// <summary>
    /// Removes the nav handle, tears down the panel through OnDestroy, and then lets the base class
    /// finish exiting.
    /// </summary>
    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(this.navHandle);
        this.OnDestroy();
        base.OnExit();
    }

    /// <summary>
    /// Unhooks all three panel events, including the starter slot's drop confirmation, before
    /// destroying the panel.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this.rosterPitchersPanel != null)
        {
            this.rosterPitchersPanel.OnDragStart -= new Action(this.OnDragStart);
            this.rosterPitchersPanel.OnDragEnd -= new Action(this.OnDragEnd);
            this.rosterPitchersPanel.starterPitcherSlot.OnDropConfirm -= new Action<RosterDragDropContainer, RosterEntryBig>(this.OnDropConfirm);
            this.rosterPitchersPanel.Destroy();
        }
    }
}
