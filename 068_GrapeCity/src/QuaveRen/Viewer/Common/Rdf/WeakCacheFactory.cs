using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	/// <summary>
	/// A caching factory where values are <see cref="WeakReference"/>d
	/// so that the GC may collect cached objects that are no longer used elsewhere.
	/// </summary>
	/// <typeparam name="TKey">Type of the key.</typeparam>
	/// <typeparam name="TItem">Type of the item.</typeparam>
	internal class WeakCacheFactory<TKey, TItem> : IDisposable
	{
		private readonly Func<TKey, TItem> _getItem;
		private readonly Dictionary<TKey, WeakReference> _cache = new Dictionary<TKey, WeakReference>();

		/// <summary>
		/// Initializes new instance of <see cref="WeakCacheFactory{TKey, TItem}"/>.
		/// </summary>
		/// <param name="getItem">The delegate that is used to fill the cache.</param>
		/// <remarks>
		/// To avoid a memory leak the argument of <paramref name="getItem"/> shouldn't be a reference to the instance of <see cref="WeakCacheFactory{TKey, TItem}"/> itself.
		/// </remarks>
		public WeakCacheFactory(Func<TKey, TItem> getItem)
		{
			_getItem = getItem;
		}

		/// <summary>
		/// Gets an item from the cache. If the item is missing or has been collected, it is created with the <c>getItem</c> delegate.
		/// </summary>
		/// <param name="key">The cache key.</param>
		public TItem this[TKey key]
		{
			get
			{
				// The entry can be collected between the IsAlive check and the Target read, so the
				// cast may yield null for a dead item.
				if (_cache.TryGetValue(key, out var weakReference) && weakReference.IsAlive)
					return (TItem) weakReference.Target;

				var item = _getItem(key);
				// Overwrites a dead or missing entry; dead entries are otherwise never removed, so
				// keys accumulate until Dispose.
				_cache[key] = new WeakReference(item);

				return item;
			}
		}

		/// <summary>
		/// Disposes all alive cache items that are <see cref="IDisposable"/> and clears the cache.
		/// </summary>
		public void Dispose()
		{
			foreach (var item in _cache.Values)
			{
				// Collected or non-disposable targets are skipped; only items still alive are
				// disposed.
				if (!(item.IsAlive && item.Target is IDisposable disposableTarget))
					continue;

				disposableTarget.Dispose();
			}

			_cache.Clear();
		}
	}
}
