/*
 * Wraps a sequence in a buffer that pulls source items lazily, one at a time, into a shared list.
 * Every enumerator and indexer read first replays the list and only then advances the single
 * source enumerator. A source exception is stored, and later enumerations rethrow it once they
 * reach the end of the cached items. Dispose releases the source enumerator and drops the list.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GrapeCity.Enterprise.Data.DataEngine.Collections;

    public static class MemoizeEnumerableExtensions
    {
        /// <summary>
        /// Caches the items of the source sequence.
        /// </summary>
        /// <typeparam name="TSource">The type of source sequence items.</typeparam>
        /// <param name="source">The source sequence.</param>
        /// <returns>A sequence that reads all items from <paramref name="source"/>, stores them to the 
        /// internal <see cref="IReadOnlyList{T}"/> instance, and returns them as the result of enumeration.
        /// Subsequent calls to <see cref="IEnumerable{T}.GetEnumerator"/> on the resulting sequence will return items 
        /// from the internal list.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
        public static IBuffer<TSource> Memoize<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            return new MemoizedReadOnlyList<TSource>(source);
        }

        /// <summary>
        /// _list stays null until the first item arrives. _cached is set once the source reports
        /// its end, so _cached with a null list means the source was empty.
        /// </summary>
        private sealed class MemoizedReadOnlyList<T> : IBuffer<T>
        {
            private IList<T> _list;
            private readonly IEnumerator<T> _enumerator;
            private bool _disposed;
            private bool _cached;
            private Exception _exception;

            public MemoizedReadOnlyList(IEnumerable<T> source)
            {
                if (source == null)
                {
                    throw new ArgumentNullException("source");
                }

                // Only one source enumerator is ever created, so the source is read at most once
                // no matter how many times this buffer is enumerated.
                _enumerator = source.GetEnumerator();
            }

            public IEnumerator<T> GetEnumerator()
            {
                // This is an iterator method, so this check runs at the first MoveNext rather than
                // when GetEnumerator is called.
                if (_disposed)
                {
                    throw new ObjectDisposedException("");
                }

                if (_cached)
                {
                    if (_list == null)
                    {
                        yield break;
                    }
                    else
                    {
                        foreach (var item in _list)
                        {
                            yield return item;
                        }
                    }
                }
                else
                {
                    // Each enumerator keeps its own index into the shared list. For example, if A
                    // has already pulled items 0 to 2, a new enumerator B replays 0 to 2 from the
                    // list, then pulls item 3, which A will later read from the list.
                    int index = 0;
                    while (true)
                    {
                        if (_list != null && index < _list.Count)
                        {
                            yield return _list[index++];
                            continue;
                        }
                        // Rethrows a failure that a previous reader hit, but only after all items
                        // cached before the failure have been yielded.
                        if (_exception != null)
                        {
                            throw _exception;
                        }
                        CacheItem();
                        // If another reader appended the item instead, or nothing was added and
                        // the source is not yet finished, the loop retries.
                        if (_list != null && index < _list.Count)
                        {
                            yield return _list[index++];
                        }
                        else if (_cached)
                        {
                            break;
                        }
                    }
                }
            }

            private void CacheItem()
            {
                // Does nothing once the source has ended or failed.
                if (!_cached && _exception == null)
                {
                    // The lock serialises MoveNext and the append, so items from concurrent
                    // readers land in the list in source order.
                    lock (_enumerator)
                    {
                        try
                        {
                            if (!_enumerator.MoveNext())
                            {
                                _cached = true;
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            // We wouldn't be able to report exception in case we've already 
                            // enumerated all items in list, thus as a part of exception handling
                            // we try to report exception immediately.
                            _exception = e;
                            // The source enumerator is disposed as soon as it fails, and the
                            // stored exception blocks any further MoveNext.
                            _enumerator.Dispose();
                            throw;
                        }
                        if (_list == null)
                        {
                            _list = new List<T>();
                        }
                        _list.Add(_enumerator.Current);
                    }
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("");
                }
                return GetEnumerator();
            }

            public int Count
            {
                get
                {
                    if (_cached)
                    {
                        return _list != null ? _list.Count : 0;
                    }
                    else
                    {
                        // Before caching finishes, counting falls back to LINQ Count() over this
                        // sequence. That drives GetEnumerator and so caches every remaining item.
                        return this.Count();
                    }
                }
            }

            public void BufferizeAll()
            {
                // Pulls one item per pass until the source reports its end.
                while(!_cached)
                {
                    CacheItem();
                }
            }

            public T this[int i]
            {
                get
                {
                    // Pulls items only as far as index i needs. For example, with 2 items cached,
                    // i = 5 pulls until 6 items exist. If the source ends at 4 items,
                    // ArgumentOutOfRangeException is thrown.
                    if (!_cached && (_list == null || i >= _list.Count))
                    {
                        do
                        {
                            CacheItem();
                        } while (!_cached && (_list == null || i >= _list.Count));
                        if (_list == null || i >= _list.Count)
                        {
                            throw new ArgumentOutOfRangeException("index");
                        }
                    }
                    return _list[i];
                }
            }
                   
            public void Dispose()
            {
                if (!_disposed)
                {
                    // Taken under the same lock as CacheItem, so the enumerator is not disposed in
                    // the middle of a MoveNext.
                    lock (_enumerator)
                    {
                        _enumerator.Dispose();
                        if (_list != null)
                        {
                            _list.Clear();
                        }
                        _list = null;
                    }
                    _disposed = true;
                }
            }
        }
    }
}
