/*
 * Shows the details of a store item: an image loaded by URL, a price in virtual or real currency
 * depending on the category, an optional VIP points bonus and a video ad note. Init shows a
 * spinner and hides the buy button until the image arrives. canSetTexture and textureLoaded
 * together keep the spinner up for at least minLoadingSpinnerTime, unless the image is delivered
 * during the Load call itself.
 */
using System.Collections;
using UnityEngine;

public class VirtualGoodDetailPanel : BasePanel
{
	//== Timer ========================================
	[Header("Timer")]
	public GameObject timerPrefab;
	public GameObject timerLocator;
	
	//== VIPBonus =====================================
	[Header("VIPBonus")]
	public GameObject vipBonus;
	public UILabel vipBonusAmount;

	//== Buttons ======================================
	[Header("Buttons")]
	public UIButton buyButton;

	//== Textures =====================================
	[Header("Textures")]
	public UITexture itemDetailTexture;

	//== Spinner ======================================
	[Header("Spinner")]
	public GameObject loadingSpinner;

	//== VirtualCurrencyInfo ==========================
	[Header("VirtualCurrencyInfo")]
	public GameObject virtualCurrencyInfoContainer;
	public UISprite virtualCurrencySprite;
    public UILabel virtualCurrencyPriceLabel;

	//== RealCurrencyInfo =============================
	[Header("RealCurrencyInfo")]
	public GameObject realCurrencyInfoContainer;
    public UILabel realCurrencyPriceLabel;

	//== VideoAdMessage ===============================
	[Header("VideoAdMessage")]
	public GameObject videoAdMessage;

	/// <summary>
	/// Set by the load callback; Init checks it right after Load to decide whether the minimum
	/// spinner wait is needed.
	/// </summary>
	private bool textureLoaded;
	public float minLoadingSpinnerTime = 0.5f;
	/// <summary>
	/// Gates SetTextureResult: it is true during the Load call, then false until
	/// WaitMinimumSpinnerTime ends.
	/// </summary>
	private bool canSetTexture;
	private TimerEntry timer;

	public static VirtualGoodDetailPanel Create()
	{
		var panel = PanelHelper.Create<VirtualGoodDetailPanel>(UIRoot.Scaling.ConstrainedOnMobiles);

		return panel;
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener listener = new ClickListener();

		listener.Attach(buyButton);

		return listener;
	}

	public void Init(VirtualGoodEntry entry, StoreCategory category)
	{
		loadingSpinner.SetActive(true);
		buyButton.gameObject.SetActive(false);
		// If the loader calls back inside Load, SetTextureResult runs straight through to applying
		// the texture because this flag is still true.
		canSetTexture = true;
		ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(entry.good.assetUrl + "_details"), HandleImageLoaderResult);
		// Closing the gate here makes any later callback wait. With minLoadingSpinnerTime at 0.5,
		// an image arriving after 0.1 s is applied at 0.5 s, and one arriving at 2 s is applied at
		// once.
		canSetTexture = false;

		if (!textureLoaded)
		{
			StartCoroutine(WaitMinimumSpinnerTime());
		}

		// Categories other than Packs and Bundles only log an error and leave both price
		// containers as they were.
		if (category == StoreCategory.Packs)
			InitPack(entry.good);
		else if (category == StoreCategory.Bundles)
			InitSpecial(entry.InAppPurchaseItem);
		else
			Debug.LogError("Bad StoreCategory for VirtualGoodResult: " + entry.good.sku);

		// The note is shown only for bundles, and only when the active user is not a depositor.
		videoAdMessage.SetActive((category == StoreCategory.Bundles && !ApplicationSession.Instance.activeUser.balance.IsDepositor));
		SetVipPoints(entry);
	}

	private void SetVipPoints(VirtualGoodEntry entry)
	{
		vipBonus.SetActive(entry.VipPoints.HasValue);
		if (entry.VipPoints.HasValue)
		{
			vipBonusAmount.text = string.Format(StringTable.GetExpandedString("vip.bundlePoints"), entry.VipPoints.Value);
		}
	}

	private void HandleImageLoaderResult(string url, Texture2D texture)
	{
		textureLoaded = true;
		if (texture == null)
		{
			Debug.LogError("No texture loaded for URL: " + url);
		}
		// The texture is applied even when it is null, so a failed load still hides the spinner
		// and shows the buy button.
		StartCoroutine(SetTextureResult(texture));
	}

	private IEnumerator SetTextureResult(Texture2D texture)
	{
		while (!canSetTexture)
		{
			yield return null;
		}
		itemDetailTexture.mainTexture = texture;
		loadingSpinner.SetActive(false);
		buyButton.gameObject.SetActive(true);
	}

	private IEnumerator WaitMinimumSpinnerTime()
	{
		yield return new WaitForSeconds(minLoadingSpinnerTime);
		canSetTexture = true;
	}

	private void InitPack(Baseball.DAO.Results.VirtualGoodResult good)
	{
		virtualCurrencyInfoContainer.SetActive(true);
		realCurrencyInfoContainer.SetActive(false);

		virtualCurrencySprite.spriteName = good.currency == CurrencyType.Premium ?
			AtlasHelper.premiumCurrencySprite :
			AtlasHelper.softCurrencySprite;
		virtualCurrencyPriceLabel.text = MathHelper.GetStringForCurrency(good.price);
	}

	private void InitSpecial(InAppPurchaseItem purchaseItem)
	{
		realCurrencyInfoContainer.SetActive(true);
		virtualCurrencyInfoContainer.SetActive(false);

		// Both containers are already switched, so a missing product leaves the real price label's
		// text unchanged.
		if (purchaseItem == null)
		{
			Debug.LogError("Trying to initialize a bundle with no platform specific product.");
			return;
		}

		realCurrencyPriceLabel.text = purchaseItem.CurrencyAndPrice();
	}

	private void OnDestroy()
	{
		ImageLoader.instance.Remove(this);
	}
}
