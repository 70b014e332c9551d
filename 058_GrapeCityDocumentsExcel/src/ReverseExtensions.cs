/*
 * Reverses a read-only list. A List<T> or an array is reversed in place and returned as the same
 * object, so the caller's data changes. Any other list is copied into a new reversed array, and
 * null passes through.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class ReverseExtensions
    {
        public static IReadOnlyList<T>? Reversed<T>(this IReadOnlyList<T> list)
        {
            if (list == null)
                return list;
            if (list is List<T> itemList)
            {
                itemList.Reverse();
                return list;
            }

            if (list is Array array)
            {
                Array.Reverse(array);
                return list;
            }

            int count = list.Count;
            int index1 = count - 1;
            var objArray = new T[count];
            for (int index2 = 0; index2 < count; ++index2)
                objArray[index1 - index2] = list[index2];
            return objArray;
        }
    }
}
