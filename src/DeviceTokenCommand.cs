/*
 * Registers the app for push notifications, then polls the registration result every half second
 * until it leaves Pending or a configured timeout passes. A timeout or error is only logged. A
 * successful token is sent to the server without progress or failure UI.
 */
using System;
using System.Collections;
using UnityEngine;

public class DeviceTokenCommand : TypedBaseCommand<DeviceTokenCommand>
{
	/// <summary>
	/// Read from app config when the command is constructed. With a setting of 10, the loop polls
	/// about twenty times.
	/// </summary>
	private TimeSpan timeoutTime = new TimeSpan(0, 0, AppConfigRepository.instance.AppConfigVars.deviceTokenSettings.timeOutSeconds);
	
	private const float kWaitPeriodSeconds = 0.5f; // 1/2 seconds.
	
	protected override IEnumerator RunInternal()
	{
		// Register our app for push messages.
		NotificationLogic.Register();
		
		// The deadline uses UTC, so local clock changes do not shift it.
		DateTime maxWaitTime = DateTime.UtcNow + timeoutTime;
		// One wait object is reused on every polling pass.
		WaitForSeconds wait = new WaitForSeconds(kWaitPeriodSeconds);
		
		NotificationManager.RemoteRegistrationResult result;
		
		while (true)
		{
			result = NotificationLogic.manager.remoteRegistrationResult;
			
			if (result.status != NotificationManager.RemoteRegistrationResult.Status.Pending)
			{
				break;
			}
			
			// Let it eventually time out.
			if (DateTime.UtcNow > maxWaitTime)
			{
				break;
			}
			
			yield return wait;
		}
		
		switch (result.status)
		{
		// Time without getting a result or still nothing.
		case NotificationManager.RemoteRegistrationResult.Status.None:
		// Pending can still be the status here if the timeout ended the loop.
		case NotificationManager.RemoteRegistrationResult.Status.Pending:
			Debug.LogWarning("Timed out waiting for device token.");
			break;
			
		case NotificationManager.RemoteRegistrationResult.Status.Error:
			// Just skip to the next command and prey it works out. :-)
			Debug.LogError("Unable to get device token: " + result.errorString);
			break;
			
		case NotificationManager.RemoteRegistrationResult.Status.Success:
			yield return StartCoroutine(SendDeviceToken(result.deviceToken));
			break;
		}
	}
	
	private IEnumerator SendDeviceToken(string deviceToken)
	{
		AddDeviceTokenRequest adt = new AddDeviceTokenRequest();
		adt.args.deviceToken = deviceToken;
		
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, adt, "Adding Device Token...");
		// Sending the token shows no progress or failure UI; a failure is only logged below.
		erc.showProgress = false;
		erc.showFailureMessage = false;
		
		yield return StartCoroutine(erc.RunAndWait());
		
		erc.Destroy();
		
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			Debug.LogError("Failed to send device token.");
		}
	}
}
