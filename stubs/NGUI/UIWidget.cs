// Stand-in for NGUI's UIWidget: a rectangle of the UI keeping its color, alpha and size; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	protected int mWidth = 100;
	protected int mHeight = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Widgets are not batched into draw calls here, so there is none.</summary>
	public UIDrawCall drawCall { get { return null; } }

	public virtual Texture mainTexture { get; set; }
	public virtual Material material { get; set; }

	/// <summary>Sizes the widget to its texture when it has one.</summary>
	public virtual void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) SetDimensions(tex.width, tex.height);
	}
}
