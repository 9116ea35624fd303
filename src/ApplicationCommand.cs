/*
 * Acts as the root command of the game and holds a single static instance. RunApplication starts
 * menu navigation and music, shows the title logo flow, then hands off to FrontEnd. FrontEnd
 * routes to the main menu, resumes a game, or runs the intro. Completion handlers then bounce
 * between the main menu, a game, a batting test, a restart and quit. A deep link is kept in a
 * field and passed to whichever of the menu or game is active. Restarting destroys the child
 * commands and panels, reloads the scene, and reruns the startup sequence.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

/**
 *  The main entry point for the game
 */
public class ApplicationCommand : TypedBaseCommand<ApplicationCommand> {
	DebugCommand debugCommand;
	ServerQueryScheduleCommand scheduleCommand;
	PlayGameCommand playGameCommand;
	MainMenuCommand mainMenuCommand;
	TitlePanel titlePanel;
	BackdropPanel backdropPanel;
	DeepLink deepLink;
	/// <summary>
	/// Set by Init and cleared in OnDestroy, so calling Init again after destruction creates a
	/// fresh root.
	/// </summary>
	public static ApplicationCommand instance;
	
	public static ApplicationCommand Init() {
		if(instance == null) {
			// The command is created with no parent.
			instance = ApplicationCommand.Create(null);
		}
		return instance;
	}
	
	public static ApplicationCommand Instance {
		get {
			return instance;
		}
	}
	
	protected override void OnRun() {
		CreateDebugCommamd();
		StartCoroutine(RunApplication());
	}
	
	void Update() {
		// Back-button input is processed every frame for the whole app.
		BackButtonHelper.Process();
	}
	
	private IEnumerator RunApplication() {
		EventLogic.LogAppLaunch();
		MenuNavCommand.Create();
		MusicCommand.Create();
		// Waits one frame between creating the navigation and music commands and first using
		// MusicCommand.Instance.
		yield return null;
		MusicCommand.Instance.PlayMusic(MusicCommand.Music.Title);
		LoadingMessageConfig.Instance = LoadingMessageConfig.Load;
		titlePanel = TitlePanel.Create();
		yield return StartCoroutine(titlePanel.WaitForLogoFlow());
		// The start-up link is only stored here; MainMenu later passes it to
		// MainMenuCommand.Create.
		deepLink = DeepLinkFactory.CreateDeepLink(TORRIFENDeepLink.AppStartDeepLink());
		StartCoroutine(FrontEnd());
	}

	private IEnumerator FrontEnd() {
		// After a restart the existing backdrop is reused rather than created again.
		if(backdropPanel == null) {
			backdropPanel = BackdropPanel.Create();
		}
		FrontEndCommand frontEndCommand = FrontEndCommand.Create(this, titlePanel, backdropPanel);
		yield return StartCoroutine(frontEndCommand.RunAndWait());
		frontEndCommand.Destroy();
		// The conversion step runs only when CreateCommandIfNeeded returns a command; a null
		// result skips it.
		PlayerPrefsToStoryProgressCommand storyProgressCommand = PlayerPrefsToStoryProgressCommand.CreateCommandIfNeeded(this);
		if(storyProgressCommand != null) {
			yield return StartCoroutine(storyProgressCommand.RunAndWait());
			storyProgressCommand.Destroy();
		}
		titlePanel.Destroy();
		if(frontEndCommand.result == FrontEndCommand.Result.MainMenu) {
			MainMenu();
		} else if(frontEndCommand.result == FrontEndCommand.Result.ResumeGame) {
			// A resumed game starts with null game data, unlike a game started from the main menu.
			PlayGame(null);
		} else {
			GameIntroCommand gameIntroCommand = GameIntroCommand.Create(this, backdropPanel);
			yield return StartCoroutine(gameIntroCommand.RunAndWait());
			gameIntroCommand.Destroy();
		}
	}

	public void StartScheduler() {
		ScheduleCommand();
	}

	public void RestartApplication() {
		StartCoroutine(RestartApp());
	}

	public void MenuDeeplinkInterject(DeepLink deepLink = null) {
		// A null link is ignored. Otherwise, this assumes the main menu command is running, since
		// it is dereferenced after the navigation handles and commands are cleared.
		if(deepLink == null) return;
		MenuNavCommand.Instance.ClearAllHandles();
		MenuNavCommand.Instance.ClearCommands();
		mainMenuCommand.InjectDeepLink(deepLink);
	}
	
	public bool IsInGame() {
		// playGameCommand is set in PlayGame and cleared in OnPlayGameCommandComplete.
		return playGameCommand != null;
	}

	public void CreateBackdropPanel() {
		if(backdropPanel != null) return;
		backdropPanel = BackdropPanel.Create();
	}

