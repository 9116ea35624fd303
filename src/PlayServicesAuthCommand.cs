/*
 * Signs the player in to the achievement service unless it is already available, a sign-in is
 * already in progress, or a refusal was stored in PlayerPrefs. Authentication is started and then
 * polled each frame until the manager stops reporting progress or 30 real-time seconds pass. A
 * separate prompt coroutine shows a native Android yes/no alert and waits for the click or cancel
 * callback to move promptState off INIT. It then stores either an auto-authenticate flag and
 * authenticates, or a refusal flag and ends authentication.
 */
using UnityEngine;
using System.Collections;

public class PlayServicesAuthCommand : TypedBaseCommand<PlayServicesAuthCommand>
{
	private enum PromptState
	{
		INIT,
		GOOGLE_PLAY_APPROVED,
		GOOGLE_PLAY_REFUSED
	}
	private const float		authenticationTimeout = 30f;
	private PromptState		promptState;

	protected override IEnumerator RunInternal()
	{
		//we're already authenticated...
		if (AchievementManager.instance.available)
		{
			yield break;
		}
		
		if (AchievementManager.instance.authenticateInProgress)
		{
			LogWarning("Authenticate Player aborted: authenticateInFlight = true");
			yield break;
		}
		
		// The refused key is written when the player answers No or cancels the prompt, and while
		// it exists this command returns here every time.
		if (PlayerPrefs.HasKey("game.center.refused"))
		{
			LogWarning("Player has previously declined Game Center");
			yield break;
		}

		AchievementManager.instance.StartAuthentication();
		
		yield return StartCoroutine(AuthenticatePlayer());
	}
	
	private IEnumerator PromptPlayerForAuthentication()
	{
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += OnButtonClick;
		Prime31.EtceteraAndroidManager.alertCancelledEvent += OnDeviceBack;
		
		Prime31.EtceteraAndroid.showAlert("Google Play", StringTable.GetExpandedString("google.useGooglePlay"),
		                                  StringTable.GetExpandedString("button.yes"), StringTable.GetExpandedString("button.no"));
		
		while(promptState == PromptState.INIT)
		{
			yield return null;
		}
		
		// Handlers are removed before the answer is acted on, so later alerts no longer change
		// this command's state.
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= OnButtonClick;
		Prime31.EtceteraAndroidManager.alertCancelledEvent -= OnDeviceBack;
		
		LogWarning("END PROMPT STATE : " + promptState);
		
		if (promptState == PromptState.GOOGLE_PLAY_APPROVED)
		{
			PlayerPrefs.SetInt("game.center.auto.authenticate", 1);
			yield return StartCoroutine(AuthenticatePlayer());
		}
		else if ( promptState == PromptState.GOOGLE_PLAY_REFUSED )
		{
			PlayerPrefs.SetInt("game.center.refused", 1);
			AchievementManager.instance.EndAuthentication();
		}
	}
	
	private IEnumerator AuthenticatePlayer()
	{
		AchievementManager.instance.AuthenticatePlayer();
		
		// realtimeSinceStartup ignores Time.timeScale, so the 30-second limit holds even when game
		// time is paused or scaled.
		float timeout = Time.realtimeSinceStartup + authenticationTimeout;
		
		while (Time.realtimeSinceStartup < timeout && AchievementManager.instance.authenticateInProgress)
		{
			//wait for either success or failure
			yield return null;
		}
	}

	public void OnButtonClick(string button)
	{
		LogWarning("BUTTON CLICK : " + button);
		
		// The clicked label is compared with the localized yes and no strings. Any other label
		// leaves promptState at INIT, and the prompt loop keeps waiting.
		if (button == StringTable.GetExpandedString("button.yes"))
		{
			promptState = PromptState.GOOGLE_PLAY_APPROVED;
		}
		else if ( button == StringTable.GetExpandedString("button.no")) 
		{
			promptState = PromptState.GOOGLE_PLAY_REFUSED;
		}
	}

	private void OnDeviceBack()
	{
		promptState = PromptState.GOOGLE_PLAY_REFUSED;
	}
	
	private void LogWarning(string message)
	{
	}
}
