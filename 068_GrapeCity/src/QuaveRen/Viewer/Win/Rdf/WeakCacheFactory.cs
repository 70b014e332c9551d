/*
 * Builds items on demand from a key and caches them through weak references. A cached item can be
 * collected once nothing else holds it, and it is rebuilt on the next lookup. Dispose disposes
 * each still-live item that implements IDisposable, then empties the cache.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal class WeakCacheFactory<TKey, TItem> : IDisposable
	{
		private readonly Func<TKey, TItem> _getItem;

		private readonly Dictionary<TKey, WeakReference> _cache = new Dictionary<TKey, WeakReference>();

		public TItem this[TKey key]
		{
			get
			{
				WeakReference value;
				// For a missing or collected entry, the factory builds a new item and it replaces
				// the old entry.
				if (_cache.TryGetValue(key, out value) && value.IsAlive)
				{
					return (TItem)value.Target;
				}
				TItem item = _getItem(key);
				_cache[key] = new WeakReference(item);
				return item;
			}
		}

		public WeakCacheFactory(Func<TKey, TItem> getItem)
		{
			_getItem = getItem;
		}

		public void Dispose()
		{
			foreach (WeakReference value in _cache.Values)
			{
				if (value.IsAlive)
				{
					(value.Target as IDisposable)?.Dispose();
				}
			}
			_cache.Clear();
		}
	}
}
