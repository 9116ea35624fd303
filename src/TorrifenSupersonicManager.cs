/*
 * Wraps the Supersonic rewarded-video SDK in a MonoBehaviour that Init creates under "Globals".
 * NotifyConfigLoaded starts the agent once and wires the SupersonicEvents callbacks. NotifyLogin
 * then initialises rewarded video for a user, and the init-success callback moves the state to
 * Ready. ShowRewardedVideo hands a caller-owned result object to the event handlers, which mark
 * success on open and record the reward amount. The coroutine waits until the close callback
 * returns the state to Ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TorrifenSupersonicManager : UnityEngine.MonoBehaviour
{
	public class RewardedVideoResult
	{
		public bool success;
		public int rewardAmount;
	}

	public static TorrifenSupersonicManager instance { get; private set; }

	/// <summary>
	/// True once initialisation has succeeded and while a video is opening or playing. None,
	/// Initializing and Error give false. This is separate from isRewardedVideoAvailable, which
	/// mirrors the SDK's availability events.
	/// </summary>
	public bool isRewardedVideoEnabled
	{
		get
		{
			switch (rewardedVideoState)
			{
			case RewardedVideoState.Ready:
			case RewardedVideoState.OpeningVideo:
			case RewardedVideoState.WatchingVideo:
				return true;
			}
			return false;
		}
	}

	public bool isRewardedVideoAvailable { get; private set; }

	/// <summary>
	/// Optional listener, called with each availability change after isRewardedVideoAvailable is
	/// updated.
	/// </summary>
	public System.Action<bool> onRewardedVideoAvailabilityChange;

	/// <summary>
	/// Must be called before instance is read, since instance stays null until then.
	/// </summary>
	public static void Init()
	{
		if (instance == null)
		{
			instance = CreateInstance();
		}
	}

	private static TorrifenSupersonicManager CreateInstance()
	{
		UnityEngine.GameObject globals = UnityEngine.GameObject.Find("Globals");
		UnityEngine.GameObject go = new UnityEngine.GameObject("TorrifenSupersonicManager");
		go.transform.parent = globals.transform;
		return go.AddComponent<TorrifenSupersonicManager>();
	}

	private enum SdkState
	{
		None,
		SdkInitialized
	};

	private enum RewardedVideoState
	{
		None,
		Initializing,
		Ready,
		OpeningVideo,
		WatchingVideo,
		Error
	};

	private SdkState sdkState = SdkState.None;
	private RewardedVideoState rewardedVideoState = RewardedVideoState.None;

	private bool isEnabled = false;

	RewardedVideoResult rewardedVideoResult = null;

	private AppConfigVars.Supersonic config
	{
		get { return AppConfigRepository.instance.AppConfigVars.supersonic; }
	}

	public void NotifyConfigLoaded()
	{
		var foo = config;
		// isEnabled is recomputed on every call, but a started SDK is not stopped if it later
		// turns false.
		isEnabled = foo  != null && ApplicationLogic.MeetsDeviceSpec(foo.isEnabledOn);
		if (isEnabled && sdkState == SdkState.None)
		{
			// Setting the state first means repeated calls neither restart the agent nor add
			// duplicate event subscriptions.
			sdkState = SdkState.SdkInitialized;
			
			CreateSupersonicEventsObject();
			Supersonic.Agent.start();
		}
	}

	public void NotifyLogin(string userId)
	{
		// Ignored unless NotifyConfigLoaded has already started the SDK.
		if (isEnabled && sdkState == SdkState.SdkInitialized)
		{
			rewardedVideoState = RewardedVideoState.Initializing;
			Supersonic.Agent.initRewardedVideo(config.appKey, userId);
		}
	}
	public IEnumerator ShowRewardedVideo(RewardedVideoResult result)
	{
		// The result is reset first, so a caller whose call is skipped because the state is not
		// Ready reads failure and zero reward.
		result.success = false;
		result.rewardAmount = 0;
		if (isEnabled && rewardedVideoState == RewardedVideoState.Ready)
		{
			// Kept in a field so the SDK event handlers can write into the caller's object while
			// the video runs.
			rewardedVideoResult = result;

			rewardedVideoState = RewardedVideoState.OpeningVideo;
			Supersonic.Agent.showRewardedVideo();

			// The loop ends when the close handler sets Ready, or when any other state replaces
			// OpeningVideo and WatchingVideo.
			while (rewardedVideoState == RewardedVideoState.OpeningVideo || rewardedVideoState == RewardedVideoState.WatchingVideo)
			{
				yield return null;
			}

			// Cleared so events arriving after the coroutine finishes no longer touch the caller's
			// result.
			rewardedVideoResult = null;
		}
	}
	

	private void CreateSupersonicEventsObject()
	{
		UnityEngine.GameObject go = new UnityEngine.GameObject("SupersonicEvents");
		go.transform.parent = transform;
		go.AddComponent<SupersonicEvents>();

		SupersonicEvents.onRewardedVideoInitSuccessEvent += HandleRewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += HandleRewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += HandleRewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += HandleRewardedVideoAdClosedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += HandleRewardedVideoAdRewardedEvent;
		SupersonicEvents.onVideoStartEvent += HandleVideoStartEvent;
		SupersonicEvents.onVideoEndEvent += HandleVideoEndEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += HandleVideoAvailabilityChangedEvent;
	}
	
	private void HandleRewardedVideoInitSuccessEvent()
	{
		Log("HandleRewardedVideoInitSuccessEvent");
		rewardedVideoState = RewardedVideoState.Ready;
	}
	private void HandleRewardedVideoInitFailEvent(SupersonicError obj)
	{
		UnityEngine.Debug.LogError(string.Format("Failed to initialize Supersonic rewarded videos: {0} ({1}) ({2}", obj.getDescription(), obj.getCode(), obj.getErrorCode()));
		rewardedVideoState = RewardedVideoState.Error;
	}
	private void HandleVideoStartEvent()
	{
		Log("HandleVideoStartEvent");
	}
	private void HandleVideoEndEvent()
	{
		Log("HandleVideoEndEvent");
	}
	private void HandleVideoAvailabilityChangedEvent(bool available)
	{
		Log("HandleVideoAvailabilityChangedEvent: " + available);
		isRewardedVideoAvailable = available;

		if (onRewardedVideoAvailabilityChange != null)
		{
			onRewardedVideoAvailabilityChange(available);
		}
	}
	private void HandleRewardedVideoAdOpenedEvent()
	{
		Log("HandleRewardedVideoAdOpenedEvent");
		// Success means the ad opened, regardless of whether a reward event follows.
		rewardedVideoState = RewardedVideoState.WatchingVideo;
		if (rewardedVideoResult != null) 
		{
			rewardedVideoResult.success = true;
		}
	}
	private void HandleRewardedVideoAdClosedEvent()
	{
		Log("HandleRewardedVideoAdClosedEvent");
		// Returning to Ready ends ShowRewardedVideo's wait and allows another show.
		rewardedVideoState = RewardedVideoState.Ready;
	}
	private void HandleRewardedVideoAdRewardedEvent(SupersonicPlacement obj)
	{
		Log("HandleRewardedVideoAdRewardedEvent");
		if (rewardedVideoResult != null)
		{
			rewardedVideoResult.rewardAmount = obj.getRewardAmount();
		}
	}

	private void OnApplicationPause(bool isPaused)
	{
		// Pause and resume are forwarded only after the agent has been started.
		if (sdkState == SdkState.SdkInitialized)
		{
			if (isPaused)
			{
				Supersonic.Agent.onPause();
			}
			else
			{
				Supersonic.Agent.onResume();
			}
		}
	}


	private void Log(string s)
	{
	}
}
