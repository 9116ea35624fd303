/*
 * Runs the starting lineup screen for a friend game. It registers a back-only nav handle, builds
 * the panel from gameData, refreshes player streaks and then loops over clicks. A click on a
 * profile opens player info; the info and play buttons toggle batter info or ask for a quick game
 * choice; every other click, including those two buttons, is also passed to ToggleBatter. Back
 * calls Exit and leaves result at Back. Choosing to play sets IsQuickGame, closes the panel down
 * and completes with Ok.
 */
using System.Collections;
using UnityEngine;

public class StartingLineupFriendsCommand : TypedBaseCommand<StartingLineupFriendsCommand> {

	public enum Result {
		Back = 0,
		Ok = 1,
	}
	/// <summary>
	/// Defaults to Back (0) and changes only in CheckLineupAndExit.
	/// </summary>
	public Result result;

    public GameData gameData;

    StartingLineupFriendGamePanel lineupPanel;
    MenuNavCommand.NavHandle navHandle;

    public static StartingLineupFriendsCommand Create(BaseCommand parent, GameData gameData) {		
		var command = Create(parent);
		command.gameData = gameData;

		return command;
	}

	protected override void OnRun() {
        CreateHandle();
		CreatePanel();
		StartCoroutine(ListenForClick());
	}

	IEnumerator ListenForClick() {
	
        RefreshPlayerStreaksCommand refreshStreaksCommand = TypedBaseCommand<RefreshPlayerStreaksCommand>.Create(this);
        yield return StartCoroutine(refreshStreaksCommand.RunAndWait());
        refreshStreaksCommand.Destroy();

        // The panel is shown, and the play button enabled, only after the streak refresh has
        // finished.
        lineupPanel.Hide(false);
        lineupPanel.ShowPlayButton();

        ClickListener clickListener = lineupPanel.CreateClickListener();

        while(true) {
            yield return StartCoroutine(clickListener);
            var clickTarget = clickListener.Pop();
            
            // continue skips the button checks and ToggleBatter for profile clicks.
            if(CheckOnPlayer(clickTarget)) {
                yield return StartCoroutine(ShowPlayerInfo(clickTarget));
                continue;
            }

            if(clickTarget == lineupPanel.toggleInfoButton.gameObject)
            {
                lineupPanel.ToggleBatterInfo();
            }
            if(clickTarget == lineupPanel.playBallButton.gameObject)
            {
                yield return StartCoroutine(PromptForQuickGame());
            }

            // Runs for every click that is not on a profile, after the two button checks.
            lineupPanel.ToggleBatter(clickTarget);
        }
    }

    bool CheckOnPlayer(GameObject clickTarget) {
        if(!clickTarget.name.StartsWith("Profile")) {
            return false;
        }

        var profile = clickTarget.GetComponentInParent<StartingLineupPlayerEntry>();
        // A click counts as a profile click only if the name starts with "Profile" and a parent
        // entry holds a player.
        return profile != null && profile.Player != null;
    }

    IEnumerator ShowPlayerInfo(GameObject clickTarget) {
        var playerEntry = clickTarget.GetComponentInParent<StartingLineupPlayerEntry>();
        lineupPanel.Hide(true);
        var infoCommand = PlayerInfoCommand.Create(this, playerEntry.Player, ApplicationSession.Instance.activeUser.team.logoSku);
        yield return StartCoroutine(infoCommand.RunAndWait());
        infoCommand.Destroy();
        lineupPanel.Hide(false);

        // Refreshes the entry once the info screen closes, so its display matches the current
        // player data.
        lineupPanel.RefreshPlayerEntry(playerEntry);
    }
			
	void CreateHandle() {
		navHandle = MenuNavCommand.TemplateAllowBackOnly( new MenuNavCommand.NavHandle());
		navHandle.onBack = OnBackButton;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	void CreatePanel() {
		lineupPanel = StartingLineupFriendGamePanel.Create();
		lineupPanel.Init(gameData);
	}

	void DestroyHandle() {
		MenuNavCommand.Instance.DestroyHandle(navHandle);
	}

	private void OnBackButton()
	{
		Exit();
	}

    IEnumerator PromptForQuickGame() {
        var quickGameChoiceCommand = QuickGameChoiceCommand.Create(this, lineupPanel);
        yield return StartCoroutine(quickGameChoiceCommand.RunAndWait());
        quickGameChoiceCommand.Destroy();

        // Any result for which ShouldPlayGame is true starts a game; only the QuickGame result
        // marks it as a quick game.
        if(quickGameChoiceCommand.ShouldPlayGame) {
            StartGame(quickGameChoiceCommand.result == QuickGameChoiceCommand.Result.QuickGame);
        }

        if(quickGameChoiceCommand.result == QuickGameChoiceCommand.Result.Failure) {
            Debug.LogError("Quick Game prompt failed");
        }
    }

	void StartGame(bool isQuickGame = false) {
        gameData.IsQuickGame = isQuickGame;
		lineupPanel.PlayBallSound();
        
        // Not awaited: the click loop keeps running while the panel closes and the command
        // completes.
        StartCoroutine(CheckLineupAndExit());
	}

    IEnumerator CheckLineupAndExit() {
        yield return StartCoroutine(lineupPanel.CloseDown());
        result = Result.Ok;
        // Completes through NotifyComplete rather than Exit, after result has been set to Ok.
        NotifyComplete();
    }	
                
    protected override void OnDestroy() { 
        // Removes the nav handle that OnRun registered, before the panel is destroyed.
        DestroyHandle();

        if (lineupPanel != null) {
            lineupPanel.Destroy();
        }
    }
}
