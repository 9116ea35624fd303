/*
 * Provides small list utilities: an in-place swap that returns the same list, element-by-element
 * equality using Equals, and a lazy Fisher-Yates shuffle whose public overloads check their
 * arguments before the iterator starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ListHelper
{
	public static IList<T> Swap<T>(IList<T> list, int indexA, int indexB)
	{
		T tmp = list[indexA];
		list[indexA] = list[indexB];
		list[indexB] = tmp;
		return list;
	}

	public static bool ListEquality<T>(IList<T> list1, IList<T> list2)
	{
		if (list1.Count != list2.Count)
		{
			return false;
		}

		for (int i = 0; i < list1.Count; i++)
		{
			if (!list1[i].Equals(list2[i]))
			{
				return false;
			}
		}

		return true;
	}

	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
	{
		Random rng = new Random();
		return Shuffle(source, rng);
	}

	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rng)
	{
		if (source == null) 
			throw new ArgumentNullException("source");
		if (rng == null) 
			throw new ArgumentNullException("rng");
		
		return ShuffleIterator(source, rng);
	}

	private static IEnumerable<T> ShuffleIterator<T>(this IEnumerable<T> source, Random rng)
	{
		T[] elements = source.ToArray();
		for (int i = elements.Length - 1; i >= 0; i--)
		{
			// Picks from the prefix of items not yet yielded, yields that item, then moves
			// elements[i] into the freed slot so the prefix again holds only unyielded items; five
			// items pick from 5, 4, 3, 2, then 1 slots.
			int swapIndex = rng.Next(i + 1);
			yield return elements[swapIndex];
			elements[swapIndex] = elements[i];
		}
	}
}
