/*
 * Downloads textures by URL, shares them between callers through a reference-counted cache, and
 * trims that cache by memory size. Load either answers at once from the cache or adds a per-owner
 * callback to a per-URL LoadData. Update drives HandleLoads, which starts, redirects, retries and
 * finishes the web requests. Notify then hands the finished texture to each callback and acquires
 * it once per callback. Release and Remove move a texture's bytes from activeBytes to
 * purgeableBytes. Purge destroys unheld textures, oldest release first, once totalBytes passes
 * highBytes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TORRIFEN.Extensions;

public class ImageLoader: MonoBehaviour
{
	/// <summary>
	/// Number of frames an asset bundle request may report done without a bundle before HandleLoads
	/// gives up on it.
	/// </summary>
	private const int AssetBundleRetryFrames = 2;
	
	public delegate void TextureCallback(string url, Texture2D texture);
	
	[Flags]
	public enum Flags
	{
		None =          0,
		PixelPerfect =  1 << 0,
		SetAlpha =      1 << 1,
		SetActive =     1 << 2,
	}
	
	#region Data Types
	/// <summary>
	/// One cached texture with its estimated size and a count of how many owner entries hold it;
	/// only entries with activeCount zero can be purged.
	/// </summary>
	private class CacheData
	{
		public string url;
		public Texture2D texture;
		
		public int sizeBytes;
		public int activeCount = 0;
		public float creationTime;
		public float lastAcquireTime = 0;
		public float lastReleaseTime = 0;
		
		public CacheData(string url, Texture2D texture)
		{
			this.url = url;
			this.texture = texture;
			
			sizeBytes = GetSize(texture);
			creationTime = Time.time;
		}
		
		private static int GetSize(Texture2D texture)
		{
			// Multiplying before dividing keeps sub-byte formats exact in integer math: 256x256
			// RGB24 gives 256*256*24/8 = 196608 bytes, and 256x256 PVRTC at 2 bits gives 16384.
			return texture.width * texture.height * GetBitsPerPixel(texture.format) / 8;
		}
		
		private static int GetBitsPerPixel(TextureFormat t)
		{
			switch (t) 
			{
				case TextureFormat.Alpha8:
					return 8;
				case TextureFormat.ARGB32:
					return 32;
				case TextureFormat.ARGB4444:
					return 16;
				case TextureFormat.RGB24:
					return 24;
				case TextureFormat.RGB565:
					return 16;
				case TextureFormat.PVRTC_RGB2: 
					return 2 ;
				case TextureFormat.PVRTC_RGB4: 
					return 4 ;
				case TextureFormat.PVRTC_RGBA2: 
					return 2 ;
				case TextureFormat.PVRTC_RGBA4: 
					return 4 ;
				case TextureFormat.ETC_RGB4: 
					return 4 ;
				case TextureFormat.ETC2_RGBA8: 
					return 8 ;
				case TextureFormat.RGBA4444:
					return 16;
				default:
					// After the warning, unlisted formats are counted as 32 bits per pixel.
					DebugUtils.LogWarning("Unknown size for texture format: " + t);
					return 32;
			}
		}
	}
	
	/// <summary>
	/// Per-owner bookkeeping: loading lists the loads this owner still waits on, and active holds
	/// one entry per texture handed over. A texture received twice therefore appears twice, and
	/// releasing it releases both entries.
	/// </summary>
	private class OwnerData
	{
		private object owner;
		
		// Pending loads
		public List<LoadData> loading = new List<LoadData>();
		
		// Cached loads
		public List<CacheData> active = new List<CacheData>();
		
		public OwnerData(object owner)
		{
			this.owner = owner;
		}
		
		public bool IsValid
		{
			get 
			{ 
				return owner != null; 
			}
		}
	}
	
	private class CallbackData
	{
		public OwnerData ownerData;
		private TextureCallback callback;
		
		public CallbackData(OwnerData ownerData, TextureCallback callback)
		{
			this.ownerData = ownerData;
			this.callback = callback;
		}
		
		public bool IsValid
		{
			// A callback runs only while its owner reference is non-null and a delegate was given.
			get { return ownerData.IsValid && callback != null; }
		}
		
		public void Callback(string url, Texture2D texture)
		{
			if (IsValid)
			{
				callback(url, texture);
			}
		}
	}
	
	/// <summary>
	/// One pending download per URL, shared by every caller of that URL. When every owner has
	/// cancelled, callbacks is empty, and HandleLoads takes that as the signal to abort or drop the
	/// load.
	/// </summary>
	private class LoadData
	{
		public string url;
		public WWW www;
		public List<CallbackData> callbacks = new List<CallbackData>();
        private int _wwwCompletionFrame = -1;
		
		public LoadData(string url)
		{
			this.url = url;
		}

        public int wwwCompletionFrame
        {
            get { return _wwwCompletionFrame; }
            // First write wins: HandleLoads assigns the frame count on every pass where the
            // request is done, but only the first completion frame is kept, and the asset bundle
            // retry wait is measured from it.
            set
            {
                if (_wwwCompletionFrame == -1)
                {
                    _wwwCompletionFrame = value;
                }
            }
        }
	}
	#endregion
	
	#region Singleton & Globals
	public static ImageLoader instance { get; private set; }
	
	/// <summary>
	/// Purging starts when totalBytes exceeds highBytes and stops at or below lowBytes. With the
	/// defaults, an 11 MB cache holding 3 MB active is trimmed until at most 5 MB remain or nothing
	/// purgeable is left.
	/// </summary>
	public int lowBytes = 5 * 1024 * 1024;
	public int highBytes = 10 * 1024 * 1024;
	
	/// <summary>
	/// A negative value lifts the limit on simultaneous requests. Setting allowLoading to false
	/// stops new requests from starting but lets started ones finish.
	/// </summary>
	public int maxActiveWebRequests = 1024;
	public bool allowLoading = true;
	
	/// <summary>
	/// activeBytes counts textures with at least one holder and purgeableBytes counts cached
	/// textures with none; Acquire and Release move each texture's size between the two.
	/// </summary>
	public int activeBytes;
	public int purgeableBytes;
	public int totalBytes
	{
		get {	return activeBytes + purgeableBytes;	}
	}
	#endregion
	
	#region State
	private Dictionary<object, OwnerData> owners = new Dictionary<object, OwnerData>();
	/// <summary>
	/// loadsDict and loads hold the same LoadData objects: the dictionary finds a pending load by
	/// URL and the list gives HandleLoads its order, so GetLoadData and Remove always change both
	/// together.
	/// </summary>
	private Dictionary<string, LoadData> loadsDict = new Dictionary<string, LoadData>();
	private List<LoadData> loads = new List<LoadData>();
	private Dictionary<string, CacheData> cache = new Dictionary<string, CacheData>();
	#endregion
	
	#region Unity Callbacks
	private void Awake()
	{
		instance = this;
	}
	
	private void Update()
	{
		// Handle pending loads...
		if (loads.Count > 0)
		{
			HandleLoads();
		}
		// Purge cache, if needed..
		if (purgeableBytes > 0 && totalBytes > highBytes)
		{
			Purge();
		}
	}
	#endregion
	
	#region Public API - Loading

	public void Load(System.Object owner, string url, TextureCallback callback)
	{
		// Handle empty url..
		if (string.IsNullOrEmpty(url))
		{
			// An empty URL is answered at once with a null texture and records nothing for the
			// owner.
			callback(url, null);
			return;
		}
		
		// Get owner data..
		var ownerData = GetOwnerData(owner);
		
		// Check the cache..
		CacheData cacheData;
		if (cache.TryGetValue(url, out cacheData))	// CACHE HIT!
		{
			// A cache hit is counted as held by this owner, and the callback runs before Load
			// returns.
			Acquire(cacheData);
			ownerData.active.Add(cacheData);
			callback(url, cacheData.texture);
			return;
		}
		
		// Setup load data...
		var loadData = GetLoadData(url);
		loadData.callbacks.Add(new CallbackData(ownerData, callback));
		// An owner asking twice for the same URL adds two callbacks but lists the load only once
		// in its loading list.
		if (!ownerData.loading.Contains(loadData))
		{
			ownerData.loading.Add(loadData);
		}
	}
	
	public void Load(System.Object owner, string url, UITexture target, Flags flags = 0)
	{
		Load(owner, url, delegate(string cbUrl, Texture2D tex)
		{
			if (tex != null)
			{
				// Update
				UpdateTexture(tex, target, flags);
			}
		});
	}
	
	public void Load(System.Object owner, string[] urls, UITexture target, Flags flags = 0)
	{
		TextureCallback cb = null;
		// cb refers to itself so that a failed URL can fall back to the next one. For ["a","b"], a
		// null texture for "a" loads "b"; a null for the last URL ends the chain without touching
		// target.
		cb = delegate(string cbUrl, Texture2D tex)
		{
			if (tex != null)
			{
				UpdateTexture(tex, target, flags);
			}
			else
			{
				int i = Array.IndexOf(urls, cbUrl);
				if (i >= 0 && i < urls.Length-1)
				{
					// Attempt to load another..
					Load(owner, urls[i+1], cb);
				}
			}
		};
		// An empty array throws IndexOutOfRangeException here.
		Load(owner, urls[0], cb);
	}
	
	private void UpdateTexture(Texture2D tex, UITexture target, Flags flags)
	{
		// Set the texture..
		target.mainTexture = tex;
		
		// Update flags..
		if ((flags & Flags.SetAlpha) == Flags.SetAlpha)
		{
			target.alpha = 1.0f;	// ensure visible..
		}
		
		// Complete - pixel perfect is last step..
		if ((flags & Flags.PixelPerfect) == Flags.PixelPerfect)
		{
			// Runs after mainTexture is assigned so that it works from the new texture.
			target.MakePixelPerfect();
		}
		
		if ((flags & Flags.SetActive) == Flags.SetActive)
		{
			target.gameObject.SetActive(true);
		}
	}
	
	public void Load(object owner, string url, GUIStreamedTexture target, Flags flags = 0)
	{
		Load (owner, url,  delegate(string cbUrl, Texture2D tex)
		{
			if (tex != null)
			{
				UpdateTexture(tex, target, flags);
			}
		});
	}
	
	public void Load (object owner, string url, GUIStreamedTexture target, Flags flags, TextureCallback callback)
	{
		Load (owner, url, delegate(string cbUrl, Texture2D tex) 
		{
			if (tex != null) 
			{
				UpdateTexture (tex, target, flags);
                // The caller's callback runs only after a texture arrives, so a failed load never
                // reaches it.
                if( callback != null )
                {
                    callback(cbUrl, tex);
                }
			}
		});
	}
	
	public void Load(object owner, string[] urls, GUIStreamedTexture target, Flags flags = 0)
	{
		TextureCallback cb = null;
		cb = delegate(string cbUrl, Texture2D tex)
		{
			if (tex != null)
			{
				UpdateTexture(tex, target, flags);
			}
			else
			{
				int i = Array.IndexOf(urls, cbUrl);
				if (i >= 0 && i < urls.Length-1)
				{
					// Attempt to load another..
					Load(owner, urls[i+1], cb);
				}
			}
		};
		Load(owner, urls[0], cb);
	}
	
	private void UpdateTexture(Texture2D tex, GUIStreamedTexture target, Flags flags)
	{
		target.ReplaceLoadingWithStreamedImage(tex);
		
		// Complete - pixel perfect is last step..
		if ((flags & Flags.PixelPerfect) == Flags.PixelPerfect)
		{
			target.baseTexture.MakePixelPerfect();
		}
		
		if ((flags & Flags.SetActive) == Flags.SetActive)
		{
			target.gameObject.SetActive(true);
		}
	}
	
	public void Cancel(object owner, string url)
	{
		var ownerData = FindOwnerData(owner);
		if (ownerData == null)
		{
			return; // nothing to remove
		}
		
		foreach (var loadData in ownerData.loading)
		{
			if (loadData.url == url)
			{
				// Detach removes only this owner's callbacks. The shared download keeps running
				// for other owners, and HandleLoads aborts it once none remain.
				Detach(ownerData, loadData);
			}
		}
		ownerData.loading.RemoveAll(delegate(LoadData loadData) { return loadData.url == url; });
	}
	
	public void CancelAll(object owner)
	{
		var ownerData = FindOwnerData(owner);
		if (ownerData != null)
		{
			CancelAll(ownerData);
		}
	}
	
	public void Release(object owner, Texture2D tex)
	{
		var ownerData = FindOwnerData(owner);
		if (ownerData == null)
		{
			return; // nothing to remove
		}
		
		foreach (var cacheData in ownerData.active)
		{
			if (cacheData.texture == tex)
			{
				Release(cacheData);
			}
		}
		// Each matching entry has been released once above; all of them are then dropped from the
		// owner's list.
		ownerData.active.RemoveAll(delegate(CacheData cacheData) { return cacheData.texture == tex; });
	}
	
	public void ReleaseAll(object owner)
	{
		var ownerData = FindOwnerData(owner);
		if (ownerData != null)
		{
			ReleaseAll(ownerData);
		}
	}
	
	public void Remove(object owner)
	{
		var ownerData = FindOwnerData(owner);
		if (ownerData == null)
		{
			return; // nothing to remove
		}
		
		// Cancelling and releasing before the key is removed keeps the byte counts right. Without
		// Remove, the owners dictionary keeps every owner it has seen.
		CancelAll(ownerData);
		ReleaseAll(ownerData);
		
		owners.Remove(owner);
	}
	
	public void Purge(List<string> urls)
	{
		var purgeableList = GetPurgeableList();
		foreach (var url in urls)
		{
			CacheData cacheData;
			// Only unheld entries are destroyed; URLs that are held or not cached are ignored.
			if (cache.TryGetValue(url, out cacheData) && purgeableList.Contains(cacheData))
			{
				Purge(cacheData);
			}
		}
	}
	
	public void Purge()
	{
		var purgeableList = GetPurgeableList();
		// Sorting by lastReleaseTime purges the longest-unused texture first, and the threshold is
		// checked after each one.
		purgeableList.Sort(delegate(CacheData a, CacheData b) { return a.lastReleaseTime.CompareTo(b.lastReleaseTime); });
		foreach (var cacheData in purgeableList)
		{
			Purge(cacheData);
			if (totalBytes <= lowBytes)
			{
				break;
			}
		}
	}
	
	public void PurgeAll()
	{
		var purgeableList = GetPurgeableList();
		foreach (var cacheData in purgeableList)
		{
			Purge(cacheData);
		}
	}
	#endregion
	
	#region Internal - State Managers
	private void HandleLoads()
	{
		int activeWWWs = 0;
		// i advances only when the entry stays, because Remove shifts later entries down into slot
		// i.
		for (int i = 0; i < loads.Count; )
		{
			LoadData loadData = loads[i];
			WWW www = loadData.www;
			var hasCallbacks = loadData.callbacks.Count > 0;
			if (www != null)
			{
				if (www.isDone)
				{
                    loadData.wwwCompletionFrame = Time.frameCount;

					// Check for transport exception
					if (www.error != null)
					{
						// Handle error!
						Remove(i, loadData);
						Notify(loadData, null);
					}
					else
					{
						// Check for moved url..
						string location = www.GetLocation();
						// A redirect gives the same LoadData a new request. The old one is
						// disposed below, and a load with no callbacks is simply dropped.
						if (location != null)
						{
							if (hasCallbacks)
							{
								// Load from the new URL..
								loadData.www = WWWFactory.instance.Create(location);
								activeWWWs++;
								i++;
							}
							else
							{
								Remove(i, loadData);
							}
						}
                        else if( loadData.url.Contains(".unity3d") && www.assetBundle == null )
                        {
                            // Retry a fixed number of frames to allow intermittent/delayed
                            // assetbundles to finish loading before reporting the error.

                            // Check for bouncered response
                            string contentType = www.GetContentType();
                            // An HTML content type fails the bundle at once instead of waiting out
                            // the retry frames.
                            bool bouncedResponse = contentType == "text/html";

                            if( bouncedResponse )
                            {
                                Remove(i, loadData);
                                Notify(loadData, null);
                            }
                            else if( Time.frameCount - loadData.wwwCompletionFrame >= AssetBundleRetryFrames )
                            {
                                Remove(i, loadData);
                                Notify(loadData, null);

                                // Report the errors for root-cause.
                                string descrip = string.Format("ImageLoader: Abandoned assetBundle loading after {0} frames (v2).", AssetBundleRetryFrames);
                                Exception e = new Exception(descrip);
                                string assetUrlBreadcrumb = "ImageLoader asset url: " + loadData.url;
                                string responseBreadcrumb = string.Format("ImageLoader bytes: {0}. content-type: {1}", www.bytesDownloaded, contentType);
                                // These breadcrumbs go to the crash reporter; the response text is
                                // cut to 140 printable characters.
                                string textBreadcrumb = StringHelper.GetPrintableCharacters(www.text, 140);
                                CrittercismAndroid.LeaveBreadcrumb( assetUrlBreadcrumb );
                                CrittercismAndroid.LeaveBreadcrumb( responseBreadcrumb );
                                CrittercismAndroid.LeaveBreadcrumb( textBreadcrumb );
                                CrittercismAndroid.LogHandledException(e);
                            }
                            else
                            {
                                i++;
                                // continue skips the Dispose below, so the same request is checked
                                // again next frame.
                                continue;
                            }
                        }
						else
						{
							// Loaded succesfully..
							Remove (i, loadData);
							
							var data = AddToCache(loadData);
							Notify(loadData, data);
						}
					}
					// For a redirect, this disposes the old request, because loadData.www already
					// points to the new one.
					www.Dispose();
				}
				else if (!hasCallbacks)
				{
					// Cancelled by all owner, abort!
					www.Dispose();
					Remove(i, loadData);
				}
				else
				{
					// Currently active..
					activeWWWs++;
					i++;
				}
			}
			else if (hasCallbacks)
			{
				// activeWWWs counts only requests reached earlier in this pass, so the limit is
				// applied in list order.
				if (allowLoading &&
					(maxActiveWebRequests < 0 || activeWWWs < maxActiveWebRequests))
				{
					loadData.www = WWWFactory.instance.Create(loadData.url);
					activeWWWs++;
				}
				i++;
			}
			else
			{
				// Remove, has no owners
				Remove(i, loadData);
			}
		}
	}
	
	private CacheData AddToCache(LoadData loadData)
	{
		Texture2D tex = null;
		
		if (loadData.url.Contains(".unity3d"))
		{
			// Load from asset bundle..
			AssetBundle assetBundle = loadData.www.assetBundle;
			tex = assetBundle.mainAsset as Texture2D;
			// Unload(false) frees the bundle but keeps the texture already loaded from it.
			assetBundle.Unload(false);
		}
		else
		{
			// Load from WWW download..
			tex = loadData.www.textureNonReadable;
		}
		
		var cacheData = new CacheData(loadData.url, tex);
		cache[cacheData.url] = cacheData;
		// A new entry starts unheld; Notify then acquires it once per callback.
		purgeableBytes += cacheData.sizeBytes;
		return cacheData;
	}
	
	private void Notify(LoadData loadData, CacheData cacheData)
	{
		// Track which owners we need to remove loadData from..
		var affectedOwnerDatas = new List<OwnerData>();
		
		// Issue the callbacks..
		while (loadData.callbacks.Count > 0)
		{
			// Each callback is removed before it runs and Count is read again each time, so
			// callbacks detached during a callback are simply skipped.
			int i = loadData.callbacks.Count-1;
			var callbackData = loadData.callbacks[i];
			loadData.callbacks.RemoveAt(i);
			
			// Callback and manage cached data..
			if (cacheData != null)
			{
				// Every callback entry counts as a hold, even one whose owner or delegate makes
				// Callback do nothing.
				Acquire(cacheData);
				callbackData.ownerData.active.Add(cacheData);
				callbackData.Callback(cacheData.url, cacheData.texture);
			}
			else
			{
				callbackData.Callback(loadData.url, null);
			}
			
			affectedOwnerDatas.Add(callbackData.ownerData);
		}
		
		// Handle cleanup..
		foreach (var ownerData in affectedOwnerDatas)
		{
			// Cleanup runs after all callbacks, so an owner with several callbacks just repeats a
			// harmless removal.
			ownerData.loading.RemoveAll(delegate(LoadData ld) { return ld == loadData; });
		}
	}
	
	private void Remove(int i, LoadData loadData)
	{
		// Remove from loads..
		loadsDict.Remove(loadData.url);
		loads.RemoveAt(i);
	}
	
	private void Purge(CacheData cacheData)
	{
		// Destroying the texture frees it for every holder, which is why only unheld entries reach
		// this point.
		Destroy(cacheData.texture);
		purgeableBytes -= cacheData.sizeBytes;
		cache.Remove(cacheData.url);
	}
	
	private List<CacheData> GetPurgeableList()
	{
		var list = new List<CacheData>(cache.Values);
		list.RemoveAll(delegate(CacheData cacheData) { return cacheData.activeCount > 0; });
		return list;
	}
	
	private void CancelAll(OwnerData ownerData)
	{
		foreach (var loadData in ownerData.loading)
		{
			Detach(ownerData, loadData);
		}
		
		// The list is cleared after the loop, because Detach does not touch ownerData.loading.
		ownerData.loading.Clear();
	}
	
	private void ReleaseAll(OwnerData ownerData)
	{
		foreach (var cacheData in ownerData.active)
		{
			Release(cacheData);
		}
		
		ownerData.active.Clear();
	}

    // Always returns non-null
    private OwnerData GetOwnerData(object owner)
    {
        OwnerData data = null;
        if (!owners.TryGetValue(owner, out data))
        {
            data = new OwnerData(owner);
            owners[owner] = data;
        }
        return data;
    }

	// returns null if not found
	private OwnerData FindOwnerData(object owner)
	{
		OwnerData data = null;
		owners.TryGetValue(owner, out data);
		return data;
	}
	
	// Always returns non-null
	private LoadData GetLoadData(string url)
	{
		LoadData data = null;
		if (!loadsDict.TryGetValue(url, out data))
		{
			data = new LoadData(url);
			loadsDict.Add(url, data);
			loads.Add(data);
		}
		return data;
	}
	
	private void Acquire(CacheData cacheData)
	{
		// Only the first holder moves the size: for a 196608-byte texture, activeBytes gains and
		// purgeableBytes loses 196608 once, however many holders follow.
		if (cacheData.activeCount == 0)
		{
			activeBytes += cacheData.sizeBytes;
			purgeableBytes -= cacheData.sizeBytes;
		}
		
		cacheData.activeCount++;
		cacheData.lastAcquireTime = Time.time;
	}
	
	private void Release(CacheData cacheData)
	{
		// The release time is stamped on every call; Purge orders by it once the count reaches
		// zero.
		cacheData.lastReleaseTime = Time.time;
		cacheData.activeCount --;
		
		if (cacheData.activeCount == 0)
		{
			activeBytes -= cacheData.sizeBytes;
			purgeableBytes += cacheData.sizeBytes;
		}
	}
	
	private void Detach(OwnerData ownerData, LoadData loadData)
	{
		loadData.callbacks.RemoveAll(
			delegate(CallbackData callbackData)
			{
				return callbackData.ownerData == ownerData;
			});
	}
	#endregion
	
	#region Log Helpers
	/// <summary>
	/// Calls to this method are dropped at compile time unless the DEBUG symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	static void Log(string format, params object[] args)
	{
		Debug.Log(string.Format(format, args));
	}
	
	static string GetSizeString(int sizeBytes)
	{
		if (sizeBytes < 1024) 
		{
			return sizeBytes.ToString();
		}
		
		var b = (float)sizeBytes;
		var suffix = string.Empty;
		
		// Example: 1536 becomes 1.5 with suffix KB and prints "1.5KB"; 3145728 prints "3.0MB";
		// values below 1024 return bare digits with no suffix.
		if (b > 1024f) { b /= 1024f; suffix = "KB"; }
		if (b > 1024f) { b /= 1024f; suffix = "MB"; }
		if (b > 1024f) { b /= 1024f; suffix = "GB"; }
		if (b > 1024f) { b /= 1024f; suffix = "TB"; }
		
		return b.ToString("F1") + suffix;
	}
	#endregion
}
