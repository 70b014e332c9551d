/*
 * Returns a one-element span over array[index] when the index is in range; an out-of-range index
 * gives an empty span and false, and a null array throws.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal static class ArraySpanExtensions
	{
		public static bool TryGetSpan<T>(this T[] array, int index, out Span<T> span)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (index < 0 || index >= array.Length)
			{
				span = Span<T>.Empty;
				return false;
			}
			span = array.AsSpan<T>().Slice(index, 1);
			return true;
		}
	}
}
