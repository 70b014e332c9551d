/*
 * Intersects two lists that are sorted ascending by an integer key, returning each shared key
 * once. Intersect chooses between a merge walk over both lists and a binary search of the larger
 * list for each item of the smaller one, using the BinarySearch and IndexComparer defined here.
 * Both results are lazy iterators that run only when enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    using System;
    using GrapeCity.Enterprise.Data.DataEngine.Collections;

    internal static class SetExtensions
    {
        /// <summary>
        /// Both lists must already be sorted ascending by indexSelector, since neither path sorts
        /// them. For example, counts of 5 and 500 differ by 495 and take the binary path, while
        /// counts of 50 and 120 take the linear one.
        /// </summary>
        public static IEnumerable<T> Intersect<T>(this IReadOnlyList<T> first, IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            if (first.Count == 0 || second.Count == 0)
            {
                return Enumerable.Empty<T>();
            }
            // Takes advantage for when the sizes of the sets are way different
            //   by comparing the values from the smaller set using binary search.
            // O(|m|*log(|n|)) vs O(|m|+|n|)
            // To avoid faulty algorithm, we use different execution strategy when
            // the size difference is not more than 100.
            return Math.Abs(first.Count - second.Count) > 100
                ? first.IntersectBinary(second, indexSelector)
                : first.IntersectLinear(second, indexSelector);
        }

        /// <summary>
        /// Items are yielded from first. Trace with keys [1,2,2,5] and [2,2,3,5]: 1&lt;2 advances
        /// i; 2=2 yields; the second 2=2 is skipped because prevIndex is already 2; 5&gt;3 advances
        /// j; 5=5 yields. The result has keys 2 and 5.
        /// </summary>
        private static IEnumerable<T> IntersectLinear<T>(this IReadOnlyList<T> first, IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            var i = 0; var j = 0;
            var prevIndex = 0;
            var hadPrev = false;
            int f;
            int s;
            while (i < first.Count && j < second.Count)
            {
                var firstItem = first[i];
                var secondItem = second[j];
                f = indexSelector(firstItem);
                s = indexSelector(secondItem);
                if (f == s)
                {
                    if (!hadPrev || f != prevIndex)
                    {
                        hadPrev = true;
                        prevIndex = f;
                        yield return firstItem;
                    }
                    i++;
                    j++;
                }
                else if (f < s)
                    i++;
                else
                    j++;
            }
        }

        /// <summary>
        /// Items are yielded from whichever list is smaller, so when first is the larger list the
        /// yielded items belong to second.
        /// </summary>
        private static IEnumerable<T> IntersectBinary<T>(this IReadOnlyList<T> first, IReadOnlyList<T> second, Func<T, int> indexSelector)
        {
            // If 'second' is smaller than 'first', we will execute the algorithm as if inner loop
            // will execute over 'first'.
            if (first.Count > second.Count)
            {
                var t = first;
                first = second;
                second = t;
            }
            var comparer = new IndexComparer<T>(indexSelector);

            var l = 0;
            for (var i = 0; i < first.Count; i++)
            {
                var value = first[i];
                // Because the outer list is ascending, no later match can lie before the last
                // match, so the search starts at l.
                var index = second.BinarySearch(l, second.Count - l, value, comparer);
                if (index < 0) continue;
                l = index;
                // Skips an item whose key equals the previous outer item's key. This yields each
                // key once even though BinarySearch may land on any of several duplicates.
                if (i == 0 || indexSelector(first[i - 1]) != indexSelector(value))
                    yield return value;
            }
        }

        /// <summary>
        /// Searches the range from index to index+length-1 and returns a matching position. When
        /// there is no match, it returns the bitwise complement of the insertion point, which is
        /// negative. For keys [1,3,5] and 4: mid 1 gives 3&lt;4, so lo=2; mid 2 gives 5&gt;4, so
        /// hi=1; the loop ends and ~2 is -3.
        /// </summary>
        public static int BinarySearch<T>(this IReadOnlyList<T> array, int index, int length, T value, IComparer<T> comparer)
        {
            int lo = index;
            int hi = index + length - 1;
            while (lo <= hi)
            {
                // Computing the midpoint from the difference avoids overflowing lo+hi on large
                // ranges.
                int i = lo + ((hi - lo) >> 1);
                int order = comparer.Compare(array[i], value);

                if (order == 0)
                {
                    return i;
                }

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

        private class IndexComparer<T> : IComparer<T>
        {
            private readonly Func<T, int> _selector;

            public IndexComparer(Func<T, int> selector) => _selector = selector;

            public int Compare(T x, T y)
            {
                var xs = _selector(x);
                var ys = _selector(y);
                // Compares the keys explicitly rather than subtracting them, because xs-ys could
                // overflow for keys of opposite sign.
                return xs < ys ? -1 : xs > ys ? 1 : 0;
            }
        }
    }
}
