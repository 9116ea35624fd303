/*
 * Runs the batting and fielding lineup screen. It refreshes player streaks, shows a roster panel
 * over a LineupLogic, and then loops on clicks to open player info or the store. Pressing back
 * saves the lineup to the server when the panel reports a change. On success it copies the batting
 * order, fielding lineup and bench into the active user's session roster. While a drag is underway
 * the back button is disabled, and the nav handle lives from RunInternal until OnExit, when the
 * panel's drag handlers are unhooked and the panel is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RosterDefensiveCommand : TypedBaseCommand<RosterDefensiveCommand>
{
    /// <summary>
    /// Stays null until RunInternal creates it, which is why suspend, resume and destroy check it
    /// first.
    /// </summary>
    public RosterPanel rosterDefensivePanel;

    private PlayerInfoCommand infoCommand;

    private StoreCommand storeCommand;

    private ClickListener clickListener;

    private MenuNavCommand.NavHandle navHandle;

    public LineupLogic lineupLogic
    {
        get;
        private set;
    }

    /// <summary>
    /// The lineups argument may be null; RunInternal then builds a fresh LineupLogic for the panel.
    /// </summary>
    public static RosterDefensiveCommand Create(BaseCommand parent, LineupLogic lineups)
    {
        RosterDefensiveCommand rosterDefensiveCommand = TypedBaseCommand<RosterDefensiveCommand>.Create(parent);
        rosterDefensiveCommand.lineupLogic = lineups;
        return rosterDefensiveCommand;
    }

    protected override IEnumerator RunInternal()
    {
        // The panel is only built after the streak refresh has finished.
        RefreshPlayerStreaksCommand refreshStreaksCommand = TypedBaseCommand<RefreshPlayerStreaksCommand>.Create(this);
        yield return base.StartCoroutine(refreshStreaksCommand.RunAndWait());
        refreshStreaksCommand.Destroy();
        this.CreateHandle();
        if (this.lineupLogic == null)
        {
            this.lineupLogic = new LineupLogic();
        }
        this.rosterDefensivePanel = RosterPanel.Create();
        this.rosterDefensivePanel.OnDragStart += new Action(this.OnDragStart);
        this.rosterDefensivePanel.OnDragEnd += new Action(this.OnDragEnd);
        this.rosterDefensivePanel.Init(this.lineupLogic);
        // A single listener serves the whole loop: each yield waits for the next click, and Pop
        // returns the object that was clicked.
        ClickListener clickListener = this.rosterDefensivePanel.CreateClicklistener();
        while (true)
        {
            yield return base.StartCoroutine(clickListener);
            GameObject clickTarget = clickListener.Pop();
            // Objects named with the PlayerInfo prefix sit inside a roster entry. A click whose
            // entry or player is missing is ignored and the loop waits again.
            if (clickTarget.name.StartsWith("PlayerInfo"))
            {
                RosterEntryBig entry = clickTarget.GetComponentInParent<RosterEntryBig>();
                if (entry == null || entry.Player == null)
                {
                    continue;
                }
                // The panel is hidden while the info screen runs, then shown again, and only that
                // entry is redrawn from its player.
                this.rosterDefensivePanel.Hide(true);
                this.infoCommand = PlayerInfoCommand.Create(this, entry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
                yield return base.StartCoroutine(this.infoCommand.RunAndWait());
                this.infoCommand.Destroy();
                this.rosterDefensivePanel.Hide(false);
                this.rosterDefensivePanel.RefreshPlayerEntry(entry);
            }
            // The store button hides the panel and hands a store deep link to the application
            // command, after which the loop waits for the next click.
            if (clickTarget.name == "ButtonStore")
            {
                this.rosterDefensivePanel.Hide(true);
                StoreDeepLink storeLink = new StoreDeepLink();
                ApplicationCommand.instance.MenuDeeplinkInterject(storeLink);
            }
        }
    }

    /// <summary>
    /// The bench sent to the server is cut to the number of active bench slots. For example, with 5
    /// benched players and 3 slots, only the first 3 ids go in the request, while the session
    /// roster below keeps the full bench list.
    /// </summary>
    private IEnumerator SaveLineup()
    {
        if (!this.lineupLogic.hasChanged)
        {
            this.Exit();
        }
        SetTeamLineupRequest lineupRequest = new SetTeamLineupRequest();
        lineupRequest.args.battingLineup = this.lineupLogic.battingLineup;
        lineupRequest.args.fieldingLineup = this.lineupLogic.fieldingLineup;
        List<long> selectedBenchPlayers = new List<long>();
        int slotSize = UserLogic.GetNumberOfActiveBenchSlots();
        for (int i = 0; i < this.lineupLogic.bench.Count && i < slotSize; i++)
        {
            selectedBenchPlayers.Add(this.lineupLogic.bench[i]);
        }
        lineupRequest.args.bench = selectedBenchPlayers;
        ExecuteRequestCommand requestCommand = ExecuteRequestCommand.Create(this, lineupRequest, "Saving Lineup");
        yield return base.StartCoroutine(requestCommand.RunAndWait());
        requestCommand.Destroy();
        // On failure the session is left as it was and the back button is shown again with the
        // streak timer, so the player can stay on the screen or try leaving again.
        if (requestCommand.result != ExecuteRequestCommand.Result.Success)
        {
            this.navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
            this.navHandle = MenuNavCommand.TemplateStreakTimer(this.navHandle);
            MenuNavCommand.Instance.UpdateHandle(this.navHandle);
            yield break;
        }
        // The session roster is only updated after the server accepts the request, and the team is
        // replaced with the one returned in the response.
        ApplicationSession.Instance.activeUser.roster.battingLineup = this.lineupLogic.battingLineup;
        ApplicationSession.Instance.activeUser.roster.fieldingLineup = this.lineupLogic.fieldingLineup;
        ApplicationSession.Instance.activeUser.roster.bench = this.lineupLogic.bench;
        ApplicationSession.Instance.activeUser.team = lineupRequest.response.result.team;
        EventLogic.LogBattingOrderChange();
        this.Exit();
    }

    private void CreateHandle()
    {
        this.navHandle = new MenuNavCommand.NavHandle();
        this.navHandle.onBack = new Action(this.OnBackButton);
        this.navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        this.navHandle.currencyDisplay = MenuNavCommand.CurrencyFlags.None;
        this.navHandle = MenuNavCommand.TemplateStreakTimer(this.navHandle);
        MenuNavCommand.Instance.CreateHandle(this.navHandle);
    }

    /// <summary>
    /// Uses the panel's own change flag. When there are changes, all nav buttons are hidden while
    /// SaveLineup runs, and that method exits once the save succeeds.
    /// </summary>
    private void OnBackButton()
    {
        if (this.rosterDefensivePanel.HasLineupChanged)
        {
            this.navHandle = MenuNavCommand.TemplateAllHidden(this.navHandle);
            MenuNavCommand.Instance.UpdateHandle(this.navHandle);
            base.StartCoroutine(this.SaveLineup());
        }
        else
        {
            this.Exit();
        }
    }

    /// <summary>
    /// Only the first dragged item disables back, and OnDragEnd re-enables it only when no items
    /// remain. With overlapping drags, back therefore stays disabled until the last one ends.
    /// </summary>
    private void OnDragStart()
    {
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
    /// Suspending just hides the panel; its state and click loop are kept for OnResume.
    /// </summary>
    protected override void OnSuspend()
    {
        if (this.rosterDefensivePanel != null)
        {
            this.rosterDefensivePanel.Hide(true);
        }
    }

    protected override void OnResume()
    {
        if (this.rosterDefensivePanel != null)
        {
            this.rosterDefensivePanel.Hide(false);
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

    protected override void OnDestroy()
    {
        if (this.rosterDefensivePanel != null)
        {
            this.rosterDefensivePanel.OnDragStart -= new Action(this.OnDragStart);
            this.rosterDefensivePanel.OnDragEnd -= new Action(this.OnDragEnd);
            this.rosterDefensivePanel.Destroy();
        }
    }
}
