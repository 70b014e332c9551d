/*
 * Adds a sequence to any ICollection item by item, and treats a null sequence as nothing to add.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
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
	}
}
