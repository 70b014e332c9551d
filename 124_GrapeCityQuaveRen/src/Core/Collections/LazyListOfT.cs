using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Collections
{
	/// <summary>
	/// Lazy list that evaluates its tail (all elements except the first) on demand.
	/// Implements <see cref="IEnumerable{T}"/> to iterate the elements and effectively force the evaluation of the whole list.
	/// </summary>
	/// <typeparam name="T">The type of elements in the list.</typeparam>
	[DebuggerDisplay("LazyList<{typeof(T).Name,nq}> "
		+ "{_getTail != null ? \"with delayed tail evaluatable using method: \" + _getTail.Method.Name : \"with already evaluated tail\",nq}")]
	internal sealed class LazyList<T> : IEnumerable<T>
	{
		
		/// <summary>
		/// Wraps the method that will be called to evaluate the tail of the list, if it was not evaluated yet.
		/// </summary>
		[DebuggerDisplay("{_getTail != null ? \"Evaluates tail on demand using method: \" + _getTail.Method.Name : \"null\",nq}")]
		Func<LazyList<T>>? _getTail;
		/// <summary>
		/// Tail of the lazy list. Lazily evaluated when first requested by its public accessor if evaluation method was provided to constructor.
		/// </summary>
		LazyList<T>? _tail;

		/// <summary>
		/// Creates a lazy list with the head already evaluated and the method to evaluate the tail.
		/// </summary>
		/// <param name="head">Head (first element) of the list.</param>
		/// <param name="getTail">Method that evaluates the tail (all elements except the head); must not be null.</param>
		internal LazyList(T head, Func<LazyList<T>> getTail)
		{
			// The discard exists only to throw early, so a null evaluator is reported at
			// construction rather than on the first tail access.
			_ = getTail ?? throw new ArgumentNullException(nameof(getTail));
			Head = head;
			_getTail = getTail;
		}

		/// <summary>
		/// Creates a lazy list with the head and the tail already evaluated.
		/// </summary>
		/// <param name="head">Head (first element) of the list.</param>
		/// <param name="tail">Already evaluated tail (all elements except the head).</param>
		internal LazyList(T head, LazyList<T> tail)
		{
			// Passing a null tail makes a single-element list, since the tail accessor then
			// returns null with nothing to evaluate.
			Head = head;
			_tail = tail;
		}
		
		/// <summary>
		/// Head (first element) of the lazy list.
		/// </summary>
		public T Head { get; }

		/// <summary>
		/// Tail of the lazy list. Lazily evaluated when first requested by its public accessor if evaluation method was provided to constructor.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public LazyList<T>? Tail
		{
			get
			{
				// A null tail with no evaluator marks the end of the list; returning it directly
				// keeps an evaluated empty tail from being recomputed.
				if (_tail != null || _getTail == null)
				{
					return _tail;
				}
				// The tail is evaluated at most once; the evaluator is dropped after use so its
				// captured state can be collected and later reads return the cached tail.
				_tail = _getTail();
				_getTail = null;
				return _tail;
			}
		}

		/// <summary>
		/// Concatenates an item and a list.
		/// </summary>
		/// <param name="item">The item to be prepended (added to the head of the list).</param>
		/// <param name="list">The list to be appended (will become the tail of the new list).</param>
		public static LazyList<T> operator |(T item, LazyList<T> list) => LazyList.Cons(item, list);

		/// <summary>
		/// Concatenates two lists.
		/// </summary>
		/// <param name="list1">The first list to be concatenated; must not be null.</param>
		/// <param name="list2">The second list to be concatenated; must not be null.</param>
		/// <returns>The concatenated lazy list.</returns>
		public static LazyList<T> operator |(LazyList<T> list1, LazyList<T> list2) => LazyList.Concat(list1, list2);

		/// <summary>
		/// Gets the tail of a list.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns>The tail of a list, null if the list is null or the tail is null.</returns>
		public static LazyList<T>? operator ~(LazyList<T>? list) => list?.Tail;

		public IEnumerator<T> GetEnumerator() => new Enumerator(this);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		private class Enumerator : IEnumerator<T>
		{
			LazyList<T>? _list;
			public Enumerator(LazyList<T> list)
			{
				_list = list;
			}

			public void Dispose() => _list = null;

			/// <summary>
			/// Each step reads the head and advances via the lazy tail accessor, so enumerating to
			/// the end forces evaluation of the whole list.
			/// </summary>
			public bool MoveNext()
			{
				if (_list == null)
				{
					return false;
				}
				Current = _list.Head;
				_list = _list.Tail;
				return true;
			}

			/// <summary>
			/// Reset ends enumeration instead of rewinding, because the enumerator keeps no
			/// reference to the starting node.
			/// </summary>
			public void Reset() => _list = null;

			/// <summary>
			/// Current holds the last yielded head; before the first MoveNext it is the default of
			/// T.
			/// </summary>
			public T Current { get; private set; } = default!;
			object IEnumerator.Current => Current!;
		}
	}
}
