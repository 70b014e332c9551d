using System;
using System.Collections.Concurrent;
namespace GrapeCity.QuaveRen.Core.Drawing.Gc.Pooling
{
    /// <summary>
    /// A simple object pool for creating objects lazily and reusing them.
    /// </summary>
    internal class ObjectPool<T>
    {
        private readonly Func<T> _create;

        private readonly Action<T> _reset;

        /// <summary>
        /// ConcurrentBag lets Get and Put be called from several threads without extra locking.
        /// </summary>
        private readonly ConcurrentBag<T> _items = 
            new ConcurrentBag<T>();

        public ObjectPool(Func<T> create, Action<T> reset)
        {
            _create = create;
            _reset = reset;
        }

        public T Get()
        {
            // A new object is built only when the bag is empty. Reused objects are reset before
            // they are returned.
            if (!_items.TryTake(out var obj))
            {
                obj = _create();
            }
            else
            {
                _reset(obj);
            }

            return obj;
        }

        /// <summary>
        /// Puts an object back to the pool.
        /// </summary>
        public void Put(T item)
        {
            _items.Add(item);
        }
    }

    /// <summary>
    /// Mainly for easing object pool pattern.
    /// </summary>
    internal class PooledItem<T> : IDisposable
    {
        /// <summary>
        /// The object from the pool.
        /// </summary>
        public readonly T Item;

        private readonly ObjectPool<PooledItem<T>> _parentPool;

        public PooledItem(T item, ObjectPool<PooledItem<T>> parentPool)
        {
            Item = item;
            _parentPool = parentPool;
        }

        /// <summary>
        /// Puts item back to object pool
        /// </summary>
        public void Dispose()
        {
            // Disposing returns this wrapper to its pool instead of releasing Item, so the same
            // Item can be handed out again.
            _parentPool.Put(this);
        }
    }
}
