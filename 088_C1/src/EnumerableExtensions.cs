/*
 * Null-tolerant iteration helpers: a null sequence, dictionary or action makes the call return
 * without doing anything, instead of throwing. Items are passed to the action in enumeration
 * order.
 */
using System;
using System.Collections.Generic;

internal static class EnumerableExtensions
{
	public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
	{
		if (enumerable == null || action == null)
		{
			return;
		}
		foreach (T item in enumerable)
		{
			action(item);
		}
	}

	public static void ForEachPair<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Action<TKey, TValue> action)
	{
		if (dictionary == null || action == null)
		{
			return;
		}
		foreach (KeyValuePair<TKey, TValue> item in dictionary)
		{
			action(item.Key, item.Value);
		}
	}
}
