/*
 * Returns the per-axis minimum or maximum over the array, which can combine axes from different
 * points. The array must hold at least one point.
 */
using UnityEngine;

public static class Vector3Helper
{
	public static Vector3 Min(Vector3[] points)
	{
		var min = points[0];
		var count = points.Length;
		for(var i = 1; i < count; i++)
		{
			min = UnityEngine.Vector3.Min(min, points[i]);
		}

		return min;
	}

	public static Vector3 Max(Vector3[] points)
	{
		var max = points[0];
		var count = points.Length;
		for(var i = 1; i < count; i++)
		{
			max = UnityEngine.Vector3.Max(max, points[i]);
		}

		return max;
	}
}
