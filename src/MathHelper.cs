using System;

using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Math helper class.
/// </summary>
public static class MathHelper
{
	/// <summary>
	/// Miles per hour to metres per second.
	/// </summary>
	public const float MPH_TO_MPS = 0.44704f;

	/// <summary>
	/// Return a string for the given time 
	/// </summary>
	public static string GetStringForTime(double milliseconds, bool showDays = false, bool showMilliseconds = false, bool showPlaceholders = true, bool showUnits = true)
	{
		// timespan calculations
		TimeSpan ts = TimeSpan.FromMilliseconds(milliseconds);

		// Formatting
		string placeholderTimeFormat  	   = "{0,2:D2}{1}";  
		string noPlaceholderTimeFormat    = "{0}{1}";

		string placeholderMillisecondsFormat  = "{0,3:D3}{1}";
		string noPlaceholderMillisecondsFormat = "{0}{1}";

		string output = string.Empty;

		if (showDays && ts.Days > 0)
			output += String.Format(noPlaceholderTimeFormat, ts.Days.ToString(), showUnits ? "d" : string.Empty) + ":";

		// Without showDays the hours field carries whole days as hours, for example 1 day 2 hours
		// prints as 26h.
		if (ts.Hours > 0 || ts.Days > 0)
		{
			string format = placeholderTimeFormat;
			if (ts.Days == 0 || !showDays) 
				format = noPlaceholderTimeFormat;

			if (!showDays)
				output += String.Format(format, (int)ts.TotalHours, showUnits ? "h" : string.Empty) + ":";
			else
				output += String.Format(format, ts.Hours, showUnits ? "h" : string.Empty) + ":";
		}

		// Each lower field is shown once any higher field is non-zero, and it is zero-padded to
		// two digits only when a higher field comes before it.
		if (ts.Minutes > 0 || ts.Hours > 0 || ts.Days > 0)
		{
			string format = placeholderTimeFormat;
			if (ts.Days == 0 || !showDays)
			{
				if (ts.Hours == 0)
					format = noPlaceholderTimeFormat;
			}

			output += String.Format(format, ts.Minutes, showUnits ? "m" : string.Empty) + ":";
		}

		// An input of zero shows no field at all and returns an empty string.
		if (ts.Seconds > 0 || ts.Minutes > 0 || ts.Hours > 0 || ts.Days > 0)
		{
			string format = placeholderTimeFormat;
			if (ts.Days == 0 || !showDays)
			{
				if (ts.Hours == 0 && ts.Minutes == 0)
					format = noPlaceholderTimeFormat;
			}

			// The separator is added before milliseconds are known, so a whole second with
			// showMilliseconds on ends with a trailing colon.
			output += String.Format(format, ts.Seconds, showUnits ? "s" : string.Empty) + (showMilliseconds ? ":" : string.Empty);
		}

		if (showMilliseconds && ts.Milliseconds > 0)
		{
			string format = placeholderMillisecondsFormat;
			if (ts.Days == 0 || !showDays)
			{
				if (ts.Hours == 0 && ts.Minutes == 0 && ts.Seconds == 0)
					format = noPlaceholderMillisecondsFormat;
			}

			output += String.Format(format, ts.Milliseconds, showUnits ? "ms" : string.Empty);
		}

		return output;	
	}	

	/// <summary>
	/// Return a string for a currency
	/// </summary>
	public static string GetStringForCurrency(int value)
	{
		// Format with group separators and no decimal places
		return string.Format("{0:n0}", value);
	}

	/// <summary>
	/// Return a strin for a percentage
	/// </summary>
	public static string GetStringForPercentage(float value)
	{
		// Format with no decimal places followed by a % sign
		return string.Format("{0:N0}%", value);
	}

	/// <summary>
	/// Width over height, for example 1920 by 1080 gives about 1.78.
	/// </summary>
	public static float ScreenAspectRatio
	{
		get
		{
			return (float)Screen.width / (float)Screen.height;
		}
	}

	/// <summary>
	/// Swaps the y and z axes and negates one, so UnityToTorrifenPosition undoes this exactly.
	/// </summary>
	public static Vector3 TorrifenToUnityPosition(Vector3 pos)
	{
		return new Vector3(pos.x, pos.z, -pos.y);
	}

