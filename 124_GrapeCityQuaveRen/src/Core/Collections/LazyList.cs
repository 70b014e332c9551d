using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Collections
{
    /// <summary>
    /// Immutable lazy list (of T)-based stream type. <code>null</code> value used as empty list type.
    /// </summary>
    /// <typeparam name="T">List item type</typeparam>
    /// <remarks>
    /// This list maintains lazy computations by using
    /// lazy function evaluation and lazy caching.
    /// <para>Most members of this class are immutable. </para>
    /// </remarks>
    internal static class LazyList
    {
        #region    Constructors

        /// <summary>
        /// Creates a <code>LazyList{T}</code> object having exactly one element.
        /// </summary>
        /// <param name="head">The only element of the list being created. If it is not null, the list consists of one element, otherwise lis is empty.</param>
        /// <returns>The constructed list</returns>
        [DebuggerStepThrough]
        public static LazyList<T> ConsOrNil<T>(this T head) where T : class => head != null ? new LazyList<T>(head, Nil<T>()) : Nil<T>();

        /// <summary>
        /// Creates a <code>LazyList{T}</code> object having exactly one element.
        /// </summary>
        /// <param name="head">The only element of the list being created</param>
        /// <returns>The constructed list</returns>
        /// <remarks>Null item can be used to create one element list.</remarks>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head) => new LazyList<T>(head, Nil<T>());

        /// <summary>
        /// Creates a <code>LazyList{T}</code> object that has the given list as it's tail
        /// </summary>
        /// <param name="head">The head of the list being created</param>
        /// <param name="tail">The tail of the list being created</param>
        /// <returns>The constructed list</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head, LazyList<T> tail) => new LazyList<T>(head, tail);

        /// <summary>
        /// Creates a <code>LazyList{T}</code> object using given delegate to evaluate the list's tail
        /// </summary>
        /// <param name="head">The head of the list being created</param>
        /// <param name="getTail">Function to evaluate the tail of the list</param>
        /// <returns>The constructed list</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(T head, Func<LazyList<T>> getTail) => new LazyList<T>(head, getTail);

        /// <summary>
        /// The empty list is represented by null, so every extension here must accept a null
        /// receiver.
        /// </summary>
        [DebuggerStepThrough]
        public static LazyList<T> Nil<T>() => null;

        /// <summary>
        /// Creates <code>LazyList{T}</code> from a given collection of items
        /// </summary>
        /// <param name="values">Fields values in the list</param>
        /// <returns>The constructed list</returns>
        /// <remarks>Null items count (ex. via LinnQ query ...where f != null)</remarks>
        public static LazyList<T> New<T>(params T[] values)
        {
            // Null or empty input gives the empty (null) list. Later items are pulled from the
            // array enumerator only when tails are forced.
            if (values == null || values.Length == 0)
                return null;

            return ToLazyList(((IEnumerable<T>)values).GetEnumerator());
        }

        /// <summary>
        /// Creates <code>LazyList{T}</code> from IEnumerator object
        /// </summary>
        /// <param name="enumerator">List items enumerator</param>
        /// <returns>The constructed list</returns>
        [DebuggerStepThrough]
        private static LazyList<T> ToLazyList<T>(IEnumerator<T> enumerator)
        {
            // The enumerator is shared by the whole chain, so each tail should be forced once and
            // in order, or items get skipped.
            if (!enumerator.MoveNext())
                return Nil<T>();

            // here does not check on null elements!
            return Cons(enumerator.Current, () => ToLazyList(enumerator));
        }

        #endregion
        #region Other members

        #region    ToLazyList

        /// <param name="seq">Value sequence used to create LazyList object</param>
        /// <returns>Article list consisting of given values</returns>
        [DebuggerStepThrough]
        public static LazyList<T> ToLazyList<T>(this IEnumerable<T> seq)
        {
            if (seq == null)
                throw new ArgumentNullException(nameof(seq));

            // A sequence that is already a LazyList is returned as it is, not copied.
            return seq as LazyList<T> ?? ToLazyList(seq.GetEnumerator());
        }

        #endregion

        #region    Extensions

        /// <summary>
        /// Represents a lazy concatenation of two lists
        /// </summary>
        /// <param name="first">First list to concatenate</param>
        /// <param name="second">Second list to concatenate</param>
        public static LazyList<T> Concat<T>(this LazyList<T> first, Func<LazyList<T>> second)
        {
            if (second == null)
                throw new ArgumentNullException(nameof(second));

            // When first is empty, second is evaluated right away.
            if (first == null)
                return second();

            // When first has one item, second is passed on unevaluated, so it stays lazy.
            return Cons(first.Head,
                        first.Tail == null ?
                            second :
                            () => first.Tail.Concat(second));
        }

        /// <summary>
        /// Represents a lazy concatenation of two lists
        /// </summary>
        /// <param name="first">First list to concatenate</param>
        /// <param name="second">Second list to concatenate</param>
        public static LazyList<T> Concat<T>(this LazyList<T> first, LazyList<T> second)
        {
            if (first == null)
                return second;

            if (second == null)
                return first;

            // When first has one item, second is attached directly without another thunk.
            if (first.Tail == null)
                return Cons(first.Head, second);

            return Cons(first.Head, () => first.Tail.Concat(second));
        }

        /// <summary>
        /// Adds new element to given list
        /// </summary>
        /// <param name="list">Given list</param>
        /// <param name="item">Element to add</param>
        public static LazyList<T> Add<T>(this LazyList<T> list, T item) => list.Concat(item.Cons());

        #endregion

        #region Select, Where, Zip.

        /// <summary>
        /// Represents a lazy Select operator.
        /// </summary>
        /// <remarks>This operator is used to project list items</remarks>
        /// <param name="list">Source list</param>
        /// <param name="selector">Select fucntion</param>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, TR> selector)
        {
            if (list == null)
                return null;

            // The selector runs right away for the head and later for each tail item.
            return Cons(selector(list.Head), () => Select(list.Tail, selector));
        }

        /// <summary>
        /// Represents a lazy Select operator. Index of current element is provided to selector
        /// </summary>
        /// <remarks>This operator is used to project list items</remarks>
        /// <param name="list">Source list</param>
        /// <param name="selector">Select fucntion</param>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, int, TR> selector)
        {
            return SelectImpl(list, selector, 0);
        }

        /// <summary>
        /// Backing implementation for indexed Select.
        /// </summary>
        /// <remarks>Separated from original method to make it recursion-friendly</remarks>
        /// <param name="list">Source list</param>
        /// <param name="selector">Select fucntion</param>
        /// <param name="itemIndex">Index of current element</param>
        private static LazyList<TR> SelectImpl<T, TR>(LazyList<T> list, Func<T, int, TR> selector, int itemIndex)
        {
            if (list == null)
                return null;

            return Cons(selector(list.Head, itemIndex),
                        () => SelectImpl(list.Tail, selector, itemIndex + 1));
        }

        /// <summary>
        /// Represents a lazy Select operator. IsFirst, IsLast flags of current element are provided to selector.
        /// </summary>
        /// <remarks>This operator is used to project list items</remarks>
        /// <param name="list">Source list</param>
        /// <param name="selector">Select fucntion</param>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, bool, bool, TR> selector)
        {
            return SelectImpl(list, selector, true);
        }

        /// <summary>
        /// Backing implementation for indexed Select.
        /// </summary>
        /// <remarks>Separated from original method to make it recursion-friendly</remarks>
        /// <param name="list">Source list</param>
        /// <param name="selector">Select fucntion</param>
        /// <param name="first">If true, first element will be passed, for all other - false</param>
        private static LazyList<TR> SelectImpl<T, TR>(LazyList<T> list, Func<T, bool, bool, TR> selector, bool first)
        {
            if (list == null)
                return null;

            // The "last" flag is true when the tail is null, so this looks at the tail and forces
            // it one step early.
            return Cons(selector(list.Head, first, list.Tail == null),
                        () => SelectImpl(list.Tail, selector, false));
        }

        #endregion

        #region ToArray

        /// <summary>
        /// Creates an array of T from given list
        /// </summary>
        /// <param name="list">Given list</param>
        /// <returns>Created array</returns>
        /// <remarks>Null element value means end of list.</remarks>
        public static T[] ToArray<T>(this LazyList<T> list)
        {
            return list != null ? list.AsEnumerable().ToArray() : new T[0];
        }

        #endregion

        #region ToList
        /// <summary>
        /// Creates a list of T from given list
        /// </summary>
        /// <param name="list">Given list</param>
        /// <returns>Created list</returns>
        /// <remarks>Null element value means end of list.</remarks>
        public static IList<T> ToList<T>(this LazyList<T> list) => list != null ? new List<T>(list) : new List<T>();
        #endregion

        #region AsEnumerable
        /// <summary>
        /// Returns an enumerable representation of a list
        /// </summary>
        /// <param name="list">Source list</param>
        /// <remarks>Null element value means end of list.</remarks>
        public static IEnumerable<T> AsEnumerable<T>(this LazyList<T> list) => list ?? Enumerable.Empty<T>();

        #endregion

        #region Where

        /// <summary>
        /// Filters list items given a filtering function
        /// </summary>
        /// <param name="list">List to be filtered</param>
        /// <param name="filter">Filtering function to be applied</param>
        /// <returned>Filtered list</returned>
        public static LazyList<T> Where<T>(this LazyList<T> list, Func<T, bool> filter)
        {
            // Skips non-matching items eagerly, so a long run of rejected items is walked before
            // this returns.
            while (list != null && !filter(list.Head))
                list = list.Tail;

            if (list == null)
                return Nil<T>();

            return Cons(list.Head,
                        () => list.Tail.Where(filter));
        }

        #endregion

        #region SelectMany

        /// <summary>
        /// Concatinates collections that are created from initial list items
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="selector">Collection selector</param>
        public static LazyList<TR> SelectMany<T, TR>(this LazyList<T> list, Func<T, LazyList<TR>> selector)
        {
            if (list == null)
                return Nil<TR>();

            // The last item's collection is returned directly, with no Concat wrapper.
            if (list.Tail == null)
                return selector(list.Head);

            return selector(list.Head)
                .Concat(() => list.Tail.SelectMany(selector));
        }

        /// <summary>
        /// Concatinates collections that are created from initial list items.
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="collectionSelector">Collection selector</param>
        /// <param name="resultSelector">Projection function that concatinates</param>
        public static LazyList<TR> SelectMany<T, TC, TR>(this LazyList<T> list,
                                                         Func<T, LazyList<TC>> collectionSelector,
                                                         Func<T, TC, TR> resultSelector) =>
            list.Select(item => new { item, collection = collectionSelector(item) })
                .Select(a => a.collection.Select(c => resultSelector(a.item, c)))
                .SelectMany(x => x);

        #endregion

        #region    Reverse, Zip

        /// <summary>
        /// Reverses a list
        /// </summary>
        public static LazyList<T> Reverse<T>(this LazyList<T> list)
        {
            // Eager. It walks the whole source, so an infinite list never returns.
            LazyList<T> reverted = Nil<T>();
            for (; list != null; list = list.Tail)
                reverted = list.Head.Cons(reverted);

            return reverted;
        }

        /// <summary>
        /// Merges two lists into one by comparing of corresponding items.  
        /// </summary>
        /// <param name="first">First list to be merged</param>
        /// <param name="second">Second list to be merged</param>
        /// <param name="selector">Joint result selector</param>
        /// <returns>A list of selected joint result</returns>
        /// <remarks>
        /// Zip is lazy.
        /// <para>If lists have different length exception will be thrown (list iterator will connect end of longer list to end of short list.).</para>
        /// <para>In this case Take(scope).Zip(data.Take(scope)) can break execution when data is not enough.</para>
        /// </remarks>
        public static LazyList<TR> Zip<T1, T2, TR>(this LazyList<T1> first, LazyList<T2> second, Func<T1, T2, TR> selector)
        {
            // Lists of unequal length throw, but only when the shorter end is reached, which may
            // happen in a lazily forced tail.
            if (first == null && second == null)
                return Nil<TR>();

            if (first == null || second == null)
                throw new InvalidOperationException("The lists must have same length.");

            if (first.Tail == null)
            {
                if (second.Tail != null)
                    throw new InvalidOperationException("The lists must have same length.");

                return selector(first.Head, second.Head).Cons();
            }

            return Cons(selector(first.Head, second.Head), () => first.Tail.Zip(second.Tail, selector));
        }

        #endregion

        #region    Repeat
        public static LazyList<T> Repeat<T>(int count, T item)
        {
            // Only exactly zero stops. A negative count produces an endless list.
            if (count == 0)
                return Nil<T>();

            return Cons(item, () => Repeat(count - 1, item));
        }

        #endregion

        #region Fold

        /// <summary>
        /// Folds a list of values to a created object using given aggregation function. 
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="seed">Initial value</param>
        /// <param name="accumulate">Accumulating function</param>
        public static TR Fold<T, TR>(this LazyList<T> list, TR seed, Func<TR, T, TR> accumulate)
        {
            TR result = seed;
            for (LazyList<T> curList = list; curList != null; curList = curList.Tail)
                result = accumulate(result, curList.Head);

            return result;
        }

        /// <summary>
        /// Zips the inner lists together pairwise with the accumulator. The outer list must not be
        /// empty, because a null receiver throws, and all inner lists must have equal length.
        /// </summary>
        public static LazyList<T> Fold2<T>(this LazyList<LazyList<T>> sourceList, Func<T, T, T> accumulator) =>
            sourceList.Tail.Fold(sourceList.Head, (result, item) => result.Zip(item, accumulator));

        #endregion

        /// <summary>
        /// Returns the number of elements in a sequence.
        /// </summary>
        public static int Count<T>(this LazyList<T> list) => list.Fold(0, (i, _) => i + 1);

        #region All

        /// <summary>
        /// Checks whether the predicate holds for all elements in a list
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="predicate">Predicate to check for with each element</param>
        /// <returns>true, if the predicate holds for all elements, false otherwise</returns>
        public static bool All<T>(this LazyList<T> list, Predicate<T> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            for (LazyList<T> curList = list; curList != null; curList = curList.Tail)
                if (!predicate(curList.Head))
                    return false;

            return true;
        }

        #endregion

        #region Cast

        /// <summary>
        /// Casts every elements in a list to given base type using selector
        /// </summary>
        /// <param name="items">Source list</param>
        [DebuggerStepThrough]
        public static LazyList<TR> Cast<TR, T>(this LazyList<T> items) where TR : T =>
            Select(items, arg => (TR)arg);

        #endregion

        #region IsEmpty

        /// <summary>
        /// Determines whether a list is empty
        /// </summary>
        /// <param name="list">Source list</param>
        [DebuggerStepThrough]
        public static bool IsEmpty<T>(this LazyList<T> list) => list == null;

        #endregion

        #region Take

        /// <summary>
        /// Represents a lazy operator Take
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="count">Number of elements to return</param>
        /// <returns>Lazy list contining up to given amount of elements</returns>
        public static LazyList<T> Take<T>(this LazyList<T> list, int count) =>
            list == null || count <= 0 ?
                Nil<T>() :
                Cons(list.Head, () => list.Tail.Take(count - 1));

        #endregion

        #region Skip

        /// <summary>
        /// Corresponds to the LINQ's operator Skip with the obvious semantics
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="count">Number of elements to skip</param>
        /// <returns>Lazy list contining all but given amount of elements</returns>
        /// <remarks>This operator finishes immediately, but may require lot of (finite) time and stack</remarks>
        public static LazyList<T> Skip<T>(this LazyList<T> list, int count)
        {
            // The operator ~ steps to the tail. A count of zero or less returns the list
            // unchanged.
            while (list != null && count-- > 0)
                list = ~list;
            return list;
        }

        #endregion

        #region SkipWhile

        /// <summary>
        /// Corresponds to the LINQ's operator SkipWhile with the obvious semantics
        /// </summary>
        /// <param name="list">Source list</param>
        /// <param name="predicate">Function that should hold for leading elements of list</param>
        /// <returns>Lazy list, where elements that satisfy predicate are skipped</returns>
        /// <remarks>This operator finishes immediately, but may require lot of (finite) time and stack</remarks>
        public static LazyList<T> SkipWhile<T>(this LazyList<T> list, Func<T, bool> predicate)
        {
            while (list != null && predicate(list.Head))
                list = ~list;
            return list;
        }

        #endregion

        #region Last

        /// <summary>
        /// Returns the last one-element node, not the item. An empty list gives null. The whole
        /// list is forced.
        /// </summary>
        public static LazyList<T> Last<T>(this LazyList<T> list)
        {
            while (list != null && list.Tail != null)
                list = list.Tail;

            return list;
        }

        #endregion

        #region FirstOrDefault

        /// <summary>
        /// A null list gives default(T). A list whose head is null also gives null, so the two
        /// cases cannot be told apart.
        /// </summary>
        public static T FirstOrDefault<T>(this LazyList<T> list) => list.IsEmpty() ? default(T) : list.Head;

        #endregion

        #endregion
    }
}
