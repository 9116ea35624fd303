// Stand-in for Prime31's Google Cloud Messaging plugin: push registration calls are only logged (no registration id
// ever arrives).
using UnityEngine;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		public static void register(string gcmSenderId)
		{
			Debug.Log("[GoogleCloudMessaging] register " + gcmSenderId);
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
}
