/*
 * Runs the app launch sequence and sets result to MainMenu or ResumeGame. It loads the MainMenu
 * scene if needed and starts platform authentication in the background. It then runs the update
 * check and client load, and loops until a server handshake succeeds. Inside that loop it
 * authenticates by device id, platform id or the intro flow as needed. The helper coroutines talk
 * to RunInternal only through the hasAuth, hasHandshake and isFirstTime fields.
 * AchievementManager.Create runs before anything touches AchievementManager.instance.
 */
using UnityEngine;
using System.Collections;
using ICSharpCode.SharpZipLib.Core;
using Baseball.DAO;
using Baseball.DAO.Results;

public class FrontEndCommand : TypedBaseCommand<FrontEndCommand>
{
	public enum Result
	{
		FTE,
		MainMenu,
		ResumeGame
	}

	/// <summary>
	/// Measured in real seconds. Both the wait in AuthPlatform and the binding wait in
	/// AttemptHandshake give up after this long.
	/// </summary>
	private const float gameCenterTimeout = 60f; //If you don't want to respond to GKLocalPlayer.Authenticate I'm going to get impatient after a while and move on

	private TitlePanel titlePanel;
	private BackdropPanel backdropPanel;
	/// <summary>
	/// Ends the outer loop in RunInternal. Only a handshake with result Ok sets it.
	/// </summary>
	private bool hasHandshake;
	/// <summary>
	/// Ends the inner loop. The auth helpers and HandOffToFTE set it, and a NoSessionUnknownAuth
	/// handshake clears it again.
	/// </summary>
	private bool hasAuth;
	/// <summary>
	/// Set when the intro returns FirstTime. It is passed to the next handshake only and then
	/// cleared.
	/// </summary>
	private bool isFirstTime;
	
	public Result result { get; private set; }

	public static FrontEndCommand Create(BaseCommand parent, TitlePanel titlePanel, BackdropPanel backdrop)
	{
		FrontEndCommand cmd = Create(parent);
		cmd.titlePanel = titlePanel;
		cmd.backdropPanel = backdrop;
		return cmd;
	}
	
	protected override IEnumerator RunInternal()
	{
		// When the scene is already loaded, the coroutine goes straight on without yielding.
		if(Application.loadedLevelName != "MainMenu")
		{
			AsyncOperation async = Application.LoadLevelAsync("MainMenu");
			yield return async;
		}

		// A local copy that becomes true after the first AttemptAuth, so every later pass of the
		// inner loop goes to the intro instead.
		bool skipAutoLogin = AuthWithPlatformIdCommand.SkipAutoLogin;

		AchievementManager.Create();
		
		if (!skipAutoLogin)
		{
			// Started without being awaited, so it runs alongside the update check and client
			// load. AuthPlatform later polls its authenticateInProgress flag.
			StartCoroutine(AchievementManager.instance.AuthenticateUserWithProvider(this));
		}
		
		UpdateStatus(StringTable.GetExpandedString("loading.checkUpdates"));
		EventLogic.LogUpdateCheck();
		UpdateCommand updateCommand = UpdateCommand.Create(this, titlePanel, true);
		yield return StartCoroutine(updateCommand.RunAndWait());
		updateCommand.Destroy();
		StartUpdatingContentMessage();
		LoadClientCommand loadClientCommand = LoadClientCommand.Create(this, titlePanel);
		yield return StartCoroutine(loadClientCommand.RunAndWait());
		loadClientCommand.Destroy();
		StopUpdatingContentMessage();
		GooglePurchaseManager.instance.InitIAB();
		// A stored user id counts as authenticated and skips device and platform auth. The
		// handshake can still reject it.
		hasAuth = !string.IsNullOrEmpty(PlayerPrefs.GetString("user.id", string.Empty));
		
		// Example with no stored id and auto-login on: the first inner pass runs AttemptAuth. If
		// that fails, the second pass runs the intro. A failed intro leaves hasAuth false, so the
		// intro runs again. A NoSessionUnknownAuth handshake sends control back through the inner
		// loop. Any other failed handshake just retries the handshake.
		while (!hasHandshake)
		{
			while (!hasAuth)
			{
				Log("HAS AUTH + " + hasAuth + " + " + skipAutoLogin);
				if(skipAutoLogin)
				{
					yield return StartCoroutine(HandOffToFTE());
				} 
				else 
				{
					yield return StartCoroutine(AttemptAuth());
					skipAutoLogin = true;
				}
			}

			yield return StartCoroutine(AttemptHandshake());
		}
		
		yield return StartCoroutine(HandOffToGame());
	}

