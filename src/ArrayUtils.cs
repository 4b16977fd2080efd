using System;
using System.Collections.Generic;

public static class ArrayUtils
{
	/// <summary>
	/// A shuffled copy (Fisher-Yates); the given array is left as it was.
	/// </summary>
	public static T[] Shuffle<T>(T[] array)
	{
		T[] shuffled = (T[])array.Clone();
		for (int i = shuffled.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T value = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = value;
		}
		return shuffled;
	}

	/// <summary>
	/// The elements in order, keeping only the first one for each key.
	/// </summary>
	public static T[] DistinctBy<T, TKey>(T[] array, Func<T, TKey> keySelector)
	{
		HashSet<TKey> seenKeys = new HashSet<TKey>();
		List<T> distinct = new List<T>();
		foreach (T item in array)
		{
			if (seenKeys.Add(keySelector(item)))
			{
				distinct.Add(item);
			}
		}
		return distinct.ToArray();
	}
}
