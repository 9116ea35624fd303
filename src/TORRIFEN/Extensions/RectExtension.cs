/*
 * Geometry helpers for Rect: containment, overlap tests, bounding unions and corner lists. Union
 * and Extend work on copies and grow them one point at a time through ExtendAux.
 */
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class RectExtension
	{
		/// <summary>
		/// Only two opposite corners are tested, with all edges inclusive.
		/// </summary>
		public static bool ContainsRect(this Rect a, Rect b)
		{
			return b.xMin >= a.xMin && b.yMin >= a.yMin
				&& b.xMax <= a.xMax && b.yMax <= a.yMax;
		}

		public static bool Intersects(this Rect a, Rect b)
		{
			bool stacksBelow = a.xMin > b.xMax;
			bool stacksOver  = a.xMax < b.xMin;
			bool stacksLeft  = a.yMin > b.yMax;
			bool stacksRight = a.yMax < b.yMin;
			// Comparisons are strict, so rectangles that only share an edge count as intersecting.
			return !(stacksBelow || stacksOver || stacksLeft || stacksRight);
		}

		public static Rect Union(this Rect a, Rect b)
		{
			Rect u = new Rect(a);
			// Extending a by all four corners of b yields the smallest rect covering both.
			foreach (Vector2 corner in b.GetCorners())
			{
				ExtendAux(ref u, corner);
			}
			return u;
		}

		public static Rect Extend(this Rect rect, Vector2 point)
		{
			Rect extended = new Rect(rect);
			ExtendAux(ref extended, point);
			return extended;
		}

		/// <summary>
		/// Each bound moves outward only if the point lies beyond it, so a point inside leaves the
		/// rect unchanged.
		/// </summary>
		private static void ExtendAux(ref Rect rect, Vector2 point)
		{
			if (point.x < rect.xMin)
			{
				rect.xMin = point.x;
			}
			
			if (point.x > rect.xMax)
			{
				rect.xMax = point.x;
			}
			
			if (point.y < rect.yMin)
			{
				rect.yMin = point.y;
			}
			
			if (point.y > rect.yMax)
			{
				rect.yMax = point.y;
			}
		}

		public static Vector2[] GetCorners(this Rect r)
		{
			Vector2[] corners = new Vector2[4];
			corners[0] = new Vector2(r.xMin, r.yMin);
			corners[1] = new Vector2(r.xMin, r.yMax);
			corners[2] = new Vector2(r.xMax, r.yMin);
			corners[3] = new Vector2(r.xMax, r.yMax);
			
			return corners;
		}
	}
}
