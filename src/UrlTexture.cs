/*
 * Loads an image from a URL into the attached UITexture through ImageLoader and drops its loader
 * registration when destroyed. A null URL leaves the current texture as it is.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UrlTexture : MonoBehaviour
{
    public UITexture uiTexture
    {
        get { return GetUITexture(); }
    }

    protected UITexture GetUITexture()
    {
        return GetComponent<UITexture>();
    }

    public virtual void SetItemType(string url)
    {
        UITexture tex = GetUITexture();
        if (url != null)
        {
            // The UITexture itself is handed to the loader, which sets it; the component is passed
            // as the owner that OnDestroy uses to remove the load.
            ImageLoader.instance.Load(this, MediaProvider.GetPlatformBundleUrl(url), tex, ImageLoader.Flags.None);
        }
    }

    void OnDestroy()
    {
        ImageLoader.instance.Remove(this);
    }
}
