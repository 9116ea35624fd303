/*
 * Compares floats by truncating both to multiples of precision: with 0.0001, 1.00004 and 1.00009
 * match, but 0.99999 and 1.0 do not.
 */
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class FloatExtension
	{
		public static bool AlmostEqual(this float f, float other, float precision = 0.0001f)
		{
			float magnitude = 1.0f / precision;
			f = Mathf.Floor(f * magnitude);
			other = Mathf.Floor(other * magnitude);
			return f == other;
		}
	}
}
