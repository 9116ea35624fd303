// Stand-in for NGUI's UILabel: a text widget keeping its text and style; sizes follow a rough text measure.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow }
	public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public Font trueTypeFont;

	int mFontSize = 16;
	string mText = "";
	Overflow mOverflow = Overflow.ShrinkContent;
	int mOverflowWidth;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ResizeToText();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			ResizeToText();
		}
	}

	public int overflowWidth
	{
		get { return mOverflowWidth; }
		set
		{
			mOverflowWidth = value;
			ResizeToText();
		}
	}

	public int defaultFontSize { get { return mFontSize; } }

	/// <summary>The font size the text is printed with: with ShrinkContent, the largest size at which it fits the widget.</summary>
	public int finalFontSize
	{
		get
		{
			int size = mFontSize;
			if (mOverflow != Overflow.ShrinkContent) return size;
			NGUIText.rectWidth = width;
			for (; size > 1; --size)
			{
				NGUIText.fontSize = size;
				if (NGUIText.CalculatePrintedSize(mText).y <= height) break;
			}
			return size;
		}
	}

	public Vector2 printedSize
	{
		get
		{
			UpdateNGUIText();
			return NGUIText.CalculatePrintedSize(mText);
		}
	}

	/// <summary>Loads this label's settings into NGUIText.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = finalFontSize;
		NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? mOverflowWidth : width;
	}

	public void AssumeNaturalSize()
	{
		Vector2 size = printedSize;
		SetDimensions(Mathf.CeilToInt(size.x), Mathf.Max(mFontSize, Mathf.CeilToInt(size.y)));
	}

	/// <summary>ResizeFreely follows the text in both directions (wrapping at overflowWidth when set), ResizeHeight in height only.</summary>
	void ResizeToText()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			AssumeNaturalSize();
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			UpdateNGUIText();
			height = Mathf.Max(mFontSize, Mathf.CeilToInt(NGUIText.CalculatePrintedSize(mText).y));
		}
	}
}
