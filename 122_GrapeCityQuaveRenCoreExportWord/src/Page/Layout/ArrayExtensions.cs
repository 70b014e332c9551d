/*
 * Returns a new array one element longer with item at index, copying the prefix and shifting the
 * tail right by one; index equal to Length appends.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class ArrayExtensions
	{
		public static T[] Insert<T>(this T[] array, int index, T item)
		{
			if (index > array.Length)
				throw new ArgumentOutOfRangeException(nameof(index));
			var result = new T[array.Length + 1];
			if (index != 0)
			{
				Array.Copy(array, 0, result, 0, index);
			}

			if (index != array.Length)
			{
				Array.Copy(array, index, result, index + 1, array.Length - index);
			}

			result[index] = item;
			return result;
		}
	}
}
