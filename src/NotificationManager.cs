/*
 * Defines the abstract contract for platform notification back ends. It covers remote
 * registration, whose outcome is polled through remoteRegistrationResult, scheduling and
 * cancelling local notifications by integer id, and clearing shown notifications. It also declares
 * the value types those operations exchange.
 */
using System;
using System.Timers;
using UnityEngine;

public abstract class NotificationManager {

	public abstract RemoteRegistrationResult remoteRegistrationResult {get;}

	public abstract void RegisterForRemoteNotifications();
	public abstract void UnregisterForRemoteNotifications();

	public abstract void ScheduleLocalNotification(LocalNotification localNotification);
	public abstract void CancelLocalNotification(int id);
	public abstract void CancelAllLocalNotifications();

	public abstract void ClearNotificationDisplay();
	public abstract void ClearLocalNotifications();
	public abstract void ClearRemoteNotifications();


	/// <summary>
	/// A zero-initialised value starts with status None and null strings until an implementation
	/// writes to it.
	/// </summary>
	public struct RemoteRegistrationResult 
	{
		public enum Status {
			None, Pending,Error,Success
		}

		public Status status;
		public string errorString;
		public string deviceToken;
	}

	public class LocalNotification
	{
		public int id;
		public string displayAction;
		public string displayBody;
		public string ticker;
		/// <summary>
		/// Treated as UTC. The Android implementation subtracts DateTime.UtcNow from it to get the
		/// delay.
		/// </summary>
		public DateTime utcFireDate;
		public string userData;

		public LocalNotification ()
		{
			
		}

		/// <summary>
		/// Writes every field on one line as a Unity warning.
		/// </summary>
		public void Log()
		{
			Debug.LogWarning(
				string.Format(
					"ID: {0} - DisplayAction: {1} - DisplayBody: {2} - Ticker: {3} - UTC Fire Date: {4} - userData: {5}", 
					this.id, this.displayAction, this.displayBody, this.ticker, this.utcFireDate, this.userData));
		}
	}
}
