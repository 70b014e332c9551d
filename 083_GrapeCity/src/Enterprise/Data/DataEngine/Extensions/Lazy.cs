/*
 * Defers building a value until Value is first read, then keeps it. Lazy.New is a factory that
 * lets the type argument be inferred from the initializer.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    internal class Lazy<T>
    {
        private readonly object _lockObj = new object();
        private Func<T> _initializer;
        private readonly bool _threadSafe;
        private T _value;

        public Lazy(Func<T> initializer, bool threadSafe = false)
        {
            if (initializer == null)
                throw new ArgumentNullException(nameof(initializer));

            _initializer = initializer;
            _threadSafe = threadSafe;
        }

        /// <summary>
        /// A cleared initializer is the only marker that the value exists. Clearing it also drops
        /// the delegate and anything it captured.
        /// </summary>
        public bool IsValueCreated => _initializer == null;

        public T Value
        {
            get
            {
                if (this.IsValueCreated)
                    return _value;

                // Inside the lock IsValueCreated is checked again, so a thread that waited on the
                // lock returns the value the other thread created.
                if (_threadSafe)
                {
                    lock (_lockObj)
                    {
                        if (IsValueCreated)
                            return _value;
                        // If the initializer throws, _initializer stays set, so the next read runs
                        // it again.
                        _value = _initializer();
                        _initializer = null;
                    }
                }
                else
                {
                    // Without the lock, concurrent first reads can each run the initializer.
                    _value = _initializer();
                    _initializer = null;
                }
                return _value;
            }
        }
    }

    internal class Lazy
    {
        public static Lazy<T> New<T>(Func<T> initializer, bool threadSafe = false)
        {
            return new Lazy<T>(initializer, threadSafe);
        }
    }
}
