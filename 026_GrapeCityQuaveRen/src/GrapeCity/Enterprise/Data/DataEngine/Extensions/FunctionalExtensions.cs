/*
 * Small functional helpers: null-guarded projection, appending items to a sequence, and a fluent
 * match block that picks the result of the first clause whose type and condition fit. Each When
 * call returns either the same block or a new matched one, and End yields the matched result or,
 * lazily, the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
	public static class FunctionalExtensions 
	{
		public static TR IfNotNull<T, TR>(this T value, Func<T, TR> selector) where T:class
		{
			// For a null reference the selector is skipped and default(TR) is returned, e.g. null
			// for a reference result or 0 for int.
			return value != null ? selector(value) : default(TR);
		}

		public static IEnumerable<TR> IfNotNull<T, TR>(this T value, Func<T, IEnumerable<TR>> selector)
		{
			// The check is against default(T), so for value types a zero value is treated like
			// null: 0 as an int gives an empty sequence.
			return !Equals(value, default(T)) ? selector(value) : Enumerable.Empty<TR>();
		}

		/// <summary>
		/// Concatenates a sequence with any number of items
		/// </summary>
		public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
		{
			// Items come after the whole of first, in argument order: {1, 2}.Append(3, 4) yields
			// 1, 2, 3, 4.
			return first.Concat(second);
		}

		#region Pattern matching in C#

		public static MatchBlock<T, TResult> Match<T, TResult>(this T item)
		{
			return new MatchBlock<T, TResult>(item);
		}

		public static MatchBlock<T, TResult> Match<T, TResult>(this T item, Func<TResult> fallbackValue)
		{
			return new MatchBlock<T, TResult>(item, fallbackValue);
		}

		/// <summary>
		/// ((object)5).Match&lt;object, string&gt;("none").When&lt;int&gt;(i =&gt; i &gt; 3, i
		/// =&gt; "big").End gives "big"; with 2 the guard fails and End gives "none".
		/// </summary>
		public static MatchBlock<T, TResult> Match<T, TResult>(this T item, TResult fallbackValue)
		{
			return new MatchBlock<T, TResult>(item, () => fallbackValue);
		}

		public sealed class MatchBlock<T, TResult>
		{
			/// <summary>
			/// Called only from End and only when no clause matched.
			/// </summary>
			private readonly Func<TResult> _fallBackResult;

			/// <summary>
			/// Without a fallback, an unmatched block's End is default(TResult).
			/// </summary>
			public MatchBlock(T item):this(item, false, default(TResult), () => default(TResult))
			{
			}

			public MatchBlock(T item, Func<TResult> fallbackValue)
				:this(item, false, default(TResult), fallbackValue)
			{
			}

			private MatchBlock(T item, bool matched, TResult result, Func<TResult> fallBackResult)
			{
				_fallBackResult = fallBackResult;
				Item = item;
				Matched = matched;
				Result = result;
			}

			public T Item { get; private set; }

			public TResult Result { get; private set; }

			public TResult End => !Matched ? _fallBackResult() : Result;
			public bool Matched { get; private set; }


			/// <summary>
			/// Represents switch statement
			/// </summary>
			public MatchBlock<T, TResult> When<TExpected>(Func<TExpected, TResult> func) where TExpected : T
			{
				// With an always-true guard, any item of type TExpected matches.
				return this.When(item=>true, func);
			}

			/// <summary>
			/// Represents 'case' statement
			/// </summary>
			public MatchBlock<T, TResult> When<TExpected>(TExpected value, Func<TExpected, TResult> func) where TExpected : T
			{
				// Compared with the static Equals, so a null item matches a null value.
				return this.When(item => Equals(item, value), func);
			}

			public MatchBlock<T, TResult> When<TExpected>(Predicate<TExpected> guardCondition, Func<TExpected, TResult> func) where TExpected:T
			{
				// The first matching clause wins; later clauses are skipped and their functions
				// never run.
				if (Matched)
				{
					return this;
				}

				// A null item fails every is test, so it is let through only when TExpected is
				// exactly T; the guard runs after the type test, and func runs at once, not at
				// End.
				return Item is TExpected || (Item == null && typeof(TExpected) == typeof(T)) ? guardCondition((TExpected)Item) ? new MatchBlock<T, TResult>(Item, true, func((TExpected)Item), _fallBackResult) : this : this;
			}

			/// <summary>
			/// Represents 'default' statement.
			/// </summary>
			public MatchBlock<T, TResult> Otherwise(Func<T, TResult> func)
			{
				// Must come last, since any block still unmatched will match here, a null item
				// included.
				return this.When<T>(expected => func(expected));
			}
		}
		#endregion
	}
}
