/*
 * Caches factory-built items per key but holds them only through weak references, so the garbage
 * collector can reclaim unused items and the indexer rebuilds them on demand. Dispose disposes the
 * still-live items that implement IDisposable and then empties the cache.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	internal class WeakCacheFactory<TKey, TItem> : IDisposable
	{
		private readonly Func<TKey, TItem> _getItem;
		private readonly Dictionary<TKey, WeakReference> _cache = new Dictionary<TKey, WeakReference>();

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		public WeakCacheFactory(Func<TKey, TItem> getItem)
		{
			_getItem = getItem;
		}

		public TItem this[TKey key]
		{
			[SuppressMessage(
				"Microsoft.Design",
				"CA1062:Validate arguments of public methods",
				MessageId = "0",
				Justification = "No need.")]
			get
			{
				WeakReference f;
				// A collected target counts as a miss; the stale entry is overwritten below rather
				// than removed.
				if (_cache.TryGetValue(key, out f) && f.IsAlive)
					return (TItem)f.Target;

				var result = _getItem(key);
				_cache[key] = new WeakReference(result);
				return result;
			}
		}

		public void Dispose()
		{
			foreach (var value in _cache.Values)
			{
				if (!value.IsAlive)
					continue;
				var target = value.Target as IDisposable;
				target?.Dispose();
			}

			_cache.Clear();
		}
	}
}
