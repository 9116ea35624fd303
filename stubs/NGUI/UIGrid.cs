// Stand-in for NGUI's UIGrid: lays its (active) children out in cells, in order or sorted.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Comparison<Transform> onCustomSort;

	protected virtual void Start() { Reposition(); }

	/// <summary>The children to lay out (the active ones), in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = ActiveChildren();
		Comparison<Transform> compare = null;
		switch (sorting)
		{
			case Sorting.Alphabetic: compare = (a, b) => string.CompareOrdinal(a.name, b.name); break;
			case Sorting.Horizontal: compare = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
			case Sorting.Vertical: compare = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
			case Sorting.Custom: compare = onCustomSort; break;
		}
		// OrderBy is a stable sort: equal children keep their order.
		if (compare != null) list = list.OrderBy(c => c, Comparer<Transform>.Create(compare)).ToList();
		return list;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	/// <summary>Places child i at cell (i % maxPerLine, i / maxPerLine) of the arrangement, shifted for the pivot; z is kept.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int count = list.Count;
		int perLine = maxPerLine > 0 ? maxPerLine : count;
		int lines = perLine > 0 ? (count + perLine - 1) / perLine : 0;
		int columns = arrangement == Arrangement.Horizontal ? Mathf.Min(perLine, count) : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : Mathf.Min(perLine, count);
		Vector2 shift = PivotShift(pivot);
		float offsetX = -Mathf.Max(0, columns - 1) * cellWidth * shift.x;
		float offsetY = Mathf.Max(0, rows - 1) * cellHeight * shift.y;

		for (int i = 0; i < count; ++i)
		{
			int inLine = i % Mathf.Max(1, perLine);
			int line = i / Mathf.Max(1, perLine);
			int col = arrangement == Arrangement.Horizontal ? inLine : line;
			int row = arrangement == Arrangement.Horizontal ? line : inLine;
			Transform t = list[i];
			t.localPosition = new Vector3(offsetX + col * cellWidth, offsetY - row * cellHeight, t.localPosition.z);
		}
	}

	/// <summary>Fraction of the grid's extent the pivot lies at: x from the left, y from the top.</summary>
	static Vector2 PivotShift(UIWidget.Pivot p)
	{
		float x = (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Left || p == UIWidget.Pivot.BottomLeft) ? 0f
			: (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight) ? 1f : 0.5f;
		float y = (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight) ? 0f
			: (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight) ? 1f : 0.5f;
		return new Vector2(x, y);
	}
}
