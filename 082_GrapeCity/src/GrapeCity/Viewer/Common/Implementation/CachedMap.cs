/*
 * Presents a collection of integers as an indexed, read-only sequence of values that are produced
 * on demand and kept in a bounded cache. On a miss the cache calls the supplied mapping function,
 * and when it purges an entry it calls the release callback, so the caller both creates and cleans
 * up values. When the source collection changes, cached entries that may now be stale are purged
 * and the same event is passed on to this object's listeners. Cache nodes count how often they are
 * touched, and that count orders them.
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
        private const double CacheFillFactor = 0.7;

		private class PoolNode : CacheNode<int, TValue>
		{
			public PoolNode(int key, TValue value) : base(key, value) {}

			/// <summary>
			/// Each entry reports one unit of space, the same as the base node.
			/// </summary>
			public override int SpaceUsed => 1;
		}

		private class PoolNodeFactory : CacheNodeFactory<int, TValue>
		{
			public override CacheNode<int, TValue> CreateNew(int key, TValue node)
			{
				return new PoolNode(key, node);
			}
		}

        private readonly TSource _collection;
		private readonly GenericCache<int, TValue, PoolNodeFactory> _cache;

        public CachedMap(long capacity, TSource collection, Func<int, TValue> mapItem, Action<int, TValue> releaseItem)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            _collection = collection;
            _cache = new GenericCache<int, TValue, PoolNodeFactory>(CacheFillFactor, capacity);
			
			// Misses are filled by mapping the index, and purged values go to releaseItem so the
			// caller can free them.
			_cache.FetchItem += (sender, args) => { args.Value = mapItem(args.Key); };
			_cache.PurgeItem += (sender, args) => { releaseItem(args.Node.Key, args.Node.Value); };

			collection.CollectionChanged += CollectionOnCollectionChanged;
        }

        private void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    ClearCache();
                    break;
                // An insert or removal shifts later positions, so cached keys at or after the
                // change point are dropped: with keys 2, 4 and 7 cached, an add at 4 leaves only
                // 2. For a removal the standard event arguments set NewStartingIndex to -1, so
                // every cached entry is purged.
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    _cache.GetKeys()
                       .Where(i => i >= args.NewStartingIndex)
                       .ForEach(i => _cache.Purge(i));
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // A replaced item keeps its position, so only that one entry is dropped.
                    _cache.Purge(args.NewStartingIndex);
                    break;
            }

            // Listeners are notified after the purge, so a read made inside a handler fetches a
            // fresh value.
            RaiseCollectionChanged(args);
        }

        public void ClearCache()
        {
            _cache.PurgeAll();
        }

        public TValue this[int index]
        {
            get
            {
                // The bound is the source count, not the cache contents, so an index that is not
                // cached is fetched.
                if (index >= Count)
                    throw new IndexOutOfRangeException("index");
                return _cache[index];
            }
        }

        public void RaiseItemChanged(int index)
        {
            // This read may fetch the item into the cache before the Replace notice is raised.
            var item = _cache[index];
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, index));
        }

        public void Refresh()
        {
            // Only indices that are currently cached are reported as changed.
            foreach (var index in _cache.GetKeys())
            {
                RaiseItemChanged(index);
            }
        }

        public int Count
        {
            get { return _collection.Count; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, args);
        }

        public void Dispose()
        {
            // Purging everything sends each cached value to releaseItem.
            ClearCache();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            // Goes through the indexer, so enumeration fetches every element and may fill the
            // cache.
            for (int index = 0; index<Count; index++)
            {
                yield return this[index];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
	}

	/// <summary>
	/// The usage count starts at 1 and only ever rises through Touch.
	/// </summary>
	public class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey, TValue>>
	{
		public CacheNode(TKey key, TValue value)
		{
			_usageCount = 1;
			Key = key;
			Value = value;
		}

		private int _usageCount;

		public TKey Key { get; private set; }
		public TValue Value { get; private set; }

		public virtual int SpaceUsed => 1;

		public int CompareTo(CacheNode<TKey, TValue> other)
		{
			// A null other counts as zero uses, so any node ranks above it.
			return _usageCount.CompareTo(other?._usageCount ?? 0);
		}

		public virtual void Touch()
		{
			// Interlocked keeps concurrent touches from losing increments.
			System.Threading.Interlocked.Increment(ref _usageCount);
		}
	}

	public abstract class CacheNodeFactory<TKey, TValue>
	{
		public virtual CacheNode<TKey, TValue> CreateNew(TKey key, TValue node)
		{
			return new CacheNode<TKey, TValue>(key, node);
		}
	}
}
