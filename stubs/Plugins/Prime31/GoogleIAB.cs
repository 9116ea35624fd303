// Stand-in for Prime31's Google Play in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// billing reports itself supported, but the inventory is empty and nothing is ever sold (only a test raises a completed
// purchase); results arrive on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		private const int ResultItemUnavailable = 4;

		public static void init(string publicKey)
		{
			Debug.Log("[GoogleIAB] init");
			GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("[GoogleIAB] queryInventory " + skus.Length + " skus");
			GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("[GoogleIAB] purchaseProduct " + sku);
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("not purchased: " + sku, ResultItemUnavailable));
		}

		public static void consumeProduct(string sku)
		{
			Debug.Log("[GoogleIAB] consumeProduct " + sku);
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("not owned: " + sku));
		}
	}

	/// <summary>
	/// Carries the billing events. Like the plugin's receiver object it lives on a kept GameObject and delivers the
	/// results of GoogleIAB calls from its Update, i.e. one frame after the call.
	/// </summary>
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		private static readonly Queue<Action> pending = new Queue<Action>();
		private static GoogleIABManager receiver;

		internal static void Post(Action raise)
		{
			if (receiver == null)
			{
				// Results still queued for a receiver that is gone belong to a previous run of the scene.
				pending.Clear();
				var go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				receiver = go.AddComponent<GoogleIABManager>();
			}
			pending.Enqueue(raise);
		}

		private void Update()
		{
			int count = pending.Count;
			for (int i = 0; i < count; i++)
				pending.Dequeue()();
		}

		internal static void RaiseBillingSupported()
		{
			if (billingSupportedEvent != null)
				billingSupportedEvent();
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(purchases, skus);
		}

		/// <summary>
		/// A completed purchase awaiting verification, as the store reports one. Nothing here ever sells, so only a
		/// test's own call raises it.
		/// </summary>
		public static void RaisePurchaseCompleteAwaitingVerification(string purchaseJson, string signature)
		{
			if (purchaseCompleteAwaitingVerificationEvent != null)
				purchaseCompleteAwaitingVerificationEvent(purchaseJson, signature);
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(error, response);
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			if (consumePurchaseFailedEvent != null)
				consumePurchaseFailedEvent(error);
		}
	}

	/// <summary>
	/// A purchase as Google Play reports it, read from its JSON fields.
	/// </summary>
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string orderId;
		public string productId;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;
		public string developerPayload;
		public string purchaseToken;
		public string signature;
		public string originalJson;

		public GooglePurchase(Dictionary<string, object> dict)
		{
			orderId = Text(dict, "orderId");
			productId = Text(dict, "productId");
			developerPayload = Text(dict, "developerPayload");
			purchaseToken = Text(dict, "purchaseToken");
			signature = Text(dict, "signature");
			originalJson = Text(dict, "originalJson");
			object value;
			if (dict.TryGetValue("purchaseTime", out value) && value != null)
				purchaseTime = Convert.ToInt64(value);
			if (dict.TryGetValue("purchaseState", out value) && value != null)
				purchaseState = (GooglePurchaseState)Convert.ToInt32(value);
		}

		internal static string Text(Dictionary<string, object> dict, string key)
		{
			object value;
			return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}

		public override string ToString()
		{
			return string.Format("<GooglePurchase> orderId: {0}, productId: {1}, purchaseTime: {2}, purchaseState: {3}, developerPayload: {4}",
				orderId, productId, purchaseTime, purchaseState, developerPayload);
		}
	}

	/// <summary>
	/// A product's store listing as Google Play reports it.
	/// </summary>
	public class GoogleSkuInfo
	{
		public string productId;
		public string description;
		public string price;
		public long priceAmountMicros;
		public string priceCurrencyCode;

		public GoogleSkuInfo(Dictionary<string, object> dict)
		{
			productId = GooglePurchase.Text(dict, "productId");
			description = GooglePurchase.Text(dict, "description");
			price = GooglePurchase.Text(dict, "price");
			priceCurrencyCode = GooglePurchase.Text(dict, "price_currency_code");
			object value;
			if (dict.TryGetValue("price_amount_micros", out value) && value != null)
				priceAmountMicros = Convert.ToInt64(value);
		}
	}
}
