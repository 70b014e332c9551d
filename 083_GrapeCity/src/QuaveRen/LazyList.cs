namespace GrapeCity.QuaveRen
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// A lazy list implementation.
    /// </summary>
    /// <remarks>
    /// <para>The lazy list is a more purely functional list than the LINQ IEnumerable or the .NET framework List implementation. </para>
    /// The purity is significant because it means that the garbage collector is able to clean up everything but head of the list as soon it's not needed. <para/>
    /// In practice this could open up a more functional style in processing bigger amount of data than it fits in memory.
    /// </remarks>
    internal static class LazyList
    {
        /// <summary>
        /// Creates a list consisting of this head alone or empty list if head is null.
        /// </summary>
        /// <param name="head">The head of a list.</param>
        /// <typeparam name="T">The type of list item.</typeparam>
        /// <returns>A new list with a single item.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> ConsOrNil<T>(this T head) where T : class
        {
            // A null head yields the empty list rather than a one-item list holding null; contrast
            // Cons, which keeps a null head as an item.
            return head != null ? new LazyList<T>(head, Nil<T>()) : Nil<T>();
        }

        /// <summary>
        /// Creates a list consisting of this head alone.
        /// </summary>
        /// <param name="head">The head of a list.</param>
        /// <typeparam name="T">The type of list item.</typeparam>
        /// <returns>A new list with a single item.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head)
        {
            // The tail is the empty list (null), so the result has exactly one item even when head
            // is null.
            return new LazyList<T>(head, Nil<T>());
        }

        /// <summary>
        /// Creates a new list consisting of the first item <paramref name="head"/> and remaining items at <paramref name="tail"/>.
        /// </summary>
        /// <param name="head">The value of the first item.</param>
        /// <param name="tail">The the tail value of the first item.</param>
        /// <typeparam name="T">The type of list item.</typeparam>
        /// <returns>A new list.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(this T head, LazyList<T> tail)
        {
            return new LazyList<T>(head, tail);
        }

        /// <summary>
        /// Creates a new list consisting of the first item <paramref name="head"/> and remaining items from a function that
        /// returns the end of the list <paramref name="getTail"/>.
        /// </summary>
        /// <param name="head">The value of the first item.</param>
        /// <param name="getTail">Function that returns a list tail.</param>
        /// <typeparam name="T">The type of a list item.</typeparam>
        /// <returns>A new list.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Cons<T>(T head, Func<LazyList<T>> getTail)
        {
            return new LazyList<T>(head, getTail);
        }

        /// <summary>
        /// Returns an empty list.
        /// </summary>
        /// <typeparam name="T">The type of a list item.</typeparam>
        /// <returns>An empty list.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> Nil<T>()
        {
            // The empty list is represented by null throughout, so every operation here must treat
            // a null list as empty rather than dereference it.
            return null;
        }
        /// <summary>
        /// Creates a new list given a number of values.
        /// </summary>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <param name="values">Values given to list.</param>
        /// <returns>A new list.</returns>
        public static LazyList<T> New<T>(params T[] values)
        {
            if (values == null || values.Length == 0)
            {
                return null; // empty list
            }

            // The array is wrapped as an enumerator and read lazily, so later changes to the
            // array's items can show up in parts of the list not yet evaluated.
            return values.ToLazyList();
        }

        /// <summary>
        /// Each call advances the shared enumerator once, and the tail closure advances it again
        /// only when forced. The tail should be forced at most once per node, or items would be
        /// skipped.
        /// </summary>
        [DebuggerStepThrough]
        private static LazyList<T> ToLazyList<T>(IEnumerator<T> enumerator)
        {
            if (!enumerator.MoveNext())
            {
                return Nil<T>();
            }

            // The head is read before the closure is built, so Current is captured for this node
            // before the enumerator moves on.
            return Cons(enumerator.Current, () => ToLazyList(enumerator));
        }

        /// <summary>
        /// Converts enumerable sequence to a list A new list containing items of list <paramref name="seq"/>.
        /// </summary>
        /// <param name="seq">A source enumerable to convert to a list.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>A new list containing items of list <paramref name="seq"/>.</returns>
        [DebuggerStepThrough]
        public static LazyList<T> ToLazyList<T>(this IEnumerable<T> seq)
        {
            if (seq == null)
            {
                throw new ArgumentNullException("seq");
            }

            // An argument that is already a LazyList is returned as is rather than copied. Any
            // other sequence is wrapped through its enumerator, which is never disposed here.
            return seq as LazyList<T> ?? ToLazyList(seq.GetEnumerator());
        }

        /// <summary>
        /// Prepends all items of list <paramref name="first"/> to the list <paramref name="second"/>.
        /// </summary>
        /// <param name="first">The prefix of the result.</param>
        /// <param name="second">The list that is lazily getting.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>A new list that contains items of the list <paramref name="first"/>
        /// followed by items of the list lazily got by function <paramref name="second"/>.</returns>
        public static LazyList<T> Concat<T>(
            this LazyList<T> first, Func<LazyList<T>> second)
        {
            if (second == null)
            {
                throw new ArgumentNullException("second");
            }

            if (first != null)
            {
                // When first has one item, second is passed straight through as the tail function,
                // which avoids wrapping it in one more closure.
                return Cons(first.Head, first.Tail == null ? second : () => first.Tail.Concat(second));
            }
            else
            {
                // With an empty first, second is invoked right away instead of being deferred.
                return second();
            }
        }

        /// <summary>
        /// Creates a new list appending items of one list <paramref name="first"/>to those of another <paramref name="second"/>.
        /// </summary>
        /// <param name="first">A list to be appended with items of the second list.</param>
        /// <param name="second">A list which items are appended to the <paramref name="first"/>.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns></returns>
        public static LazyList<T> Concat<T>(this LazyList<T> first, LazyList<T> second)
        {
            // Either list being empty returns the other unchanged, so the result may share nodes
            // with an argument. For first = [1, 2] and second = [3], the result is 1 followed by a
            // deferred [2, 3].
            return first == null ? second : second == null ? first :
                first.Tail == null ? first.Head.Cons(second) : Cons(first.Head, () => first.Tail.Concat(second));
        }

        /// <summary>
        /// Creates a new list appending the given <paramref name="item"/> to the given source <paramref name="list"/>.
        /// </summary>
        /// <param name="list">A list to be appended with the item.</param>
        /// <param name="item">An item that is appended to the <paramref name="list"/>.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <returns>A new list.</returns>
        public static LazyList<T> Add<T>(this LazyList<T> list, T item)
        {
            // Appending walks and rebuilds the whole prefix as items are read, so adding n items
            // one at a time costs about n squared node creations.
            return list.Concat(item.Cons());
        }

        /// <summary>
        /// Returns a new list consisting of projection of result of function <paramref name="selector"/>
        /// applied to the items of the list <paramref name="list"/>.
        /// </summary>
        /// <param name="list">The list which items serve as source of function <paramref name="selector"/> to build up the result list.</param>
        /// <param name="selector">The function to project list items.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <returns>A new list consisting of projection of result of function selector
        /// applied to the items of the list <paramref name="list"/>.</returns>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, TR> selector)
        {
            if (list != null)
            {
                // The selector runs at once for the head and only on demand for later items, so
                // its side effects happen in step with traversal.
                return Cons(selector(list.Head), () => list.Tail.Select(selector));
            }

            return null;
        }

        /// <summary>
        /// Returns a new list consisting of projection of result of function <paramref name="selector"/>
        /// applied to the items of the list <paramref name="list"/>, taking into account the index of the item.
        /// </summary>
        /// <param name="list">The list which items serve as source of function <paramref name="selector"/> to build up the result list.</param>
        /// <param name="selector">The function to project list items, taking into account index of the iten in the list.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <returns>A new list consisting of projection of result of function selector
        /// applied to the items of the list <paramref name="list"/>, taking into account the index of the item.</returns>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, int, TR> selector)
        {
            return SelectImpl(list, selector, 0);
        }

        private static LazyList<TR> SelectImpl<T, TR>(
           LazyList<T> list,
           Func<T, int, TR> selector,
           int itemIndex)
        {
            if (list != null)
            {
                // The index starts at 0 and counts only the items actually reached. For [a, b, c]
                // the calls get 0, 1, 2.
                return Cons(selector(list.Head, itemIndex), () => SelectImpl(list.Tail, selector, itemIndex + 1));
            }

            return null;
        }

        /// <summary>
        /// Returns a new list consisting of projection of result of function <paramref name="selector"/>
        /// applied to the items of the list <paramref name="list"/>, taking into account if this item
        /// is the first and the last item of the list.
        /// </summary>
        /// <param name="list">The list which items serve as source of function <paramref name="selector"/> to build up the result list.</param>
        /// <param name="selector">The function to project list items, taking into account index of the iten in the list.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <returns>A new list consisting of projection of result of function selector
        /// applied to the items of the list <paramref name="list"/>, taking into account if this item
        /// is the first and the last item of the list.</returns>
        public static LazyList<TR> Select<T, TR>(this LazyList<T> list, Func<T, bool, bool, TR> selector)
        {
            return SelectImpl(list, selector, true);
        }

        private static LazyList<TR> SelectImpl<T, TR>(
           LazyList<T> list,
           Func<T, bool, bool, TR> selector,
           bool first)
        {
            if (list != null)
            {
                // The second flag is true when this is the last item; a single-item list gets both
                // flags true.
                return Cons(selector(list.Head, first, list.Tail == null), () => SelectImpl(list.Tail, selector, false));
            }

            return null;
        }

        /// <summary>
        /// Converts a lazy list <paramref name="list"/> to an array.
        /// </summary>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <param name="list">List to convert to an array.</param>
        /// <returns>The array.
        /// Note, null/nil input list results in empty array.</returns>
        public static T[] ToArray<T>(this LazyList<T> list)
        {
            return list != null ? list.AsEnumerable().ToArray() : new T[] { };
        }

        /// <summary>
        /// Converts a lazy list <paramref name="list"/> to an IList.
        /// </summary>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <param name="list">List to convert to an IList.</param>
        /// <returns>The IList.
        /// Note, null/nil input list results in empty list.</returns>
        public static IList<T> ToList<T>(this LazyList<T> list)
        {
            return list != null ? new List<T>(list) : new List<T>();
        }

        /// <summary>
        /// Converts a lazy list <paramref name="list"/> to an IEnumerable.
        /// </summary>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <param name="list">The list to be converted to an enumerable.</param>
        /// <returns>An enumerable.</returns>
        public static IEnumerable<T> AsEnumerable<T>(this LazyList<T> list)
        {
            IEnumerable<T> source = list;
            if (list == null)
            {
                source = Enumerable.Empty<T>();
            }

            return source;
        }

        /// <summary>
        /// Returns lazily filtered list source contains items of the list for which
        /// the designated filter <paramref name="filter"/> returns true.
        /// </summary>
        /// <param name="list">The list to filter.</param>
        /// <param name="filter">Function to test each item for a condition.</param>
        /// <typeparam name="T">The type of the list item.</typeparam>
        /// <returns>A filtered list - that contains only remaining items that are specified
        /// by the function <paramref name="filter"/>.</returns>
        public static LazyList<T> Where<T>(this LazyList<T> list, Func<T, bool> filter)
        {
            // Leading items that fail are skipped eagerly, so finding the first match may walk a
            // long prefix before returning.
            while (list != null && !filter(list.Head))
            {
                list = list.Tail;
            }

            if (list != null)
            {
                // Later items are filtered lazily, one skip run per forced tail.
                return Cons(list.Head, () => list.Tail.Where(filter));
            }

            return null;
        }

        /// <summary>
        /// Projects each item of a list to an instance of <see cref="T:LazyList{TR}"/> and flattens
        /// the resulting lists into one list.
        /// </summary>
        /// <param name="list">The list which items are transformed by selector <paramref name="selector"/> function.</param>
        /// <param name="selector">A transform function for list items.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <returns>A new list consisting of concatenation of the lists which result from transformation of each item of the
        /// list <paramref name="list"/> by the selector function <paramref name="selector"/>.</returns>
        public static LazyList<TR> SelectMany<T, TR>(this LazyList<T> list, Func<T, LazyList<TR>> selector)
        {
            if (list == null)
            {
                return null;
            }
            else if (list.Tail == null)
            {
                // For the last item, the selector's list is returned directly, which avoids a
                // Concat.
                return selector(list.Head);
            }
            else
            {
                // Only the first selector result is computed now; the rest are computed as the
                // concatenation is walked.
                return selector(list.Head).Concat(() => list.Tail.SelectMany(selector));
            }
        }

        /// <summary>
        /// Projects each item of a list to an instance of <see cref="T:LazyList{TC}"/>, flattens the
        /// resulting lists into one list, and invokes a result selector function on each item therein.
        /// the index of each source item is used in the intermediate projected form of that item.
        /// </summary>
        /// <param name="list">The list which items are transformed by selector <paramref name="collectionSelector"/> function.</param>
        /// <param name="collectionSelector">A sequence of values to project.</param>
        /// <param name="resultSelector">A transform function to apply to each item of the input sequence.</param>
        /// <typeparam name="T">The source list item type.</typeparam>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <typeparam name="TC">The item type of source list <paramref name="collectionSelector"/>.</typeparam>
        /// <returns>A new list consisting of the transformation of the items of each list resulting from each item of the
        /// list source by function <paramref name="collectionSelector"/>,
        /// using function <paramref name="resultSelector"/> to apply to each item.</returns>
        public static LazyList<TR> SelectMany<T, TC, TR>(
            this LazyList<T> list,
            Func<T, LazyList<TC>> collectionSelector,
            Func<T, TC, TR> resultSelector)
        {
            // collectionSelector is called once per source item, and each of its items is paired
            // with that source item through resultSelector.
            return list
             .Select(item => new { item, collection = collectionSelector(item) })
             .Select(a => a.collection.Select(c => resultSelector(a.item, c)))
             .SelectMany(x => x);
        }

        /// <summary>
        /// Reverses the direction of a list.
        /// </summary>
        /// <param name="list">The list to reverse.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>The list which is list source in reversed order.</returns>
        public static LazyList<T> Reverse<T>(this LazyList<T> list)
        {
            // Reversal is eager and forces the whole source list, so it must not be used on an
            // unbounded list.
            LazyList<T> result = Nil<T>();

            while (list != null)
            {
                result = list.Head.Cons(result);
                list = list.Tail;
            }

            return result;
        }

        /// <summary>
        /// Zips two lists into one, that is produces a new list result of which result from
        /// applying a function to the items of given lists.
        /// </summary>
        /// <param name="first">The first list.</param>
        /// <param name="second">The second list.</param>
        /// <param name="selector">A transform function to apply
        /// to the items of given lists.</param>
        /// <typeparam name="T1">The first list item type.</typeparam>
        /// <typeparam name="T2">The second list item type.</typeparam>
        /// <typeparam name="TR">The projection list item type.</typeparam>
        /// <returns>A new list consisting of the result of applying a function to the items of given lists.</returns>
        public static LazyList<TR> Zip<T1, T2, TR>(
            this LazyList<T1> first, LazyList<T2> second, Func<T1, T2, TR> selector)
        {
            // Two empty lists zip to an empty list. Any length mismatch throws, but only when
            // traversal reaches the shorter end, so part of the result may already have been read.
            if (first == null && second == null)
            {
                return Nil<TR>();
            }

            if (first == null || second == null)
            {
                throw new InvalidOperationException("The lists must have same length.");
            }

            // The last pair is checked eagerly so that a longer second list fails here instead of
            // being silently cut.
            if (first.Tail == null)
            {
                if (second.Tail != null)
                {
                    throw new InvalidOperationException("The lists must have same length.");
                }

                return selector(first.Head, second.Head).Cons();
            }
            else
            {
                return Cons(selector(first.Head, second.Head),
                    () => first.Tail.Zip(second.Tail, selector));
            }
        }

        /// <summary>
        /// Generates a list q.r. "Repeat" in Haskell containing value <paramref name="item"/> repeated a given number of times.
        /// </summary>
        /// <param name="count">The count of repetitioned <paramref name="item"/> in the list.</param>
        /// <param name="item">An item.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>A new list where item <paramref name="item"/> repeated <paramref name="count"/> times.</returns>
        public static LazyList<T> Repeat<T>(int count, T item)
        {
            // Only zero ends the list, so a negative count never reaches zero and gives an
            // unbounded list.
            if (count != 0)
            {
                return Cons(item, () => Repeat(count - 1, item));
            }
            else
            {
                return Nil<T>();
            }
        }

        /// <summary>
        /// Provides a means to "fold" a list down to a single value.
        /// </summary>
        /// <typeparam name="T">A source list item type.</typeparam>
        /// <typeparam name="TR">A result type.</typeparam>
        /// <param name="list">An original list.</param>
        /// <param name="seed">A value which serves as initial value on which the result is built up.</param>
        /// <param name="accumulate">A function which is called for each item of the source list accumulating the result.</param>
        /// <returns>A value of type <typeparamref name="TR"/>, build up from the initial value <paramref name="seed"/>
        /// with the function <paramref name="accumulate"/> for each item from the list <paramref name="list"/>.</returns>
        public static TR Fold<T, TR>(this LazyList<T> list, TR seed, Func<TR, T, TR> accumulate)
        {
            // Folding forces the entire list. An empty list returns seed unchanged.
            TR result = seed;

            while (list != null)
            {
                result = accumulate(result, list.Head);
                list = list.Tail;
            }

            return result;
        }

        /// <summary>
        /// Returns zipped with summation of items lists <paramref name="sourceList"/> of lists.
        /// For instance zipping
        /// <code>
        ///   [0, 1, 2] :: [3, 4, 5] :: [6, 7, 8] :: nil -> [9, 12, 15]
        /// </code>.
        /// </summary>
        /// <typeparam name="T">The source and result list item type.</typeparam>
        /// <param name="sourceList">The source list of lists.</param>
        /// <param name="accumulator">A function to accumulate combining two lists items.</param>
        /// <returns>A new lazy list.</returns>
        public static LazyList<T> Fold2<T>(
            this LazyList<LazyList<T>> sourceList, Func<T, T, T> accumulator)
        {
            // The head list serves as the seed and each further list is zipped into it. For [0, 1,
            // 2], [3, 4, 5], [6, 7, 8] with addition this gives [9, 12, 15]. The source must be
            // non-empty, and all inner lists must have equal length.
            return sourceList.Tail.Fold(
                sourceList.Head, (result, item) => result.Zip(item, accumulator));
        }

        /// <summary>
        /// Returns the number of items in the lazy list.
        /// </summary>
        /// <typeparam name="T">The lazy list item type.</typeparam>
        /// <param name="list">A lazy list which number of items is returned.</param>
        /// <returns>A new number.</returns>
        public static int Count<T>(this LazyList<T> list)
        {
            // Counting walks every node, so each call costs linear time and forces any unevaluated
            // tails.
            return list.Fold(0, (i, a) => i + 1);
        }

        /// <summary>
        /// Determines whether all elements of a sequence satisfy a condition.
        /// </summary>
        /// <typeparam name="T">The type of the elements of <paramref name="list"/>.</typeparam>
        /// <param name="list">An <see cref="T:LazyList{T}"/>
        /// whose elements to apply the predicate to.</param>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>true if every element of the source sequence passes the test in
        /// the specified predicate; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException">predicate is null.</exception>
        public static bool All<T>(this LazyList<T> list, Predicate<T> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            // The loop stops at the first failing item, and an empty list returns true.
            for (var item = list; item != null; item = item.Tail)
            {
                if (!predicate(item.Head))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Casts the items of the list <paramref name="items"/> to the given type.
        /// </summary>
        /// <typeparam name="TR">The result list item type.</typeparam>
        /// <param name="items">The original lazy list.</param>
        /// <typeparam name="T">The original list item type.</typeparam>
        /// <returns>A new list.</returns>
        public static LazyList<TR> Cast<TR, T>(this LazyList<T> items)
            where TR : T
        {
            // A failed cast throws only when that item is reached during traversal, not when Cast
            // is called.
            return items.Select(arg => (TR)arg);
        }

        /// <summary>
        /// Determines whether the list is empty. Same result as list == null.
        /// </summary>
        /// <param name="list">The list to check.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>A value that is true when list is empty, otherwise false.</returns>
        public static bool IsEmpty<T>(this LazyList<T> list)
        {
            return list == null;
        }

        /// <summary>
        /// Returns the specified number of items from the beginning of the list <paramref name="list"/>.
        /// </summary>
        /// <param name="list">The source list to take items from.</param>
        /// <param name="count">The number of elements to take.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>A new list that contains the specified number of elements
        /// from the beginning of the input sequence.</returns>
        public static LazyList<T> Take<T>(this LazyList<T> list, int count)
        {
            // The head is joined with the tail taken lazily. A count of zero or less gives the
            // empty list.
            return list != null && count > 0 ?
                Cons(list.Head, () => list.Tail.Take(count - 1)) : null;
        }

        /// <summary>
        /// Skips the given number of items in the original list <paramref name="list"/>.
        /// </summary>
        /// <param name="list">The original list.</param>
        /// <param name="count">The number of items to skip.</param>
        /// <typeparam name="T">List item type.</typeparam>
        /// <returns>A tail of <paramref name="count"/> items of the source list <paramref name="list"/>.</returns>
        public static LazyList<T> Skip<T>(this LazyList<T> list, int count)
        {
            // The count is decremented only while items remain, and a count of zero or less
            // returns the list unchanged.
            while (list != null && count-- > 0)
            {
                // The ~ operator moves to the tail, forcing it if it has not yet been evaluated.
                list = ~list;
            }

            return list;
        }

        /// <summary>
        /// Skips the lazy list items while function <paramref name="predicate"/> returns true for the list item.
        /// </summary>
        /// <param name="list">The source lazy list.</param>
        /// <param name="predicate">A function evaluated for a list item.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns><see cref="T:LazyList{T}"/> which starts at the first list item for which the function
        /// <paramref name="predicate"/> returns false.</returns>
        public static LazyList<T> SkipWhile<T>(this LazyList<T> list, Func<T, bool> predicate)
        {
            while (list != null && predicate(list.Head))
            {
                list = ~list;
            }

            return list;
        }

        /// <summary>
        /// Returns the last item of the lazy list.
        /// </summary>
        /// <param name="list">The input lazy list.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>An item of lazy list whose value is the last one of the lazy list,
        /// or null when the list is empty.</returns>
        public static LazyList<T> Last<T>(this LazyList<T> list)
        {
            // The result is the last node, not its value, and is null for an empty list; read Head
            // for the item.
            while (list != null && list.Tail != null)
            {
                list = list.Tail;
            }

            return list;
        }

        /// <summary>
        /// Returns the first item of the list, or the default value of its type.
        /// </summary>
        /// <param name="list">The lazy list.</param>
        /// <typeparam name="T">The list item type.</typeparam>
        /// <returns>An item of lazy list, or null/default value when the list is empty.</returns>
        public static T FirstOrDefault<T>(this LazyList<T> list)
        {
            if (!list.IsEmpty())
            {
                return list.Head;
            }
            else
            {
                // Null is the empty-list case; for value types this returns the type's default,
                // which looks the same as a real item equal to that default.
                return default(T);
            }
        }
    }
}
