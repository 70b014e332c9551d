/*
 * Intersects two lists that are each sorted ascending by an integer key from indexSelector. Only
 * the first item for each shared key is yielded. Intersect picks a merge walk when the lists are
 * of similar length, or binary searches of the longer list when their sizes differ widely. Both
 * rely on the sort order; the key is the only basis of comparison.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.Collections;

    internal static class SetExtensions
    {
        #region Definitions
        /// <summary>
        /// Orders items by their selected int key, returning -1, 0 or 1.
        /// </summary>
        private class IndexComparer<T> : IComparer<T>
        {
            private readonly Func<T, int> _selector;

            public IndexComparer(Func<T, int> selector) { _selector = selector; }

            public int Compare(T x, T y)
            {
                var first = _selector(x);
                var second = _selector(y);
                return first < second ? -1 : (first > second ? 1 : 0);
            }
        }
        #endregion

        public static IEnumerable<T> Intersect<T>(this GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> first, GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            // An empty input on either side gives an empty result without calling indexSelector.
            if (first.Count == 0 || second.Count == 0)
            {
                return Enumerable.Empty<T>();
            }

            // For example, lengths 10 and 500 differ by 490, so each of the 10 items is binary
            // searched in the 500. Lengths 300 and 350 differ by 50, so both are merged linearly.
            if (System.Math.Abs(first.Count - second.Count) > 100)
            {
                return first.IntersectBinary<T>(second, indexSelector);
            }else
            {
                return first.IntersectLinear<T>(second, indexSelector);
            }
        }

        private static IEnumerable<T> IntersectLinear<T>(this GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> first, GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            int iFirst = 0, iSecond = 0;
            // processingIndex counts the items yielded, so the first match is always emitted even
            // if its key equals the initial -1. processingValue holds the last emitted key.
            int processingIndex = 0, processingValue = -1;
            while (iFirst < first.Count && iSecond < second.Count)
            {
                var firstValue = first[iFirst];
                var secondValue = second[iSecond];
                var firstIndex = indexSelector(firstValue);
                var secondIndex = indexSelector(secondValue);
                if (firstIndex == secondIndex)
                {
                    // Keys first [1,2,2,5] and second [2,2,5] yield the items with keys 2 and 5.
                    // The second 2/2 pair is skipped because its key matches the last emitted key.
                    if (processingIndex == 0 || firstIndex != processingValue)
                    {
                        processingValue = firstIndex;
                        processingIndex++;
                        yield return firstValue;
                    }
                    iFirst++;
                    iSecond++;
                }
                else if (firstIndex < secondIndex)
                {
                    iFirst++;
                }else
                {
                    iSecond++;
                }
            }
        }

        private static IEnumerable<T> IntersectBinary<T>(this GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> first, GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            // Swaps so that the shorter list is iterated, which means the yielded items may come
            // from either input list.
            if (first.Count > second.Count)
            {
                var tmp = first;
                first = second;
                second = tmp;
            }
            var comparer = new IndexComparer<T>(indexSelector);
            var processingIndex = 0;
            for (int i = 0; i < first.Count; i++)
            {
                var item = first[i];
                // The search starts at the last match position, because later keys in the sorted
                // shorter list cannot appear earlier in the longer one.
                var index = second.BinarySearch(processingIndex, second.Count - processingIndex, item, comparer);
                if (index >= 0)
                {
                    processingIndex = index;
                    // Skips an item whose key equals the previous item's key in the iterated list,
                    // so repeated keys are reported once.
                    if (i == 0 || indexSelector(first[i-1]) != indexSelector(item))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Searches array[index .. index+length-1], which must be sorted by comparer. It returns
        /// the position of a match, or the bitwise complement of the insertion point. For example,
        /// keys [1,3,5] searched for 4 move lo to 2 and return ~2 = -3.
        /// </summary>
        public static int BinarySearch<T>(this GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<T> array, int index, int length, T value, IComparer<T> comparer)
        {
            int lo = index;
            int hi = index + length - 1;
            while (lo <= hi)
            {
                // Computing the midpoint as lo plus half the span keeps lo + hi from being summed,
                // so the addition cannot overflow.
                int i = lo + ((hi - lo) >> 1);
                int order = comparer.Compare(array[i], value);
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
            return ~lo;        
        }
    }
}
