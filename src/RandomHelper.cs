using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random choices on top of UnityEngine.Random, so they follow its seed.
/// </summary>
public static class RandomHelper
{
	/// <summary>
	/// Each value is equally likely; no values gives default(T).
	/// </summary>
	public static T PickRandom<T>(params T[] values)
	{
		if (values == null || values.Length == 0)
		{
			return default(T);
		}
		return values[Random.Range(0, values.Length)];
	}

	public static T PickRandom<T>(List<T> values)
	{
		if (values == null || values.Count == 0)
		{
			return default(T);
		}
		return values[Random.Range(0, values.Count)];
	}

	/// <summary>
	/// True with the given probability: 0 never, 1 always.
	/// </summary>
	public static bool Roll(float chance)
	{
		return Random.value < chance;
	}

	/// <summary>
	/// A normally distributed value (Box-Muller transform).
	/// </summary>
	public static float GetNormal(float mean, float standardDeviation)
	{
		// 1 - value lies in (0, 1], which keeps the logarithm finite.
		float u1 = 1f - Random.value;
		float u2 = Random.value;
		float standardNormal = Mathf.Sqrt(-2f * (float)System.Math.Log(u1)) * Mathf.Sin(2f * Mathf.PI * u2);
		return mean + standardDeviation * standardNormal;
	}
}
