/*
 * Builds media and asset-bundle URLs from a base URL that Init sets, so Init must run before any
 * getter. Media URLs get a versioned path from the manifest when one is assigned, or else a random
 * noCache parameter. Platform and bundle URLs join the base, a fixed platform folder and the
 * caller's path.
 */
using System;

using UnityEngine;

public class MediaProvider
{
	private static MediaConfig config;

	#region Properties

	public static string BaseUrl { get; set; }

	public static VersionManifest versionManifest { get; set; }

	#endregion

	#region Public Methods

	public static void Init(MediaConfig c)
	{
		config = c;
		// Puts the environment's version number into the configured template; BaseUrl stays unset
		// until this runs.
		BaseUrl = config.unexpandedBaseUrl.Replace("{version}", EnvironmentConfig.instance.versionNumber);
	}

	public static string GetMediaUrl(string url)
	{
		return BaseUrl + GetVersionedUrl(url);
	}

	public static string GetPlatformMediaUrl(string url)
	{
		return BaseUrl + PlatformSubPath + "/" + url;
	}

	public static string GetPlatformBundleUrl(string url)
	{
		return BaseUrl + BundlePath + url;
	}

	#endregion

	#region Paths

	static string BundlePath
	{
		get
		{
			return PlatformSubPath + "/Bundles/";
		}
	}

	static string ConfigPath
	{
		get
		{
			return PlatformSubPath + "/Config/";
		}
	}

	public static string PlatformSubPath
	{
		get
		{
			return "Android";
		}
	}

	#endregion

	#region Expanded

	public static string GetExpandedMediaUrl(string url)
	{
		// Check for bundle prefix.
		string expandedUrl = url;
		if (url.StartsWith("bundle:"))
			expandedUrl = url.Replace("bundle:", BundlePath) + ".unity3d";

		return GetMediaUrl(expandedUrl);
	}

	#endregion

	#region Version

	static string GetVersionedUrl(string url)
	{
		if (versionManifest != null)
			return versionManifest.GetVersionUrl(url);

		return AddNoCacheQueryParam(url);
	}

	public static string AddNoCacheQueryParam(string url)
	{
		return AddNoCacheQueryParam(url, UnityEngine.Random.Range(0, 1073741823));
	}

	public static string AddNoCacheQueryParam(string url, int param)
	{
		// Uses '&' if the URL already has a query and '?' otherwise; "a.png?x=1" with 7 gives
		// "a.png?x=1&noCache=7".
		return url + (url.Contains("?") ? "&" : "?") + "noCache=" + param.ToString();
	}

	#endregion
}
