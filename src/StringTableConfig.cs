/*
 * Deserializes per-language string tables from XML resources under Config/StringTables and
 * flattens them into id-to-text dictionaries. GetStringDictionary follows each table's
 * baseLanguageId to its fallback table, and entries found earlier win. For example, a table whose
 * base is "en" contributes all of its own ids, then "en" fills in only the ids it lacked.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("stringTableConfig")]
public class StringTableConfig
{
	[XmlAttribute("baseLanguageId")]
	public string baseLanguageId;

	[XmlArray("strings")]
	[XmlArrayItem("string")]
	public StringItem[] strings;


	public static StringTableConfig Load(string languageId)
	{
		TextAsset textAsset = (TextAsset)Resources.Load("Config/StringTables/" + languageId, typeof(TextAsset));
		return XmlHelper.ParseXml<StringTableConfig>(textAsset.text, null);
	}

	public static Dictionary<string, string> GetExternalStringDictionary(StringTableConfig configData)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		foreach (StringItem item in configData.strings)
		{
			// Indexer assignment, so a repeated id keeps its last text.
			dictionary[item.id] = ExpandBackslashes(item.text);
		}
		return dictionary;
	}

	public static Dictionary<string, string> GetStringDictionary(string languageId)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();

		string tableId = languageId;
		while (!string.IsNullOrEmpty(tableId))
		{
			StringTableConfig stringTable = Load(tableId);
			foreach (StringItem item in stringTable.strings)
			{
				if (!dictionary.ContainsKey(item.id))
				{
					dictionary.Add(item.id, ExpandBackslashes(item.text));
				}
			}
			tableId = stringTable.baseLanguageId;
		}

		return dictionary;
	}

	private static string ExpandBackslashes(string s)
	{
		if (s == null)
		{
			return null;
		}
		// Turns the two-character sequences \n and \t into a real newline and tab; no other
		// escapes are handled.
		return s.Replace(@"\n", "\n").Replace(@"\t", "\t");
	}


	public class StringItem
	{
		[XmlAttribute("id")]
		public string id;

		[XmlText]
		public string text;
	}
}
