using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a date grouping item in a DateFilter.
    /// </summary>
    /// <example>
    /// <para>The following example shows using Month grouping on a DateFilter.</para>
    /// <code>
    /// var list = new List&lt;DateGroupItem&gt;();
    /// list.Add(new DateGroupItem(DateTimeGrouping.Month, 2016, 10));
    /// list.Add(new DateGroupItem(DateTimeGrouping.Month, 2016, 11));
    /// workbook.ActiveSheet.AutoFilter2(1, new DateGroupItemFilter(list, null));
    /// </code>
    /// </example>
    public struct DateGroupItem : IComparable<DateGroupItem>
    {
        internal DateTime _dateValue;
        internal DateTimeGroupingInternal _dateTimeGrouping;

        /// <summary>
        /// Initializes a new instance of the <see cref="DateGroupItem"/> class using a specified value.
        /// </summary>
        /// <param name="groupingBy">A DateTimeGrouping value indicating the group with which the DateGroupItem is associated.</param>
        /// <param name="year">An integer that represents the year value in the DateGroupItem.</param>
        /// <param name="month">An integer that represents the month value in the DateGroupItem.</param>
        /// <param name="day">An integer that represents the day value in the DateGroupItem.</param>
        /// <param name="hour">An integer that represents the hour value in the DateGroupItem.</param>
        /// <param name="minute">An integer that represents the minute value in the DateGroupItem.</param>
        /// <param name="second">An integer that represents the second value in the DateGroupItem.</param>
        public DateGroupItem(DateTimeGrouping groupingBy, int year, int month = 1, int day = 1, int hour = 0, int minute = 0, int second = 0)
        {
            _dateTimeGrouping = (DateTimeGroupingInternal)groupingBy;
            // Parts below the grouping level keep their defaults; they only matter when the
            // grouping compares them.
            _dateValue = new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Takes the internal grouping directly, which allows flag combinations the public enum
        /// does not cover.
        /// </summary>
        internal DateGroupItem(DateTimeGroupingInternal groupingBy, int year, int month = 1, int day = 1, int hour = 0, int minute = 0, int second = 0)
        {
            _dateTimeGrouping = groupingBy;
            _dateValue = new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Checks whether a specified date matches the DateGroupItem.
        /// </summary>
        /// <param name="date">A date to check for a match.</param>
        /// <returns>A value of true if the date matches the DateGroupItem; otherwise false.</returns>
        public bool IsMatched(DateTime date)
        {
            return IsMatched(ref date);
        }

        /// <summary>
        /// Named groupings compare every unit from the year down to that level: Day, Hour, Minute
        /// and Second compare whole tick counts, so 2016-10-05 23:59 and 2016-10-06 00:00 are in
        /// different days. Other values test only the flagged fields, one by one.
        /// </summary>
        internal bool IsMatched(ref DateTime date)
        {
            switch (_dateTimeGrouping)
            {
                case DateTimeGroupingInternal.Year:
                    return _dateValue.Year == date.Year;
                case DateTimeGroupingInternal.Month:
                    return _dateValue.Year == date.Year && _dateValue.Month == date.Month;
                case DateTimeGroupingInternal.Day:
                    return _dateValue.Ticks / TimeSpan.TicksPerDay == date.Ticks / TimeSpan.TicksPerDay;
                case DateTimeGroupingInternal.Hour:
                    return _dateValue.Ticks / TimeSpan.TicksPerHour == date.Ticks / TimeSpan.TicksPerHour;
                case DateTimeGroupingInternal.Minute:
                    return _dateValue.Ticks / TimeSpan.TicksPerMinute == date.Ticks / TimeSpan.TicksPerMinute;
                case DateTimeGroupingInternal.Second:
                    return _dateValue.Ticks / TimeSpan.TicksPerSecond == date.Ticks / TimeSpan.TicksPerSecond;
                default:
                    // With flags only, Month alone matches that month in any year, for example
                    // every October.
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Year) != 0 && _dateValue.Year != date.Year)
                        return false;
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Month) != 0 && _dateValue.Month != date.Month)
                        return false;
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Day) != 0 && _dateValue.Day != date.Day)
                        return false;
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Hour) != 0 && _dateValue.Hour != date.Hour)
                        return false;
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Minute) != 0 && _dateValue.Minute != date.Minute)
                        return false;
                    if ((_dateTimeGrouping & DateTimeGroupingInternal.Second) != 0 && _dateValue.Second != date.Second)
                        return false;
                    return true;
            }
        }

        /// <summary>
        /// Items sort by their date alone; the grouping is ignored, so items with different
        /// groupings but the same date compare equal.
        /// </summary>
        int IComparable<DateGroupItem>.CompareTo(DateGroupItem a)
        {
            return _dateValue.CompareTo(a._dateValue);
        }
    }
}
