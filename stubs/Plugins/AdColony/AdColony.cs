// Stand-in for the AdColony SDK (AdColony, AdColonyAd): no video is ever available; Configure reports each zone
// unavailable and ShowVideoAd reports a video that was not shown.
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool adWasShown);
	public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad);
	public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Debug.Log("[AdColony] Configure " + appId + " with " + zoneIds.Length + " zones");
		foreach (string zoneId in zoneIds)
		{
			if (zoneId != null && OnAdAvailabilityChange != null)
				OnAdAvailabilityChange(false, zoneId);
		}
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return false;
	}

	public static bool ShowVideoAd(string zoneId)
	{
		Debug.Log("[AdColony] ShowVideoAd " + zoneId + ": no video");
		if (OnVideoFinished != null)
			OnVideoFinished(false);
		return false;
	}
}

public class AdColonyAd
{
	public string toString()
	{
		return "AdColonyAd";
	}
}
