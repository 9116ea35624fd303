// Stand-in for NGUI's UITable: lays its (active) children out in rows and columns sized by the children's widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	/// <summary>Children per row; 0 puts them all in one row.</summary>
	public int columns;
	public Vector2 padding = Vector2.zero;

	protected virtual void Start() { Reposition(); }

	public List<Transform> GetChildList()
	{
		return ActiveChildren();
	}

	/// <summary>Each column is as wide as its widest child and each row as tall as its tallest; children sit at their cell's top left.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int perRow = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rowCount = (list.Count + perRow - 1) / perRow;
		float[] colWidth = new float[perRow];
		float[] rowHeight = new float[rowCount];
		for (int i = 0; i < list.Count; ++i)
		{
			Vector2 size = SizeOf(list[i]);
			colWidth[i % perRow] = Mathf.Max(colWidth[i % perRow], size.x);
			rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], size.y);
		}
		for (int i = 0; i < list.Count; ++i)
		{
			float x = padding.x, y = -padding.y;
			for (int c = 0; c < i % perRow; ++c) x += colWidth[c] + padding.x * 2f;
			for (int r = 0; r < i / perRow; ++r) y -= rowHeight[r] + padding.y * 2f;
			Transform t = list[i];
			t.localPosition = new Vector3(x, y, t.localPosition.z);
		}
	}

	static Vector2 SizeOf(Transform t)
	{
		UIWidget widget = t.GetComponent<UIWidget>();
		return widget != null ? widget.localSize : Vector2.zero;
	}
}
