/*
 * Pairs a chart data number with its number format and point index; NaN with an empty format and
 * index -1 acts as the shared Null value. Not-available values are stored as negative infinity,
 * but any infinity counts as not available. Comparing with an int compares indexes, while
 * comparing two NumberValues compares the numbers.
 */
using System;
using System.Diagnostics;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Charts
{
	[DebuggerDisplay("number {_value} {_numFmt}")]
	internal struct NumberValue : IComparable<int>, IComparable<NumberValue>
	{
		static NumberValue()
		{
			GrapeCity.Spreadsheet.Charts.NumberValue.Null = new GrapeCity.Spreadsheet.Charts.NumberValue(double.NaN, NumberFormat.Empty, -1);
		}

		public NumberValue(double value, NumberFormat numFmt, int index = -1)
		{
			this._value = value;
			this._numFmt = numFmt;
			this._idx = index;
		}

		public NumberValue(double value, int index)
		{
			this._value = value;
			this._idx = index;
			this._numFmt = NumberFormat.Empty;
		}

		internal bool IsEmptyValue()
		{
			// A value is empty when its number format id equals the EMPTY_VALUE marker.
			return this._numFmt._id == EMPTY_VALUE;
		}

		public static GrapeCity.Spreadsheet.Charts.NumberValue GetNotAvailable(int index)
		{
			return new GrapeCity.Spreadsheet.Charts.NumberValue(double.NegativeInfinity, index);
		}

		internal bool IsNotAvailable()
		{
			return double.IsInfinity(this._value);
		}

		int IComparable<int>.CompareTo(int other)
		{
			// Subtracting gives a negative, zero or positive result ordered by point index.
			return this._idx - other;
		}

		public int CompareTo(GrapeCity.Spreadsheet.Charts.NumberValue other)
		{
			return IndirectDoubleComparer.Compare(this._value, other._value, true, true);
		}

		private const int EMPTY_VALUE = -2147483647;

		internal static readonly GrapeCity.Spreadsheet.Charts.NumberValue Null;

		internal NumberFormat _numFmt;

		internal int _idx;

		internal double _value;
	}
}
