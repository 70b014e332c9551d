/*
 * Holds one option of a relative date expression: a stored Value and a display Label. Equality and
 * hash code use only Value, so two parts with the same Value but different Labels are equal, while
 * ToString shows the Label. Static instances cover the start (beginning or end), the shift
 * (current, previous or next) and the range (day through year), and three arrays group them for
 * choosing.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class RelativeDatePart
    {
        public string Label { get; private set; }
        public string Value { get; private set; }

        public RelativeDatePart(string value, string label)
        {
            // Both strings must be non-null, because Equals, GetHashCode and ToString read them
            // without checks.
            if (value == null)
                throw new ArgumentNullException("value");
            if (label == null)
                throw new ArgumentNullException("label");

            Label = label;
            Value = value;
        }

        #region Equality

        public override bool Equals(object obj)
        {
            var otherData = obj as RelativeDatePart;
            // string.Equals compares ordinally and is case-sensitive, so "Day" and "day" differ.
            return otherData != null && Value.Equals(otherData.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        #endregion

        public override string ToString()
        {
            return Label;
        }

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
        /// Each array lists its options in the order they are declared above: 2 start values, 3
        /// shift values and 5 range values.
        /// </summary>
        public static readonly RelativeDatePart[] DateStartValues = new[]
            {
                StartBegining,
                StartEnd
            };

        public static readonly RelativeDatePart[] DateShiftValues = new[]
            {
                ShiftCurrent,
                ShiftPrevius,
                ShiftNext
            };

        public static readonly RelativeDatePart[] DateRangeValues = new[]
            {
                RangeDay,
                RangeWeek,
                RangeMonth,
                RangeQuarter,
                RangeYear
            };
    }
}
