/*
 * Holds one map rule entry: the condition that matches data and the value it maps to. The
 * condition is either an exact match on a single object or a numeric interval whose ends are each
 * inclusive or exclusive. Callers build entries through the Create overloads, test data with
 * IsInRange and read Value. Start, Middle and End expose the bounds, and all three are the same
 * object for an exact match.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class ValueRange<T0>
	{
		/// <summary>Discrete value to be replaced</summary>
		public abstract T0 Value { get; }
		/// <summary>Continual or discrete rule</summary>
		public abstract bool IsScalar { get; }
		public abstract object Start { get; }
		public abstract object Middle { get; }
		public abstract object End { get; }

		public abstract bool IsInRange(object value);

		public static ValueRange<T0> Create(object boundary, T0 value) => new ObjectRange(boundary, value);

		public static ValueRange<T0> Create(double start, double end, bool startIncluded, bool endIncluded, T0 value)
			=> new NumericRange(start, end, startIncluded, endIncluded, value);

		private class ObjectRange : ValueRange<T0>
		{
			private readonly object _start;
			private readonly T0 _value;

			public ObjectRange(object boundary, T0 value)
			{
				_start = boundary;
				_value = value;
			}

			public override bool IsScalar => false;

			public override object Start => _start;

			public override object Middle => _start;

			public override object End => _start;

			public override T0 Value => _value;

			/// <summary>
			/// Matches by Equals on the stored boundary, so a null boundary matches nothing, not
			/// even null.
			/// </summary>
			public override bool IsInRange(object value) => _start?.Equals(value) == true;
		}

		private class NumericRange : ValueRange<T0>
		{
			private readonly double _start;
			private readonly double _end;
			private readonly bool _startIncluded;
			private readonly bool _endIncluded;
			private readonly T0 _value;

			public NumericRange(double start, double end, bool startIncluded, bool endIncluded, T0 value)
			{
				_start = start;
				_end = end;
				_startIncluded = startIncluded;
				_endIncluded = endIncluded;
				_value = value;
			}

			public override bool IsScalar => true;

			public override object Start => _start;

			/// <summary>
			/// Midpoint of the interval, boxed as a double; start 10 and end 20 give 15.
			/// </summary>
			public override object Middle => (_start + _end) / 2;

			public override object End => _end;

			public override T0 Value => _value;

			public override bool IsInRange(object value)
			{
				// Null and other non-convertible values fall outside every numeric range. Strings
				// that fail to parse are rejected by the catch below.
				if (!(value is IConvertible))
				{
					return false;
				}

				double convertible;
				try
				{
					convertible = Convert.ToDouble(value);
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException)
				{
					return false;
				}
				// Each end compares with <= when included and < when excluded. For example, 0 to
				// 10 with only the start included contains 0 but not 10.
				if ((_startIncluded ? _start.CompareTo(convertible) <= 0 : _start.CompareTo(convertible) < 0)
				    && (_endIncluded ? convertible.CompareTo(_end) <= 0 : convertible.CompareTo(_end) < 0))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
}
