/*
 * Adds each item of a sequence to a collection and returns that same collection for chaining. A
 * null sequence leaves the collection unchanged.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression;

internal static class CollectionExtensions
{
	public static TCollection AddRangeTo<TCollection, TItem>(this TCollection collection, System.Collections.Generic.IEnumerable<TItem> items) where TCollection : global::System.Collections.Generic.ICollection<TItem>
	{
		if (items == null)
		{
			return collection;
		}
		foreach (TItem item in items)
		{
			collection.Add(item);
		}
		return collection;
	}
}
