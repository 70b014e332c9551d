/*
 * Adds three lazy or immediate sequence helpers: running an action on each element, pairing two
 * sequences position by position, and flattening a tree into one depth-first sequence.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Only the action is checked before the loop starts.
            if (action == null)
                throw new ArgumentNullException("action");
            foreach (var element in source)
            {
                action.Invoke(element);
            }
        }

        public static IEnumerable<TResult> ZipEx<TSource1, TSource2, TResult>(
            this IEnumerable<TSource1> source1,
            IEnumerable<TSource2> source2,
            Func<TSource1, TSource2, TResult> selector)
        {
            var enum1 = source1.GetEnumerator();
            var enum2 = source2.GetEnumerator();
            // Stops as soon as either side runs out, so inputs of 3 and 5 elements give 3 results;
            // the second enumerator is not advanced once the first ends.
            while (enum1.MoveNext() && enum2.MoveNext())
            {
                yield return selector.Invoke(enum1.Current, enum2.Current);
            }
        }

        public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
        {
            // Pre-order: for A with children B and C, where B has child D, the output is A, B, D,
            // C.
            foreach (var child in source)
            {
                yield return child;
                // The selector must return a sequence for every node, with an empty one for
                // leaves; recursion depth follows the depth of the tree.
                using (var childs = GetRecursive(selector.Invoke(child), selector).GetEnumerator())
                {
                    while (childs.MoveNext())
                        yield return childs.Current;
                }
            }
        }
    }
}
