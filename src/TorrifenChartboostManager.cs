/*
 * Manages Chartboost interstitials through a lazily created MonoBehaviour under "Globals". State
 * is tracked per location, keyed by the location's string form. StartSdk adds the Chartboost
 * component and turns off auto-caching, so ads load only when PrepareVideo calls
 * cacheInterstitial. The cache, fail and dismiss callbacks move each location between NoVideo,
 * LoadingVideo, HasVideo and WatchingVideo. WaitForVideoRequest and ShowVideo poll that state.
 */
using System.Collections;
using UnityEngine;
using ChartboostSDK;

public class TorrifenChartboostManager : UnityEngine.MonoBehaviour
{
	#region Public API
	
	public static TorrifenChartboostManager instance 
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = TorrifenChartboostManager.Create();
			}
			return _instance; 
		}
	}
	
	public static bool isEnabled
	{
		get { return (config != null && DeviceHelper.MeetsDeviceSpec(config.isEnabledOn)); }
	}
		
	#endregion
	#region Private Definitions
	
	private static TorrifenChartboostManager _instance;
	
	/// <summary>
	/// Keys are location.ToString(), so two CBLocation values with the same text share one entry.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, VideoState> videoState = new System.Collections.Generic.Dictionary<string, VideoState>();

	private State state = State.NoSdk;
	
	private enum VideoState {NoVideo, LoadingVideo, HasVideo, WatchingVideo}
	private enum State {NoSdk, SdkInitialized}
	
	#endregion
	#region Unity lifecycle
	
	void Awake()
	{
		// The static Chartboost events are wired in Awake, before StartSdk creates the SDK
		// component.
		Chartboost.didFailToLoadInterstitial += HandleChartboostSDKdidFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += HandleChartboostSDKdidDismissInterstitial;
		Chartboost.didCacheInterstitial += HandleChartboostSDKdidCacheInterstitial;
	}
	#endregion
	
	private static AppConfigVars.Chartboost config
	{ 
		get { return AppConfigRepository.instance.AppConfigVars.chartboost; } 
	}
		
	private static TorrifenChartboostManager Create()
	{
		GameObject globals = UnityEngine.GameObject.Find("Globals");
		GameObject go = new GameObject("TorrifenChartboostManager");
		go.transform.parent = globals.transform;
		return go.AddComponent<TorrifenChartboostManager>();
	}
		
	void HandleChartboostSDKdidDismissInterstitial (CBLocation location)
	{
		Log(string.Format("HandleChartboostSDKdidDismissInterstitial at {0}", location));
		RecordVideoEnd(location);
	}

	void HandleChartboostSDKdidCacheInterstitial (CBLocation location)
	{
		Log(string.Format("HandleChartboostSDKdidCacheInterstitial at {0}", location));
		// A cache only promotes a location that PrepareVideo put into LoadingVideo. Caches
		// arriving while NoVideo or WatchingVideo leave the state alone.
		if (GetVideoState(location) == VideoState.LoadingVideo)
		{
			SetVideoState(location, VideoState.HasVideo);
		}
	}

	void HandleChartboostSDKdidFailToLoadInterstitial (CBLocation location, CBImpressionError error)
	{
		Log(string.Format("HandleChartboostSDKdidFailToLoadInterstitial: {0} at location {1}", error, location));
		// Only a pending load is reset to NoVideo. The failure is reported whatever the state.
		if (GetVideoState(location) == VideoState.LoadingVideo)
		{
			SetVideoState(location, VideoState.NoVideo);
		}
		EventLogic.VideoProviderFailed("Chartboost", location.ToString(), error.ToString());
	}
	
	public void NotifyConfigLoaded()
	{
		if (isEnabled && DeviceHelper.MeetsDeviceSpec(config.autoInitSdkOn) && state == State.NoSdk)
		{
			StartSdk();
		}
	}
	
	public void PrepareVideo(CBLocation location)
	{
		if (!isEnabled) 
		{
			return;
		}
			
		if (state == State.NoSdk)
		{
			StartSdk();
		}
		
		Log("Invoking Chartboost hasInterstitial for location " + location);
		// Chartboost's own cache check wins over the tracked state.
		if (Chartboost.hasInterstitial(location)) 
		{
			if (GetVideoState(location) != VideoState.HasVideo)
			{
				UnityEngine.Debug.LogWarning("Chartboost.hasInterstital indicates Video ready for location " + location + " but video state is " + GetVideoState(location));
				SetVideoState(location, VideoState.HasVideo);
			}
		} 
			
		// Anything not yet HasVideo, including a location already LoadingVideo, is marked loading
		// and a fresh cacheInterstitial is issued.
		if (GetVideoState(location) != VideoState.HasVideo) 
		{
			videoState[location.ToString()] = VideoState.LoadingVideo;
			Log("Invoking Chartboost cachetInterstitial for location " + location);
			Chartboost.cacheInterstitial(location);
		}
	}
	
	public void SuspendVideo()
	{
		if (state != State.NoSdk)
		{
			StopSdk();
		}
	}
	
	public IEnumerator WaitForVideoRequest(CBLocation location) 
	{
		// The deadline is unscaled real time. For example, a 3 s timeout started at 10.0 polls
		// every 0.25 s until 13.0.
		float timeout = UnityEngine.Time.realtimeSinceStartup + config.videoRequestTimeoutSeconds;
		while (GetVideoState(location) == VideoState.LoadingVideo && UnityEngine.Time.realtimeSinceStartup < timeout)
		{
			yield return new UnityEngine.WaitForSeconds(0.25f);
		}
		if (GetVideoState(location) == VideoState.LoadingVideo)
		{
			EventLogic.VideoProviderTimedOut("Chartboost", location.ToString());
		}
	}
	
	public bool IsVideoReady(CBLocation location)
	{
		return (state != State.NoSdk) && (GetVideoState(location) == VideoState.HasVideo);
	}
		
	public IEnumerator ShowVideo(CBLocation location)
	{
		if (state == State.NoSdk)
		{
			yield break;
		}
		
		// The tracked state is synced with the SDK first, so a cached ad is shown even when no
		// cache callback was recorded.
		if (Chartboost.hasInterstitial(location))
		{
			if (GetVideoState(location) != VideoState.HasVideo)
			{
				SetVideoState(location, VideoState.HasVideo);
			}
		}

		if (GetVideoState(location) == VideoState.HasVideo) 
		{
			// WatchingVideo must be set before showing, because RecordVideoEnd acts only on that
			// state, and its change ends the wait below.
			SetVideoState(location, VideoState.WatchingVideo);

			Log("Invoking Chartboost.showInterstital for location " + location);
			Chartboost.showInterstitial(location);
				
			while (GetVideoState(location) == VideoState.WatchingVideo)
			{
				yield return null;
			}
		}
	}
	
	private void StartSdk()
	{
		GameObject globals = UnityEngine.GameObject.Find("Globals");
		GameObject go = new GameObject("Chartboost");
		go.transform.parent = globals.transform;
		go.AddComponent<Chartboost>();

		// With auto-caching off, the only cache requests are the ones PrepareVideo makes.
		Chartboost.setAutoCacheAds(false);
		state = State.SdkInitialized;
	}
		
	private void StopSdk()
	{
	}
	
	private void RecordVideoEnd(CBLocation location)
	{
		// Dismissals for locations not being watched are ignored. Otherwise the next state depends
		// on whether another interstitial is already cached.
		if (GetVideoState(location) == VideoState.WatchingVideo) 
		{
			if (Chartboost.hasInterstitial(location))
			{
				SetVideoState(location, VideoState.HasVideo);
			}
			else
			{
				SetVideoState(location, VideoState.NoVideo);
			}
		}
	}
	
	private void SetVideoState(CBLocation location, VideoState state)
	{
		videoState[location.ToString()] = state;
		Log(string.Format("Location {0} is now in state {1}", location.ToString(), state));
	}
	
	private VideoState GetVideoState(CBLocation location)
	{
		if (!videoState.ContainsKey(location.ToString()))
		{
			SetVideoState(location, VideoState.NoVideo);
		}
		return videoState[location.ToString()];
	}

	private void Log(string s)
	{
	}
}
