/*
 * Defines a family of aggregates that fold rows of Variant values into one result: sums, averages,
 * extremes, counts, variance, median, mode, first and last, distinct sums, conditional aggregation
 * and array collection. A caller gets an instance from Create by AggregateFunction, passes each
 * row to Accumulate and reads the result with GetValue. Partial results from separate runs can be
 * merged with Combine, which expects both sides to be the same concrete type. GetState flattens
 * the running state to a Variant array, and Create(function, state) rebuilds an equivalent
 * instance, so each GetState layout must match what the same type's SetState reads. FuncOf maps an
 * instance back to its function so a state can be tagged and restored, as AggregateIfAggregate
 * does for its inner aggregate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	/// <summary>
	/// Represent base class for aggregate, that supports state serialization and combination of partial aggregates. 
	/// </summary>
    public abstract class Aggregate
	{
		/// <summary>
		/// Accumulate new values to internal aggregate state.
		/// </summary>
		/// <param name="data"></param>
		public abstract void Accumulate(Variant[] data);

		/// <summary>
		/// Merge many aggregates into one. Only aggregates of the same type should be combined. 
		/// </summary>
		/// <param name="aggregate"></param>
		/// <returns>New aggregate, result of combination. </returns>
		public abstract Aggregate Combine(Aggregate aggregate);

		/// <summary>
		/// Get value of aggregate
		/// </summary>
		/// <returns>Value of aggregate </returns>
		public abstract Variant GetValue();

		/// <summary>
		/// Represents aggregate's state in array of variant. Can be used to serialise and desiarialize aggregate to text form. Can be useful when aggregate combining is invovled.  
		/// </summary>
		/// <returns>State of aggregtae. Base on state one can create clone of aggregate or  compine it with other aggregates. </returns>
		public abstract Variant[] GetState();
		
		/// <summary>
		/// Restores the fields from an array produced by GetState of the same aggregate type.
		/// Outside callers reach it only through Create(function, state), which calls it on a fresh
		/// instance.
		/// </summary>
		internal abstract void SetState(Variant[] state);

        /// <summary>
        /// Create instance of aggregate. 
        /// </summary> 
        /// <returns>Aggregate instance specific for function specified. </returns>
        public static Aggregate Create(AggregateFunction function)
        {
            // Each function maps to a new, empty instance. AggregateFunction.Aggregate yields
            // NoopAggregate, which ignores its input, and any value not listed throws
            // ArgumentOutOfRangeException.
            switch (function)
            {
                case AggregateFunction.Sum:
                    return new SumAggregate();
                case AggregateFunction.Avg:
                    return new AverageAggregate();
                case AggregateFunction.Max:
                    return new MaxAggregate();
                case AggregateFunction.Min:
                    return new MinAggregate();
                case AggregateFunction.Count:
                    return new CountAggregate();
                case AggregateFunction.CountDistinct:
                    return new CountDistinctAggregate();
                case AggregateFunction.CountRows:
                    return new CountRowsAggregate();
                case AggregateFunction.StDev:
                    return new StDevAggregate();
                case AggregateFunction.StDevP:
                    return new StDevPAggregate();
                case AggregateFunction.Var:
                    return new VarAggregate();
                case AggregateFunction.VarP:
                    return new VarPAggregate();
                case AggregateFunction.First:
                    return new FirstAggregate();
                case AggregateFunction.Last:
                    return new LastAggregate();
                case AggregateFunction.Median:
                    return new MedianAggregate();
                case AggregateFunction.Mode:
                    return new ModeAggregate();
                case AggregateFunction.DistinctSum:
                    return new DistinctSumAggregate();
                case AggregateFunction.AggregateIf:
                    return new AggregateIfAggregate();
                case AggregateFunction.ToArray:
                    return new ToArrayAggregate();
                case AggregateFunction.Aggregate:
                    return new NoopAggregate();
                default:
                    throw new ArgumentOutOfRangeException(nameof(function));
            }
        }

        /// <summary>
        /// Create instance of aggregate initialized with specify state. Base on state one can create clone of aggregate or combine it with other aggregates.
        /// </summary> 
        /// <param name="function">The aggregate function. </param>
        /// <param name="state">State of instance aggregate. </param>
        /// <returns>Aggregate instance specific for function specified. </returns>
        public static Aggregate Create(AggregateFunction function, Variant[] state)
		{
            // SetState runs on a freshly created instance, so the given state replaces the default
            // fields rather than merging with accumulated data.
            var result = Create(function);
			result.SetState(state);
			return result;
		}

        /// <summary>
        /// Finds type of aggregate function using an instance of aggregate. 
        /// </summary> 
        /// <param name="a">Instance of aggregate. </param>
        /// <returns>Type of aggregate function. </returns>
        public static AggregateFunction FuncOf(Aggregate a)
        {
            // These checks reverse the switch in Create. NoopAggregate and any type not listed
            // fall through to AggregateFunction.Empty, so FuncOf never returns
            // AggregateFunction.Aggregate even for an instance that Create made from it.
            if (a is SumAggregate) return AggregateFunction.Sum;
            if (a is AverageAggregate) return AggregateFunction.Avg;
            if (a is MaxAggregate) return AggregateFunction.Max;
            if (a is MinAggregate) return AggregateFunction.Min;
            if (a is CountAggregate) return AggregateFunction.Count;
            if (a is CountDistinctAggregate) return AggregateFunction.CountDistinct;
            if (a is CountRowsAggregate) return AggregateFunction.CountRows;
            if (a is StDevAggregate) return AggregateFunction.StDev;
            if (a is StDevPAggregate) return AggregateFunction.StDevP;
            if (a is VarAggregate) return AggregateFunction.Var;
            if (a is VarPAggregate) return AggregateFunction.VarP;
            if (a is FirstAggregate) return AggregateFunction.First;
            if (a is LastAggregate) return AggregateFunction.Last;
            if (a is MedianAggregate) return AggregateFunction.Median;
            if (a is ModeAggregate) return AggregateFunction.Mode;
            if (a is DistinctSumAggregate) return AggregateFunction.DistinctSum;
            if (a is AggregateIfAggregate) return AggregateFunction.AggregateIf;
            if (a is ToArrayAggregate) return AggregateFunction.ToArray;
            return AggregateFunction.Empty;
        }

        /// <summary>
        /// Sample variance from running totals: (n·Σx² − (Σx)²) / (n·(n−1)). For values 1, 2, 3 the
        /// sum is 6, the sum of squares is 14 and n is 3, giving (42 − 36) / 6 = 1. With fewer than
        /// two values the divisor would be zero, so Null is returned instead.
        /// </summary>
        internal static Variant CalcVariance(Variant sum, Variant sumOfSquares, int count)
	    {
            if (count == 0) return Variant.Null;
            if (count == 1) return Variant.Null;

            // The count is widened to long before multiplying, so n·(n−1) cannot overflow int for
            // large counts.
            return (new Variant(count) * sumOfSquares - sum * sum) / new Variant(count * ((long)count - 1));
        }

	    /// <summary>
	    /// Population variance divides by n² instead of n·(n−1), so for 1, 2, 3 it gives (42 − 36)
	    /// / 9 ≈ 0.667. A single value has no spread and yields 0 rather than Null; no values at
	    /// all yield Null.
	    /// </summary>
	    internal static Variant CalcPopulationVariance(Variant sum, Variant sumOfSquares, int count)
	    {
            if (count == 0) return Variant.Null;
            if (count == 1) return new Variant(0d);
            // (long)count * count keeps the square in 64-bit arithmetic.
            return (new Variant(count) * sumOfSquares - sum * sum) / new Variant((long)count * count);
        }

        /// <summary>
        /// Backs AggregateFunction.Aggregate: it keeps no state, combines to itself, reports Null
        /// and serializes to an empty array.
        /// </summary>
        private sealed class NoopAggregate : Aggregate
        {
            public override void Accumulate(Variant[] data)
            {
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                return this;
            }

            public override Variant GetValue()
            {
                return Variant.Null;
            }

            public override Variant[] GetState()
            {
                return new Variant[0];
            }

            internal override void SetState(Variant[] state)
            {
            }
        }

        /// <summary>
        /// Adapter for aggregates that read a single column. The array overload is sealed and
        /// forwards only data[0], so subclasses implement just Accumulate(Variant).
        /// </summary>
        private abstract class SingleArgumentAggregate : Aggregate, ISingleArgumentAggregate
        {
            public abstract void Accumulate(Variant value);

            public sealed override void Accumulate(Variant[] data)
            {
                // Elements after the first are ignored, and an empty array throws
                // IndexOutOfRangeException.
                Accumulate(data[0]);
            }
        }

		private sealed class SumAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Starts as Null and changes only when a non-empty value arrives, so a group whose
			/// inputs are all null or empty strings reports Null rather than zero.
			/// </summary>
			private Variant _value = Variant.Null;

			public override void Accumulate(Variant value)
			{
				if (!value.IsNullOrEmptyString)
				{
					_value += value;
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var sumAggregate = aggregate as SumAggregate;
				if (sumAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));
				// When neither side has seen a value, the merged result keeps the initial Null
				// instead of adding two Nulls.
				if (_value.IsNull && sumAggregate._value.IsNull)
					return new SumAggregate();

				var combined = new SumAggregate
				{
					_value = _value + sumAggregate._value
				};
				return combined;
			}

			public override Variant GetValue()
			{
				return _value;
			}

			public override Variant[] GetState()
			{
				return new Variant[] { _value };
			}

			/// <summary>
			/// An empty state array leaves the initial Null in place.
			/// </summary>
			internal override void SetState(Variant[] state)
			{
				if (state.Length > 0)
				{
					_value = state[0];
				}
			}
		}

		private sealed class AverageAggregate : SingleArgumentAggregate 
		{
			private Variant _sum = Variant.Null;
			/// <summary>
			/// Counts only the values that were added to _sum, so skipped null and empty-string
			/// inputs do not lower the average.
			/// </summary>
			private long _count = 0;

			public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
				{
					return;
				}

				_sum = _sum + value;
				_count++;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var avgAggregate = aggregate as AverageAggregate;
				if (avgAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// Averages merge by adding sums and counts, not by averaging the two averages, so
				// groups of different size weigh correctly: a sum of 6 over 2 values and a sum of
				// 3 over 1 value give 9 / 3 = 3.
				var combined = new AverageAggregate
				{
					_sum = _sum + avgAggregate._sum,
					_count = _count + avgAggregate._count
				};
				return combined;
			}

			public override Variant GetValue()
			{
				if (_count > 0)
				{
					// The count is converted to double so the division is not an integer one;
					// inputs 2 and 4 return 6 / 2.0 = 3. No counted values return Null.
					return _sum / (double)_count;
				}
				return Variant.Null;
			}

            public override Variant[] GetState()
			{
				// The state layout is [sum, count]. SetState reads both positions, so it expects a
				// two-element array.
				return new Variant[] { _sum, new Variant(_count) };
			}

			internal override void SetState(Variant[] state)
			{
				_sum = state[0];
				_count = (long)state[1];
			}
		}

		private sealed class MaxAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Nullable so that an aggregate that has seen no values can be told apart from one
			/// holding a Variant. The first non-empty input is stored as is, and later ones replace
			/// it only when larger.
			/// </summary>
			private Variant? _value = null;

			public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
				{
					return;
				}

				if (!_value.HasValue)
				{
					_value= value;
				}
				else
				{
					_value = _value < value ? value : _value;
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var maxAggregate = aggregate as MaxAggregate;
				if (maxAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// When this side is empty, the other instance itself is returned, not a copy. When
				// the other side is empty, the lifted comparison against a null Variant? is false,
				// so this value is kept.
				if (!_value.HasValue)
					return aggregate;

				var combined = new MaxAggregate
				{
					_value = _value < maxAggregate._value ? maxAggregate._value : _value
				};
				return combined;
			}

			public override Variant GetValue()
			{
				return _value ?? Variant.Null;
			}

            /// <summary>
            /// An aggregate with no value serializes to an empty array, and SetState turns an empty
            /// array back into no value, so the round trip preserves the difference.
            /// </summary>
            public override Variant[] GetState()
			{
			    if (!_value.HasValue)
			    {
			        return new Variant[0];
			    }
				return new Variant[] { _value.Value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state?.Length <= 0 ? null : (Variant?) state[0];
			}
		}

		private sealed class MinAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Same layout and rules as MaxAggregate, with the comparison reversed: a later value
			/// replaces the stored one only when it is smaller.
			/// </summary>
			private Variant? _value = null;

			public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
				{
					return;
				}

				if (!_value.HasValue)
				{
					_value = value;
				}
				else
				{
					_value = _value > value ? value : _value;
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var minAggregate = aggregate as MinAggregate;
				if (minAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// When this side is empty, the other instance is returned as is rather than
				// copied.
				if (!_value.HasValue)
					return minAggregate;

				var combined = new MinAggregate
				{
					_value = _value > minAggregate._value ? minAggregate._value : _value
				};
				return combined;
			}

			public override Variant GetValue()
			{
				return _value ?? Variant.Null;
			}

            public override Variant[] GetState()
			{
                if (!_value.HasValue)
                {
                    return new Variant[0];
                }
			    return new Variant[] { _value.Value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state?.Length <= 0 ? null : (Variant?)state[0];
			}
		}

		private sealed class CountAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Starts at zero, so a group with no non-empty values reports 0, unlike SumAggregate,
			/// which reports Null.
			/// </summary>
			private Variant _value = Variant.Zero;

			public override void Accumulate(Variant value)
			{
			    if (!value.IsNullOrEmptyString)
			    {
			        _value += 1L;
			    }
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var cntAggregate = aggregate as CountAggregate;
				if (cntAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				var combined = new CountAggregate
				{
					_value = _value + cntAggregate._value
				};
				return combined;
			}

			public override Variant GetValue()
			{
				return _value;
			}

			public override Variant[] GetState()
			{
				return new Variant[] { _value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state[0];
			}
		}

		private sealed class CountDistinctAggregate : SingleArgumentAggregate
		{
            /// <summary>
            /// Holds each distinct non-empty value once; equality is decided by Variant's Equals
            /// and GetHashCode.
            /// </summary>
            private readonly HashSet<Variant> _distinctValues = new HashSet<Variant>();

            public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString || _distinctValues.Contains(value))
					return;
                _distinctValues.Add(value);
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var cdAggregate = aggregate as CountDistinctAggregate;
				if (cdAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// Builds a fresh set holding the union of both sides, so a value seen in both
				// partitions is counted once and neither input is modified.
				var combined = new CountDistinctAggregate();
                foreach (var val in _distinctValues)
                    combined._distinctValues.Add(val);
                foreach (var val in cdAggregate._distinctValues)
                    combined._distinctValues.Add(val);
				return combined;
			}

			public override Variant GetValue()
			{
				return new Variant(_distinctValues.Count);
			}

			public override Variant[] GetState()
			{
				// The state is the distinct values themselves, in set enumeration order. SetState
				// adds them back into the cleared set, which collapses any duplicates.
				return _distinctValues.ToArray();
			}

			internal override void SetState(Variant[] state)
			{
				_distinctValues.Clear();
				foreach (var s in state)
				{
					_distinctValues.Add(s);
				}
			}
		}

		/// <summary>
		/// Counts every call to Accumulate, including rows whose values are null or empty, and
		/// never reads the data array.
		/// </summary>
		private sealed class CountRowsAggregate : Aggregate
		{
			private Variant _value = Variant.Zero;

			public override void Accumulate(Variant[] data)
			{
                _value += 1L;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var cntRowsAggregate = aggregate as CountRowsAggregate;
				if (cntRowsAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				var combined = new CountRowsAggregate
				{ 
                    _value = _value + cntRowsAggregate._value
                };
				return combined;
			}

			public override Variant GetValue()
			{
				return _value;
			}

			public override Variant[] GetState()
			{
				return new[] { _value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state[0];
			}
		}
		
		/// <summary>
		/// Base for variance and standard deviation. It keeps running Σx, Σx² and n, from which
		/// CalcVariance or CalcPopulationVariance derives the result, so the subclasses differ only
		/// in the formula used by GetValue.
		/// </summary>
		private abstract class VarianceAggregate : SingleArgumentAggregate
		{
			protected Variant Sum = Variant.Zero;
			protected Variant SumOfSquares = Variant.Zero;
			protected int Count = 0;

		    /// <summary>
		    /// Merging adds the three totals component by component, which gives the same totals as
		    /// accumulating both inputs into one aggregate. The new() constraint lets each subclass
		    /// get a combined instance of its own type.
		    /// </summary>
		    protected T CombineVarianceAggregates<T>(T aggregate) where T : VarianceAggregate, new()
		    {
		        var combined = new T
                {
		            Sum = Sum + aggregate.Sum,
		            SumOfSquares = SumOfSquares + aggregate.SumOfSquares,
		            Count = Count + aggregate.Count
                };
                return combined;
		    }

		    public sealed override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
				{
					return;
				}

				Sum += value;
				SumOfSquares = SumOfSquares + value * value;
				Count++;
			}

			/// <summary>
			/// No values serialize as an empty array; otherwise the layout is [sum, sumOfSquares,
			/// count], which SetState reads back by position.
			/// </summary>
			public override Variant[] GetState()
			{
			    if (Count == 0)
			    {
			        return new Variant[0];
			    }
				return new Variant[] { Sum, SumOfSquares, new Variant(Count) };
			}

			internal override void SetState(Variant[] state)
			{
                // A null or empty state resets to the initial zero totals, while a non-empty state
                // must carry all three elements.
                if ((state == null) || state.Length == 0)
                {
                    Sum = Variant.Zero;
                    SumOfSquares = Variant.Zero;
                    Count = 0;
                }
                else
                {
                    Sum = state[0];
                    SumOfSquares = state[1];
                    Count = (int)state[2];
                }
			}
		}

		private sealed class VarAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
			    return CalcVariance(Sum, SumOfSquares, Count);
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var varAggregate = aggregate as VarAggregate;
				if (varAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));
				return CombineVarianceAggregates(varAggregate);
			}
		}

		private sealed class VarPAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
				return CalcPopulationVariance(Sum, SumOfSquares, Count);
			}
            
			public override Aggregate Combine(Aggregate aggregate)
			{
				var varPAggregate = aggregate as VarPAggregate;
				if (varPAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));
				return CombineVarianceAggregates(varPAggregate);
			}
		}

		private sealed class StDevAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
			    var result = CalcVariance(Sum, SumOfSquares, Count);
				// Null from the variance (fewer than two values) passes through; otherwise the
				// square root is taken as a double. For 2, 4, 6 the variance is (3·56 − 144) / 6 =
				// 4, giving 2.
				return result.IsNull ? result : new Variant(Math.Sqrt((double)result));
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var varAggregate = aggregate as StDevAggregate;
				if (varAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));
				return CombineVarianceAggregates(varAggregate);
			}
		}

		private sealed class StDevPAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
			    var result = CalcPopulationVariance(Sum, SumOfSquares, Count);
				// Population form: one value gives variance 0 and result 0. For 2, 4, 6 the
				// variance is (168 − 144) / 9 ≈ 2.667, whose square root is about 1.633.
				return result.IsNull ? result : new Variant(Math.Sqrt((double)result));
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var varPAggregate = aggregate as StDevPAggregate;
				if (varPAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));
				return CombineVarianceAggregates(varPAggregate);
			}
		}

		private sealed class FirstAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Nullable so that a null first input is still recorded: HasValue marks that a row was
			/// seen, and from then on later inputs are ignored.
			/// </summary>
			private Variant? _value = null;

			public override void Accumulate(Variant value)
			{
                // Always return first value - even if it is null.
				if (_value.HasValue)
					return;

				_value = value;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var firstAggregate = aggregate as FirstAggregate;
				if (firstAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// This side wins whenever it has seen any row. Otherwise the other instance itself
				// is returned, not a copy.
				if (! _value.HasValue)
					return firstAggregate;

				return this;
			}

			public override Variant GetValue()
			{
				return _value ?? Variant.Null;
			}

			/// <summary>
			/// An empty state means no row was seen. SetState maps an empty or null array back to
			/// no value.
			/// </summary>
			public override Variant[] GetState()
			{
                if (!_value.HasValue)
                {
                    return new Variant[0];
                }
				return new Variant[] { _value.Value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state?.Length > 0 ? (Variant?)state[0] : null;
			}
		}

		private sealed class LastAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Holds the most recent input, including nulls, and reports Null when no rows were
			/// seen.
			/// </summary>
			private Variant _value = Variant.Null;

			public override void Accumulate(Variant value)
			{
				_value = value;  // Always assign - even nulls. 
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var lastAggregate = aggregate as LastAggregate;
			    if (lastAggregate == null)
			        throw new ArgumentNullException(nameof(aggregate));
			    // The other side is treated as the later partition. Its value wins unless it is
			    // Null, in which case this side's value is copied; both branches return a new
			    // instance rather than either input.
			    if (!lastAggregate._value.IsNull)
			        return new LastAggregate {_value = lastAggregate._value};
			    return _value.IsNull ? new LastAggregate{ _value = Variant.Null } : new LastAggregate {_value = _value};
			}

			public override Variant GetValue()
			{
				return _value;
			}

			public override Variant[] GetState()
			{
				return new Variant[] { _value };
			}

			internal override void SetState(Variant[] state)
			{
				// Reads only state[0], so the state must have at least one element, as GetState
				// always produces.
				_value = state[0]; 
			}
		}

		private sealed class MedianAggregate : SingleArgumentAggregate
		{
            /// <summary>
            /// Collects every non-empty value. _unsorted records whether the list has changed since
            /// the last sort, so repeated reads do not sort again.
            /// </summary>
            private List<Variant> _values = new List<Variant>();
			private bool _unsorted = true;

			public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
				{
					return;
				}
				_values.Add(value);
				_unsorted = true;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var meAggregate = aggregate as MedianAggregate;
				if (meAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// The new instance starts flagged as unsorted, so the concatenated list is sorted
				// on its first read.
				var combined = new MedianAggregate();
				
				// just combine two sources. 
				combined._values.AddRange(_values);
				combined._values.AddRange(meAggregate._values);
				return combined;
			}

			public override Variant GetValue()
			{
				if (_unsorted)
				{
					// Sorting uses List.Sort with the default comparer for Variant.
					_values.Sort();
					_unsorted = false;
				}

				var len = _values.Count;
				var rem = len % 2;
				if (len == 0)
					return Variant.Null;
				if (rem == 1)
				{
					// An odd count picks the middle element: for [1, 3, 8] the index is (3 − 1) /
					// 2 = 1, which gives 3.
					var midIndex = (len - 1) / 2;
					return _values[midIndex];
				}
				else
				{
					// An even count averages the two central elements: for [1, 3, 8, 10], len / 2
					// = 2 and the indices used are 1 and 2, giving (3 + 8) / 2 = 5.5.
					var lowerMidIndex = len / 2;
					var upperMidIndex = lowerMidIndex + 1;
					var midValue = (_values[lowerMidIndex - 1] + _values[upperMidIndex - 1]) / 2d;
					return midValue;
				}
			}

			public override Variant[] GetState()
			{
				// Sorts before exporting, so exported states are in order. SetState still sorts on
				// import, so a state from elsewhere is also accepted.
				if (_unsorted)
				{
					_values.Sort();
					_unsorted = false;
				}
				return _values.ToArray();
			}

			internal override void SetState(Variant[] state)
			{
				_values = new List<Variant>(state);
				_values.Sort();

				_unsorted = false;
			}
		}

		private sealed class ModeAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// Tracks the current winner alongside the counts so GetValue needs no scan. It starts
			/// as Null with count zero, so an aggregate with no values reports Null.
			/// </summary>
			private KeyValuePair<Variant, int> _mostFrequentItem = new KeyValuePair<Variant, int>(Variant.Null, 0);
			private readonly Dictionary<Variant, int> _values = new Dictionary<Variant, int>();

			private void CheckValue(Variant key, int value)
			{
				// A strictly greater count is required, so on a tie the value that reached that
				// count first keeps its place: inputs a, b, b, a yield b.
				if (_mostFrequentItem.Value < value)
				{
					// New most frequent item has been achieved. 
					_mostFrequentItem = new KeyValuePair<Variant, int>(key, value);
				}
			}

			public override void Accumulate(Variant value)
			{
				// Only null is skipped; unlike most aggregates here, empty strings are counted as
				// values.
				if (value.IsNull)
				{
					return;
				}

				if (_values.ContainsKey(value))
				{
					_values[value]++;
					CheckValue(value, _values[value]);
				}
				else
				{
					_values.Add(value, 1);
					CheckValue(value, 1);
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
			    var modeAggregate = aggregate as ModeAggregate;
			    if (modeAggregate == null)
			        throw new ArgumentNullException(nameof(aggregate));

			    // Starts from this side's winner and counts, then folds in the other side and
			    // rechecks each merged count. With x:3, y:2 here and y:2 there, y reaches 4 and
			    // becomes the winner.
			    var combined = new ModeAggregate{ _mostFrequentItem = _mostFrequentItem };
			    foreach (var keyValuePair in _values)
			    {
			        combined._values.Add(keyValuePair.Key, keyValuePair.Value);
			    }

			    foreach (var keyValuePair in modeAggregate._values)
			    {
			        if (combined._values.ContainsKey(keyValuePair.Key))
			        {
			            combined._values[keyValuePair.Key] += keyValuePair.Value;
			            combined.CheckValue(keyValuePair.Key, combined._values[keyValuePair.Key]);
			        }
			        else
			        {
			            combined._values.Add(keyValuePair.Key, keyValuePair.Value);
			            combined.CheckValue(keyValuePair.Key, keyValuePair.Value);
			        }
			    }

			    return combined;
			}

			public override Variant GetValue()
			{ 
				return _mostFrequentItem.Key;
			}

			public override Variant[] GetState()
			{
				// The state is a flat list of value/count pairs, [v1, n1, v2, n2, ...], twice as
				// long as the number of distinct values.
				var result = new Variant[_values.Count * 2];
				var i = 0;

				foreach (var e in _values)
				{
					result[i++] = e.Key;
					result[i++] = new Variant(e.Value);
				}
				return result;
			}

			internal override void SetState(Variant[] state)
			{
				_mostFrequentItem = new KeyValuePair<Variant, int>(Variant.Null, 0);
				_values.Clear();

				// Reads pairs while both elements exist, so a trailing unpaired element is
				// skipped. The winner is rebuilt from the counts, and among equal counts the
				// earliest pair wins.
				for (var i = 0; (i + 1) < state.Length; i += 2)
				{
					var val = state[i + 0];
					var cnt = (int)state[i + 1];

					_values.Add(val, cnt);

					if (cnt > _mostFrequentItem.Value)
					{
						_mostFrequentItem = new KeyValuePair<Variant, int>(val, cnt);
					}
				}
			}
		}

		/// <summary>
		/// Sums one value per distinct key. data[0] is the key and data[1] the value, and only the
		/// first value seen for a key is kept.
		/// </summary>
		private sealed class DistinctSumAggregate : Aggregate
		{
			private readonly Dictionary<Variant, Variant> _distinctValues = new Dictionary<Variant, Variant>();
			private Variant _value = Variant.Null;

			public override void Accumulate(Variant[] data)
			{
				var key = data[0];
				var val = data[1];
				if (key.IsNull || val.IsNullOrEmptyString)
				{
					return;
				}

				if (_distinctValues.ContainsKey(key))
				{
					return;
				}

				// add distinct key
				_distinctValues.Add(key, val);

				// _value caches the total. Resetting it to Null whenever a key is added makes
				// GetValue recompute the sum lazily.
				_value = Variant.Null;  // Dot accumilate here. 
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var dsAggregate = aggregate as DistinctSumAggregate;
				if (dsAggregate == null)
					throw new ArgumentNullException("aggregate");

				var combinedAggregate = new DistinctSumAggregate();
				foreach (var keyValuePair in _distinctValues)
				{
					combinedAggregate._distinctValues.Add(keyValuePair.Key, keyValuePair.Value);
				}

				// Keys already taken from this side are skipped, so on a collision this side's
				// value is kept. The new instance has an empty cache and sums on its first read.
				foreach (var keyValuePair in dsAggregate._distinctValues.Where(t => !combinedAggregate._distinctValues.ContainsKey(t.Key)))
				{
					combinedAggregate._distinctValues.Add(keyValuePair.Key, keyValuePair.Value);
				}
				return combinedAggregate;
			}

			public override Variant GetValue()
            {
                // No keys give Null rather than zero. Otherwise the stored values are added
                // starting from zero: keys A→5 and B→3, with a later A→7 ignored, give 8.
                if (_distinctValues.Count == 0)
                {
                    return Variant.Null;
                }
                if (_value.IsNull)
                {
                    _value = _distinctValues.Values.Aggregate(Variant.Zero, (a, b) => a + b);
                }
				return _value;
			}

			public override Variant[] GetState()
			{
				// The state is a flat list of key/value pairs. SetState reads it back two at a
				// time and ignores a trailing unpaired element.
				var state = new Variant[_distinctValues.Count * 2];
				var i = 0;
				foreach (var keyValuePair in _distinctValues)
				{
					state[i++] = keyValuePair.Key;
					state[i++] = keyValuePair.Value;

				}
				return state;
			}

			internal override void SetState(Variant[] state)
			{
				_distinctValues.Clear();
				for (var i = 0; (i + 1) < state.Length; i += 2)
				{
					_distinctValues.Add(state[i], state[i + 1]);
				}
			}
		}

		/// <summary>
		/// Applies an inner aggregate only to rows whose condition holds. data[0] is the condition,
		/// data[1] names the inner function, and the remaining elements are that function's
		/// arguments.
		/// </summary>
		private sealed class AggregateIfAggregate : Aggregate
		{
			private Aggregate _aggregate;

			public override void Accumulate(Variant[] data)
			{
				var cond = (bool)data[0];
				if (!cond)
				{
					return;
				}

				// The inner aggregate is created from the function name on the first row that
				// passes, and later rows' names are not read. If no row passes, no inner aggregate
				// exists and the value is Null.
				if (_aggregate == null)
				{
					var func = AggregateFunctions.Parse((string)data[1]);
					_aggregate = Create(func);
				}
                _aggregate.Accumulate(data.Skip(2).ToArray());
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var aiAggregate = aggregate as AggregateIfAggregate;
				if (aiAggregate == null)
					throw new ArgumentNullException(nameof(aggregate));

				// A side that never accepted a row contributes nothing, so the other instance is
				// returned as is. Otherwise the inner aggregates are combined, which needs both to
				// be the same type.
				if (_aggregate == null)
					return aiAggregate;
				if (aiAggregate._aggregate == null)
					return this;

				var combined = new AggregateIfAggregate { _aggregate = _aggregate.Combine(aiAggregate._aggregate) };
				return combined;
			}

			public override Variant GetValue()
			{
				return _aggregate?.GetValue() ?? Variant.Null;

			}

			public override Variant[] GetState()
			{
			    if (_aggregate == null)
			        return new Variant[0];
				// The state is the inner function's name followed by the inner aggregate's own
				// state, so SetState can recreate the right type. With no inner aggregate the
				// state is empty.
				var func = new Variant(FuncOf(_aggregate).ToString());
                var state = new[] { func }.Concat(_aggregate.GetState());
			    return state.ToArray();
			}

			internal override void SetState(Variant[] state)
			{
				if (state == null || state.Length == 0)
				{
					_aggregate = null;
				}
				else
				{
					// The name in state[0] is parsed back to a function, and the rest of the array
					// is passed to Create(function, state).
					var func = AggregateFunctions.Parse(state[0].ToString());
                    _aggregate = Create(func, state.Skip(1).ToArray());
				}
			}
		}

	    /// <summary>
	    /// Collects every non-null input from data[0] in arrival order, keeping empty strings.
	    /// Combine appends the other side's values after this side's.
	    /// </summary>
	    private sealed class ToArrayAggregate : Aggregate
	    {
	        private List<Variant> _values = new List<Variant>();

            public override void Accumulate(Variant[] data)
            {
                if (!data[0].IsNull)
                {
                    _values.Add(data[0]);
                }
			}

	        public override Aggregate Combine(Aggregate aggregate)
	        {
	            var taAggregate = aggregate as ToArrayAggregate;
	            if (taAggregate == null)
	                throw new ArgumentNullException(nameof(aggregate));
	            var combined = new ToArrayAggregate();
	            combined._values.AddRange(_values);
	            combined._values.AddRange(taAggregate._values);
	            return combined;
	        }

	        public override Variant GetValue()
	        {
	            // Each Variant is converted back to a plain object, and the list is wrapped as one
	            // Variant holding an ArrayList. With no values this is an empty list, not Null.
	            return Variant.FromObject(new ArrayList(_values.Select(t => t.ToObject()).ToArray()));
	        }

	        public override Variant[] GetState()
	        {
	            return _values.ToArray();
			}

	        internal override void SetState(Variant[] state)
	        {
	            // The state is the list of values itself. It is copied into a new list, so later
	            // accumulation does not write into the caller's array.
	            _values = new List<Variant>(state);
	        }
        }
    }
}
