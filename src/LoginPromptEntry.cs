/*
 * Fills a login prompt row: LoginPromptLogic resolves the item's asset URL for the texture, and
 * the description text is copied to the label.
 */
using UnityEngine;

public class LoginPromptEntry : MonoBehaviour
{
	[Header("Textures")]
	public UrlTexture texture;
	[Header("Labels")]
    public UILabel description;
	
	public void Init(PromptItem item)
    {
		string url = LoginPromptLogic.GetLoginPromptItemUrl(item.assetUrl);
        
		texture.SetItemType(url);
		description.text = item.description;
	}
}
