/*
 * Keeps key-to-node entries in a dictionary behind a ReaderWriterLock, while a policy object keeps
 * a running total of space used and item count. Add builds a node through the factory and counts
 * it; when the total goes over capacity, nodes are purged in their sort order until the new node
 * fits under the purge target. GetValue returns a stored value, or else raises FetchItem, caches a
 * non-default result and returns it. Purge raises PurgeItem before dropping a node, while Remove
 * drops it silently, and FetchStats returns a snapshot of counters and keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Document.Support;

// ReSharper disable UnusedTypeParameter

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
  internal class GenericCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
  {
    private readonly ReaderWriterLock _lock = new ReaderWriterLock();
    /// <summary>
    /// Each node carries its key, value and SpaceUsed; the policy totals must always match the
    /// nodes held here.
    /// </summary>
    private readonly IDictionary<TKey, CacheNode<TKey, TValue>> _store;
    private readonly CacheNodeFactory<TKey, TValue> _nodeFactory;
    private readonly ICachePolicy<TKey, TValue, CacheNode<TKey, TValue>> _cachePolicy;

    /// <summary>
    /// Raised on every GetValue call, including calls that end up fetching.
    /// </summary>
    private long _cacheHitCount;
    private long _cacheMissCount;

    /// <summary>
    /// Capacity 1000 with fillFactor 0.8 gives a purge target of 800, so eviction works down below
    /// the hard limit rather than just under it.
    /// </summary>
    public GenericCache(double fillFactor, long capacity, CacheNodeFactory<TKey, TValue> nodeFactory)
        : this(
            new CachePolicy<CacheNode<TKey, TValue>>(capacity, (long) (capacity*fillFactor)),
            nodeFactory)
    {
      if(fillFactor > 1 || fillFactor < 0)
        throw new ArgumentException(ResourceStrings.GetString(33502));
    }

    public GenericCache(ICachePolicy<TKey, TValue, CacheNode<TKey, TValue>> policy, CacheNodeFactory<TKey, TValue> nodeFactory)
    {
      if (nodeFactory == null)
        throw new ArgumentNullException(ResourceStrings.GetString(33483));

      _nodeFactory = nodeFactory;
      _store = new Dictionary<TKey, CacheNode<TKey, TValue>>();
      _cachePolicy = policy;
    }

    public sealed class PurgeItemEventArgs : EventArgs
    {
      internal PurgeItemEventArgs(CacheNode<TKey, TValue> node)
      {
        if (node == null)
          throw new ArgumentNullException(ResourceStrings.GetString(33479));

        Node = node;
      }

      public CacheNode<TKey, TValue> Node { get; private set; }
    }

    public sealed class FetchItemEventArgs : EventArgs
    {
      [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
      internal FetchItemEventArgs(TKey key)
      {
        Key = key;
        Value = default(TValue);
      }

      /// <summary>
      /// Shared instance carrying default(TKey).
      /// </summary>
      public static readonly FetchItemEventArgs Empty = new FetchItemEventArgs(default(TKey));

      public TKey Key { get; private set; }
      /// <summary>
      /// Left at default(TValue) unless a FetchItem handler sets it, which GetValue then treats as
      /// nothing fetched.
      /// </summary>
      public TValue Value { get; set; }
    }

    private EventHandler<PurgeItemEventArgs> _purgeItem;

    public event EventHandler<PurgeItemEventArgs> PurgeItem
    {
      add
      {
        EventHandler<PurgeItemEventArgs> initialValue;
        EventHandler<PurgeItemEventArgs> newValue;

        // Lock-free subscribe: when another thread swaps the delegate between the read and the
        // CompareExchange, the loop retries with the new value.
        do
        {
          initialValue = _purgeItem;
          newValue = (EventHandler<PurgeItemEventArgs>)Delegate.Combine(initialValue, value);
        }
        while(initialValue != Interlocked.CompareExchange(ref _purgeItem, newValue, initialValue));
      }
      remove
      {
        EventHandler<PurgeItemEventArgs> initialValue;
        EventHandler<PurgeItemEventArgs> newValue;

        // Same retry loop as add, using Delegate.Remove.
        do
        {
          initialValue = _purgeItem;
          newValue = (EventHandler<PurgeItemEventArgs>)Delegate.Remove(initialValue, value);
        }
        while (initialValue != Interlocked.CompareExchange(ref _purgeItem, newValue, initialValue));
      }
    }

    private EventHandler<FetchItemEventArgs> _fetchItem;

    public event EventHandler<FetchItemEventArgs> FetchItem
    {
      add
      {
        EventHandler<FetchItemEventArgs> initialValue;
        EventHandler<FetchItemEventArgs> newValue;

        do
        {
          initialValue = _fetchItem;
          newValue = (EventHandler<FetchItemEventArgs>)Delegate.Combine(initialValue, value);
        }
        while (initialValue != Interlocked.CompareExchange(ref _fetchItem, newValue, initialValue));
      }
      remove
      {
        EventHandler<FetchItemEventArgs> initialValue;
        EventHandler<FetchItemEventArgs> newValue;

        do
        {
          initialValue = _fetchItem;
          newValue = (EventHandler<FetchItemEventArgs>)Delegate.Remove(initialValue, value);
        }
        while (initialValue != Interlocked.CompareExchange(ref _fetchItem, newValue, initialValue));
      }
    }

    public ICachePolicy<TKey, TValue, CacheNode<TKey, TValue>> Policy { get { return _cachePolicy; } }

    public class CachePolicy<TCacheNode> : ICachePolicy<TKey, TValue, TCacheNode>
        where TCacheNode : CacheNode<TKey, TValue>
    {
      /// <summary>
      /// Level that eviction aims for, lower than or equal to Capacity when built from a valid fill
      /// factor.
      /// </summary>
      protected readonly long TargetCapacityOnPurge;

      public CachePolicy(long maxCapacity, long targetCapacityOnPurge)
      {
          Capacity = maxCapacity;
          TargetCapacityOnPurge = targetCapacityOnPurge;
      }

      public long Capacity { get; }

      public void Clear()
      {
        SpaceUsed = 0;
        ItemCount = 0;
      }

      public void Add(TCacheNode value)
      {
        SpaceUsed += value.SpaceUsed;
        ItemCount++;
      }

      public void Subtract(TCacheNode value)
      {
        SpaceUsed -= value.SpaceUsed;
        ItemCount--;
      }

      /// <summary>
      /// Strictly greater, so a cache filled exactly to Capacity does not trigger a purge.
      /// </summary>
      public virtual bool IsAboveLimit
      {
        get { return SpaceUsed > Capacity; }
      }

      /// <summary>
      /// Tested against the purge target, not Capacity: with target 800, SpaceUsed 700 and 100
      /// required, this returns true.
      /// </summary>
      public virtual bool FitsInCache(long requiredSpace)
      {
        return SpaceUsed + requiredSpace <= TargetCapacityOnPurge;
      }

      public long SpaceUsed { get; private set; }

      public long ItemCount { get; private set; }
    }


    [Obsolete("Use cache.Policy.Capacity instead")]
    public long Capacity { get { return _cachePolicy.Capacity; } }

    [Obsolete("Use cache.Policy.SpaceUsed instead")]
    public long SpaceUsed { get { return _cachePolicy.SpaceUsed; } }

    [Obsolete("Use cache.Policy.ItemCount instead")]
    public int Count { get { return (int) _cachePolicy.ItemCount; } }


    public void Add(TKey k, TValue v)
    {
      using (WithWriteLock())
      {
        // Dropping an existing entry first, without an event, keeps its space from being counted
        // twice.
        if (ContainsKey(k))
          Remove(k);

        var cacheNode = _nodeFactory.CreateNew(k, v);

        cacheNode.Touch();

        _cachePolicy.Add(cacheNode);

        // Example: capacity 1000, target 800, 950 used, new node 100. The total reaches 1050, so
        // the node is uncounted (950), nodes are purged until used plus 100 is no more than 800,
        // and the node is then counted again.
        if (_cachePolicy.IsAboveLimit)
        {
          _cachePolicy.Subtract(cacheNode);
          PurgeSpace(cacheNode.SpaceUsed);
          _cachePolicy.Add(cacheNode);
        }

        _store[k] = cacheNode;
      }
    }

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
      // Takes the write lock, like the other mutating members.
      using (WithWriteLock())
      {
        _store.Clear();

        _cachePolicy.Clear();
      }
    }

    /// <summary>
    /// Shared by Purge and Remove; a key that is not present is ignored. The event fires before the
    /// node is uncounted and removed, so handlers still see it stored.
    /// </summary>
    private void RemoveItem(TKey k, bool purging)
    {
      using (WithWriteLock())
      {
        if (!ContainsKey(k))
          return;

        var toRemove = _store[k];

        if (purging)
          OnPurgeItem(toRemove);

        _cachePolicy.Subtract(toRemove);

        _store.Remove(k);
      }
    }

    /// <summary>
    /// Calls Touch on the node; an unknown key does nothing.
    /// </summary>
    public void Touch(TKey k)
    {
      using (WithReadLock())
      {
        CacheNode<TKey, TValue> cacheNode;

        if (_store.TryGetValue(k, out cacheNode))
          cacheNode.Touch();
      }
    }

    /// <summary>
    /// The write lock taken below is an upgrade of the read lock already held, so the fetch and the
    /// Add happen under exclusive access.
    /// </summary>
    public TValue GetValue(TKey k)
    {
      using(WithReadLock())
      {
        Interlocked.Increment(ref _cacheHitCount);

        if (_store.ContainsKey(k))
        {
          Touch(k);
          return _store[k].Value;
        }

        using(WithWriteLock())
        {
          Interlocked.Increment(ref _cacheMissCount);

          TValue value;
          OnFetchItem(k, out value);

          // A null or default result is not cached, so the next lookup of the same key fires
          // FetchItem again.
          if (value != null && !value.Equals(default(TValue)))
            Add(k, value);

          return value;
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
      using (WithReadLock())
      {
        return _store.ContainsKey(k);
      }
    }

    /// <summary>
    /// Returns a copy, so callers such as PurgeAll can remove entries while iterating it.
    /// </summary>
    public IEnumerable<TKey> GetKeys()
    {
      using(WithReadLock())
      {
        return _store.Keys.ToList();
      }
    }

    /// <summary>
    /// Lazy iterator over the live dictionary; the read lock stays held until enumeration finishes
    /// or is disposed.
    /// </summary>
    internal IEnumerable<TValue> GetValues()
    {
      using(WithReadLock())
      {
        foreach (var cacheNode in _store.Values)
          yield return cacheNode.Value;
      }
    }

    public void PurgeAll()
    {
      foreach (var key in GetKeys())
        Purge(key);
    }

    protected virtual void OnPurgeItem(CacheNode<TKey, TValue> node)
    {
      var handler = _purgeItem;
      if(handler != null)
        handler(this, new PurgeItemEventArgs(node));
    }

    protected virtual void OnFetchItem(TKey key, out TValue value)
    {
      var eventArgs = new FetchItemEventArgs(key);
      var handler = _fetchItem;

      if (handler != null)
        handler(this, eventArgs);

      value = eventArgs.Value;
    }

    private void PurgeSpace(long targetSpace)
    {
      var nodesSorted = _store.Values.ToList();

      // Order comes from the node type's comparison; the nodes that sort first are purged first.
      nodesSorted.Sort();

      foreach (var node in nodesSorted)
      {
        if (_cachePolicy.FitsInCache(targetSpace))
          return;

        // Goes through Purge so PurgeItem fires and the policy totals drop before the next
        // FitsInCache check.
        Purge(node.Key);
      }
    }

    /// <summary>
    /// Waits up to 10000 ms; ReaderWriterLock throws if the lock is not obtained in time.
    /// </summary>
    private IDisposable WithReadLock()
    {
      _lock.AcquireReaderLock(10000);
      return new DisposableAction<bool>(a => _lock.ReleaseReaderLock(), false);
    }

    private IDisposable WithWriteLock()
    {
      // A thread that already holds the reader lock (as in GetValue) must upgrade, since
      // requesting the writer lock directly would wait on its own reader lock.
      bool readLockHeld = _lock.IsReaderLockHeld;
      if(readLockHeld)
      {
        LockCookie cookie = _lock.UpgradeToWriterLock(10000);
        // Disposing downgrades with the cookie, giving back the reader lock that the caller still
        // expects to hold.
        return new DisposableAction<LockCookie>(c => _lock.DowngradeFromWriterLock(ref c), cookie);
      }
      else
      {
        _lock.AcquireWriterLock(10000);
      }
      return new DisposableAction<bool>(_ => _lock.ReleaseWriterLock(), false);
    }

    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
    {
      using(WithReadLock())
      {
        // Iterates a copied list, but the read lock is still held while pairs are yielded.
        foreach (var pair in _store.Values.ToList())
          yield return new KeyValuePair<TKey, TValue>(pair.Key, pair.Value);
      }
    }

    public IEnumerator GetEnumerator()
    {
      return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
    }

    public PoolStats FetchStats()
    {
      return new PoolStats(this);
    }

    /// <summary>
    /// Values are copied once, when FetchStats runs; later cache changes are not reflected.
    /// </summary>
    internal struct PoolStats
    {
      public readonly long ItemsCount;
      public readonly long Size;
      public readonly long HitCount;
      public readonly long MissedHitsCount;
      public readonly IList<TKey> KeysInPool;

      internal PoolStats(GenericCache<TKey, TValue> pool)
      {
        ItemsCount = pool.Policy.ItemCount;
        Size = pool.Policy.SpaceUsed;
        HitCount = pool._cacheHitCount;
        MissedHitsCount = pool._cacheMissCount;
        // Read-only copy of the keys.
        KeysInPool = pool.GetKeys().ToList().AsReadOnly();
      }
    }
  }

  /// <summary>
  /// Internal cache key.
  /// </summary>
  internal struct InnerKey : IEquatable<InnerKey>
  {
    /// <summary>
    /// Id -1 marks the empty key, and IsEmpty and ToString test for it.
    /// </summary>
    public static readonly InnerKey Empty = new InnerKey(-1);
    public readonly int Id;

    public InnerKey(int id)
    {
      Id = id;
    }

    public bool IsEmpty
    {
      get { return Id == -1; }
    }

    public bool Equals(InnerKey other)
    {
      return Id == other.Id;
    }

    public override bool Equals(object obj)
    {
      return obj is InnerKey && Id == ((InnerKey) obj).Id;
    }

    public override string ToString()
    {
      return IsEmpty ? ResourceStrings.GetString(33594) : Id.ToString();
    }
  }
}
