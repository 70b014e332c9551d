using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.Expressions.Tools
{
	/// <summary>
	/// Walks hierarchies of expressions, groupings and other trees.
	/// </summary>
	public static class EnumerableExtensions
	{
		/// <summary>Each item paired with its position in the sequence, counting from 0.</summary>
		public static IEnumerable<OrderedItem<T>> AsIndexed<T>(this IEnumerable<T> items)
		{
			var index = 0;
			foreach (var item in items)
				yield return new OrderedItem<T>(index++, item);
		}

		/// <summary>Each item, followed by all of its descendants (depth first).</summary>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childSelector)
		{
			foreach (var item in source)
				foreach (var each in item.Flatten(childSelector))
					yield return each;
		}

		/// <summary>The item, followed by all of its descendants (depth first).</summary>
		public static IEnumerable<T> Flatten<T>(this T source, Func<T, IEnumerable<T>> childSelector)
		{
			yield return source;
			var children = childSelector(source);
			if (children == null)
				yield break;
			foreach (var child in children)
				foreach (var each in child.Flatten(childSelector))
					yield return each;
		}
	

		/// <summary>Pairs the items of two sequences with their position, up to the end of the shorter one.</summary>
		public static IEnumerable<TR> ZipEx<T1, T2, TR>(this IEnumerable<T1> first, IEnumerable<T2> second, Func<int, T1, T2, TR> selector)
		{
			var index = 0;
			return first.ZipEx(second, (a, b) => selector(index++, a, b));
		}

		/// <summary>Pairs the items of two sequences, up to the end of the shorter one.</summary>
		public static IEnumerable<TR> ZipEx<T1, T2, TR>(this IEnumerable<T1> first, IEnumerable<T2> second, Func<T1, T2, TR> selector)
		{
			if (first == null)
				throw new ArgumentNullException(nameof(first));
			if (second == null)
				throw new ArgumentNullException(nameof(second));
			using (var e1 = first.GetEnumerator())
			using (var e2 = second.GetEnumerator())
			{
				while (e1.MoveNext() && e2.MoveNext())
					yield return selector(e1.Current, e2.Current);
			}
		}
	}
}