	private void UpdateStatus(string message)
	{
		titlePanel.UpdateLoadingHeader(message);
	}

	private void StartUpdatingContentMessage()
	{
		titlePanel.StartUpdatingContentMessage();
	}

	private void StopUpdatingContentMessage()
	{
		titlePanel.StopUpdatingContentMessage();
	}

	private IEnumerator AttemptAuth()
	{
		// Platform auth is tried only when device auth did not succeed.
		yield return StartCoroutine(AuthDevice());
		if(!hasAuth)
		{
			yield return StartCoroutine(AuthPlatform());
		}
	}

	private IEnumerator AuthDevice()
	{
		Log("DEVICE");
		UpdateStatus(StringTable.GetExpandedString("loading.authenticateDevice"));
		// A device id saved earlier takes precedence over the hardware identifier. If both are
		// empty, no request is made and hasAuth stays false.
		string deviceId = PlayerPrefs.GetString("user.did", SystemInfo.deviceUniqueIdentifier);
		if(string.IsNullOrEmpty(deviceId))
		{
			yield break;
		}

		AuthenticateDeviceRequest authDeviceReq = new AuthenticateDeviceRequest();
		authDeviceReq.args.did = deviceId;
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, authDeviceReq, "Registering Device");
		erc.shouldShowFailure = (Request arg)=> { return false; }; //No failure popups for app launch auth.
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();

