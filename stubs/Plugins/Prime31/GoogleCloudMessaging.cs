// Stand-in for Prime31's Google Cloud Messaging plugin (GoogleCloudMessaging, GoogleCloudMessagingManager): a
// registration with a sender id answers a registration id made on this machine from the device id and the sender id
// (none arrives without a sender id); the other calls are only logged.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		public static void register(string gcmSenderId)
		{
			Debug.Log("[GoogleCloudMessaging] register " + gcmSenderId);
			if (string.IsNullOrEmpty(gcmSenderId))
			{
				GoogleCloudMessagingManager.RegistrationFailed("INVALID_SENDER");
				return;
			}
			string registrationId;
			using (SHA256 sha = SHA256.Create())
				registrationId = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + ":" + gcmSenderId))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			GoogleCloudMessagingManager.RegistrationSucceeded(registrationId);
		}

		public static void unRegister()
		{
			Debug.Log("[GoogleCloudMessaging] unRegister");
		}

		public static void cancelAll()
		{
			Debug.Log("[GoogleCloudMessaging] cancelAll");
		}
	}

	public static class GoogleCloudMessagingManager
	{
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;

		internal static void RegistrationSucceeded(string registrationId)
		{
			Debug.Log("[GoogleCloudMessagingManager] registration succeeded: " + registrationId);
			if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId);
		}

		internal static void RegistrationFailed(string error)
		{
			Debug.Log("[GoogleCloudMessagingManager] registration failed: " + error);
			if (registrationFailedEvent != null) registrationFailedEvent(error);
		}
	}
}
