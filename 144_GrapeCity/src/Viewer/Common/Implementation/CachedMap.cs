/*
 * Exposes a source collection as a read-only list of values mapped from each index and kept in a
 * bounded cache; only the source's Count and change notifications are used, never its elements.
 * The cache's FetchItem event is answered with mapItem and its PurgeItem event with releaseItem.
 * Changes in the source purge the affected cached positions before being re-raised to this
 * collection's listeners.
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
    private readonly GenericCache<int, TValue, PoolNodeFactory> _cache;

    public CachedMap(long capacity, TSource collection, Func<int, TValue> mapItem, Action<int, TValue> releaseItem)
    {
      if (collection == null) throw new ArgumentNullException("collection");
      _collection = collection;
      _cache = new GenericCache<int, TValue, PoolNodeFactory>(CacheFillFactor, capacity);
      _cache.FetchItem += (sender, args) => { args.Value = mapItem(args.Key); };
      _cache.PurgeItem += (sender, args) => { releaseItem(args.Node.Key, args.Node.Value); };
      collection.CollectionChanged += CollectionOnCollectionChanged;
    }

    private void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
      switch (args.Action)
      {
        // Reset can change anything, so all cached values are dropped.
        case NotifyCollectionChangedAction.Reset:
          ClearCache();
          break;
        case NotifyCollectionChangedAction.Add:
        case NotifyCollectionChangedAction.Remove:
          // Every cached position at or after the change is dropped, since insertion or removal
          // shifts the later items to new positions.
          _cache.GetKeys().Where(i => i >= args.NewStartingIndex).ForEach(i => _cache.Purge(i));
          break;
        case NotifyCollectionChangedAction.Replace:
          // Replace keeps positions, so only the value at the starting index is dropped.
          _cache.Purge(args.NewStartingIndex);
          break;
      }
      // Forwarded after purging, so listeners that read back find no stale cached value for the
      // changed positions.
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
        // Only the upper bound is checked: with Count 10, index 10 throws, while a negative index
        // is passed on to the cache.
        if (index >= Count)
          throw new IndexOutOfRangeException("index");
        return _cache[index];
      }
    }

    /// <summary>
    /// Announces the value at index as replaced, sending the cache's current value as the new item.
    /// </summary>
    public void RaiseItemChanged(int index)
    {
      var item = _cache[index];
      RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, index));
    }

    public void Refresh()
    {
      // Only positions currently in the cache are announced.
      foreach (var i in _cache.GetKeys())
      {
        RaiseItemChanged(i);
      }
    }

    public int Count
    {
      get { return _collection.Count; }
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;
    private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
      NotifyCollectionChangedEventHandler handler = CollectionChanged;
      if (handler != null)
        handler(this, args);
    }

    public void Dispose()
    {
        ClearCache();
    }

    private class PoolNode : CacheNode<int, TValue>
    {
      public PoolNode(int key, TValue value)
        : base(key, value)
      {
      }

      /// <summary>
      /// Each pooled value reports one unit of space, as the base node does.
      /// </summary>
      public override int SpaceUsed
      {
        get { return 1; }
      }
    }

    #region IEnumerable methods

    public IEnumerator<TValue> GetEnumerator()
    {
      // Goes through the indexer, so each item is served by the cache, and Count is re-read each
      // step.
      for (var index = 0; index < Count; index++)
      {
        yield return this[index];
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    #endregion

    private class PoolNodeFactory : CacheNodeFactory<int, TValue>
    {
      //node is an item value
      public override CacheNode<int, TValue> CreateNew(int key, TValue node)
      {
        return new PoolNode(key, node);
      }
    }
  }
}
