/*
 * Implements the notification contract on Android, using Prime31's GoogleCloudMessaging for remote
 * registration and EtceteraAndroid for local notifications. The constructor subscribes to the
 * static registration events. RegisterForRemoteNotifications marks the result Pending, and the
 * success or failure handler later fills in the token or the error. Local notification ids are
 * shifted down by one before they reach Android, both when scheduling and when cancelling, so the
 * two request codes match.
 */
using UnityEngine;
using Prime31;

public class GoogleNotificationManager : NotificationManager
{
	/// <summary>
	/// RemoteRegistrationResult is a struct, so the getter returns a copy. The handlers write into
	/// this field in place, and callers see an update only by reading the property again.
	/// </summary>
	private RemoteRegistrationResult _remoteRegistrationResult;

	public override RemoteRegistrationResult remoteRegistrationResult 
	{ 
		get { return this._remoteRegistrationResult; } 
	}

	public GoogleNotificationManager()
	{
		LogWarning ("INIT");
		// These are static events, so every constructed instance adds its own pair of handlers.
		// The registration outcome arrives through these callbacks after register() has returned.
		GoogleCloudMessagingManager.registrationSucceededEvent += HandleRegistrationSucceeded;
		GoogleCloudMessagingManager.registrationFailedEvent += HandleRegistrationFailed;
	}

	public override void RegisterForRemoteNotifications()
	{
		Log("Attempting to register for remote notifications.");
		// Status is set before the request, so a poll made before a callback arrives reads Pending
		// rather than a stale result.
		this._remoteRegistrationResult.status = RemoteRegistrationResult.Status.Pending;
		GoogleCloudMessaging.register(GetSenderId());
	}

	public override void UnregisterForRemoteNotifications()
	{
		Log("Attempting to unregister for remote notifications.");
		GoogleCloudMessaging.unRegister();
	}
	
	public override void ScheduleLocalNotification(LocalNotification localNotification)
	{
		LogWarning ("SCHEDULE");
		// The cast truncates toward zero: a fire date 90.7 s ahead gives 90, and a date already
		// past gives a negative delay.
		long timeInSeconds = (long)(localNotification.utcFireDate - System.DateTime.UtcNow).TotalSeconds;
		string action = localNotification.displayAction;
		string body = localNotification.displayBody;
		string ticker = localNotification.ticker;
		// A notification id of 5 becomes request code 4, and an id of 0 becomes -1.
		int androidNotificationConfigId = this.ConvertToAndroidNotificationId(localNotification.id); 
		
		var config = new AndroidNotificationConfiguration(timeInSeconds, action, body, ticker);
		config.requestCode = androidNotificationConfigId;
		config.smallIcon = "wgtnotification";
		
		int id = EtceteraAndroid.scheduleNotification(config);
		// The check is skipped when the converted id is -1. Otherwise a returned id that differs
		// from the request code means a later CancelLocalNotification targets a code Android did
		// not use.
		if (androidNotificationConfigId != -1 && id != androidNotificationConfigId)
		{
			this.LogWarning("Detected local notification id mismatch. Cancelation may not work properly.");
		}
	}
	
	public override void CancelLocalNotification (int id)
	{
		// The same conversion as in scheduling, so the code passed here equals the requestCode
		// used at scheduling.
		EtceteraAndroid.cancelNotification(this.ConvertToAndroidNotificationId(id));
	}

	public override void CancelAllLocalNotifications ()
	{
		EtceteraAndroid.cancelAllNotifications();
	}

	public override void ClearNotificationDisplay()
	{
	}

	public override void ClearLocalNotifications()
	{
	}

	public override void ClearRemoteNotifications()
	{
		GoogleCloudMessaging.cancelAll();
	}

	private void HandleRegistrationSucceeded(string registrationId)
	{
		Log("Registration succeeded: " + registrationId);

		this._remoteRegistrationResult.status = RemoteRegistrationResult.Status.Success;
		this._remoteRegistrationResult.deviceToken = registrationId;
	}

	private void HandleRegistrationFailed(string error)
	{
		Log("Registration failed: " + error);

		this._remoteRegistrationResult.status = RemoteRegistrationResult.Status.Error;
		this._remoteRegistrationResult.errorString = error;
	}

	private void HandleUnregistrationSucceeded()
	{
		Log("Unregistration succeeded.");
	}

	private void HandleUnregistrationFailed(string error)
	{
		Log("Unregistration failed: " + error);
	}

	private string GetSenderId()
	{
		return EnvironmentConfig.instance.googleCloudMessaging.senderId;
	}
	
	/// <summary>
	/// The shift is by one: 1 maps to 0 and 10 maps to 9.
	/// </summary>
	private int ConvertToAndroidNotificationId(int id)
	{
		return (id - 1);
	}	
	
	private void Log(string s)
	{
	}

	private void LogWarning(string s)
	{
	}
}
