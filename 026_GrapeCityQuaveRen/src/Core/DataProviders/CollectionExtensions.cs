/*
 * Adds every element of a sequence to a collection and returns that same collection so calls can
 * be chained; a null sequence leaves it unchanged.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.DataProviders
{
    public static class CollectionExtensions
    {
        public static TCollection AddRange<TCollection, TItem>(this TCollection collection,
            IEnumerable<TItem> items) where TCollection : ICollection<TItem>
        {
            if (items == null) { return collection; }
            foreach (var item in items) collection.Add(item);
            return collection;
        }
    }
}
