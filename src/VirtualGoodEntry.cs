/*
 * Store tile for one virtual good, laid out either as a pack or as a special bundle. Init stores
 * the good, purchase item, VIP points and bundle definition, then activates the matching layout,
 * the VIP bonus badge and the limited-time flag. Bundles of the Limited type add a purchased/limit
 * counter and a sold-out state, which greys the texture and keeps the buttons disabled. The four
 * buttons are attached to a caller's ClickListener, and each layout loads its image through
 * ImageLoader.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class VirtualGoodEntry : MonoBehaviour
{
    [Header("Packs")]
    public GameObject packsParent;
    public UIButton packBuyButton;
    public UIButton packInfoButton;
    public UITexture packTexture;
    public UISprite packCurrencySprite;
    public UILabel packPriceLabel;

    [Header("Specials")]
    public GameObject specialsParent;
    public UIButton specialBuyButton;
    public UIButton specialInfoButton;
    public UITexture specialTexture;
    public UILabel specialPriceLabel;
    public UILabel specialLimitedCount;
    public UISprite infoSprite;


    [Header("VIPBonus")]
    public GameObject vipBonus;
    public UILabel vipBonusAmount;

    [Header("Limited Time Offer")]
    public GameObject limitedTimeOffer;

    [Header("Sold Out")]
    public Material greyScaleMaterial;
    public GameObject soldOutDragSection;

    /// <summary>
    /// Read by SetUnique at the end of Init, so it must be set before Init runs.
    /// </summary>
    public bool isUniqueBundle = false;
    
    /// <summary>
    /// Null when the good has no VIP bonus; the bonus badge is shown only when it has a value.
    /// </summary>
    public int? VipPoints { get; private set; }

    public VirtualGoodResult good { get; private set; }

    public InAppPurchaseItem InAppPurchaseItem { get; private set; }

    private BundleDefResult bundleDef;

    public ClickListener AppendClickListener(ClickListener click)
    {
        click.Attach(packBuyButton);
        click.Attach(packInfoButton);
        click.Attach(specialBuyButton);
        click.Attach(specialInfoButton);

        return click;
    }

    /// <summary>
    /// Packs and Bundles each get their own layout; any other category logs an error and activates
    /// neither layout.
    /// </summary>
    public void Init(VirtualGoodResult good, StoreCategory category, int? vipPoints, BundleDefResult bundleDef, InAppPurchaseItem purchaseItem = null)
    {
        this.good = good;
        InAppPurchaseItem = purchaseItem;
        VipPoints = vipPoints;
        this.bundleDef = bundleDef;

        // category dependent data
        if (category == StoreCategory.Packs) InitPack();
        else if (category == StoreCategory.Bundles) InitSpecialPack(InAppPurchaseItem);
        else Debug.LogError("Bad StoreCategory for VirtualGoodResult: " + good.sku);

        vipBonus.SetActive(vipPoints.HasValue);
        if (vipPoints.HasValue) SetVipBonus(vipPoints.Value);

        SetUnique();
    }

    public void SetBuyButtonState(bool state)
    {
        // Sold-out bundles keep their buttons disabled whatever state is passed.
        if (!IsSoldOut)
        {
            // Sets all four buttons, including those in the hidden layout.
            packBuyButton.isEnabled = specialBuyButton.isEnabled = specialInfoButton.isEnabled = packInfoButton.isEnabled = state;
        }
    }

    public bool IsSoldOut
    {
        get {
            // Only Limited bundles with both counts present can sell out; 3 purchased of a limit
            // of 3 is sold out, and 2 of 3 is not.
            if (!IsLimitedBundle) return false;

            if (bundleDef == null) return false;

            if (!bundleDef.purchased.HasValue || !bundleDef.purchaseLimit.HasValue) return false;
            return bundleDef.purchased.Value >= bundleDef.purchaseLimit.Value;
        }
    }

    private void InitPack()
    {
        SetActiveCategory(StoreCategory.Packs);

        // Any currency other than Premium gets the soft currency sprite.
        packCurrencySprite.spriteName = good.currency == CurrencyType.Premium ? AtlasHelper.premiumCurrencySprite : AtlasHelper.softCurrencySprite;
        packPriceLabel.text = MathHelper.GetStringForCurrency(good.price);
        packPriceLabel.AssumeNaturalSize();

        ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(good.assetUrl), packTexture);
    }

    private void InitSpecialPack(InAppPurchaseItem purchaseItem)
    {
        SetActiveCategory(StoreCategory.Bundles);

        // Without a purchase item, the price and counter labels are left unset.
        if (InAppPurchaseItem != null)
        {
            SetPriceAndQuantity();
        }

        // Evaluated once here, so the sold-out look only changes when Init runs again.
        bool limitedSoldOut = IsSoldOut;
        soldOutDragSection.SetActive(limitedSoldOut);
        if (limitedSoldOut)
        {
            specialTexture.material = greyScaleMaterial;
            specialBuyButton.isEnabled = false;
            specialInfoButton.isEnabled = false;
        }

        ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(good.assetUrl), specialTexture);
    }

    private void SetPriceAndQuantity()
    {
        specialPriceLabel.text = InAppPurchaseItem.CurrencyAndPrice();
        specialPriceLabel.AssumeNaturalSize();

        specialLimitedCount.gameObject.SetActive(IsLimitedBundle);
        // Reads bundleDef directly, so a purchase item must come with a bundle definition; 2
        // bought of a limit of 5 shows "2/5".
        specialLimitedCount.text = string.Format("{0}/{1}", bundleDef.purchased, bundleDef.purchaseLimit);
    }

    private void SetActiveCategory(StoreCategory category)
    {
        switch (category)
        {
            case StoreCategory.Packs:
                packsParent.SetActive(true);
                specialsParent.SetActive(false);
                break;

            case StoreCategory.Bundles:
                packsParent.SetActive(false);
                specialsParent.SetActive(true);
                break;

            default:
                Debug.Log("store category type of " + category + " is not recognized");
                break;
        }
    }

    private void SetVipBonus(int vipPoints)
    {
        vipBonusAmount.text = string.Format(
            StringTable.GetExpandedString("vip.bundlePoints"),
            vipPoints);
    }
    private void SetUnique()
    {
        limitedTimeOffer.SetActive(isUniqueBundle);
    }

    private bool IsLimitedBundle
    {
        get {
            if (bundleDef == null) return false;
            return bundleDef.bundleType == BundleType.Limited;
        }
    }

    private void OnDestroy()
    {
        // Passes this entry to ImageLoader.Remove, matching the owner argument given to both Load
        // calls.
        ImageLoader.instance.Remove(this);
    }
}
