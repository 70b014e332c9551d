/*
 * Small LINQ-style helpers for the query designer: index search and removal on lists, lazy
 * pairwise combining and appending of sequences, and typed lookup in a string-keyed dictionary.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal static class Extensions
    {
        /// <summary>
        /// Removes only the first matching element; the -1 that FindIndex returns when nothing
        /// matches is passed to RemoveAt unchanged.
        /// </summary>
        public static void Remove<T>(this IList<T> list, System.Func<T, bool> predicate)
        {
            int i = FindIndex(list, predicate);
            list.RemoveAt(i);
        }

        public static int FindIndex<T>(this IEnumerable<T> seq, System.Func<T, bool> predicate)
        {
            int i = 0;
            foreach (var item in seq)
            {
                if (predicate(item))
                    return i;
                ++i;
            }

            return -1;
        }

        /// <summary>
        /// Runs lazily and stops at the shorter sequence, so {1,2,3} with {a,b} gives two results;
        /// both enumerators are disposed.
        /// </summary>
        public static IEnumerable<TR> Zip<T1, T2, TR>(this IEnumerable<T1> first, IEnumerable<T2> second,
            System.Func<T1, T2, TR> selector)
        {
            using (var it1 = first.GetEnumerator())
            using (var it2 = second.GetEnumerator())
            {
                while (it1.MoveNext() && it2.MoveNext())
                    yield return selector(it1.Current, it2.Current);
            }
        }

        public static IEnumerable<T> Append<T>(this IEnumerable<T> seq, params T[] items)
        {
            return System.Linq.Enumerable.Concat(seq, items);
        }

        /// <summary>
        /// The default is returned as is only when the key is absent; a value that is present
        /// always goes through ConvertTo.
        /// </summary>
        public static object Get(this IDictionary<string, object> data, string key, object defval, System.Type valueType)
        {
            object value;
            if (!data.TryGetValue(key, out value))
                return defval;
            return value.ConvertTo(valueType);
        }
    }
}
