/*
 * Writes month and day fields. The English United States parts write month names, month initials
 * and weekday names; the culture-invariant parts write day numbers. The name parts look up their
 * text in static tables indexed by dt.Month or by dt.DayOfWeek cast to int, and ignore the
 * builder. The day-number parts keep a precision and a builder, and choose between a plain writer
 * call and the builder's FormatInteger. On the fractional path, the long form adds one padding
 * character after a single-digit day.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
    [CalendarFormat(CultureFlags.EnglishUnitedStates, DateTimeFormatToken.MonthWordShort)]
    internal sealed class ShortMonthNameFormat : DateFormatPart
    {
        #region Constructor

        public ShortMonthNameFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // dt.Month indexes the table directly, so January is index 1. A month of 0 passes the
            // null entry to writer.t, and 13 or more throws IndexOutOfRangeException.
            writer.t(abbreviatedMonthNames[dt.Month]);
        }

        #endregion Override
        /// <summary>
        /// Slot 0 is null so that months 1 to 12 need no offset.
        /// </summary>
        private static readonly string[] abbreviatedMonthNames = new string[]
{
            null,
            "Jan", "Feb", "Mar", "Apr", "May", "Jun",
            "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
};
    }

    [CalendarFormat(CultureFlags.EnglishUnitedStates, DateTimeFormatToken.MonthWordLong)]
    internal sealed class LongMonthNameFormat : DateFormatPart
    {
        #region Constructor

        public LongMonthNameFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            writer.t(monthNames[dt.Month]);
        }

        #endregion Override
        /// <summary>
        /// Slot 0 is null for the same direct indexing by dt.Month.
        /// </summary>
        private static readonly string[] monthNames = new string[]
{
            null,
            "January", "February", "March", "April", "May", "June",
            "July", "August", "September", "October", "November", "December"
};
    }

    [CalendarFormat(CultureFlags.EnglishUnitedStates, DateTimeFormatToken.MonthChar)]
    internal sealed class MonthInitialFormat : DateFormatPart
    {
        #region Constructor

        public MonthInitialFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            writer.h(monthNames[dt.Month]);
        }

        #endregion Override
        /// <summary>
        /// Slot 0 holds the zero char so that months 1 to 12 map directly. Several months share an
        /// initial; for example, indexes 1, 6 and 7 all hold 'J'.
        /// </summary>
        private static readonly char[] monthNames = new char[]
{
            '\x0', 'J', 'F', 'M', 'A', 'M', 'J', 'J', 'A', 'S', 'O', 'N', 'D'
};
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.DayNumberShort)]
    internal sealed class DayNumberShortFormat : DateFormatPart
    {
        private readonly int precision;
        private readonly IFormatTokenBuilder spec;

        #region Constructor

        public DayNumberShortFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // The plain path calls writer.n with no width. With a non-zero precision and a
            // fractional builder, the day goes through spec.FormatInteger with false as the last
            // argument.
            if (precision == 0 || !spec.IsFraction)
                writer.n(dt.Day);
            else
                spec.FormatInteger(dt.Day, precision, writer, false);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.DayNumberLong)]
    internal sealed class DayNumberLongFormat : DateFormatPart
    {
        private readonly int precision;
        private readonly IFormatTokenBuilder spec;

        #region Constructor

        public DayNumberLongFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // The plain path passes width 2 to writer.l.
            if (precision == 0 || !spec.IsFraction)
                writer.l(dt.Day, 2);
            else
            {
                int v = dt.Day;
                spec.FormatInteger(v, precision, writer, false);
                // FormatInteger gets no width here, so a single-digit day is followed by one extra
                // char: the first char of spec.DateTokens[precision], passed to writer.h. Day 7
                // yields the digits for 7 and then that char; day 17 yields only its digits.
                if (v < 10)
                    writer.h(spec.DateTokens[precision][0]);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.EnglishUnitedStates, DateTimeFormatToken.DayOfWeekShort)]
    internal sealed class ShortDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public ShortDayOfWeekFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            writer.t(abbreviatedDayNames[(int)dt.DayOfWeek]);
        }

        #endregion Override

        /// <summary>
        /// Indexed by dt.DayOfWeek cast to int, with Sunday at 0.
        /// </summary>
        private static readonly string[] abbreviatedDayNames = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
    }

    [CalendarFormat(CultureFlags.EnglishUnitedStates, DateTimeFormatToken.DayOfWeekLong)]
    internal sealed class LongDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public LongDayOfWeekFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            writer.t(dayNames[(int)dt.DayOfWeek]);
        }

        #endregion Override
        /// <summary>
        /// Full weekday names in the same Sunday-first order as the short table.
        /// </summary>
        private static readonly string[] dayNames = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
    }
}
