/*
 * Gives List<T> and T[] JavaScript-style array methods as lowercase extension methods, so code
 * written in the JavaScript style can run against .NET collections. Most methods forward to
 * List<T>, LINQ or System.Array, while the reduce, slice, splice and length helpers carry their
 * own index arithmetic. Methods that build results, such as concat, filter, map and slice, return
 * new lists, while push, pop, shift, unshift, splice, reverse, sort and setLength change the list
 * they are called on and, where they return a list, return that same instance. Several overloads
 * forward to one core overload, such as the slice and concat chains, so changing a core overload
 * changes every caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// ArrayExtension is used to simulate JavaScript's Array prototype features.
    /// </summary>
    public static class ArrayExtension
    {
        #region Array Extension Methods

        /// <summary>
        /// Returns a shallow copy of the list by concatenating an empty list through the core
        /// overload.
        /// </summary>
        public static List<T> concat<T>(this List<T> list)
        {
            return list.concat(new List<T>());
        }
        /// <summary>
        /// Wraps the loose items in a list so that, for example, [1,2].concat(3,4) gives a new list
        /// [1,2,3,4] and the source stays unchanged.
        /// </summary>
        public static List<T> concat<T>(this List<T> list, params T[] items)
        {
            return list.concat(items.ToList());
        }
        /// <summary>
        /// Flattens every argument list into one buffer first, then makes a single call to the core
        /// overload, so the source is copied once rather than once per argument.
        /// </summary>
        public static List<T> concat<T>(this List<T> list, params List<T>[] items)
        {
            List<T> res = new List<T>();
            List<T> item;
            for (int i = 0, len = items.Length; i < len; i++)
            {
                item = items[i];
                res.AddRange(item);
            }
            return list.concat(res);
        }
        /// <summary>
        /// Core concat: copies the source into a new list before appending, which is why no concat
        /// overload ever changes the list it was called on.
        /// </summary>
        public static List<T> concat<T>(this List<T> list, List<T> items)
        {
            List<T> res = new List<T>(list);
            res.AddRange(items);
            return res;
        }
        public static bool every<T>(this List<T> list, Func<T, bool> predicate)
        {
            return list.All(predicate);
        }
        /// <summary>
        /// Stops at the first index whose predicate fails; an empty list yields true without
        /// calling the predicate, as in JavaScript.
        /// </summary>
        public static bool every<T>(this List<T> list, Func<T, int, bool> predicate)
        {
            for (int i = 0, len = list.Count; i < len; i++)
            {
                if (!predicate(list[i], i))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool every<T>(this T[] array, Func<T, bool> predicate)
        {
            foreach (T a in array)
            {
                if (!predicate(a))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool every<T>(this T[] array, Func<T, int, bool> predicate)
        {
            for (int i = 0, len = array.Length; i < len; i++)
            {
                if (!predicate(array[i], i))
                {
                    return false;
                }
            }
            return true;
        }
        public static List<T> filter<T>(this List<T> list, Func<T, bool> predicate)
        {
            return new List<T>(list.Where(predicate));
        }
        /// <summary>
        /// Uses the indexed LINQ Where, so the predicate receives each element together with its
        /// position counted from zero.
        /// </summary>
        public static List<T> filter<T>(this List<T> list, Func<T, int, bool> predicate)
        {
            return new List<T>(list.Where(predicate));
        }
        public static List<T> filter<T>(this T[] array, Func<T, bool> predicate)
        {
            return new List<T>(array.Where(predicate));
        }
        public static T find<T>(this List<T> list, Predicate<T> match)
        {
            return list.Find(match);
        }
        public static int findIndex<T>(this List<T> list, Predicate<T> match)
        {
            return list.FindIndex(match);
        }
        public static void forEach<T>(this List<T> list, Action<T> action)
        {
            list.ForEach(action);
        }
        /// <summary>
        /// Re-reads Count on every pass, so items that the action appends are also visited, and
        /// removing an item shifts later items down under the running index.
        /// </summary>
        public static void forEach<T>(this List<T> list, Action<T, int> action)
        {
            int i = 0;
            while (i < list.Count)
            {
                action(list[i], i);
                i++;
            }
        }
        /// <summary>
        /// Passes the list itself as the third argument, matching JavaScript's callback shape;
        /// Count is re-read each pass as in the indexed overload.
        /// </summary>
        public static void forEach<T>(this List<T> list, Action<T, int, List<T>> action)
        {
            for (int i = 0; i < list.Count; i++)
            {
                action(list[i], i, list);
            }
        }
        public static bool includes<T>(this List<T> list, T item)
        {
            return list.Contains(item);
        }
        /// <summary>
        /// Searches only from the given index onward, so an item that appears only before that
        /// index gives false.
        /// </summary>
        public static bool includes<T>(this List<T> list, T item, int index)
        {
            return list.IndexOf(item, index) >= 0;
        }
        public static int indexOf<T>(this List<T> list, T item)
        {
            return list.indexOf(item, 0);
        }
        public static int indexOf<T>(this List<T> list, T item, int index)
        {
            return list.IndexOf(item, index);
        }
        public static int indexOf<T>(this T[] array, T item)
        {
            return array.indexOf(item, 0);
        }
        public static int indexOf<T>(this T[] array, T item, int index)
        {
            return System.Array.IndexOf(array, item, index);
        }
        /// <summary>
        /// Uses a comma when no separator is given, matching JavaScript's default.
        /// </summary>
        public static string join<T>(this List<T> list)
        {
            return list.join(",");
        }
        public static string join<T>(this List<T> list, string separator)
        {
            // Null elements become empty strings instead of the text "null", so [1,null,3] joins
            // to "1,,3".
            return string.Join(separator, list.Select(a => a == null ? "" : a.ToString()));
        }
        public static int lastIndexOf<T>(this List<T> list, T item)
        {
            // Searches backward from the last index, so the whole list is covered.
            return list.lastIndexOf(item, list.Count - 1);
        }
        public static int lastIndexOf<T>(this List<T> list, T item, int fromIndex)
        {
            return list.LastIndexOf(item, fromIndex);
        }
        public static List<U> map<U, T>(this List<T> list, Func<T, U> func)
        {
            List<U> res = new List<U>();
            foreach (T a in list)
            {
                res.Add(func(a));
            }
            return res;
        }
        public static List<U> map<U, T>(this List<T> list, Func<T, int, U> func)
        {
            List<U> res = new List<U>();
            for (int i = 0; i < list.Count; i++)
            {
                res.Add(func(list[i], i));
            }
            return res;
        }
        public static List<U> map<U, T>(this T[] list, Func<T, U> func)
        {
            List<U> res = new List<U>();
            foreach (T a in list)
            {
                res.Add(func(a));
            }
            return res;
        }
        public static List<U> map<U, T>(this T[] list, Func<T, int, U> func)
        {
            List<U> res = new List<U>();
            for (int i = 0; i < list.Length; i++)
            {
                res.Add(func(list[i], i));
            }
            return res;
        }
        /// <summary>
        /// On an empty list this returns default(T) instead of throwing, standing in for
        /// JavaScript's undefined; otherwise it removes and returns the last element.
        /// </summary>
        public static T pop<T>(this List<T> list)
        {
            T retVal = default(T);
            int index = list.Count - 1;
            if (index >= 0)
            {
                retVal = list[index];
                list.RemoveAt(index);
            }
            return retVal;
        }
        public static int push<T>(this List<T> list, params T[] items)
        {
            // A call such as push(null) binds the null to the params array itself, so this branch
            // appends one default value rather than failing on a null array.
            if (items == null)
            {
                list.Add(default(T));
            }
            else
            {
                list.AddRange(items);
            }
            // Returns the new Count, as JavaScript's push returns the new length.
            return list.Count;
        }
        /// <summary>
        /// Fold whose accumulator has the element type; seeding and the empty-list check live in
        /// reduceInternal.
        /// </summary>
        public static T reduce<T>(this List<T> list, Func<T, T, T> func, T initialValue = default(T))
        {
            return list.reduceInternal<T, T>(func, initialValue);
        }
        public static T1 reduce<T1, T>(this List<T> list, Func<T1, T, T1> func, T1 initialValue = default(T1))
        {
            return list.reduceInternal<T1, T>(func, initialValue);
        }
        /// <summary>
        /// When initialValue is null, the first element seeds the accumulator and folding starts at
        /// index 1; a null seed with an empty list throws InvalidOperationException. For a
        /// non-nullable value type T1 the null comparison is always false, so the default value
        /// (for example 0) becomes the seed and every element is folded.
        /// </summary>
        static T1 reduceInternal<T1, T>(this List<T> list, Func<T1, T, T1> func, T1 initialValue = default(T1))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            int i = 0;
            if (initialValue == null && _this.Count > 0)
            {
                // When the first element cannot be assigned to T1 it is converted with
                // Convert.ChangeType; for example, folding the ints [5,6] into a string with (acc,
                // x) => acc + x and no seed starts from "5" and ends with "56".
                if (typeof(T1).IsAssignableFrom(_this[0].GetType()))
                {
                    initialValue = (T1)(object)(_this[0]);
                }
                else
                {
                    initialValue = (T1)System.Convert.ChangeType(_this[0], typeof(T1));
                }
                i++;
            }
            T1 accumulator = initialValue;
            for (; i < _this.Count; i++)
            {
                accumulator = func(accumulator, _this[i]);
            }
            return accumulator;
        }
        /// <summary>
        /// Same seeding rule as reduceInternal, but the callback also gets the index; with a seed
        /// taken from element 0 the first call receives index 1.
        /// </summary>
        public static T reduce<T>(this List<T> list, Func<T, T, int, T> func, T initialValue = default(T))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            int i = 0;
            if (initialValue == null)
            {
                if (_this.Count > 0)
                {
                    initialValue = _this[0];
                    i++;
                }
            }
            T accumulator = initialValue;
            for (; i < _this.Count; i++)
            {
                accumulator = func(accumulator, _this[i], i);
            }
            return accumulator;
        }
        /// <summary>
        /// This overload never takes its seed from the list: it starts from initialValue as given
        /// and passes every index from 0, and the empty-list check only decides whether to throw.
        /// </summary>
        public static U reduce<U, T>(this List<T> list, Func<U, T, int, U> func, U initialValue = default(U))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            U accumulator = initialValue;
            for (int i = 0; i < _this.Count; i++)
            {
                accumulator = func(accumulator, _this[i], i);
            }
            return accumulator;
        }
        /// <summary>
        /// Mirrors reduce from the end: with a null seed the last element seeds the accumulator and
        /// the walk goes down from Count-2 to 0, so [a,b,c] folds as f(f(c,b),a).
        /// </summary>
        public static T reduceRight<T>(this List<T> list, Func<T, T, T> func, T initialValue = default(T))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            int i = _this.Count - 1;
            if (initialValue == null)
            {
                if (_this.Count > 0)
                {
                    initialValue = _this[_this.Count - 1];
                    i--;
                }
            }
            T accumulator = initialValue;
            for (; i >= 0; i--)
            {
                accumulator = func(accumulator, _this[i]);
            }
            return accumulator;
        }
        /// <summary>
        /// Same right-to-left seeding as the previous overload, with each element's original index
        /// passed to the callback.
        /// </summary>
        public static T reduceRight<T>(this List<T> list, Func<T, T, int, T> func, T initialValue = default(T))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            int i = _this.Count - 1;
            if (initialValue == null)
            {
                if (_this.Count > 0)
                {
                    initialValue = _this[_this.Count - 1];
                    i--;
                }
            }
            T accumulator = initialValue;
            for (; i >= 0; i--)
            {
                accumulator = func(accumulator, _this[i], i);
            }
            return accumulator;
        }
        /// <summary>
        /// Like the indexed reduce&lt;U,T&gt;, this folds every element from Count-1 down to 0,
        /// starting from initialValue without seeding from the list.
        /// </summary>
        public static U reduceRight<U, T>(this List<T> list, Func<U, T, int, U> func, U initialValue = default(U))
        {
            List<T> _this = list;
            if (initialValue == null)
            {
                if (_this.Count == 0)
                {
                    throw new InvalidOperationException();
                }
            }
            U accumulator = initialValue;
            for (int i = _this.Count - 1; i >= 0; i--)
            {
                accumulator = func(accumulator, _this[i], i);
            }
            return accumulator;
        }
        /// <summary>
        /// Reverses in place and returns the same instance, so callers that hold the list see the
        /// new order.
        /// </summary>
        public static List<T> reverse<T>(this List<T> list)
        {
            list.Reverse();
            return list;
        }
        /// <summary>
        /// Removes and returns the first element, or default(T) on an empty list; each call shifts
        /// every remaining element down by one position.
        /// </summary>
        public static T shift<T>(this List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            T val = list[0];
            list.RemoveAt(0);
            return val;
        }
        public static List<T> slice<T>(this List<T> list)
        {
            return list.slice(0, list.Count);
        }
        public static List<T> slice<T>(this List<T> list, int start)
        {
            return list.slice(start, list.Count);
        }
        /// <summary>
        /// Negative bounds count from the end and both bounds are clamped to [0, Count]; with 5
        /// items, slice(-2) gives begin 3 and end 5, so GetRange(3,2), while slice(3,1) gives a
        /// negative length that is raised to 0, so the result is empty.
        /// </summary>
        public static List<T> slice<T>(this List<T> list, int begin, int end)
        {
            if (begin < 0)
            {
                begin = System.Math.Max(0, list.Count + begin);
            }
            begin = System.Math.Min(begin, list.Count);

            if (end < 0)
            {
                end = System.Math.Max(0, list.Count + end);
            }
            end = System.Math.Min(end, list.Count);
            return list.GetRange(begin, System.Math.Max(0, end - begin));
        }

        public static List<T> slice<T>(this T[] items)
        {
            return items.slice(0, items.Length);
        }
        public static List<T> slice<T>(this T[] items, int start)
        {
            return items.slice(start, items.Length);
        }
        /// <summary>
        /// Copies the array into a list and reuses the list slicing rules, so the result is always
        /// a new List&lt;T&gt;.
        /// </summary>
        public static List<T> slice<T>(this T[] items, int begin, int end)
        {
            return items.ToList().slice(begin, end);
        }
        public static bool some<T>(this List<T> list, Func<T, bool> predicate)
        {
            return list.Any(predicate);
        }
        /// <summary>
        /// Returns true at the first index whose callback succeeds; an empty list yields false.
        /// </summary>
        public static bool some<T>(this List<T> list, Func<T, int, bool> func)
        {
            List<T> _this = list;
            for (int i = 0; i < _this.Count; i++)
            {
                if (func(_this[i], i))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// OrderBy is a stable sort, so equal elements keep their relative order; a null comparer
        /// falls back to the default ordering of T.
        /// </summary>
        public static List<T> sort<T>(this List<T> list, IComparer<T> comparer = null)
        {
            List<T> res;
            if (comparer == null)
            {
                res = list.OrderBy(a => a).ToList();
            }
            else
            {
                res = list.OrderBy(a => a, comparer).ToList();
            }
            // Refills the original list from the sorted copy so that sort works in place and
            // returns the same instance, as JavaScript's sort does.
            list.Clear();
            list.AddRange(res);
            return list;
        }
        /// <summary>
        /// Wraps the numeric JavaScript-style compare function in SortingComparer and reuses the
        /// IComparer overload.
        /// </summary>
        public static List<T> sort<T>(this List<T> list, Func<T, T, double> fn)
        {
            SortingComparer<T> comparer = new SortingComparer<T>(fn);
            return list.sort(comparer);
        }
        public static List<T> sort<T>(this List<T> list, Comparison<T> comparison)
        {
            SortingComparer<T> comparer = new SortingComparer<T>(comparison);
            return list.sort(comparer);
        }
        /// <summary>
        /// A null start means Count, so nothing is removed and any items are appended at the end; a
        /// negative start counts from the end and is clamped to [0, Count].
        /// </summary>
        public static List<T> splice<T>(this List<T> list, int? start, int? deleteCount = null, params T[] addItems)
        {
            List<T> _this = list;
            int _start = start == null ? _this.Count : (int)start;
            if (_start < 0)
            {
                _start = System.Math.Max(0, _this.Count + _start);
            }
            _start = System.Math.Min(_start, _this.Count);
            // A null deleteCount removes everything from start onward; the count is then clamped
            // to what remains, so with [a,b,c,d], splice(-3, 1, x) gives start 1, removes [b],
            // leaves [a,x,c,d] and returns [b].
            int _deleteCount = deleteCount == null ? _this.Count : (int)deleteCount;
            _deleteCount = System.Math.Max(0, System.Math.Min(_deleteCount, _this.Count - _start));

            List<T> res = _this.GetRange(_start, _deleteCount);
            _this.RemoveRange(_start, _deleteCount);
            _this.InsertRange(_start, addItems);
            return res;
        }
        public static int unshift<T>(this List<T> list, params T[] items)
        {
            // Inserts the items as a block at the front, keeping their order, so unshift(x,y) on
            // [a] gives [x,y,a] and returns 3.
            list.InsertRange(0, items);
            return list.Count;
        }
        /// <summary>
        /// Returns the same instance, not a copy.
        /// </summary>
        public static List<T> valueOf<T>(this List<T> list)
        {
            return list;
        }

        #endregion

        #region overrides String methods

        /// <summary>
        /// Produces the same comma-joined text as join() with no separator, with null elements
        /// shown as empty strings.
        /// </summary>
        public static string toString<T>(this List<T> list)
        {
            return string.Join(",", list.Select(a => a == null ? "" : a.ToString()));
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// When the argument already is a List&lt;U&gt; the same instance is returned, so changes
        /// through the result reach the original; otherwise a new list is built by casting each
        /// element, which throws InvalidCastException on an element that is not a U.
        /// </summary>
        public static List<U> asArray<U>(this IList list)
        {
            List<U> arr = list as List<U>;
            if (arr != null)
                return arr;
            if (list.Count == 0)
            {
                return new List<U>();
            }
            else
            {
                return new List<U>(list.Cast<U>());
            }

        }
        public static T[] toArray<T>(this List<T> list)
        {
            return list.ToArray();
        }

        public static U[] toArray<U, T>(this T[] array)
        {
            int length = array.Length;
            Type targetType = typeof(U);
            if (length == 0)
            {
                return new U[0];
            }
            // When U is assignable from T, the array reference itself is cast and returned without
            // copying; otherwise each element is cast into a new array.
            if (targetType.IsAssignableFrom(typeof(T)))
            {
                return array as U[];
            }
            return array.Cast<U>().ToArray();
        }

        /// <summary>
        /// Negative lengths throw ArgumentException; a fractional length is truncated when
        /// shrinking, so 5 items with 2.5 keep 2.
        /// </summary>
        public static void setLength<T>(this List<T> list, double length)
        {
            if (length < 0)
                throw new ArgumentException();
            int count = list.Count;
            if (length < count)
            {
                list.RemoveRange((int)length, count - (int)length);
            }
            else if (length > count)
            {
                // When growing, the loop compares against the double, so a fractional length
                // rounds up: an empty list with length 2.5 gets default values at 0, 1 and 2,
                // giving 3 items.
                for (int x = count; x < length; x++)
                {
                    list.Add(default(T));
                }
            }
        }
        /// <summary>
        /// Sizes the list through setLength and returns the same instance, so it can be chained
        /// after a constructor.
        /// </summary>
        public static List<T> initialize<T>(this List<T> list, double count)
        {
            list.setLength<T>(count);
            return list;
        }
        public static T get<T>(this List<T> list, int index)
        {
            return list[index];
        }
        /// <summary>
        /// The cast truncates toward zero, so index 1.9 reads element 1.
        /// </summary>
        public static T get<T>(this List<T> list, double index)
        {
            return list[(int)index];
        }
        /// <summary>
        /// A null index throws ArgumentException before any element is read; otherwise the value
        /// goes to the double overload and is truncated.
        /// </summary>
        public static T get<T>(this List<T> list, double? index)
        {
            if (index == null)
            {
                throw new ArgumentException();
            }
            return list.get(index.Value);
        }

        public static T get<T>(this T[] array, int index)
        {
            return array[(int)index];
        }
        public static T get<T>(this T[] array, double index)
        {
            return array[(int)index];
        }
        /// <summary>
        /// Truncates the index like the double get overload; the index must already be inside the
        /// list, since List&lt;T&gt; does not grow when an element is assigned.
        /// </summary>
        public static void set<T>(this List<T> list, double index, T value)
        {
            list[(int)index] = value;
        }
        public static void set<T>(this List<T> list, int index, T value)
        {
            list[index] = value;
        }
        #endregion
    }
}
