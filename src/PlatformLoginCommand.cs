using System.Collections;
using UnityEngine;

public class PlatformLoginCommand : TypedBaseCommand<PlatformLoginCommand>
{
	protected override void OnRun()
	{
		// There is no platform sign-in in the editor, so OnRun returns after Exit and the coroutine
		// below does not start.
		if (Application.isEditor)
		{
			Exit();
			return;
		}
		StartCoroutine(LogIntoPlatform());
	}

	private IEnumerator LogIntoPlatform()
	{
		AchievementManager.instance.AuthenticatePlayer();
		while (AchievementManager.instance.authenticateInProgress)
		{
			yield return null;
		}
		Exit();
	}

	/// <summary>
	/// Pausing the app, for example while the platform login screen is open, ends the wait early.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		Exit();
	}
}
