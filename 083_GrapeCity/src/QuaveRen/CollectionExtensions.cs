/*
 * AddRange appends each item of a sequence to a collection and quietly accepts a null sequence;
 * ForEach runs an action over every element in order.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen
{
	internal static class CollectionExtensions
	{
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			if (items == null)
				return;

			foreach (var item in items)
				collection.Add(item);
		}

		public static void ForEach<T>(this IEnumerable<T> enumerable, System.Action<T> action)
		{
			foreach (var item in enumerable)
				action(item);
		}
	}
}
