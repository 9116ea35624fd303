/*
 * Loads the image for a url into this UrlTexture's UITexture: a non-null url is expanded by
 * MediaProvider and queued on ImageLoader under this component; null is ignored.
 */
using UnityEngine;
using P31RestKit;
using Baseball.DAO.Results;

public class BundleTexture : UrlTexture {

    // -------------------------------------------------------------------------
    // Public Methods
    // -------------------------------------------------------------------------

    public override void SetItemType(string url)
    {
		UITexture uiTexture = GetUITexture();

		if (url != null)
		{
            ImageLoader.instance.Load(this, MediaProvider.GetExpandedMediaUrl(url), uiTexture);
		}
	}

}
