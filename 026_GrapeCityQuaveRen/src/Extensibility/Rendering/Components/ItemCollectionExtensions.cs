/*
 * Builds read-only, indexed IItemCollection views from lists, sequences or other collections.
 * ToItemCollection picks a shape by item count: a shared empty instance for zero items, a one-item
 * holder for one, and a list wrapper for more. ToLazyItemCollection puts off reading the source
 * until items are asked for and keeps what it has read. Downcast shows a collection of a derived
 * item type as one of its base type without copying. Empty returns the same per-type instance that
 * ToItemCollection returns for empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public static class ItemCollectionExtensions
    {
        /// <summary>
        /// Adapter that views TI items as TO. The TI : TO constraint makes each read an implicit
        /// conversion, so Count and the indexer just forward to the wrapped collection.
        /// </summary>
        class WrapCollection<TI, TO> : IItemCollection<TO>
            where TI : TO
        {
            readonly IItemCollection<TI> _items;

            public WrapCollection(IItemCollection<TI> items)
            {
                if(items == null) throw new ArgumentNullException(nameof(items));
                _items = items;
            }

            public int Count
            {
                get { return _items.Count; }
            }

            public TO this[int index]
            {
                get { return _items[index]; }
            }

            public IEnumerator<TO> GetEnumerator()
            {
                // Cast<TO> converts each item as it is enumerated; no items are copied ahead of
                // time.
                return _items.Cast<TO>().GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _items.GetEnumerator();
            }
        }

        public static IItemCollection<TO> Downcast<TI, TO>(this IItemCollection<TI> input) where TI : TO
        {
            return new WrapCollection<TI, TO>(input);
        }

        /// <summary>
        /// Keeps a reference to the given list, not a copy, so later changes to that list show
        /// through Count, the indexer and enumeration.
        /// </summary>
        class ItemCollection<T> : IItemCollection<T>
        {
            readonly IList<T> _items;

            public ItemCollection(IList<T> items)
            {
                _items = items;
            }

            public int Count
            {
                get { return _items.Count; }
            }

            public IEnumerator<T> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            public T this[int index]
            {
                get
                {
                    return _items[index];
                }
            }
        }

        public static IItemCollection<T> ToItemCollection<T>(this IList<T> list)
        {
            // Zero or one item is captured at call time. With two or more items, the returned
            // wrapper keeps reading the caller's list.
            switch (list.Count)
            {
                case 0:
                    return EmptyItemCollection<T>.Instance;
                case 1:
                    return new OneItemCollection<T>(list[0]);
                default:
                    return new ItemCollection<T>(list);
            }
        }

        public static IItemCollection<T> ToItemCollection<T>(this IEnumerable<T> seq)
        {
            // Reads at most two items before choosing a shape, so a one-item sequence never
            // allocates a list. Longer sequences are copied in full into a new List. The using
            // block disposes the enumerator on every return path.
            using(var enm = seq.GetEnumerator())
            {
                if (!enm.MoveNext()) return Empty<T>();
                
                var first = enm.Current;

                if (!enm.MoveNext()) return new OneItemCollection<T>(first);

                // The second item is already current after the check above, so the do-while adds
                // it before advancing.
                var list = new List<T>(){first};
                
                do
                {
                    list.Add(enm.Current);
                }
                while (enm.MoveNext());

                return new ItemCollection<T>(list);
            }
        }

        /// <summary>
        /// Caches items as they are first pulled from the source's single enumerator. _list holds
        /// what has been read so far and stays null until the first item. _cached turns true once
        /// the source reports no more items, and after that the enumerator is never advanced again.
        /// </summary>
        sealed class LazyItemCollection<T> : IItemCollection<T>
        {
            List<T> _list;
            readonly IEnumerator<T> _enumerator;
            bool _cached;

            public LazyItemCollection(IEnumerable<T> source)
            {
                if(source == null) throw new ArgumentNullException(nameof(source));
                _enumerator = source.GetEnumerator();
            }
            
            public IEnumerator<T> GetEnumerator()
            {
                // Once the source is exhausted, every enumeration just replays the cached list.
                if (_cached)
                {
                    if (_list == null) yield break;
                    foreach (T item in _list)
                        yield return item;
                    yield break;
                }

                // Walks by index: it yields what any reader has already cached, pulls one more
                // item, and stops only when CacheItem marks the source exhausted. Example: with 2
                // items cached and a 3-item source, it yields indexes 0 and 1, caches and yields
                // 2, then the next CacheItem sets _cached and ends the loop.
                var index = 0;
                while (true)
                {
                    while (_list != null && index < _list.Count)
                        yield return _list[index++];

                    CacheItem();

                    if (_list != null && index < _list.Count)
                    {
                        yield return _list[index++];
                        continue;
                    }

                    if (_cached) yield break;
                }
            }

            /// <summary>
            /// Advances the shared enumerator by one item while holding a lock on it, so concurrent
            /// readers don't interleave MoveNext and Current.
            /// </summary>
            void CacheItem()
            {
                if (_cached) return;

                lock (_enumerator)
                {
                    if (!_enumerator.MoveNext())
                    {
                        _cached = true;
                        return;
                    }

                    if (_list == null)
                        _list = new List<T>();
                    _list.Add(_enumerator.Current);
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count
            {
                get
                {
                    // The parenthesized call binds to LINQ's Count() rather than this property; it
                    // counts by enumerating this collection, which caches the rest of the source.
                    if(!_cached) return this.Count();
                    return _list != null ? _list.Count : 0;
                }
            }

            public T this[int i]
            {
                get
                {
                    if (!_cached)
                    {
                        var list = _list;

                        if (list != null && i < list.Count)
                            return _list[i];

                        // Pulls one item at a time until index i is cached. For example, i = 3
                        // with two items cached calls CacheItem twice. If the source ends first,
                        // it throws ArgumentOutOfRangeException.
                        while (true)
                        {
                            CacheItem();

                            if (_list != null && i < _list.Count)
                                return _list[i];

                            if(_cached) throw new ArgumentOutOfRangeException("index");
                        }
                    }
                    
                    // After exhaustion, only the list itself checks the index.
                    return _list[i];
                }
            }
        }

        public static IItemCollection<T> ToLazyItemCollection<T>(this IEnumerable<T> source)
        {
            return new LazyItemCollection<T>(source);
        }

        class EmptyItemCollection<T> : IItemCollection<T>
        {
            /// <summary>
            /// The private constructor keeps Instance as the only object per item type, so
            /// ToItemCollection and Empty share it.
            /// </summary>
            EmptyItemCollection() { }
            // ReSharper disable once StaticMemberInGenericType
            public static readonly IItemCollection<T> Instance = new EmptyItemCollection<T>();

            public IEnumerator<T> GetEnumerator() { yield break; }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count { get { return 0; } }

            /// <summary>
            /// No index is valid, so every read throws.
            /// </summary>
            public T this[int index] { get { throw new IndexOutOfRangeException(); } }
        }

        class OneItemCollection<T> : IItemCollection<T>
        {
            readonly T _item;

            public OneItemCollection(T item)
            {
                _item = item;
            }

            public IEnumerator<T> GetEnumerator()
            {
                yield return _item;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int Count
            {
                get { return 1; }
            }

            public T this[int index]
            {
                // Returns the one item for any index, with no range check.
                get { return _item; }
            }
        }

        public static IItemCollection<T> Empty<T>()
        {
            return EmptyItemCollection<T>.Instance;
        }
    }
}
