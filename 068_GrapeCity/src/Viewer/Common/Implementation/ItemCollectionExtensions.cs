/*
 * Builds lazy read-only item collections from delegates. Count and the indexer call the supplied
 * functions on each access. Map wraps a source so that each item is transformed when it is read
 * and never stored.
 */
using System;

namespace GrapeCity.Viewer.Common.Implementation
{
    public static class ItemCollectionExtensions
    {
        private sealed class ItemCollection<T> : IItemCollection<T>
        {
            private readonly Func<int> _getCount;
            private readonly Func<int, T> _getItem;

            public ItemCollection(Func<int> getCount, Func<int, T> getItem)
            {
                _getCount = getCount;
                _getItem = getItem;
            }

            public int Count { get { return _getCount(); } }

            public T this[int index] { get { return _getItem(index); } }
        }

        public static IItemCollection<TR> FromLambda<TR>(Func<int> getCount, Func<int,TR> getItem)
        {
            return new ItemCollection<TR>(getCount, getItem);
        }

        /// <summary>
        /// The result reads through to the source, so later changes to the source's count or items
        /// show up in it.
        /// </summary>
        public static IItemCollection<TR> Map<TI, TR>(this IItemCollection<TI> source, Func<TI, TR> f)
        {
            return new ItemCollection<TR>(
                getCount: () => source.Count, 
                getItem: (int i) => f(source[i]));
            
        }

        /// <summary>
        /// Same as the other Map, except the function also receives the item's index.
        /// </summary>
        public static IItemCollection<TR> Map<TI,TR>(this IItemCollection<TI> source, Func<TI, int, TR> f)
        {
            return new ItemCollection<TR>(
                getCount: () => source.Count,
                getItem: (int i) => f(source[i], i));
        }
    }
}
