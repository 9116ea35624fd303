/*
 * Drives the combine flow as a chain of child commands: choose batter or pitcher, pick the target
 * player, then add cards. When a deep link names the player, it goes straight to adding cards. One
 * CombineDefinition created here is passed by reference to each child, which fills in the type,
 * target and selected cards. Each child reports to HandleOnComplete, which destroys it and starts
 * the next or previous stage based on its result. This command owns the FTE panel that every child
 * toggles. It ends when the type choice backs out, when training is requested, or on a back press
 * at the first stage or with a preselected player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Baseball.DAO.Results;
/*
  ___ ___  __  __ ___ ___ _  _ ___ 
 / __/ _ \|  \/  | _ ) __| \| | __|
| (_| (_) | |\/| | _ \ _|| .` | _| 
 \___\___/|_|  |_|___/___|_|\_|___|
 - Start of combine flow / First select type of combine
 */

public class CombinePlayersCommand : TypedBaseCommand<CombinePlayersCommand> {

    public enum Result {
        TeamManagement,
        MainMenu,
        Training
    }
    /// <summary>
    /// In the code here this is set only to Training, together with PlayerToTrain.
    /// </summary>
    public Result result;
    /// <summary>
    /// This is the child command currently running, which both the back handler and OnDestroy act
    /// on.
    /// </summary>
    private BaseCommand activeCommand;
    /// <summary>
    /// This is shared with every child, and CombineAddCardsCommand and CombineSelectPlayerCommand
    /// write to it directly.
    /// </summary>
    private CombineDefinition combineDefinition = new CombineDefinition();
    private CombineAddCardsCommand cardsCommand;
    private CombineFTEPanel ftePanel;
    private PlayerResult selectedPlayerToImprove;
    /// <summary>
    /// This is cleared after the card stage returns Back or Continue, so a later Setup starts from
    /// the type choice.
    /// </summary>
    private CombineDeepLink combineDeepLink;
    public PlayerResult PlayerToTrain { get; private set; }
    private MenuNavCommand.NavHandle navHandle;

    public static CombinePlayersCommand Create(BaseCommand parent, CombineDeepLink deepLink) {
        CombinePlayersCommand command = Create(parent);
        command.combineDeepLink = deepLink;
        return command;
    }

    protected override void OnRun() {
        CreateHandle();
        CreateFTEPanel();
        Setup();
    }

    private void CreateFTEPanel() {
        ftePanel = CombineFTEPanel.Create();
    }

    /// <summary>
    /// With a deep-linked player, the type and player stages are skipped and the type comes from
    /// the player's role. Otherwise allPlayers is loaded from the active user's roster for the
    /// selection stage.
    /// </summary>
    private void Setup() {
        if(combineDeepLink != null) {
            selectedPlayerToImprove = combineDeepLink.player;
        }

        if(selectedPlayerToImprove == null) {
            combineDefinition.allPlayers = ApplicationSession.Instance.activeUser.roster.players;
            ChooseType();
        } else {
            // Skip Choose Player Stage
            combineDefinition.selectedPlayer = selectedPlayerToImprove;
            combineDefinition.combineType = selectedPlayerToImprove.role;
            combineDefinition.allTargetPlayers = RosterLogic.AllReservePlayers.ToList();
            AddCards();
        }
    }

    private void ChooseType() {
        PlayerChoiceCommand cmd = PlayerChoiceCommand.Create(this, PlayerChoiceCommand.Choice.Combine);
        cmd.OnComplete += HandleOnComplete;
        cmd.ftePanel = ftePanel;
        activeCommand = cmd;
        activeCommand.Run();
    }

    private void Combine() {
        // Cards left from an earlier card stage are cleared before a new target is picked.
        combineDefinition.selectedCards.Clear();
        CombineSelectPlayerCommand cmd = CombineSelectPlayerCommand.Create(this, combineDefinition);
        cmd.OnComplete += HandleOnComplete;
        cmd.ftePanel = ftePanel;
        activeCommand = cmd;
        activeCommand.Run();
    }

    private void AddCards() {
        cardsCommand = CombineAddCardsCommand.Create(this, combineDefinition);
        cardsCommand.OnComplete += HandleOnComplete;
        // ftePanel is assigned before Run because the child reads it during OnRun.
        cardsCommand.ftePanel = ftePanel;
        activeCommand = cardsCommand;
        activeCommand.Run();
    }

