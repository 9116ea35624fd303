/*
 * Runs one played game from the pre-game camera intro to the end-of-game screen. RunInternal
 * builds the shared simulation panel and time controls, plays the jumbotron intro, and may show a
 * two-step welcome tutorial. It then loops over child commands until GameLogic reports game over,
 * choosing an interactive at-bat or a simulated stretch on each pass. The back button can
 * interrupt at any point: it suspends whichever child is in activeCommand and asks whether to
 * abandon the game. OnSuspend, OnResume and OnDestroy hide, show or destroy whichever panels are
 * still alive.
 */
using System.Collections;
using UnityEngine;

public class PlayBallCommand : TypedBaseCommand<PlayBallCommand> {
	/// <summary>
	/// The child currently running in the game loop, or null between children. ConfirmEndGame
	/// suspends and resumes it around the quit dialog.
	/// </summary>
	private BaseCommand activeCommand;
	private EndOfGameCommand endGameCommand;
	private ConfirmationCommand confirmationCommand;

	private InGameSimulationPanel simPanel;
	private InGameSimulationFTEPanel simFtePanel;
	
	private BackdropPanel backdrop;
	private GameData gameData;
	private BackButtonHelper backButtonHelper;

	public static PlayBallCommand Create(BaseCommand parent, BackdropPanel backdrop, GameData gameData) {
		PlayBallCommand c = Create(parent);

		c.backdrop = backdrop;
		c.gameData = gameData;

		// The helper lives on this command's GameObject and is also handed to ConcludeGameCommand,
		// so the back button stays wired after play ends.
		c.backButtonHelper = BackButtonHelper.Create(c.gameObject, 0);
		c.backButtonHelper.OnPress += c.OnBackButton;

		return c;
	}

	protected override IEnumerator RunInternal() {

		// The game time controls are shared between the simulation and
		// arcade.
		simPanel = InGameSimulationPanel.Create();
		simPanel.Init();

		// Started and then suspended straight away, so it exists in a paused state when the at-bat
		// and simulation commands receive it.
		InGameTimeControlsCommand timeControlsCommand = InGameTimeControlsCommand.Create(this, simPanel);
		timeControlsCommand.Run();
		timeControlsCommand.Suspend();

		backdrop.Destroy();

		if (ApplicationLogic.IsGameResumeAvailable) {
			ApplicationLogic.CancelResumableGame();
		}

		yield return StartCoroutine(PreGameJumbotronAnimation());
		
		EventLogic.LogGameSimStarted();
		
		simPanel.Hide(false);
		
		// A stored 0 means the welcome tutorial has not been marked as seen. A team level above 2
		// marks it seen without showing it, so only levels 0 to 2 see it.
		if (StoryProgressHelper.GetInt(StoryProgressKeys.SimWelcomeFTE, 0) == 0) {
			if (UserLogic.TeamLevel > 2)
				StoryProgressHelper.SetInt(StoryProgressKeys.SimWelcomeFTE, 1);
			else
				yield return StartCoroutine(SimFTE());
		}
		
		// Each pass asks GameLogic again whether the arcade batter is up, so control can switch
		// between interactive and simulated play any number of times.
		while (!GameLogic.IsGameOver) {
			if (GameLogic.IsArcadeBatterUp) {
				PlayInteractiveAtBatCommand atBatCommand = PlayInteractiveAtBatCommand.Create(this, timeControlsCommand, simPanel);
				activeCommand = atBatCommand;
				yield return StartCoroutine(atBatCommand.RunAndWait());
				atBatCommand.Destroy();

				if (atBatCommand.CommandResult == PlayInteractiveAtBatCommand.Result.Failed) {
					// A failed child ends the run without the cleanup below. simPanel stays
					// non-null, so OnDestroy destroys it later.
					yield break;
				}
				else {
					activeCommand = null;
				}
			}
			else {
				PlaySimulationGameCommand simCommand = PlaySimulationGameCommand.Create(this, timeControlsCommand, simPanel);
				activeCommand = simCommand;
				yield return StartCoroutine(simCommand.RunAndWait());
				simCommand.Destroy();

				if (simCommand.CommandResult == PlaySimulationGameCommand.Result.Failed) {
					yield break;
				}
				else {
					activeCommand = null;
				}
			}
		}

		// Clean up
		simPanel.Destroy();
		// Nulled so that OnDestroy and OnSuspend/OnResume do not touch the destroyed panel.
		simPanel = null;
		timeControlsCommand.Destroy();

		RenderObjectController.instance.playersEnabled = false;
		RenderObjectController.instance.ShowAerialCamera();

		// Show end of game
		ConcludeGameCommand concludeCommand = ConcludeGameCommand.Create(this, gameData, backButtonHelper);
		yield return StartCoroutine(concludeCommand.RunAndWait());
		concludeCommand.Destroy();
	}

