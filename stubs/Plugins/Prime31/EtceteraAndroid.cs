// Stand-in for Prime31's Etcetera Android plugin (EtceteraAndroid, EtceteraAndroidManager,
// AndroidNotificationConfiguration): dialogs, share sheets and review prompts are only logged (no button is ever
// pressed); local notifications get an id and are logged with the time they would fire (they never fire).
using System;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		private static int nextId = 1;

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Debug.Log("[EtceteraAndroid] showAlert '" + title + "': " + message);
		}

		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			Debug.Log("[EtceteraAndroid] shareWithNativeShareIntent: " + text);
		}

		/// <summary>
		/// Returns the configuration's requestCode when one is set (zero or more), otherwise a new id.
		/// </summary>
		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			int id = config.requestCode >= 0 ? config.requestCode : nextId++;
			Debug.Log("[EtceteraAndroid] scheduleNotification " + id + " in " + config.secondsFromNow + "s (at " + DateTime.Now.AddSeconds(config.secondsFromNow).ToString("yyyy-MM-dd HH:mm:ss") + "): " + config.title);
			return id;
		}

		public static void cancelNotification(int notificationId)
		{
			Debug.Log("[EtceteraAndroid] cancelNotification " + notificationId);
		}

		public static void cancelAllNotifications()
		{
			Debug.Log("[EtceteraAndroid] cancelAllNotifications");
		}

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			Debug.Log("[EtceteraAndroid] askForReviewNow '" + title + "'");
		}
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;
	}

	public class AndroidNotificationConfiguration
	{
		internal readonly long secondsFromNow;
		internal readonly string title;
		public string smallIcon;
		public int requestCode = -1;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
		}
	}
}
