/*
 * Extension helpers for statistics over floats, searching sequences, padding streams and
 * bulk-copying entries between collections. Each helper is a single pass over its input with no
 * shared state, and the merge helpers add entry by entry and stop at the first key clash.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
	internal static class CollectionExtensions
	{
		/// <summary>The middle value (the mean of the two middle values for an even count); NaN when there are none.</summary>
		internal static float GetMedian(this IEnumerable<float> values)
		{
			// Sorts a copy: {4, 1, 3, 2} gives n = 4 and (2 + 3) / 2 = 2.5, while {3, 1, 2} gives
			// sorted[1] = 2.
			var sorted = values.OrderBy(v => v).ToList();
			int n = sorted.Count;
			if (n == 0)
				return float.NaN;
			return n % 2 == 1 ? sorted[n / 2] : (sorted[n / 2 - 1] + sorted[n / 2]) / 2;
		}

		public static int FindIndex<TSource>(this IEnumerable<TSource> items, Func<TSource, bool> predicate)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			if (predicate == null)
				throw new ArgumentNullException("predicate");
			// Counts positions while enumerating and stops at the first match; -1 means no element
			// matched.
			int ii = 0;
			foreach (var ch in items)
			{
				if (predicate(ch))
					return ii;
				++ii;
			}

			return -1;
		}

		public static void WriteRepeatedByte(this Stream stream, byte b, int count)
		{
			// A count of zero or less writes nothing.
			for (int ii = 0; ii < count; ++ii)
			{
				stream.WriteByte(b);
			}
		}

		public static void AddAllToHashSet<T>(this HashSet<T> hashSet, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				// HashSet.Add ignores items already present.
				hashSet.Add(item);
			}
		}

		public static void AddAllToObservable<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}

		public static void MergeSortedList<TKey, TValue>(this SortedList<TKey, TValue> sortedList, SortedList<TKey, TValue> newItems)
		{
			foreach (var item in newItems)
			{
				// Add throws on a key already present; entries added before the clash stay in
				// place.
				sortedList.Add(item.Key, item.Value);
			}
		}

		public static void MergeDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> items)
		{
			foreach (var item in items)
			{
				dict.Add(item.Key, item.Value);
			}
		}

		public static Dictionary<TKey, TValue> CopyDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict)
		{
			// The copy uses the default key comparer, not the source's, and shares reference-type
			// values.
			var dict1 = new Dictionary<TKey, TValue>();
			dict1.MergeDictionary(dict);
			return dict1;
		}

		public static bool TryGetKeyOfValue<TKey, TValue>(this SortedList<TKey, TValue> sortedList, TValue value, out TKey key)
		{
			// IndexOfValue searches linearly with default equality, so the first of several equal
			// values wins.
			var index = sortedList.IndexOfValue(value);
			if (index < 0)
			{
				key = default;
				return false;
			}
			key = sortedList.Keys[index];
			return true;
		}
	}
}
