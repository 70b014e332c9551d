/*
 * Builds read-only IItemCollection views from delegates. Nothing is copied, so Count and each item
 * are recomputed on every access, and a Map result follows later changes in its source.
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
            // This overload also passes the item's index, so f can depend on the item's position.
            return new ItemCollection<TR>(() => source.Count, i => f(source[i], i));
        }


        private sealed class ItemCollection<T>: IItemCollection<T>
        {
            readonly Func<int> _getCount;
            readonly Func<int, T> _getItem;

            public ItemCollection(Func<int> getCount, Func<int, T> getItem)
            {
                _getCount = getCount;
                _getItem = getItem;

                
            }

            public int Count
            {
                // The delegate is invoked on every read, so the cost and the result depend on what
                // the caller supplied.
                get { return _getCount(); }
            }

            public T this[int index]
            {
                get { return _getItem(index); }
            }
        }
    }
}
