/*
 * Caches a function's results by argument in a dictionary captured by the returned delegate, so
 * repeated calls with equal arguments skip the wrapped function. The two- and three-argument
 * overloads pack their arguments into private key classes that compare by value, then pass them
 * through the one-argument version, which holds the cache. Entries are never removed, so the cache
 * grows with each distinct argument for as long as the delegate is kept.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    /// <summary>
    /// Provides memoization of functions.
    /// </summary>
    internal static class FuncExtensions
    {
        public static Func<T, TResult> Memoize<T, TResult>(this Func<T, TResult> func, bool threadSafe = false)
        {
            var mem = new Dictionary<T, TResult>();
            return threadSafe
                ? (Func<T, TResult>)(x =>
                {
                    // The wrapped function runs outside the lock, so two threads missing on the
                    // same key may both compute it. The indexer assignment lets the later result
                    // overwrite the earlier one instead of throwing.
                    lock (mem)
                    {
                        TResult result;
                        if (mem.TryGetValue(x, out result))
                            return result;
                    }

                    var ret = func(x);

                    lock (mem)
                        mem[x] = ret;

                    return ret;
                })
                : (x =>
                {
                    TResult result;
                    // Without locking, this variant must not be shared across threads. A null
                    // argument makes the dictionary throw ArgumentNullException.
                    if (mem.TryGetValue(x, out result))
                        return result;
                    result = func(x);
                    mem.Add(x, result);
                    return result;
                });
        }

        public static Func<T1, T2, TResult> Memoize<T1, T2, TResult>(
            this Func<T1, T2, TResult> func, bool threadSafe = false)
        {
            var memFunc = Memoize<Tuple<T1, T2>, TResult>(p => func(p.Item1, p.Item2), threadSafe);
            // A new key object is made on every call; because it compares by content, a later call
            // with equal arguments finds the cached entry.
            return (p1, p2) => memFunc(new Tuple<T1, T2>(p1, p2));
        }

        public static Func<T1, T2, T3, TResult> Memoize<T1, T2, T3, TResult>(
            this Func<T1, T2, T3, TResult> func, bool threadSafe = false)
        {
            var memFunc = Memoize<Tuple<T1, T2, T3>, TResult>(p => func(p.Item1, p.Item2, p.Item3), threadSafe);
            return (p1, p2, p3) => memFunc(new Tuple<T1, T2, T3>(p1, p2, p3));
        }

        #region Nested type: Tuple

        /// <summary>
        /// Used as a key for the memoized function.
        /// </summary>
        private class Tuple<T1, T2>
        {
            public readonly T1 Item1;
            public readonly T2 Item2;

            public Tuple(T1 item1, T2 item2)
            {
                this.Item1 = item1;
                this.Item2 = item2;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                // After the exact-type check the conversion below cannot fail. Components compare
                // with their default comparers, so null items are allowed.
                if (obj.GetType() != GetType()) return false;
                Tuple<T1, T2> other = obj as Tuple<T1, T2>;
                return EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                       EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiplying the first hash by 397 makes order matter: with hashes 1 and 2
                    // the key gives 397 ^ 2 = 399, while the swapped pair gives 794 ^ 1 = 795.
                    // Overflow wraps silently inside unchecked.
                    return EqualityComparer<T1>.Default.GetHashCode(Item1)*397 ^
                           EqualityComparer<T2>.Default.GetHashCode(Item2);
                }
            }
        }

        /// <summary>
        /// Used as a key for the memoized function.
        /// </summary>
        private class Tuple<T1, T2, T3>
        {
            public readonly T1 Item1;
            public readonly T2 Item2;
            public readonly T3 Item3;

            public Tuple(T1 item1, T2 item2, T3 item3)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                Tuple<T1, T2, T3> other = (Tuple<T1, T2, T3>)obj;
                return EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                       EqualityComparer<T2>.Default.Equals(Item2, other.Item2) &&
                       EqualityComparer<T3>.Default.Equals(Item3, other.Item3);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    int hashCode = EqualityComparer<T1>.Default.GetHashCode(Item1);
                    hashCode = (hashCode*397) ^ EqualityComparer<T2>.Default.GetHashCode(Item2);
                    // The third hash is mixed in without a multiplier, so keys that differ only by
                    // swapping the second and third items share a hash, and Equals tells them
                    // apart.
                    hashCode = hashCode ^ EqualityComparer<T3>.Default.GetHashCode(Item3);
                    return hashCode;
                }
            }
        }

        #endregion
    }
}
