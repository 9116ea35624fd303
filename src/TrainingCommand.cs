/*
 * Drives the whole training flow around one TrainingDefinition, which is handed by reference to
 * each child command so that later steps read what earlier ones chose. OnRun buckets the session's
 * training cards by attribute. It then either jumps straight to card selection for a deep-linked
 * player or starts with the role choice. HandleOnComplete moves between the steps: role choice,
 * player selection, card selection, then session. The flow returns to player selection after a
 * session or an empty card pick. Card selection and session share one player shell panel, which is
 * destroyed whenever the flow goes back to player selection.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingCommand : TypedBaseCommand<TrainingCommand>
{
    public enum TrainingType
    {
        Pitcher,
        Batter,
    }

    /// <summary>
    /// Shared state for the child commands: card selection fills selectedCards and Train clears it.
    /// </summary>
    [System.Serializable]
    public class TrainingDefinition
    {
        public TrainingType trainingType;
        public PlayerResult selectedPlayer;
        public List<PlayerResult> allPlayers = new List<PlayerResult>();
        public List<TrainingCardResult> selectedCards = new List<TrainingCardResult>();
        public Dictionary<TrainingCardAttribute, List<TrainingCardResult>> allCards = new Dictionary<TrainingCardAttribute, List<TrainingCardResult>>();

        /// <summary>
        /// Replaces every entry whose id matches, not only the first.
        /// </summary>
        public void UpdateFromTrainedPlayer(PlayerResult trainedPlayer)
        {
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (allPlayers[i].id == trainedPlayer.id)
                {
                    allPlayers[i] = trainedPlayer;
                }
            }
        }

    }

    TrainingDefinition trainingDefinition = new TrainingDefinition();

    /* Routine commands */
    private PlayerChoiceCommand playerChoiceCommand;
    private TrainingSessionCommand sessionCommand;
    private TrainingAddCardsCommand cardsCommand;
    private BaseCommand activeCommand;

    private PlayerShellPanel playerShellPanel;
    private TrainingDeepLink trainingDeepLink;
    private MenuNavCommand.NavHandle navHandle;

    public static TrainingCommand Create(BaseCommand parent, TrainingDeepLink deepLink)
    {
        TrainingCommand result = Create(parent);
        result.trainingDeepLink = deepLink;
        return result;
    }

    protected override void OnRun()
    {
        CreateHandle();

        //create all the cards for easy use later
        List<TrainingCardResult> cardResults = null;
        // Looks up or creates the list for each card's attribute and stores it back. Example:
        // cards with attributes A, B, A end with two cards under A and one under B.
        foreach (TrainingCardResult result in ApplicationSession.Instance.trainingCards)
        {
            if(!trainingDefinition.allCards.ContainsKey(result.attribute))
            {
                cardResults = new List<TrainingCardResult>();
            }
            else
            {
                cardResults = trainingDefinition.allCards[result.attribute];
            }
            cardResults.Add(result);

            trainingDefinition.allCards[result.attribute] = cardResults;
        }
        
        if(trainingDeepLink != null)
        {
            SwitchToDeepLink(trainingDeepLink);
        }
        else 
            ChooseType();
    }

    /// <summary>
    /// A null player falls back to the role choice. Any role other than Batter is treated as a
    /// pitcher.
    /// </summary>
    public void SwitchToDeepLink(TrainingDeepLink deepLink)
    {
        //go directly to the add cards command since we already have selected a player
        if (deepLink.player == null)
        {
            ChooseType();
            return;
        }

        trainingDefinition.selectedPlayer = deepLink.player;
        if(deepLink.player.role == PlayerRole.Batter)
        {
            trainingDefinition.trainingType = TrainingType.Batter;
            trainingDefinition.allPlayers = RosterLogic.AllBatters;
        }
        else
        {
            trainingDefinition.trainingType = TrainingType.Pitcher;
            trainingDefinition.allPlayers = RosterLogic.AllPitchers;
        }

        AddCards(); //go to deep linked AddCards            
    }

    void ChooseType()
    {
        playerChoiceCommand = PlayerChoiceCommand.Create(this, PlayerChoiceCommand.Choice.Training);
        playerChoiceCommand.OnComplete += HandleOnComplete;
        activeCommand = playerChoiceCommand;
        playerChoiceCommand.Run();
    }

    /// <summary>
    /// Clears the previous card selection and reloads the roster for the current type before
    /// showing player selection.
    /// </summary>
    void Train()
    {
        trainingDefinition.selectedCards.Clear();
        if(trainingDefinition.trainingType == TrainingType.Batter)
        {
           
            trainingDefinition.allPlayers = RosterLogic.AllBatters;
        }
        else
        {
            trainingDefinition.allPlayers = RosterLogic.AllPitchers;
        }

        TrainingSelectPlayerCommand selectPlayerCommand = TrainingSelectPlayerCommand.Create(this, trainingDefinition);
        selectPlayerCommand.OnComplete += HandleOnComplete;
        activeCommand = selectPlayerCommand;
        selectPlayerCommand.Run();
    }

    void AddCards()
    {        
        CreateShellPanel();

        cardsCommand = TrainingAddCardsCommand.Create(this, playerShellPanel, trainingDefinition);
        cardsCommand.OnComplete += HandleOnComplete;
        cardsCommand.Run();
        activeCommand = cardsCommand;
    }

    void Session()
    {        
        CreateShellPanel();
            
        sessionCommand = TrainingSessionCommand.Create(this, playerShellPanel, trainingDefinition);
        sessionCommand.OnComplete += HandleOnComplete;
        activeCommand = sessionCommand;
        sessionCommand.Run();
    }

    /// <summary>
    /// Creates the panel only when none is held, so the title follows the training type at creation
    /// time.
    /// </summary>
    private void CreateShellPanel ()
    {
        if(playerShellPanel != null)
        {
            return;
        }
        string titleText = trainingDefinition.trainingType == TrainingType.Batter
                           ? StringTable.GetExpandedString("training.batter")
                           : StringTable.GetExpandedString("training.pitcher");
        playerShellPanel = PlayerShellPanel.Create(trainingDefinition.selectedPlayer);
        playerShellPanel.InitStandard(titleText);
    }

    private void DestroyShellPanel ()
    {
        if(playerShellPanel != null)
        {
            playerShellPanel.Destroy();
        }
    }

    /// <summary>
    /// The finished command is unsubscribed and destroyed first. The first and last branches test
    /// activeCommand, while the middle two test the finished command. A None choice exits the whole
    /// flow. Any other choice result goes to Train, and the type is set only for Pitcher or Batter.
    /// </summary>
    void HandleOnComplete(BaseCommand command)
    {
        command.OnComplete -= HandleOnComplete;
        command.Destroy();

        if (activeCommand is PlayerChoiceCommand)
        {
            PlayerChoiceCommand result = activeCommand as PlayerChoiceCommand;
            result.OnComplete -= HandleOnComplete;
            if(PlayerChoiceCommand.Result.Pitcher == result.result)
            {
                trainingDefinition.trainingType = TrainingType.Pitcher;
            }
            else if(PlayerChoiceCommand.Result.Batter == result.result)
            {
                trainingDefinition.trainingType = TrainingType.Batter;
            }
            else if(PlayerChoiceCommand.Result.None == result.result)
            {
                Exit();
                return;
            }
            Train();
        }
        else if(command is TrainingSelectPlayerCommand)
        {
            TrainingSelectPlayerCommand result = command as TrainingSelectPlayerCommand;
            // Any result other than Train, including the default Back, returns to the role choice.
            if(TrainingSelectPlayerCommand.Result.Train == result.result)
            {
                AddCards();
            }
            else
            {
                ChooseType();
            }
        }
        else if(command is TrainingAddCardsCommand)
        {            
            (command as TrainingAddCardsCommand).DestroyPanel();

            // An empty selection, as the card command's back button leaves it, drops the shell
            // panel and returns to player selection.
            if (trainingDefinition.selectedCards.Count > 0)
            {
                Session();
            }
            else
            {
                DestroyShellPanel();
                Train();
            }
        }
        else if(activeCommand is TrainingSessionCommand)
        {
            // After a session the shell panel is removed and the flow returns to player selection
            // for the same training type.
            DestroyShellPanel();
            activeCommand.Destroy();
            activeCommand = null;
            Train();
        }
    }

    /// <summary>
    /// Back at this level leaves the whole training flow.
    /// </summary>
    void OnBackButton()
    {
        Exit();
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);

        base.OnExit();
    }

    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    /// <summary>
    /// The shell panel belongs to this command rather than to a child, so it is destroyed here.
    /// </summary>
    protected override void OnDestroy()
    {
        DestroyShellPanel();
    }
}
