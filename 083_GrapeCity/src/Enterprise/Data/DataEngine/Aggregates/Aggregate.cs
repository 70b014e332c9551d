/*
 * Implements a family of aggregate computations behind one abstract base. Callers get a fresh
 * instance from Create by function kind, feed rows through Accumulate, merge partial results with
 * Combine, and read the result with GetValue. GetState flattens an aggregate's accumulator into a
 * Variant array, and Create(function, state) rebuilds one from that array through SetState, so
 * partial results can be saved and restored. FuncOf maps an instance back to its kind, which
 * AggregateIfAggregate uses to tag the state of the aggregate it wraps. Combine expects an
 * argument of the same concrete type and throws ArgumentNullException for any other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
    /// <summary>
    /// Some Combine overrides return a new instance, while others return this or the argument
    /// unchanged. Callers should therefore treat the returned aggregate as the only valid result
    /// and not rely on either input staying independent of it.
    /// </summary>
    public abstract class Aggregate
    {
        /// <summary>
        /// Accumulates data
        /// </summary>
        /// <param name="data">Data row. The first element should be the data column that aggregate is applied to, the rest are any extra parameters.</param>
        public abstract void Accumulate(Variant[] data);

        /// <summary>
        /// Combines this and the other aggregate
        /// </summary>
        /// <param name="aggregate">Another aggregate to combine</param>
        /// <returns>A new, combined aggregate</returns>
        public abstract Aggregate Combine(Aggregate aggregate);

        /// <summary>
        /// Retrieves the final result of aggregation
        /// </summary>
        /// <returns>The final result</returns>
        public abstract Variant GetValue();

        /// <summary>
        /// Returns the encapsulated state of the aggregate.
        /// </summary>
        /// <returns>Returned state</returns>
        public abstract Variant[] GetState();

        /// <summary>
        /// Sets the state of the aggregate. Convert an state to an aggregate by using <see cref="Create(AggregateFunction, Variant[])"/>
        /// </summary>
        /// <param name="state">State</param>
        internal abstract void SetState(Variant[] state);

        /// <summary>
        /// Each call returns a new, empty accumulator. The Aggregate kind maps to NoopAggregate,
        /// which discards input. Any kind without a case here, including Empty (which
        /// AggregateFunctions.Parse returns for unknown names), throws ArgumentOutOfRangeException.
        /// </summary>
        public static Aggregate Create(AggregateFunction function)
        {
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
                    throw new ArgumentOutOfRangeException("function");
            }
        }

        /// <summary>
        /// Creates an aggregation and restores its state
        /// </summary>
        /// <param name="function">Aggregate function</param>
        /// <param name="state">Aggregate state</param>
        public static Aggregate Create(AggregateFunction function, Variant[] state)
        {
            // The instance must be created before SetState runs, because each concrete type reads
            // its own state layout. A state array from a different kind can be misread or can fail
            // on indexing.
            var result = Create(function);
            result.SetState(state);
            return result;
        }

        /// <summary>
        /// Reverses Create through type tests. NoopAggregate has no branch, so it maps to Empty
        /// rather than to Aggregate, as does any unrecognized type.
        /// </summary>
        public static AggregateFunction FuncOf(Aggregate a)
        {
            if (a is SumAggregate)
                return AggregateFunction.Sum;
            if (a is AverageAggregate)
                return AggregateFunction.Avg;
            if (a is MaxAggregate)
                return AggregateFunction.Max;
            if (a is MinAggregate)
                return AggregateFunction.Min;
            if (a is CountAggregate)
                return AggregateFunction.Count;
            if (a is CountDistinctAggregate)
                return AggregateFunction.CountDistinct;
            if (a is CountRowsAggregate)
                return AggregateFunction.CountRows;
            if (a is StDevAggregate)
                return AggregateFunction.StDev;
            if (a is StDevPAggregate)
                return AggregateFunction.StDevP;
            if (a is VarAggregate)
                return AggregateFunction.Var;
            if (a is VarPAggregate)
                return AggregateFunction.VarP;
            if (a is FirstAggregate)
                return AggregateFunction.First;
            if (a is LastAggregate)
                return AggregateFunction.Last;
            if (a is MedianAggregate)
                return AggregateFunction.Median;
            if (a is ModeAggregate)
                return AggregateFunction.Mode;
            if (a is DistinctSumAggregate)
                return AggregateFunction.DistinctSum;
            if (a is AggregateIfAggregate)
                return AggregateFunction.AggregateIf;
            if (a is ToArrayAggregate)
                return AggregateFunction.ToArray;
            return AggregateFunction.Empty;
        }

        /// <summary>
        /// Backs the Aggregate kind. It ignores every row, Combine returns this, the result is
        /// always Null and the state is an empty array.
        /// </summary>
        private sealed class NoopAggregate : Aggregate
        {
            public override void Accumulate(Variant[] data) { }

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
        /// Adapts aggregates that look at one column. The array overload forwards only data[0], so
        /// the row must have at least one element or indexing throws IndexOutOfRangeException.
        /// </summary>
        private abstract class SingleArgumentAggregate : Aggregate, ISingleArgumentAggregate
        {
            public sealed override void Accumulate(Variant[] data)
            {
                Accumulate(data[0]);
            }

            public abstract void Accumulate(Variant value);
        }

        /// <summary>
        /// Adds every value that is neither null nor an empty string. _value starts as Null, so an
        /// aggregate that accepted nothing reports Null rather than zero.
        /// </summary>
        private sealed class SumAggregate : SingleArgumentAggregate
        {
            private Variant _value = Variant.Null;

            public override void Accumulate(Variant value)
            {
                if (!value.IsNullOrEmptyString)
                    _value += value;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as SumAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // When both sides saw nothing, the result is a fresh Null-valued sum. Otherwise
                // the two values are added into a new instance, and neither input is modified.
                if (_value.IsNull && other._value.IsNull)
                    return new SumAggregate();
                else
                    return new SumAggregate
                    {
                        _value = _value + other._value
                    };
            }

            public override Variant GetValue()
            {
                return _value;
            }

            public override Variant[] GetState()
            {
                return new[] { _value };
            }

            /// <summary>
            /// An empty state leaves _value at Null, which matches an aggregate that accepted no
            /// values.
            /// </summary>
            internal override void SetState(Variant[] state)
            {
                if (state.Length != 0)
                    _value = state[0];
            }
        }

        /// <summary>
        /// Keeps the sum and the count separately so that partial averages combine exactly. For
        /// example, {2,4} (sum 6, count 2) combined with {9} (sum 9, count 1) gives 15/3 = 5, not
        /// the mean of the two averages, (3+9)/2 = 6.
        /// </summary>
        private sealed class AverageAggregate : SingleArgumentAggregate
        {
            private Variant _sum = Variant.Null;
            private long _count;

            public override void Accumulate(Variant value)
            {
                if (value.IsNullOrEmptyString)
                    return;

                _sum += value;
                ++_count;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as AverageAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return new AverageAggregate
                {
                    _sum = _sum + other._sum,
                    _count = _count + other._count
                };
            }

            public override Variant GetValue()
            {
                // With no accepted values the result is Null instead of a division by zero.
                if (_count <= 0)
                    return Variant.Null;

                // The count is converted to double so the division is floating-point.
                return _sum / (double)_count;
            }

            public override Variant[] GetState()
            {
                // The state layout is [sum, count], and SetState reads exactly those two
                // positions.
                return new[] {_sum, new Variant(_count)};
            }

            internal override void SetState(Variant[] state)
            {
                // This requires at least two elements. An empty state, which other kinds accept,
                // throws here.
                _sum = state[0];
                _count = (long) state[1];
            }
        }

        /// <summary>
        /// The nullable field separates "nothing seen yet" from a stored value, so the first
        /// accepted value is kept without any comparison.
        /// </summary>
        private sealed class MaxAggregate : SingleArgumentAggregate
        {
            private Variant? _value;

            public override void Accumulate(Variant value)
            {
                if (value.IsNullOrEmptyString)
                    return;

                if (!_value.HasValue)
                {
                    _value = value;
                    return;
                }

                // Keeps the larger value. Ties keep the value already held.
                _value = _value < value ? value : _value;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as MaxAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // When this side is empty, the argument itself is returned rather than a copy.
                if (!_value.HasValue)
                    return aggregate;

                var result = new MaxAggregate();
                // If the other side is empty, its _value is null, so the lifted < comparison is
                // false and this side's value is kept.
                result._value = _value < other._value ? other._value : _value;
                return result;
            }

            public override Variant GetValue()
            {
                if (_value.HasValue)
                    return _value.Value;

                return Variant.Null;
            }

            /// <summary>
            /// An empty array stands for "no value". SetState maps it back to a null field.
            /// </summary>
            public override Variant[] GetState()
            {
                if (_value.HasValue)
                    return new[] {_value.Value};

                return new Variant[0];
            }

            internal override void SetState(Variant[] state)
            {
                _value = state.Length > 0 ? state[0] : (Variant?)null;
            }
        }

        /// <summary>
        /// Mirrors MaxAggregate with the comparison reversed. Nulls and empty strings are skipped,
        /// and the first accepted value is stored without comparison.
        /// </summary>
        private sealed class MinAggregate : SingleArgumentAggregate
        {
            private Variant? _value;

            public override void Accumulate(Variant value)
            {
                if (value.IsNullOrEmptyString)
                    return;

                if (!_value.HasValue)
                {
                    _value = value;
                    return;
                }

                _value = _value > value ? value : _value;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as MinAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // An empty left side yields the argument instance itself.
                if (!_value.HasValue)
                    return other;

                var result = new MinAggregate();
                // When other._value is null, the lifted > comparison is false, so this side's
                // minimum survives.
                result._value = _value > other._value ? other._value : _value;
                return result;
            }

            public override Variant GetValue()
            {
                if (_value.HasValue)
                    return _value.Value;

                return Variant.Null;
            }

            public override Variant[] GetState()
            {
                if (_value.HasValue)
                    return new[] { _value.Value };

                return new Variant[0];
            }

            internal override void SetState(Variant[] state)
            {
                _value = state.Length > 0 ? state[0] : (Variant?)null;
            }
        }

        /// <summary>
        /// Counts values that are neither null nor empty strings. Starting from Zero means an
        /// aggregate that counted nothing reports 0 rather than Null.
        /// </summary>
        private sealed class CountAggregate : SingleArgumentAggregate
        {
            private Variant _value = Variant.Zero;

            public override void Accumulate(Variant value)
            {
                if (!value.IsNullOrEmptyString)
                    _value += 1L;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as CountAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return new CountAggregate
                {
                    _value = _value + other._value
                };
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
                // Requires a one-element state, since an empty array throws here.
                _value = state[0];
            }
        }

        /// <summary>
        /// Distinctness depends on Variant's equality and hash code, because values are kept in a
        /// HashSet.
        /// </summary>
        private sealed class CountDistinctAggregate : SingleArgumentAggregate
        {
            private readonly HashSet<Variant> _distinctValues = new HashSet<Variant>();

            public override void Accumulate(Variant value)
            {
                if (!value.IsNullOrEmptyString && !_distinctValues.Contains(value))
                    _distinctValues.Add(value);
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as CountDistinctAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // The union is built in a new set, so a value present on both sides counts once.
                // For example, {a,b} combined with {b,c} gives 3.
                var combinedValues = new CountDistinctAggregate();
                foreach (var v in _distinctValues)
                    combinedValues._distinctValues.Add(v);

                foreach (var v in other._distinctValues)
                    combinedValues._distinctValues.Add(v);

                return combinedValues;
            }

            public override Variant GetValue()
            {
                return new Variant(_distinctValues.Count);
            }

            public override Variant[] GetState()
            {
                // The state is the distinct values themselves, in the set's enumeration order. Its
                // length equals the current count.
                return _distinctValues.ToArray();
            }

            internal override void SetState(Variant[] state)
            {
                // Clearing first makes SetState replace any earlier contents rather than merge
                // into them.
                _distinctValues.Clear();
                foreach (var variant in state)
                    _distinctValues.Add(variant);
            }
        }

        /// <summary>
        /// Counts every Accumulate call without reading the row. Null rows and even an empty array
        /// are counted, unlike CountAggregate, which skips null and empty-string values.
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
                var other = aggregate as CountRowsAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return new CountRowsAggregate
                {
                    _value = _value + other._value
                };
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
                // Requires a one-element state.
                _value = state[0];
            }
        }

        /// <summary>
        /// Functions: StDev, StDevP, Variance, and VarianceP
        /// </summary>
        private abstract class VarianceAggregate : SingleArgumentAggregate
        {
            /// <summary>
            /// These are running totals of x and x², plus the number of values. Because all three
            /// are plain sums, partial results combine by simple addition.
            /// </summary>
            protected Variant Sum = Variant.Zero;
            protected Variant SumOfSquares = Variant.Zero;
            protected int Count;

            /// <summary>
            /// Builds a new T from the added totals, so neither operand changes. The constraint to
            /// new() lets each concrete subclass return its own type.
            /// </summary>
            protected T CombineVarianceAggregates<T>(T aggregate)
                where T : VarianceAggregate, new()
            {
                var result = new T();
                result.Sum = Sum + aggregate.Sum;
                result.SumOfSquares = SumOfSquares + aggregate.SumOfSquares;
                result.Count = Count + aggregate.Count;
                return result;
            }

            public sealed override void Accumulate(Variant value)
            {
                if (value.IsNullOrEmptyString)
                    return;
                Sum += value;
                // Squares each value before adding it, so SumOfSquares holds Σx² and not (Σx)².
                SumOfSquares += value * value;
                ++Count;
            }

            public override Variant[] GetState()
            {
                // An aggregate that saw no values saves an empty state. SetState turns that back
                // into zeroed totals.
                if (Count == 0)
                    return new Variant[0];

                return new[] {Sum, SumOfSquares, new Variant(Count)};
            }

            internal override void SetState(Variant[] state)
            {
                if (state == null || state.Length == 0)
                {
                    Sum = Variant.Zero;
                    SumOfSquares = Variant.Zero;
                    Count = 0;
                }
                else
                {
                    Sum = state[0];
                    SumOfSquares = state[1];
                    // A non-empty state must have three elements, and the third must convert to
                    // int.
                    Count = (int) state[2];
                }
            }
        }

        /// <summary>
        /// Reports the sample variance, which divides by n−1.
        /// </summary>
        private sealed class VarAggregate : VarianceAggregate
        {
            public override Variant GetValue()
            {
                return CalcVariance(Sum, SumOfSquares, Count);
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as VarAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return CombineVarianceAggregates(other);
            }
        }

        /// <summary>
        /// Reports the population variance, which divides by n.
        /// </summary>
        private sealed class VarPAggregate : VarianceAggregate
        {
            public override Variant GetValue()
            {
                return CalcPopulationVariance(Sum, SumOfSquares, Count);
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as VarPAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return CombineVarianceAggregates(other);
            }
        }

        /// <summary>
        /// Takes the square root of the sample variance. A Null variance (fewer than two values)
        /// passes through unchanged.
        /// </summary>
        private sealed class StDevAggregate : VarianceAggregate
        {
            public override Variant GetValue()
            {
                Variant result = CalcVariance(Sum, SumOfSquares, Count);
                return result.IsNull ? result : new Variant(Math.Sqrt((double)result));
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as StDevAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return CombineVarianceAggregates(other);
            }
        }

        /// <summary>
        /// Takes the square root of the population variance. It is Null only when no values were
        /// seen.
        /// </summary>
        private sealed class StDevPAggregate : VarianceAggregate
        {
            public override Variant GetValue()
            {
                Variant result = CalcPopulationVariance(Sum, SumOfSquares, Count);
                return result.IsNull ? result : new Variant(Math.Sqrt((double)result));
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as StDevPAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                return CombineVarianceAggregates(other);
            }
        }

        /// <summary>
        /// Computes (n·Σx² − (Σx)²) / (n(n−1)). For the values 2, 4 and 6: n=3, Σx=12 and Σx²=56,
        /// so (168−144)/6 = 4. Both n=0 and n=1 give Null because the n−1 divisor would be zero.
        /// </summary>
        internal static Variant CalcVariance(Variant sum, Variant sumOfSquares, int count)
        {
            if (count == 0)
                return Variant.Null;

            if (count == 1)
                return Variant.Null;

            // The divisor is computed in long so that n(n−1) cannot overflow int for large counts.
            return (new Variant(count) * sumOfSquares - sum * sum) / new Variant(count * (long)(count - 1));
        }

        /// <summary>
        /// Uses the same numerator as CalcVariance but divides by n². For 2, 4 and 6 that is 24/9 ≈
        /// 2.667. A single value gives 0 and no values gives Null.
        /// </summary>
        internal static Variant CalcPopulationVariance(Variant sum, Variant sumOfSquares, int count)
        {
            if (count == 0)
                return Variant.Null;

            if (count == 1)
                return new Variant(0D);

            return (new Variant(count) * sumOfSquares - sum * sum) / new Variant(count * (long)count);
        }

        /// <summary>
        /// Stores the first value passed in, even a Null one, because only the nullable's HasValue
        /// is checked. A Null first row therefore fixes the result at Null.
        /// </summary>
        private sealed class FirstAggregate : SingleArgumentAggregate
        {
            private Variant? _value;

            public override void Accumulate(Variant value)
            {
                if (_value.HasValue)
                    return;
                _value = value;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as FirstAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // The left operand wins whenever it has a value. The result depends on the order
                // in which partitions are combined, so the caller must pass the earlier partition
                // as this.
                if (!_value.HasValue)
                    return other;

                return this;
            }

            public override Variant GetValue()
            {
                if (_value.HasValue)
                    return _value.Value;

                return Variant.Null;
            }

            public override Variant[] GetState()
            {
                if (_value.HasValue)
                    return new[] { _value.Value };

                return new Variant[0];
            }

            internal override void SetState(Variant[] state)
            {
                _value = state.Length > 0 ? state[0] : (Variant?)null;
            }
        }

        /// <summary>
        /// Overwrites on every call, including with Null, so within one partition the very last row
        /// decides the result.
        /// </summary>
        private sealed class LastAggregate : SingleArgumentAggregate
        {
            private Variant _value = Variant.Null;

            public override void Accumulate(Variant value)
            {
                _value = value;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as LastAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // In Combine the argument is treated as the later partition, so its value wins
                // unless it is Null. A Null there falls back to this side's value, unlike
                // Accumulate, where a Null overwrites.
                if (!other._value.IsNull)
                    return new LastAggregate {_value = other._value};

                if (!_value.IsNull)
                    return new LastAggregate { _value = _value };

                return new LastAggregate { _value = Variant.Null };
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
                // Requires a one-element state.
                _value = state[0];
            }
        }

        /// <summary>
        /// Keeps every value that is neither null nor an empty string. _unsorted defers sorting
        /// until a read, so repeated accumulation does not re-sort.
        /// </summary>
        private sealed class MedianAggregate : SingleArgumentAggregate
        {
            private bool _unsorted = true;
            private List<Variant> _values = new List<Variant>();

            public override void Accumulate(Variant value)
            {
                if (value.IsNullOrEmptyString)
                    return;
                _values.Add(value);
                _unsorted = true;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as MedianAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                var combined = new MedianAggregate();
                combined._values.AddRange(_values);
                combined._values.AddRange(other._values);
                // The new instance starts with _unsorted set to true, so the concatenated list is
                // sorted on its first read.
                return combined;
            }

            public override Variant GetValue()
            {
                if (_unsorted)
                {
                    // Sorting uses Variant's default comparer, so the median follows that
                    // ordering.
                    _values.Sort();
                    _unsorted = false;
                }

                int count = _values.Count;
                if (count == 0)
                    return Variant.Null;

                if ((count & 1) != 0) // odd
                    return _values[(count - 1)/2];

                int index = count/2;
                // With an even count the two middle values are averaged. For the sorted list
                // [1,3,5,7], index=2, so (3+5)/2 = 4.
                return (_values[index - 1] + _values[index])/2d;
            }

            public override Variant[] GetState()
            {
                if (_unsorted)
                {
                    _values.Sort();
                    _unsorted = false;
                }

                // A copy of the sorted list is returned, so changing the state array cannot alter
                // the aggregate.
                var state = _values.ToArray(); // snapshot, to prevent modifications.
                return state;
            }

            internal override void SetState(Variant[] state)
            {
                // The state array is copied into a new list and sorted. GetValue can then skip
                // sorting after a restore.
                _values = new List<Variant>(state);
                _values.Sort();
                _unsorted = false;
            }
        }

        /// <summary>
        /// Counts how often each value occurs and tracks the current leader as values arrive. It
        /// skips only Null, so empty strings are counted as a value.
        /// </summary>
        private sealed class ModeAggregate : SingleArgumentAggregate
        {
            /// <summary>
            /// The leader starts as (Null, 0), so an aggregate that saw no values returns Null from
            /// GetValue.
            /// </summary>
            private KeyValuePair<Variant, int> _mostFrequentItem = new KeyValuePair<Variant, int> (Variant.Null, 0);
            private readonly Dictionary<Variant, int> _values = new Dictionary<Variant, int>();

            /// <summary>
            /// Replaces the leader only on a strictly higher count, so on a tie the value that
            /// reached that count first stays. For a, b, b, a the leader is b: a reaches 2 after b
            /// does.
            /// </summary>
            private void CheckValue(Variant key, int value)
            {
                if (_mostFrequentItem.Value < value)
                    _mostFrequentItem = new KeyValuePair<Variant, int>(key, value);
            }

            public override void Accumulate(Variant value)
            {
                if (value.IsNull)
                    return;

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
                var other = aggregate as ModeAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // Starts from this side's leader and counts, then folds in the other side's
                // counts. Each merged total goes through CheckValue, so a value split across both
                // sides can overtake the leader.
                var combined = new ModeAggregate {_mostFrequentItem = _mostFrequentItem};
                foreach (var v in _values)
                    combined._values.Add(v.Key, v.Value);

                foreach (var v in other._values)
                {
                    if (combined._values.ContainsKey(v.Key))
                    {
                        combined._values[v.Key] += v.Value;
                        combined.CheckValue(v.Key, combined._values[v.Key]);
                    }
                    else
                    {
                        combined._values.Add(v.Key, v.Value);
                        combined.CheckValue(v.Key, v.Value);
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
                // The state is a flat sequence of alternating [value, count] pairs.
                var state = new Variant[_values.Count * 2];
                int i = 0;
                foreach (var v in _values)
                {
                    state[i++] = v.Key;
                    state[i++] = new Variant(v.Value);
                }
                return state;
            }

            internal override void SetState(Variant[] state)
            {
                _mostFrequentItem = new KeyValuePair<Variant, int>(Variant.Null, 0);
                _values.Clear();
                // The leader is rebuilt with the same strict comparison, so on ties it depends on
                // the order of pairs in the state. A trailing unpaired element is ignored.
                for (int i = 0; i + 1 < state.Length;  i += 2)
                {
                    var key = state[i];
                    var value = (int) state[i + 1];
                    _values.Add(key, value);

                    if (value > _mostFrequentItem.Value)
                        _mostFrequentItem = new KeyValuePair<Variant, int>(key, value);
                }
            }
        }

        /// <summary>
        /// Adds data[1] once for each distinct data[0]; data[0] serves only as the dictionary key.
        /// For the rows (A,10), (A,10) and (B,5) the result is 15. Rows need at least two elements.
        /// </summary>
        private sealed class DistinctSumAggregate : Aggregate
        {
            private readonly Dictionary<Variant, Variant> _distinctValues = new Dictionary<Variant, Variant>();
            private Variant _value = Variant.Null;

            public override void Accumulate(Variant[] data)
            {
                var value = data[0];
                var key = data[1];
                // A row is skipped if its key (data[0]) is Null, or if the amount (data[1]) is
                // Null or an empty string.
                if (value.IsNull || key.IsNullOrEmptyString)
                    return;

                // For a repeated key the first amount is kept, and later amounts for that key are
                // ignored.
                if (_distinctValues.ContainsKey(value))
                    return;

                _distinctValues.Add(value, key);
                // Clears the cached sum so that GetValue recomputes it after a new entry.
                _value = Variant.Null;
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as DistinctSumAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                var combined = new DistinctSumAggregate();
                foreach (var v in _distinctValues)
                    combined._distinctValues.Add(v.Key, v.Value);
                // For keys present on both sides, this side's amount wins. The new instance's
                // cached sum starts as Null and is computed on its first read.
                foreach (var v in other._distinctValues.Where(t => !combined._distinctValues.ContainsKey(t.Key)))
                    combined._distinctValues.Add(v.Key, v.Value);
                return combined;
            }

            public override Variant GetValue()
            {
                // An aggregate with no entries reports Null rather than zero.
                if (_distinctValues.Count == 0)
                    return Variant.Null;

                if (_value.IsNull)
                    _value = _distinctValues.Values.Aggregate(Variant.Zero, (a, b) => a + b);

                return _value;
            }

            public override Variant[] GetState()
            {
                // The state is a flat sequence of alternating [key, amount] pairs. SetState reads
                // them back in pairs and ignores a trailing unpaired element.
                var state = new Variant[_distinctValues.Count*2];
                int i = 0;
                foreach (var v in _distinctValues)
                {
                    state[i++] = v.Key;
                    state[i++] = v.Value;
                }
                return state;
            }

            internal override void SetState(Variant[] state)
            {
                _distinctValues.Clear();
                for (int i = 0; i + 1 < state.Length;  i += 2)
                    _distinctValues.Add(state[i], state[i + 1]);
            }
        }

        /// <summary>
        /// Runs a nested aggregate over only the rows whose condition holds. The row layout is
        /// [condition, function name, arguments for the nested aggregate...].
        /// </summary>
        private sealed class AggregateIfAggregate : Aggregate
        {
            private Aggregate _aggregate;

            public override void Accumulate(Variant[] data)
            {
                // The first element must convert to bool. Rows where it is false are dropped
                // before anything else is read.
                bool allow = (bool) data[0];

                if (!allow)
                    return;

                // The nested aggregate is built from the function name in the first allowed row,
                // and names in later rows are ignored. An unknown name parses to Empty, and Create
                // then throws ArgumentOutOfRangeException.
                if (_aggregate == null)
                {
                    var name = (string)data[1];
                    var function = AggregateFunctions.Parse(name);
                    _aggregate = Create(function);
                }
                // Strips the condition and the name, so the nested aggregate sees its own column
                // at position 0.
                _aggregate.Accumulate(data.Skip(2).ToArray());
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as AggregateIfAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // A side that never accepted a row adds nothing, so the other side is returned as
                // is. When both have nested aggregates, these must be of the same kind, or the
                // nested Combine throws.
                if (_aggregate == null)
                    return other;

                if (other._aggregate == null)
                    return this;

                return new AggregateIfAggregate { _aggregate = _aggregate.Combine(other._aggregate) };
            }

            public override Variant GetValue()
            {
                if (_aggregate != null)
                    return _aggregate.GetValue();

                return Variant.Null;
            }

            public override Variant[] GetState()
            {
                if (_aggregate == null)
                    return new Variant[0];

                // The state is the nested kind's enum name followed by the nested aggregate's own
                // state. The enum's ToString gives the member name, which matches what Name
                // returns for these kinds, so Parse can read it back.
                return new Variant[] { new Variant(FuncOf(_aggregate).ToString()) }.Concat(_aggregate.GetState()).ToArray();
            }

            internal override void SetState(Variant[] state)
            {
                if (state == null || state.Length == 0)
                {
                    _aggregate = null;
                    return;
                }

                // Restores the nested aggregate from the name and the remaining elements. Null or
                // empty state means no row was accepted.
                var func = AggregateFunctions.Parse(state[0].ToString());
                _aggregate = Create(func, state.Skip(1).ToArray());
            }
        }

        /// <summary>
        /// Collects every non-null value in arrival order, keeping empty strings and duplicates.
        /// </summary>
        private sealed class ToArrayAggregate : Aggregate
        {
            private List<Variant> _values = new List<Variant>();

            public override void Accumulate(Variant[] data)
            {
                if (!data[0].IsNull)
                    _values.Add(data[0]);
            }

            public override Aggregate Combine(Aggregate aggregate)
            {
                var other = aggregate as ToArrayAggregate;
                if (other == null)
                    throw new ArgumentNullException("aggregate");

                // This side's values come first, so element order depends on the order in which
                // partitions are combined.
                var combined = new ToArrayAggregate();
                combined._values.AddRange(_values);
                combined._values.AddRange(other._values);
                return combined;
            }

            public override Variant GetValue()
            {
                // Each value is converted with ToObject, and the list is wrapped as an ArrayList
                // inside a single Variant.
                return Variant.FromObject(new ArrayList(_values.Select(t => t.ToObject()).ToArray()));
            }

            public override Variant[] GetState()
            {
                return _values.ToArray();
            }

            internal override void SetState(Variant[] state)
            {
                _values = new List<Variant>(state);
            }
        }
    }
}
