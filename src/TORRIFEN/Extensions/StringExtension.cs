/*
 * Helpers that parse strings as integers.
 */
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class StringExtension
	{
		public static string Increment(this string s)
		{
			int i = -1;
			// "41" becomes "42"; text that does not parse is returned unchanged.
			if (int.TryParse(s, out i))
			{
				return (++i).ToString();
			}
			else
			{
				return s;
			}
		}

		public static int ConvertToInteger(this string s)
		{
			int integer;
			bool parsed = int.TryParse(s, out integer);
			// Unparsable or null input gives 0.
			if (!parsed)
			{
				integer = 0;
			}
			return integer;
		}
	}
}
