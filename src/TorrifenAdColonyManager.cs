/*
 * Manages AdColony interstitial video zones through a lazily created MonoBehaviour parented under
 * "Globals". Per-zone video state is kept by zone name. The SDK is configured from the app
 * config's zone list on the first NotifyConfigLoaded or PrepareVideo call that finds it unstarted.
 * AdColony availability callbacks, which carry zone ids, are mapped back to names to update that
 * state. Callers prepare a zone, wait on WaitForVideoRequest, check IsVideoReady, then run
 * ShowVideo. ShowVideo sets playingZone and yields until the finish callback clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorrifenAdColonyManager : UnityEngine.MonoBehaviour
{
	#region Public API

	/// <summary>
	/// Creates the component on first access. Create needs a scene object named "Globals", because
	/// GameObject.Find returns null when none exists and setting the parent then throws.
	/// </summary>
	public static TorrifenAdColonyManager instance 
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = TorrifenAdColonyManager.Create();
			}
			return _instance; 
		}
	}

	public static bool isEnabled
	{
		// True only when the AdColony section of the app config exists and the device meets its
		// isEnabledOn spec.
		get { return (config != null && DeviceHelper.MeetsDeviceSpec(config.isEnabledOn)); }
	}
	
	public class VideoZone
	{
		public enum VideoZoneType {None, Interstitial, V4VC}
		public string name;
		public string id;
		public VideoZoneType type;
		
		public VideoZone(string name, string id, VideoZoneType type)
		{
			this.name = name;
			this.id = id;
			this.type = type;
		}
	}

	#endregion
	#region Private Definitions

	private static TorrifenAdColonyManager _instance;
	
	private VideoZone playingZone;
	
	/// <summary>
	/// Keyed by zone name. Zones never queried are added lazily as NoVideo by GetVideoState.
	/// </summary>
	private Dictionary<string, VideoState> videoState = new Dictionary<string, VideoState>();
	private Dictionary<string, VideoZone> videoZonesByName = new Dictionary<string, VideoZone>();
	/// <summary>
	/// Both maps point at the same VideoZone objects, so id-based SDK callbacks and name-based API
	/// calls resolve to one zone.
	/// </summary>
	private Dictionary<string, VideoZone> videoZonesById = new Dictionary<string, VideoZone>();

	private State state = State.NoSdk;

	private enum VideoState {NoVideo, LoadingVideo, HasVideo}
	private enum State {NoSdk, SdkInitialized}

	#endregion
	#region Unity lifecycle
	
	void Awake()
	{
		// The handlers subscribe in Awake, so they are in place before StartSdk configures
		// AdColony.
		AdColony.OnVideoStarted += OnVideoStarted;
		AdColony.OnVideoFinished += OnVideoFinished;
		AdColony.OnVideoFinishedWithInfo += OnVideoFinishedWithInfo;
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;	
	}
	#endregion
	
	private static AppConfigVars.AdColony config
	{ 
		get { return AppConfigRepository.instance.AppConfigVars.adColony; } 
	}
		
	private static TorrifenAdColonyManager Create()
	{
		GameObject globals = GameObject.Find("Globals");
		GameObject go = new GameObject("TorrifenAdColonyManager");
		go.transform.parent = globals.transform;
		return go.AddComponent<TorrifenAdColonyManager>();
	}
		
	private void OnVideoStarted(){}
	
	private void OnVideoFinished(bool adWasShown)
	{
		if (adWasShown) 
		{
			RecordVideoEnd();
		}
		else
		{
			RecordVideoFail();
		}
		Log("On Video Finished, and Ad was shown: " + adWasShown); 
	}
		
	private void OnVideoFinishedWithInfo(AdColonyAd ad)
	{
		Log("OnVideoFinishedWithInfo: ad Played: " + ad.toString());
		if (playingZone != null)
		{
			Log("OnVideoFinishedWithInfo: playing zone " + playingZone.name + " but should be null."); 
		}
	}
	
	private void OnAdAvailabilityChange(bool avail, string zoneId)
	{
		Log("Ad Availability Changed to available=" + avail + " In zone: " + zoneId); 
		VideoZone zone = null;
		// Ids not in the map, including every id before StartSdk fills the maps, are only logged.
		if (videoZonesById.TryGetValue(zoneId, out zone))
		{
			if (avail)
			{
				SetVideoState(zone.name, VideoState.HasVideo);
			}
			else
			{
				// An unavailable zone goes back to LoadingVideo rather than NoVideo, so a running
				// WaitForVideoRequest keeps polling until availability returns or the timeout
				// passes.
				SetVideoState(zone.name, VideoState.LoadingVideo);
			}
		}
		else
		{
			Log("Unable to find a VideoZone for zone id: " + zoneId); 
		}
	}
	
	public void NotifyConfigLoaded()
	{
		// The state check keeps a second call from configuring the SDK again and rebuilding the
		// zone maps.
		if (isEnabled && DeviceHelper.MeetsDeviceSpec(config.autoInitSdkOn) && state == State.NoSdk)
		{
			StartSdk();
		}
	}

	public void PrepareVideo(string zoneName)
	{
		Log("PrepareVideo: zone name = " + zoneName); 
		if (!isEnabled)
		{
			Log("prepareVideo: AdColony not enabled"); 
			return;
		}
		VideoZone zone = null;
		// The zone maps are filled in StartSdk, so the SDK is started before the zone is looked up.
		if (state == State.NoSdk)
		{
			Log("prepareVideo: Starting AdColony SDK"); 
			StartSdk();
		}
		
		if (!videoZonesByName.TryGetValue(zoneName, out zone))
		{
			Log("prepareVideo: No registered zone for zone name " + zoneName); 
			return;
		}
		
		// The SDK's own availability answer takes priority and corrects the tracked state when the
		// two disagree.
		if (AdColony.IsVideoAvailable(zone.id)) 
		{
			if (GetVideoState(zoneName) != VideoState.HasVideo)
			{
				Log("PrepareVideo: Internal tracking did not match IsVideoAvailable"); 
				SetVideoState(zoneName, VideoState.HasVideo);
			} 
			else
			{
				Log("PrepareVideo: zone name = " + zoneName +" has a video ready."); 
			}
		} 
		else 
		{
			// No load is requested here; the state moves on only when OnAdAvailabilityChange
			// reports the zone.
			SetVideoState(zoneName, VideoState.LoadingVideo);
			Log("PrepareVideo: " + zoneName + " loading video."); 
		}
			
	}
		
	public void SuspendVideo()
	{
		if (state != State.NoSdk)
		{
			StopSdk();
		}
	}
	
	public IEnumerator WaitForVideoRequest(string zoneName)
	{
		Log("WaitForVideoRequest: zone name = " + zoneName + " time to wait = " + config.videoRequestTimeoutSeconds); 
		// realtimeSinceStartup ignores Time.timeScale. With a 5 s timeout starting at 100.0, the
		// loop polls every 0.25 s until the state leaves LoadingVideo or the clock passes 105.0.
		float timeout = UnityEngine.Time.realtimeSinceStartup + config.videoRequestTimeoutSeconds;
		while (GetVideoState(zoneName) == VideoState.LoadingVideo && UnityEngine.Time.realtimeSinceStartup < timeout)
		{
			yield return new UnityEngine.WaitForSeconds(0.25f);
		}
		// A timeout is reported, but the state stays LoadingVideo.
		if (GetVideoState(zoneName) == VideoState.LoadingVideo)
		{
			EventLogic.VideoProviderTimedOut("AdColony", zoneName.ToString());
			Log("Video timed out"); 
		} 
		else 
		{
			Log("Video is ready."); 
		}
	}
	
	public bool IsVideoReady(string zoneName)
	{
		// Calling this for an unseen zone also records it as NoVideo through GetVideoState.
		return (state != State.NoSdk) && (GetVideoState(zoneName) == VideoState.HasVideo);
	}
		
	public IEnumerator ShowVideo(string zoneName)
	{
		if (state == State.NoSdk)
		{
			Log("ShowVideo: NoSDK"); 
			yield break;
		}
		
		if (!videoZonesByName.ContainsKey(zoneName))
		{
			Log("ShowVideo: Unknown zone name");
			yield break;
		}
		
		VideoZone zone = videoZonesByName[zoneName];
		
		// A non-interstitial zone is only logged; it is still shown.
		if (zone.type != VideoZone.VideoZoneType.Interstitial)
		{
			Log("ShowVideo: Zone is not an Interstitial"); 
		}
		
		// Without a ready video the coroutine ends at once and nothing is shown.
		if (GetVideoState(zoneName) == VideoState.HasVideo)
		{
			playingZone = zone;

			Log("Invoking AdColony.ShowVideoAd for zone " + playingZone.id + "(" + playingZone.name + ")"); 
			AdColony.ShowVideoAd(playingZone.id);
				
			// RecordVideoEnd and RecordVideoFail, reached through OnVideoFinished, null
			// playingZone and let this loop exit.
			while (playingZone != null)
			{
				yield return null;
			}
		}
	}
	
	private void StartSdk()
	{
		// Every configured zone is registered as Interstitial. Indexer assignment lets a repeated
		// name or id overwrite the earlier entry instead of throwing.
		foreach (AppConfigVars.AdColonyZone zone in config.zones)
		{
			VideoZone z = new VideoZone(zone.zoneName, zone.zoneId, VideoZone.VideoZoneType.Interstitial);
			videoZonesByName[zone.zoneName] = z;
			videoZonesById[zone.zoneId] = z;
		}
		AdColony.Configure(EnvironmentConfig.instance.versionNumber, config.appId, GetVideoZoneIdsAsStringArray());
		state = State.SdkInitialized;
	}
		
	private void StopSdk()
	{
	}
	
	private string[] GetVideoZoneIdsAsStringArray() 
	{
		int i = 0;
		// There is one slot per configured zone, filled from the name map in its enumeration
		// order.
		string[] array = new string[config.zones.Count];
		foreach (KeyValuePair<string, VideoZone> zone in videoZonesByName) 
		{
			array[i++] = zone.Value.id;
		}
		return array;
	}
		
	/// <summary>
	/// After playback the zone state is re-derived from the SDK: HasVideo if another ad is already
	/// available, otherwise NoVideo.
	/// </summary>
	private void RecordVideoEnd()
	{
		if (playingZone != null)
		{
			Log("RecordVideoEnd: playingZone is set to " + playingZone.name); 
			if (AdColony.IsVideoAvailable(playingZone.id))
			{
				SetVideoState(playingZone.name, VideoState.HasVideo);
			}
			else
			{
				SetVideoState(playingZone.name, VideoState.NoVideo);
			}
		}
		else
		{
			Log("RecordVideoEnd: playingZone is set to null when it shouldn't be"); 
		}
		// Clearing playingZone here is what releases ShowVideo's wait loop.
		playingZone = null;
	}
	
	/// <summary>
	/// Updates the state the same way as RecordVideoEnd, but also reports the failure for the zone
	/// that was playing.
	/// </summary>
	private void RecordVideoFail()
	{
		if (playingZone != null)
		{
			Log("RecordVideoFail: playingZone is set to " + playingZone.name); 
			if (AdColony.IsVideoAvailable(playingZone.id))
			{
				SetVideoState(playingZone.name, VideoState.HasVideo);
			}
			else
			{
				SetVideoState(playingZone.name, VideoState.NoVideo);
			}
			EventLogic.VideoProviderFailed("AdColony", playingZone.name, "Ad Not Shown");
		}
		else
		{
			Log("RecordVideoFail: playingZone is set to null when it shouldn't be"); 
		}
		playingZone = null;
	}
	
	private void SetVideoState(string zoneName, VideoState state)
	{
		videoState[zoneName] = state;
		Log(string.Format("Zone {0} is now in state {1}", zoneName.ToString(), state));
	}
	
	/// <summary>
	/// Unknown zones are inserted as NoVideo before the read, so the dictionary lookup after this
	/// check cannot miss.
	/// </summary>
	private VideoState GetVideoState(string zoneName)
	{
		if (!videoState.ContainsKey(zoneName.ToString()))
		{
			SetVideoState(zoneName, VideoState.NoVideo);
		}
		return videoState[zoneName];
	}
	
	private void Log(string s)
	{
	}
}
