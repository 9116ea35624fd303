/*
 * Sets up one selectable pack on the pack choice screen. Init loads the pack texture, picks a
 * reward tier and its glow from the item's asset url or display name, and keeps the display item
 * and container so PackSelector can look them up later. The select button starts disabled, and
 * PackSelector.ShowPacks enables it only for packs not yet chosen. OnDestroy removes this entry
 * from the image loader.
 */
using Baseball.DAO.Results;
using UnityEngine;

// Simple package of UI items that can be toggled on/off to display one pack
// being opened.
public class PackOpeningEntry : MonoBehaviour
{
    public UITexture packTexture;
    public GameObject bronzePackGlow;
    public GameObject silverPackGlow;
    public GameObject goldPackGlow;
    public UIButton selectPackButton;

    [HideInInspector]
    public GameObject LocatorRoot;

    public ItemResult DisplayItem { get; private set; }
    public ItemContainerResult ItemContainer { get; private set; }
    public RewardTier RewardTier { get; private set; }

    public void Init(ItemResult displayItem, ItemContainerResult itemContainer)
    {
        // Figure out which texture to use based on item type.
        string packTextureUrl = RewardLogic.GetPackTextureUrl(
            displayItem.assetUrl, false, true);

        // With no url nothing is loaded and the texture keeps whatever the prefab shows.
        if (packTextureUrl != null)
        {
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(packTextureUrl), packTexture);
        }

        // The asset url is preferred, and the display name is used only when the url is null.
        string packType = displayItem.assetUrl != null ? displayItem.assetUrl : displayItem.displayName;
        packType = packType.ToLower();

        // The tests are lowercase substring checks in the order bronze, silver, gold: "Gold_Pack"
        // matches gold. If none matches, RewardTier keeps its default value and no glow is turned
        // on.
        if (packType.Contains("bronze"))
        {
            RewardTier = RewardTier.Bronze;
            bronzePackGlow.SetActive(true);
        }
        else if (packType.Contains("silver"))
        {
            RewardTier = RewardTier.Silver;
            silverPackGlow.SetActive(true);
        }
        else if (packType.Contains("gold"))
        {
            RewardTier = RewardTier.Gold;
            goldPackGlow.SetActive(true);
        }

        DisplayItem = displayItem;
        ItemContainer = itemContainer;
        
       // PackSelector enables this button once the pack is actually offered for selection.
       selectPackButton.enabled = false;
    }

    public void Init(ItemSubContainerResult subContainer)
    {
        // Passes the sub-container's display item and inner container to the overload above.
        Init(subContainer.displayItem, subContainer.container);
    }

    void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
