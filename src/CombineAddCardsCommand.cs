/*
 * Runs the card-picking stage of a player combine. It builds a shell panel for the target player
 * and a combine panel, then runs two click loops side by side: one for renaming, and one for
 * selecting cards and pressing buttons. The selection loop adds and removes PlayerCardHolder
 * entries in combineDefinition, which the parent CombinePlayersCommand also holds, so the parent
 * sees the changes. Pressing combine checks currency and ranks and plays the trade sequence. It
 * then either shows a simulated outcome or sends a CombinePlayersRequest and animates success or
 * failure by comparing ranks. The command ends by setting result and calling NotifyComplete, or
 * through the back button, which exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Baseball.DAO.Results;


public class CombineAddCardsCommand : TypedBaseCommand<CombineAddCardsCommand> {
    /// <summary>
    /// The parent reads this once the command completes. It stays at its default, Back, when the
    /// command ends through the back button or a failed request.
    /// </summary>
    public Result result;
    public CombinePlayersCommand.CombineDefinition combineDefinition;
    /// <summary>
    /// The parent's back handler checks this and ignores back presses while it is non-null.
    /// </summary>
    public StoreCommand storeCommand;
    /// <summary>
    /// The parent sets this after Create and before Run, because DetermineFTE uses it during OnRun.
    /// </summary>
    public CombineFTEPanel ftePanel { get; set; }

    private PlayerRenameCommand renameCommand;
    /// <summary>
    /// SelectCards replaces this with the combine panel's listener, and TradeCards detaches the
    /// consumed cards from it.
    /// </summary>
    private ClickListener click = new ClickListener();
    /// <summary>
    /// This is the card whose tradeable-asset tooltip is open. A second tap on the same card only
    /// hides the tooltip, and a tap on another card moves it there.
    /// </summary>
    private PlayerCardHolder lastHolderShowingTooltip;
    private PlayerShellPanel playerShellPanel;
    private PlayerCombinePanel playerCombinePanel;
    /// <summary>
    /// CreateHandle creates this and OnExit destroys it. DetermineFTE and ShowBackButton change its
    /// back-button state and push it with UpdateHandle.
    /// </summary>
    private MenuNavCommand.NavHandle navHandle;

    public static CombineAddCardsCommand Create(BaseCommand parent, CombinePlayersCommand.CombineDefinition combineDefinition) {
        CombineAddCardsCommand command = Create(parent);
        command.combineDefinition = combineDefinition;
        return command;
    }

    /// <summary>
    /// CreateHandle runs first because DetermineFTE may hide the back button on navHandle. Both
    /// panels must exist before the coroutines start reading their listeners and buttons.
    /// </summary>
    protected override void OnRun() {
        CreateHandle();

        playerShellPanel = PlayerShellPanel.Create(combineDefinition.selectedPlayer);
        playerShellPanel.InitUpgrade(StringTable.GetExpandedString("combine.players"));

        playerCombinePanel = PlayerCombinePanel.Create();
        playerCombinePanel.Init(combineDefinition);

        DetermineFTE();
        StartCoroutine(RenameFlow());
        StartCoroutine(SelectCards());
    }

    /// <summary>
    /// This does anything only while the combine tutorial flag is unset. Existing users get a
    /// shorter prompt, and the flag is set at once. New users get the full prompt with the back
    /// button hidden, and TradeCards sets the flag after a successful request.
    /// </summary>
    private void DetermineFTE() {
        if(StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE) == false) {
            if(StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE)) {
                ftePanel.CombineExistingUser(true);
                StoryProgressHelper.SetBool(StoryProgressKeys.combineFTE, true);
            } else {
                ftePanel.Combine(true);
                navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
                MenuNavCommand.Instance.UpdateHandle(navHandle);
                StartCoroutine(ShowTradeButtonArrowFTE());
            }
        }
    }

    /// <summary>
    /// Each frame, this refreshes the trade-button arrow from whether the combine button is
    /// enabled. The loop has no exit and stops only when the command's coroutines stop.
    /// </summary>
    private IEnumerator ShowTradeButtonArrowFTE() {
        while(true) {
            ftePanel.TapTradeButton(playerCombinePanel.combineButton.isEnabled);
            yield return null;
        }
    }

    /// <summary>
    /// Each iteration waits for one click and tests the target in turn. First it checks for a card
    /// to add, then for a button inside a card (release, warning or tooltip), then for one of the
    /// panel buttons.
    /// </summary>
    private IEnumerator SelectCards() {
        click = playerCombinePanel.CreateClickistener();
        PlayerCardHolder holder;
        while(true) {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            if(clickTarget == null) {
                continue;
            }
            holder = clickTarget.GetComponent<PlayerCardHolder>();
            if(holder != null) {
                // Don't select if same player is already in the list
                if(combineDefinition.selectedCards.Find(p => p.Player == holder.Player)) {
                    continue;
                }
                // Remove the last selected card if user has already selected maximum
                if(combineDefinition.selectedCards.Count > 3) {
                    PlayerCardHolder cardToRemove = combineDefinition.selectedCards[3];
                    cardToRemove.Deselect(false, PlayerCardHolder.Scale.Smaller, 1.0f);
                    combineDefinition.selectedCards.Remove(cardToRemove);
                }
                combineDefinition.selectedCards.Add(holder);
                holder.Select(PlayerCardHolder.SelectionType.Removeable, PlayerCardHolder.Scale.Custom, playerCombinePanel.playerCardSelectedScale);
                playerCombinePanel.UpdateCount(combineDefinition.selectedCards.Count);
            }

            // The search starts from the target's parent and goes upward, so a click on a button
            // inside a card resolves to that card's holder.
            holder = clickTarget.transform.parent.GetComponentInParent<PlayerCardHolder>();
            if(holder != null) {
                if(clickTarget == holder.releaseButton.gameObject) {
                    holder.Deselect(false, PlayerCardHolder.Scale.Smaller, 1.0f);
                    combineDefinition.RemoveSelectedCard(holder.Player);
                    playerCombinePanel.UpdateCount(combineDefinition.selectedCards.Count);
                } else if(clickTarget == holder.upgradeWarning) {
                    // A card ranked below the target gets the low-rank text; otherwise the
                    // low-attribute text is used.
                    string message = (holder.Player.rank < combineDefinition.selectedPlayer.rank) ? StringTable.GetExpandedString("combine.warning.lowRankSource") : StringTable.GetExpandedString("combine.warning.lowAttributeSource");
                    yield return StartCoroutine(playerShellPanel.ShowUpgradeWarningMessage(message));
                } else if(clickTarget == holder.tradeableAsset.gameObject) {
                    // Any open tooltip is closed before a new one is shown. Tapping the card that
                    // already shows it only closes it and skips the rest of this iteration.
                    if(lastHolderShowingTooltip != null) {
                        lastHolderShowingTooltip.tradeableAssetTweener.Hide();
                        if(lastHolderShowingTooltip == holder) {
                            lastHolderShowingTooltip = null;
                            continue; // Only hide
                        }
                    }
                    lastHolderShowingTooltip = holder;
                    holder.tradeableAssetTweener.Show();
                }
            }

            // Open training
            if(clickTarget == playerCombinePanel.skillButton.gameObject) {
                // This records the tutorial start and asks the application to jump to the skills
                // screen for the target player, with the ability chosen by SkillsLogic.
                SkillsLogic.RecordFTEStart();
                SkillDeepLink sLink = new SkillDeepLink(combineDefinition.selectedPlayer
                    , SkillsLogic.DeepLinkAbility(combineDefinition.selectedPlayer));
                ApplicationCommand.instance.MenuDeeplinkInterject(sLink);
            }


            // Do tradein
            if(clickTarget == playerCombinePanel.combineButton.gameObject) {
                // The cost scales with the card count. For example, a combineCost of 100 with
                // three cards needs 300 Basic currency.
                int combineCost = combineDefinition.selectedPlayer.combineCost * combineDefinition.selectedCards.Count;
                // When funds are short, both panels are handed to InsufficientFundsCommand to
                // hide, and the loop goes back to waiting without combining.
                if(!GameLogic.HasEnoughCurrency(combineCost, CurrencyType.Basic)) {
                    List<BasePanel> panelsToHide = new List<BasePanel>();
                    panelsToHide.Add(playerShellPanel);
                    panelsToHide.Add(playerCombinePanel);
                    InsufficientFundsCommand fundsCommand = InsufficientFundsCommand.Create(this, CurrencyType.Basic, panelsToHide);
                    yield return StartCoroutine(fundsCommand.RunAndWait());
                    fundsCommand.Destroy();
                    continue;
                }

                // Confirmation is asked only when some card outranks the target. Only an explicit
                // No cancels; any other result goes ahead.
                if(ShowCombineWarning()) {
                    ConfirmationCommand confirm = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, ConfirmationCommand.ButtonLabels(StringTable.GetExpandedString("button.cancel"), StringTable.GetExpandedString("button.combine")), StringTable.GetExpandedString("combine.combineIntoLowerPlayer"), StringTable.GetExpandedString("combine.confirmCombine"), StringTable.GetExpandedString("combine.confirmCombine"));
                    yield return StartCoroutine(confirm.RunAndWait());
                    confirm.Destroy();
                    if(confirm.Result == ConfirmationCommand.ConfirmationResult.No) {
                        continue;
                    }
                }

                // Hide back button and trade button arrow(FTE) while doing trade sequence
                ShowBackButton(false);
                playerCombinePanel.ShowTradeButton(false);
                
                yield return StartCoroutine(playerCombinePanel.TradeSequence());

                // In simulate mode the outcome comes from the panel's flag and no request is sent,
                // so the selection and the listener are left as they were.
                if(playerCombinePanel.simulateOnly) {
                    if(playerCombinePanel.simulateResultIsSuccess) {
                        // Upgrade success!
                        yield return StartCoroutine(UpgradeSuccess(combineDefinition.selectedPlayer));
                    } else {
                        // Upgrade failed.
                        yield return StartCoroutine(UpgradeUnsuccessful(combineDefinition.selectedPlayer));
                    }
                } else {
                    // Trade!
                    yield return StartCoroutine(TradeCards());
                    // A fresh listener is needed because TradeCards detached the consumed cards
                    // from the old one.
                    click = playerCombinePanel.CreateClickistener();
                }
            } else if(clickTarget == playerCombinePanel.storeButton.gameObject) {
                // Both panels are hidden before the store deep link takes over the menu.
                playerCombinePanel.Hide(true);
                playerShellPanel.Hide(true);

                var storeDeeplink = new StoreDeepLink();
                ApplicationCommand.instance.MenuDeeplinkInterject(storeDeeplink);
            } else if(clickTarget == playerCombinePanel.continueButton.gameObject) {
                // Continue and Training end the command, and the parent chooses the next step from
                // result.
                result = Result.Continue;
                NotifyComplete();
            } else if(clickTarget == playerCombinePanel.trainingButton.gameObject) {
                result = Result.Training;
                NotifyComplete();
            }
        }
    }

    // Do the trade
    private IEnumerator TradeCards() {
        // The request carries the target id plus the id of every selected card that has a player.
        // Each card and its release button are detached from the listener while the ids are
        // gathered.
        CombinePlayersRequest combineRequest = new CombinePlayersRequest();
        combineRequest.args.targetPlayerId = combineDefinition.selectedPlayer.id;
        List<long> tradeInPlayerIds = new List<long>();

        // Ask service to do the dirty work
        foreach(PlayerCardHolder holder in combineDefinition.selectedCards) {
            if(holder.Player != null) {
                tradeInPlayerIds.Add(holder.Player.id);
            }
            click.Detach(holder.gameObject);
            click.Detach(holder.releaseButton);
        }
        combineRequest.args.sourcePlayerIds = tradeInPlayerIds;

        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, combineRequest, "Combining Players");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();
        // On failure the command completes with result unchanged, which is Back unless it was set
        // earlier, so the parent treats this as a back step.
        if(erc.result != ExecuteRequestCommand.Result.Success) {
            NotifyComplete();
            yield break;
        }
        // A successful combine also ends the tutorial for new users.
        if(StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE) == false) {
            StoryProgressHelper.SetBool(StoryProgressKeys.combineFTE, true);
        }

        // This is read from the roster before HandleCombinePlayers processes the response, so
        // oldPlayer reflects the roster as it stood before that call.
        PlayerResult oldPlayer = RosterLogic.GetPlayerById(combineRequest.response.result.player.id);
        PlayerResult newPlayer = combineRequest.response.result.player;
        RosterLogic.HandleCombinePlayers(combineRequest);
        // The target now points at the returned player, so later cost and skill checks use the
        // updated data.
        combineDefinition.selectedPlayer = newPlayer;

        // Success means the rank strictly rose. For example, rank 2 going to 3 plays the level-up,
        // while rank 2 staying at 2 takes the progress-bar path.
        bool upgradeSuccess = oldPlayer.rank < newPlayer.rank;
        if(upgradeSuccess) {
            yield return StartCoroutine(UpgradeSuccess(newPlayer));
        } else {
            yield return StartCoroutine(UpgradeUnsuccessful(newPlayer));
        }
    }

    /// <summary>
    /// This plays the VFX and the success message, then hides the card grid and animates the
    /// level-up. After the panel's delay it updates the shell and clears the selection. The buttons
    /// shown at the end depend on whether the player has unspent ability points.
    /// </summary>
    private IEnumerator UpgradeSuccess(PlayerResult newPlayer) {
        playerShellPanel.ShowUpgradeVFX();
        yield return StartCoroutine(playerCombinePanel.ShowUpgradeSuccessMessage());
        playerCombinePanel.cardGrid.gameObject.SetActive(false);

        playerShellPanel.AnimateLevelUp(newPlayer);

        yield return new WaitForSeconds(playerCombinePanel.delayAfterLevelUpAnim);
        playerShellPanel.UpdatePlayer(newPlayer);
        combineDefinition.selectedCards.Clear();

        if(SkillsLogic.CountOfAllAvailableAbilityPoints(combineDefinition.selectedPlayer) > 0) {
            playerCombinePanel.RemindOfSkills();
            playerCombinePanel.ShowTripleButtons();
        } else {
            playerCombinePanel.ShowPostUpgradeButtons();
        }
    }

    /// <summary>
    /// Instead of a level-up, this shows progress toward the next rank and then resets the combine
    /// panel for another round.
    /// </summary>
    private IEnumerator UpgradeUnsuccessful(PlayerResult newPlayer) {
        playerShellPanel.ShowProgressBars(true);

        yield return StartCoroutine(playerCombinePanel.ShowUpgradeUnSuccessfulMessage());
        yield return StartCoroutine(playerShellPanel.AnimateProgressBars(newPlayer, 1f));

        yield return new WaitForSeconds(playerCombinePanel.delayAfterLevelUpAnim);
        playerShellPanel.ShowProgressBars(false);
        playerShellPanel.UpdatePlayer(newPlayer);

        playerCombinePanel.ResetGameObjectState();

        // The reserve list is reloaded from RosterLogic and the selection cleared, so the next
        // card grid is built from the roster after the combine.
        combineDefinition.allTargetPlayers = RosterLogic.AllReservePlayers.ToList();
        combineDefinition.selectedCards.Clear();

        yield return new WaitForSeconds(playerCombinePanel.delayAfterHideUnsuccessMsg);

        if(SkillsLogic.CountOfAllAvailableAbilityPoints(combineDefinition.selectedPlayer) > 0) {
            playerCombinePanel.RemindOfSkills();
            playerCombinePanel.ShowDoubleButtons();
        } else {
            // With no ability points, the card grid is rebuilt and the back button, hidden during
            // the trade, is shown again.
            playerCombinePanel.ShowPlayerCards();
            playerCombinePanel.InitCards(combineDefinition);
            ShowBackButton(true);
        }
    }

    /// <summary>
    /// Makes the player of the clicked PlayerInfoEntry the target and rebuilds the cards from the
    /// updated definition.
    /// </summary>
    private void OnPlayerSelection(GameObject go) {
        PlayerInfoEntry playerInfo = go.GetComponent<PlayerInfoEntry>();
        PlayerResult player = playerInfo.Player;
        if(player.id != combineDefinition.selectedPlayer.id) {
            for(int i = 0; i < combineDefinition.selectedCards.Count; i++) {
                if(combineDefinition.selectedCards[i].Player.id == combineDefinition.selectedPlayer.id) {
                    combineDefinition.selectedCards.RemoveAt(i);
                    break;
                }
            }
        }
        combineDefinition.selectedPlayer = player;
        playerCombinePanel.InitCards(combineDefinition);
    }

    /// <summary>
    /// Returns true as soon as any selected card outranks the target. An empty selection returns
    /// false.
    /// </summary>
    private bool ShowCombineWarning() {
        foreach(PlayerCardHolder holder in combineDefinition.selectedCards) {
            if(holder.Player.rank > combineDefinition.selectedPlayer.rank) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This loop watches the rename button alongside SelectCards, and its local listener shadows
    /// the click field.
    /// </summary>
    private IEnumerator RenameFlow() {
        ClickListener click = playerShellPanel.GetRenameClickListener();
        while(true) {
            yield return StartCoroutine(click);
            // The combine panel stays hidden while PlayerRenameCommand runs. That command is given
            // OnBackButton.
            playerCombinePanel.HidePanelForPlayerRename(true);

            renameCommand = PlayerRenameCommand.Create(this, playerShellPanel, OnBackButton);
            yield return StartCoroutine(renameCommand.RunAndWait());
            renameCommand.Destroy();

            playerCombinePanel.HidePanelForPlayerRename(false);
            // Clicks queued during the rename are discarded so they do not start another rename.
            click.PopAll();
        }
    }

    private void OnBackButton() {
        Exit();
    }

    /// <summary>
    /// Back exits this command, and the templates add the soft-currency and streak-timer displays.
    /// </summary>
    private void CreateHandle() {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateSoftCurrency(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void ShowBackButton(bool show) {
        navHandle.backButtonState = show ? MenuNavCommand.ButtonState.Visible : MenuNavCommand.ButtonState.Hidden;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
    }

    /// <summary>
    /// The nav handle is released on exit; the panels are released in OnDestroy.
    /// </summary>
    protected override void OnExit() {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    protected override void OnDestroy() {
        // Clears both tutorial prompts on the shared FTE panel, which the parent owns and
        // destroys.
        if(ftePanel != null) {
            ftePanel.Combine(false);
            ftePanel.CombineExistingUser(false);
        }
        if(playerShellPanel != null) {
            playerShellPanel.Destroy();
        }
        if(playerCombinePanel != null) {
            playerCombinePanel.Destroy();
        }
    }

    /// <summary>
    /// Back is the default value, so the parent sees it whenever nothing sets result.
    /// </summary>
    public enum Result {
        Back,
        Continue,
        Training
    }
}
