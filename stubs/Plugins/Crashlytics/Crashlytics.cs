// Stand-in for Fabric's Crashlytics SDK (Crashlytics): calls are only logged.
using UnityEngine;

public static class Crashlytics
{
	public static void Init()
	{
		Debug.Log("[Crashlytics] Init");
	}

	public static void SetUserName(string name)
	{
		Debug.Log("[Crashlytics] SetUserName " + name);
	}
}
