using System;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// A fixed set of words describing a relative date. Start anchors, shifts and range units are
	/// each grouped into a public array of the shared instances. Each part carries a Value that
	/// defines its identity and a Label for display. Equality and hashing use Value only, and
	/// ToString returns Label. The constructor rejects a null value or label.
	/// </summary>
	public sealed class RelativeDatePart
	{
		/// <summary>
		/// In the built-in parts the value and label are the same text, but only Value takes part
		/// in comparisons.
		/// </summary>
		public static readonly RelativeDatePart StartBegining = new RelativeDatePart("beginning", "beginning");
		public static readonly RelativeDatePart StartEnd = new RelativeDatePart("end", "end");

		public static readonly RelativeDatePart ShiftCurrent = new RelativeDatePart("current", "current");
		public static readonly RelativeDatePart ShiftPrevius = new RelativeDatePart("previous", "previous");
		public static readonly RelativeDatePart ShiftNext = new RelativeDatePart("next", "next");

		public static readonly RelativeDatePart RangeDay = new RelativeDatePart("day", "day");
		public static readonly RelativeDatePart RangeWeek = new RelativeDatePart("week", "week");
		public static readonly RelativeDatePart RangeMonth = new RelativeDatePart("month", "month");
		public static readonly RelativeDatePart RangeQuarter = new RelativeDatePart("quarter", "quarter");
		public static readonly RelativeDatePart RangeYear = new RelativeDatePart("year", "year");

		/// <summary>
		/// The arrays hold the same instances as the fields above, so items match those fields both
		/// by reference and by Equals.
		/// </summary>
		public static readonly RelativeDatePart[] DateStartValues = { StartBegining, StartEnd };
		public static readonly RelativeDatePart[] DateShiftValues = { ShiftCurrent, ShiftPrevius, ShiftNext };
		public static readonly RelativeDatePart[] DateRangeValues = { RangeDay, RangeWeek, RangeMonth, RangeQuarter, RangeYear };

		public string Label { get; private set; }
		public string Value { get; private set; }

		/// <summary>
		/// Indicates the relativity type.
		/// </summary>
		/// <param name="value">The type of relativity.</param>
		/// <param name="label">Label of the supplied type of relativity.</param>
		public RelativeDatePart(string value, string label)
		{
			if (value == null)
			{
				throw new ArgumentNullException(@"value");
			}
			if (label == null)
			{
				throw new ArgumentNullException("label");
			}
			Label = label;
			Value = value;
		}

		public override bool Equals(object obj)
		{
			// Labels are ignored, so a part created with value "day" and label "Day" equals
			// RangeDay. Null or another type returns false.
			var fir = obj as RelativeDatePart;
			return fir != null && Value.Equals(fir.Value);
		}

		public override int GetHashCode()
		{
			// Hashes only Value, matching Equals, so parts with equal values land in the same
			// dictionary slot.
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
