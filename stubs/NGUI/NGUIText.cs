// Stand-in for NGUI's NGUIText: the shared text settings a label loads with UpdateNGUIText, and a rough text measure.
using UnityEngine;

public static class NGUIText
{
	public static int fontSize = 16;
	/// <summary>Width at which lines wrap; 0 means no wrapping.</summary>
	internal static int rectWidth;

	/// <summary>Rough size of the printed text: each character is half the font size wide, each line one font size high.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float charWidth = fontSize * 0.5f;
		float width = 0f;
		int lines = 0;
		foreach (string line in text.Split('\n'))
		{
			float lineWidth = line.Length * charWidth;
			if (rectWidth > 0 && lineWidth > rectWidth)
			{
				lines += Mathf.CeilToInt(lineWidth / rectWidth);
				width = rectWidth;
			}
			else
			{
				lines += 1;
				width = Mathf.Max(width, lineWidth);
			}
		}
		return new Vector2(width, lines * fontSize);
	}
}
