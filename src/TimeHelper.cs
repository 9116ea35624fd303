using System;

public class TimeHelper
{
	public static string RemainingDeltaTime(DateTime endDelta)
	{
		// Expects endDelta in UTC. Past deadlines give negative parts, e.g. "0 Day(s) 0-5:0-3:0-2"
		// style output.
		var remaining = endDelta - DateTime.UtcNow;
		return string.Format(
			"{0} Day(s) {1}:{2}:{3}",
			remaining.Days.ToString(),
			TimeString(remaining.Hours),
			TimeString(remaining.Minutes),
			TimeString(remaining.Seconds) );
	}

	public static string RemainingTimeInDaysOrMinutesAndSeconds(DateTime endDelta)
	{
		var remaining = endDelta - DateTime.UtcNow;
		// One day or more shows whole days; under a day shows hours:minutes:seconds, and under an
		// hour shows minutes:seconds.
		if(remaining.Days >= 1)
		{
			return string.Format(
				"{0} {1}",
				remaining.Days.ToString(),
				StringTable.GetExpandedString("time.dayOrDays"));
		}
		else if(remaining.Hours >= 1)
		{
			return string.Format(
				"{0}:{1}:{2}",
				TimeString(remaining.Hours),
				TimeString(remaining.Minutes),
				TimeString(remaining.Seconds));
		}
		else
		{
			return string.Format(
				"{0}:{1}",
				TimeString(remaining.Minutes),
				TimeString(remaining.Seconds));
		}
	}

	public static string TimeString(int time)
	{
		// Pads 0 to 9 to two digits, e.g. 7 gives "07". Negative values get a "0" prefix too,
		// giving "0-3".
		return time <= 9 ? ("0" + time).ToString() : time.ToString();
	}

	public static TimeSpan RemainingTimeSpan(DateTime endDelta)
	{
		var remaining = endDelta - DateTime.UtcNow;
		// Clamped so callers never see a negative span.
		if(remaining < TimeSpan.Zero)
		{
			remaining = TimeSpan.Zero;
		}

		return remaining;
	}

	public static string DateTimeAsString(DateTime dateTime)
	{
		// Invariant culture keeps the separators fixed whatever the device locale.
		return dateTime.ToString("MM/dd/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
	}

	// The hardcoded time strings here are bad and should be replaced with localized values when
	// we create better time formatting.
	public static string LastLoginString(DateTime dateTime)
	{
		var delta = (DateTime.UtcNow - dateTime);

		// Expects dateTime in UTC. Under one day shows hours and minutes, e.g. "3h 12m ago".
		// Anything older shows whole days only.
		return (delta.Days < 1) ? ShortLogin(delta) : LongLogin(delta);
	}

	private static string ShortLogin(TimeSpan span)
	{
		return (span.Hours < 1) ? MinOneMinute(span) : HoursAndMinutes(span);
	}

	private static string MinOneMinute(TimeSpan span)
	{
		// Rounds up to "1m ago", so a login seconds ago never reads as 0.
		return string.Format("{0}m ago", (span.Minutes < 1) ? "1" : span.Minutes.ToString());
	}

	private static string HoursAndMinutes(TimeSpan span)
	{
		return string.Format("{0}h {1}m ago", span.Hours, span.Minutes);
	}

	private static string LongLogin(TimeSpan span)
	{
		return string.Format("{0}d ago", span.Days);
	}

	/// <summary>
	/// Start mark for OutTime, in seconds since startup.
	/// </summary>
	public static float InTime()
	{
		return UnityEngine.Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Seconds elapsed since the InTime mark, e.g. "0.125s".
	/// </summary>
	public static string OutTime(float inTime)
	{
		return string.Format("{0:0.000}s", UnityEngine.Time.realtimeSinceStartup - inTime);
	}
}
