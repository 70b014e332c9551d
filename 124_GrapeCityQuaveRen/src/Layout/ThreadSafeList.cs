using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Provides thread-safe lock-on-sync list. Implements <see cref="IReadOnlyCollection{T}"/>.
    /// </summary>
    internal sealed class ThreadSafeList<T> : IReadOnlyCollection<T>
    {
        private readonly IList<T> _pages;
        private readonly object _syncRoot;

        /// <summary>
        /// Creates a new instance of the <see cref="ThreadSafeList{T}"/> class.
        /// </summary>
        /// <param name="syncRoot">The object which is used for synchronization.</param>
        public ThreadSafeList(object syncRoot)
        {
            _pages = new List<T>();
            _syncRoot = syncRoot;
        }

        /// <summary>
        /// Adds object to the list. 
        /// The object is actually appended to the end of the list.
        /// </summary>
        /// <param name="page">The object to add to the list.</param>
        public void Add(T page)
        {
            // Every access locks on the caller-supplied syncRoot, so other code that locks the
            // same object is serialized with this list.
            lock (_syncRoot)
            {
                _pages.Add(page);
            }
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get. Type: <see cref="int"/></param>
        /// <returns>The element at the specified index. Type: <typeparamref name="T"/></returns>
        public T this[int index]
        {
            get
            {
                lock (_syncRoot)
                {
                    return _pages[index];
                }
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the list.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_syncRoot)
                {
                    return _pages.Count;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(_pages, _syncRoot);
        }

        /// <inheritdoc />
        public IEnumerator<T> GetEnumerator() => new Enumerator(_pages, _syncRoot);

        /// <summary>
        /// This enumerator takes no snapshot. Each step locks separately, so an Add made between
        /// steps is visible to an enumeration already in progress.
        /// </summary>
        private sealed class Enumerator : IEnumerator<T>
        {
            private readonly IList<T> _pages;
            private readonly object _syncRoot;
            private int _currentIndex = -1;
            
            public Enumerator(IList<T> pages, object syncRoot)
            {
                _pages = pages;
                _syncRoot = syncRoot;
            }

            public bool MoveNext()
            {
                lock (_syncRoot)
                {
                    // Each call advances the index first and then checks it against the current
                    // count, so items added during enumeration are still reached. With 3 items,
                    // the calls return true for indices 0, 1 and 2, and false on the fourth call.
                    return (_pages.Count - 1) > _currentIndex++;
                }
            }

            public void Reset()
            {
                _currentIndex = -1;
            }

            public T Current
            {
                get
                {
                    lock (_syncRoot)
                    {
                        return _pages[_currentIndex];
                    }
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    lock (_syncRoot)
                    {
                        return _pages[_currentIndex];
                    }
                }
            }

            public void Dispose()
            {
                // Setting the index to Int32.MaxValue makes any later MoveNext return false.
                // Reading Current afterwards throws because the index is out of range.
                _currentIndex = Int32.MaxValue;
            }
        }
    }
}
