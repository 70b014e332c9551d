/*
 * Presents an int-indexed source collection as a sequence of mapped values, producing each value
 * through mapItem and keeping results in a GenericCache keyed by position. Change events from the
 * source purge the affected positions before they are re-raised to this map's own subscribers, and
 * purged values are handed to releaseItem. Count and enumeration follow the source, while values
 * are read through the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.Viewer.Common.Implementation
{
	public class CachedMap<TSource, TValue> : INotificationCollection<TValue> where TSource : class, INotifyCollectionChanged, ICollection<int>
	{
		private const double CacheFillFactor = 0.7;
		private readonly TSource _collection;
		private readonly GenericCache<int, TValue, CacheNodeFactory> _cache;


		public CachedMap(long capacity, TSource collection, Func<int, TValue> mapItem, Action<int, TValue> releaseItem)
		{
			if (collection == null) throw new ArgumentNullException("collection");
			_collection = collection;
			_cache = new GenericCache<int, TValue, CacheNodeFactory>(CacheFillFactor, capacity);
			// The fetch handler fills a key's value with mapItem, and the purge handler passes
			// each removed node's key and value to releaseItem.
			_cache.FetchItem += delegate(object sender, GenericCache<int, TValue, CacheNodeFactory>.FetchItemEventArgs args)
			{
				args.Value = mapItem(args.Key);
			};
			_cache.PurgeItem += delegate(object sender, GenericCache<int, TValue, CacheNodeFactory>.PurgeItemEventArgs args)
			{
				releaseItem(args.Node.Key, args.Node.Value);
			};
			collection.CollectionChanged += CollectionOnCollectionChanged;
		}


		void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			NotifyCollectionChangedAction action;
			action = args.Action;
			// Move, and any other action not listed, skips the purging and only forwards the
			// event.
			switch (action)
			{
				case NotifyCollectionChangedAction.Reset:
					ClearCache();
					break;
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
					// Insertion or removal shifts every later position, so all cached values at or
					// after the change point are dropped to keep keys aligned with positions.
					_cache.GetKeys().Where(i => i >= args.NewStartingIndex).ForEach(i => _cache.Purge(i));
					break;
				case NotifyCollectionChangedAction.Replace:
					// Replace leaves other positions unchanged, so only that one entry is dropped.
					_cache.Purge(args.NewStartingIndex);
					break;
			}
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
				// Only the upper bound is checked against the source count; for example, with
				// Count 5, index 5 throws.
				if (index >= Count)
				{
					throw new IndexOutOfRangeException("index");
				}
				return _cache[index];
			}
		}

		public void RaiseItemChanged(int index)
		{
			var item = _cache[index];
			RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, index));
		}

		public void Refresh()
		{
			// Raises a change event for each position currently cached, not for every index of the
			// source.
			foreach (var index in _cache.GetKeys())
			{
				RaiseItemChanged(index);
			}
		}

		public int Count
		{
			get { return _collection.Count; }
		}

		#region Implementation of INotificationCollection<TValue>

		private NotifyCollectionChangedEventHandler _notifyCollectionChangedEventHandler;
		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add { _notifyCollectionChangedEventHandler += value; }
			remove { _notifyCollectionChangedEventHandler -= value; }
		}

		#endregion

		private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			// Copying the delegate first means the null check and the call use the same handler
			// list.
			var collectionChanged = _notifyCollectionChangedEventHandler;
			if (collectionChanged != null) collectionChanged(this, args);
		}
		public void Dispose()
		{
			ClearCache();
		}
		#region Implementation of IEnumerable

		public IEnumerator<TValue> GetEnumerator()
		{
			// Count is re-read on each step, so the loop follows the source's current size.
			for (var i = 0; i < Count; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Each node reports a space cost of 1.
		/// </summary>
		class Node : CacheNode<int, TValue>
		{
			public Node(int key, TValue value)
				: base(key, value)
			{
			}

			public override int SpaceUsed
			{
				get
				{
					return 1;
				}
			}
		}

		class CacheNodeFactory : GrapeCity.Viewer.Common.Implementation.CacheNodeFactory<int, TValue>
		{
			/// <summary>
			/// Lets the cache build Node instances for this map's entries.
			/// </summary>
			public override CacheNode<int, TValue> CreateNew(int key, TValue node)
			{
				return new Node(key, node);
			}
		}

	}
}
