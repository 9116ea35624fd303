/*
 * Drives the roster screen. It sets up a back-only nav handle, asks the player to choose between
 * batters and pitchers, runs the matching sub-screen, and returns to the choice when that
 * sub-screen completes. Every child command reports through HandleOnComplete, which tells the
 * choice step apart from the sub-screens by type. This forms the loop choice, then sub-screen,
 * then choice again. Suspend and resume are passed to whichever sub-screen commands have been
 * created, and the nav handle lives from OnRun until OnExit.
 */
using Baseball.DAO;
using Baseball.DAO.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RosterCommand : TypedBaseCommand<RosterCommand>
{
    public enum SingleActiveSection
    {
        None,
        Lineup,
        Pitchers,
        Defense
    }

    public RosterCommand.SingleActiveSection singleActiveSection;

    private BaseCommand activeCommand;

    private RosterPitchersCommand pitchersCommand;

    private RosterDefensiveCommand defensiveCommand;

    private PlayerChoiceCommand playerChoiceCommand;

    private MenuNavCommand.NavHandle navHandle;

    /// <summary>
    /// Builds the command through the typed base factory and records the requested section before
    /// the caller runs it.
    /// </summary>
    public static RosterCommand Create(BaseCommand parent, RosterCommand.SingleActiveSection section)
    {
        RosterCommand rosterCommand = TypedBaseCommand<RosterCommand>.Create(parent);
        rosterCommand.singleActiveSection = section;
        return rosterCommand;
    }

    protected override void OnRun()
    {
        // The nav handle is created before the choice appears, so the back button is already wired
        // while the player is choosing.
        this.CreateHandle();
        this.PlayerChoice();
    }

    private void PlayerChoice()
    {
        this.playerChoiceCommand = PlayerChoiceCommand.Create(this, PlayerChoiceCommand.Choice.Roster);
        this.playerChoiceCommand.OnComplete += new Action<BaseCommand>(this.HandleOnComplete);
        this.playerChoiceCommand.Run();
    }

    /// <summary>
    /// Maps the choice result: Batter opens the lineup screen, Pitcher opens the pitching screen,
    /// and any other result goes through the back-button path.
    /// </summary>
    private IEnumerator Roster(PlayerChoiceCommand.Result result)
    {
        if (result == PlayerChoiceCommand.Result.Batter)
        {
            yield return base.StartCoroutine(this.ShowDefense());
        }
        else if (result == PlayerChoiceCommand.Result.Pitcher)
        {
            yield return base.StartCoroutine(this.ShowPitchers());
        }
        else
        {
            this.OnBackButton();
        }
    }

    private IEnumerator ShowPitchers()
    {
        this.pitchersCommand = TypedBaseCommand<RosterPitchersCommand>.Create(this);
        this.pitchersCommand.OnComplete += new Action<BaseCommand>(this.HandleOnComplete);
        // RunAndWait holds this coroutine until the sub-screen finishes, and the OnComplete
        // subscription above routes that completion into HandleOnComplete.
        yield return base.StartCoroutine(this.pitchersCommand.RunAndWait());
        this.pitchersCommand.Destroy();
    }

    private IEnumerator ShowDefense()
    {
        this.defensiveCommand = RosterDefensiveCommand.Create(this, null);
        this.defensiveCommand.OnComplete += new Action<BaseCommand>(this.HandleOnComplete);
        yield return base.StartCoroutine(this.defensiveCommand.RunAndWait());
        this.defensiveCommand.Destroy();
    }

    /// <summary>
    /// Destroys whichever child finished. A player-choice completion starts Roster with its result,
    /// while a pitchers or defense completion brings the player choice back up, which keeps the
    /// screen looping until back is pressed.
    /// </summary>
    private void HandleOnComplete(BaseCommand command)
    {
        command.Destroy();
        if (command is PlayerChoiceCommand)
        {
            PlayerChoiceCommand playerChoiceCommand = command as PlayerChoiceCommand;
            base.StartCoroutine(this.Roster(playerChoiceCommand.result));
        }
        else
        {
            this.PlayerChoice();
        }
    }

    /// <summary>
    /// Back only exits once a player choice command has been created; before PlayerChoice runs, a
    /// back press does nothing.
    /// </summary>
    private void OnBackButton()
    {
        if (this.playerChoiceCommand != null)
        {
            this.Exit();
        }
    }

    private void CreateHandle()
    {
        this.navHandle = new MenuNavCommand.NavHandle();
        this.navHandle.onBack = new Action(this.OnBackButton);
        // Each template takes the handle and returns an updated one, so they apply in order on top
        // of the onBack callback set above.
        this.navHandle = MenuNavCommand.TemplateAllowBackOnly(this.navHandle);
        this.navHandle = MenuNavCommand.TemplateStreakTimer(this.navHandle);
        MenuNavCommand.Instance.CreateHandle(this.navHandle);
    }

    protected override void OnSuspend()
    {
        if (this.pitchersCommand != null)
        {
            this.pitchersCommand.Suspend();
        }
        if (this.defensiveCommand != null)
        {
            this.defensiveCommand.Suspend();
        }
    }

    protected override void OnResume()
    {
        if (this.pitchersCommand != null)
        {
            this.pitchersCommand.Resume();
        }
        if (this.defensiveCommand != null)
        {
            this.defensiveCommand.Resume();
        }
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(this.navHandle);
        base.OnExit();
    }

    /// <summary>
    /// Destroys any sub-screen still referenced. The defense command's completion handler is
    /// removed first, so the destroyed command can no longer call back into HandleOnComplete.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this.pitchersCommand != null)
        {
            this.pitchersCommand.Destroy();
        }
        if (this.defensiveCommand != null)
        {
            this.defensiveCommand.OnComplete -= new Action<BaseCommand>(this.HandleOnComplete);
            this.defensiveCommand.Destroy();
        }
    }
}
