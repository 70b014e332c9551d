/*
 * A small pattern-matching chain: item.Match<T, TResult>() starts a block, and each When call
 * tests the item's runtime type and an optional guard. The first branch that matches produces a
 * new block holding its Result, and every later When or Otherwise call returns that block
 * unchanged. If no branch matches, Matched stays false and Result stays default(TResult).
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class MatchExtension
    {
        public static MatchBlock<T, TResult> Match<T, TResult>(this T item) => new MatchBlock<T, TResult>(item);

        public sealed class MatchBlock<T, TResult>
        {
            private readonly TResult _fallBackResult;
            public MatchBlock(T item) : this(item, false, default(TResult)) { }
            /// <summary>
            /// Only a successful match creates a block through this constructor. Blocks are never
            /// changed after construction.
            /// </summary>
            private MatchBlock(T item, bool matched, TResult result)
            {
                Item = item;
                Matched = matched;
                Result = result;
            }
            public T Item { get; private set; }
            public TResult Result { get; private set; }
            public bool Matched { get; private set; }

            public MatchBlock<T, TResult> When<TExpected>(Func<TExpected, TResult> func) where TExpected : T
                => When<TExpected>(_ => true, func);

            /// <summary>
            /// object.Equals compares the item with the given value. For example,
            /// When&lt;int&gt;(3, f) on an item of 3 runs f, while an item of 4 falls through to
            /// the next branch.
            /// </summary>
            public MatchBlock<T, TResult> When<TExpected>(TExpected value, Func<TExpected, TResult> func) where TExpected : T
                => When<TExpected>(item => Equals(item, value), func);

            public MatchBlock<T, TResult> When<TExpected>(Predicate<TExpected> guardCondition, Func<TExpected, TResult> func) where TExpected : T
            {
                if (Matched)
                    return this;
                // A null Item fails this type test, so a null item matches no branch, not even
                // Otherwise.
                if (Item is TExpected)
                {
                    // The cast goes through object because the compiler does not allow a direct
                    // cast from one generic type parameter to another.
                    var expected = (TExpected)(object)Item;
                    if (guardCondition(expected))
                        return new MatchBlock<T, TResult>(Item, true, func(expected));
                }
                return this;
            }

            public MatchBlock<T, TResult> Otherwise(Func<T, TResult> func)
            {
                return When<T>(expected => func(expected));
            }
        }
    }
}
