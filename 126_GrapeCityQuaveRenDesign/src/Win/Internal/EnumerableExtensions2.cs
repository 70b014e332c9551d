/*
 * Searches a tree level by level and returns the first item matching the predicate, or default
 * when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static partial class EnumerableExtensions2
	{
		public static T BreadthFindFirst<T>(IEnumerable<T> items, Func<T,IEnumerable<T>> getChildren, Predicate<T> predicate)
		{
			if (!items.Any())
				return default(T);

			var children = new List<T>();

			foreach (var item in items)
			{
				if (predicate(item))
				{
					return item;
				}
				children.AddRange(getChildren(item));
			}

			// Searches the next level down; an empty level ends recursion.
			return BreadthFindFirst(children, getChildren, predicate);
		}
	}
}
