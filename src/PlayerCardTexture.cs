/*
 * Shows a player's card on the attached UITexture. SetPlayer skips a repeated player id or a
 * player missing either name, frees the old card, then loads a prebuilt bundle image for MLB
 * players, falling back to a PlayerCardCreator render when no texture arrives; other players are
 * rendered directly. Only rendered textures are held in texture and destroyed by DestroyAssets.
 */
using System;
using UnityEngine;
using P31RestKit;
using Baseball.DAO.Results;

[RequireComponent(typeof(UITexture))]
public class PlayerCardTexture : MonoBehaviour
{
	private UITexture target;
	
	private Texture texture;
    private Baseball.DAO.Results.PlayerBase player;

	void Awake()
    {
		target = GetComponent<UITexture>();
    }

    void OnDestroy()
    {
        DestroyAssets();
    }

    public void SetPlayer(PlayerBase player)
    {
		if(this.player != null && this.player.id == player.id){
			return;
		}
		
		if(string.IsNullOrEmpty(player.firstName) || string.IsNullOrEmpty(player.lastName)){
			return;
		}
		
        DestroyAssets();
        this.player = player;
		
        if (player.playerType == PlayerType.MLB) {
            LoadMlbTexture();
        }
		else {
			LoadRenderedTexture();
		}
    }

	void LoadMlbTexture()
    {
        ImageLoader.instance.Load(this, GetMlbCardAssetUrl(), new ImageLoader.TextureCallback(HandleImageLoaderResult));
    }

    void HandleImageLoaderResult(string url, Texture2D texture)
    {
		if(texture != null){
			target.mainTexture = texture;
		}
		else {
			LoadRenderedTexture();
		}
	}
	
	private static String SanitizeName(string name)
	{
		// Drops spaces, apostrophes and periods, e.g. "Van Dyke" becomes "VanDyke".
		return name.Replace(" ", string.Empty).Replace("'", string.Empty).Replace(".", string.Empty);
	}
	
	private string GetMlbCardAssetUrl()
	{
		// Both sides must be at most 128: a 128x128 widget gets "small", a 200x100 one gets
		// "large".
		string size = (target.width <= 128 && target.height <= 128)? "small" : "large";

        string playerLastName = SanitizeName(player.lastName);
		string playerFirstName = SanitizeName(player.firstName);
		
        string url = String.Format("bundle:MLBPlayers/{0}_{1}_{2}", playerLastName, playerFirstName, size);
		
		return MediaProvider.GetExpandedMediaUrl(url);
	}
	
	private void LoadRenderedTexture()
    {
		// Renders at twice the widget size, e.g. 150x200 requests 300x400.
		PlayerCardCreator.instance.Create(player, target.width * 2, target.height * 2, HandleRenderTexture);
	}
	
	void HandleRenderTexture(Texture tex)
    {
		texture = tex;
		target.mainTexture = texture;
	}
	
    private void DestroyAssets()
    {
        ImageLoader.instance.Remove(this);

        // No texture yet means a render may be pending; cancelling its callback keeps it from
        // landing after the player changes.
        if(texture == null && PlayerCardCreator.isActive)
        {
            PlayerCardCreator.instance.Cancel(HandleRenderTexture);
        }
		
		if (texture != null) {
			UnityEngine.Object.Destroy(texture);
            target.mainTexture = null;
			texture = null;
		}
    }
}
