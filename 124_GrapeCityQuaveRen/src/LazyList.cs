/*
 * Implements a singly linked list in which null is the empty list and each node holds a head plus
 * either a tail already built or a function that builds it on the first read of Tail. The static
 * LazyList class creates lists (Cons, New, ToLazyList) and offers LINQ-style operators that
 * compute the current node and defer the rest through closures, so work happens only as nodes are
 * reached. Because the empty list is null, these extension methods are often called on null
 * references and test for it first. Fold, Count, Reverse, Last and ToArray force every remaining
 * tail.
 */
#pragma warning disable 629
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GrapeCity.QuaveRen
{
	internal static class LazyList
	{
		#region Utility functions ...

		[DebuggerStepThrough]
		public static LazyList<T> ConsOrNil<T>(this T head) where T : class
		{
			// A null head gives the empty list rather than a one-item list that holds null.
			if (head != null)
				return new LazyList<T>(head, Nil<T>());
			else
				return Nil<T>();
		}

		[DebuggerStepThrough]
		public static LazyList<T> Cons<T>(this T head)
		{
			return new LazyList<T>(head, Nil<T>());
		}

		[DebuggerStepThrough]
		public static LazyList<T> Cons<T>(this T head, LazyList<T> tail)
		{
			return new LazyList<T>(head, tail);
		}

		[DebuggerStepThrough]
		public static LazyList<T> Cons<T>(this T head, System.Func<LazyList<T>> getTail)
		{
			return new LazyList<T>(head, getTail);
		}

		[DebuggerStepThrough]
		public static LazyList<T> Nil<T>()
		{
			// Empty is represented by null, so callers and every operator must treat a null list
			// as valid input.
			return null;
		}

		public static LazyList<T> New<T>(params T[] values)
		{
			if (values == null || values.Length == 0)
				return null;

			// All nodes share one enumerator; each node calls MoveNext once when its tail is first
			// read, and Tail caching keeps that from happening twice.
			return values.AsEnumerable().GetEnumerator().ToLazyList();
		}

		[DebuggerStepThrough]
		private static LazyList<T> ToLazyList<T>(this IEnumerator<T> enumerator)
		{
			if (!enumerator.MoveNext())
				return null;

			// The closure captures the shared enumerator, so it must run at most once per node,
			// which the caching in Tail ensures.
			return enumerator.Current.Cons(() => enumerator.ToLazyList());
		}

		[DebuggerStepThrough]
		public static LazyList<T> ToLazyList<T>(this IEnumerable<T> seq)
		{
			if (seq == null)
				throw new System.ArgumentNullException("seq");

			// An input that is already a LazyList is returned as it is, with no new nodes.
			return
				(seq as LazyList<T>) ??
				seq.GetEnumerator().ToLazyList();
		}

		public static LazyList<T> Concat<T>(this LazyList<T> first, System.Func<LazyList<T>> second)
		{
			if (second == null)
				throw new System.ArgumentNullException("second");

			// second is invoked only after first runs out; for a one-node first list it becomes
			// the tail function directly, e.g. [1,2] gives 1, then 2 whose tail is second().
			return
				first == null ? second() :
				first.Head.Cons(first.Tail == null ? second : () => first.Tail.Concat(second));
		}

		public static LazyList<T> Concat<T>(this LazyList<T> first, LazyList<T> second)
		{
			if (first == null)
				return second;

			if (second == null)
				return first;

			// Reading first.Tail here forces first's next node; a single-node first links straight
			// to second, while longer lists are rebuilt lazily.
			return first.Tail == null ?
				first.Head.Cons(second) :
				first.Head.Cons(() => first.Tail.Concat(second));
		}

		public static LazyList<T> Add<T>(this LazyList<T> list, T item)
		{
			// Appending rebuilds the nodes of list through Concat, so each Add costs a walk of the
			// list; on a null list it yields a one-item list.
			return list.Concat(item.Cons());
		}

		#endregion

		#region iList

		public static LazyList<TR> Select<T, TR>(this LazyList<T> list, System.Func<T, TR> selector)
		{
			if (list == null)
				return null;

			// The selector runs on the head at once; the rest is mapped only when Tail is read.
			return selector(list.Head).Cons(() => list.Tail.Select(selector));
		}

		public static LazyList<TR> Select<T, TR>(this LazyList<T> list, System.Func<T, int, TR> selector)
		{
			return list.SelectImpl(selector, 0);
		}

		private static LazyList<TR> SelectImpl<T, TR>(this LazyList<T> list, System.Func<T, int, TR> selector, int itemIndex)
		{
			if (list == null)
				return null;

			// The index grows by one per node, so [a,b,c] is mapped as (a,0), (b,1), (c,2).
			return selector(list.Head, itemIndex).Cons(() => list.Tail.SelectImpl(selector, itemIndex + 1));
		}

		public static LazyList<TR> Select<T, TR>(this LazyList<T> list, System.Func<T, bool, bool, TR> selector)
		{
			return list.SelectImpl(selector, true);
		}

		private static LazyList<TR> SelectImpl<T, TR>(this LazyList<T> list, System.Func<T, bool, bool, TR> selector, bool first)
		{
			if (list == null)
				return null;

			// The first flag is true only for the original head, and the last flag is found by
			// reading Tail, which forces the next node; [a,b] gives (a,true,false),
			// (b,false,true).
			return selector(list.Head, first, list.Tail == null)
				.Cons(() => list.Tail.SelectImpl(selector, false));
		}

		public static T[] ToArray<T>(this LazyList<T> list)
		{
			// A null list gives an empty array; otherwise every tail is forced while copying.
			return list == null ? new T[0] : list.AsEnumerable().ToArray();
		}

		public static IList<T> ToList<T>(this LazyList<T> list)
		{
			return list == null ? new List<T>() : new List<T>(list);
		}

		public static IEnumerable<T> AsEnumerable<T>(this LazyList<T> list)
		{
			return list ?? Enumerable.Empty<T>();
		}

		public static LazyList<T> Where<T>(this LazyList<T> list, System.Func<T, bool> filter)
		{
			if (list == null)
				return null;

			// Leading non-matching items are skipped eagerly, so the call does not return until a
			// match or the end is found; later items are filtered lazily.
			while (list != null && !filter(list.Head))
				list = list.Tail;

			if (list == null)
				return null;

			return list.Head.Cons(() => list.Tail.Where(filter));
		}

		public static LazyList<TR> SelectMany<T, TR>(this LazyList<T> list, System.Func<T, LazyList<TR>> selector)
		{
			if (list == null)
				return null;

			// A single-node list returns the selector's list directly; otherwise each inner list
			// is joined to the rest, which is expanded only when reached.
			if (list.Tail == null)
				return selector(list.Head);

			return selector(list.Head).Concat(() => list.Tail.SelectMany(selector));
		}

		public static LazyList<TR> SelectMany<T, TC, TR>(this LazyList<T> list, System.Func<T, LazyList<TC>> collectionSelector, System.Func<T, TC, TR> resultSelector)
		{
			// Each item is paired with its collection, every element of that collection is mapped
			// with the item, and the nested lists are flattened.
			return list
					.Select(item => new { item, collection = collectionSelector(item) })
					.Select(a => a.collection.Select(c => resultSelector(a.item, c)))
					.SelectMany(x => x);
		}

		public static LazyList<T> Reverse<T>(this LazyList<T> list)
		{
			// Forces the whole list and builds an eager result by consing each head onto the
			// front, so [1,2,3] becomes 3,2,1.
			var result = LazyList.Nil<T>();
			while (list != null)
			{
				result = list.Head.Cons(result);
				list = list.Tail;
			}
			return result;
		}
		public static LazyList<TR> Zip<T1, T2, TR>(this LazyList<T1> first, LazyList<T2> second, System.Func<T1, T2, TR> selector)
		{
			// Length mismatch is found only as nodes are reached: a longer second list fails at
			// the check below, and a longer first list fails one step later when second becomes
			// null.
			if (first == null && second == null)
				return Nil<TR>();

			if (first == null || second == null)
				throw new System.InvalidOperationException("The lists must have same length.");

			if (first.Tail == null && second.Tail != null)
				throw new System.InvalidOperationException("The lists must have same length.");

			if (first.Tail == null)
				return selector(first.Head, second.Head).Cons();
			else
				return selector(first.Head, second.Head).Cons(() => first.Tail.Zip(second.Tail, selector));
		}
		public static LazyList<T> Repeat<T>(int count, T item)
		{
			// count drops by one per node, so Repeat(3, x) gives x three times; a negative count
			// never reaches zero and gives an endless list.
			return count == 0 ?
				Nil<T>() :
				item.Cons(() => Repeat(count - 1, item));
		}

		public static TR Fold<T, TR>(this LazyList<T> list, TR seed, System.Func<TR, T, TR> accumulate)
		{
			// Accumulates from left to right, forcing every tail; Count uses this, so [a,b,c]
			// folds 0 to 3.
			var result = seed;
			while (list != null)
			{
				result = accumulate(result, list.Head);
				list = list.Tail;
			}

			return result;
		}

		public static LazyList<T> Fold2<T>(this LazyList<LazyList<T>> sourceList, System.Func<T, T, T> accumulator)
		{
			// Zips the rows pairwise with the accumulator, e.g. [[1,2],[3,4]] with addition gives
			// [4,6]; sourceList must be non-null and the rows of equal length.
			return sourceList.Tail.Fold(sourceList.Head, (result, item) => result.Zip(item, accumulator));
		}

		public static int Count<T>(this LazyList<T> list)
		{
			return list.Fold(0, (i, _) => i + 1);
		}

		public static bool All<T>(this LazyList<T> list, System.Predicate<T> predicate)
		{
			if (predicate == null)
				throw new System.ArgumentNullException("predicate");

			while (list != null)
			{
				// Stops at the first failure; an empty list gives true.
				if (!predicate(list.Head))
					return false;

				list = list.Tail;
			}

			return true;
		}

		public static LazyList<TR> Cast<TR, T>(this LazyList<T> items) where TR : T
		{
			// Each element is cast to TR when its node is produced, so a bad cast throws only once
			// that node is reached.
			return items.Select(arg => (TR)arg); // cast первый тип тут! :
		}

		public static bool IsEmpty<T>(this LazyList<T> list)
		{
			return list == null;
		}

		/// <summary>
		/// The loop body returns at once, so it acts as an if; the tail is taken lazily.
		/// </summary>
		public static LazyList<T> Take<T>(this LazyList<T> list, int count)
		{
			// Take(2) on [a,b,c] gives a, then b from Take(1), then Take(0) ends the list; a count
			// of zero or less gives null.
			while (list != null && count > 0)
				return list.Head.Cons(() => list.Tail.Take(count - 1));

			return null;
		}

		public static LazyList<T> Skip<T>(this LazyList<T> list, int count)
		{
			// The post-decrement lets exactly count nodes be dropped, each through ~, which forces
			// its tail; Skip(2) on [a,b,c] gives [c].
			while (list != null && count-- > 0)
				list = ~list;

			return list;
		}

		public static LazyList<T> SkipWhile<T>(this LazyList<T> list, System.Func<T, bool> predicate)
		{
			// Matching leading items are dropped eagerly; the remaining list is returned
			// unchanged.
			while (list != null && predicate(list.Head))
				list = ~list;

			return list;
		}

		public static LazyList<T> Last<T>(this LazyList<T> list)
		{
			// Returns the last node, a one-item list, not its value; an empty list gives null.
			while (list != null && list.Tail != null)
				list = list.Tail;

			return list;
		}

		public static T FirstOrDefault<T>(this LazyList<T> list)
		{
			return list.IsEmpty() ? default(T) : list.Head;
		}
		#endregion
	}

	/// <summary>
	/// The debugger shows whether the tail is still pending and which method will compute it.
	/// </summary>
	[DebuggerDisplay("LazyList<{typeof(T).Name,nq}> {_getTail != null ? \"with delayed tail evaluatable using method: \" + _getTail.Method.Name : \"with already evaluated tail\",nq}")]
	internal sealed class LazyList<T> : IEnumerable<T>
	{
		/// <summary>
		/// Once Tail has been read, _getTail is cleared and _tail holds the result, which may be
		/// null for the end of the list.
		/// </summary>
		private LazyList<T> _tail;
		[DebuggerDisplay("{_getTail != null ? \"Evaluates tail on demand using method: \" + _getTail.Method.Name : \"null\",nq}")]
		private System.Func<LazyList<T>> _getTail;

		#region Constructors ...

		internal LazyList(T head, System.Func<LazyList<T>> getTail)
		{
			// A deferred node needs its tail function; an eager node uses the other constructor,
			// whose tail may be null.
			if (getTail == null)
				throw new System.ArgumentNullException("getTail");

			Head = head;
			_getTail = getTail;
		}

		internal LazyList(T head, LazyList<T> tail)
		{
			Head = head;
			_tail = tail;
		}

		#endregion

		#region Public members ...

		public T Head { get; private set; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public LazyList<T> Tail
		{
			get
			{
				// A set _tail, or no function left, means the tail is already known; a null result
				// is kept by clearing the function, so it is never called twice.
				if (_tail != null)
					return _tail;

				if (_getTail == null)
					return _tail;

				_tail = _getTail();
				_getTail = null;  // освобождение Closure

				return _tail;
			}
		}

		#region Operators

		/// <summary>
		/// item | list prepends one node, list | list concatenates, and ~list gives the tail, or
		/// null for an empty list.
		/// </summary>
		public static LazyList<T> operator |(T item, LazyList<T> list)
		{
			return LazyList.Cons(item, list);
		}

		public static LazyList<T> operator |(LazyList<T> list1, LazyList<T> list2)
		{
			return list1.Concat(list2);
		}

		public static LazyList<T> operator ~(LazyList<T> list)
		{
			return list == null ? null : list.Tail;
		}

		#endregion

		#endregion

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Walks the nodes by reading Tail after each Head, so the next node is built as soon as
		/// the current item is yielded; Reset and Dispose both drop the position, so MoveNext then
		/// returns false.
		/// </summary>
		private class Enumerator : System.Collections.Generic.IEnumerator<T>
		{
			private LazyList<T> _list;
			public Enumerator(LazyList<T> list)
			{
				_list = list;
			}

			public void Dispose()
			{
				_list = null;
			}

			public bool MoveNext()
			{
				if (_list == null)
					return false;
				Current = _list.Head;
				_list = _list.Tail;
				return true;
			}

			public void Reset()
			{
				_list = null;
			}

			public T Current
			{
				get;
				private set;
			}

			object IEnumerator.Current
			{
				get { return this.Current; }
			}
		}
	}
}
