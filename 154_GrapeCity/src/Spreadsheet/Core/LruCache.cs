using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Spreadsheet.Core
{
    /// <summary>
    /// Simple LRU cache implementation.
    /// </summary>
    /// <typeparam name="TKey">Cache key type.</typeparam>
    /// <typeparam name="TValue">Cache value type.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LruCache<TKey, TValue>
    {
        private readonly int _size;
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _cached;
        private readonly LinkedList<KeyValuePair<TKey, TValue>> _ordered;

        /// <summary>
        /// Yields keys from most to least recently used, because lookups and adds move an entry to
        /// the head of the list.
        /// </summary>
        internal IEnumerable<TKey> Keys => _ordered.Select(kvp => kvp.Key);

        /// <summary>
        /// Create simple LRU cache.
        /// </summary>
        /// <param name="size">The count of cached items.</param>
        public LruCache(int size)
        {
            // No check is made on size; with zero or less, every Add evicts at once, so the cache
            // never holds anything.
            _size = size;
            _cached = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>(_size);
            _ordered = new LinkedList<KeyValuePair<TKey, TValue>>();
        }

        /// <summary>
        /// Clear all cached items.
        /// </summary>
        public void Clear()
        {
            _cached.Clear();
            _ordered.Clear();
        }

        /// <summary>
        /// Gets value of a specific cache key.
        /// </summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">The value of cache key.</param>
        /// <returns>Cached item was found or not.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return TryGetValue(ref key, out value);
        }

        /// <summary>
        /// Gets value of a specific cache key.
        /// </summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">The value of cache key.</param>
        /// <returns>Cached item was found or not.</returns>
        [CLSCompliant(false)]
        public bool TryGetValue(ref TKey key, out TValue value)
        {
            // A hit counts as a use: the node is relinked at the head, so it becomes the last
            // candidate for eviction.
            if (_cached.TryGetValue(key, out LinkedListNode<KeyValuePair<TKey, TValue>> node))
            {
                // Move item to the head of the list.
                _ordered.Remove(node);
                // The same node object is relinked rather than a new one made, so the dictionary
                // entry stays valid.
                _ordered.AddFirst(node);

                // Return cached item.
                value = node.Value.Value;
                return true;
            }
            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Adds the key, value pair to cache.
        /// </summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">The value of cache key.</param>
        public void Add(TKey key, TValue value)
        {
            Add(ref key, value);
        }

        /// <summary>
        /// Adds the key, value pair to cache.
        /// </summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">The value of cache key.</param>
        [CLSCompliant(false)]
        public void Add(ref TKey key, TValue value)
        {
            // Add does not replace an existing key: Dictionary.Add throws on a duplicate, and the
            // list node added just before stays behind as an orphan. Call TryGetValue first.
            LinkedListNode<KeyValuePair<TKey, TValue>> node = _ordered.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
            _cached.Add(key, node);
            // At most one entry is evicted per Add, so Count never goes above size + 1 even for an
            // instant. Example: with size 2 and keys A, B cached, adding C removes A, the tail.
            if (_cached.Count > _size)
            {
                // The tail is the least recently used entry; its key is read before removal so the
                // dictionary can be kept in step.
                node = _ordered.Last;
                _ordered.RemoveLast();
                _cached.Remove(node.Value.Key);
            }
        }
    }
}
