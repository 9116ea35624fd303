/*
 * Shows a team logo, chosen by sku, type and size, on the attached UITexture and on an optional
 * shadow texture. Setting sku clears any image from the previous sku and cancels its load, then
 * asks ImageLoader for the new URL. The loader callback writes the same texture to both targets.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class TeamLogoTexture : MonoBehaviour
{
    public LogoType logoType;
    public LogoSize logoSize;
    public UITexture shadowTexture;

    public UITexture uiTexture
    {
        get { return GetUITexture(); }
    }

    string _sku;
    public string sku
    {
        get { return _sku; }
        set { SetSku(value); }
    }

    UITexture GetUITexture()
    {
        return GetComponent<UITexture>();
    }

    void SetSku(string s)
    {
        // Setting the same sku again does nothing, so no load is repeated.
        if (_sku == s) return;

        if (_sku != null)
        {
            SetTexture(null);
            ImageLoader.instance.Remove(this);
        }

        _sku = s;

        string path = LogoLogic.GetTeamLogoUrl(s, logoType, logoSize);
        // A null path leaves both textures cleared for the new sku.
        if (path != null)
        {
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(path), HandleImageLoaderResult);
        }
    }

    void HandleImageLoaderResult(string url, Texture2D texture)
    {
        SetTexture(texture);
    }

    void SetTexture(Texture2D tex)
    {
        UITexture uiTexture = GetUITexture();
        if (uiTexture != null)
        {
            uiTexture.mainTexture = tex;
        }
        if (shadowTexture != null)
        {
            shadowTexture.mainTexture = tex;
        }
    }

    void OnDestroy()
    {
        // Cancels any pending load for this component so its callback does not touch a destroyed
        // object.
        ImageLoader.instance.Remove(this);
    }
}
