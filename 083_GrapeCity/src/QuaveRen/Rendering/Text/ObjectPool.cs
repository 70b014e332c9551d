using System;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    /// <summary>
    /// Represents the pool of objects to provide the reusing of objects. All methods of this class are thread-safe.
    /// </summary>
    /// <typeparam name="T">The type of objects to pool.</typeparam>
    /// <typeparam name="TKey">The type of the keys used to access the pool.</typeparam>
    internal class ObjectPool<T, TKey> : IDisposable where T : class
    {
        /// <summary>Initializes an instance of the <see cref="ObjectPool{T,TKey}"/> class.</summary>
        /// <param name="limit">The maximum number of objects in the pool.</param>
        public ObjectPool(int limit = 100) => _limit = Math.Max(limit, 10);

        /// <summary>Releases the whole pool.</summary>
        public void Dispose()
        {
            // The queue holds every key in the pool, so draining it disposes and removes every
            // entry.
            using (WithWriteLock()) while (_queue.Count > 0) RemoveOne();
        }

        /// <summary>Gets the object by the key. If the object doesn't exist then it's created using the given func.</summary>
        /// <param name="key">The key to lookup the object.</param>
        /// <param name="create">The function that creates the object which is added to the pool.</param>
        /// <returns>The object from the pool.</returns>
        public T Pull(TKey key, Func<T> create)
        {
            using (WithReadLock())
            {
                // Dictionary reads from several threads at once are allowed only while no writer
                // holds the lock.
                var wref = _pool.ContainsKey(key) ? _pool[key] : null;
                var target = wref?.Target;
                if (wref != null && target != null) return (T)target;
                // Upgrading to the writer lock can briefly release the reader lock, so another
                // thread may have added or replaced the entry meanwhile. Hence the second check.
                using (WithWriteLock())
                {
                    // check the object again, due to the time passed by the write lock acquiring
                    if (_pool.ContainsKey(key))
                    {
                        var item = (T)_pool[key].Target;
                        if (item != null) return item;
                    }
                    else _queue.Enqueue(key);
                    var obj = create();
                    _pool[key] = new WeakReference(obj);
                    // Eviction is oldest-inserted first, not least-recently used. At most one
                    // entry is removed, which brings the count back to the limit.
                    // The evicted object is left undisposed, since a caller may still hold it.
                    if (_pool.Count > _limit) _pool.Remove(_queue.Dequeue());
                    return obj;
                }
            }
        }

        private sealed class DisposeAction<T2> : IDisposable
        {
            private readonly Action<T2> _action;
            private readonly T2 _value;
            public DisposeAction(Action<T2> action, T2 parameter)
            {
                if (action == null) throw new ArgumentNullException(nameof(action));
                _action = action;
                _value = parameter;
            }
            public void Dispose() => _action(_value);
        }

        private void RemoveOne()
        {
            var key = _queue.Dequeue();
            var wref = _pool[key];
            // The evicted object is disposed even if a caller still holds it from an earlier Pull.
            if (wref.Target is IDisposable d) d.Dispose();
            wref.Target = null;
            _pool.Remove(key);
        }

        /// <summary>Locks the whole pool for write.</summary>
        /// <returns>The cookie to unlock the pool.</returns>
        private IDisposable WithWriteLock()
        {
            if (_lock.IsReaderLockHeld)
            {
                // Waits up to 10000 ms. On timeout ReaderWriterLock throws an ApplicationException
                // instead of returning.
                var cookie = _lock.UpgradeToWriterLock(10000);
                // Downgrading restores the reader lock held before the upgrade, so the outer
                // WithReadLock scope still releases it correctly.
                return new DisposeAction<LockCookie>(c => _lock.DowngradeFromWriterLock(ref c), cookie);
            }
            _lock.AcquireWriterLock(10000);
            return new DisposeAction<bool>(_ => _lock.ReleaseWriterLock(), false);
        }

        /// <summary>Locks the whole pool for reading.</summary>
        /// <returns>The cookie to unlock the pool.</returns>
        private IDisposable WithReadLock()
        {
            _lock.AcquireReaderLock(10000);
            return new DisposeAction<bool>(_ => _lock.ReleaseReaderLock(), false);
        }

        private readonly int _limit;
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();
        private readonly Dictionary<TKey, WeakReference> _pool = new Dictionary<TKey, WeakReference>();
        private readonly Queue<TKey> _queue = new Queue<TKey>();
    }
}