		if(erc.result == ExecuteRequestCommand.Result.Success)
		{
			// The ids are saved only on success, so a later launch finds user.id and skips this
			// step.
			PlayerPrefs.SetString("user.id", authDeviceReq.response.result.uid);
			PlayerPrefs.SetString("user.did", deviceId);
			hasAuth = true;
		}
	}

	private IEnumerator AuthPlatform()
	{
		Log("PLATFORM");
		UpdateStatus(StringTable.GetExpandedString("loading.authenticatePlatform"));

		// Real time since startup does not change with Time.timeScale.
		float timeout = Time.realtimeSinceStartup + gameCenterTimeout;
		
		// Polls once per frame. If authentication was never in progress, the loop exits at once.
		while (Time.realtimeSinceStartup < timeout && AchievementManager.instance.authenticateInProgress)
		{
			yield return null;
		}

		// Still being in progress here means the 60 second wait ran out.
		if (AchievementManager.instance.authenticateInProgress)
		{
			EventLogic.LogPlatformAuthTimeout();
		}

		if (!AchievementManager.instance.IsAuthenticatedAndHasPlayerIdentifier)
		{
			yield break;
		}
		Log("PLATFORM AUTH NOW");
		AuthWithPlatformIdCommand authCommand = AuthWithPlatformIdCommand.Create(this);
		yield return StartCoroutine(authCommand.RunAndWait());
		authCommand.Destroy();
		
		if(authCommand.Result == AuthWithPlatformIdCommand.CommandResult.Success)
		{
			hasAuth = true;
		}
	}

	private IEnumerator AttemptHandshake()
	{
		Log("HANDSHAKE");
		UpdateStatus(StringTable.GetExpandedString("loading.startSession"));
		ServerHandShakeCommand serverHandShake = ServerHandShakeCommand.Create(this);
		serverHandShake.isFirstTime = isFirstTime;
		yield return StartCoroutine(serverHandShake.RunAndWait());
		serverHandShake.Destroy();
		isFirstTime = false;

		// The server does not recognise the auth, so clearing hasAuth makes RunInternal
		// authenticate again before the next handshake.
		if(serverHandShake.result == ServerHandShakeCommand.Result.NoSessionUnknownAuth)
		{
			hasAuth = false;
			yield break;
		}

		// Any other non-Ok result shows a retry popup. hasHandshake stays false, so RunInternal
		// retries the handshake with the same auth.
		if (serverHandShake.result != ServerHandShakeCommand.Result.Ok)
		{
			Log("HANDSHAKE FAILED");
			var confirmVars = new System.Collections.Generic.Dictionary<string, string>();
			confirmVars.Add(ConfirmationPanel.kOkLabel, StringTable.GetExpandedString("button.retry"));
			ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Confirm, confirmVars, StringTable.GetExpandedString("popup.sessionValidatedFailureMessage"), StringTable.GetExpandedString("popup.sessionValidatedError"));
			yield return StartCoroutine(confirmCommand.RunAndWait());
			confirmCommand.Destroy();
			
			yield break;
		}

		// Set before the binding attempt, so a skipped or failed bind does not repeat the
		// handshake.
		hasHandshake = true;
		Log("Registered -> " + UserLogic.IsPlatformBound);
		if(!UserLogic.IsPlatformBound)
		{
			// Binding is best effort after a successful handshake. This wait uses the same
			// timeout as the one in AuthPlatform.
			float timeout = Time.realtimeSinceStartup + gameCenterTimeout;
			while (Time.realtimeSinceStartup < timeout && AchievementManager.instance.authenticateInProgress)
			{
				yield return null;
			}
			if (!AchievementManager.instance.IsAuthenticatedAndHasPlayerIdentifier)
			{
				yield break;
			}
			BindPlatformWithIdCommand bindCommand = BindPlatformWithIdCommand.Create(this);
			yield return StartCoroutine(bindCommand.RunAndWait());
			bindCommand.Destroy();
		}
	}

	private IEnumerator HandOffToGame()
	{
		Log("HAND OFF TO GAME");
		UpdateStatus(StringTable.GetExpandedString("loading.enterGame"));
		yield return StartCoroutine(titlePanel.FadeOut());
		// The title fade runs before either branch.
		if(!ApplicationLogic.IsGameResumeAvailable)
		{
			result = Result.MainMenu;
		}
		else
		{
			yield return StartCoroutine(ConfirmResumeGame());
		}
	}

	private IEnumerator ConfirmResumeGame()
	{
		ConfirmationCommand confirmCommand = ConfirmationCommand.Create(this, ConfirmationPanel.ConfirmationType.Choice,
			null, StringTable.GetExpandedString("game.resume"), StringTable.GetExpandedString("game.resume.title"));
		yield return StartCoroutine(confirmCommand.RunAndWait());
		confirmCommand.Destroy();

		// Only an explicit No abandons the game. Every other confirmation result resumes it.
		if (confirmCommand.Result == ConfirmationCommand.ConfirmationResult.No)
		{
			AbandonGameRequest abandonReq = new AbandonGameRequest();
			abandonReq.args.gameId = ApplicationLogic.ResumableGameId;
			ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, abandonReq, "Abandoning Game");
			// The abandon request cannot be cancelled.
			erc.allowCancel = ExecuteRequestCommand.CancelFlags.Never;
			yield return StartCoroutine(erc.RunAndWait());
			erc.Destroy();
			
			// The response result is handled only when present. The resumable game is cancelled
			// either way.
			if(abandonReq.response.result != null)
			{
				ApplicationLogic.HandleAbandonGame(abandonReq.response.result);
			}

			ApplicationLogic.CancelResumableGame();
			result = Result.MainMenu;
		}
		else
		{
			result = Result.ResumeGame;
		}
	}
	
	private IEnumerator HandOffToFTE()
	{
		Log("HAND OFF TO FTE");
		UpdateStatus(StringTable.GetExpandedString("loading.startTutorial"));
		// go to the intro command!
		GameIntroCommand gameIntroCommand = GameIntroCommand.Create(this, backdropPanel, titlePanel);
		yield return StartCoroutine(gameIntroCommand.RunAndWait());
		gameIntroCommand.Destroy();
		// continue
		if(gameIntroCommand.result != GameIntroCommand.Result.Failed)
		{
			// Both Ok and FirstTime count as authenticated. Only Failed leaves hasAuth false.
			hasAuth = true;
		}

		if(gameIntroCommand.result == GameIntroCommand.Result.FirstTime)
		{
			// Makes the next AttemptHandshake pass isFirstTime to the server handshake.
			isFirstTime = true;
		}
	}

	/// <summary>
	/// Discards its message; every Log call in this class has no effect.
	/// </summary>
	private void Log(string message)
	{
	}
	
}
