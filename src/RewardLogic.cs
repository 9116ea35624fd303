/*
 * Turns reward items into relative .unity3d asset paths and sets up ItemEntry widgets with them.
 * GetRewardTextureUrl picks a builder by item type. Currency packages choose a stack size from
 * quantity bands. Card, pack, inventory and logo types build on the given assetUrl, with a fixed
 * glow asset when glow is set and, for cards and packs, a fixed fallback name when assetUrl is
 * missing. The InitReward overloads instead overwrite the item's assetUrl with a path from
 * ClubhouseCurrencyLogic before passing the item to the entry. For types that logic does not
 * recognize, the path is null and a warning is logged.
 */
using System;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Builds reward texture asset paths and initializes reward entries.
/// </summary>
public static class RewardLogic
{
    /// <summary>
    /// For example, a basic currency package of 50 gives Coins/silver_L.unity3d, or
    /// Coins/silver_L_glow.unity3d with glow.
    /// </summary>
    public static string GetRewardTextureUrl(ItemResult item, string assetUrl = null, bool glow = false)
    {
        switch (item.itemType)
        {
            case ItemType.BasicCurrencyPackage:
                var basicStackSize = BasicCurrencyStackSizeFromAmount(item.quantity);
                return GetCurrencyTextureUrl(CurrencyType.Basic, basicStackSize, glow);
            case ItemType.PremiumCurrencyPackage:
                var premiumStackSize = PremiumCurrencyStackSizeFromAmount(item.quantity);
                return GetCurrencyTextureUrl(CurrencyType.Premium, premiumStackSize, glow);
            case ItemType.TraningPack:
            case ItemType.TrainingCard:
                return GetTrainingCardTextureUrl(assetUrl, glow);
            case ItemType.PlayerPack:
            case ItemType.Player:
                return GetPlayerPackTextureUrl(assetUrl, glow);
            case ItemType.Bundle:
            case ItemType.Pack:
                return GetPackTextureUrl(assetUrl, glow);
            case ItemType.Inventory:
                return GetInventoryFileName(assetUrl, glow);
            case ItemType.TeamLogo:
                return GetLogoFileName(assetUrl, glow);
            default:
                // Any other type uses its item texture at Large size, and that path is null for
                // glow on a type without a glow token.
                return GetItemTextureUrl(item.itemType, ItemSize.Large, glow);
        }
    }

    public static string GetCurrencyTextureUrl(CurrencyType type, CurrencyStackSize stackSize, bool glow = false)
    {
        return string.Format("{0}/{1}", GetCurrencyDirectory(type), GetCurrencyTextureFileName(type, stackSize, glow));
    }

    public static string GetTrainingCardTextureUrl(string assetUrl = null, bool glow = false)
    {
        return string.Format("{0}/{1}", "TrainingCards", GetTrainingCardTextureFileName(assetUrl, glow));
    }

    public static string GetPlayerPackTextureUrl(string assetUrl = null, bool glow = false)
    {
        return string.Format("{0}/{1}", "PlayerCards", GetPlayerPackTextureFileName(assetUrl, glow));
    }

    /// <summary>
    /// No folder is added here, because the pack file name builder decides the folder itself.
    /// </summary>
    public static string GetPackTextureUrl(string assetUrl = null, bool glow = false, bool opening = false)
    {
        return GetPackTextureFileName(assetUrl, glow, opening);
    }

    public static string GetItemTextureUrl(ItemType type, ItemSize size, bool glow = false)
    {
        var fileName = GetItemTextureFileName(type, size, glow);
        // A null file name is passed through as null rather than becoming an "Items/" path.
        if (fileName == null)
            return null;
        return string.Format("{0}/{1}", "Items", fileName);
    }