	public static Vector3 UnityToTorrifenPosition(Vector3 pos)
	{
		return new Vector3(pos.x, -pos.z, pos.y);
	}

	/// <summary>
	/// Return TRUE if value falls between min (inclusive) and max (exclusive).
	/// </summary>
	public static bool InRange(float value, float min, float max)
	{
		if (value >= min && value < max)
		{
			return true;
		}
		return false;
	}

	public static bool InRange01(float value)
	{
		return InRange(value, 0f, 1f);
	}

	#region Easing functions that move a value along a path.

	// A set of functions to use for animation that eases an animation in/out

	// Current is the current time at the end frame, start is the start time of the entire animation, end is where it will end (at time == duration)
	// 'current' can be farther out than the duration of the animation (these values are clamped to duration), and can't be less than zero. 
	// The following functions all heavily use trig, and may be slower than a standard lerp, so use a standard lerp if it isn't critical that your animation 
	// ease in, ease out. You've been warned!
	// They return the interpolated object, and do not modify the starting object. Thus these functions are stateless. 

	public static Vector3 EaseLinear(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;

		// Clamping only caps the upper end; with duration zero the division yields NaN.
		current = (current > duration) ? duration : current;

		Vector3 returnAmount = (delta * (current / duration)) + start;
		return returnAmount;
	}

	// current time, beginning value, change in value (in most use cases end - start), duration
	public static Vector3 EaseInSin(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;

		current = (current > duration) ? duration : current;

		Vector3 returnAmount = (-1f * delta * Mathf.Cos(current / duration * (Mathf.PI / 2f))) + delta + start;
		return returnAmount;
	}

	public static Vector3 EaseOutSin(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;

		current = (current > duration) ? duration : current;

		Vector3 returnAmount = (delta * Mathf.Sin(current / duration * (Mathf.PI / 2f))) + start;
		return returnAmount;
	}

	public static Vector3 EaseInOutSin(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;

		current = (current > duration) ? duration : current;

		Vector3 returnAmount = (-1f * (delta / 2f)) * (Mathf.Cos(Mathf.PI * current / duration) - 1f) + start;
		return returnAmount;
	}

	//Quadratic equations are not smooth (masked over when we clamp the current value to duration). However they are conceptually what you'd use to decelerate/accelerate something.

	public static Vector3 EaseInQuadratic(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		// Here current is turned into a 0..1 fraction, so past the duration the result is exactly
		// end.
		current = (current > duration) ? 1f : (current / duration);
		Vector3 returnAmount = delta * current * current + start;
		return returnAmount;
	}

	public static Vector3 EaseOutQuadratic(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? 1f : (current / duration);
		Vector3 returnAmount = -1f * delta * current * (current - 2f) + start;
		return returnAmount;
	}

	public static Vector3 EaseInOutQuadratic(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		// The fraction runs over 0..2 so each half of the curve spans one unit; values past the
		// duration map to 2, the end point.
		current = (current > duration) ? 2f : (current / (duration / 2f));
		if (current < 1f)
			return delta / 2f * current * current + start;
		current--;
		return -1f * delta / 2f * (current * (current - 2f) - 1f) + start;
	}

	//This type of easing has a much faster transition, and slows down at the end. It will more abruptly stop at the end than if you used Quadratic or Sin.

	public static Vector3 EaseInExponential(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? duration : current;
		// At current zero this gives delta times 2^-10, not exactly start; at the duration it
		// reaches end.
		Vector3 returnAmount = delta * Mathf.Pow(2f, 10f * ((current / duration) - 1f)) + start;
		return returnAmount;
	}

	public static Vector3 EaseOutExponential(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? duration : current;
		// At the duration this gives 1 - 2^-10 of delta, so end is never quite reached.
		Vector3 returnAmount = delta * (-Mathf.Pow(2f, -10f * current / duration) + 1f) + start;
		return returnAmount;
	}

	public static Vector3 EaseInOutExponential(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? 2f : (current / (duration / 2f));
		if (current < 1f)
			return delta / 2f * Mathf.Pow(2f, 10f * (current - 1f)) + start;
		current--;
		return delta / 2f * (-Mathf.Pow(2f, -10f * current) + 2f) + start;
	}

