/*
 * Sticker variant that shows an amount label, puts a message in the inherited value label, and
 * uses a given color for the background.
 */
using UnityEngine;

public class FreeSticker : Sticker
{
	[Header("Labels")]
	public UILabel amount;

	public void Init(float amount, string message, Color color)
	{
		this.amount.text = amount.ToString();
		this.value.text = message;
		this.background.color = color;
	}
}
