// Stand-in for Prime31's Kontagent analytics plugin (KontagentBinding): each call is only logged.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class KontagentBinding
	{
		public static void startSession(string apiKey, bool testMode)
		{
			Debug.Log("[Kontagent] startSession");
		}

		public static void createSession(string apiKey, string senderId, bool testMode, bool shouldSendApplicationAdded, string customId)
		{
			Debug.Log("[Kontagent] createSession");
		}

		public static void stopSession()
		{
			Debug.Log("[Kontagent] stopSession");
		}

		public static void customEvent(string eventName, Dictionary<string, string> options)
		{
			Debug.Log("[Kontagent] customEvent " + eventName);
		}

		public static void sendDeviceInformation(Dictionary<string, string> options)
		{
			Debug.Log("[Kontagent] sendDeviceInformation");
		}

		public static void applicationAdded(Dictionary<string, string> options)
		{
			Debug.Log("[Kontagent] applicationAdded");
		}
	}
}
