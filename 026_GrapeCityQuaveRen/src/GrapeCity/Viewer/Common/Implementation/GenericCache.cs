using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Pool for implementing cache mechanism. 
    /// </summary>
    /// <typeparam name="TKey">Type of keys.</typeparam>
    /// <typeparam name="TValue">Type of values.</typeparam>
    /// <typeparam name="TCacheNodeFactory">The type of the cache node factory.</typeparam>
    public class GenericCache<TKey, TValue, TCacheNodeFactory>: IEnumerable<KeyValuePair<TKey,TValue>>
        where TCacheNodeFactory : CacheNodeFactory<TKey, TValue>, new() 
    {
        private readonly IDictionary<TKey, CacheNode<TKey, TValue>> _store;
        private readonly double _fillFactor;
        private readonly long _capacity;  
        #region Statistics

        private long _spaceUsed;
        private long _cacheHitCount;
        private long _cacheMissCount;

        #endregion

        private readonly ReaderWriterLock _lock = new ReaderWriterLock();

        private static readonly TCacheNodeFactory __nodeFactory = new TCacheNodeFactory();

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericCache{TKey,TValue,TCacheNodeFactory}"/> class.
        /// </summary>
        /// <param name="fillFactor">
        ///     The fraction of <see cref="Capacity"/> that is occupied 
        ///     after a call to Purge().</param>
        /// <param name="capacity">The cache capacity.</param>
        /// <exception cref="ArgumentException"><paramref name="fillFactor"/> is not in [0,1].</exception>
        public GenericCache(double fillFactor, long capacity)
        {
            if (fillFactor > 1 || fillFactor < 0)
        {
                throw new ArgumentException("FillFactor");
        }
        _store = new Dictionary<TKey, CacheNode<TKey, TValue>>();
            _fillFactor = fillFactor;
        _capacity = capacity;
        }

        #region Events

        /// <summary>
        /// Occurs when a node is purged from the pool.
        /// </summary>
        public event EventHandler<PurgeItemEventArgs> PurgeItem;

        /// <summary>
        /// Occurs when a node cannot be found in the cache. It must produce the object to fit in the cache or null.
        /// </summary>
        public event EventHandler<FetchItemEventArgs> FetchItem;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the fill factor.
        /// </summary>
        /// <value>The fill factor.</value>
        public double FillFactor
        {
            get { return _fillFactor; }
        }

        /// <summary>
        /// Gets the cache capacity.
        /// </summary>
        /// <value>The allocated capacity of the pool.</value>
        public long Capacity
        {
            get { return _capacity; }
        }

        /// <summary>
        /// Gets the current space consumption.
        /// </summary>
        /// <value>The space used in the pool.</value>
        public long SpaceUsed
        {
            get
            {
                return _spaceUsed;
            }
        }

        /// <summary>
        /// Gets the number of nodes in the cache.
        /// </summary>
        /// <value>The number of nodes in the cache.</value>
        public int Count
        {
            get
            {
                return _store.Count;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the specified node to the pool.
        /// </summary>
        /// <param name="k">The node key.</param>
        /// <param name="v">The node.</param>
        /// <seealso cref="Purge"/>
        /// <seealso cref="Remove"/>
        public void Add(TKey k, TValue v)
        {
            // multiple readers but single writer
            using (WithWriteLock())
            {
                // Replacing an existing key first removes it without raising PurgeItem, so its
                // space is not counted twice.
                if (ContainsKey(k))
                {
                    Remove(k);
                }

                // Space is taken from the node the factory builds, not from the value, so the
                // factory's node type decides how much room each entry costs.
                var node = __nodeFactory.CreateNew(k, v);

                // make sure there is enough room for the new guy
                if (_spaceUsed + node.SpaceUsed > _capacity)
                {
                    // aim to fill cache to FillFactor full
                    var targetRootSpace = (long)(_capacity * _fillFactor);

                    // but at least enough that the new node fits
                    var targetSpaceUsed = Math.Min(_capacity - node.SpaceUsed, targetRootSpace);
                    PurgeSpace(targetSpaceUsed);
                }

                // add the new node
                _store[k] = node;

                // update the space utilization
                _spaceUsed += node.SpaceUsed;
            }
        }

        /// <summary>
        /// Purges the specified node from the pool.
        /// The <see cref="PurgeItem"/> event will be raised.
        /// </summary>
        /// <param name="k">The node key.</param>
        /// <seealso cref="Add"/>
        /// <seealso cref="Remove"/>
        public void Purge(TKey k)
        {
            RemoveItem(k, true);
        }

        /// <summary>
        /// Removes the specified node from the pool.
        /// The <see cref="PurgeItem"/> event will NOT be raised.
        /// </summary>
        /// <param name="k">The node key.</param>
        /// <seealso cref="Add"/>
        /// <seealso cref="Purge"/>
        /// <seealso cref="Clear"/>
        public void Remove(TKey k)
        {
            RemoveItem(k, false);
        }

        /// <summary>
        /// Clears the cache.
        /// <para>Unlike <see cref="Remove"/> or <see cref="Purge"/>, it takes O(1) time.</para>
        /// </summary>
        public void Clear()
        {
            // This takes the write lock and raises no PurgeItem events; use PurgeAll when handlers
            // must see each evicted node.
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
                if (!ContainsKey(k)) return;

                // PurgeItem fires while the write lock is still held and before the node leaves
                // the store, so a handler still finds the key present.
                var removing = _store[k];
                var spaceFreed = removing.SpaceUsed;
                if (purging)
                {
                    OnPurgeItem(removing);
                }
                _spaceUsed -= spaceFreed;
                _store.Remove(k);
            }
        }

        /// <summary>
        /// Touches the specified node.
        /// </summary>
        /// <param name="k">The node key.</param>
        public void Touch(TKey k)
        {
            // Touch only updates the node's own state under a read lock; the dictionary itself is
            // not changed.
            using (WithReadLock())
            {
                CacheNode<TKey, TValue> n;
                if (_store.TryGetValue(k, out n))
                {
                    n.Touch();
                }
            }
        }

        /// <summary>
        /// Get specified cache item's value.
        /// If item of given key is not in cache, then <see cref="FetchItem"/> is called. Client should define handler for this event and in it store value 
        /// of fetched object in <see cref="FetchItemEventArgs.Value"/> property of event args or set it to null if value is not found.
        /// </summary>
        /// <param name="k">Cached item key</param>
        /// <returns>Cached item content.</returns>
        public TValue GetValue(TKey k)
        {
            using (WithReadLock())
            {
                // This counter is raised on every lookup, misses included, so the hit count equals
                // the total number of lookups.
                Interlocked.Increment(ref _cacheHitCount);
                if (_store.ContainsKey(k))
                {
                    // Touching on a hit is what moves the node later in the sort order that
                    // PurgeSpace uses, which gives least-recently-used eviction.
                    Touch(k);
                    return _store[k].Value;
                }
                else
                {
                    // The read lock is upgraded rather than released, so the fetch and add happen
                    // without any other writer in between.
                    using (WithWriteLock())
                    {
                        Interlocked.Increment(ref _cacheMissCount);

                        TValue nodeValue;
                        this.OnFetchItem(k, out nodeValue);

                        // Fetched nulls and default values are returned but not cached, so a miss
                        // that yields nothing is fetched again on the next lookup.
                        if (nodeValue != null && !nodeValue.Equals(default(TValue)))
                        {
                            Add(k, nodeValue);
                        }
                        return nodeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <typeparamref name="TValue"/> with the specified k.
        /// </summary>
        /// <value></value>
        public TValue this[TKey k]
        {
            get
            {
                return GetValue(k);
            }
        }

        /// <summary>
        /// Determines whether the cache contains a node with the specified key.
        /// </summary>
        /// <param name="k">The node key.</param>
        /// <returns><c>true</c> if the node is in the cache; otherwise <c>false</c>.</returns>
        public bool ContainsKey(TKey k)
        {
            using (WithReadLock())
            {
                return _store.ContainsKey(k);
            }
        }

        /// <summary>
        /// Gets all node keys.
        /// </summary>
        /// <returns>A sequence of node keys.</returns>
        public IEnumerable<TKey> GetKeys()
        {
            using (WithReadLock())
            {
                return _store.Keys.ToList();
            }
        }

        /// <summary>
        /// The read lock is held until the caller finishes or disposes the enumeration, not just
        /// while this method runs.
        /// </summary>
        internal IEnumerable<TValue> GetValues()
        {
            using (WithReadLock())
            {
                foreach (var cacheNode in _store.Values)
                {
                    yield return cacheNode.Value;
                }
            }
        }

        /// <summary>
        /// Purges all nodes.
        /// </summary>
        public void PurgeAll()
        {
            // Keys are copied first because purging changes the store while the loop runs.
            foreach (var key in GetKeys())
            {
                Purge(key);
            }
        }

        /// <summary>
        /// Raises the <see cref="PurgeItem"/> event.
        /// </summary>
        /// <param name="node">The node that is being purged.</param>
        protected virtual void OnPurgeItem(CacheNode<TKey, TValue> node)
        {
            if (PurgeItem != null)
            {
                PurgeItem(this, new PurgeItemEventArgs(node));
            }
        }

        /// <summary>
        /// Raises the <see cref="FetchItem"/> event.
        /// </summary>
        /// <param name="nodekey">The node that is being fetched.</param>
        /// <param name="nodeValue">Produced object of given key.</param>
        protected virtual void OnFetchItem(TKey nodekey, out TValue nodeValue)
        {
            var eventArgs = new FetchItemEventArgs(nodekey);
            if (FetchItem != null)
            {
                FetchItem(this, eventArgs);
            }

            nodeValue = eventArgs.Value;
        }

        private void PurgeSpace(long targetSpace)
        {
            // Nodes are sorted by their own comparison, and eviction starts from the first node
            // after the sort.
            var byTime = _store.Values.ToList();
            byTime.Sort();

            var spaceUsed = _spaceUsed;
            foreach (var node in byTime)
            {
                var negative = node.SpaceUsed;
                Purge(node.Key);
                spaceUsed -= negative;
                // Purging stops as soon as the running total reaches the target, so only as many
                // of the first nodes as needed are removed.
                if (spaceUsed <= targetSpace)
                {
                    return;
                }
            }
        }

        private IDisposable WithReadLock()
        {
            // Each acquire waits up to 10000 ms; ReaderWriterLock throws ApplicationException on
            // timeout instead of returning.
            _lock.AcquireReaderLock(10000);
            return new DisposeAction<bool>(b => _lock.ReleaseReaderLock(), false);
        }

        private IDisposable WithWriteLock()
        {
            // Asking for a write lock while a read lock is held on this thread upgrades it, and
            // disposing downgrades it back, which keeps the nested reader scope in GetValue valid.
            if (_lock.IsReaderLockHeld)
            {
                LockCookie cookie = this._lock.UpgradeToWriterLock(10000);
                return new DisposeAction<LockCookie>(c => _lock.DowngradeFromWriterLock(ref c), cookie);
            }
            _lock.AcquireWriterLock(10000);
            return new DisposeAction<bool>(_ => _lock.ReleaseWriterLock(), false);
        }

        #endregion

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            using (WithReadLock())
            {
                // The values are copied under the lock, but the lock stays held until enumeration
                // ends.
                var localCopy = _store.Values.ToList();
                foreach (var cacheNode in localCopy)
                {
                    yield return new KeyValuePair<TKey, TValue>(cacheNode.Key, cacheNode.Value);
                }
            }
        }

        /// <inheritdoc/>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        /// <summary>
        /// Event data provided for <see cref="GenericCache{TKey, TValue, TCacheNodeFactory}.PurgeItem"/> event.
        /// </summary>
        /// <seealso cref="EventArgs" />
        public sealed class PurgeItemEventArgs : EventArgs
        {
            internal PurgeItemEventArgs(CacheNode<TKey, TValue> node)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("node");
                }
                Node = node;
            }

            /// <summary>
            /// Gets the node that is being purged from the cache.
            /// </summary>
            /// <value>The cache node.</value>
            public CacheNode<TKey, TValue> Node { get; private set; }
        }

        /// <summary>
        /// Event data provided for <see cref="GenericCache{TKey, TValue, TCacheNodeFactory}.FetchItem"/> event.
        /// </summary>
        /// \ingroup Pooling
        /// <seealso cref="EventArgs" />
        public sealed class FetchItemEventArgs : EventArgs
        {
            internal FetchItemEventArgs(TKey key)
            {
                Key = key;
                Value = default(TValue);
            }

            /// <summary>
            /// Cached element key.
            /// </summary>
            public TKey Key { get; private set; }

            /// <summary>
            /// Cached element obtained during event handling. 
            /// </summary>
            public TValue Value { get; set; }

            /// <summary>
            /// Empty <see cref="FetchItemEventArgs"/>.
            /// </summary>
            public static readonly FetchItemEventArgs Empty = new FetchItemEventArgs(default(TKey));
        }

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
                // The keys are copied so the stats stay fixed even if the cache changes
                // afterwards.
                KeysInPool = pool.GetKeys().ToList().AsReadOnly();

            }
        }

        internal PoolStats FetchStats()
        {
            return new PoolStats(this);
        }
    }
}
