/*
 * Runs the team management hub. OnRun registers a back-only nav handle, builds the panel and a
 * single click listener, then either follows a deep link or shows a one-time tutorial, and starts
 * the click loop. Each button launches a child command through ActivateCommand, which hides the
 * panel. HandleOnComplete destroys the child when it finishes and restores the panel, refreshing
 * achievements after training or combine. SwitchToDeepLink lets a caller redirect a running
 * instance, tearing down any active child first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;

public class TeamManagementCommand : TypedBaseCommand<TeamManagementCommand>
{
    public enum Result { MainMenu, Training }
    public Result result;

    private DeepLink deepLink;
    private BaseCommand activeCommand;
    private TeamManagementPanel managementPanel;
    private AchievementsFTEPanel achievementFTEPanel;
    private MenuNavCommand.NavHandle navHandle;
    private ClickListener click;

    public static TeamManagementCommand Create(BaseCommand parent, DeepLink deeplink)
    {
        var command = Create(parent);
        command.deepLink = deeplink;
        return command;
    }

    protected override void OnRun()
    {
        TeamManagement();
    }

    /// <summary>
    /// The child is unsubscribed before its Exit so HandleOnComplete cannot run for it through this
    /// subscription. A null link shows the hub panel again instead.
    /// </summary>
    public void SwitchToDeepLink(DeepLink deepLink)
    {
        CreateHandle();
        if (activeCommand != null)
        {
            activeCommand.OnComplete -= HandleOnComplete;
            activeCommand.Exit();
            activeCommand.Destroy();
            activeCommand = null;
        }
        if (deepLink != null)
        {
            this.deepLink = deepLink;
            HandleDeepLink();
        }
        else if (managementPanel != null)
        {
            managementPanel.Hide(false);
        }        
    }

    private void TeamManagement()
    {
        CreateHandle();
        managementPanel = TeamManagementPanel.Create();
        managementPanel.Init();
        // This one listener is shared by ShowAnFTE and ManageTeam.
        click = managementPanel.CreateClickListener();
        if (deepLink != null)
        {
            HandleDeepLink();
        }
        else
        {
            StartCoroutine(ShowAnFTE());
        }
        StartCoroutine(ManageTeam());
    }

    private IEnumerator AchievementProgressUpdate()
    {
        var uncollectedRequest = new HasUncollectedAchievementsRequest();
        var erc = ExecuteRequestCommand.Create(this, uncollectedRequest, "Checking for Achievement Progress");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            Exit();
            yield return 1;
        }
    }

    private IEnumerator ManageTeam()
    {
        // Button clicks are handled only after the achievement check has finished.
        yield return StartCoroutine(UpdateAchievements());
        while (true)
        {
            yield return StartCoroutine(click);
            var clickTarget = click.Pop();
            if (clickTarget == managementPanel.lineupButton.gameObject)
            {
                ActivateCommand(RosterCommand.Create(this, RosterCommand.SingleActiveSection.Lineup));
            }
            if (clickTarget == managementPanel.trainingButton.gameObject)
            {
                Training();
            }
            if (clickTarget == managementPanel.combineButton.gameObject)
            {
                // Locked features show a tooltip instead of launching their command; the skills
                // gate works the same way below.
                if (UserLogic.UpgradeUnlocked)
                {
                    Combine();
                }
                else
                {
                    managementPanel.UpgradeLockedTooltip();
                }
            }
            if (clickTarget == managementPanel.editTeamButton.gameObject)
            {
                ActivateCommand(EditTeamCommand.Create(this));
            }
            if (clickTarget == managementPanel.historyButton.gameObject)
            {
                ActivateCommand(GameHistoryCommand.Create(this));
            }
            if (clickTarget == managementPanel.skillsButton.gameObject)
            {
                if (SkillsLogic.ShouldLockSkills)
                {
                    managementPanel.SkillsLockedTooltip();
                }
                else
                {
                    managementPanel.Hide(true);
                    Skills();
                }
            }
        }        
    }

    private IEnumerator UpdateAchievements()
    {
        // Update achievement progress
        yield return StartCoroutine(AchievementProgressUpdate());
    }
    
    /// <summary>
    /// Shows at most one tutorial, with the pack tutorial taking priority. The back button is
    /// hidden while it waits for a single click. Only the pack tutorial records completion here,
    /// under its story progress key.
    /// </summary>
    private IEnumerator ShowAnFTE()
    {
        if (FTELogic.ShowPackFTE)
        {
            HideNav();
            managementPanel.PackFTE();
            yield return StartCoroutine(click);
            StoryProgressHelper.SetInt(StoryProgressKeys.packOpeningFTE, 1);
            managementPanel.EndPackFTE();
            ShowNav();
            yield break;
        }
        if (SkillsLogic.ShouldShowSkillsFTE)
        {
            HideNav();
            managementPanel.SkillsFTE();
            yield return StartCoroutine(click);
            managementPanel.EndSkillsFTE();
            ShowNav();
            yield break;
        }
    }

    private void HideNav()
    {
        navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    private void ShowNav()
    {
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    /// <summary>
    /// A TeamManagementDeepLink only shows the hub panel and keeps the link. Other link types hide
    /// the panel and start their command. Combine and Skills read the deepLink field, so it is
    /// cleared only after they have run, and later button clicks give them null.
    /// </summary>
    private void HandleDeepLink()
    {
        if (deepLink is TeamManagementDeepLink)
        {
            if (managementPanel != null)
            {
                managementPanel.Hide(false);
            }            
        }
        else
        {
            managementPanel.Hide(true);
            if (deepLink is CombineDeepLink) Combine();
            if (deepLink is TrainingDeepLink) Training();
            if (deepLink is SkillDeepLink) Skills();
            deepLink = null;
        }
    }

    /// <summary>
    /// Builds a fresh TrainingDeepLink each time, so player is null unless passed in, as when
    /// combine asks to train a player.
    /// </summary>
    private void Training(PlayerResult player = null)
    {
        var deepLink = new TrainingDeepLink();
        deepLink.player = player;
        ActivateCommand(TrainingCommand.Create(this, deepLink));
    }

    private void Combine()
    {
        ActivateCommand(CombinePlayersCommand.Create(this, deepLink as CombineDeepLink));
    }

    private void Skills()
    {
        ActivateCommand(SkillsCommand.CreateWithDeepLink(this, deepLink as SkillDeepLink));
    }

    /// <summary>
    /// The completion handler is attached before Run, so a child that completes during Run is still
    /// handled.
    /// </summary>
    private void ActivateCommand(BaseCommand command)
    {
        managementPanel.Hide(true);
        command.OnComplete += HandleOnComplete;
        activeCommand = command;
        command.Run();
    }

    /// <summary>
    /// Example: a combine ending with Training starts a TrainingCommand and returns, leaving the
    /// panel hidden. Ending with MainMenu sets result and notifies completion but still falls
    /// through to re-initialize and show the panel. Any other child just restores the panel.
    /// </summary>
    private void HandleOnComplete(BaseCommand command)
    {
        command.OnComplete -= HandleOnComplete;
        command.Destroy();
        if (activeCommand == command) activeCommand = null;
        if (command is CombinePlayersCommand)
        {
            var combineCommand = command as CombinePlayersCommand;
            managementPanel.RefreshUpgradeIndicator();
            if (combineCommand.result == CombinePlayersCommand.Result.Training)
            {
                Training(combineCommand.PlayerToTrain);                
                return;
            }
            if (combineCommand.result == CombinePlayersCommand.Result.MainMenu)
            {
                result = Result.MainMenu;
                NotifyComplete();
            }

            if (combineCommand.result == CombinePlayersCommand.Result.TeamManagement)
            {
                StartCoroutine(UpdateAchievements());
            } 
        } else if (command is TrainingCommand) {
            StartCoroutine(UpdateAchievements());            
        }
        managementPanel.Init();
        managementPanel.Hide(false);
    }

    private void OnBackButton()
    {
        Exit();
    }

    /// <summary>
    /// Builds a new handle on each call. Back exits the hub, and the streak timer template and
    /// creator name are added on top of back-only.
    /// </summary>
    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        navHandle.creator = gameObject.name;
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy()
    {
        if (managementPanel != null)
        {
            managementPanel.Destroy();
        }
    }
}
