using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Collections;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	/// <summary>
	/// Useful extension methods for LINQ.
	/// </summary>
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Flattens a hierarchy of enumerables into a single enumerable.
		/// </summary>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childSelector)
		{
			// Depth-first, pre-order: each item comes before all of its descendants, and each
			// level adds one nested iterator. The hierarchy must not contain cycles, or this never
			// ends. A null child list counts as no children (the callers of the Tools copy joined here pass such selectors).
			foreach (var item in source)
			{
				yield return item;
				foreach (var child in (childSelector(item) ?? Enumerable.Empty<T>()).Flatten(childSelector))
				{
					yield return child;
				}
			}
		}

		/// <summary>
		/// Flattens a hierarchy of enumerables into a single enumerable.
		/// </summary>
		public static IEnumerable<T> Flatten<T>(this T source, Func<T, IEnumerable<T>> childSelector)
		{
			yield return source;
			foreach (var child in (childSelector(source) ?? Enumerable.Empty<T>()).Flatten(childSelector))
			{
				yield return child;
			}
		}

		/// <summary>
		/// Flattens a hierarchy of single items into a single enumerable.
		/// </summary>
		public static IEnumerable<T> Flatten<T>(this T source, Func<T, T> childSelector)
		{
			// Walks a chain such as parent links. The source is always yielded, even when it is
			// null, and the walk stops at the first null child.
			var current = source;
			yield return current;
			while ((current = childSelector(current)) is not null)
			{
				yield return current;
			}
		}

		/// <summary>
		/// Applies selector for each element that contains IsFirst and IsLast boolean flags.
		/// </summary>
		public static IEnumerable<TR> Select<T, TR>(
			this IEnumerable<T> items,
			Func<T, bool, bool, TR> selector)
		{
			using (var enumerator = items.GetEnumerator())
			{
				bool isFirst = true;
				bool isLast = false;
				while (!isLast)
				{
					// MoveNext is called here only once, to load the first item. After that, the
					// look-ahead on the line that sets isLast has already moved the enumerator
					// onto the next item. An empty source yields nothing.
					if (isFirst && !enumerator.MoveNext())
					{
						break;
					}
					var current = enumerator.Current;
					// Reading one item ahead is what lets isLast be known before the selector
					// runs. A single item is passed with both flags true.
					isLast = !enumerator.MoveNext();
					yield return selector(current, isFirst, isLast);
					isFirst = false;
				}
			}
		}

		/// <summary>
		/// Applies specified function to elements of two enumerables.
		/// </summary>
		public static IEnumerable<TR> ZipEx<T1, T2, TR>(
			this IEnumerable<T1> first, IEnumerable<T2> second,
			Func<T1, T2, TR> selector)
		{
			return ZipEx(first, second, (i, f, s) => selector(f, s));
		}

		/// <summary>
		/// Applies specified function to elements of two enumerables, passing element index to the delegate.
		/// </summary>
		public static IEnumerable<TR> ZipEx<T1, T2, TR>(
			this IEnumerable<T1> first, IEnumerable<T2> second,
			Func<int, T1, T2, TR> selector)
		{
			if (first == null)
				throw new ArgumentNullException(nameof(first));
			if (second == null)
				throw new ArgumentNullException(nameof(second));
			if (selector == null)
				throw new ArgumentNullException(nameof(selector));
			// Because this is an iterator, the null checks above run only when enumeration starts,
			// not when the method is called. Pairing stops at the end of the shorter sequence, and
			// the index starts at 0.
			int i = 0;
			using var enumerator1 = first.GetEnumerator();
			using var enumerator2 = second.GetEnumerator();
			while (enumerator1.MoveNext() && enumerator2.MoveNext())
				yield return selector(i++, enumerator1.Current, enumerator2.Current);
		}

		/// <summary>
		/// Adds indexes to the IEnumerable.
		/// </summary>
		public static IEnumerable<OrderedItem<T>> AsIndexed<T>(this IEnumerable<T> items)
		{
			// Uses the LINQ Select overload that passes the position, so indexes start at 0.
			return items.Select(WithIndex);
		}

		/// <summary>
		/// Creates ordered item from the specified item and it's index.
		/// </summary>
		public static OrderedItem<T> WithIndex<T>(this T item, int index)
		{
			return new OrderedItem<T>(index, item);
		}

		/// <summary>
		/// Returns an enumerable that repeats the specified item.
		/// </summary>
		public static IEnumerable<T> Repeat<T>(this T item, int times)
		{
			// A zero or negative count yields nothing.
			while (times-- > 0)
			{
				yield return item;
			}
		}


		/// <summary>
		/// Applies a specified function to each element and the element that follows it; the last element is paired with the default value.
		/// </summary>
		public static IEnumerable<TResult> SelectWithNext<TSource, TResult>(this IEnumerable<TSource> source,
			Func<TSource, TSource, TResult> projection)
		{
			using (var enumerator = source.GetEnumerator())
			{
				// An empty source yields nothing. With items a, b, c, the pairs are (a,b), (b,c)
				// and (c,default).
				if (enumerator.MoveNext())
				{
					var current = enumerator.Current;
					while (enumerator.MoveNext())
					{
						yield return projection(current, enumerator.Current);
						current = enumerator.Current;
					}
					yield return projection(current, default);
				}
			}
		}
		
		/// <summary>
		/// Creates a buffered enumerable that stores items after they were iterated once.
		/// </summary>
		public static IBuffer<TSource> Memoize<TSource>(this IEnumerable<TSource> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new MemoizedReadOnlyList<TSource>(source);
		}

		/// <summary>
		/// Reads the source lazily and only once. Every enumerator and the indexer share the same
		/// cached list, and each enumerator keeps its own position.
		/// </summary>
		private sealed class MemoizedReadOnlyList<T> : IBuffer<T>
		{
			private IList<T> _list; // cache all the items that are enumerated
			private readonly IEnumerator<T> _enumerator; // the source enumerator
			private bool _disposed;
			private bool _cached;
			private Exception _exception;

			public MemoizedReadOnlyList(IEnumerable<T> source)
			{
				if (source == null)
				{
					throw new ArgumentNullException(nameof(source));
				}

				_enumerator = source.GetEnumerator();
			}

			public IEnumerator<T> GetEnumerator()
			{
				if (_disposed)
				{
					throw new ObjectDisposedException("");
				}

				if (_cached)
				{
					if (_list != null)
					{
						foreach (var item in _list)
						{
							yield return item;
						}
					}
					yield break;
				}

				// i is this enumerator's position in the shared list. The source is read only when
				// i passes the end of the items cached so far.
				int i = 0;
				while (true)
				{
					if (_list != null && i < _list.Count)
					{
						yield return _list[i++];
						continue;
					}
					// A failure from the source is stored, so every later reader that gets past
					// the cached items gets the same exception rather than a new read.
					if (_exception != null)
					{
						throw _exception;
					}
					// Adds at most one item, or marks the buffer complete when the source is
					// exhausted.
					CacheItem();
					if (_list != null && i < _list.Count)
					{
						yield return _list[i++];
					}
					else if (_cached)
					{
						break;
					}

				}

			}

			private void CacheItem()
			{
				if (_cached)
				{
					return;
				}

				if (_exception == null)
				{
					// The lock makes the MoveNext/Current pair and the list append happen as one
					// step for callers sharing this buffer.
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
						catch (Exception ex)
						{
							_exception = ex;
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
					if (!_cached)
					{
						// Before the source is complete, this counts by enumerating, which reads
						// and caches the whole source.
						return this.Count();
					}
					return _list?.Count ?? 0;
				}
			}

			public void BufferizeAll()
			{
				while (!_cached)
				{
					CacheItem();
				}
			}

			public T this[int i]
			{
				get
				{
					if (_cached || (_list != null && i < _list.Count))
					{
						return _list[i];
					}

					// Reads from the source only as far as index i. If the source ends first, the
					// exception below is thrown, and by then the whole source has been cached.
					while (!_cached)
					{
						if (_exception != null)
						{
							throw _exception;
						}
						CacheItem();
						if (_list != null && i < _list.Count)
						{
							return _list[i];
						}
					}
					throw new ArgumentOutOfRangeException("index");
				}
			}

			public void Dispose()
			{
				if (!_disposed)
				{
					lock (_enumerator)
					{
						_enumerator.Dispose();
						_list?.Clear();
						_list = null;
					}
					_disposed = true;
				}
			}
		}
	}
}
