/*
 * Array utilities for the spreadsheet layer: a pinned-index lookup, top-left corner searches over
 * range lists, a point-in-references test, in-place removal, filtering of null or empty strings, a
 * max scan and an introspective sort, plus pass-throughs to the formula engine's ArrayHelper. The
 * sort path runs from SortIntrospective into IntroSort. IntroSort splits slices with
 * PickPivotAndPartition, hands small slices to a fixed compare-and-swap sequence or InsertionSort,
 * and hands slices that exhaust the depth budget to HeapSort and DownHeap. None of the methods
 * keep state. Each works only on the arrays passed in, and the sort methods reorder them in place.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Security;


namespace GrapeCity.Spreadsheet
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ArrayHelper
	{
		/// <summary>
		/// Returns whether index appears in arrPinned; a null or empty array means nothing is
		/// pinned. More than one entry goes through Array.BinarySearch, so arrPinned must be sorted
		/// ascending or matches can be missed.
		/// </summary>
		public static bool IsPinned(int index, int[] arrPinned)
		{
			if (arrPinned == null || arrPinned.Length == 0)
				return false;

			// A single entry is compared directly, without a binary search.
			if (arrPinned.Length == 1)
			{
				return arrPinned[0] == index;
			}

			return Array.BinarySearch(arrPinned, index) >= 0;
		}

		/// <summary>
		/// Takes the smallest row and the smallest column over every range's top-left cell, each on
		/// its own, so they can come from different ranges: top-lefts (5,2) and (3,7) give top 3
		/// and left 2. ranges must hold at least one element, since the first is read before the
		/// loop.
		/// </summary>
		internal static void FindTopLeft(RangeReference[] ranges, out int top, out int left)
		{
			var cell = ranges[0]._topLeft;
			top = cell._row;
			left = cell._column;

			for (int i = 1; i < ranges.Length; i++)
			{
				cell = ranges[i]._topLeft;

				if (cell._row < top)
				{
					top = cell._row;
				}

				if (cell._column < left)
				{
					left = cell._column;
				}
			}
		}

		/// <summary>
		/// True if any reference contains the cell. It stops at the first hit and returns false for
		/// an empty array.
		/// </summary>
		internal static bool Contains(this Reference[] references, int row, int column)
		{
			for (int i = 0; i < references.Length; i++)
			{
				if (references[i].Contains(row, column))
				{
					return true;
				}
			}

			return false;
		}

		public static void FindTopLeft(Reference[] ranges, out int top, out int left)
		{
			FindTopLeft(ranges, ranges.Length, out top, out left);
		}


		/// <summary>
		/// Runs the same min-row and min-column search over Reference values, but only over the
		/// first length entries, so callers can pass an array with unused trailing slots. length
		/// must be at least 1 because index 0 is always read.
		/// </summary>
		internal static void FindTopLeft(Reference[] ranges, int length, out int top, out int left)
		{
			var range = ranges[0];
			top = ranges[0].Row;
			left = range.Column;

			for (int i = 1; i < length; i++)
			{
				range = ranges[i];

				if (range.Row < top)
				{
					top = range.Row;
				}

				if (range.Column < left)
				{
					left = range.Column;
				}
			}
		}

		/// <summary>
		/// Removes the element at index from the first arrayLength slots by shifting later elements
		/// one place left. It then clears the freed last slot so it holds no stale reference and
		/// decrements arrayLength. With arrayLength 5 and index 1, elements 2..4 move to 1..3, slot
		/// 4 becomes default and arrayLength becomes 4.
		/// </summary>
		internal static void RemoveAt<T>(T[] array, int index, ref int arrayLength)
		{
			var next = index + 1;
			if (next < arrayLength)
			{
				Array.Copy(array, next, array, index, arrayLength - next);
			}

			array[--arrayLength] = default(T);
		}

		#region RemoveNullOrEmptyItems

		/// <summary>
		/// Returns texts itself when it holds no null or empty string, so callers cannot assume a
		/// new array.
		/// </summary>
		internal static string[] RemoveNullOrEmptyItems(string[] texts)
		{
			int i = 0;
			int count = texts.Length;
			while (i < count)
			{
				var text = texts[i];
				if (string.IsNullOrEmpty(text))
				{
					break;
				}

				i++;
			}

			if (i == count)
			{
				return texts;
			}

			// At least one item is dropped at this point, so count - 1 is enough capacity. The
			// clean prefix before i is copied in one call, and the scan resumes after the first
			// empty entry.
			var arr = new DynamicArray<string>(count - 1);
			arr.Add(texts, 0, i);

			while (++i < count)
			{
				var text = texts[i];
				if (!string.IsNullOrEmpty(text))
				{
					arr.Add(text);
				}
			}

			return arr.ToArray();
		}

		#endregion

		#region Max

		/// <summary>
		/// Returns the largest of length values starting at start, or Int32.MinValue when length is
		/// 0. The array is pinned and read through a pointer with no bounds checks, so start +
		/// length must not exceed the array length.
		/// </summary>
		[SecuritySafeCritical]
		internal static unsafe int Max(int[] array, int start, int length)
		{
			int max = Int32.MinValue;
			fixed (int* ptr = array)
			{
				int* p = ptr + start;
				// Each pass reads four values and the switch reads the remainder; with length 7,
				// one pass covers four values and case 3 covers the last three.
				int cnt = length >> 2;
				while (cnt-- != 0)
				{
					if (*p > max) max = *p;
					if (p[1] > max) max = p[1];
					if (p[2] > max) max = p[2];
					if (p[3] > max) max = p[3];
					p += 4;
				}

				switch (length & 3)
				{
					case 1:
						if (*p > max) max = *p;
						break;
					case 2:
						if (*p > max) max = *p;
						if (p[1] > max) max = p[1];
						break;

					case 3:
						if (*p > max) max = *p;
						if (p[1] > max) max = p[1];
						if (p[2] > max) max = p[2];
						break;
				}
			}

			return max;
		}


		#endregion

        #region SortIntrospective

        /// <summary>
        /// Sorts keys[index .. index + length - 1] in place with comparer, or with the default
        /// comparer when it is null; fewer than two elements return untouched. The heap sort depth
        /// budget is twice the bit count of the whole array's length, e.g. 2 * 10 = 20 for an array
        /// of 1000.
        /// </summary>
        internal static void SortIntrospective<T>(T[] keys, int index, int length, IComparer<T> comparer = null)
		{
			if (length < 2)
				return;

			if (comparer == null)
			{
				comparer = Comparer<T>.Default;
			}

			IntroSort(keys, index, length + index - 1, 2 * IntLog2(keys.Length), comparer);
		}

		//
		// IntroSort is a hybrid sorting algorithm that provides both fast average performance and
		// (asymptotically) optimal worst-case performance. It begins with quick sort and switches
		// to heap sort when the depth of partitioning passes an optimal threshold to guard against
		// quick sorts traditional O(N-squared) runtime. To retain the advantage of quick sort
		// in the common case, a separate insertion sort threshold is used where below where
		// insertion sort is to be preferred over any recursive sort
		//
		static void IntroSort<TKey>(
			TKey[] keys,
			int left, int right, int depthLimit,
			IComparer<TKey> comparer)
		{
			// Each pass partitions the slice and recurses into the part right of the pivot. The
			// loop then continues with the left part by moving right to pivot - 1.
			while (right > left)
			{
				int length = right - left + 1;
				if (length <= 16)
				{
					// Call insertion sort for very small lengths where a full sort is overkill.

					if (length == 1)
					{
						return;
					}
					if (length == 2)
					{
						if (left != right && comparer.Compare(keys[left], keys[right]) > 0)
						{
							var t = keys[left];
							keys[left] = keys[right];
							keys[right] = t;
						}
						return;
					}
					// Three elements are sorted by three compare-and-swaps: left with middle, left
					// with right, then middle with right.
					if (length == 3)
					{
						var a = right - 1;
						if (left != a && comparer.Compare(keys[left], keys[a]) > 0)
						{
							var t = keys[left];
							keys[left] = keys[a];
							keys[a] = t;
						}
						if (left != right && comparer.Compare(keys[left], keys[right]) > 0)
						{
							var t = keys[left];
							keys[left] = keys[right];
							keys[right] = t;
						}
						if (a != right && comparer.Compare(keys[a], keys[right]) > 0)
						{
							var t = keys[a];
							keys[a] = keys[right];
							keys[right] = t;
						}
						return;
					}

					InsertionSort(keys, left, right, comparer);

					return;
				}

				if (depthLimit == 0)
				{
					HeapSort(keys, left, right, comparer);

					return;
				}

				depthLimit--;

				int pivot = PickPivotAndPartition(keys, left, right, comparer);

				IntroSort(keys, pivot + 1, right, depthLimit, comparer);

				right = pivot - 1;
			}
		}

		/// <summary>
		/// Sorts keys[left..right] inclusive. Each next element is held in t while larger ones
		/// before it shift one slot right, then t drops into the gap.
		/// </summary>
		static void InsertionSort<TKey>(TKey[] keys, int left, int right, IComparer<TKey> comparer)
		{
			for (int i = left; i < right; i++)
			{
				int j = i;
				TKey t = keys[i + 1];

				while (j >= left && comparer.Compare(t, keys[j]) < 0)
				{
					keys[j + 1] = keys[j];
					j--;
				}

				keys[j + 1] = t;
			}
		}

		/// <summary>
		/// Heap sorts keys[left..right] as a max-heap whose 1-based positions 1..n map to keys[left
		/// + position - 1]. The first loop heapifies from the last parent down. The second loop
		/// repeatedly swaps the maximum to the end of the shrinking heap, which leaves the slice in
		/// ascending order.
		/// </summary>
		static void HeapSort<TKey>(TKey[] keys, int left, int right, IComparer<TKey> comparer)
		{
			int n = right - left + 1;

			for (int i = n >> 1; i >= 1; i--)
			{
				DownHeap(keys, i, n, left, comparer);
			}

			for (int i = n; i > 1; i--)
			{
				var j = left + i - 1;
				var t = keys[left];
				keys[left] = keys[j];
				keys[j] = t;

				DownHeap(keys, 1, i - 1, left, comparer);
			}
		}

		/// <summary>
		/// Sifts the element at heap position i down a max-heap of n elements starting at keys[lo].
		/// The children of i are 2i and 2i+1; the larger child moves up while it exceeds the held
		/// value, and the value then lands in the final hole.
		/// </summary>
		private static void DownHeap<T>(T[] keys, int i, int n, int lo, IComparer<T> comparer)
		{
			var d = keys[lo + i - 1];
			var child = 0;

			while (i <= n / 2)
			{
				child = i << 1;

				if (child < n && comparer.Compare(keys[lo + child - 1], keys[lo + child]) < 0)
				{
					child++;
				}

				if (comparer.Compare(d, keys[lo + child - 1]) >= 0)
					break;

				keys[lo + i - 1] = keys[lo + child - 1];

				i = child;
			}

			keys[lo + i - 1] = d;
		}

		/// <summary>
		/// Partitions keys[left..right] around a median-of-three pivot and returns the pivot's
		/// final index. IntroSort only calls it for slices longer than 16, so left, middle, right -
		/// 1 and right are distinct.
		/// </summary>
		static int PickPivotAndPartition<TKey>(TKey[] keys, int left, int right, IComparer<TKey> comparer)
		{
			int middle = left + ((right - left) >> 1);

			// Sort lo, mid and hi appropriately, then pick mid as the pivot.
			if (left != middle && comparer.Compare(keys[left], keys[middle]) > 0)
			{
				var t = keys[left];
				keys[left] = keys[middle];
				keys[middle] = t;
			}

			if (left != right && comparer.Compare(keys[left], keys[right]) > 0)
			{
				var t = keys[left];
				keys[left] = keys[right];
				keys[right] = t;
			}

			if (middle != right && comparer.Compare(keys[middle], keys[right]) > 0)
			{
				var t = keys[middle];
				keys[middle] = keys[right];
				keys[right] = t;
			}

			// The pivot is parked at right - 1. After the three swaps keys[left] is no greater and
			// keys[right] no smaller than the pivot, so the ++i and --j scans stop without bounds
			// checks.
			var mid = right - 1;
			var pivot = keys[middle];

			//exchange right - 1
			keys[middle] = keys[mid];
			keys[mid] = pivot;

			int i = left, j = mid;
			while (i < j)
			{
				while (comparer.Compare(keys[++i], pivot) < 0) ;
				while (comparer.Compare(pivot, keys[--j]) < 0) ;

				if (i >= j)
					break;

				var t = keys[i];
				keys[i] = keys[j];
				keys[j] = t;
			}

			// The pivot moves from right - 1 into position i, its sorted place, and i is returned
			// for IntroSort to split around.
			var temp = keys[i];
			keys[i] = keys[mid];
			keys[mid] = temp;

			return i;
		}

		/// <summary>
		/// Counts the bits needed for n: 1 gives 1, 16 gives 5 and 1000 gives 10, while 0 or a
		/// negative n gives 0.
		/// </summary>
		private static int IntLog2(int n)
		{
			int result = 0;

			while (n >= 1)
			{
				result++;

				n >>= 1;
			}

			return result;
		}

		#endregion

		#region Members the formula engine's ArrayHelper (GrapeCity.CalcEngine) holds

		// The spreadsheet code calls these on this class; the formula engine's ArrayHelper does the work.
		public static T[] Clone<T>(T[] source) => GrapeCity.CalcEngine.ArrayHelper.Clone(source);
		public static T[] Clone<T>(T[] source, int length) => GrapeCity.CalcEngine.ArrayHelper.Clone(source, length);
		public static T[] Clone<T>(T[] source, int index, int length) => GrapeCity.CalcEngine.ArrayHelper.Clone(source, index, length);
		public static T2[] Clone<T1, T2>(T1[] source) where T2 : T1 => GrapeCity.CalcEngine.ArrayHelper.Clone<T1, T2>(source);
		internal static int GrowSize(int minSize, int maxSize, int currentArraySize) => GrapeCity.CalcEngine.ArrayHelper.GrowSize(minSize, maxSize, currentArraySize);
		public static void Fill<T>(T[] array, T value, int startIndex, int count) => GrapeCity.CalcEngine.ArrayHelper.Fill(array, value, startIndex, count);
		internal static int[] Generate(int length) => GrapeCity.CalcEngine.ArrayHelper.Generate(length);
		internal static int[] Generate(int start, int end) => GrapeCity.CalcEngine.ArrayHelper.Generate(start, end);
		internal static void Generate(int[] indexes, int length, int startIndex = 0) => GrapeCity.CalcEngine.ArrayHelper.Generate(indexes, length, startIndex);
		internal static DynamicArray<int> Intersect(DynamicArray<int> array1, DynamicArray<int> array2) => GrapeCity.CalcEngine.ArrayHelper.Intersect(array1, array2);
		internal static int[] Intersect(int[] array1, int length1, int[] array2, int length2, out int intersectedLength) => GrapeCity.CalcEngine.ArrayHelper.Intersect(array1, length1, array2, length2, out intersectedLength);
		internal static bool IsIntersected(DynamicArray<int> array1, DynamicArray<int> array2) => GrapeCity.CalcEngine.ArrayHelper.IsIntersected(array1, array2);
		internal static bool IsIntersected(int[] source, int sourceLength, int[] target, int targetLength) => GrapeCity.CalcEngine.ArrayHelper.IsIntersected(source, sourceLength, target, targetLength);
		internal static DynamicArray<int> MergeUniqueValues(DynamicArray<int> arr1, DynamicArray<int> arr2) => GrapeCity.CalcEngine.ArrayHelper.MergeUniqueValues(arr1, arr2);
		internal static int[] MergeUniqueValues(int[] arr1, int length1, int[] arr2, int length2) => GrapeCity.CalcEngine.ArrayHelper.MergeUniqueValues(arr1, length1, arr2, length2);
		internal static int BinarySearch<T, T2>(T[] array, T2 value, int index, int length) => GrapeCity.CalcEngine.ArrayHelper.BinarySearch(array, value, index, length);
		public static int[] GetSortedIndexes<TValue>(TValue[] values, int length, bool ascending, bool isNaNAtEnd = false)
			where TValue : struct, IComparable<TValue> => GrapeCity.CalcEngine.ArrayHelper.GetSortedIndexes(values, length, ascending, isNaNAtEnd);
		internal static T[] Union<T>(T[] array1, T[] array2) => GrapeCity.CalcEngine.ArrayHelper.Union(array1, array2);
		public static void Sort(int[] array, double[] keys) => GrapeCity.CalcEngine.ArrayHelper.Sort(array, keys);
		public static void Sort(int[] array, int[] keys) => GrapeCity.CalcEngine.ArrayHelper.Sort(array, keys);
		internal static void Sort(int[] array, double[] keys, int length) => GrapeCity.CalcEngine.ArrayHelper.Sort(array, keys, length);

		#endregion
	}
}
