/*
 * Holds a float interval that defaults to 0..1. Contains is half-open, with min included and max
 * excluded, and other methods clamp, interpolate or sample within the interval.
 */
using System;
using UnityEngine;
[Serializable]
public class Range
{
	[System.Xml.Serialization.XmlAttribute]
	public float min;
	[System.Xml.Serialization.XmlAttribute]
	public float max;
	
	public Range()
	{
		min = 0;
		max = 1;
	}
	
	public Range(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
	
	public Range Clone()
	{
		return new Range(min, max);
	}
	
	public bool Contains(float f)
	{
		return min <= f && f < max;
	}
	
	public float Clamp(float f)
	{
		return Mathf.Clamp(f, min, max);
	}
	
	public float InverseLerp(float f)
	{
		return Mathf.InverseLerp(min, max, f);
	}
	
	public float InverseLerpUnclamped(float f)
	{
		return MathHelper.InverseLerpUnclamped(min, max, f);
	}
	
	public float Lerp(float t)
	{
		return Mathf.Lerp(min, max, t);
	}
	
	public float Distance(float t)
	{
		// Returns the signed distance outside the interval, or zero inside it. With min 0 and max
		// 1, -2 gives -2 and 3 gives 2, while 1 gives 0 even though Contains treats it as outside.
		if (t < min)
			return t - min;
		else if (t >= max)
			return t - max;
		
		return 0;
	}
	
	public float GetRandomValue()
	{
		return UnityEngine.Random.Range(min, max);
	}
	
	public override string ToString()
	{
		return string.Format("Range({0}, {1})", min, max);
	}
}
