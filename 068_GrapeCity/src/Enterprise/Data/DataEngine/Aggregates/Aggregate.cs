/*
 * Implements the report aggregate functions as accumulators over Variant values that can be
 * merged. The Create factory maps an AggregateFunction to a private subclass. Callers feed rows
 * through Accumulate, merge partial results with Combine and read the result with GetValue.
 * GetState flattens an accumulator into a Variant array, and Create(function, state) rebuilds it
 * through SetState. Combine leaves both operands unchanged, but some subclasses return one of the
 * operands itself rather than a copy, so later Accumulate calls on the result can reach an input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	/// <summary>
	/// Base contract for every accumulator: Accumulate takes one row of argument values, Combine
	/// merges two accumulators of the same concrete kind, and GetState/SetState round-trip the
	/// partial result as a flat Variant array.
	/// </summary>
	public abstract class Aggregate
	{
		public abstract void Accumulate(Variant[] data);
		public abstract Aggregate Combine(Aggregate aggregate);
		public abstract Variant GetValue();
		public abstract Variant[] GetState();
		internal abstract void SetState(Variant[] state);

		/// <summary>
		/// Returns a fresh, empty accumulator for the function and throws
		/// ArgumentOutOfRangeException for any value not listed. AggregateFunction.Aggregate maps
		/// to an accumulator that ignores input and always yields null.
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
					throw new ArgumentOutOfRangeException(nameof(function));
			}
		}

		/// <summary>
		/// Rebuilds an accumulator from an array produced by GetState on the same function. The
		/// layout of state is specific to each subclass, so passing state from a different function
		/// misreads it.
		/// </summary>
		public static Aggregate Create(AggregateFunction function, Variant[] state)
		{
			var aggregate = Create(function);
			aggregate.SetState(state);
			return aggregate;
		}

		/// <summary>
		/// Reverse lookup used by AggregateIfAggregate to record which inner function it wraps. A
		/// NoopAggregate or any unlisted type yields AggregateFunction.Empty, so
		/// FuncOf(Create(AggregateFunction.Aggregate)) does not return Aggregate.
		/// </summary>
		public static AggregateFunction FuncOf(Aggregate a)
		{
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
		/// Placeholder accumulator: it discards all rows, always reports null, and its state is an
		/// empty array.
		/// </summary>
		private sealed class NoopAggregate : Aggregate
		{
			public override void Accumulate(Variant[] data) { }
			public override Aggregate Combine(Aggregate aggregate) => this;
			public override Variant GetValue() => Variant.Null;
			public override Variant[] GetState() => new Variant[0];
			internal override void SetState(Variant[] state) { }
		}

		/// <summary>
		/// Base class for functions that read only the first argument of each row. Any further
		/// elements of the row array are ignored.
		/// </summary>
		private abstract class SingleArgumentAggregate : Aggregate, ISingleArgumentAggregate
		{
			public abstract void Accumulate(Variant value);
			public sealed override void Accumulate(Variant[] data)
			{
				Accumulate(data[0]);
			}
		}

		/// <summary>
		/// Null and empty-string values are skipped, so a sum over only such values stays null
		/// rather than zero.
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
				var a = aggregate as SumAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// Two empty sums produce a new empty sum, so the combined result stays null
				// instead of being computed from two null operands.
				if (_value.IsNull && a._value.IsNull)
					return new SumAggregate();

				return new SumAggregate
				{
					_value = _value + a._value
				};
			}

			public override Variant GetValue() => _value;

			public override Variant[] GetState() => new[] { _value };

			internal override void SetState(Variant[] state)
			{
				// An empty state array leaves the sum null, which matches an accumulator that
				// never saw a value.
				if (state.Length != 0)
					_value = state[0];
			}
		}

		/// <summary>
		/// Keeps a running sum and a count of non-null, non-empty values so the mean can be merged
		/// across partial results. Merging averages directly would weight the parts wrongly.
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
				_count += 1;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				if (!(aggregate is AverageAggregate a))
				{
					throw new ArgumentNullException(nameof(aggregate));
				}

				return new AverageAggregate
				{
					_sum = _sum + a._sum,
					_count = _count + a._count
				};
			}

			/// <summary>
			/// Returns null when no value was counted. Otherwise it divides the sum by the count as
			/// a double, so a sum of 10 over 4 values gives 2.5.
			/// </summary>
			public override Variant GetValue()
			{
				if (_count <= 0)
				{
					return Variant.Null;
				}

				return _sum / (double)_count;
			}

			public override Variant[] GetState()
			{
				return new Variant[] { _sum, new Variant(_count) };
			}

			/// <summary>
			/// Expects the two-element layout written by GetState: the sum first, then the count.
			/// </summary>
			internal override void SetState(Variant[] state)
			{
				_sum = state[0];
				_count = (long)state[1];
			}
		}

		/// <summary>
		/// A nullable field separates "no value seen yet" from a real value, so the first non-empty
		/// value always becomes the maximum regardless of how it compares with null.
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

				if (_value.Value < value)
					_value = value;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as MaxAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// When this side has seen nothing, the other operand itself is returned, not a
				// copy.
				if (!_value.HasValue) return aggregate;

				var result = new MaxAggregate();
				// Ties and an empty right side keep this side's value. The right side wins only
				// when it is strictly greater.
				if (_value.HasValue && a._value.HasValue && _value.Value < a._value.Value)
				{
					result._value = a._value;
				}
				else
				{
					result._value = _value;
				}

				return result;
			}

			public override Variant GetValue() => _value ?? Variant.Null;

			public override Variant[] GetState()
			{
				if (!_value.HasValue)
					return new Variant[0];

				return new Variant[] { _value.Value };
			}

			/// <summary>
			/// An empty array restores the "nothing seen" state, which mirrors GetState writing
			/// nothing when the field has no value.
			/// </summary>
			internal override void SetState(Variant[] state)
			{
				_value = state.Length == 0 ? (Variant?)null : state[0];
			}
		}

		/// <summary>
		/// Mirror of MaxAggregate: it keeps the smallest non-null, non-empty value, and the first
		/// such value seeds the minimum.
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

				if (_value.Value > value)
				{
					_value = value;
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as MinAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// When this side is empty, the other operand is returned as is. Otherwise the
				// right side replaces the value only when it is strictly smaller.
				if (!_value.HasValue) return a;

				var result = new MinAggregate();
				if (_value.HasValue && a._value.HasValue && _value.Value > a._value.Value)
				{
					result._value = a._value;
				}
				else
				{
					result._value = _value;
				}

				return result;
			}

			public override Variant GetValue() => _value ?? Variant.Null;

			public override Variant[] GetState()
			{
				if (!_value.HasValue) return new Variant[0];

				return new Variant[] { _value.Value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state.Length == 0 ? (Variant?)null : state[0];
			}
		}

		/// <summary>
		/// Counts the rows whose argument is neither null nor an empty string. Its value starts at
		/// zero, so an empty group reports 0 rather than null.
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
				var a = aggregate as CountAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				return new CountAggregate
				{
					_value = _value + a._value
				};
			}

			public override Variant GetValue() => _value;

			public override Variant[] GetState() => new[] { _value };

			/// <summary>
			/// Requires at least one element, as GetState always writes exactly one.
			/// </summary>
			internal override void SetState(Variant[] state)
			{
				_value = state[0];
			}
		}

		/// <summary>
		/// Keeps the set of distinct non-null, non-empty values. Equality comes from Variant's own
		/// hashing and equality, and the result is the size of the set.
		/// </summary>
		private sealed class CountDistinctAggregate : SingleArgumentAggregate
		{
			private readonly HashSet<Variant> _distinctValues = new HashSet<Variant>();

			public override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
					return;

				if (_distinctValues.Contains(value))
					return;

				_distinctValues.Add(value);
			}

			/// <summary>
			/// Builds a new set as the union of both sides, so a value present in both partial
			/// results is counted once.
			/// </summary>
			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as CountDistinctAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				var combinedAggregate = new CountDistinctAggregate();

				foreach (var item in _distinctValues)
				{
					combinedAggregate._distinctValues.Add(item);
				}

				foreach (var item in a._distinctValues)
				{
					combinedAggregate._distinctValues.Add(item);
				}

				return combinedAggregate;
			}

			public override Variant GetValue() => new Variant(_distinctValues.Count);

			/// <summary>
			/// The state is the distinct values themselves in set order, so its length equals the
			/// count.
			/// </summary>
			public override Variant[] GetState() => _distinctValues.ToArray();

			internal override void SetState(Variant[] state)
			{
				_distinctValues.Clear();
				foreach (var item in state)
					_distinctValues.Add(item);
			}
		}

		/// <summary>
		/// Counts every row, including rows whose arguments are null, and never looks at the data
		/// array.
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
				var a = aggregate as CountRowsAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				return new CountRowsAggregate
				{
					_value = _value + a._value
				};
			}

			public override Variant GetValue() => _value;

			public override Variant[] GetState() => new[] { _value };

			internal override void SetState(Variant[] state)
			{
				_value = state[0];
			}
		}

		/// <summary>
		/// Sample variance: the shared sums feed CalcVariance, which divides by n(n-1).
		/// </summary>
		private sealed class VarAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
				return CalcVariance(Sum, SumOfSquares, Count);
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as VarAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				return CombineVarianceAggregates(a);
			}
		}

		/// <summary>
		/// Population variance: the shared sums feed CalcPopulationVariance, which divides by n².
		/// </summary>
		private sealed class VarPAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
				return CalcPopulationVariance(Sum, SumOfSquares, Count);
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as VarPAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				return CombineVarianceAggregates(a);
			}
		}

		/// <summary>
		/// Sample standard deviation: the square root of the sample variance. The null result for
		/// fewer than two values passes through unchanged.
		/// </summary>
		private sealed class StDevAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
				var variance = CalcVariance(Sum, SumOfSquares, Count);

				return variance.IsNull ? variance : new Variant(Math.Sqrt((double)variance));
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as StDevAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				return CombineVarianceAggregates(a);
			}
		}

		/// <summary>
		/// Population standard deviation: the square root of the population variance, which is 0
		/// for a single value.
		/// </summary>
		private sealed class StDevPAggregate : VarianceAggregate
		{
			public override Variant GetValue()
			{
				var variance = CalcPopulationVariance(Sum, SumOfSquares, Count);

				return variance.IsNull ? variance : new Variant(Math.Sqrt((double)variance));
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as StDevPAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				return CombineVarianceAggregates(a);
			}
		}

		/// <summary>
		/// Keeps the first value accumulated, including null. Once the field holds anything, later
		/// rows are ignored, so a null in the first row stays the result.
		/// </summary>
		private sealed class FirstAggregate : SingleArgumentAggregate
		{
			private Variant? _value;

			public override void Accumulate(Variant value)
			{
				if (_value.HasValue) return;

				_value = value;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as FirstAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// Prefers this side whenever it has seen a row, and returns that operand itself
				// rather than a copy.
				if (_value.HasValue) return this;
				return a;
			}

			public override Variant GetValue() => _value ?? Variant.Null;

			public override Variant[] GetState()
			{
				if (!_value.HasValue)
					return new Variant[0];

				return new Variant[] { _value.Value };
			}

			internal override void SetState(Variant[] state)
			{
				_value = state.Length == 0 ? (Variant?)null : state[0];
			}
		}

		/// <summary>
		/// Overwrites the value on every row, including null rows, so the result is whatever the
		/// final row held.
		/// </summary>
		private sealed class LastAggregate : SingleArgumentAggregate
		{
			private Variant _value = Variant.Null;

			public override void Accumulate(Variant value) => _value = value;

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as LastAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// Takes the right side's value unless it is null, then falls back to the left.
				// Here a null final value counts as "no value", unlike in Accumulate.
				if (!a._value.IsNull)
				{
					return new LastAggregate() { _value = a._value };
				}
				else if (!_value.IsNull)
				{
					return new LastAggregate() { _value = _value };
				}
				return new LastAggregate() { _value = Variant.Null };
			}

			public override Variant GetValue() => _value;

			public override Variant[] GetState() => new[] { _value };

			internal override void SetState(Variant[] state)
			{
				_value = state[0];
			}
		}

		/// <summary>
		/// Computes the sample variance from running sums as (n·Σx² − (Σx)²) / (n(n−1)). For the
		/// values 1, 2, 3 that is (3·14 − 36) / 6 = 1. It is null for fewer than two values because
		/// the divisor would be zero.
		/// </summary>
		internal static Variant CalcVariance(Variant sum, Variant sumOfSquares, int count)
		{
			if (count == 0)
				return Variant.Null;

			if (count == 1)
				return Variant.Null;

			// The divisor is widened to long before multiplying, so a large count does not
			// overflow int.
			return (new Variant(count) * sumOfSquares - sum * sum) / new Variant((long)count * (count - 1));
		}

		/// <summary>
		/// Population form of the same formula, with n² as the divisor. For 1, 2, 3 it gives 6 / 9
		/// ≈ 0.667. A single value has variance 0, and no values give null.
		/// </summary>
		internal static Variant CalcPopulationVariance(Variant sum, Variant sumOfSquares, int count)
		{
			if (count == 0)
				return Variant.Null;

			if (count == 1)
				return new Variant(0.0);

			return (new Variant(count) * sumOfSquares - sum * sum) / new Variant((long)count * count);
		}

		/// <summary>
		/// Stores every non-null, non-empty value and sorts lazily. The _unsorted flag avoids
		/// sorting again on repeated reads until a new value arrives.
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
				var a = aggregate as MedianAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// The merged list is not kept in order. The new instance starts with its flag set,
				// so the next read sorts it.
				var result = new MedianAggregate();
				result._values.AddRange(_values);
				result._values.AddRange(a._values);

				return result;
			}

			public override Variant GetValue()
			{
				if (_unsorted)
				{
					_values.Sort();
					_unsorted = false;
				}

				int num = _values.Count;
				if (num == 0)
					return Variant.Null;

				// Odd counts return the middle element, so [1, 3, 5] gives 3. Even counts average
				// the two middle elements, so [1, 3, 5, 7] gives (3 + 5) / 2 = 4.
				int oddEvenFlag = num & 1;
				if (oddEvenFlag != 0)
					return _values[(num - 1) / 2];

				int halfOfNum = num / 2;
				return (_values[halfOfNum - 1] + _values[halfOfNum]) / 2.0;
			}

			/// <summary>
			/// Sorts before exporting, which is why SetState can sort an already ordered list
			/// cheaply.
			/// </summary>
			public override Variant[] GetState()
			{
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

		/// <summary>
		/// Counts occurrences per value and tracks the leader as counts change. A count must be
		/// strictly greater to take the lead, so among tied values the one that reached the count
		/// first stays the mode.
		/// </summary>
		private sealed class ModeAggregate : SingleArgumentAggregate
		{
			/// <summary>
			/// With no values the leader is null with a count of 0, so an empty group reports null.
			/// </summary>
			private KeyValuePair<Variant, int> _mostFrequentItem = new KeyValuePair<Variant, int>(Variant.Null, 0);
			private readonly Dictionary<Variant, int> _values = new Dictionary<Variant, int>();

			private void CheckValue(Variant key, int value)
			{
				if (_mostFrequentItem.Value < value)
					_mostFrequentItem = new KeyValuePair<Variant, int>(key, value);
			}

			public override void Accumulate(Variant value)
			{
				// Only null is skipped here. Empty strings are counted as values, unlike in most
				// other accumulators in this class.
				if (value.IsNull)
					return;

				if (_values.ContainsKey(value))
				{
					_values[value] += 1;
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
				var a = aggregate as ModeAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				var combinedAggregate = new ModeAggregate();
				// The leader is seeded from this side only. The right side's keys then update it
				// through CheckValue as their merged counts are added.
				combinedAggregate._mostFrequentItem = _mostFrequentItem;

				foreach (var item in _values)
				{
					combinedAggregate._values.Add(item.Key, item.Value);
				}
				foreach (var item in a._values)
				{
					if (combinedAggregate._values.ContainsKey(item.Key))
					{
						combinedAggregate._values[item.Key] += item.Value;
						combinedAggregate.CheckValue(item.Key, combinedAggregate._values[item.Key]);
					}
					else
					{
						combinedAggregate._values.Add(item.Key, item.Value);
						combinedAggregate.CheckValue(item.Key, item.Value);
					}
				}
				return combinedAggregate;
			}

			public override Variant GetValue() => _mostFrequentItem.Key;

			/// <summary>
			/// Flattens the counts into alternating key and count entries, so a state of [a, 2, b,
			/// 3] means a occurred twice and b three times.
			/// </summary>
			public override Variant[] GetState()
			{
				var result = new Variant[_values.Count * 2];

				int k = 0;
				foreach (var item in _values)
				{
					result[k++] = item.Key;
					result[k++] = new Variant(item.Value);
				}
				return result;
			}

			internal override void SetState(Variant[] state)
			{
				_mostFrequentItem = new KeyValuePair<Variant, int>(Variant.Null, 0);
				_values.Clear();

				// Reads the pairs in order and rebuilds the leader with the same strict
				// comparison. A trailing unpaired element is ignored.
				for (int i = 0; i + 1 < state.Length; i += 2)
				{
					var key = state[i];
					var value = (int)state[i + 1];

					_values.Add(key, value);

					if (value > _mostFrequentItem.Value)
						_mostFrequentItem = new KeyValuePair<Variant, int>(key, value);
				}
			}
		}

		/// <summary>
		/// Sums the second argument once per distinct value of the first argument: the first
		/// argument is the key used to detect duplicates, and the second is the amount summed.
		/// </summary>
		private sealed class DistinctSumAggregate : Aggregate
		{
			private readonly Dictionary<Variant, Variant> _distinctValues = new Dictionary<Variant, Variant>();
			private Variant _value = Variant.Null;

			public override void Accumulate(Variant[] data)
			{
				var value = data[0];
				var distinctValue = data[1];

				if (value.IsNull || distinctValue.IsNullOrEmptyString)
					return;

				// Only the first amount seen for a key is kept, so later rows with the same key do
				// not change the sum even if their amount differs.
				if (_distinctValues.ContainsKey(value))
					return;

				_distinctValues.Add(value, distinctValue);
				// Clears the cached total so the next GetValue recomputes it with the new entry.
				_value = Variant.Null;
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var b = aggregate as DistinctSumAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				var combinedAggregate = new DistinctSumAggregate();

				foreach (var item in _distinctValues)
				{
					combinedAggregate._distinctValues.Add(item.Key, item.Value);
				}

				// Keys already taken from this side are skipped, so for a key present in both
				// parts the left side's amount wins.
				foreach (var item in b._distinctValues.Where(t => !combinedAggregate._distinctValues.ContainsKey(t.Key)))
				{
					combinedAggregate._distinctValues.Add(item.Key, item.Value);
				}

				return combinedAggregate;
			}

			public override Variant GetValue()
			{
				if (_distinctValues.Count == 0)
				{
					return Variant.Null;
				}

				// The total is computed once from zero and cached in _value until the next
				// accumulated key clears it.
				return _value.IsNull
					? _value = _distinctValues.Values.Aggregate(Variant.Zero, (a, b) => a + b)
					: _value;
			}

			/// <summary>
			/// State alternates key and amount, in the same pair layout that SetState reads back.
			/// </summary>
			public override Variant[] GetState()
			{
				var result = new Variant[_distinctValues.Count * 2];

				int k = 0;
				foreach (var item in _distinctValues)
				{
					result[k++] = item.Key;
					result[k++] = item.Value;
				}
				return result;
			}

			internal override void SetState(Variant[] state)
			{
				_distinctValues.Clear();

				for (int i = 0; i + 1 < state.Length; i += 2)
					_distinctValues.Add(state[i], state[i + 1]);
			}
		}

		/// <summary>
		/// Conditional aggregate: each row holds a boolean condition, the name of the inner
		/// function, then that function's arguments. Rows whose condition is false are dropped
		/// before anything else is read.
		/// </summary>
		private sealed class AggregateIfAggregate : Aggregate
		{
			private Aggregate _aggregate;

			public override void Accumulate(Variant[] data)
			{
				if (!(bool)data[0])
					return;

				// The inner function is taken from the first row that passes the condition. The
				// function name in later rows is not read again.
				if (_aggregate == null)
				{
					var function = AggregateFunctions.Parse((string)data[1]);
					_aggregate = Create(function);
				}

				// Strips the condition and the function name, so the inner accumulator sees only
				// its own arguments starting at index 0.
				_aggregate.Accumulate(data.Skip(2).ToArray());
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as AggregateIfAggregate ?? throw new ArgumentNullException(nameof(aggregate));

				// A side that never accepted a row contributes nothing, so the other operand is
				// returned as is.
				if (_aggregate == null)
					return a;

				if (a._aggregate == null)
					return this;

				return new AggregateIfAggregate()
				{
					_aggregate = _aggregate.Combine(a._aggregate)
				};
			}

			public override Variant GetValue()
			{
				if (_aggregate != null)
				{
					return _aggregate.GetValue();
				}

				return Variant.Null;
			}

			/// <summary>
			/// State is the inner function's name followed by its own state, for example a Sum as
			/// ["Sum", total]. An accumulator with no accepted rows exports an empty array.
			/// </summary>
			public override Variant[] GetState()
			{
				if (_aggregate == null)
					return new Variant[0];

				return new[] { new Variant(FuncOf(_aggregate).ToString()) }.Concat(_aggregate.GetState()).ToArray();
			}

			internal override void SetState(Variant[] state)
			{
				if (state == null || state.Length == 0)
				{
					_aggregate = null;
					return;
				}

				// Parses the leading name and hands the remainder to Create, which applies it to a
				// fresh inner accumulator.
				var function = AggregateFunctions.Parse(state[0].ToString());
				_aggregate = Create(function, state.Skip(1).ToArray());
			}
		}

		/// <summary>
		/// Collects every non-null argument in arrival order. Empty strings are kept.
		/// </summary>
		private sealed class ToArrayAggregate : Aggregate
		{
			private List<Variant> _values = new List<Variant>();
			public override void Accumulate(Variant[] data)
			{
				var variant = data[0];
				if (!variant.IsNull)
				{
					_values.Add(variant);
				}
			}

			public override Aggregate Combine(Aggregate aggregate)
			{
				var a = aggregate as ToArrayAggregate ?? throw new ArgumentNullException(nameof(aggregate));
				var result = new ToArrayAggregate();
				result._values.AddRange(_values);
				result._values.AddRange(a._values);

				return result;
			}

			/// <summary>
			/// Converts each value to a plain object and wraps them in an ArrayList, so the result
			/// is a single Variant holding the whole collection.
			/// </summary>
			public override Variant GetValue()
			{
				return Variant.FromObject(new System.Collections.ArrayList(_values.Select(t => t.ToObject()).ToArray()));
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

		/// <summary>
		/// Shared base for the variance and standard deviation functions. It keeps Σx, Σx² and n so
		/// that partial results merge by simple addition and the final value is derived only when
		/// read.
		/// </summary>
		private abstract class VarianceAggregate : SingleArgumentAggregate
		{
			protected Variant Sum = Variant.Zero;
			protected Variant SumOfSquares = Variant.Zero;
			protected int Count;

			/// <summary>
			/// The generic constraint makes the result the same concrete type as the operands, so a
			/// merged StDev stays a StDev.
			/// </summary>
			protected T CombineVarianceAggregates<T>(T aggregate) where T : VarianceAggregate, new()
			{
				var result = new T()
				{
					Sum = this.Sum + aggregate.Sum,
					SumOfSquares = this.SumOfSquares + aggregate.SumOfSquares,
					Count = this.Count + aggregate.Count
				};

				return result;
			}

			/// <summary>
			/// Sealed so every derived function skips null and empty-string values and updates the
			/// three sums together, keeping them consistent.
			/// </summary>
			public sealed override void Accumulate(Variant value)
			{
				if (value.IsNullOrEmptyString)
					return;

				Sum += value;
				SumOfSquares += value * value;
				Count += 1;
			}

			/// <summary>
			/// An accumulator with no values exports an empty array, and SetState maps that back to
			/// zeroed sums.
			/// </summary>
			public override Variant[] GetState()
			{
				if (Count == 0)
					return new Variant[0];

				return new[] { Sum, SumOfSquares, new Variant(Count) };
			}

			internal override void SetState(Variant[] state)
			{
				if ((state == null) || (state.Length == 0))
				{
					Sum = Variant.Zero;
					SumOfSquares = Variant.Zero;
					Count = 0;
					return;
				}

				// Expects the three-element layout written by GetState: sum, sum of squares, then
				// count.
				Sum = state[0];
				SumOfSquares = state[1];
				Count = (int)state[2];
			}
		}
	}
}
