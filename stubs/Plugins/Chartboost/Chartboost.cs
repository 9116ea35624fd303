// Stand-in for the Chartboost SDK (Chartboost, CBLocation, CBImpressionError): no interstitial is ever available;
// every cache or show request reports didFailToLoadInterstitial at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void setAutoCacheAds(bool autoCacheAds)
		{
			Debug.Log("[Chartboost] setAutoCacheAds " + autoCacheAds);
		}

		/// <summary>
		/// Always false in this stub; the real SDK answers whether an interstitial is cached for
		/// the location.
		/// </summary>
		public static bool hasInterstitial(CBLocation location)
		{
			return false;
		}

		public static void cacheInterstitial(CBLocation location)
		{
			Debug.Log("[Chartboost] cacheInterstitial " + location + ": no ad");
			// Fails at once, inside the call, in this stub; the real SDK reports loading later
			// through its events.
			FailToLoad(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("[Chartboost] showInterstitial " + location + ": no ad");
			FailToLoad(location);
		}

		private static void FailToLoad(CBLocation location)
		{
			if (didFailToLoadInterstitial != null)
				didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}
	}

	/// <summary>
	/// A named ad placement; one instance per name.
	/// </summary>
	public class CBLocation
	{
		private static readonly Dictionary<string, CBLocation> byName = new Dictionary<string, CBLocation>();
		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			CBLocation location;
			if (!byName.TryGetValue(name, out location))
			{
				location = new CBLocation(name);
				byName[name] = location;
			}
			return location;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		Internal,
		NoAdFound
	}
}
