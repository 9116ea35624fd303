// Stand-in for the PeanutLabs surveys SDK (PeanutLabsManager): no survey is available; opening the rewards center
// only logs.
using UnityEngine;

public static class PeanutLabsManager
{
	public static void openRewardsCenterWithAppId(int appId, string appKey, string endUserId)
	{
		Debug.Log("[PeanutLabs] openRewardsCenterWithAppId " + appId + " for " + endUserId + ": no surveys");
	}
}
