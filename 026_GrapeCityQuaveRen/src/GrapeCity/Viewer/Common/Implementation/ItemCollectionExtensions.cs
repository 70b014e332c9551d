/*
 * Builds lazy read-only IItemCollection views from a count delegate and an item delegate. Map
 * wraps a source collection so that Count and the indexer forward to it, and the mapping function
 * is applied on each read. Nothing is copied or cached, so the view follows later changes to the
 * source.
 */
using System;

namespace GrapeCity.Viewer.Common.Implementation
{
    public static class ItemCollectionExtensions
    {
        public static IItemCollection<TR> FromLambda<TR>(Func<int> getCount, Func<int, TR> getItem)
        {
            return new ItemCollection<TR>(getCount, getItem);
        }

        public static IItemCollection<TR> Map<TI, TR>(this IItemCollection<TI> source, Func<TI, TR> f)
        {
            return new ItemCollection<TR>(() => source.Count, i => f(source[i]));
        }

        public static IItemCollection<TR> Map<TI, TR>(this IItemCollection<TI> source, Func<TI, int, TR> f)
        {
            // This overload also passes the index, so a mapping can depend on an item's position.
            return new ItemCollection<TR>(() => source.Count, i => f(source[i], i));
        }

        private sealed class ItemCollection<T>: IItemCollection<T>
        {
            private readonly Func<int> _getCount;
            private readonly Func<int, T> _getItem;

            public ItemCollection(Func<int> getCount, Func<int, T> getItem)
            {
                _getCount = getCount;
                _getItem = getItem;
            }

            public int Count
            {
                // The count is recomputed on every access.
                get { return _getCount(); }
            }

            public T this[int index]
            {
                get { return _getItem(index); }
            }
        }
    }
}
