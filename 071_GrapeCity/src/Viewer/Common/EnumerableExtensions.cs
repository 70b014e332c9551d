/*
 * Provides LINQ-style helpers: an eager ForEach, a lazy pairwise ZipEx and a depth-first
 * flattening of trees.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (action == null) throw new ArgumentNullException("action");
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static IEnumerable<TResult> ZipEx<TSource1, TSource2, TResult>(this IEnumerable<TSource1> source1, IEnumerable<TSource2> source2, Func<TSource1, TSource2, TResult> selector)
        {
            var enumerator1 = source1.GetEnumerator();
            var enumerator2 = source2.GetEnumerator();

            // Stops at the shorter sequence: with [1, 2, 3] and [a, b] two results are produced;
            // the first enumerator is advanced before the second is checked.
            while (enumerator1.MoveNext() && enumerator2.MoveNext())
                yield return selector(enumerator1.Current, enumerator2.Current);
        }

        /// <summary>
        /// Выполняет рекурсию для плоской последовательности
        /// </summary>
        /// <returns>возвращает рекурсивно коллекцию</returns>
        public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
        {
            foreach (var item in source)
            {
                yield return item;
                // Each item is yielded before its descendants (pre-order); the selector must
                // return a non-null, possibly empty sequence, and the structure must have no
                // cycles or the recursion never ends.
                foreach (var el in selector(item).GetRecursive(selector))
                {
                    yield return el;
                }
            }
        }

    }
}
