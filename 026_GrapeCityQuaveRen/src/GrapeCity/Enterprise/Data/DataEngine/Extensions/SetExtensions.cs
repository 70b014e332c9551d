/*
 * Intersects two lists that are already sorted ascending by an integer index. It yields the items
 * of one list whose index also appears in the other, and a repeated index is yielded once.
 * Intersect uses a merge walk when the list sizes are close and binary searches when they differ
 * by more than 100. BinarySearch works on a sub-range of the read-only list through IndexComparer,
 * which compares items only by their selected index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	internal static class SetExtensions
	{
		private class IndexComparer<T> : IComparer<T>
		{
			private readonly Func<T, int> _selector;

			public IndexComparer(Func<T, int> selector)
			{
				_selector = selector;
			}

			public int Compare(T x, T y)
			{
				var a = _selector(x);
				var b = _selector(y);

				if (a < b) return -1;
				if (a > b) return 1;
				return 0;
			}
		}
		
		// NOTE: Method expects that the specified sequences are sorted in ascending order by given index.
		public static IEnumerable<T> Intersect<T>(
			this Collections.IReadOnlyList<T> first,
			Collections.IReadOnlyList<T> second,
			Func<T, int> indexSelector)
		{
			// If either list is empty, the result is empty.
			if (first.Count == 0 || second.Count == 0) return Enumerable.Empty<T>();
			// Example: with 10 and 500 items the difference is 490, which is over 100. The 10
			// items are each searched in the 500 instead of walking all 510.
			if (Math.Abs(first.Count - second.Count) > 100) return IntersectBinary(first, second, indexSelector);
			return IntersectLinear(first, second, indexSelector);
		}

		private static IEnumerable<T> IntersectLinear<T>(
			this Collections.IReadOnlyList<T> first,
			Collections.IReadOnlyList<T> second,
			Func<T, int> indexSelector)
		{
			int i = 0, j = 0, count = 0, index = 0;
			while (i < first.Count && j < second.Count)
			{
				var a = first[i];
				var b = second[j];
				var ai = indexSelector(a);
				var bi = indexSelector(b);
				if (ai == bi)
				{
					// Duplicate indexes are skipped. For first indexes [2,2,5] and second indexes
					// [2,2], the first pair yields, and the second pair has the same index 2 and
					// yields nothing.
					if (count == 0 || ai != index)
					{
						++count;
						index = ai;
						yield return a;
					}

					++i;
					++j;
				}
				else if (ai < bi)
				{
					++i;
				}
				else
				{
					++j;
				}
			}
		}
		
		private static IEnumerable<T> IntersectBinary<T>(
			this Collections.IReadOnlyList<T> first,
			Collections.IReadOnlyList<T> second,
			Func<T, int> indexSelector)
		{
			// Swaps so the smaller list drives the loop and the larger one is searched. Items are
			// then yielded from the smaller list.
			if (first.Count > second.Count)
			{
				var temp = first;
				first = second;
				second = temp;
			}

			var comparer = new IndexComparer<T>(indexSelector);
			int offset = 0, index = 0;
			for (; index < first.Count; ++index)
			{
				var a = first[index];
				// Searching starts from offset, the last hit, so each later search covers a range
				// that shrinks as matches are found.
				int i = second.BinarySearch(offset, second.Count - offset, a, comparer);
				if (i >= 0)
				{
					// Shift offset to the last found position.
					offset = i;
					// Yield the item of the first sequence if its index does not equals to index of the previous yielded item.
					if (index == 0 || indexSelector(first[index - 1]) != indexSelector(a))
						yield return a;
				}
			}
		}

		public static int BinarySearch<T>(
			this Collections.IReadOnlyList<T> array,
			int index,
			int length,
			T value,
			IComparer<T> comparer)
		{
			var lo = index;
			// hi is an inclusive end.
			var hi = index + length - 1;
			while (lo <= hi)
			{
				// This midpoint avoids the overflow that lo + hi could cause.
				var i = lo + ((hi - lo) >> 1);
				var order = comparer.Compare(array[i], value);

				if (order == 0) return i;
				if (order < 0)
				{
					lo = i + 1;
				}
				else
				{
					hi = i - 1;
				}
			}

			// When the value is not found, the result is the negative complement of the insertion
			// point.
			return ~lo;
		}
	}
}
