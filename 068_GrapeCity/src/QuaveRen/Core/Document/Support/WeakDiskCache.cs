/*
 * Caches pages by Guid in memory and moves purged pages to a disk cache, keeping a weak reference
 * to each so it can still be returned while not yet collected. On purge, a page is written to disk
 * unless disk already holds that page at the same or a newer generation. On fetch, a live weak
 * reference is tried first, then the disk cache.
 */
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal sealed class WeakDiskCache<T> : GenericCache<Guid, T> where T : Page
	{
		private sealed class UnitCacheNode<T> : CacheNode<Guid, T> where T : Page
		{
			public UnitCacheNode(Guid key, T node)
				: base(key, node)
			{
			}

			/// <summary>
			/// Each node counts as one unit, so the base capacity is a count of pages.
			/// </summary>
			public override long SpaceUsed
			{
				get
				{
					return 1L;
				}
			}
		}

		internal sealed class WeakCacheNodeFactory<T> : CacheNodeFactory<Guid, T> where T : Page
		{
			public static readonly CacheNodeFactory<Guid, T> Instance = new WeakCacheNodeFactory<T>();

			private WeakCacheNodeFactory()
			{
			}

			public override CacheNode<Guid, T> CreateNew(Guid key, T node)
			{
				return new UnitCacheNode<T>(key, node);
			}
		}

		private readonly IDictionary<Guid, WeakReference> _weakReferences = new Dictionary<Guid, WeakReference>();

		private readonly DiskCache<Guid, T> _diskCache;

		private readonly IDictionary<Guid, int> _generations = new Dictionary<Guid, int>();

		/// <summary>
		/// Without a disk cache the capacity is far larger, since purging then throws.
		/// </summary>
		public WeakDiskCache(DiskCache<Guid, T> cache)
			: base(0.7, (cache == null) ? 1000000 : 100, WeakCacheNodeFactory<T>.Instance)
		{
			_diskCache = cache;
		}

		protected override void OnPurgeItem(CacheNode<Guid, T> node)
		{
			base.OnPurgeItem(node);
			T value = node.Value;
			if (_diskCache == null)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(36556));
			}
			_weakReferences[node.Key] = new WeakReference(value);
			if (_diskCache.Contains(node.Key))
			{
				// Rewrites only for a newer generation: recorded 3 and page 3 skips; page 4
				// replaces.
				if (!IsNewerGeneration(node.Key, value))
				{
					return;
				}
				_diskCache.Remove(node.Key);
			}
			_diskCache.Add(node.Key, value);
			_generations[node.Key] = value.Generation;
		}

		private bool IsNewerGeneration(Guid id, T newItem)
		{
			if (_generations.TryGetValue(id, out int value))
			{
				return value < newItem.Generation;
			}
			// With no generation recorded, the page is treated as newer and written.
			return true;
		}

		protected override void OnFetchItem(Guid key, out T value)
		{
			base.OnFetchItem(key, out value);
			if (_weakReferences.TryGetValue(key, out WeakReference weakReference))
			{
				if (weakReference.Target is T target)
				{
					value = target;
					return;
				}
			}
			// Reached when the weak reference is absent or its page was collected.
			if (_diskCache != null)
			{
				value = _diskCache.Get(key);
				// Refreshes the weak reference so later fetches skip the disk while the page stays
				// alive.
				_weakReferences[key] = new WeakReference(value);
			}
		}
	}
}
