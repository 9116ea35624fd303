// Stand-in for the Supersonic (ironSource) rewarded-video SDK (Supersonic, SupersonicEvents, SupersonicPlacement,
// SupersonicError): initialisation succeeds, no video ever becomes available, and a show request closes at once
// without opening or rewarding.
using System;
using UnityEngine;

public class Supersonic
{
	private static readonly Supersonic agent = new Supersonic();

	public static Supersonic Agent
	{
		get { return agent; }
	}

	public void start()
	{
		Debug.Log("[Supersonic] start");
	}

	public void onPause()
	{
		Debug.Log("[Supersonic] onPause");
	}

	public void onResume()
	{
		Debug.Log("[Supersonic] onResume");
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		Debug.Log("[Supersonic] initRewardedVideo for " + userId);
		// Both events fire synchronously inside this call, so handlers must be subscribed before
		// initRewardedVideo; the real SDK reports them later through its native callbacks.
		SupersonicEvents.RaiseRewardedVideoInitSuccess();
		SupersonicEvents.RaiseVideoAvailabilityChanged(false);
	}

	public void showRewardedVideo()
	{
		Debug.Log("[Supersonic] showRewardedVideo: no video");
		SupersonicEvents.RaiseRewardedVideoAdClosed();
	}
}

public class SupersonicEvents : MonoBehaviour
{
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;

	internal static void RaiseRewardedVideoInitSuccess()
	{
		if (onRewardedVideoInitSuccessEvent != null)
			onRewardedVideoInitSuccessEvent();
	}

	internal static void RaiseVideoAvailabilityChanged(bool available)
	{
		if (onVideoAvailabilityChangedEvent != null)
			onVideoAvailabilityChangedEvent(available);
	}

	internal static void RaiseRewardedVideoAdClosed()
	{
		if (onRewardedVideoAdClosedEvent != null)
			onRewardedVideoAdClosedEvent();
	}
}

public class SupersonicPlacement
{
	private readonly int rewardAmount;

	public SupersonicPlacement(int rewardAmount)
	{
		this.rewardAmount = rewardAmount;
	}

	public int getRewardAmount()
	{
		return rewardAmount;
	}
}

public class SupersonicError
{
	private readonly int code;
	private readonly string description;

	public SupersonicError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public int getCode()
	{
		return code;
	}

	public int getErrorCode()
	{
		return code;
	}

	public string getDescription()
	{
		return description;
	}
}
