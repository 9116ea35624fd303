/*
 * Authenticates the device with the game backend using the platform player identifier plus device
 * details. On success it stores the device id and returned user id in PlayerPrefs. Result keeps
 * its default of Failed, the first enum member, unless the request succeeds. The request's failure
 * display is switched off, so a failed attempt produces no error prompt.
 */
using System.Collections;
using UnityEngine;

/**
 * Authenticates a user logged into Play Games or Game Center with our system.
 */
public class AuthWithPlatformIdCommand : TypedBaseCommand<AuthWithPlatformIdCommand> {

	public enum CommandResult {
		Failed,
		Success
	}

	public AuthWithPlatformIdCommand.CommandResult Result { get; private set; }

	public static bool SkipAutoLogin {
		get {
			// Reads a stored flag that defaults to false; nothing here writes it.
			return PlayerPrefsHelper.GetBool("game.center.skipautologin", false);
		}
	}

	public override IEnumerator RunAndWait() {
		// Returns the Play Games flow as an unstarted enumerator, so the caller must drive it, for
		// example with StartCoroutine.
		return Android();
	}

	/// <summary>
	/// Builds the same device fields as Android but sends a Game Center authentication request.
	/// </summary>
	private IEnumerator IOS() {
		// Trigger our service with the data.
		AuthenticateGameCenterRequest gameCenterRequest = new AuthenticateGameCenterRequest();
		gameCenterRequest.args.did = SystemInfo.deviceUniqueIdentifier;
		gameCenterRequest.args.model = SystemInfo.deviceModel;
		gameCenterRequest.args.os = SystemInfo.operatingSystem;
		gameCenterRequest.args.deviceType = SystemInfo.deviceType.ToString();
		gameCenterRequest.args.deviceName = SystemInfo.deviceName;
		gameCenterRequest.args.lang = Application.systemLanguage.ToString();
		gameCenterRequest.args.identifier = AchievementManager.instance.GetPlayerIdentifier();

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, gameCenterRequest, "Authenticating Platform");
		// Returning false for every request suppresses the failure display, leaving the caller to
		// act on Result.
		erc.shouldShowFailure = (Request arg) => { return false; };
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		if(erc.result != ExecuteRequestCommand.Result.Success) {
			yield break;
		}
		Result = AuthWithPlatformIdCommand.CommandResult.Success;
		PlayerPrefs.SetString("user.did", SystemInfo.deviceUniqueIdentifier);
		PlayerPrefs.SetString("user.id", gameCenterRequest.response.result.uid);
	}

	private IEnumerator Android() {
		// Trigger our service with the data.
		AuthenticatePlayGameServicesRequest playServicesRequest = new AuthenticatePlayGameServicesRequest();
		playServicesRequest.args.did = SystemInfo.deviceUniqueIdentifier;
		playServicesRequest.args.model = SystemInfo.deviceModel;
		playServicesRequest.args.os = SystemInfo.operatingSystem;
		playServicesRequest.args.deviceType = SystemInfo.deviceType.ToString();
		playServicesRequest.args.deviceName = SystemInfo.deviceName;
		playServicesRequest.args.lang = Application.systemLanguage.ToString();
		playServicesRequest.args.identifier = AchievementManager.instance.GetPlayerIdentifier();

		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, playServicesRequest, "Authenticating Platform");
		erc.shouldShowFailure = (Request arg) => { return false; };
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		// On failure nothing is written to PlayerPrefs and Result stays Failed.
		if(erc.result != ExecuteRequestCommand.Result.Success) {
			yield break;
		}
		Result = AuthWithPlatformIdCommand.CommandResult.Success;
		PlayerPrefs.SetString("user.did", SystemInfo.deviceUniqueIdentifier);
		PlayerPrefs.SetString("user.id", playServicesRequest.response.result.uid);
	}
}
