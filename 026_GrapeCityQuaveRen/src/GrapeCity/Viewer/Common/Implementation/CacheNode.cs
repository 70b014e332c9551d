/*
 * Holds one cache entry: its key, its value and a usage count that starts at 1 and rises with each
 * Touch. Nodes compare by that count, and the factory lets a cache choose which node subclass to
 * build.
 */
using System;

namespace GrapeCity.Viewer.Common.Implementation
{
    public abstract class CacheNodeFactory<TKey, TValue>
    {
        public virtual CacheNode<TKey, TValue> CreateNew(TKey key, TValue node)
        {
            return new CacheNode<TKey, TValue>(key, node);
        }
    }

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
            // A null other counts as zero uses, so any node compares greater than null.
            return _usageCount.CompareTo(other != null ? other._usageCount : 0);
        }

        public virtual void Touch()
        {
            // Interlocked keeps the count exact even when several threads touch the node at once.
            System.Threading.Interlocked.Increment(ref _usageCount);
        }
    }
}
