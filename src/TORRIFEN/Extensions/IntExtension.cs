/*
 * Integer helpers for English ordinal suffixes, ratios and integer ranges.
 */
using System.Collections.Generic;

namespace TORRIFEN.Extensions
{
	public static class IntExtension
	{
		public static string Ordinal(this int i, bool includeInt = true)
		{
			string suffix = string.Empty;
			if (i > 0)
			{
				// Uses the last two digits, so 111, 112 and 113 get "th", while 101 gets "st" and
				// 122 gets "nd"; zero and negatives get no suffix.
				int remainder = i - ((i / 100) * 100);
				if (remainder == 11 || remainder == 12 || remainder == 13)
				{
					suffix = "th";
				}
				else
				{
					int remainderSingle = i % 10;
					switch (remainderSingle)
					{
						case 1: suffix = "st"; break;
						case 2: suffix = "nd"; break;
						case 3: suffix = "rd"; break;
						default: suffix = "th"; break;
					}
				}
			}
			
			return includeInt ? i.ToString() + suffix : suffix;
		}

		public static float Percentage(this int numerator, int denominator)
		{
			float percentage = (denominator == 0) ? 0.0f : (float)numerator / (float)denominator;
			// Reachable only when denominator is 0: 5 over 0 gives 1.0, while 0 over 0 gives 0.
			if (percentage == 0.0f && (numerator > 0))
			{
				return 1.0f;
			}
			return percentage;
		}

		public static List<int> To(this int from, int to)
		{
			// Includes to: 1.To(3) is [1, 2, 3]. Until excludes its bound and returns an empty
			// list when from >= until.
			return Until(from, to + 1);
		}

		public static List<int> Until(this int from, int until)
		{
			List<int> ints = new List<int>();
			
			for (int i = from; i < until; i++)
			{
				ints.Add(i);
			}
			
			return ints;
		}
	}
}
