/*
 * Base sticker that writes a fraction as a percent label, 0.25 showing as "25%". One Init overload
 * also tints the background from a hex color string, and subclasses override either.
 */
using UnityEngine;

public class Sticker : MonoBehaviour
{
	[Header("Sprites")]
	public UISprite background;
	[Header("Labels")]
	public UILabel value;

	public virtual void Init(float value)
	{
		this.value.text = string.Format("{0}%", value * 100);
	}

	public virtual void Init(float value, string backgroundColor)
	{
		this.value.text = string.Format ("{0}%", value * 100);
		this.background.color = ColorHelper.HexToColor (backgroundColor);
	}
}
