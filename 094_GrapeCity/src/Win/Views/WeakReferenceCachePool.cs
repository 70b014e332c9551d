using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// A cache whose values are held through weak references: reading a key gives the value, or
    /// null (default) when it was never stored or the collector has taken it. Entries whose value
    /// is gone are dropped when the pool is written to. Safe for use from several threads.
    /// </summary>
    internal sealed class WeakReferenceCachePool<TKey, TValue> where TValue : class
    {
        private readonly Dictionary<TKey, WeakReference> _pool = new Dictionary<TKey, WeakReference>();
        private readonly object _sync = new object();
        private int _writesSincePurge;

        public TValue this[TKey key]
        {
            get
            {
                lock (this._sync)
                {
                    WeakReference reference;
                    if (this._pool.TryGetValue(key, out reference))
                    {
                        TValue value = reference.Target as TValue;
                        if (value == null)
                        {
                            this._pool.Remove(key);
                        }
                        return value;
                    }
                    return null;
                }
            }
            set
            {
                lock (this._sync)
                {
                    if (value == null)
                    {
                        this._pool.Remove(key);
                        return;
                    }
                    this._pool[key] = new WeakReference(value);
                    // Dead entries are swept now and then, so keys of collected values do not pile up.
                    if (++this._writesSincePurge >= 64)
                    {
                        this._writesSincePurge = 0;
                        this.Purge();
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                lock (this._sync)
                {
                    return this._pool.Count;
                }
            }
        }

        public void Clear()
        {
            lock (this._sync)
            {
                this._pool.Clear();
            }
        }

        private void Purge()
        {
            List<TKey> dead = null;
            foreach (KeyValuePair<TKey, WeakReference> pair in this._pool)
            {
                if (!pair.Value.IsAlive)
                {
                    (dead ?? (dead = new List<TKey>())).Add(pair.Key);
                }
            }
            if (dead != null)
            {
                foreach (TKey key in dead)
                {
                    this._pool.Remove(key);
                }
            }
        }
    }
}
