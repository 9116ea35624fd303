/*
 * Lets the user pick the player to train from the shared definition's player list. SelectPlayer
 * first refreshes player streaks, then builds the panel and loops on clicks. Info targets open a
 * player info screen and tab targets switch the panel's tab. Any other target is taken as a player
 * entry: it is stored as selectedPlayer, with result Train, before NotifyComplete. Back exits with
 * the result still at its default, Back.
 */
using System.Collections;
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingSelectPlayerCommand : TypedBaseCommand<TrainingSelectPlayerCommand>
{
    public enum Result
    {
        Back,
        Train,
    }

    /// <summary>
    /// Defaults to Back, the enum's zero value, so only a player click changes it.
    /// </summary>
    public Result result;

    public static TrainingSelectPlayerCommand Create(BaseCommand parent, TrainingCommand.TrainingDefinition trainingDefintion)
    {
        TrainingSelectPlayerCommand result = Create(parent);
        result.trainingDefinition = trainingDefintion;

        return result;
    }

    public TrainingCommand.TrainingDefinition trainingDefinition;

    /* Command Routines */
    private TrainingPlayerSelectPanel selectPanel;

    private MenuNavCommand.NavHandle navHandle;

    protected override void OnRun()
    {
        CreateHandle();
        StartCoroutine(SelectPlayer());
    }

    IEnumerator SelectPlayer()
    {
        //Players updated when card training occurs
        RefreshPlayerStreaksCommand refreshStreaksCommand = RefreshPlayerStreaksCommand.Create(this);
        yield return StartCoroutine(refreshStreaksCommand.RunAndWait());
        refreshStreaksCommand.Destroy();

        // The panel is built only after the streak refresh has completed.
        selectPanel = TrainingPlayerSelectPanel.Create();
        selectPanel.Init(trainingDefinition.trainingType, trainingDefinition.allPlayers);

        ClickListener click = selectPanel.CreateClickListener();

        DetermineFTE();

        while(true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            //Click Player Info
            if (clickTarget.name.StartsWith("PlayerInfo"))
            {
                PlayerSelectEntrySmall entry = clickTarget.GetComponentInParent<PlayerSelectEntrySmall>();
                if (entry == null || entry.Player == null) continue;
                                
                selectPanel.Hide(hide: true);

                PlayerInfoCommand playerInfo = PlayerInfoCommand.Create(this, entry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
                yield return StartCoroutine(playerInfo.RunAndWait());
                playerInfo.Destroy();

                selectPanel.Hide(hide: false);
            }
            //Click Tab Button
            else if (clickTarget.name.Contains("Tab"))
            {
                selectPanel.OnTabChange();
            }
            //Click Player
            else
            {
                // Reads the component from the click target itself, whereas the info case searches
                // the target's parents.
                trainingDefinition.selectedPlayer = clickTarget.GetComponent<PlayerSelectEntrySmall>().Player;
                result = Result.Train;
                NotifyComplete();
            }
        }
    }

    /// <summary>
    /// Does not wait: it hides the back button and starts the panel's FTE display when the
    /// trainingFTE key is missing, and the click loop begins at once.
    /// </summary>
    void DetermineFTE()
    {
        if(!StoryProgressHelper.HasKey(StoryProgressKeys.trainingFTE))
        {
            navHandle.backButtonState = MenuNavCommand.ButtonState.Hidden;
            MenuNavCommand.Instance.UpdateHandle(navHandle);
            selectPanel.TrainingFTE();
        }

    }

    void HandleOnComplete(BaseCommand command)
    {
        command.OnComplete -= HandleOnComplete;
        command.Destroy();
    }

    void OnBackButton()
    {
        Exit();
    }

    private void CreateHandle()
    {
        navHandle = new MenuNavCommand.NavHandle();
        navHandle.onBack = OnBackButton;
        navHandle = MenuNavCommand.TemplateAllowBackOnly(navHandle);
        navHandle = MenuNavCommand.TemplateStreakTimer(navHandle);
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnExit()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);
        base.OnExit();
    }

    /// <summary>
    /// The panel exists only once the streak refresh has finished, hence the null check.
    /// </summary>
    protected override void OnDestroy()
    {
       if(selectPanel != null)
       {
           selectPanel.Destroy();
       }
    }
}