	private void OnOpenUrl(string urlQuery) {
		UnityEngine.Debug.LogWarning("ON DEEP LINK : " + WWW.UnEscapeURL(urlQuery) ); 
		// When neither a game nor the menu is running, the link is only stored for the next
		// MainMenu call.
		deepLink = DeepLinkFactory.CreateDeepLink(urlQuery);
		if(playGameCommand != null) {
			StartCoroutine(DeepLinkWhileInGame(urlQuery));
		} else if(mainMenuCommand != null) {
			mainMenuCommand.InjectDeepLink(deepLink);
		}
	}

	private void ScheduleCommand() {
		// Creates and runs the scheduler at most once; further calls do nothing while the field is
		// set.
		if(scheduleCommand == null) {
			scheduleCommand = TypedBaseCommand<ServerQueryScheduleCommand>.Create(this);
			scheduleCommand.Run();
		}
	}

	/// <summary>
	/// Calls to this method are dropped unless the DEBUG symbol is defined, so release builds get
	/// no debug command.
	/// </summary>
	[Conditional("DEBUG")]
	private void CreateDebugCommamd() {
		debugCommand = DebugCommand.Create(this);
		debugCommand.Run();
	}

	private void MainMenu() {
		if(backdropPanel == null) {
			backdropPanel = BackdropPanel.Create();
		}
		mainMenuCommand = MainMenuCommand.Create(this, backdropPanel, deepLink);
		mainMenuCommand.OnComplete += OnMainMenuComplete;
		mainMenuCommand.Run();
	}

	private IEnumerator DeepLinkWhileInGame(string query) {
		// The game is suspended while the prompt is up and resumed whatever the answer.
		playGameCommand.Suspend();
		ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice, null, "WOULD YOU LIKE TO FOLLOW YOUR OUTSIDE LINK?", "OUTSIDE LINK", "DEEP LINK", false);
		yield return StartCoroutine(confirmCommand.RunAndWait());
		confirmCommand.Destroy();
		playGameCommand.Resume();
		if(confirmCommand.Result == ConfirmationCommand.ConfirmationResult.Yes) {
			// Calling the completion handler directly tears down the game and opens the main menu,
			// which picks up the stored deep link.
			OnPlayGameCommandComplete(playGameCommand);
		}
	}

	private IEnumerator RestartApp() {
		ExitCommandsAndPanels();
		AsyncOperation restartAsync = Application.LoadLevelAsync("MainMenu");
		yield return restartAsync;
		ApplicationSession.Init();
		StartCoroutine(RunApplication());
	}

	private void PlayGame(GameData gameData) {
		playGameCommand = PlayGameCommand.Create(this, gameData, backdropPanel);
		playGameCommand.OnComplete += OnPlayGameCommandComplete;
		playGameCommand.Run();
	}

	/**
	 *  Exit all child commands and remove any leftover panels
	 */
	private void ExitCommandsAndPanels() {
		foreach(Transform child in commandRoot.transform) {
			// This command is itself under commandRoot and is skipped, so RestartApp keeps running
			// after the children are destroyed.
			if(child != transform) {
				Destroy(child.gameObject);
			}
		}
		PanelHelper.Instance.RemoveAll(true);
	}

	private void OnMainMenuComplete(BaseCommand command) {
		// The handler unsubscribes first. Flow results not listed in the switch only destroy the
		// menu and leave nothing running.
		command.OnComplete -= OnMainMenuComplete;
		MainMenuCommand menuCommand = command as MainMenuCommand;
		switch(menuCommand.FlowResult) {
			case MainMenuCommand.MainMenuFlowResult.PlayGame:
				PlayGame(menuCommand.GameData);
				break;
			case MainMenuCommand.MainMenuFlowResult.BattingTest:
				RunBattingTest();
				break;
			case MainMenuCommand.MainMenuFlowResult.Logout:
                RestartApplication();
                break;
			case MainMenuCommand.MainMenuFlowResult.Quit:
				QuitApplication();
				break;
		}
		menuCommand.Destroy();
		mainMenuCommand = null;
	}

	private void QuitApplication() {
		ExitCommandsAndPanels();
		Application.Quit();
	}

	private void OnPlayGameCommandComplete(BaseCommand command) {
		command.OnComplete -= OnPlayGameCommandComplete;
		command.Destroy();
		playGameCommand = null;
		// A pending friendly game is resolved before the session is cleared and the menu reopens.
		if (FriendLogic.ShouldResolveFriendlyGame) {
			FriendLogic.ResolveFriendlyGame();
		}
		ApplicationSession.Instance.activeGameSession = null;
		MainMenu();
	}

	private void RunBattingTest() {
		BattingTestCommand battingTestCommand = BattingTestCommand.Create(this);
		battingTestCommand.OnComplete += OnBattingTestComplete;
		battingTestCommand.Run();
	}

	private void OnBattingTestComplete(BaseCommand c) {
		c.OnComplete -= OnBattingTestComplete;
		c.Destroy();
		MainMenu();
	}

	protected override void OnDestroy() {
		if(backdropPanel != null) {
			backdropPanel.Destroy();
		}
		// Clearing the static lets a later Init create a new root.
		instance = null;
	}
}
