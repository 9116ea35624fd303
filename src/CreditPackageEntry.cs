/*
 * Fills one purchasable currency package row in the store with a price label, a currency amount, a
 * VIP bonus and a package image. Init activates the object, stores the purchase item and runs
 * InitData with image loading; Refresh reruns InitData without reloading the image. InitData
 * reaches the currency definition through a chain: the purchase item's id selects a store item,
 * which also sets the VIP bonus display, and that store item's itemSku then selects a currency
 * definition. OnDestroy releases the image loader registration made by InitData.
 */
using Baseball.DAO.Results;

using UnityEngine;


using TORRIFEN.Extensions;

public class CreditPackageEntry : MonoBehaviour
{
    [Header("VIPBonus")]
    public GameObject vipBonus;
    public UILabel vipBonusAmount;

    [Header("Labels")]
    public UILabel goldAmountLabel;
    public UILabel cashAmountLabel;

    [Header("Buttons")]
    public UIButton purchaseButton;

    [Header("Textures")]
    public UITexture texture;

    public InAppPurchaseItem PurchaseItem { get; private set; }
    /// <summary>
    /// Last matched currency amount; it stays 0 before any match and keeps its old value when a
    /// refresh finds no definition.
    /// </summary>
    public int Value { get; private set; }

    public void Init(InAppPurchaseItem purchaseItem)
    {
        gameObject.SetActive(true);
        PurchaseItem = purchaseItem;
        InitData(true);
    }

    public void Refresh()
    {
        InitData(false);
    }

    private void InitData(bool loadImage)
    {
        cashAmountLabel.text = PurchaseItem.CurrencyAndPrice();

        // A null result leaves Value and the gold label as they were, but the price label above
        // has already been updated.
        CurrencyDefResult currencyDefResult = FindCurrencyDefForSku(PurchaseItem.id);

        if (currencyDefResult != null)
        {
            Value = currencyDefResult.value;
            goldAmountLabel.text = MathHelper.GetStringForCurrency(Value);

            if (loadImage)
            {
                ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(currencyDefResult.assetUrl),
                    texture);
            }
        }
    }

    /// <summary>
    /// Returns null when no store item matches, when it is not a basic or premium currency package,
    /// or when no definition's sku equals the store item's itemSku; the first match wins.
    /// </summary>
    private CurrencyDefResult FindCurrencyDefForSku(string sku)
    {
        StoreItemResult storeItemResult = FindStoreItemResult(sku);

        if (storeItemResult == null)
        {
            return null;
        }

        if (storeItemResult.itemType != ItemType.BasicCurrencyPackage &&
            storeItemResult.itemType != ItemType.PremiumCurrencyPackage)
        {
            return null;
        }

        foreach (CurrencyDefResult currencyDef in ApplicationSession.Instance.currencyDefs)
        {
            if (currencyDef.sku == storeItemResult.itemSku)
            {
                return currencyDef;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on the store item's sku and, as a side effect, shows or hides the VIP bonus, so it
    /// runs even for items that later fail the package-type check.
    /// </summary>
    private StoreItemResult FindStoreItemResult(string sku)
    {
        StoreItemResult storeItemResult =
            ApplicationSession.Instance.storeItems.Find(it => it.sku == sku);

        if (storeItemResult == null)
        {
            vipBonus.SetActive(false);
            return null;
        }

        SetVipPoints(storeItemResult.vipPoints);
        return storeItemResult;
    }

    private void SetVipPoints(int vipPoints)
    {
        vipBonus.SetActive(true);
        vipBonusAmount.text = string.Format(StringTable.GetExpandedString("vip.bundlePoints"),
            vipPoints);
    }

    /// <summary>
    /// Pairs with the Load call that passes this entry as owner.
    /// </summary>
    private void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
