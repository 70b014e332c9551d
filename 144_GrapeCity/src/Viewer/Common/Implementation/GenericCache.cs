using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    ///     Implements an LRU cache for the Viewer.
    /// </summary>
    public class GenericCache<TKey, TValue, TCacheNodeFactory> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TCacheNodeFactory : CacheNodeFactory<TKey, TValue>, new()
    {
        /// <summary>
        ///     A static factory with no state. Creates a new decorated item when clients call
        ///     add.
        /// </summary>
        private static readonly TCacheNodeFactory __nodeFactory = new TCacheNodeFactory();

        /// <summary>
        ///     Gets a lock that can be used to guard adds and removes.
        /// </summary>
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();

        /// <summary>
        ///     The storage for our cache. All items are stored inside CacheNode instances.
        /// </summary>
        private readonly IDictionary<TKey, CacheNode<TKey, TValue>> _store;

        /// <summary>
        ///     The fill factor used for cachenodes.
        /// </summary>
        private readonly double _fillFactor;

        /// <summary>
        ///     The capacity of the cache.
        /// </summary>
        private readonly long _capacity;

        /// <summary>
        ///     The space used by the cache.
        /// </summary>
        private long _spaceUsed;

        private long _cacheHitCount;
        private long _cacheMissCount;

        /// <summary>
        ///     Creates a new instance of a GenericCache{TKey,TValue,TCacheNodeFactory}.
        /// </summary>
        /// <param name="fillFactor">The fill factor to use when items are evicted.</param>
        /// <param name="capacity">The capacity of the cache.</param>
        public GenericCache(double fillFactor, long capacity)
        {
            // The fill factor must lie in 0..1 because it scales the capacity to the level
            // eviction shrinks the cache to; capacity itself is not range-checked.
            if (fillFactor > 1 || fillFactor < 0)
                throw new ArgumentException("FillFactor");

            _store = new Dictionary<TKey, CacheNode<TKey, TValue>>();
            _fillFactor = fillFactor;
            _capacity = capacity;
        }

        /// <summary>
        ///     An event raised when an item is evicted from the client cache.
        /// </summary>
        public event EventHandler<PurgeItemEventArgs> PurgeItem;

        /// <summary>
        ///     An event raised when a view is fetched.
        /// </summary>
        public event EventHandler<FetchItemEventArgs> FetchItem;

        /// <summary>
        ///     Gets the fill factor for the cache.
        /// </summary>
        public double FillFactor
        {
            get { return _fillFactor; }
        }

        /// <summary>
        ///     Gets the capacity for the pool.
        /// </summary>
        public long Capacity
        {
            get { return _capacity; }
        }

        /// <summary>
        ///     Gets the space used by the pool.
        /// </summary>
        public long SpaceUsed
        {
            get { return _spaceUsed; }
        }

        /// <summary>
        ///     Gets the number of items in the pool.
        /// </summary>
        public int Count
        {
            get { return _store.Count; }
        }

        /// <summary>
        ///     Adds an item to our pool.
        /// </summary>
        /// <param name="k">The key.</param>
        /// <param name="v">The value.</param>
        public void Add(TKey k, TValue v)
        {
            using (WithWriteLock())
            {
                // Replacing an existing key first removes the old node without raising PurgeItem,
                // so its space is subtracted before the new size is checked.
                if (ContainsKey(k))
                    Remove(k);

                var node = __nodeFactory.CreateNew(k, v);

                var needSpace = _spaceUsed + node.SpaceUsed;
                if (needSpace > _capacity)
                {
                    // Eviction frees more than the new item needs, down to the lower of
                    // capacity*fillFactor and capacity minus the new node. Example: capacity 10,
                    // factor 0.7, a node of size 1 gives a target of min(9, 7) = 7.
                    var capacity = (long) (_capacity*_fillFactor);
                    var capacityRemaining = _capacity - node.SpaceUsed;
                    long targetCapacity = Math.Min(capacityRemaining, capacity);
                    PurgeSpace(targetCapacity);
                }

                // The new node is stored even if eviction could not bring usage down far enough,
                // so SpaceUsed can exceed Capacity when a single node is larger than the target
                // allows.
                _store[k] = node;
                _spaceUsed += node.SpaceUsed;
            }
        }

        public void Purge(TKey k)
        {
            RemoveItem(k, true);
        }

        public void Remove(TKey k)
        {
            RemoveItem(k, false);
        }

        /// <summary>
        /// Clears under the writer lock and without raising PurgeItem for the dropped items.
        /// </summary>
        public void Clear()
        {
            using (WithWriteLock())
            {
                _store.Clear();
                _spaceUsed = 0;
            }
        }

        private void RemoveItem(TKey k, bool purging)
        {
            using (WithWriteLock())
            {
                if (!ContainsKey(k))
                    return;

                // A purge raises PurgeItem while the node is still in the store and still counted
                // in SpaceUsed.
                CacheNode<TKey, TValue> node = _store[k];
                int size = node.SpaceUsed;

                if (purging)
                    OnPurgeItem(node);

                _spaceUsed -= size;
                _store.Remove(k);
            }
        }

        /// <summary>
        ///     Touches a single entry in the cache. This is used to indicate that we have
        ///     fetched the contents for the key.
        /// </summary>
        /// <param name="k">The key to touch.</param>
        public void Touch(TKey k)
        {
            // Touch mutates the node under a read lock, so two readers can touch the same node at
            // once.
            using (WithReadLock())
            {
                CacheNode<TKey, TValue> node;
                if (_store.TryGetValue(k, out node))
                    node.Touch();
            }
        }

        /// <summary>
        ///     Gets the value for the given key
        /// </summary>
        /// <param name="k">The key</param>
        /// <returns>The value for the given key.</returns>
        public TValue GetValue(TKey k)
        {
            using (WithReadLock())
            {
                // This counter rises on every lookup, misses included, so misses are counted in
                // both totals.
                Interlocked.Increment(ref _cacheHitCount);

                if (_store.ContainsKey(k))
                {
                    Touch(k);
                    return _store[k].Value;
                }

                // On a miss the reader lock is upgraded to a writer lock. During the upgrade other
                // writers can run, so the store may change before the fetch.
                using (WithWriteLock())
                {
                    Interlocked.Increment(ref _cacheMissCount);

                    TValue value;
                    // The value comes from FetchItem handlers. With no handler the result is
                    // default(TValue), which is returned but not cached.
                    OnFetchItem(k, out value);
                    // Null and default values are never cached, so for value types a fetched
                    // default is fetched again on each lookup.
                    if (!ReferenceEquals(value, null) && !value.Equals(default(TValue)))
                        Add(k, value);

                    return value;
                }
            }
        }

        public TValue this[TKey k]
        {
            get { return GetValue(k); }
        }

        public bool ContainsKey(TKey k)
        {
            using (WithReadLock())
            {
                return _store.ContainsKey(k);
            }
        }

        public IEnumerable<TKey> GetKeys()
        {
            using (WithReadLock())
            {
                List<TKey> keys = _store.Keys.ToList();
                return keys;
            }
        }

        public void PurgeAll()
        {
            IEnumerable<TKey> keys = GetKeys();
            foreach (var key in keys)
            {
                Purge(key);
            }
        }

        protected virtual void OnPurgeItem(CacheNode<TKey, TValue> node)
        {
            if (PurgeItem != null)
                PurgeItem(this, new PurgeItemEventArgs(node));
        }

        /// <summary>
        /// With several handlers, the Value left by the last one that set it wins.
        /// </summary>
        protected virtual void OnFetchItem(TKey key, out TValue value)
        {
            var args = new FetchItemEventArgs(key);
            if (FetchItem != null)
                FetchItem(this, args);
            value = args.Value;
        }

        /// <summary>
        ///     Purges space from the cache.
        /// </summary>
        /// <param name="targetSpace">The target space being met</param>
        private void PurgeSpace(long targetSpace)
        {
            // Nodes are purged in their own sort order, which CacheNode defines. For LRU behaviour
            // the least recently touched must sort first.
            var cacheContents = _store.Values.ToList();
            cacheContents.Sort();

            long spaceUsed = _spaceUsed;
            foreach (var value in cacheContents)
            {
                int nodeSpace = value.SpaceUsed;
                // Each eviction goes through Purge, so every evicted node raises PurgeItem.
                Purge(value.Key); //Remove information about the page.
                spaceUsed -= nodeSpace;

                // Checked after each removal, so at least one node is always evicted when any
                // exist.
                if (spaceUsed <= targetSpace)
                    break;
            }
        }

        /// <summary>
        ///     Locks the resource using a reader lock.
        /// </summary>
        /// <returns></returns>
        private IDisposable WithReadLock()
        {
            // Waits at most 10 seconds; on timeout ReaderWriterLock throws ApplicationException
            // instead of returning.
            _lock.AcquireReaderLock(10000);
            return new DisposeAction<bool>(_ => _lock.ReleaseReaderLock(), false);
        }

        /// <summary>
        ///     Locks the resource using a writer lock.
        /// </summary>
        /// <returns></returns>
        private IDisposable WithWriteLock()
        {
            // A thread holding a reader lock cannot take the writer lock directly without
            // deadlocking itself, so it upgrades and later downgrades with the cookie.
            if (_lock.IsReaderLockHeld)
            {
                LockCookie cookie = _lock.UpgradeToWriterLock(10000);
                return new DisposeAction<LockCookie>(c => _lock.DowngradeFromWriterLock(ref c), cookie);
            }
            _lock.AcquireWriterLock(10000);
            return new DisposeAction<bool>(_ => _lock.ReleaseWriterLock(), false);
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            // The read lock is held only while the enumerator is being iterated and is released
            // when it is disposed. Items come from a snapshot list.
            using (WithReadLock())
            {
                List<CacheNode<TKey, TValue>> list = _store.Values.ToList();
                foreach (var item in list)
                {
                    yield return new KeyValuePair<TKey, TValue>(item.Key, item.Value);
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>) this).GetEnumerator();
        }

        internal PoolStats FetchStats()
        {
            return new PoolStats(this);
        }

        internal struct PoolStats
        {
            public readonly int ItemsCount;
            public readonly long Size;
            public readonly long HitCount;
            public readonly long MissedHitsCount;
            public readonly IList<TKey> KeysInPool;

            /// <summary>
            /// The fields are read one by one without one lock around them all, so the figures can
            /// disagree if the cache changes in between.
            /// </summary>
            internal PoolStats(GenericCache<TKey, TValue, TCacheNodeFactory> pool)
            {
                ItemsCount = pool.Count;
                Size = pool.SpaceUsed;
                HitCount = pool._cacheHitCount;
                MissedHitsCount = pool._cacheMissCount;
                KeysInPool = pool.GetKeys().ToList().AsReadOnly();
            }
        }

        public sealed class FetchItemEventArgs : EventArgs
        {
            public static readonly FetchItemEventArgs Empty = new FetchItemEventArgs(default(TKey));

            internal FetchItemEventArgs(TKey key)
            {
                Key = key;
                Value = default(TValue);
            }

            public TKey Key { get; private set; }

            public TValue Value { get; set; }
        }


        public sealed class PurgeItemEventArgs : EventArgs
        {
            internal PurgeItemEventArgs(CacheNode<TKey, TValue> node)
            {
                if (node == null)
                    throw new ArgumentNullException("node");

                Node = node;
            }

            public CacheNode<TKey, TValue> Node { get; private set; }
        }
    }
}
