using System;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

public class NotificationLogic
{
	private enum NotificationId
	{
		None = 0,
		PitcherRegen = 1,
		Test = 100
	}

	public NotificationLogic() { }

	public static NotificationManager manager { get; private set; }

	/// <summary>
	/// Call this before Register or any schedule call, because they all use manager.
	/// </summary>
	public static void Init() {
		LogWarning("Init");
		CommandHook.OnCommand += OnCommandHook;
		manager = CreatePlatformSpecificManager();
	}

	public static void Register() {
		LogWarning("Register");
		ClearReceivedNotifications();
		manager.RegisterForRemoteNotifications();
		// A PlayerPrefs flag makes the install notifications schedule only once per install.
		// Clearing PlayerPrefs schedules them again.
		if (PlayerPrefs.GetInt("notifications.scheduled", 0) == 0) {
			ScheduleInstallNotifications();
			PlayerPrefs.SetInt("notifications.scheduled", 1);
		}
	}

	/*
	SCHEDULING LOGIC
	- this runs on a regular basis, so we only schedule the notification if it doesn't exist
	- we assume that whenever the receipt times are updated in any way, all active notifications must be cancelled
	- be sure not to set notifications for pitcher with all energy already (could easily implement requirement of energy spent)
	*/

	public static void UpdatePitcherRegenerationNotification() {
		LogWarning("Update");
		if (ApplicationSession.Instance == null || ApplicationSession.Instance.pitcherSlots == null) {
			return;
		}
		// Cancels first so that only one pitcher-regen notification exists, reusing the fixed id.
		CancelPitcherRegenerationNotification();
		var slot = SlotToScheduleNotificationFor();
		if (slot == null)
			return;
		// this assumes the pitch script times are in system clock time
		var notif = new NotificationManager.LocalNotification();
		notif.id = (int)NotificationId.PitcherRegen;
		// FullRegenTime is treated as local time and converted to UTC.
		notif.utcFireDate = slot.FullRegenTime.ToUniversalTime();
		notif.displayAction = StringTable.GetExpandedString("notification.pitcherEnergyFullTitle");
		notif.displayBody = StringTable.GetExpandedString("notification.pitcherEnergyFull");
		manager.ScheduleLocalNotification(notif);
	}

	public static void CancelPitcherRegenerationNotification() {
		manager.CancelLocalNotification((int)NotificationId.PitcherRegen);
	}

	/// <summary>
	/// The first pass keeps slots below max energy whose energy is no higher than the lowest seen
	/// so far. The list is not strictly the minimum, because an earlier slot with higher energy can
	/// also be in it. The second pass picks the latest future full-regen time among them. The
	/// result is null when none lies in the future.
	/// </summary>
	private static PitcherSlotResult SlotToScheduleNotificationFor() {
		var candidateSlots = new List<PitcherSlotResult>();
		var minEnergyAmount = ApplicationSession.Instance.pitcherSlotSettings.cap;
		foreach (var slot in ApplicationSession.Instance.AllPitcherSlots) {
			if (slot.IsAtMaxEnergyOrOver)
				continue;
			var energy = slot.GetPitcherEnergy();
			if (energy > minEnergyAmount)
				continue;
			minEnergyAmount = energy;
			candidateSlots.Add(slot);
		}
		PitcherSlotResult slotToScheduleNotificationFor = null;
		var minTime = DateTime.Now;
		foreach (var candidateSlot in candidateSlots) {
			var timeToScheduleAt = candidateSlot.FullRegenTime;
			if (timeToScheduleAt <= minTime)
				continue;
			minTime = timeToScheduleAt;
			slotToScheduleNotificationFor = candidateSlot;
		}
		return slotToScheduleNotificationFor;
	}

	private static void ScheduleInstallNotifications() {
		LogWarning("Schedule");
		var installDateTime = DateTime.Now;
		foreach (var userEnabledTypeIdNotification in AppConfigRepository.instance.AllLocalNotifications) {
			if (userEnabledTypeIdNotification == null || !userEnabledTypeIdNotification.enabled)
				continue;
			if (!userEnabledTypeIdNotification.delay.HasValue)
				continue;
			DateTime notificationFireDate;
			// Date delays count from local midnight of the install day. Other delays count from
			// the install moment. For example, a delay of one day and nine hours with the Date
			// type fires at 09:00 the next day.
			if (userEnabledTypeIdNotification.delayType == AppConfigVars.Notification.DelayType.absolute)
				notificationFireDate = installDateTime.Date + userEnabledTypeIdNotification.delay.Value;
			else
				notificationFireDate = installDateTime + userEnabledTypeIdNotification.delay.Value;
			// No id is set, so these notifications cannot be cancelled the way the pitcher-regen
			// id can.
			var schedualedNotification = new NotificationManager.LocalNotification();
			schedualedNotification.displayAction = userEnabledTypeIdNotification.action;
			schedualedNotification.displayBody = userEnabledTypeIdNotification.body;
			schedualedNotification.utcFireDate = notificationFireDate.ToUniversalTime();
			manager.ScheduleLocalNotification(schedualedNotification);
		}
	}

	/*
	CLEARING RECEIVED NOTIFICATIONS
	*/

	private static void ClearReceivedNotifications() {
		LogWarning("Clear");
		manager.ClearLocalNotifications();
		manager.ClearRemoteNotifications();
		manager.ClearNotificationDisplay();
	}


	/*
	PLATFORM-SPECIFIC NOTIFICATION MANAGER
	*/

	private static NotificationManager CreatePlatformSpecificManager() {
		LogWarning("CREATING MANAGER");
		LogWarning("ANDROID");
		// Always creates the Google manager, whatever the platform.
		return new GoogleNotificationManager();
	}


	/*
	HOOK FOR COMMAND WINDOW-MANUALLY-ENTERED QUEUED SCHEDULED NOTIFICATIONS
	*/

	private static void LogWarning(string message) {
	}

	private static void OnCommandHook(string[] tokens) {
		// Handles only "push local now" and "push local clear". Any other command is ignored.
		if (tokens.Length == 0 || tokens[0].ToLower() != "push")
			return;
		if (tokens.Length == 1) {
			Debug.Log("Enter local as second parameter");
			return;
		}
		if (tokens[1].ToLower() == "local")		// e.g., push local (now|clear)
			HandleLocalPushNotification(tokens);
	}

	private static void HandleLocalPushNotification(string[] tokens) {
		if (tokens.Length < 3)
			return;
		if (tokens[2].ToLower() == "now") {
			// display notification shortly, with test text and ticker
			HandleLocalPushNow();
		} else if (tokens[2].ToLower() == "clear") {
			// clear all received notifications
			ClearReceivedNotifications();
		}
	}

	private static void HandleLocalPushNow() {
		// called from command window via push local now
		LogWarning("PUSH LOCAL NOW - 20 sec. delay");
		var notif = new NotificationManager.LocalNotification();
		notif.displayAction = "TEST TITLE";
		notif.displayBody = "INSTANT LOCAL PUSH";
		notif.ticker = "TICKER TEXT";
		// Fires 20 seconds after now and reuses the Test id, so a repeat replaces the earlier test
		// if the manager replaces notifications by id.
		notif.utcFireDate = DateTime.UtcNow.AddSeconds(20);
		notif.id = (int)NotificationId.Test;
		manager.ScheduleLocalNotification(notif);
	}
}
