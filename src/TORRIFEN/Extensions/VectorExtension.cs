/*
 * Component-wise vector comparison using the float AlmostEqual at its default precision of 0.0001.
 */
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class VectorExtension
	{
		public static bool AlmostEqual(this Vector2 one, Vector2 two)
		{
			return one.x.AlmostEqual(two.x) && one.y.AlmostEqual(two.y);
		}

		public static bool AlmostEqual(this Vector3 one, Vector3 two)
		{
			return one.x.AlmostEqual(two.x) && one.y.AlmostEqual(two.y) && one.z.AlmostEqual(two.z);
		}
	}
}
