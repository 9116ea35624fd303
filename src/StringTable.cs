/*
 * Looks up display strings by id. It checks an external dictionary first, then the one loaded for
 * the current language, and falls back to the id itself. Expansion replaces ${id} with the
 * looked-up string and #{key} with a context value, repeating each pass until nothing changes, so
 * nested references resolve.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class StringTable
{
	private static readonly Regex stringRegex = new Regex(@"\$\{(.*?)\}");
	private static readonly Regex variableRegex = new Regex(@"#\{(.*?)\}");

	public static string language { get; private set; }
	private static Dictionary<string, string> strings;
	private static Dictionary<string, string> stringsExternal = null; // external strings take priority over configured strings

	public static void SetLanguage(string languageId)
	{
		language = languageId;
		// Must run before any lookup, because until then strings is null and GetString throws.
		strings = StringTableConfig.GetStringDictionary(languageId);
	}

	public static void LoadExternal(StringTableConfig configData)
	{
		stringsExternal = StringTableConfig.GetExternalStringDictionary(configData);
	}

	public static string GetString(string id)
	{
		string value;
		if(stringsExternal != null && stringsExternal.TryGetValue(id, out value))
		{
			return value;
		}
		return strings.TryGetValue(id, out value) ? value : id;
	}

	public static string GetExpandedString(string id)
	{
		return Expand(GetString(id));
	}

	public static string GetExpandedString(string id, Dictionary<string, string> context)
	{
		return Expand(GetString(id), context);
	}

	public static string Expand(string s)
	{
		return ReplaceAll(s, stringRegex, match => GetString(match.Groups[1].ToString()));
	}

	public static string Expand(string s, Dictionary<string, string> context)
	{
		return ExpandVariables(Expand(s), context);
	}

#region private

	private static string ExpandVariables(string s, Dictionary<string, string> context)
	{
		return ReplaceAll(s, variableRegex, match => Lookup(match.Groups[1].ToString(), context));
	}

	private static string Lookup(string key, Dictionary<string, string> d)
	{
		string value;
		return d.TryGetValue(key, out value) ? value : key;
	}

	/// <summary>
	/// Example: with a mapped to x ${b} and b mapped to y, the first pass gives x ${b}, the second
	/// gives x y, and the third changes nothing and ends the loop.
	/// </summary>
	private static string ReplaceAll(string s, Regex regex, MatchEvaluator matchEvaluator)
	{
		var result = s;
		while(true)
		{
			var replacement = regex.Replace(result, matchEvaluator);
			if(replacement == result)
			{
				break;
			}

			result = replacement;
		}

		return result;
	}
#endregion
}
