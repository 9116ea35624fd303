/*
 * Fills a currency bundle row from a currency definition: its value goes to the coin label and its
 * price to the gold label. It also shows the VIP bonus of the store item whose itemSku equals the
 * bundle's sku, and loads the bundle image. Init is the only entry point and runs these steps in
 * order.
 */
using Baseball.DAO.Results;

using UnityEngine;


using TORRIFEN.Extensions;

public class CurrencyBundleEntry : MonoBehaviour
{
    [Header("Parents")]
    public GameObject packageParent;

    [Header("VIPBonus")]
    public GameObject vipBonus;
    public UILabel vipBonusAmount;

    [Header("Labels")]
    public UILabel packageTitleLabel;
    public UILabel goldAmountLabel;
    public UILabel coinAmountLabel;

    [Header("Buttons")]
    public UIButton purchaseButton;

    [Header("Textures")]
    public UITexture texture;

    public CurrencyDefResult Bundle { get; private set; }

    public void Init(CurrencyDefResult pack)
    {
        Bundle = pack;
        // packageParent is hidden on every Init, and nothing in this class shows it again.
        packageParent.SetActive(false);

        SetLabels();
        SetVipPoints();
        LoadTexture();
    }

    private void SetLabels()
    {
        coinAmountLabel.text = MathHelper.GetStringForCurrency(Bundle.value);

        goldAmountLabel.text = MathHelper.GetStringForCurrency(Bundle.price);
        // Resizes the label to fit the newly formatted price.
        goldAmountLabel.AssumeNaturalSize();
    }

    private void SetVipPoints()
    {
        // Matches the store item's itemSku against the bundle sku, and the first match wins; with
        // no match the VIP bonus stays hidden.
        StoreItemResult storeItemResult =
            ApplicationSession.Instance.storeItems.Find(item => item.itemSku == Bundle.sku);
        if (storeItemResult == null)
        {
            vipBonus.SetActive(false);
            return;
        }

        vipBonus.SetActive(true);
        vipBonusAmount.text = string.Format(StringTable.GetExpandedString("vip.bundlePoints"),
            storeItemResult.vipPoints);
    }

    private void LoadTexture()
    {
        ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(Bundle.assetUrl), texture);
    }

    /// <summary>
    /// Pairs with the Load call in LoadTexture, which passes this entry as owner.
    /// </summary>
    private void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
