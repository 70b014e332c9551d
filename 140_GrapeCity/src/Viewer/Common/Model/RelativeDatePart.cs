using System;

namespace GrapeCity.Viewer.Common.Model {
    /// <summary>
    /// Represents the direction or scope for Relative Date
    /// </summary>
    public sealed class RelativeDatePart {
        /// <summary>
        /// Start of range - beginning of period
        /// </summary>
        public static readonly RelativeDatePart StartBegining = new RelativeDatePart("beginning", "beginning");
        /// <summary>
        /// Start of range - end of period
        /// </summary>
        public static readonly RelativeDatePart StartEnd = new RelativeDatePart("end", "end");
        /// <summary>
        /// Shift of range - Current
        /// </summary>
        public static readonly RelativeDatePart ShiftCurrent = new RelativeDatePart("current", "current");
        /// <summary>
        /// Shift of range - Previous
        /// </summary>
        public static readonly RelativeDatePart ShiftPrevius = new RelativeDatePart("previous", "previous");
        /// <summary>
        /// Shift of range - Next
        /// </summary>
        public static readonly RelativeDatePart ShiftNext = new RelativeDatePart("next", "next");
        /// <summary>
        /// Range of period - Day
        /// </summary>
        public static readonly RelativeDatePart RangeDay = new RelativeDatePart("day", "day");
        /// <summary>
        /// Range of period - Week
        /// </summary>
        public static readonly RelativeDatePart RangeWeek = new RelativeDatePart("week", "week");
        /// <summary>
        /// Range of period - Month
        /// </summary>
        public static readonly RelativeDatePart RangeMonth = new RelativeDatePart("month", "month");
        /// <summary>
        /// Range of period - Quarter
        /// </summary>
        public static readonly RelativeDatePart RangeQuarter = new RelativeDatePart("quarter", "quarter");
        /// <summary>
        /// Range of period - Year
        /// </summary>
        public static readonly RelativeDatePart RangeYear = new RelativeDatePart("year", "year");

        /// <summary>
        /// Values for Date StartPart
        /// </summary>
        public static readonly RelativeDatePart[] DateStartValues = new[] { StartBegining, StartEnd };
        /// <summary>
        /// Values for Date ShiftPart
        /// </summary>
        public static readonly RelativeDatePart[] DateShiftValues = new[] { ShiftCurrent, ShiftPrevius, ShiftNext };
        /// <summary>
        /// Values for Date RangePart
        /// </summary>
        public static readonly RelativeDatePart[] DateRangeValues = new[] { RangeDay, RangeWeek, RangeMonth, RangeQuarter, RangeYear };

        /// <summary>
        /// Text shown to the user; it never takes part in equality, so two parts with the same
        /// Value but different labels compare equal.
        /// </summary>
        public string Label {
            get;
            private set;
        }
        /// <summary>
        /// Identity of the part: Equals and GetHashCode use only this string, compared ordinally
        /// and case-sensitively.
        /// </summary>
        public string Value {
            get;
            private set;
        }
        /// <summary>
        /// Both strings are required because Equals, GetHashCode and ToString dereference them
        /// without null checks.
        /// </summary>
        public RelativeDatePart(string value, string label) {
            if(value == null) {
                throw new ArgumentNullException("value");
            }
            if(label == null) {
                throw new ArgumentNullException("label");
            }
            Label = label;
            Value = value;
        }
        /// <summary>
        /// Value-based equality lets a part built elsewhere with "week" match RangeWeek, e.g. in
        /// Contains or as a dictionary key.
        /// </summary>
        public override bool Equals(object obj) {
            var other = obj as RelativeDatePart;
            if(other != null) {
                return Value.Equals(other.Value);
            }
            return false;
        }
        /// <summary>
        /// Must stay consistent with Equals: hashes Value only, so equal parts land in the same
        /// bucket.
        /// </summary>
        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        public override string ToString() {
            return Label;
        }
    }
}
