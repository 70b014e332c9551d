using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class EnumerableExtensions
	{
		/// <summary>
		/// Throws InvalidOperationException on an empty sequence. On equal keys the later element
		/// wins.
		/// </summary>
		public static TSource MaxObject<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
			where TKey : IComparable<TKey>
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (selector == null)
			{
				throw new ArgumentNullException(nameof(selector));
			}

			return source
				.Select(i => new { item = i, key = selector(i) })
				.Aggregate((c, x) => (c != null) ? ((c.key.CompareTo(x.key) > 0) ? c : x) : x)
				.item;

		}

		/// <summary>
		/// On equal keys the earlier element wins, since x must be strictly smaller to replace c.
		/// </summary>
		public static TSource MinObject<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
			where TKey : IComparable<TKey>
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (selector == null)
			{
				throw new ArgumentNullException(nameof(selector));
			}

			return source
				.Select(i => new { item = i, key = selector(i) })
				.Aggregate((c, x) => (c != null) ? ((x.key.CompareTo(c.key) >= 0) ? c : x) : x)
				.item;
		}

		/// <summary>
		/// Filters a sequence of values based by skipping a specified number of elements and then fetching first next element.
		/// </summary>
		/// <typeparam name="T">Generic type.</typeparam>
		/// <param name="items">Sequence of values.</param>
		/// <param name="step">How many items to skip before fetching the element.</param>
		/// <returns>Items from <paramref name="items"/> parameter skipping "<paramref name="step"/>" of elements.</returns>
		public static IEnumerable<T> Step<T>(this IEnumerable<T> items, int step)
		{
			// Yields the first item and then every step-th one: with step 3, items 0, 3, 6. A step
			// of 0 or less yields only the first item.
			var counter = 0;
			foreach (var item in items)
			{
				if (counter == 0)
				{
					yield return item;
				}

				counter += 1;
				if (counter == step)
					counter = 0;
			}
		}
	}
}
