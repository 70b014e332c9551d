/*
 * Picks the element whose selector key is largest or smallest, calling the selector once per
 * element and returning the element rather than the key; an empty source makes Aggregate throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class EnumerableExtensions
	{
		public static T MaxObject<T, U> (
			this IEnumerable<T> source, Func<T, U> selector)
			where U : IComparable<U>
		{
			if (source == null) throw new ArgumentNullException ("source");
			if (selector == null) throw new ArgumentNullException ("selector");
			// Ties go to the later element: keys 5, 5 return the second.
			var maxObj = source.Select (i => new { item = i, key = selector (i) }).Aggregate ((c, x) =>
				c != null && c.key.CompareTo (x.key) > 0 ? c : x);
			return maxObj.item;
		}

		public static T MinObject<T, U> (
			this IEnumerable<T> source, Func<T, U> selector)
			where U : IComparable<U>
		{
			if (source == null) throw new ArgumentNullException ("source");
			if (selector == null) throw new ArgumentNullException ("selector");
			// Ties keep the earlier element: keys 5, 5 return the first.
			var minObj = source.Select (i => new { item = i, key = selector (i) }).Aggregate ((c, x) =>
				c != null && x.key.CompareTo (c.key) >= 0 ? c : x);
			return minObj.item;
		}
	}
}
