/*
 * Lazily yields up to count items of a list, starting at startIndex and stopping early at the
 * list's end.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensions
{
    internal static class EnumerableExtension
    {
        public static IEnumerable<T> Range<T>(this IList<T> list, int startIndex, int count)
        {
            // Example: startIndex 8 and count 5 on ten items yields indexes 8 and 9 only.
            for (int i = startIndex; i < list.Count && i < startIndex + count; i++)
            {
                yield return list[i];
            }
        }
    }
}
