/*
 * Keeps a size-bounded key/value cache. Each value is wrapped in a node made by the factory type,
 * and the nodes' SpaceUsed values add up to SpaceUsed, which is held against Capacity. When an Add
 * would go past Capacity, nodes are purged in their sort order until the remaining space falls to
 * a fill-factor target, and PurgeItem is raised for each evicted node. A lookup that misses raises
 * FetchItem so a subscriber can supply the value, which is then stored. A ReaderWriterLock guards
 * the store, and read paths that must change it upgrade to a write lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;

namespace GrapeCity.Viewer.Common.Implementation
{
    public class GenericCache<TKey, TValue, TCacheNodeFactory> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TCacheNodeFactory : CacheNodeFactory<TKey, TValue>, new()
    {
        /// <summary>
        /// Milliseconds each lock request waits. A ReaderWriterLock request that is not granted in
        /// that time throws instead of returning.
        /// </summary>
        private const int DefaultConcurrencyTimeout = 10000;

        /// <summary>
        /// Maps each key to its node, which carries the key, the value and the space it counts for.
        /// </summary>
        private readonly IDictionary<TKey, CacheNode<TKey, TValue>> _store;
        private readonly double _fillFactor;
        private readonly long _capacity;
        /// <summary>
        /// Sum of SpaceUsed over all stored nodes. Add raises it, and RemoveItem and Clear lower
        /// it.
        /// </summary>
        private long _spaceUsed;
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();
        /// <summary>
        /// Incremented on every GetValue call before the key is checked, so it counts all lookups,
        /// misses included. _cacheMissCount counts only the misses.
        /// </summary>
        private long _cacheHitCount;
        private long _cacheMissCount;
        /// <summary>
        /// One factory instance per closed generic type creates every node for every cache of that
        /// type.
        /// </summary>
        private static readonly TCacheNodeFactory __nodeFactory = Activator.CreateInstance<TCacheNodeFactory>();

        public GenericCache(double fillFactor, long capacity)
        {
            // The fill factor must lie in 0..1 inclusive; only this argument is validated.
            if (fillFactor > 1 || fillFactor < 0)
                throw new ArgumentException("FillFactor");
            _store = new Dictionary<TKey, CacheNode<TKey, TValue>>();
            _fillFactor = fillFactor;
            _capacity = capacity;
        }

        public event EventHandler<PurgeItemEventArgs> PurgeItem;
        public event EventHandler<FetchItemEventArgs> FetchItem;

        public double FillFactor
        {
            get
            {
                return _fillFactor;
            }
        }

        public long Capacity
        {
            get
            {
                return _capacity;
            }
        }

        public long SpaceUsed
        {
            get
            {
                return _spaceUsed;
            }
        }

        public int Count
        {
            get
            {
                return _store.Count;
            }
        }

        /// <summary>
        /// Replaces any existing entry for the key, then makes room if needed before storing.
        /// Example: capacity 10, fill factor 0.7, 10 units used and a new node of size 1 give a
        /// target of min(10 − 1, 7) = 7. Nodes are purged until at most 7 units remain, and the new
        /// node brings the total to 8.
        /// </summary>
        public void Add(TKey k, TValue v)
        {
            using (this.WithWriteLock())
            {
                // Removing the old node first subtracts its space, so a replaced key is not
                // counted twice, and it raises no PurgeItem.
                if (ContainsKey(k))
                    Remove(k);
                var item = __nodeFactory.CreateNew(k, v);

                if (_spaceUsed + item.SpaceUsed > _capacity)
                {
                    var targetSpace = (long)(_capacity * _fillFactor);
                    var newItemTargetSpace = item.SpaceUsed;
                    // The smaller target always leaves room for the new node. A node larger than
                    // capacity gives a negative target that is never reached, so every stored node
                    // is purged.
                    PurgeSpace(Math.Min(_capacity - newItemTargetSpace, targetSpace));
                }
                _store[k] = item;
                _spaceUsed += item.SpaceUsed;
            }
        }

        /// <summary>
        /// Raises PurgeItem for the entry before removing it; Remove does the same without the
        /// event.
        /// </summary>
        public void Purge(TKey k)
        {
            RemoveItem(k, true);
        }

        public void Remove(TKey k)
        {
            RemoveItem(k, false);
        }

        public void Clear()
        {
            // Clear takes the write lock and raises no PurgeItem events, unlike PurgeAll.
            using (this.WithWriteLock())
            {
                _store.Clear();
                _spaceUsed = 0;
            }
        }

        /// <summary>
        /// A missing key is ignored. When purging, PurgeItem is raised while the node is still
        /// stored and the write lock is held.
        /// </summary>
        private void RemoveItem(TKey k, bool purging)
        {
            using (this.WithWriteLock())
            {
                if (!ContainsKey(k))
                    return;
                var item = _store[k];
                var spaceUsed = item.SpaceUsed;
                if (purging)
                    this.OnPurgeItem(item);
                _spaceUsed -= spaceUsed;
                _store.Remove(k);
            }
        }

        public void Touch(TKey k)
        {
            using (this.WithReadLock())
            {
                CacheNode<TKey, TValue> item;
                if (_store.TryGetValue(k, out item))
                    item.Touch();
            }
        }

        /// <summary>
        /// On a hit the node is touched and its value returned. On a miss FetchItem asks
        /// subscribers for the value. The value is stored only when it is neither null nor equal to
        /// default(TValue), so no handler, null, or 0 for an int value is returned but not cached.
        /// </summary>
        public TValue GetValue(TKey k)
        {
            using (this.WithReadLock())
            {
                Interlocked.Increment(ref _cacheHitCount);
                if (_store.ContainsKey(k))
                {
                    this.Touch(k);
                    return _store[k].Value;
                }
                else
                {
                    // The thread already holds the read lock, so this upgrades it. Upgrading a
                    // ReaderWriterLock reader lock releases it first, so another thread may write
                    // in between; Add replaces any entry stored meanwhile.
                    using (this.WithWriteLock())
                    {
                        Interlocked.Increment(ref _cacheMissCount);
                        TValue value;
                        this.OnFetchItem(k, out value);
                        if ((value != null) && (!value.Equals(default(TValue))))
                            Add(k, value);
                        return value;
                    }
                }
            }

        }

        public TValue this[TKey k]
        {
            get
            {
                return GetValue(k);
            }
        }

        public bool ContainsKey(TKey k)
        {
            using (this.WithReadLock())
            {
                return _store.ContainsKey(k);
            }
        }

        /// <summary>
        /// Returns a copy of the keys, so a caller can purge entries while iterating it, as
        /// PurgeAll does.
        /// </summary>
        public IEnumerable<TKey> GetKeys()
        {
            using (this.WithReadLock())
            {
                return _store.Keys.ToList();
            }
        }
        /// <summary>
        /// As an iterator, this takes the read lock when enumeration starts and keeps it until the
        /// enumerator finishes or is disposed.
        /// </summary>
        internal IEnumerable<TValue> GetValues()
        {
            using (this.WithReadLock())
            {
                foreach (var v in _store.Values)
                    yield return v.Value;
            }
        }

        /// <summary>
        /// Each key is purged under its own lock, so the loop as a whole is not atomic with other
        /// threads' changes.
        /// </summary>
        public void PurgeAll()
        {
            foreach (var key in this.GetKeys())
                this.Purge(key);
        }

        protected virtual void OnPurgeItem(CacheNode<TKey, TValue> node)
        {
            if (PurgeItem != null)
                PurgeItem(this, new PurgeItemEventArgs(node));
        }

        protected virtual void OnFetchItem(TKey nodekey, out TValue nodeValue)
        {
            var args = new FetchItemEventArgs(nodekey);

            if (FetchItem != null)
                FetchItem(this, args);

            nodeValue = args.Value;
        }

        /// <summary>
        /// Purges nodes in the order the node type's comparison sorts them, stopping once the space
        /// left is at most targetSpace. If that is never reached, every node is purged.
        /// </summary>
        private void PurgeSpace(long targetSpace)
        {
            var sorted = _store.Values.ToList();
            sorted.Sort();

            long spaceLeft = _spaceUsed;
            foreach (var item in sorted)
            {
                var spaceUsed = item.SpaceUsed;
                this.Purge(item.Key);
                spaceLeft -= spaceUsed;
                if (spaceLeft <= targetSpace)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The returned object releases the lock when disposed, so callers scope it with using.
        /// </summary>
        private IDisposable WithReadLock()
        {
            _lock.AcquireReaderLock(DefaultConcurrencyTimeout);
            return new DisposeAction<bool>(b => _lock.ReleaseReaderLock(), false);
        }

        /// <summary>
        /// If this thread holds a read lock, the lock is upgraded and disposal downgrades back to
        /// the read lock using the cookie. Otherwise a plain write lock is taken and released.
        /// </summary>
        private IDisposable WithWriteLock()
        {
            if (_lock.IsReaderLockHeld)
            {
                var upgrade = _lock.UpgradeToWriterLock(DefaultConcurrencyTimeout);
                return new DisposeAction<LockCookie>(c => _lock.DowngradeFromWriterLock(ref c), upgrade);
            }
            else
            {
                _lock.AcquireWriterLock(DefaultConcurrencyTimeout);
                return new DisposeAction<bool>(_ => _lock.ReleaseWriterLock(), false);
            }
        }

        /// <summary>
        /// Copies the nodes under the read lock, then yields pairs from the copy. The lock stays
        /// held until enumeration ends or the enumerator is disposed.
        /// </summary>
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            using (this.WithReadLock())
            {
                var items = _store.Values.ToList();
                foreach (var item in items)
                {
                    yield return new KeyValuePair<TKey, TValue>(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Returns the generic enumerator, so the items are KeyValuePair values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return (this as IEnumerable<KeyValuePair<TKey, TValue>>).GetEnumerator();
        }

        internal PoolStats FetchStats()
        {
            return new PoolStats(this);
        }

        /// <summary>
        /// Snapshot of count, space, counters and keys taken when FetchStats runs; later cache
        /// changes do not alter it.
        /// </summary>
        internal struct PoolStats
        {
            public readonly int ItemsCount;
            public readonly long Size;
            public readonly long HitCount;
            public readonly long MissedHitsCount;
            public readonly IList<TKey> KeysInPool;

            internal PoolStats(GenericCache<TKey, TValue, TCacheNodeFactory> pool)
            {
                ItemsCount = pool.Count;
                Size = pool.SpaceUsed;
                HitCount = pool._cacheHitCount;
                MissedHitsCount = pool._cacheMissCount;
                KeysInPool = pool.GetKeys().ToList().AsReadOnly();
            }
        }

        public sealed class PurgeItemEventArgs : EventArgs
        {

            internal PurgeItemEventArgs(CacheNode<TKey, TValue> node)
            {
                if (node == null)
                    throw new ArgumentNullException("node");
                this.Node = node;
            }
            public CacheNode<TKey, TValue> Node { get; private set; }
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

            /// <summary>
            /// Set by a FetchItem handler. It stays default(TValue) when no handler sets it, and
            /// GetValue then returns it without caching.
            /// </summary>
            public TValue Value { get; set; }
        }
    }
}