    public static void InitRewardUsingItemAssetUrl(ItemEntry entry, ItemResult rewardItem, ItemEntry.TooltipLocation tooltipLocation, bool isTooltipEnabled = true)
    {
        // Any assetUrl already on the item is replaced.
        rewardItem.assetUrl = GetAssetUrlForItem(rewardItem.itemType, ItemSize.Small);

        if (isTooltipEnabled)
        {
            entry.InitUsingItemAssetUrl(rewardItem, tooltipLocation);
        }
        else
        {
            entry.InitUsingItemAssetUrlWithoutTooltip(rewardItem);
        }
    }

    public static void InitRewardUsingItemAssetUrl(ItemEntry entry, ItemResult rewardItem, bool isGlowEnabled, ItemSize itemSize, ItemEntry.TooltipLocation tooltipLocation, bool isTooltipEnabled = true)
    {
        // assetUrl holds the glow path only for the glow widget's call. It is then reset to the
        // normal path before the entry itself is set up.
        if (isGlowEnabled && entry.rewardGlowTexture != null)
        {
            rewardItem.assetUrl = GetAssetUrlForItem(rewardItem.itemType, itemSize, isGlowEnabled);
            entry.rewardGlowTexture.SetItemResultUsingItemAssetUrl(rewardItem);
        }

        rewardItem.assetUrl = GetAssetUrlForItem(rewardItem.itemType, itemSize);

        if (isTooltipEnabled)
        {
            entry.InitUsingItemAssetUrl(rewardItem, tooltipLocation);
        }
        else
        {
            entry.InitUsingItemAssetUrlWithoutTooltip(rewardItem);
        }
    }

    private static string GetAssetUrlForItem(ItemType itemType, ItemSize itemSize, bool isGlowTexture = false)
    {
        if (ClubhouseCurrencyLogic.IsClubhouseCurrencyItemType(itemType))
        {
            return ClubhouseCurrencyLogic.AssetUrlForItemType(itemType, itemSize, isGlowTexture);
        }

        Debug.LogWarning("ItemType " + itemType + " is not recognized to get asset URL for");
        return null;
    }


    private static string GetCurrencyTextureFileName(CurrencyType type, CurrencyStackSize stackSize, bool glow = false)
    {
        return string.Format("{0}_{1}{2}.unity3d", GetCurrencyPrefix(type), stackSize, GetGlowSuffix(glow));
    }

    private static string GetCurrencyDirectory(CurrencyType type)
    {
        // Any type other than Basic maps to the GoldBars folder and the gold prefix.
        return type == CurrencyType.Basic ? "Coins" : "GoldBars";
    }

    private static string GetCurrencyPrefix(CurrencyType type)
    {
        return type == CurrencyType.Basic ? "silver" : "gold";
    }

    private static string GetTrainingCardTextureFileName(string assetUrl = null, bool glow = false)
    {
        // With glow, an assetUrl containing "premium" maps to training_premium_glow and any other
        // maps to training_glow. A null assetUrl falls back to training_bronze, with or without
        // glow.
        var mutate = glow ? NormalOrPremiumGlow(assetUrl) : assetUrl;
        if (mutate == null)
        {
            mutate = "training_bronze";
        }
        return string.Format("{0}.unity3d", mutate);
    }

    private static string NormalOrPremiumGlow(string assetUrl = null)
    {
        if (assetUrl == null) return null;
        return assetUrl.Contains("premium") ? "training_premium_glow" : "training_glow";
    }

    private static string GetPlayerPackTextureFileName(string assetUrl = null, bool glow = false)
    {
        // Glow ignores assetUrl entirely. Without glow, a null assetUrl becomes Player_Rookie.
        var pack = glow ? "Player_Glow" : assetUrl;
        if (pack == null)
        {
            pack = "Player_Rookie";
        }
        return string.Format("{0}.unity3d", pack);
    }

