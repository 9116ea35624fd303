/*
 * Removes the first entry whose value equals the given one, or is the same reference, and returns
 * the same dictionary.
 */
using System.Collections.Generic;

namespace TORRIFEN.Extensions
{
	public static class DictionaryExtension
	{
		//NOTE: inefficient for large dictionaries
		public static Dictionary<K, V> RemoveByValue<K, V>(this Dictionary<K, V> source, V value)
		{
			foreach (KeyValuePair<K, V> pair in source)
			{
				if (object.ReferenceEquals(pair.Value, value) || (pair.Value != null && pair.Value.Equals(value)))
				{
					source.Remove(pair.Key);
					// Stopping here is required: continuing the foreach after Remove would make
					// the enumerator throw.
					break;
				}
			}
			return source;
		}
	}
}
