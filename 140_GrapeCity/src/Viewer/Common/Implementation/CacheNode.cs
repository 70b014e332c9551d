using System;
using System.Threading;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Represents a cache node.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public class CacheNode<TKey, TValue> : IComparable<CacheNode<TKey, TValue>>
    {
        int _usageCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheNode&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public CacheNode(TKey key, TValue value)
        {
            // Creation counts as the first use, so a fresh node starts at 1 rather than 0.
            _usageCount = 1;
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public TKey Key { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public TValue Value { get; private set; }

        /// <summary>
        /// Gets the space used of the cache.
        /// </summary>
        public virtual int SpaceUsed
        {
            // Each node counts as one unit of cache space unless a derived node overrides this.
            get { return 1; }
        }

        #region IComparable<CacheNode<TKey,TValue>> Members

        /// <summary>
        /// Returns a value indicating whether one cache node being compared is less, equal, or greater than other cache node specified.
        /// </summary>
        /// <param name="other">The <see cref="CacheNode&lt;TKey, TValue&gt;"/> to compare with.</param>
        /// <returns>
        /// Minus one, zero, or one to indicate whether one cache node being compared is
        /// less, equal, or greater than other cache node specified.
        /// </returns>
        public int CompareTo(CacheNode<TKey, TValue> other)
        {
            // A null other counts as usage 0, so any node ranks above null. For example, a node
            // touched twice has count 3 and compares greater than a fresh node at 1.
            return _usageCount.CompareTo(other != null ? other._usageCount : 0);
        }

        #endregion IComparable<CacheNode<TKey,TValue>> Members

        /// <summary>
        /// Touches the cache node to increase the using count.
        /// </summary>
        public virtual void Touch()
        {
            // Interlocked keeps concurrent touches from losing increments.
            Interlocked.Increment(ref _usageCount);
        }
    }
}
