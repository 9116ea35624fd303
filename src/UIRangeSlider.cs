/*
 * Maps a UISlider's 0-1 position onto the range minVal to maxVal and writes the mapped value to a
 * label on every slider change.
 */
using UnityEngine;
using System;

public class UIRangeSlider : MonoBehaviour 
{
    [Serializable]
    public class Range
    {
        public float minVal;
        public float maxVal = 1f;
    }

	public UISlider slider;
	public Range range;
	public UILabel label;
	public string labelFormat = "F";

	public float value
	{
		// With range 10-20 a slider at 0.25 reads 12.5; the setter runs the inverse, and
		// InverseLerp clamps the result to 0-1.
		get { return Mathf.Lerp(range.minVal, range.maxVal, slider.value); }
		set { slider.value = Mathf.InverseLerp(range.minVal, range.maxVal, value); }
	}

	void Awake()
	{
		EventDelegate.Add(slider.onChange, HandleSliderChange);
	}

	void HandleSliderChange()
	{
		// labelFormat is a standard .NET numeric format string, so "F" gives fixed-point text.
		label.text = value.ToString(labelFormat);
	}
}