	public static Vector3 EaseInCircular(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? 1f : (current / duration);
		return -1f * delta * (Mathf.Sqrt(1f - current * current) - 1f) + start;
	}

	public static Vector3 EaseOutCircular(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? 1f : (current / duration);
		current--;
		return delta * Mathf.Sqrt(1f - (current * current)) + start;
	}

	public static Vector3 EaseInOutCircular(Vector3 start, Vector3 end, float current, float duration)
	{
		Vector3 delta = end - start;
		current = (current > duration) ? 2f : (current / (duration / 2f));
		if (current < 1f)
			return -1f * delta / 2f * (Mathf.Sqrt(1f - current * current) - 1f) + start;
		// Shifting by 2 puts the second half on the range -1..0, where the circle rises to end at
		// current 2.
		current -= 2f;
		return delta / 2f * (Mathf.Sqrt(1f - current * current) + 1f) + start;
	}

	#endregion

	/// <summary>
	/// No clamp, so values outside min..max give results below 0 or above 1; min equal to max
	/// divides by zero.
	/// </summary>
	public static float InverseLerpUnclamped(float min, float max, float value)
	{
		return ((value - min) / (max - min));
	}

	//Aligns a widget horizontally so it is on the left or right edge of the target
	public static Vector3 ConnectWidgetToWidgetHorizontal(UIWidget target, UIWidget source, bool isLeft = true)
	{
		float x = 0f;
		Vector3 pos = target.transform.localPosition;

		if (isLeft)
		{
			// width is an int, so width / 2 is integer division, for example 101 gives 50.
			x = (target.width / 2) - ((source.transform.localPosition.x) - source.width);
			pos = new Vector3(-x, target.transform.localPosition.y, target.transform.localPosition.z);
		}
		else
		{
			x = (target.width / 2) + (source.transform.localPosition.x);
			pos = new Vector3(x, target.transform.localPosition.y, target.transform.localPosition.z); ;
		}

		return pos;
	}

	/// <summary>
	/// Sorts the caller's array in place. For an even count this returns the upper middle, for
	/// example {1,2,3,4} gives 3. An empty array gives 0.
	/// </summary>
	public static float Median(params float[] f)
	{
		int n = f.Length;
		if (n > 0)
		{
			Array.Sort(f);
			return f[n / 2];
		}
		return 0;
	}

	/// <summary>
	/// Return a list of the roots of a cubic equation.  
	/// </summary>
	public static float[] FindCubicRoots(float a, float b, float c, float d)
	{
		// Divides through by a so the cubic is monic; a of zero yields infinities or NaN.
		return FindCubicRoots(b / a, c / a, d / a);
	}

	/// <summary>
	/// Return a list of the roots of a cubic equation.  
	/// </summary>
	public static float[] FindCubicRoots(float a, float b, float c)
	{
		//If there are solutions (ie we are not imaginary)
		float Q = (a * a - 3 * b) / 9.0f;
		float R = (2 * a * a * a - 9 * a * b + 27 * c) / 54.0f;
		// Three real roots when R squared is below Q cubed; otherwise one real root comes from the
		// branch below.
		if (R * R < Q * Q * Q)
		{
			//Solve
			float theta = Mathf.Acos(R / Mathf.Sqrt(Q * Q * Q));
			float[] results = new float[3];

			//Roots
			results[0] = -2 * Mathf.Sqrt(Q) * Mathf.Cos(theta / 3.0f) - a / 3.0f;
			results[1] = -2.0f * Mathf.Sqrt(Q) * Mathf.Cos((theta + 2.0f * Mathf.PI) / 3.0f) - a / 3.0f;
			results[2] = -2.0f * Mathf.Sqrt(Q) * Mathf.Cos((theta - 2.0f * Mathf.PI) / 3.0f) - a / 3.0f;

			//Done
			return results;
		}

		//Solve
		float A = -Mathf.Sign(R) * Mathf.Pow(Mathf.Abs(R) + Mathf.Sqrt(R * R - Q * Q * Q), 1.0f / 3.0f);
		// Guards the division when A is zero, which happens when R and Q are both zero.
		float B = (A == 0) ? 0 : Q / A;

		//Return
		return new float[] {
			(A + B) - a / 3.0f,
		};
	}
}
