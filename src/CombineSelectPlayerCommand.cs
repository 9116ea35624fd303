/*
 * Runs the stage where the user picks the player to upgrade. It first waits for
 * RefreshPlayerStreaksCommand and sets the tutorial prompts. It then builds the selection panel
 * from the definition's combine type and allPlayers. A click loop sorts clicks by object name:
 * info buttons open PlayerInfoCommand, and tab clicks switch tabs. Anything else is taken as a
 * player entry, which becomes the target and ends the command with AddCards. The back button exits
 * with the default result, Back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Baseball.DAO.Results;


public class CombineSelectPlayerCommand : TypedBaseCommand<CombineSelectPlayerCommand> {
    public Result result;
    public CombinePlayersCommand.CombineDefinition combineDefinition;
    /// <summary>
    /// The parent sets this before Run, and DetermineFTE uses it after the streak refresh.
    /// </summary>
    public CombineFTEPanel ftePanel { get; set; }
    private CombinePlayerSelectPanel selectPanel;
    private MenuNavCommand.NavHandle navHandle;

    public static CombineSelectPlayerCommand Create(BaseCommand parent, CombinePlayersCommand.CombineDefinition combineDefinition) {
        CombineSelectPlayerCommand command = Create(parent);
        command.combineDefinition = combineDefinition;
        return command;
    }

    protected override void OnRun() {
        CreateHandle();
        StartCoroutine(SelectPlayer());
    }

    private IEnumerator SelectPlayer() {
        var refreshStreaksCommand = RefreshPlayerStreaksCommand.Create(this);
        yield return StartCoroutine(refreshStreaksCommand.RunAndWait());
        refreshStreaksCommand.Destroy();

        DetermineFTE();

        selectPanel = CombinePlayerSelectPanel.Create();
        selectPanel.Init(combineDefinition.combineType, combineDefinition.allPlayers);
        ClickListener click = selectPanel.CreateClickListener();
        while(true) {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            // Names are checked in order, so a name starting with PlayerInfo wins over one
            // containing Tab. Every other target is assumed to carry a PlayerSelectEntrySmall.
            if(clickTarget.name.StartsWith("PlayerInfo")) {
                PlayerSelectEntrySmall entry = clickTarget.GetComponentInParent<PlayerSelectEntrySmall>();
                // Entries without a player are ignored.
                if(entry == null || entry.Player == null) {
                    continue;
                }
                // The panel is hidden while the info screen runs and shown again afterwards, and
                // then the loop resumes.
                selectPanel.Hide(true);
                PlayerInfoCommand infoCommand = PlayerInfoCommand.Create(this, entry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
                yield return StartCoroutine(infoCommand.RunAndWait());
                infoCommand.Destroy();
                selectPanel.Hide(false);
            } else if(clickTarget.name.Contains("Tab")) {
                selectPanel.OnTabChange();
            } else {
                combineDefinition.selectedPlayer = clickTarget.GetComponent<PlayerSelectEntrySmall>().Player;
                result = Result.AddCards;
                NotifyComplete();
            }
        }
    }

    /// <summary>
    /// New users also lose the back button here. Unlike the card stage, this method never sets the
    /// combineFTE flag.
    /// </summary>
    private void DetermineFTE() {
        if(StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE) == false) {
            if(StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE)) {
                ftePanel.SelectPlayerExistingUser(true);
            } else {
                ftePanel.SelectPlayer(true);
                navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
                MenuNavCommand.Instance.UpdateHandle(navHandle);
            }
        }
    }

    private void CreateHandle() {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void OnBackButton() {
        Exit();
    }

    protected override void OnExit() {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    /// <summary>
    /// Switches off both prompts on the parent's FTE panel, then destroys the selection panel.
    /// </summary>
    protected override void OnDestroy() {
        if(ftePanel != null) {
            ftePanel.SelectPlayer(false);
            ftePanel.SelectPlayerExistingUser(false);
        }
        if(selectPanel != null) {
            selectPanel.Destroy();
        }
    }

    public enum Result {
        Back,
        AddCards
    }
}