    private static string GetPackTextureFileName(string assetUrl = null, bool glow = false, bool opening = false)
    {
        if (glow)
        {
            return PackGlow(assetUrl);
        }

        var mutate = string.Empty;
        // A plain name gets Packs/ prepended, and one containing a slash is used as is:
        // "case_gold" gives Packs/case_gold.unity3d, or Packs/case_gold_opening.unity3d when
        // opening. A null or empty assetUrl leaves mutate empty, so case_bronze is used without
        // the Packs/ folder.
        var packFolder = PackFolder(assetUrl);
        mutate = String.Format("{0}{1}", packFolder, assetUrl);
        string openingLabel = opening ? "_opening" : string.Empty;
        if (string.IsNullOrEmpty(mutate))
        {
            mutate = "case_bronze";
        }
        return string.Format("{0}{1}.unity3d", mutate, openingLabel);
    }

    private static string PackGlow(string assetUrl)
    {
        var patchPath = "Packs/Case_Glow";
        if (String.IsNullOrEmpty(assetUrl)) return patchPath;
        // An assetUrl containing a slash selects the logo patch glow, and any other selects the
        // pack case glow.
        var label = assetUrl.Contains("/") ? "Logos/patch_128_glow" : patchPath;
        return string.Format("{0}.unity3d", label);
    }

    private static string PackFolder(string assetUrl)
    {
        if (String.IsNullOrEmpty(assetUrl))
            return String.Empty;
        return assetUrl.Contains("/") ? "" : "Packs/";
    }

    private static string GetInventoryFileName(string assetUrl = null, bool glow = false)
    {
        // Glow substitutes ItemInventory_Glow, and otherwise the name comes straight from assetUrl
        // under Items/.
        var mutate = glow ? "ItemInventory_Glow" : assetUrl;
        return string.Format("{0}/{1}.unity3d", "Items", mutate);
    }

    private static string GetLogoFileName(string assetUrl = null, bool glow = false)
    {
        var mutate = glow ? "patch_128_glow" : assetUrl;
        return string.Format("{0}/{1}.unity3d", "Logos", mutate);
    }

    private static string GetItemTextureFileName(ItemType type, ItemSize size, bool glow = false)
    {
        // Only four token item types have a glow texture, and they all share
        // ItemToken_Glow.unity3d. Any other type returns null for glow.
        if (glow)
        {
            return type.Equals(ItemType.BatterIntervention) ||
                type.Equals(ItemType.PitcherEnergy) ||
                type.Equals(ItemType.PlayerBattingBoost) ||
                type.Equals(ItemType.PlayerSubstitution) ?
                string.Format("{0}.unity3d", "ItemToken_Glow", type, size) : null;

        }
        // The non-glow name joins "Item", the type name and the size, for example
        // ItemPitcherEnergyLarge.unity3d.
        return string.Format("{0}{1}{2}.unity3d", "Item", type, size);
    }

    private static string GetGlowSuffix(bool glow)
    {
        return glow ? "_glow" : string.Empty;
    }

    private static string GetPremiumSuffix(bool premium)
    {
        return premium ? "_premium" : string.Empty;
    }

    /// <summary>
    /// The basic bands are up to 3 for XS, 4 to 10 for S, 11 to 20 for M, 21 to 100 for L and above
    /// that XL. Zero and negative amounts are also XS.
    /// </summary>
    private static CurrencyStackSize BasicCurrencyStackSizeFromAmount(int amount)
    {
        if (amount <= 3)
            return CurrencyStackSize.XS;
        if (amount <= 10)
            return CurrencyStackSize.S;
        if (amount <= 20)
            return CurrencyStackSize.M;
        if (amount <= 100)
            return CurrencyStackSize.L;
        return CurrencyStackSize.XL;
    }

    /// <summary>
    /// The premium bands are narrower: up to 1 for XS, 2 to 3 for S, 4 to 7 for M, 8 to 15 for L
    /// and above that XL. For example, 5 premium units give M.
    /// </summary>
    private static CurrencyStackSize PremiumCurrencyStackSizeFromAmount(int amount)
    {
        if (amount <= 1)
            return CurrencyStackSize.XS;
        if (amount <= 3)
            return CurrencyStackSize.S;
        if (amount <= 7)
            return CurrencyStackSize.M;
        if (amount <= 15)
            return CurrencyStackSize.L;
        return CurrencyStackSize.XL;
    }
}
