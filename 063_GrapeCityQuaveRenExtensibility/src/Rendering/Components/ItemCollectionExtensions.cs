namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	///  Utility class of extension methods on IItemCollection
	/// </summary>
	public static class ItemCollectionExtensions
    {
		/// <summary>
		/// Wrap <typeparamref name="TI"/> collection to <typeparamref name="TO"/> collection
		/// </summary>
		/// <returns>output collection.</returns>
		/// <typeparam name="TI">input type, need to be an ancestor of output type</typeparam>
		/// <typeparam name="TO">output type</typeparam>
		/// <param name="input">Input collection.</param>
		public static IItemCollection<TO> Downcast<TI, TO>(this IItemCollection<TI> input)
			where TI : TO
		{
			// Each call creates a new wrapper, and items are read through it, not copied.
			return new WrapCollection<TI, TO>(input);
		}

		/// <summary>
		/// Cast a <see cref="IEnumerable{T}"/> to <see cref="IItemCollection{T}"/>.
		/// </summary>
		/// <returns>The instance of <see cref="IItemCollection{T}"/></returns>
		/// <param name="seq"><see cref="IEnumerable{T}">Input sequence</see> to be converted to <see cref="IItemCollection{T}"/></param>
		/// <typeparam name="T">type of item in <paramref name="seq"/>.</typeparam>
		public static IItemCollection<T> ToItemCollection<T>(
			this IEnumerable<T> seq)
		{
			// The sequence is evaluated once into a list, so later changes to the source are not
			// seen.
			return ToItemCollection(seq.ToList());
		}

		private class WrapCollection<TI, TO> : IItemCollection<TO>
			where TI : TO
		{
			readonly IItemCollection<TI> _items;

			public WrapCollection(IItemCollection<TI> items)
			{
				if (items == null)
				{
					throw new ArgumentNullException(nameof(items));
				}
				_items = items;
			}

			/// <summary>
			/// The number of items in <see cref="IItemCollection{T}"/>.
			/// </summary>
			/// <value>The count.</value>
			public int Count => _items.Count;

			/// <summary>
			/// The item at <param name="index">specified position</param>.
			/// </summary>
			/// <value>The item at <paramref name="index"/>.</value>
			public TO this[int index] => _items[index];

			/// <summary>
			/// Get the enumerator.
			/// </summary>
			/// <returns>IEnumerator</returns>
			public IEnumerator<TO> GetEnumerator()
			{
				// Cast is an upcast here because TI derives from TO, so it never fails.
				return _items.Cast<TO>().GetEnumerator();
			}

			/// <summary>
			/// Get the enumerator.
			/// </summary>
			/// <returns>IEnumerator</returns>
			IEnumerator IEnumerable.GetEnumerator()
			{
				return _items.GetEnumerator();
			}
		}

		private class ItemCollection<T> : IItemCollection<T>
		{
			private readonly IList<T> _items;

			public ItemCollection(IList<T> items)
			{
				// The list is held by reference, so changes to it show through this collection.
				_items = items;
			}

			public int Count => _items.Count;

			public IEnumerator<T> GetEnumerator()
			{
				return _items.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return _items.GetEnumerator();
			}

			public T this[int index] => _items[index];
		}

		/// <summary>
		/// Casts <see cref="IList{T}"/> to the <see cref="IItemCollection{T}"/>.
		/// </summary>
		/// <param name="list">The input list.</param>
		/// <returns>The instance of <see cref="IItemCollection{T}"/></returns>
		/// <typeparam name="T">type of item in <paramref name="list"/>.</typeparam>
		public static IItemCollection<T> ToItemCollection<T>(
			this IList<T> list)
		{
			switch (list.Count)
			{
				// Every empty input shares one singleton instance.
				case 0: return EmptyItemCollection<T>.Instance;
				// Only the single element is captured; later changes to the list are not seen.
				case 1: return new OneItemCollection<T>(list[0]);
				default:
					return new ItemCollection<T>(list);
			}
		}

		/// <summary>
		/// The LazyItemCollection supports iteration over a sequence of values, 
		/// caching this values for consecutive iterations.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		private sealed class LazyItemCollection<T> : IItemCollection<T>
		{
			/// <summary>
			/// One enumerator is shared by all iterations, so the source is enumerated at most
			/// once.
			/// </summary>
			private readonly IEnumerator<T> _enumerator;
			private bool _cached;
			private readonly List<T> _list = new List<T>();

			public LazyItemCollection(IEnumerable<T> source)
			{
				if (source == null)
				{
					throw new ArgumentNullException(nameof(source));
				}
				_enumerator = source.GetEnumerator();
			}

			private IEnumerable<T> Iterator()
			{
				// Once the source is exhausted, iterations replay the cached list only.
				if (this._cached)
				{
					using (var enumerator = this._list.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							var item = enumerator.Current;
							yield return item;
						}
						yield break;
					}
				}

				var index = 0;
				while (true)
				{
					// Items that an earlier iteration already buffered are replayed before the
					// source is advanced.
					if (index < this._list.Count)
					{
						yield return this._list[index++];
						continue;
					}

					if (!this._enumerator.MoveNext())
					{
						break;
					}

					var item = this._enumerator.Current;
					this._list.Add(item);
					index++;
					yield return item;
				}

				// This is reached only when an iteration runs to the end; a partial iteration
				// leaves the cache incomplete.
				this._cached = true;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return this.Iterator().GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			/// <summary>
			/// Number of items in this collection.
			/// Performs iteration if need to get count.
			/// </summary>
			/// <returns>Number of items.</returns>
			public int Count
			{
				get
				{
					// Before caching, counting consumes the entire source.
					return _cached ? this._list.Count : Iterator().Count();
				}
			}

			public T this[int index]
			{
				get
				{
					// Once cached, an out-of-range index throws from the list itself.
					if (this._cached || index < this._list.Count)
					{
						return this._list[index];
					}

					// The source is advanced only until the requested index has been buffered.
					foreach (var item in Iterator())
					{
						if (this._cached || index < this._list.Count)
						{
							// be greedy
							return this._list[index];
						}
					}
					throw new ArgumentOutOfRangeException("index");
				}
			}
		}

		/// <summary>
		/// Created item collection based on <see cref="IEnumerable{T}">enumerator</see>.
		/// </summary>
		/// <returns>Instance of item collection.</returns>
		/// <param name="source">Iterator over source.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IItemCollection<T> ToLazyItemCollection<T>(
			this IList<T> source)
		{
			// Despite the name, a list is wrapped directly with no deferred evaluation.
			return new ItemCollection<T>(source);
		}

		/// <summary>
		/// Creates the item collection based on <see cref="IEnumerable{T}">enumerator</see>.
		/// </summary>
		/// <returns>Instance of item collection.</returns>
		/// <param name="source">Iterator over source.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IItemCollection<T> ToLazyItemCollection<T>(
			this IEnumerable<T> source)
		{
			return new LazyItemCollection<T>(source);
		}

		private class EmptyItemCollection<T> : IItemCollection<T>
		{
			public static readonly IItemCollection<T> Instance
				= new EmptyItemCollection<T>();

			private EmptyItemCollection()
			{ }

			public IEnumerator<T> GetEnumerator()
			{
				yield break;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count => 0;

			/// <summary>
			/// Always throw exception.
			/// </summary>
			public T this[int index] => throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// Create an empty item collection.
		/// </summary>
		/// <returns>Empty instance.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static IItemCollection<T> Empty<T>()
		{
			return EmptyItemCollection<T>.Instance;
		}

		class OneItemCollection<T> : IItemCollection<T>
		{
			private readonly T _item;

			public OneItemCollection(T item)
			{
				_item = item;
			}

			public IEnumerator<T> GetEnumerator()
			{
				yield return _item;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public int Count => 1;

			/// <summary>
			/// Any index returns the single item, with no range check.
			/// </summary>
			public T this[int index] => _item;
		}
	}
}
