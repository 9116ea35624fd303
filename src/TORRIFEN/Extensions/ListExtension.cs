/*
 * List helpers that return new lists, apart from FisherYatesShuffle, which reorders in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TORRIFEN.Extensions
{
	public static class ListExtension
	{
		public static List<T> RemoveDuplicates<T>(this List<T> source)
		{
			List<T> dest = new List<T>();
			foreach (T element in source)
			{
				// Contains makes this quadratic; first occurrences keep their order.
				if (!dest.Contains(element))
				{
					dest.Add(element);
				}
			}
			return dest;
		}

		public static List<T> RemoveNulls<T>(this List<T> source)
		{
			List<T> dest = new List<T>();
			foreach (T element in source)
			{
				if (element != null)
				{
					dest.Add(element);
				}
			}
			return dest;
		}

		public static void FisherYatesShuffle<T>(this IList<T> list)
		{
			int n = list.Count;
			while (n > 1)
			{
				--n;
				// Unity's integer Random.Range excludes its maximum, so k spans 0..n and an
				// element can stay in place.
				int k = Random.Range(0, n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
	}
}
