using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Iterates collection and call action for each item
		/// </summary>
		/// <exception cref="ArgumentNullException">action is null</exception>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			foreach (T item in source)
				action(item);
		}

		/// <summary>
		/// Apply a function to all pairs of elements of two sequences.
		/// </summary>
		public static IEnumerable<TResult> ZipEx<TSource1, TSource2, TResult>(this IEnumerable<TSource1> source1, IEnumerable<TSource2> source2, Func<TSource1, TSource2, TResult> selector)
		{
			var e0 = source1.GetEnumerator();
			var e1 = source2.GetEnumerator();
			// Stops at the shorter sequence, so [1,2,3] with [a,b] yields two results; source2
			// advances only after source1 has moved.
			while (e0.MoveNext())
				if (e1.MoveNext())
					yield return selector(e0.Current, e1.Current);
				else
					yield break;
		}

		/// <summary>
		/// Depth-first, each item before its descendants: roots [A], where A has [B, C], yield A,
		/// B, C. selector must not return null, and a cycle never ends.
		/// </summary>
		public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
		{
			foreach (T item in source)
			{
				yield return item;
				foreach (var r in selector(item).GetRecursive(selector))
					yield return r;
			}
		}
	}
}
