using System;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Provides information about relative date part;
    /// </summary>
    public sealed class RelativeDatePart
    {
        /// <summary>
        /// Predefined relative date start point value: Begining;
        /// </summary>
        public static readonly RelativeDatePart StartBegining = new RelativeDatePart("beginning", "beginning");
        /// <summary>
        /// Predefined relative date start point value: End.
        /// </summary>
        public static readonly RelativeDatePart StartEnd = new RelativeDatePart("end", "end");

        /// <summary>
        /// Predefined relative date shift value: Current;
        /// </summary>
        public static readonly RelativeDatePart ShiftCurrent = new RelativeDatePart("current", "current");
        /// <summary>
        /// Predefined relative date shift value: Previus;
        /// </summary>
        public static readonly RelativeDatePart ShiftPrevius = new RelativeDatePart("previous", "previous");
        /// <summary>
        /// Predefined relative date shift value: Next;
        /// </summary>
        public static readonly RelativeDatePart ShiftNext = new RelativeDatePart("next", "next");

        /// <summary>
        /// Predefined relative date range value: Day;
        /// </summary>
        public static readonly RelativeDatePart RangeDay = new RelativeDatePart("day", "day");
        /// <summary>
        /// Predefined relative date range value: Week;
        /// </summary>
        public static readonly RelativeDatePart RangeWeek = new RelativeDatePart("week", "week");
        /// <summary>
        /// Predefined relative date range value: Month;
        /// </summary>
        public static readonly RelativeDatePart RangeMonth = new RelativeDatePart("month", "month");
        /// <summary>
        /// Predefined relative date range value: Quarter;
        /// </summary>
        public static readonly RelativeDatePart RangeQuarter = new RelativeDatePart("quarter", "quarter");
        /// <summary>
        /// Predefined relative date range value: Year;
        /// </summary>
        public static readonly RelativeDatePart RangeYear = new RelativeDatePart("year", "year");

        /// <summary>
        /// Gets start point label.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Gets start point formula value.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Initializes instanc of RelativeDatePart class.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="label"></param>
        /// <exception cref="System.ArgumentNullException"><param name="value"></param> or <param name="label"></param> is null.</exception>
        public RelativeDatePart(string value, string label)
        {
            // Both strings are required, because Equals and GetHashCode use Value without a null
            // check.
            if (value == null)
                throw new ArgumentNullException("value");

            if (label == null)
                throw new ArgumentNullException("label");

            // The predefined parts above use the same string for value and label.
            Label = label;
            Value = value;
        }

        /// <summary>
        /// Static property that returns array of values predefined for date starting point.
        /// </summary>
        public static readonly RelativeDatePart[] DateStartValues = new RelativeDatePart[] { StartBegining, StartEnd };

        /// <summary>
        /// Static property that returns array of values predefined for date shift.
        /// </summary>
        public static readonly RelativeDatePart[] DateShiftValues = new RelativeDatePart[] { ShiftCurrent, ShiftPrevius, ShiftNext };

        /// <summary>
        /// Static property that returns array of values predefined for date range.
        /// </summary>
        public static readonly RelativeDatePart[] DateRangeValues = new RelativeDatePart[] { RangeDay, RangeWeek, RangeMonth, RangeQuarter, RangeYear };

        /// <summary>
        /// Determines whether the specified relative date start point is equal to the current.
        /// </summary>
        /// <param name="obj">The string to compare with the current object.</param>
        /// <returns>True if start point are equal, othervise false.</returns>
        public override bool Equals(object obj)
        {
            // Only Value decides equality; two parts with the same value and different labels are
            // equal.
            RelativeDatePart start = obj as RelativeDatePart;
            if (start != null)
                return Value.Equals(start.Value);
            else
                return false;
        }

        /// <summary>
        /// Serves as the default hash function. 
        /// </summary>
        /// <returns>A hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses Value alone to stay in step with Equals.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Returns label
        /// </summary>
        /// <returns>label.</returns>
        public override string ToString()
        {
            // The label is shown to users, while Value goes into formulas.
            return Label;
        }
    }
}
