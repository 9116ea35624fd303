/*
 * Shows a fraction as a percent label, 0.25 as "25%", and tints the background from a hex color
 * string.
 */
using UnityEngine;

public class DiscountSticker : Sticker
{	
	public override void Init(float value, string backgroundColor)
	{
		this.value.text = string.Format("{0}%", value * 100);
		this.background.color = ColorHelper.HexToColor(backgroundColor);
	}
}
