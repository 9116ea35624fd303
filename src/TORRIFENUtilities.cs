using UnityEngine;

/// <summary>
/// Device queries that a native plugin answers on phones; here they are answered from the app's
/// own data.
/// </summary>
public static class TORRIFENUtilities
{
	/// <summary>
	/// The version from Resources Config/VersionNumber, trimmed; empty when the file is missing.
	/// </summary>
	public static string GetShortVersionString()
	{
		TextAsset textAsset = Resources.Load("Config/VersionNumber") as TextAsset;
		return textAsset != null ? textAsset.text.Trim() : string.Empty;
	}

	public static bool IsLowMemoryDevice()
	{
		return false;
	}

	/// <summary>
	/// The country sent with analytics events; no location is known here.
	/// </summary>
	public static string LocationData()
	{
		return "unknown";
	}

	/// <summary>
	/// Requests carry their own credentials here, so there is no platform store to register with.
	/// </summary>
	public static void SetNSURLCredentials(string host, int port, string protocol, string realm, string user, string password)
	{
		Debug.Log(string.Format("URL credentials for {0}://{1}:{2} ({3}) are sent with each request", protocol, host, port, realm));
	}

	/// <summary>
	/// Downloads are not cached between requests here, so there is nothing to remove.
	/// </summary>
	public static void RemoveCachedUrlResponse(string url)
	{
		Debug.Log("No cached response to remove for " + url);
	}
}
