/*
 * LINQ-style helpers. MaxObject and MinObject return the element with the largest or smallest
 * selected key, calling the selector once per element. Step keeps every step-th element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class SequenceExtensions
    {
        public static T MaxObject<T, U>(this IEnumerable<T> source, Func<T, U> selector) where U : IComparable<U>
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }
            // Aggregate without a seed throws InvalidOperationException on an empty source. On
            // ties the later element wins, so keys 3, 5, 5 return the last 5.
            return source.Select((T i) => new
            {
                item = i,
                key = selector(i)
            }).Aggregate((c, x) => (c.key.CompareTo(x.key) <= 0) ? x : c).item;
        }

        public static T MinObject<T, U>(this IEnumerable<T> source, Func<T, U> selector) where U : IComparable<U>
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }
            return source.Select((T i) => new
            {
                item = i,
                key = selector(i)
            }).Aggregate((c, x) => (x.key.CompareTo(c.key) < 0) ? x : c).item;
        }

        /// <summary>
        /// Yields the elements at positions 0, step, 2·step and so on; for example, step 3 over a
        /// to g gives a, d and g. A step of zero or less never resets the counter, so only the
        /// first element comes out.
        /// </summary>
        public static IEnumerable<T> Step<T>(this IEnumerable<T> items, int step)
        {
            return Step();
            IEnumerable<T> Step()
            {
                var counter = 0;
                foreach (var item in items)
                {
                    if (counter == 0)
                    {
                        yield return item;
                    }

                    ++counter;
                    if (counter == step)
                    {
                        counter = 0;
                    }
                }
            }
        }
    }
}
