// Stand-in for NGUI's BetterList<T>: a growable list with a public size and NGUI's Sort(CompareFunc).
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public delegate int CompareFunc(T left, T right);

	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
	}

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	/// <summary>
	/// Unlike NGUI, which ignores an index outside 0 to size-1, this has no range check: a bad
	/// index throws after size is already lowered.
	/// </summary>
	public void RemoveAt(int index)
	{
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public int IndexOf(T item)
	{
		if (buffer == null) return -1;
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
			if (comparer.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public void Clear()
	{
		if (buffer != null) Array.Clear(buffer, 0, buffer.Length);
		size = 0;
	}

	public void Sort(CompareFunc comparer)
	{
		// Insertion sort: stable, so equal items keep their order.
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
