/*
 * Defines the entry a cache keeps per key, with a usage count that orders entries by how often
 * they were touched, and an overridable factory for creating entries.
 */
using System;
using System.Threading;

namespace GrapeCity.Viewer.Common.Implementation
{
  public class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey, TValue>>
  {
    private int _usageCount;

    public CacheNode(TKey key, TValue value)
    {
      _usageCount = 1;
      Key = key;
      Value = value;
    }

    public TKey Key { get; private set; }

    public TValue Value { get; private set; }

    public virtual int SpaceUsed
    {
      get { return 1; }
    }

    public int CompareTo(CacheNode<TKey, TValue> other)
    {
      // A null other compares as zero uses.
      return _usageCount.CompareTo(other != null ? other._usageCount : 0);
    }

    public virtual void Touch()
    {
      // Atomic increment so concurrent touches do not lose counts.
      Interlocked.Increment(ref _usageCount);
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
