/*
 * Sets up a timed offer canvas. Init stores the index and points the canvas button back at this
 * canvas. It replaces the deep link only when one is passed and loads the image only for a
 * non-empty asset URL, so defaults keep the current values.
 */
using System;
using UnityEngine;

public class SpecialOfferCanvas : TimedCanvas
{
	public string imageName;
	public UrlTexture image;

	public override void Init(int index, DeepLink deepLink = null, string assetUrl = "")
	{
		Index = index;
		canvasButton.menuCanvas = this;
		if (deepLink != null)
		{
			this.deepLink = deepLink;
		}
		if (!String.IsNullOrEmpty(assetUrl))
		{
			image.SetItemType(assetUrl);
		}
	}
	
	private void OnTimerExpired()
	{
		timer.OnTimerExpired -= OnTimerExpired;
		timerLocator.SetActive(false);
	}
}
