/*
 * Holds generic sequence helpers: a level-by-level search through a tree, a non-extension ForEach,
 * and an IndexOf based on the default equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen
{
	internal static class FunctionalExtensions
	{
		/// <summary>
		/// Checks one whole level before recursing into the combined children of its non-matching
		/// items; returns default(T) when nothing matches.
		/// </summary>
		public static T BreadthFindFirst<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren, Predicate<T> predicate)
		{
			if (!items.Any())
				return default(T);
			var childs = new List<T>();
			foreach (var item in items)
			{
				if (predicate(item))
				{
					return item;
				}
				else
				{
					childs.AddRange(getChildren(item));
				}
			}

			return BreadthFindFirst<T>(childs, getChildren, predicate);
		}

		// Called by name: as an extension it repeats CoreExtensions.ForEach in the same namespace.
		internal static void ForEach<T>(IEnumerable<T> source, Action<T> action)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (action == null)
				throw new ArgumentNullException("action");
			foreach (T local in source)
				action(local);
		}

		/// <summary>
		/// Returns the zero-based position of the first equal element, or -1 when there is none.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> coll, T elt)
		{
			var i = 0;
			foreach (T e in coll)
			{
				if (EqualityComparer<T>.Default.Equals(e, elt))
					return i;
				i++;
			}
			return -1;
		}
	}
}
