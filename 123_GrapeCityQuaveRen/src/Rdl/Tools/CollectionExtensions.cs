/*
 * Extension helpers that add Length values, append items to collections and run an action for each
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	public static class CollectionExtensions
	{
		public static Length Sum(this IEnumerable<Length> seq)
		{
			// An empty sequence sums to Length.Zero.
			return seq.Aggregate(Length.Zero, (a, b) => a + b);
		}

		public static TCollection AddRange<TCollection, TItem>(this TCollection collection, IEnumerable<TItem>? items)
			where TCollection : ICollection<TItem>
		{
			// A null items sequence adds nothing, and the same collection is returned so calls can
			// chain.
			if( items == null )
				return collection;
			foreach (var item in items)
				collection.Add(item);
			return collection;
		}

		internal static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
			foreach (var item in enumerable)
				action(item);
		}
	}
}
