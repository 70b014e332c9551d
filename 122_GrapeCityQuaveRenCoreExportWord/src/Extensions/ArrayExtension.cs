/*
 * Returns a new array one element longer, with the item at the given index and the elements from
 * that index onward shifted right by one.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class ArrayExtension
    {
        public static T[] Insert<T>(this T[] array, int index, T item)
        {
            // An index equal to Length is accepted and appends the item at the end.
            if (index > array.Length)
                throw new ArgumentOutOfRangeException(nameof(index));

            var result = new T[array.Length + 1];
            if (index != 0)
                Array.Copy(array, 0, result, 0, index);
            if (index != array.Length)
                Array.Copy(array, index, result, index + 1, array.Length - index);
            result[index] = item;
            return result;
        }
    }
}
