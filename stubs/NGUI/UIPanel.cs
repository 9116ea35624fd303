// Stand-in for NGUI's UIPanel: groups widgets; keeps alpha, depth and clip offset. Unclipped, it spans the screen.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	public Vector2 clipOffset;
	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public float width { get { return Screen.width; } }
	public float height { get { return Screen.height; } }

	/// <summary>Nothing is drawn, so there is nothing to rebuild.</summary>
	public void Refresh() { }
	public void SetDirty() { }
}
