/*
 * Caches factory-made items by key through weak references. The garbage collector may reclaim
 * items nobody else holds, and the indexer then recreates them on the next request. Dead entries
 * stay in the dictionary until their key is requested again or Dispose runs.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  internal class WeakCacheFactory<TKey, TItem> : IDisposable
  {
    private readonly Dictionary<TKey, WeakReference> _cache = new Dictionary<TKey, WeakReference>();
    private readonly Func<TKey, TItem> _getItem;

    public WeakCacheFactory(Func<TKey, TItem> getItem)
    {
      _getItem = getItem;
    }

    public TItem this[TKey key]
    {
      get
      {
        if (_cache.TryGetValue(key, out WeakReference weakRef) && weakRef.IsAlive)
        {
          return (TItem) weakRef.Target;
        }

        var item = _getItem(key);
        _cache[key] = new WeakReference(item);
        return item;
      }
    }

    #region Implementation of IDisposable

    /// <inheritdoc />
    public void Dispose()
    {
      // Disposes only items that are still alive and implement IDisposable; collected ones are
      // skipped, and the cache is emptied afterwards.
      foreach (var weakRef in _cache.Values)
      {
        if (!weakRef.IsAlive)
        {
          continue;
        }

        if (weakRef.Target is IDisposable disposable)
        {
          disposable.Dispose();
        }
      }
      _cache.Clear();
    }
    #endregion
  }
}
