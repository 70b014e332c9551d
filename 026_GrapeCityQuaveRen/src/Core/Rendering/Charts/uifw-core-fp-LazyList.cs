using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Helpers for LazyList where null stands for the empty list, so every method here must accept
    /// a null list as "no items".
    /// </summary>
    static class LazyListExtensions
    {
        [DebuggerStepThrough]
        public static LazyList<T> ConsOrNil<T>(this T head)
            where T : class => head != null
            ? new LazyList<T>(head, Nil<T>())
            : Nil<T>();

        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head) => new LazyList<T>(head, Nil<T>());

        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head, LazyList<T> tail) => new LazyList<T>(head, tail);

        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(T head, Func<LazyList<T>> getTail) => new LazyList<T>(head, getTail);

        [DebuggerStepThrough]
        public static LazyList<T> Nil<T>() => null;

        public static LazyList<T> New<T>(params T[] values)
        {
            if (values == null || values.Length == 0)
                return null;
            // The list shares this one enumerator, so each cell pulls the next value only when its
            // tail is first read.
            return FromEnumerator(((IEnumerable<T>)values).GetEnumerator());
        }

        [DebuggerStepThrough]
        static LazyList<T> FromEnumerator<T>(IEnumerator<T> enumerator)
        {
            // The loop body always returns, so this acts as a single if: one cell with the rest
            // deferred, or null when exhausted.
            while (enumerator.MoveNext())
                return Cons(enumerator.Current, () => FromEnumerator(enumerator));
            return null;
        }


        [DebuggerStepThrough]
        public static LazyList<T> ToLazyList<T>(this IEnumerable<T> seq)
        {
            if (seq == null)
                throw new ArgumentNullException(nameof(seq));
            // An existing LazyList is returned as is rather than wrapped again.
            if (seq is LazyList<T> l)
                return l;
            return FromEnumerator(seq.GetEnumerator());
        }

        /// <summary>
        /// appends a lazy calulated list after this one. The next list will calculated when the iteration
        /// reaches the end of the current list.
        /// </summary>
        public static LazyList<T> Concat<T>(this LazyList<T> first, Func<LazyList<T>> second)
        {
            if (second == null)
                throw new ArgumentNullException(nameof(second));
            if (first == null)
                return second();
            // With no tail the second list is attached as the lazy tail directly, so second is not
            // called until the iteration reaches it.
            if (first.Tail == null)
            {
                return Cons(first.Head, second);
            }
            // Each cell of first is copied lazily; the original cells are not changed, since the
            // list is immutable.
            return Cons(first.Head, () => first.Tail.Concat(second));
        }

        /// <summary>
        /// appends a list to the end of this one.
        /// </summary>
        public static LazyList<T> Concat<T>(this LazyList<T> first, LazyList<T> second)
        {
            if (first == null)
                return second;
            if (second == null)
                return first;
            // Only the cells of first are rebuilt; second is shared, not copied.
            if (first.Tail == null)
            {
                return Cons(first.Head, second);
            }
            return Cons(first.Head, () => first.Tail.Concat(second));
        }

        /// <summary>
        /// appends an item to the end of this one.
        /// </summary>
        public static LazyList<T> Add<T>(this LazyList<T> list, T item) => list.Concat(Cons(item));



        /// <summary>
        /// Converts each item in this list.
        /// </summary>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, TR> selector)
        {
            if (list != null)
            {
                // The selector runs at once for the head, but only on demand for later items.
                return Cons(selector(list.Head), () => list.Tail.Select(selector));
            }
            return null;
        }
        /// <summary>
        /// Converts each item and its index in this list.
        /// </summary>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, int, TR> selector) => Select(list, selector, 0);

        static LazyList<T1> Select<T0, T1>(this LazyList<T0> list, Func<T0, int, T1> selector, int itemIndex)
        {
            if (list != null)
            {
                return Cons(selector(list.Head, itemIndex), () => list.Tail.Select(selector, itemIndex + 1));
            }
            return null;
        }

        /// <summary>
        /// Converts each item and whether it is first or last item in this list to indicate if it needed to adjust the next/prev items.
        /// </summary>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, bool, bool, TR> selector) => Select(list, selector, true);

        static LazyList<T1> Select<T0, T1>(this LazyList<T0> list, Func<T0, bool, bool, T1> selector, bool first)
        {
            if (list != null)
            {
                // The "last" flag reads Tail, which forces the next tail to be evaluated one step
                // early.
                return Cons(selector(list.Head, first, list.Tail == null), () => list.Tail.Select(selector, false));
            }
            return null;
        }

        public static T[] ToArray<T>(this LazyList<T> list) => list != null ? list.AsEnumerable().ToArray() : new T[0];

        public static IList<T> ToList<T>(this LazyList<T> list) => list != null ? new List<T>(list) : new List<T>();

        public static IEnumerable<T> AsEnumerable<T>(this LazyList<T> list) => list ?? Enumerable.Empty<T>();

        /// <summary>
        /// Only returns the items matching the predicate.
        /// </summary>
        public static LazyList<T> Where<T>(this LazyList<T> list, Func<T, bool> filter)
        {
            // Skipping non-matching items is eager, so a long run of them is evaluated before this
            // returns.
            while (list != null && !filter(list.Head))
                list = list.Tail;

            if (list != null)
            {
                return Cons(list.Head, () => list.Tail.Where(filter));
            }
            return null;
        }

        /// <summary>
        /// projects each item into a list and adds each item to the result.
        /// </summary>
        public static LazyList<TR> SelectMany<T, TR>(this LazyList<T> list, Func<T, LazyList<TR>> selector)
        {
            if (list == null)
                return null;
            // The last item's projection is returned as is, with no trailing Concat wrapper.
            if (list.Tail == null)
                return selector(list.Head);
            return selector(list.Head).Concat(() => list.Tail.SelectMany(selector));
        }

        /// <summary>
        /// projects each item into a list and adds each result and item to the result.
        /// </summary>
        public static LazyList<TR> SelectMany<T, TC, TR>(this LazyList<T> list, Func<T, LazyList<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
        {
            return list.Select(item => new {item, collection = collectionSelector(item)})
                .Select(b => b.collection.Select(c => resultSelector(b.item, c)))
                .SelectMany(x => x);
        }

        /// <summary>
        /// reverses list.
        /// </summary>
        public static LazyList<T> Reverse<T>(this LazyList<T> list)
        {
            // Reverse is eager and walks the whole list, so it never ends on an endless list.
            LazyList<T> result = Nil<T>();
            while (list != null)
            {
                result = Cons(list.Head, result);
                list = list.Tail;
            }
            return result;
        }

        /// <summary>
        /// zips two list together. Both lists must have the same number of elments.
        /// </summary>
        /// <typeparam name="T1">the type of the items in the first list.</typeparam>
        /// <typeparam name="T2">the type of the items in the second list.</typeparam>
        /// <typeparam name="TR">the type of the resulting list.</typeparam>
        /// <param name="first">the first list.</param>
        /// <param name="second">the second list.</param>
        /// <param name="selector">a function that converts a pair if items from both lists into a new value.</param>
        /// <returns>the zipped list.</returns>
        public static LazyList<TR> Zip<T1, T2, TR>(this LazyList<T1> first, LazyList<T2> second, Func<T1, T2, TR> selector)
        {
            // A length mismatch is only detected when iteration reaches the shorter end, so items
            // before it may already have been produced.
            if (first == null && second == null)
                return Nil<TR>();
            if (first == null || second == null)
                throw new InvalidOperationException("The lists must have same length.");
            if (first.Tail == null)
            {
                if (second.Tail != null)
                    throw new InvalidOperationException("The lists must have same length.");
                return Cons(selector(first.Head, second.Head));
            }
            return Cons(selector(first.Head, second.Head), () => first.Tail.Zip(second.Tail, selector));
        }

        public static LazyList<T> Repeat<T>(int count, T item)
        {
            // Only zero stops the recursion; a negative count never reaches zero and yields an
            // endless list.
            if (count == 0)
                return Nil<T>();

            return Cons(item, () => Repeat(count - 1, item));
        }

        /// <summary>
        /// aggregates all items into one value.
        /// </summary>
        /// <typeparam name="T">the list item type.</typeparam>
        /// <typeparam name="TR">the resulting aggregated type.</typeparam>
        /// <param name="list">the list to precess.</param>
        /// <param name="seed">the first value to use in the aggregation.</param>
        /// <param name="accumulate">the aggregate function.</param>
        /// <returns>an aggregated value.</returns>
        public static TR Fold<T, TR>(this LazyList<T> list, TR seed, Func<TR, T, TR> accumulate)
        {
            TR result = seed;
            while (list != null)
            {
                result = accumulate(result, list.Head);
                list = list.Tail;
            }
            return result;
        }

        public static LazyList<T> Fold2<T>(this LazyList<LazyList<T>> sourceList, Func<T, T, T> accumulator)
        {
            // Throws on a null source list. Lists are combined item by item, e.g. [1,2] and [3,4]
            // with + give [4,6].
            return sourceList.Tail.Fold(sourceList.Head, (result, item) => result.Zip(item, accumulator));
        }

        /// <summary>
        /// returns the length of the list.
        /// </summary>
        public static int Count<T>(this LazyList<T> list) => list.Fold(0, (i, b) => i + 1);

        /// <summary>
        /// determines whether all items are match the predicate.
        /// </summary>
        public static bool All<T>(this LazyList<T> list, Predicate<T> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));
            for (; list != null; list = list.Tail)
                if (!predicate(list.Head))
                    return false;
            return true;
        }

        /// <summary>
        /// returns a shallow copy of the list transforming it to a list with a derived type of the items.
        /// </summary>
        public static LazyList<TR> Cast<TR, T>(this LazyList<T> items)
            where TR : T => items.Select(arg => (TR)arg);

        /// <summary>
        /// determines if the list is empty.
        /// </summary>
        public static bool IsEmpty<T>(this LazyList<T> list) => list == null;

        /// <summary>
        /// returns the first count items of the list.
        /// </summary>
        public static LazyList<T> Take<T>(this LazyList<T> list, int count)
        {
            // The loop body always returns, so this acts as an if; the rest of the taken part is
            // built lazily.
            while (list != null && count > 0)
                return Cons(list.Head, () => list.Tail.Take(count - 1));
            return null;
        }

        public static LazyList<T> Skip<T>(this LazyList<T> list, int count)
        {
            // Takes at most count steps; a count of zero or less returns the list unchanged.
            while (list != null && count-- > 0)
                list = ~list;
            return list;
        }

        public static LazyList<T> SkipWhile<T>(this LazyList<T> list, Func<T, bool> predicate)
        {
            while (list != null && predicate(list.Head))
                list = ~list;
            return list;
        }

        public static LazyList<T> Last<T>(this LazyList<T> list)
        {
            while (list != null && list.Tail != null)
                list = list.Tail;
            return list;
        }

        public static T FirstOrDefault<T>(this LazyList<T> list) => list.IsEmpty() ? default(T) : list.Head;

    }

    /// <summary>
    /// The debugger view shows whether the tail is still pending, without evaluating it.
    /// </summary>
    [DebuggerDisplay("LazyList<{typeof(T).Name,nq}> {_getTail != null ? \"with delayed tail evaluatable using method: \" + _getTail.Method.Name : \"with already evaluated tail\",nq}")]
    sealed class LazyList<T0> : IEnumerable<T0>
    {
        /// <summary>
        /// A null _tail together with a null _getTail means this is the last cell.
        /// </summary>
        LazyList<T0> _tail;

        [DebuggerDisplay("{_getTail != null ? \"Evaluates tail on demand using method: \" + _getTail.Method.Name : \"null\",nq}")]
        Func<LazyList<T0>> _getTail;

        T0 _head;

        internal LazyList(T0 head, Func<LazyList<T0>> getTail)
        {
            // A null tail factory is rejected; to end the list, use the constructor that takes a
            // tail list and pass null.
            if (getTail == null)
                throw new ArgumentNullException(nameof(getTail));
            Head = head;
            _getTail = getTail;
        }

        internal LazyList(T0 head, LazyList<T0> tail)
        {
            Head = head;
            _tail = tail;
        }

        public T0 Head
        {
            get { return _head; }
            private set { _head = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public LazyList<T0> Tail
        {
            get
            {
                // The factory runs at most once and is then dropped, so later reads return the
                // cached cell and the captured state can be collected.
                while (_tail == null)
                {
                    if (_getTail != null)
                    {
                        _tail = _getTail();
                        // If the factory returns null, the loop sees no factory next time and
                        // returns null: this cell is the last.
                        _getTail = null;
                    }
                    else
                        return _tail;
                }
                return _tail;
            }
        }

        /// <summary>
        /// Prepends an item: item | list.
        /// </summary>
        public static LazyList<T0> operator |(T0 item, LazyList<T0> list) => LazyListExtensions.Cons(item, list);

        public static LazyList<T0> operator |(LazyList<T0> list1, LazyList<T0> list2) => list1.Concat(list2);

        /// <summary>
        /// Steps to the tail, and a null list stays null.
        /// </summary>
        public static LazyList<T0> operator ~(LazyList<T0> list) => list?.Tail;

        class Enumerator2 : IEnumerator<T0>
        {
            LazyList<T0> _list;
            T0 _current;

            public Enumerator2(LazyList<T0> list)
            {
                _list = list;
            }

            public void Dispose() => _list = null;

            public bool MoveNext()
            {
                // Reading Tail here is what drives the lazy evaluation, one cell per MoveNext.
                if (_list == null)
                    return false;
                Current = _list.Head;
                _list = _list.Tail;
                return true;
            }

            /// <summary>
            /// Reset does not go back to the start; after it, MoveNext returns false.
            /// </summary>
            public void Reset() => _list = null;

            public T0 Current
            {
                get { return _current; }
                private set { _current = value; }
            }

            object IEnumerator.Current => Current;
        }

        public IEnumerator<T0> GetEnumerator() => new Enumerator2(this);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
