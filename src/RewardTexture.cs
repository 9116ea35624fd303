/*
 * Loads a reward item's image into the attached UITexture. The public SetItemResult overloads
 * route through the private one, which asks RewardLogic for the url from the item, an asset url
 * and the glow flag, while SetItemResultUsingItemAssetUrl loads item.assetUrl as is; LoadTexture
 * then maps the url with MediaProvider.GetPlatformBundleUrl and queues it on ImageLoader.
 */
using UnityEngine;
using P31RestKit;
using Baseball.DAO.Results;

[RequireComponent(typeof(UITexture))]
public class RewardTexture : MonoBehaviour {
    public UITexture uiTexture {
        get {
            return GetUITexture();
        }
    }

    private UITexture GetUITexture()
    {
        return GetComponent<UITexture>();
    }

    // -------------------------------------------------------------------------
    // MonoBehaviour methods
    // -------------------------------------------------------------------------

	void OnDestroy()
    {
        // Drops any ImageLoader requests registered under this component.
        ImageLoader.instance.Remove(this);
    }

    // -------------------------------------------------------------------------
    // Public Methods
    // -------------------------------------------------------------------------

    public void SetItemResultUsingItemAssetUrl(ItemResult item)
    {
        LoadTexture(item.assetUrl);
	}
	
	public void SetItemResult(ItemResult item, bool glow = false)
	{
		SetItemResult(item, item.assetUrl, glow);
	}
	
	public void SetItemResult(ItemResult item, string assetUrl)
	{
		SetItemResult(item, assetUrl, false);
	}
	
	private void SetItemResult(ItemResult item, string assetUrl, bool glow)
	{
		LoadTexture(RewardLogic.GetRewardTextureUrl(item, assetUrl, glow));
	}
	
	private void LoadTexture(string url)
	{
        UITexture uiTexture = GetUITexture();

		// A null url loads nothing and leaves the current texture in place.
		if (url != null)
		{
			ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), uiTexture);
		}
    }

}
