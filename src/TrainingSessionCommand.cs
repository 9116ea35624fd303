/*
 * Runs the training screen for one selected player. It builds the training panel from the shared
 * TrainingDefinition, then loops on clicks and dispatches each one by the clicked object's name or
 * identity. Training sends the usable card ids to the server, animates card and bonus effects onto
 * the player shell panel in a fixed order, and writes the trained player back into the definition.
 * A rename listener runs beside the click loop. Card selection swaps the training panel for the
 * add-card panel, so playerTrainingPanel is null for that time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingSessionCommand : TypedBaseCommand<TrainingSessionCommand>
{
    /// <summary>
    /// Shared with the panels and passed to the add-cards command. Training and the bonus effects
    /// read its selectedCards list, which is cleared after a successful train.
    /// </summary>
    public TrainingCommand.TrainingDefinition trainingDefinition;
    public StoreCommand storeCommand;
    private PlayerRenameCommand renameCommand;
    private PlayerShellPanel playerShellPanel;
    private PlayerTrainingPanel playerTrainingPanel;
    private TrainingAddCardPanel addCardPanel;
    private PlayerSkillsFTEPanel skillsFTEPanel;
    public TrainingAddCardsCommand addCardsCommand;
    public CombinePlayersCommand combineCommand;
    private MenuNavCommand.NavHandle navHandle;
    /// <summary>
    /// CalculateTotalBonus clears and refills this with the active skill buffs from the training
    /// response, and PlayPlayerSkillBonusEffects reads it afterwards.
    /// </summary>
    List<BuffResult> buffsToApply = new List<BuffResult>();
    /// <summary>
    /// CalculateTotalBonus replaces this with the clubhouse perks for the selected cards, and it is
    /// then handed to the shell panel's clubhouse bonus animation.
    /// </summary>
    List<BuffResult> clubhouseBuffsToApply = new List<BuffResult>();
    
    private int CardCount
    {
        get
        {
            return trainingDefinition.selectedCards != null ? trainingDefinition.selectedCards.Count : 0;
        }
    }

    /// <summary>
    /// The shell panel and definition must be set here before the command runs, because OnRun and
    /// the click loop read both. The command destroys the shell panel in OnDestroy.
    /// </summary>
    public static TrainingSessionCommand Create(BaseCommand parent, PlayerShellPanel shellPanel, TrainingCommand.TrainingDefinition trainingDefinition)
    {
        TrainingSessionCommand command = TrainingSessionCommand.Create(parent);
        command.playerShellPanel = shellPanel;

        command.trainingDefinition = trainingDefinition;
        
        return command;
    }

    /// <summary>
    /// The nav handle is created first because BackToSession, started from the click loop, may hide
    /// its back button for the training FTE.
    /// </summary>
    protected override void OnRun()
    {
        CreateHandle();

        CreateTrainingPanel();
        StartCoroutine(ChooseTrainingSession());
    }

    /// <summary>
    /// Destroys any existing training panel before building a fresh one from the current
    /// definition, so repeated calls leave only one panel.
    /// </summary>
    void CreateTrainingPanel()
    {
        if (playerTrainingPanel != null)
            playerTrainingPanel.Destroy();

        playerTrainingPanel = PlayerTrainingPanel.Create(trainingDefinition.selectedPlayer);
        playerTrainingPanel.Init(trainingDefinition);
    }

    void CreateAddCardsPanel()
    {
        if (addCardPanel != null)
            addCardPanel.Destroy();

        addCardPanel = TrainingAddCardPanel.Create();
        addCardPanel.Init(trainingDefinition);
    }

    private void HandleOnComplete(BaseCommand command)
    {
        command.OnComplete -= this.HandleOnComplete;
        command.Destroy();
    }

    /// <summary>
    /// Waits for the training panel to transition in and starts the rename flow without waiting for
    /// it. It then handles one click per pass. A fresh listener is made each pass because card
    /// selection can rebuild the panel.
    /// </summary>
    private IEnumerator ChooseTrainingSession()
    {
        // transition in
        yield return StartCoroutine(BackToSession());
        
        StartCoroutine(RenameFlow());

        while (true)
        {
            // wait for click
            var click = playerTrainingPanel.CreateClicklistener();
            yield return StartCoroutine(click);

            GameObject clickTarget = click.Pop();

            // A click with no target is ignored and the loop waits again.
            if (clickTarget == null)
            {
                continue;
            }
            // Player entries are matched by name prefix, and the loop resumes only after the
            // player info screen closes.
            if (clickTarget.name.StartsWith("PlayerSelectEntry"))
            {
                yield return StartCoroutine(ShowPlayerInfo(clickTarget));
                continue;
            }
            else if (clickTarget.name == "ButtonTrain")
            {
                yield return StartCoroutine(Train());
                continue;
            }
            else if (clickTarget == playerTrainingPanel.trainMoreButton.gameObject)
            {
                playerTrainingPanel.TrainMore(trainingDefinition);
                continue;
            }
            else if (clickTarget.name == "FTETrain")
            {
                // The first-time training button stores the FTE key and restores the back button
                // before training, so BackToSession does not show the FTE again.
                ReleaseFTE();
                yield return StartCoroutine(Train());
                continue;
            }
            else if (clickTarget.name == "ButtonCombine")
            {
                var dpLink = new CombineDeepLink();
                dpLink.player = trainingDefinition.selectedPlayer;
                ApplicationCommand.instance.MenuDeeplinkInterject(dpLink);
                continue;
            }
            else if (clickTarget.name == "ButtonRelease")
            {
                // The card holder sits two levels above the release button. A card is removed only
                // while it is still selected, so a repeated release changes nothing.
                TrainingCardHolder cardHolder = clickTarget.transform.parent.parent.GetComponent<TrainingCardHolder>();
                if (trainingDefinition.selectedCards.Contains((cardHolder.Card)))
                {
                    trainingDefinition.selectedCards.Remove(cardHolder.Card);
                    playerTrainingPanel.RefreshDisplay(trainingDefinition);
                    playerTrainingPanel.CancelCard(cardHolder);
                    click = playerTrainingPanel.CreateClicklistener();
                }
                continue;
            }
            else if (clickTarget.name == "ButtonBonus")
            {
                playerTrainingPanel.ShowBonusSection(true);
                // Opening the bonus section switches the nav to the template without the streak
                // timer, and closing it below restores the timer.
                navHandle = MenuNavCommand.TemplateNoStreakTimer(navHandle);
                MenuNavCommand.Instance.UpdateHandle(navHandle);
                continue;
            }
            else if (clickTarget.name == "ButtonCloseBonus")
            {
                playerTrainingPanel.ShowBonusSection(false);
                navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
                MenuNavCommand.Instance.UpdateHandle(navHandle);
                continue;
            }
            else if (clickTarget.name == "ButtonStore")
            {
                Store();
                continue;
            }
            else if (clickTarget == playerTrainingPanel.skillsButton.gameObject)
            {
                // Unlike the other branches this one does not continue, so the target is also
                // checked for a card selector below.
                Skills();
            }
            
            // Any other target that carries a TrainingCardSelector opens the add-cards flow.
            // Targets without one are ignored.
            var cardSelector = clickTarget.GetComponent<TrainingCardSelector>();
            if (cardSelector != null)
            {
                yield return StartCoroutine(TrainingCardSelection());
            }
        }


    }
    
    /// <summary>
    /// Builds the add-card panel before the training panel leaves. It then destroys the training
    /// panel and sets it to null, which the null checks in RenameFlow rely on. After the add-cards
    /// command finishes, BackToSession rebuilds the training panel from the definition and removes
    /// the add-card panel.
    /// </summary>
    private IEnumerator TrainingCardSelection()
    {
        CreateAddCardsPanel();


        yield return StartCoroutine(playerTrainingPanel.TransitionPanelOut());
        playerTrainingPanel.Destroy();
        playerTrainingPanel = null;


        // call to training cards
        addCardsCommand = TrainingAddCardsCommand.Create(this, addCardPanel, playerShellPanel, trainingDefinition);
        yield return StartCoroutine(addCardsCommand.RunAndWait());


        yield return StartCoroutine(BackToSession());
    }

    void Skills()
    {
        // Deep links to the skills screen for the selected player, with the ability chosen by
        // SkillsLogic.
        var dpLink = new SkillDeepLink(trainingDefinition.selectedPlayer, SkillsLogic.DeepLinkAbility(trainingDefinition.selectedPlayer));
        ApplicationCommand.instance.MenuDeeplinkInterject(dpLink);
    }

    private void Store()
    {
        playerTrainingPanel.Hide(true);
        playerShellPanel.Hide(true);
        var dpLink = new StoreDeepLink();
        ApplicationCommand.instance.MenuDeeplinkInterject(dpLink);
    }
    
    /// <summary>
    /// Disposes any finished add-cards command, rebuilds the training panel and starts its
    /// transition in without waiting, so it overlaps the add-card panel's transition out. Until the
    /// trainingFTE key is stored, the back button is hidden and the FTE is shown. When addCardPanel
    /// is null, the coroutine ends at once.
    /// </summary>
    private IEnumerator BackToSession()
    {
        if (addCardsCommand != null)
        {
            addCardsCommand.Destroy();
            addCardsCommand = null;
        }

        CreateTrainingPanel();
        StartCoroutine(playerTrainingPanel.TransitionPanelIn());

        if (StoryProgressHelper.HasKey(StoryProgressKeys.trainingFTE) == false)
        {
            navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
            MenuNavCommand.Instance.UpdateHandle(navHandle);
            playerTrainingPanel.ShowFTE();
        }

        if (addCardPanel != null)
        {
            yield return StartCoroutine(addCardPanel.TransitionPanelOut());
            addCardPanel.Destroy();
            addCardPanel = null;
        }
    }
    
    /// <summary>
    /// Storing the trainingFTE key makes BackToSession skip the FTE from now on.
    /// </summary>
    private void ReleaseFTE()
    {
        playerTrainingPanel.ReleaseFTE();
        navHandle.backButtonState = MenuNavCommand.ButtonState.Visible;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        StoryProgressHelper.SetInt(StoryProgressKeys.trainingFTE, 1);
    }

    /// <summary>
    /// Sends one card's effect from the card to its attribute. If the card's attribute maps to
    /// index 0, 1 or 2, the effect flies only there. In that case the card is cancelled and false
    /// is returned if that attribute is maxed. If the card maps to none of the three indices, it is
    /// cancelled when every attribute is maxed; otherwise one effect goes to each attribute not yet
    /// maxed.
    /// </summary>
    private bool PlayTrainingCardEffects(TrainingCardResult cardResult)
    {
        // This will show the training card effect go to the attribute on the player panel
        Transform startTransform = playerTrainingPanel.GetCardTransform(cardResult);
        PlayerResult player = playerShellPanel.SelectedPlayer;
        TrainingCardHolder cardHolder = playerTrainingPanel.GetCardHolderFromCardResult(cardResult);
        for (int i = 0; i < 3; i++)
        {
            if (player.AttributeToIndex(cardResult.attribute) == i)
            {
                if (player.AttributeMaxed(i))
                {
                    playerTrainingPanel.CancelCard(cardHolder);
                    return false;
                }
                playerTrainingPanel.CreateTrainingCardEffects(startTransform, playerShellPanel.GetAttributeTarget(i), TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(cardResult.value, false)).PlayTweenAndDelete();
                return true;
            }
        }
        if (player.AllAttributesMaxed())
        {
            playerTrainingPanel.CancelCard(cardHolder);
            return false;
        }
        for (int j = 0; j < 3; j++)
        {
            if (!player.AttributeMaxed(j))
            {
                playerTrainingPanel.CreateTrainingCardEffects(startTransform, playerShellPanel.GetAttributeTarget(j), TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(cardResult.value, false)).PlayTweenAndDelete();
            }
        }
        return true;

    }

    private IEnumerator PlayCardHandBonusEffects()
    {
        // This will show the training card effect go to the card hand bonus on the player panel
        int bonusAmount = (int) (TrainingLogic.GetCardHandBonusMultiplier(trainingDefinition.selectedCards) * 100);
        if (bonusAmount == 0)
        {
            yield break;
        }
        Transform startTransform = playerTrainingPanel.bonusAmount.gameObject.transform;
        PlayBonusEffects(startTransform, bonusAmount);
        playerTrainingPanel.HideBonusDisplay();
    }
    
    private IEnumerator PlayColdStreakBonusEffects()
    {
        // This will show the training card effect go to the cold streak bonus on the player panel
        if (!playerShellPanel.SelectedPlayer.IsColdStreak)
        {
            yield break;
        }
        int bonusAmount = (int)(ApplicationSession.Instance.settings.coldStreakTrainingBonus * 100);
        Transform target = playerShellPanel.coldStreakTarget;
        PlayBonusEffects(target, bonusAmount);
    }

    private IEnumerator PlayMLBPlayerBonusEffects()
    {
        // This will show the training card effect go to the mlb player bonus on the player panel
        if (playerShellPanel.SelectedPlayer.playerType != PlayerType.MLB)
        {
            yield break;
        }
        int bonusAmount = (int)(ApplicationSession.Instance.settings.mlbPlayerTrainingModifier * 100);
        Transform target = playerShellPanel.mlbLogoTarget;
        PlayBonusEffects(target, bonusAmount);
    }

    /// <summary>
    /// Walks the buffs saved by CalculateTotalBonus and skips inactive ones. A StellarWorkout buff
    /// plays the panel's animation and waits for it. A ColdWorkout buff sends its amount as a
    /// percentage from the buff target. Other buff types play nothing here.
    /// </summary>
    private IEnumerator PlayPlayerSkillBonusEffects()
    {
        // This will show the training card effect go to the player skill bonus on the player panel
        foreach (var buff in buffsToApply)
        {
            if (!buff.IsActive)
                continue;

            if (buff.effectType == BuffEffectType.StellarWorkout)
            {
                yield return StartCoroutine(playerTrainingPanel.StellarWorkout());
                continue;
            }

            if (buff.effectType == BuffEffectType.ColdWorkout)
            {
                int bonusAmount = (int)(buff.amount * 100);
                Transform target = playerShellPanel.buffTarget;
                PlayBonusEffects(target, bonusAmount);
            }
        }
    }

    /// <summary>
    /// Adds up the hand multiplier, the cold streak and MLB bonuses when they apply, each active
    /// skill buff from skillProcs, and each clubhouse perk. It also refills both buff lists, so it
    /// must run before the skill and clubhouse effects. For example, a 0.10 hand, a 0.05 MLB
    /// modifier and one 0.10 buff give 0.25.
    /// </summary>
    private float CalculateTotalBonus(ApplyTrainingCardsRequest applyCardsRequest)
    {
        // Calculate all the bonuses that the player received and return it as a float
        float totalBonus = 0;
        totalBonus += TrainingLogic.GetCardHandBonusMultiplier(this.trainingDefinition.selectedCards);
        if (playerShellPanel.SelectedPlayer.IsColdStreak)
        {
            totalBonus += (float)ApplicationSession.Instance.settings.coldStreakTrainingBonus;
        }
        if (playerShellPanel.SelectedPlayer.playerType == PlayerType.MLB)
        {
            totalBonus += (float)ApplicationSession.Instance.settings.mlbPlayerTrainingModifier;
        }

        buffsToApply.Clear();
        foreach (var skill in applyCardsRequest.response.result.skillProcs)
        {
            // Skill procs without an active buff for the player are skipped and add nothing.
            var PCB = SkillsLogic.GetActivePlayerBuff(trainingDefinition.selectedPlayer, skill);
            if (PCB == null)
                continue;

            buffsToApply.Add(PCB);
            totalBonus += (float)PCB.amount;
        }

        clubhouseBuffsToApply = TrainingLogic.GetClubhousePerksForCards(applyCardsRequest.response.result.player, trainingDefinition.selectedCards);
        foreach (BuffResult PCB in clubhouseBuffsToApply)
        {
            totalBonus += (float)PCB.amount;
        }

        return totalBonus;
    }

    private float ClubhouseBuffs(PlayerBase player)
    {
        if (player.role == PlayerRole.Batter)
        {
            return ClubhousePerksLogic.ClubhouseBatterBuffs;
        }
        return ClubhousePerksLogic.ClubhousePitcherBuffs;
    }

    /// <summary>
    /// Sends one bonus label to each of the three attributes that is not maxed and has at least one
    /// selected card aimed at it or any combo card. For example, cards for attributes 0 and 2 only,
    /// with attribute 2 maxed, give a single effect to attribute 0. It reads selectedCards, so it
    /// must run before they are cleared.
    /// </summary>
    private void PlayBonusEffects(Transform startTransform, int bonusAmount)
    {
        // This will show the training card bonus effect go to the attribute on the player panel
        for (int i = 0; i < 3; i++)
        {
            List<TrainingCardResult> trainingCards = new List<TrainingCardResult>();
            foreach (var card in trainingDefinition.selectedCards)
            {
                if (TrainingLogic.IsComboCard(card) || playerShellPanel.SelectedPlayer.AttributeToIndex(card.attribute) == i)
                {
                    trainingCards.Add(card);
                }
            }
            if (trainingCards.Count < 1)
            {
                continue;
            }
            if (playerShellPanel.SelectedPlayer.AttributeMaxed(i))
            {
                continue;
            }
            playerTrainingPanel.CreateTrainingCardEffects(startTransform, playerShellPanel.GetAttributeTarget(i), TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(bonusAmount, true)).PlayTweenAndDelete();
        }
    }

    /// <summary>
    /// Hides all nav and disables the train button while the request runs. Only usable card ids are
    /// sent. Multi-attribute cards are dropped when every attribute is maxed, and any card is
    /// dropped when its attribute index is maxed. The full selection still drives the effects in
    /// HandleTrainedPlayer.
    /// </summary>
    private IEnumerator Train()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        // Remove the back button
        playerTrainingPanel.DisableTrainButton();
        PlayerResult player = this.trainingDefinition.selectedPlayer;
        List<long> allCardIds = new List<long>();
        foreach (TrainingCardResult result in this.trainingDefinition.selectedCards)
        {
            // is multiattribute and player has all attributes maxed.. should never happen but just in case
            if (result.IsMultiAttribute && player.AllAttributesMaxed())
            {
                continue;
            }
            // is not multiattribute and player has card attribute maxed
            if (player.AttributeMaxed(player.AttributeToIndex(result.attribute)))
            {
                continue;
            }
            allCardIds.Add(result.id);
        }

        ApplyTrainingCardsRequest applyCardsRequest = new ApplyTrainingCardsRequest();
        applyCardsRequest.args.playerId = this.trainingDefinition.selectedPlayer.id;
        applyCardsRequest.args.trainingCardIds = allCardIds;
        ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, applyCardsRequest, "TRAINING PLAYER");
        yield return StartCoroutine(erc.RunAndWait());
        erc.Destroy();

        if (erc.result != ExecuteRequestCommand.Result.Success)
        {
            // On failure the nav and train button are restored and the selected cards stay as they were.
            navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
            navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
            MenuNavCommand.Instance.UpdateHandle(navHandle);
            playerTrainingPanel.RefreshDisplay(trainingDefinition);
            yield break;
        }

        PlayerResult trainedPlayer = applyCardsRequest.response.result.player;

        yield return StartCoroutine(HandleTrainedPlayer(player, trainedPlayer, applyCardsRequest));


        // skill FTE training flow
        if (SkillsLogic.ShowSkillsFTEAfterPlayerGainedASkillFromTraining(trainingDefinition.selectedPlayer))
        {
            playerTrainingPanel.trainMoreButton.gameObject.SetActive(false);
            ShowSkillsFTE();
        }
        else
        {
            navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
            navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
            MenuNavCommand.Instance.UpdateHandle(navHandle);
        }
    }

    /// <summary>
    /// Plays the training in a fixed order. Card effects fly to the attributes, the bars fill to
    /// the cards' share of the gain, then each bonus plays and the bars fill to the full gain. The
    /// cards' share is 1 / (1 + totalBonus): at 0.25 the bars first stop at 0.8. The definition is
    /// updated last because the bonus effects still read selectedCards.
    /// </summary>
    private IEnumerator HandleTrainedPlayer(PlayerResult oldPlayer, PlayerResult newPlayer, ApplyTrainingCardsRequest applyCardsRequest)
    {
        playerShellPanel.PreTraining();
        yield return StartCoroutine(playerTrainingPanel.PlayBonusIntroEffects());
        foreach (TrainingCardResult result in this.trainingDefinition.selectedCards)
        {
            this.PlayTrainingCardEffects(result);
        }
        playerTrainingPanel.ClearCards();
        yield return new WaitForSeconds(1.0f); // Waiting for card effects to make it to player shell

        float totalBonus = CalculateTotalBonus(applyCardsRequest);
        float bonusFraction = totalBonus / (1 + totalBonus);
        float cardsFraction = 1.0f - bonusFraction;

        yield return StartCoroutine(playerShellPanel.AnimateProgressBars(newPlayer, cardsFraction));
        // With no bonus, cardsFraction is already 1.0, so the bars show the full gain and the
        // bonus effects are skipped.
        if (totalBonus > 0)
        {
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(this.PlayCardHandBonusEffects());
            yield return StartCoroutine(this.PlayColdStreakBonusEffects());
            yield return StartCoroutine(this.PlayMLBPlayerBonusEffects());
            yield return StartCoroutine(this.PlayPlayerSkillBonusEffects());
            yield return StartCoroutine(playerShellPanel.PlayClubhousePerkBonusEffects(clubhouseBuffsToApply));
            yield return StartCoroutine(playerShellPanel.AnimateProgressBars(newPlayer, 1.0f));
        }

        // The trained player replaces the selected one, and the card list is reloaded from
        // TrainingLogic.CardsByType before the panels refresh.
        TrainingLogic.HandleTraining(applyCardsRequest, newPlayer);
        this.trainingDefinition.selectedCards.Clear();
        this.trainingDefinition.allCards = TrainingLogic.CardsByType;
        this.trainingDefinition.selectedPlayer = newPlayer;
        this.trainingDefinition.UpdateFromTrainedPlayer(newPlayer);
        yield return StartCoroutine(playerShellPanel.PostTraining(newPlayer));
        playerTrainingPanel.UpdateCards(this.trainingDefinition);
        playerTrainingPanel.RefreshDisplayAfterTraining(this.trainingDefinition);
    }

    private IEnumerator ShowPlayerInfo(GameObject clickTarget)
    {
        // Only targets with a PlayerInfoEntry open the info screen. Both panels stay hidden while
        // it runs and are shown again after it is destroyed.
        PlayerInfoEntry playerInfo = clickTarget.GetComponent<PlayerInfoEntry>();
        if (playerInfo == null)
        {
            yield break;
        }
        this.HidePanels(true);
        PlayerInfoCommand playerInfoCommand = PlayerInfoCommand.Create(this, playerInfo.Player, ApplicationSession.Instance.activeUser.team.logoSku);
        yield return StartCoroutine(playerInfoCommand.RunAndWait());
        playerInfoCommand.Destroy();
        this.HidePanels(false);
    }


    /// <summary>
    /// The skills FTE panel is kept in a field so OnDestroy can remove it, and the start of the FTE
    /// is recorded.
    /// </summary>
    void ShowSkillsFTE()
    {
        skillsFTEPanel = PlayerSkillsFTEPanel.Create();
        skillsFTEPanel.ShowSkillTraining();

        SkillsLogic.RecordFTEStart();
    }

    /// <summary>
    /// Runs for the life of the command beside the click loop and reuses one rename listener. The
    /// training panel is null during card selection, hence the checks. The rename command is given
    /// OnBackButton, which exits this command. PopAll discards clicks queued during a rename so
    /// they do not start another one.
    /// </summary>
    private IEnumerator RenameFlow()
    {
        var click = playerShellPanel.GetRenameClickListener();

        while (true)
        {
            yield return StartCoroutine(click);
            if (playerTrainingPanel != null)
                playerTrainingPanel.HidePanelForPlayerRename(true);

            renameCommand = PlayerRenameCommand.Create(this, playerShellPanel, OnBackButton);
            yield return StartCoroutine(renameCommand.RunAndWait());
            renameCommand.Destroy();

            if (playerTrainingPanel != null)
                playerTrainingPanel.HidePanelForPlayerRename(false);
            click.PopAll();
        }

    }


    /// <summary>
    /// Only valid while the training panel exists, as both panels are dereferenced.
    /// </summary>
    private void HidePanels(bool hide)
    {
        playerShellPanel.Hide(hide);
        playerTrainingPanel.Hide(hide);
    }


    private void OnCenterPlayer(GameObject go)
    {
        trainingDefinition.selectedPlayer = go.GetComponent<PlayerInfoEntry>().Player;
    }


    void OnBackButton()
    {
        Exit();
    }

    /// <summary>
    /// The back action exits the command. The handle starts with only the back button and the
    /// streak timer.
    /// </summary>
    private void CreateHandle()
    {
        this.navHandle = new MenuNavCommand.NavHandle();

        this.navHandle.onBack = this.OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        // the background is clickable if there are no navhandles
        MenuNavCommand.Instance.DestroyHandle(this.navHandle);
        base.OnExit();
    }

    /// <summary>
    /// Destroys every panel still held, including the shell panel received in Create.
    /// </summary>
    protected override void OnDestroy()
    {
        if(playerTrainingPanel != null)
        {
            playerTrainingPanel.Destroy();
        }

        if (addCardPanel != null)
        {
            addCardPanel.Destroy();
        }

        if (playerShellPanel != null)
        {
            playerShellPanel.Destroy();
        }

        if (skillsFTEPanel != null)
        {
            skillsFTEPanel.Destroy();
        }
    }
}
