/*
 * Drives one game session from the server request to the return to title music. The game is
 * requested first and GameLogic is set up. Then a loader panel is shown, with an interstitial
 * video first unless the user is a depositor. Render objects are loaded, and the loader stays up
 * for at least kMinGameLoaderPanelDisplayTime seconds. Finally a normal game runs through
 * PlayBallCommand or a quick game through PlayQuickGameCommand. OnExit undoes the nav handle and
 * UI culling set at the start of RunInternal.
 */
using System.Collections;
using UnityEngine;


public class PlayGameCommand : TypedBaseCommand<PlayGameCommand> {
	public enum Result {
		Completed,
		Abandoned
	}

	public Result CommandResult {
		get;
		private set;
	}
	
	/// <summary>
	/// Minimum time, in real seconds, between the video finishing (or the panel being shown) and
	/// the game starting.
	/// </summary>
	private const float kMinGameLoaderPanelDisplayTime = 2.5f;

	private PlayBallCommand playBallCommand;

	private VideoAdPanel videoAdPanel;
	private GameLoaderPanel gameLoaderPanel;
	private BackdropPanel backdrop;
	private GameData gameData;
	
	/// <summary>
	/// A menu navigation handle with everything hidden, created on run and destroyed in OnExit.
	/// </summary>
	private MenuNavCommand.NavHandle navHandle;
	
	public static PlayGameCommand Create(BaseCommand parent, GameData gameData, BackdropPanel backdrop) {
		PlayGameCommand command = Create(parent);

		command.gameData = gameData;
		command.backdrop = backdrop;

		return command;
	}

	protected override IEnumerator RunInternal() {
		CreateHandle();
		CameraHelper.Instance.ToggleUICameraCulling(true);

		// Request the game
		GameRequestCommand gameRequestCommand = GameRequestCommand.Create(this, gameData);
		yield return StartCoroutine(gameRequestCommand.RunAndWait());
		gameRequestCommand.Destroy();

		if (gameRequestCommand.CommandResult == GameRequestCommand.Result.Error) {
			Exit();
			yield break;
		}

		Baseball.DAO.Results.StartGameResult startGameResult = gameRequestCommand.GameResult;
		// The request command's GameData replaces the one passed to Create, and later steps use
		// the replacement.
		gameData = gameRequestCommand.GameData;

		GameLogic.HandleGameSetup(startGameResult);
		
		// Create the game loaded panel
		gameLoaderPanel = GameLoaderPanel.Create(gameData);
		gameLoaderPanel.Init(startGameResult);

		if (ApplicationSession.Instance.activeUser.balance.IsDepositor) {
			gameLoaderPanel.Show();
		}
		else {
			// Show a video so load times feel better
			videoAdPanel = VideoAdPanel.Create();

			ShowInterstitialAdVideoCommand showVideoCommand = ShowInterstitialAdVideoCommand.Create(this,
					InterstitialAdVideoPlacement.LoadGame,
					gameLoaderPanel,
					videoAdPanel);
			yield return StartCoroutine(showVideoCommand.RunAndWait());
			showVideoCommand.Destroy();
		}

		// Measured after any video has finished, so video time does not count toward the minimum
		// display time.
		float gameLoaderPanelDisplayTime = Time.realtimeSinceStartup;

		// Load render objects
		LoadRenderObjectsCommand lroc = LoadRenderObjectsCommand.Create(this);
		yield return StartCoroutine(lroc.RunAndWait());
		lroc.Destroy();

		RenderObjectController.instance.ShowAerialCamera();
		RenderObjectController.instance.playersEnabled = false;

		// If loading took 1 second, holdTime is 2.5 + t − (t + 1) = 1.5, so the panel waits 1.5
		// more seconds. If loading took 3 seconds, the value is negative and there is no wait.
		float holdTime = gameLoaderPanelDisplayTime + kMinGameLoaderPanelDisplayTime - Time.realtimeSinceStartup;
		if (holdTime > 0f) {
			yield return new WaitForSeconds(holdTime);
		}

		if (videoAdPanel != null) {
			videoAdPanel.Destroy();
		}

		// Start stadium music
		MusicCommand.Instance.PlayMusic(MusicCommand.Music.BallparkNormal);
		
		// Play the game appropriately
		if (!gameData.IsQuickGame) {
			yield return StartCoroutine(PlayNormalGame());
		}
		else {
			yield return StartCoroutine(PlayQuickGame());
		}

		// Restore title music after game
		MusicCommand.Instance.PlayMusic(MusicCommand.Music.Title);
	}
	
	private IEnumerator PlayNormalGame() {
		// A normal game removes the loader before play starts. A quick game instead passes the
		// loader on to PlayQuickGameCommand.
		gameLoaderPanel.Destroy();

		playBallCommand = PlayBallCommand.Create(this, backdrop, gameData);
		yield return StartCoroutine(playBallCommand.RunAndWait());
		playBallCommand.Destroy();
	}
	
	private IEnumerator PlayQuickGame() {
		PlayQuickGameCommand quickGameCommand = PlayQuickGameCommand.Create(this, backdrop, gameLoaderPanel, gameData);
		yield return StartCoroutine(quickGameCommand.RunAndWait());
		quickGameCommand.Destroy();
	}

	private void CreateHandle() {
		navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	protected override void OnSuspend() {
		if (gameLoaderPanel != null) {
			gameLoaderPanel.Hide(true);
		}
		
		// playBallCommand is only assigned in a normal game, so in any other state it is null.
		if (playBallCommand != null) {
			playBallCommand.Suspend();
		}
	}
	
	protected override void OnResume() {
		if (gameLoaderPanel != null) {
			gameLoaderPanel.Hide(false);
		}
		
		if (playBallCommand != null) {
			playBallCommand.Resume();
		}
	}

	protected override void OnExit() {
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		CameraHelper.Instance.ToggleUICameraCulling(false);

		base.OnExit();
	}

	protected override void OnDestroy() {
		// The null check covers exits that happen before render objects were loaded, such as a
		// failed game request.
		if (RenderObjectController.instance != null) {
			// Remove the render controller
			Destroy(RenderObjectController.instance.gameObject);
		}
		
		if (gameLoaderPanel != null) {
			gameLoaderPanel.Destroy();
		}
	}
}
