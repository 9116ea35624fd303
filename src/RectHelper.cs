using UnityEngine;

/// <summary>
/// Rect construction and sampling in the strike-zone space.
/// </summary>
public static class RectHelper
{
	/// <summary>
	/// The extent is the half-size on each axis.
	/// </summary>
	public static Rect CreateCenterExtent(Vector2 center, Vector2 extent)
	{
		return Rect.MinMaxRect(center.x - extent.x, center.y - extent.y, center.x + extent.x, center.y + extent.y);
	}

	/// <summary>
	/// A uniformly distributed point inside outer but outside inner; inner is expected to lie
	/// within outer. The ring is split into four strips (bottom, top, left, right) chosen by area.
	/// </summary>
	public static Vector2 GetRandomPoint(Rect inner, Rect outer)
	{
		float innerXMin = Mathf.Clamp(inner.xMin, outer.xMin, outer.xMax);
		float innerXMax = Mathf.Clamp(inner.xMax, outer.xMin, outer.xMax);
		float innerYMin = Mathf.Clamp(inner.yMin, outer.yMin, outer.yMax);
		float innerYMax = Mathf.Clamp(inner.yMax, outer.yMin, outer.yMax);

		Rect[] strips = new Rect[] {
			Rect.MinMaxRect(outer.xMin, outer.yMin, outer.xMax, innerYMin),
			Rect.MinMaxRect(outer.xMin, innerYMax, outer.xMax, outer.yMax),
			Rect.MinMaxRect(outer.xMin, innerYMin, innerXMin, innerYMax),
			Rect.MinMaxRect(innerXMax, innerYMin, outer.xMax, innerYMax),
		};

		float totalArea = 0f;
		foreach (Rect strip in strips)
		{
			totalArea += Area(strip);
		}

		// Inner covers outer: there is no ring, so any point of outer is returned.
		if (totalArea <= 0f)
		{
			return PointIn(outer);
		}

		float pick = Random.Range(0f, totalArea);
		Rect chosen = outer;
		foreach (Rect strip in strips)
		{
			float area = Area(strip);
			if (area <= 0f)
			{
				continue;
			}
			chosen = strip;
			if (pick < area)
			{
				break;
			}
			pick -= area;
		}
		return PointIn(chosen);
	}

	static float Area(Rect r)
	{
		return Mathf.Max(0f, r.xMax - r.xMin) * Mathf.Max(0f, r.yMax - r.yMin);
	}

	static Vector2 PointIn(Rect r)
	{
		return new Vector2(Random.Range(r.xMin, r.xMax), Random.Range(r.yMin, r.yMax));
	}
}
