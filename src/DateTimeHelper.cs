/*
 * Converts between DateTime and Unix-epoch milliseconds or seconds. It also provides a hexadecimal
 * text encoding of DateTime.ToBinary values, for single values and for comma-separated arrays. The
 * nullable overloads pass null through and otherwise forward to the non-nullable ones.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class DateTimeHelper
{
    /// <summary>
    /// DateTime ticks are 100 ns, so one millisecond is 10,000 ticks.
    /// </summary>
    private const long ticksPerMillisecond = 10 * 1000;
    private static readonly long UnixEpochTicks = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;

    public static DateTime DecodeUnixMillisecondsUtc(long millisecondsSinceEpoch)
    {
        // For example, 1500 ms adds 15,000,000 ticks, giving a time 1.5 s past the epoch.
        return new DateTime(UnixEpochTicks + millisecondsSinceEpoch * ticksPerMillisecond, DateTimeKind.Utc);
    }

    public static DateTime? DecodeUnixMillisecondsUtc(long? millisecondsSinceEpoch)
    {
        if (millisecondsSinceEpoch.HasValue) {
            return DecodeUnixMillisecondsUtc(millisecondsSinceEpoch.Value);
        } else {
            return null;
        }
    }

    public static long EncodeUnixMillisecondsUtc(DateTime t)
    {
        // Kind is ignored, so a local DateTime is measured as if it were UTC. Division truncates:
        // 1500 ms worth of ticks plus 9,999 extra ticks still gives 1500.
        return (t.Ticks - UnixEpochTicks) / ticksPerMillisecond;
    }

    public static long? EncodeUnixMillisecondsUtc(DateTime? t)
    {
        if (t.HasValue) {
            return EncodeUnixMillisecondsUtc(t.Value);
        } else {
            return null;
        }
    }

	public static long GetUnixTimestamp(DateTime utc)
	{
		// Dividing by 1000 truncates to whole seconds, so 1500 ms becomes 1.
		return EncodeUnixMillisecondsUtc(utc) / 1000;
	}

	public static long GetNowUnixTimestamp()
	{
		return EncodeUnixMillisecondsUtc(DateTime.UtcNow) / 1000;
	}

    // Prefer Unix time, use these for legacy only.

    static string EncodeLong(long l) {
        return l.ToString("X");
    }

    public static string EncodeDateTime(DateTime datetime) {
        return EncodeLong(datetime.ToBinary());
    }

    static long? DecodeFromString(string s, long defaultValue = 0) {
        long result;
        // Negative ToBinary values encode as 16 hex digits. Hex parsing of that form yields the
        // same negative long back, so round-trips hold for every Kind.
        if (long.TryParse(s, NumberStyles.AllowHexSpecifier | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out result))
            return result;
        return null;
    }

    public static DateTime? DecodeDateTime(string s) {
        var decoded = DecodeFromString(s);
        if (decoded != null) {
            return DateTime.FromBinary((long)decoded);
        }
        return null;
    }

    public static string EncodeDateTimeArray(DateTime[] datetimes) {
        var builder = new StringBuilder();
        for (int i = 0; i < datetimes.Length; ++i) {
            if (i > 0) {
                builder.Append(",");
            }
            builder.Append(EncodeLong(datetimes[i].ToBinary()));
        }

        return builder.ToString();
    }

    public static DateTime[] DecodeDateTimeArray(string s) {
        var list = new List<DateTime>();
        var decodingArray = s.Split (',');

        // Elements that fail to parse are dropped, so an empty string decodes to an empty array.
        foreach (var element in decodingArray) {
            var dt = DecodeDateTime (element);
            if (dt != null) {
                list.Add ((DateTime)dt);
            }
        }

        return list.ToArray ();
    }
}