    private void HandleOnComplete(BaseCommand command) {
        // The finished child is unsubscribed and destroyed before the next stage starts.
        command.OnComplete -= HandleOnComplete;
        command.Destroy();
        if(command is PlayerChoiceCommand) {
            PlayerChoiceCommand choiceCmd = activeCommand as PlayerChoiceCommand;
            // Back
            if(choiceCmd.result == PlayerChoiceCommand.Result.None) {
                Exit();
                return;
            }

            // Any result other than None, Batter or Pitcher keeps the previous type.
            if(choiceCmd.result == PlayerChoiceCommand.Result.Batter) {
                combineDefinition.combineType = PlayerRole.Batter;
            } else if(choiceCmd.result == PlayerChoiceCommand.Result.Pitcher) {
                combineDefinition.combineType = PlayerRole.Pitcher;
            }
            // The reserve list is reloaded each time a type is chosen.
            combineDefinition.allTargetPlayers = RosterLogic.AllReservePlayers.ToList();

            Combine();
        }

        if(command is CombineSelectPlayerCommand) {
            CombineSelectPlayerCommand selectCmd = command as CombineSelectPlayerCommand;
            // Back
            if(selectCmd.result == CombineSelectPlayerCommand.Result.Back) {
                ChooseType();
                return;
            }
            // The child holds the same definition object that Combine passed in, so this
            // assignment keeps that same reference.
            combineDefinition = selectCmd.combineDefinition;
            AddCards();
        }

        if(command is CombineAddCardsCommand) {
            CombineAddCardsCommand cardCmd = command as CombineAddCardsCommand;
            // Back
            if(cardCmd.result == CombineAddCardsCommand.Result.Back) {
                // A deep-linked flow falls back to the full flow starting from the type choice.
                if(combineDeepLink != null) {
                    combineDeepLink = null;
                    selectedPlayerToImprove = null;
                    Setup();
                } else {
                    Combine();
                }
                return;
            }
            // Combine successful or has more players to combine
            if(cardCmd.result == CombineAddCardsCommand.Result.Continue) {
                combineDeepLink = null;
                selectedPlayerToImprove = null;
                Setup();
                return;
            }

            if(cardCmd.result == CombineAddCardsCommand.Result.Training) {
                result = Result.Training;
                PlayerToTrain = combineDefinition.selectedPlayer;
                NotifyComplete();
                return;
            }
        }
    }

    private void OnBackButton() {
        // A preselected player ends the command here, so the branches below do not run.
        if(selectedPlayerToImprove != null) {
            NotifyComplete();
            return;
        }

        // Backing out before any child exists, or from the type choice, ends the command. While
        // the store is open, the press is ignored. Otherwise the active child is destroyed and the
        // previous stage starts.
        if(activeCommand == null || activeCommand is PlayerChoiceCommand) {
            NotifyComplete();
        } else if(cardsCommand != null && cardsCommand.storeCommand != null) {
            // Cancel back button when  StoreCommand is running
            return;
        } else {
            activeCommand.Destroy();
            if(activeCommand is CombineSelectPlayerCommand) {
                ChooseType();
            } else if(activeCommand is CombineAddCardsCommand) {
                Combine();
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

    private void ShowBackButton(bool show) {
        navHandle.backButtonState = show ? MenuNavCommand.ButtonState.Visible : MenuNavCommand.ButtonState.Hidden;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    protected override void OnExit() {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    /// <summary>
    /// This command owns and destroys the FTE panel; the children only switch its prompts off.
    /// </summary>
    protected override void OnDestroy() {
        if(activeCommand != null) {
            activeCommand.Destroy();
        }
        if(ftePanel != null) {
            ftePanel.Destroy();
        }
    }

    [System.Serializable]
    public class CombineDefinition {
        public PlayerRole combineType;
        public PlayerResult selectedPlayer;
        public List<PlayerResult> allPlayers = new List<PlayerResult>();
        public List<PlayerResult> allTargetPlayers = new List<PlayerResult>();
        public List<PlayerCardHolder> selectedCards = new List<PlayerCardHolder>();

        /// <summary>
        /// Matching is by player id, so a different PlayerResult instance for the same player still
        /// counts.
        /// </summary>
        public bool ContainsSelectedCard(PlayerResult result) {
            foreach(PlayerCardHolder holder in selectedCards) {
                if(holder.Player.id == result.id) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the first card with the player's id, and does nothing when none matches.
        /// </summary>
        public void RemoveSelectedCard(PlayerBase player) {
            for(int i = 0; i < selectedCards.Count; i++) {
                if(selectedCards[i].Player.id == player.id) {
                    selectedCards.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
