using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    /// <summary>
    /// Pairs an item with its position so that ordering and deduplication can rely on the index
    /// instead of the item itself.
    /// </summary>
    public struct OrderedItem<T>
    {
        public readonly int Index;
        public readonly T Item;

        public OrderedItem(int index, T item)
        {
            this.Index = index;
            this.Item = item;
        }
    }

    /// <summary>
    /// Null-guarded piping, building an appended sequence and guarded pattern matching for the data
    /// engine.
    /// </summary>
    public static class FunctionalExtensions
    {
        /// <summary>
        /// Pipes the right operand if the left operand is not <see langword="null"/>. Short-hand alternative to:
        /// <code lang="C#">
        ///    var r = op1 == null ? null : selector(op1)
        /// ↓↓↓↓↓
        ///    var r = op1.IfNotNull(selector)
        /// </code>
        /// </summary>
        public static TR IfNotNull<T, TR>(this T value, Func<T, TR> selector)
            where T : class
            => value != null ? selector(value) : default(TR);

        /// <summary>
        /// Pipes the right operand if the left operand is not <see langword="null"/>,
        /// otherwise an empty sequence is returned. Short-hand alternative to:
        /// <code lang="C#">
        ///    if (op1 != null)
        ///    &#123;
        ///    &#32;&#32;&#32;&#32;foreach (var item in selector(op1))
        ///    &#32;&#32;&#32;&#32;&#123;
        ///    &#32;&#32;&#32;&#32;&#32;&#32;&#32;&#32; ...
        ///    &#32;&#32;&#32;&#32;&#125;
        ///    &#125;
        ///    &#32;&#32;&#32;&#32;&#32;&#32;&#32;&#32; ...
        /// ↓↓↓↓
        ///    foreach (var item in op1.IfNotNull(selector))
        ///    &#123;
        ///    &#32;&#32;&#32;&#32;&#32;&#32; ...
        ///    &#125;
        /// </code>
        /// </summary>
        public static IEnumerable<TR> IfNotNull<T, TR>(this T value, Func<T, IEnumerable<TR>> selector)
            => !Equals(value, default(T)) ? selector(value) : Enumerable.Empty<TR>();

        /// <summary>
        /// Appends one or more items to a enumerable.
        /// </summary>
        /// <remarks>
        /// Returns an new enumerable instance that enables to enumerate both the current sequence and
        /// the appended items.
        /// </remarks>
        /// <example>
        /// <code lang="C#"><![CDATA[
        /// // Appends 'a', 'b', 'c' and 'd' to 'src'.
        /// var r = src.Append('a','b');
        /// var r2 = r.Append('c','d');
        /// ]]></code>
        /// </example>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
            => first.Concat(second);

        /// <summary>
        /// Starts a guarded-pattern matching block.
        /// </summary>
        public static MatchBlock<T, TResult> Match<T, TResult>(this T item)
            => new MatchBlock<T, TResult>(item);

        /// <summary>
        /// Starts a guarded-pattern matching block. The <paramref name="fallbackValue"/> will be returned if
        /// nothing matches.
        /// </summary>
        public static MatchBlock<T, TResult> Match<T, TResult>(this T item, Func<TResult> fallbackValue)
            => new MatchBlock<T, TResult>(item, fallbackValue);

        /// <summary>
        /// Starts a guarded-pattern matching block. The <paramref name="fallbackValue"/> will be returned if
        /// nothing matches.
        /// </summary>
        public static MatchBlock<T, TResult> Match<T, TResult>(this T item, TResult fallbackValue)
            => new MatchBlock<T, TResult>(item, () => fallbackValue);

        /// <summary>
        /// Represents a guarded-pattern matching block that allows you to execute a function-typed argument
        /// when a specific pattern within the current block matches an object. This class represents an
        /// ability to do an exhaustive match.
        /// </summary>
        /// <typeparam name="T">Type of value to match with.</typeparam>
        /// <typeparam name="TResult">
        ///     Type of value to return from a successful pattern-matching block.
        /// </typeparam>
        public sealed class MatchBlock<T, TResult>
        {
            /// <summary>
            /// Invoked lazily by End when no pattern matched, so the fallback is produced only if
            /// it is needed.
            /// </summary>
            private readonly Func<TResult> _fallBackResult;

            /// <summary>
            /// Creates a match block that allows for exhaustive pattern matching.
            /// </summary>
            public MatchBlock(T item) : this(item, false, default(TResult), () => default(TResult)) { }

            /// <summary>
            /// Creates a match block that allows for exhaustive pattern matching
            /// </summary>
            public MatchBlock(T item, Func<TResult> fallbackValue) : this(item, false, default(TResult), fallbackValue) { }

            /// <summary>
            /// Each successful match returns a new block carrying the result, so a block that has
            /// already matched keeps its first result.
            /// </summary>
            private MatchBlock(T item, bool matched, TResult result, Func<TResult> fallBackResult)
            {
                _fallBackResult = fallBackResult;
                this.Item = item;
                this.Matched = matched;
                this.Result = result;
            }

            /// <summary>
            /// Gets the current item.
            /// </summary>
            public T Item { get; private set; }

            /// <summary>
            /// Gets the result from the most recent pattern match. The returned value should not be used
            /// if <see cref="Matched"/> returns <see langword="false"/>.
            /// </summary>
            /// <seealso cref="Matched"/>
            public TResult Result { get; private set; }

            /// <summary>
            /// Gets the result from the most recent pattern match. The result will be created from
            /// the <c>fallBackResult</c> parameter of the constructor if the match had failed.
            /// </summary>
            public TResult End => Matched ? Result : _fallBackResult();

            /// <summary>
            /// Gets whether or not any pattern match has succeed so far. If it is <see langword="true"/>,
            /// the subsequent pattern match ignores the item and simply re-emits the result from the
            /// first successful pattern match.
            /// </summary>
            /// <seealso cref="Result"/>
            public bool Matched { get; private set; }

            /// <summary>
            /// Matches the current value.
            /// </summary>
            public MatchBlock<T, TResult> When<TExpected>(Func<TExpected, TResult> func)
                where TExpected : T
                => this.When<TExpected>(_ => true, func);

            /// <summary>
            /// Matches againts <paramref name="value"/> when it is equal to the <see cref="Item"/> property.
            /// </summary>
            public MatchBlock<T, TResult> When<TExpected>(TExpected value, Func<TExpected, TResult> func)
                where TExpected : T
                => this.When<TExpected>(item => Equals(item, value), func);

            /// <summary>
            /// Matches the current value if that matches to the type of the <paramref name="guardCondition"/>
            /// parameter when <paramref name="guardCondition"/> returns <see langword="true"/> for the
            /// specified value.
            /// </summary>
            /// <seealso cref="Matched"/>
            public MatchBlock<T, TResult> When<TExpected>(Predicate<TExpected> guardCondition, Func<TExpected, TResult> func)
                where TExpected : T
            {
                // This check comes first so that after a match later guards and result functions
                // are never invoked. This is what makes the first match win.
                if (this.Matched)
                    return this; // Already matched. We do not need to take care of the rest.
                // Try pattern matching
                if (this.Item is TExpected || (this.Item == null && typeof(TExpected) == typeof(T)))
                {
                    // The cast goes through object because the compiler cannot convert T straight
                    // to TExpected even with the TExpected : T constraint. An 'is' check on a null
                    // Item is false, so null only reaches Otherwise when T itself is the target
                    // type.
                    var expectedValue = (TExpected) (object) this.Item;
                    // A guard that returns false leaves the block unmatched, so a later When or
                    // Otherwise can still take the item.
                    if (guardCondition(expectedValue))
                        // Takes the result from the pattern.
                        return new MatchBlock<T, TResult>(this.Item, true, func(expectedValue), _fallBackResult);
                }
                // Not matched; continue to match something else.
                return this;
            }

            /// <summary>
            /// Matches the current value if the item is not matched to any other patterns.
            /// </summary>
            public MatchBlock<T, TResult> Otherwise(Func<T, TResult> func)
                => this.When<T>(expected => func(expected));
        }
    }
}
