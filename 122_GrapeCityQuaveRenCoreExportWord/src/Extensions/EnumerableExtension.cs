/*
 * Sequence helpers that work by driving enumerators directly, so each source is walked once and,
 * for the lazy ones, only as far as the caller reads. ForEach runs an action eagerly, while the
 * two iterator methods defer all work until enumeration.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class EnumerableExtension
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T element in source)
                action(element);
        }

        /// <summary>
        /// Holds one element back so the last one is known before it is yielded. For [a, b, c], a
        /// and b are yielded while c is still pending, and c is yielded only if the predicate is
        /// false for it. A single element goes straight to the predicate test. An empty source
        /// yields nothing and never calls the predicate.
        /// </summary>
        public static IEnumerable<T> SkipLastIf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            using (IEnumerator<T> enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    T t1 = enumerator.Current;
                    T current = t1;
                    if (enumerator.MoveNext())
                    {
                        current = enumerator.Current;
                        while (enumerator.MoveNext())
                        {
                            yield return t1;
                            t1 = current;
                            current = enumerator.Current;
                        }
                        yield return t1;
                    }
                    if (!predicate(current))
                        yield return current;
                }
            }
        }

        /// <summary>
        /// Yields the source unchanged when it has at least one element. Otherwise it yields the
        /// alternative, which is enumerated only in that empty case.
        /// </summary>
        public static IEnumerable<T> Or<T>(this IEnumerable<T> source, IEnumerable<T> alternative)
        {
            bool empty = true;
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                if (e.MoveNext())
                {
                    empty = false;
                    do
                    {
                        yield return e.Current;
                    }
                    while (e.MoveNext());
                }
            }
            if (empty)
            {
                using (IEnumerator<T> e = alternative.GetEnumerator())
                {
                    while (e.MoveNext())
                    {
                        T item = e.Current;
                        yield return item;
                    }
                }
            }
        }
    }
}
