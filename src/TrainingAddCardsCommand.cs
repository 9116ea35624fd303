/*
 * Runs the card-picking step of training for one player by editing the selectedCards list of a
 * TrainingDefinition it shares with the parent TrainingCommand. OnRun registers a nav handle and
 * starts SelectCards. SelectCards prepares the panel and steps through AdvanceFTE while the
 * trainingFTE story key is missing. It then starts RenameFlow next to its own click loop. Card
 * clicks toggle selection, hold the list to five cards and refresh the next button through SetNav.
 * Back clears the selection before exiting, next keeps it, and OnExit sorts what remains by value.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class TrainingAddCardsCommand : TypedBaseCommand<TrainingAddCardsCommand>
{
    public TrainingCommand.TrainingDefinition trainingDefinition;

    private PlayerRenameCommand renameCommand;

    /* Command Routines */
    private TrainingAddCardPanel cardsPanel;
    private PlayerShellPanel playerShellPanel;
    private MenuNavCommand.NavHandle navHandle;

    /// <summary>
    /// Reuses a panel the caller already built; SelectCards still calls Init on it with this
    /// definition.
    /// </summary>
    public static TrainingAddCardsCommand Create(BaseCommand parent, TrainingAddCardPanel cardsPanel, PlayerShellPanel shellPanel, TrainingCommand.TrainingDefinition trainingDefinition)
    {
        TrainingAddCardsCommand result = Create(parent);
        result.trainingDefinition = trainingDefinition;
        result.cardsPanel = cardsPanel;
        result.playerShellPanel = shellPanel;

        return result;
    }

    public static TrainingAddCardsCommand Create(BaseCommand parent, PlayerShellPanel shellPanel, TrainingCommand.TrainingDefinition trainingDefinition)
    {
        TrainingAddCardsCommand result = Create(parent);
        result.trainingDefinition = trainingDefinition;
        result.playerShellPanel = shellPanel;

        return result;
    }

    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(SelectCards());
    }

    /// <summary>
    /// The parent TrainingCommand calls this after this command completes; nothing else here
    /// destroys the cards panel.
    /// </summary>
    public void DestroyPanel()
    {
        if(cardsPanel != null)
        {  
            cardsPanel.Destroy();
        }
    }

    /// <summary>
    /// A null list counts as zero cards.
    /// </summary>
    private int CardCount
    {
        get
        {
            return trainingDefinition.selectedCards != null ? trainingDefinition.selectedCards.Count : 0;
        }
    }

    IEnumerator SelectCards()
    {
        if(cardsPanel == null)
        {
            cardsPanel = TrainingAddCardPanel.Create();
        }
        cardsPanel.Init(trainingDefinition);

        StartCoroutine(cardsPanel.TransitionPanelIn());
        yield return 1; //wait 1 rendering frame to ensure txt coloring is correct

        // The fteClick object is active only while the trainingFTE key is absent. The card
        // listener and rename handling are not set up until every FTE step has been clicked
        // through.
        bool showFTE = !StoryProgressHelper.HasKey(StoryProgressKeys.trainingFTE);
        cardsPanel.fteClick.gameObject.SetActive(showFTE);
        if(showFTE)
        {
            yield return StartCoroutine(DetermineFTE());
        }

        // Runs as a separate coroutine so rename clicks are handled while this loop waits for card
        // clicks.
        StartCoroutine(RenameFlow());

        ClickListener click = cardsPanel.CreateClickListener();
        while(true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            // The click may land on a child of the card holder, so the parent is checked as well.
            TrainingCardHolder holder = clickTarget.GetComponent<TrainingCardHolder>();
            if(holder == null)
            {
                holder = clickTarget.transform.parent.GetComponent<TrainingCardHolder>();
            }

            if(holder != null)
            {
                holder.ToggleSelected();
                if(holder.IsSelected)
                {
                    // Keeps the list at five cards. When five or more are already held, the card
                    // at index 4 is deselected on the panel and removed, so the new card takes its
                    // place. Example: five held and a sixth clicked leaves the first four plus the
                    // new one.
                    if(trainingDefinition.selectedCards.Count > 4)
                    {
                        cardsPanel.DeselectCard(trainingDefinition.selectedCards[4]);
                        trainingDefinition.selectedCards.RemoveAt(4);
                    }
                    trainingDefinition.selectedCards.Add(holder.Card);
                    cardsPanel.UpdateCount(trainingDefinition.selectedCards.Count);
                    // Only a selection can finish this step; OnCardSelected decides whether the
                    // pick is complete.
                    OnCardSelected();
                }
                else
                {
                    trainingDefinition.selectedCards.Remove(holder.Card);
                    cardsPanel.UpdateCount(trainingDefinition.selectedCards.Count);
                }

                SetNav();
            }

            // Each filter button redraws the cards for one attribute and passes the current count;
            // ButtonAll uses TrainingCardAttribute.None.
            switch(clickTarget.name)
            {
                case "ButtonPower":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.BattingPower, trainingDefinition);
                    break;
                case "ButtonVision":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.BattingVision, trainingDefinition);
                    break;
                case "ButtonLuck":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.BattingLuck, trainingDefinition);
                    break;
                case "ButtonBattingAll":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.BattingAll, trainingDefinition);
                    break;
                case "ButtonFocus":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.PitchingFocus, trainingDefinition);
                    break;
                case "ButtonSpeed":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.PitchingSpeed, trainingDefinition);
                    break;
                case "ButtonMojo":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.PitchingMojo, trainingDefinition);
                    break;
                case "ButtonPitchingAll":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.PitchingAll, trainingDefinition);
                    break;
                case "ButtonAll":
                    cardsPanel.UpdateCardsDisplay(CardCount, TrainingCardAttribute.None, trainingDefinition);
                    break;
                // Hides both panels before handing the menu to a store deep link.
                case "ButtonStore":
                    cardsPanel.Hide(true);
                    playerShellPanel.Hide(true);
                    StoreDeepLink sLink = new StoreDeepLink();
                    ApplicationCommand.instance.MenuDeeplinkInterject(sLink);
                    break;
                case "ButtonClose":
                    NotifyComplete();
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the back button, then loops while AdvanceFTE reports another step. Each step waits for
    /// a click on fteClick. The handler is added with the one-shot flag, so each step registers a
    /// fresh handler that clears only its own waitForClick.
    /// </summary>
    IEnumerator DetermineFTE()
    {
        navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        while (cardsPanel.AdvanceFTE())
        {
            bool waitForClick = true;
            EventDelegate.Add(cardsPanel.fteClick.onClick, () =>
            {
                waitForClick = false;
            }, true);
            while(waitForClick)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows the last FTE step again, holds it until one fteClick click and then releases it.
    /// SetNav starts this when the key is still missing and the selection becomes empty.
    /// </summary>
    IEnumerator ReplayLastFTEStep()
    {
        cardsPanel.ShowLastFTEStep();
        bool waitForClick = true;
        EventDelegate.Add(cardsPanel.fteClick.onClick, () =>
        {
            waitForClick = false;
        }, true);
        while(waitForClick)
        {
            yield return null;
        }
        cardsPanel.ReleaseLastFTEStep();
    }

    /// <summary>
    /// Completes on a fifth card, or when the count equals every batter or pitcher card for the
    /// selected player's role. Example: if AllPitcherCards held three cards, a pitcher would
    /// complete on the third pick.
    /// </summary>
    void OnCardSelected()
    {
        if(trainingDefinition.selectedCards.Count == 5)
        {
            NotifyComplete();
            return;
        }
        else if(trainingDefinition.selectedPlayer.role == PlayerRole.Batter &&
            trainingDefinition.selectedCards.Count == TrainingLogic.AllBatterCards.ToList().Count)
        {
            NotifyComplete();
            return;
        }
        else if(trainingDefinition.selectedPlayer.role == PlayerRole.Pitcher &&
            trainingDefinition.selectedCards.Count == TrainingLogic.AllPitcherCards.ToList().Count)
        {
            NotifyComplete();
            return;
        }
    }

    /// <summary>
    /// The next button is shown only while at least one card is selected.
    /// </summary>
    void SetNav()
    {
        bool hasCards = trainingDefinition.selectedCards.Count > 0;
        navHandle.nextButtonState = hasCards ? MenuNavCommand.ButtonState.Normal : MenuNavCommand.ButtonState.Hidden;
        MenuNavCommand.Instance.UpdateHandle(navHandle);
        if(!StoryProgressHelper.HasKey(StoryProgressKeys.trainingFTE) && !hasCards)
        {
            StartCoroutine(ReplayLastFTEStep());
        }
    }

    /// <summary>
    /// Empties the selection before exiting. When the parent TrainingCommand sees an empty list at
    /// completion, it returns to player selection instead of starting a session.
    /// PlayerRenameCommand also receives this method as its back callback.
    /// </summary>
    void OnBackButton()
    {
        trainingDefinition.selectedCards.Clear();
        Exit();
    }

    void OnNextButton()
    {
        Exit();
    }

    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle.onNext = OnNextButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    /// <summary>
    /// Waits for rename clicks on the shell panel. Each click hides the cards panel, runs a
    /// PlayerRenameCommand to completion, destroys it and shows the panel again. PopAll then drops
    /// clicks queued during the rename.
    /// </summary>
    IEnumerator RenameFlow()
    {
        ClickListener click = playerShellPanel.GetRenameClickListener();
        while(true)
        {
            yield return StartCoroutine(click);

            cardsPanel.HidePanelForPlayerRename(true);
            renameCommand = PlayerRenameCommand.Create(this, playerShellPanel, OnBackButton);
            yield return StartCoroutine(renameCommand.RunAndWait());
            renameCommand.Destroy();
            cardsPanel.HidePanelForPlayerRename(false);

            click.PopAll();
        }
    }

	/// <summary>
	/// Removes the nav handle, then orders the selection by value, highest first. The grouping
	/// keeps that order, and equal values stay in selection order, so values 2, 5, 2, 3 become 5,
	/// 3, 2, 2.
	/// </summary>
	protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);

        //put the cards in a nice looking readable order
        trainingDefinition.selectedCards = trainingDefinition.selectedCards
            .OrderByDescending(card => card.value)
            .GroupBy(card => card.value)
            .Select(group => group.ToList())
            .SelectMany(i => i).ToList();
    }
}
