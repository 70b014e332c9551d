/*
 * Provides a small pattern-matching chain: Match wraps a value, each When tests its type plus an
 * optional guard or equality value, and End yields the result of the first matching branch or else
 * the fallback. A successful match returns a new block marked Matched, and later When calls return
 * that block unchanged, so only the first match runs its function.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal static class FunctionalExtensions {
        public static MatchBlock<T, TResult> Match<T, TResult>(this T item) {
            return new MatchBlock<T, TResult>(item);
        }

        public static MatchBlock<T, TResult> Match<T, TResult>(this T item, TResult fallbackValue) {
            return new MatchBlock<T, TResult>(item, fallbackValue);
        }

        public sealed class MatchBlock<T, TResult> {
            private readonly TResult _fallBackResult;

            /// <summary>
            /// Without a fallback, End returns default(TResult) when nothing matched.
            /// </summary>
            public MatchBlock(T item) : this(item, false, default(TResult), default(TResult)) { }
            public MatchBlock(T item, TResult fallbackValue) : this(item, false, default(TResult), fallbackValue) { }

            private MatchBlock(T item, bool matched, TResult result, TResult fallBackResult) {
                _fallBackResult = fallBackResult;
                Item = item;
                Matched = matched;
                Result = result;
            }

            public T Item { get; private set; }
            public TResult Result { get; private set; }
            public TResult End => Matched ? Result : _fallBackResult;
            public bool Matched { get; private set; }

            public MatchBlock<T, TResult> When<TExpected>(Func<TExpected, TResult> func) where TExpected : T {
                return When(_ => true, func);
            }

            public MatchBlock<T, TResult> When<TExpected>(TExpected value, Func<TExpected, TResult> func) where TExpected : T {
                // Uses object.Equals, so the comparison follows the Equals override of the value's
                // type.
                return When(item => Equals(item, value), func);
            }

            public MatchBlock<T, TResult> When<TExpected>(Predicate<TExpected> guardCondition, Func<TExpected, TResult> func) where TExpected : T {
                if(Matched) {
                    return this;
                }

                // A null Item passes this type test only when TExpected is T itself, as in Otherwise.
                if(Item is TExpected || (Item == null && typeof(TExpected) == typeof(T))) {
                    // Casting through object lets the conversion compile for any TExpected that
                    // derives from T.
                    var typedValue = (TExpected)(object)Item;
                    if(guardCondition(typedValue)) {
                        // func runs only here, once, for the first matching branch; the current
                        // block itself stays unchanged.
                        return new MatchBlock<T, TResult>(Item, true, func(typedValue), _fallBackResult);
                    }
                }
                return this;
            }

            public MatchBlock<T, TResult> Otherwise(Func<T, TResult> func) {
                // Otherwise matches any Item not matched earlier, null included; it must be the
                // last branch in the chain.
                return When<T>(expected => func(expected));
            }
        }
    }
}
