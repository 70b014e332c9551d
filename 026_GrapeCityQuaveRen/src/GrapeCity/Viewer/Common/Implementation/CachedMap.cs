/*
 * Presents an int-indexed source collection as a lazily mapped list. The mapItem callback turns
 * each index into a value on its first read, a GenericCache keeps that value, and releaseItem
 * receives it when it is evicted. Change events from the source purge the entries they invalidate
 * and are then re-raised to this map's own subscribers. Count comes from the source collection,
 * while the cache holds only the indices read recently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.Viewer.Common.Implementation
{
    public class CachedMap<TSource, TValue> : INotificationCollection<TValue>
        where TSource : class, INotifyCollectionChanged, ICollection<int>
    {
        /// <summary>
        /// When an add would exceed capacity, the cache evicts its least-touched entries down to
        /// 70% of capacity. With capacity 100 and entries of size 1, the target is min(99, 70) = 70
        /// entries.
        /// </summary>
        private const double CacheFillFactor = 0.7;

        private readonly TSource _collection;
        private readonly GenericCache<int, TValue, PoolNodeFactory> _cache;

        public CachedMap(long capacity, TSource collection, Func<int, TValue> mapItem, Action<int, TValue> releaseItem)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            _collection = collection;
            _cache = new GenericCache<int, TValue, PoolNodeFactory>(CacheFillFactor, capacity);
            // FetchItem runs on a cache miss, and the cache stores the mapped value only if it is
            // non-null and not the default.
            _cache.FetchItem += (sender, args) => args.Value = mapItem(args.Key);
            // Every purge passes the evicted index and value to releaseItem, whether it comes from
            // eviction, a source change or ClearCache.
            _cache.PurgeItem += (sender, args) => releaseItem(args.Node.Key, args.Node.Value);
            collection.CollectionChanged += CollectionOnCollectionChanged;
        }

        private void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    ClearCache();
                    break;

                case NotifyCollectionChangedAction.Replace:
                    _cache.Purge(args.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // An insert or removal shifts every later index, so all cached entries at or
                    // after the start index are purged, while earlier entries stay valid. GetKeys
                    // returns a copy, so purging while iterating over it is allowed.
                    _cache.GetKeys().Where(i => i >= args.NewStartingIndex).ForEach(i => _cache.Purge(i));
                    break;
            }

            // Purging comes before the event is re-raised, so handlers that read this map get
            // values mapped from the changed source.
            RaiseCollectionChanged(args);
        }

        public void ClearCache()
        {
            _cache.PurgeAll();
        }

        private class PoolNode : CacheNode<int, TValue>
        {
            public PoolNode(int key, TValue value)
                : base(key, value)
            {
            }

            /// <summary>
            /// Each entry costs one unit, so capacity is a count of cached items.
            /// </summary>
            public override int SpaceUsed
            {
                get { return 1; }
            }
        }

        private class PoolNodeFactory : CacheNodeFactory<int, TValue>
        {
            public override CacheNode<int, TValue> CreateNew(int key, TValue node)
            {
                return new PoolNode(key, node);
            }
        }

        public TValue this[int index]
        {
            get
            {
                if (index >= Count)
                {
                    throw new IndexOutOfRangeException("index");
                }
                return _cache[index];
            }
        }

        public void RaiseItemChanged(int index)
        {
            // Reading the value may call mapItem if the index is not cached yet.
            var value = _cache[index];
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, index));
        }

        public void Refresh()
        {
            foreach (var key in _cache.GetKeys())
            {
                RaiseItemChanged(key);
            }
        }

        public int Count
        {
            get { return _collection.Count; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            var h = CollectionChanged;
            if (h != null)
            {
                h(this, args);
            }
        }

        public void Dispose()
        {
            ClearCache();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            for (int index = 0; index < Count; index++)
            {
                yield return this[index];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