	private IEnumerator PreGameJumbotronAnimation() {
		// Pre-game
		CameraTransition introTransition = RenderObjectController.instance.field.cameraTransitions.FindById(CameraTransitions.Id.GameIntro);
		RenderObjectController.instance.UpdateCameraPose(introTransition.source);
		RenderObjectController.instance.PreparePlay();

		// Wait one frame to allow players placed before calling ShowCurrentUI (sets active game model)
		yield return null;

		RenderObjectController.instance.jumbotronController.ShowCurrentUI();
		RenderObjectController.instance.jumbotronController.SetLineupPanel(simPanel);
		RenderObjectController.instance.jumbotronController.ShowLineup();

		simPanel.Hide(true);

		RenderObjectController.instance.TweenCameraToPose(introTransition.target, introTransition);

		PlaySkyboxRotationTweens();

		// The coroutine lasts as long as the intro camera tween, so the caller resumes only when
		// the camera reaches its target pose.
		yield return new WaitForSeconds(introTransition.duration);
	}
	
	private IEnumerator SimFTE() {
		simFtePanel = InGameSimulationFTEPanel.Create();
		simFtePanel.ShowWelcomeMessage();

		// The same listener is awaited twice, once for each message. PopAll is called after each
		// click so the second wait needs a new click.
		ClickListener click = simFtePanel.CreateClickListener();
		yield return StartCoroutine(click);
		click.PopAll();

		simFtePanel.HideWelcomeMessage();
		simFtePanel.ShowAwayFirstMessage();

		yield return StartCoroutine(click);
		click.PopAll();

		simFtePanel.HideAwayFirstMessage();
		simFtePanel.Destroy();

		// Marks the tutorial as seen only after both messages are dismissed, so an interrupted
		// tutorial appears again next game.
		StoryProgressHelper.SetInt(StoryProgressKeys.SimWelcomeFTE, 1);
	}

	private IEnumerator ConfirmEndGame() {
		// Disabling the helper stops a second back press from opening another dialog while this
		// one is open.
		backButtonHelper.enabled = false;

		if (activeCommand != null) {
			activeCommand.Suspend();
		}

		confirmationCommand = ConfirmationCommand.Create(this,
			ConfirmationPanel.ConfirmationType.Choice,
			null,
			StringTable.GetExpandedString("platform.QuitGameMessage"),
			StringTable.GetExpandedString("platform.QuitGame"));
		yield return StartCoroutine(confirmationCommand.RunAndWait());
		confirmationCommand.Destroy();

		if (confirmationCommand.Result == ConfirmationCommand.ConfirmationResult.Yes) {
			AbandonGameRequest abandonReq = new AbandonGameRequest();
			abandonReq.args.gameId = ApplicationSession.Instance.activeGameSession.id;

			InGameExecuteRequestCommand erc = InGameExecuteRequestCommand.Create(this, abandonReq,
				"Abandoning Game");
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();

			// If the abandon request fails, the whole application restarts instead of returning to
			// play.
			if (erc.CommandResult != InGameExecuteRequestCommand.Result.Success) {
				ApplicationCommand.instance.RestartApplication();
				yield break;
			}

			if (abandonReq.response.result != null) {
				ApplicationLogic.HandleAbandonGame(abandonReq.response.result);
			}

			erc.Destroy();

			ApplicationLogic.CancelResumableGame();

			// Exit ends this command. Because of that, a confirmed abandon also skips the
			// end-of-game screen.
			Exit();
		}
		else {
			if (activeCommand != null) {
				activeCommand.Resume();
			}

			backButtonHelper.enabled = true;
		}
	}

	private void PlaySkyboxRotationTweens() {
		TweenRotation[] tweenRotations = RenderObjectController.instance.field.skybox.GetComponentsInChildren<TweenRotation>();
		for (int i = 0; i < tweenRotations.Length; ++i) {
			tweenRotations[i].PlayForward();
		}
	}

	/// <summary>
	/// Started on this command, so the dialog coroutine runs beside RunInternal rather than
	/// replacing it.
	/// </summary>
	private void OnBackButton() {
		StartCoroutine(ConfirmEndGame());
    }

	protected override void OnSuspend() {
		if (simPanel != null) {
			simPanel.Hide(true);
		}
		
		if (simFtePanel != null) {
			simFtePanel.Hide(true);
		}

		// The panels are hidden first, then the child commands are suspended. OnResume reverses
		// this.
		SuspendChildCommands();
	}
	
	protected override void OnResume() {
		if (simPanel != null) {
			simPanel.Hide(false);
		}

		if (simFtePanel != null) {
			simFtePanel.Hide(false);
		}
		
		ResumeChildCommands();
	}

	protected override void OnDestroy() {
		if (simPanel != null) {
			simPanel.Destroy();
		}

		if (simFtePanel != null) {
			simFtePanel.Destroy();
		}
	}
}
