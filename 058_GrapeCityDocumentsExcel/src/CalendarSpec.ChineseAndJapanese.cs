/*
 * Turns single date fields into text for the Chinese Simplified and Japanese cultures, and adds
 * one culture-invariant literal part. Each class derives from DateFormatPart and carries a
 * CalendarFormat attribute that pairs a culture flag with one DateTimeFormatToken, with
 * EnglishUnitedStates as the alternate. Each constructor takes an IFormatTokenBuilder. On every
 * call, Write reads one field of the DateTimeValue passed by reference and pushes it to
 * DigitWriter2. No part keeps state between calls beyond what it captured at construction. The
 * weekday parts index their tables with dt.DayOfWeek cast to int, so each table must hold exactly
 * seven entries, and any other index throws IndexOutOfRangeException.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
    [CalendarFormat(CultureFlags.ChineseSimplified, DateTimeFormatToken.MonthWordShort, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class ChineseShortMonthFormat : DateFormatPart
    {
        #region Constructor

        /// <summary>
        /// The builder argument is ignored, so the output depends only on dt.Month.
        /// </summary>
        public ChineseShortMonthFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // '月' is passed to writer.h first and the numeric month to writer.w second, so
            // swapping these calls changes the order in which the writer receives them.
            writer.h('月');
            writer.w(dt.Month);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified, DateTimeFormatToken.MonthWordLong, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class ChineseLongMonthFormat : DateFormatPart
    {
        private readonly ChineseDateFormat spec;

        #region Constructor

        public ChineseLongMonthFormat(IFormatTokenBuilder spec)
        {
            // The cast throws InvalidCastException when the builder is not a ChineseDateFormat, so
            // this part can only be built from a Chinese builder; the field is then read on every
            // Write.
            this.spec = (ChineseDateFormat)spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            writer.h('月');
            // The name comes from the builder's MonthNames, indexed directly by dt.Month rather
            // than by Month - 1.
            writer.t(spec.MonthNames[dt.Month]);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified, DateTimeFormatToken.MonthChar, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class ChineseMonthInitialFormat : DateFormatPart
    {
        private readonly ChineseDateFormat spec;

        #region Constructor

        public ChineseMonthInitialFormat(IFormatTokenBuilder spec)
        {
            // Same cast as the long month part: any builder that is not a ChineseDateFormat throws
            // InvalidCastException here.
            this.spec = (ChineseDateFormat)spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Unlike the long form, only the entry from MonthNames is written, and nothing is
            // passed to writer.h first.
            writer.t(spec.MonthNames[dt.Month]);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified, DateTimeFormatToken.DayOfWeekShort, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class ChineseShortDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public ChineseShortDayOfWeekFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // dt.DayOfWeek cast to int selects one of the seven strings, so a value outside 0 to 6
            // throws IndexOutOfRangeException.
            writer.t(dayNames[(int)dt.DayOfWeek]);
        }

        #endregion Override
        /// <summary>
        /// Seven two-character strings, one for each weekday value 0 to 6.
        /// </summary>
        private static readonly string[] dayNames =
            new string[] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
    }

    [CalendarFormat(CultureFlags.ChineseSimplified, DateTimeFormatToken.DayOfWeekLong, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class ChineseLongDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public ChineseLongDayOfWeekFormat(IFormatTokenBuilder spec)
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
        /// Seven three-character strings, one for each weekday value 0 to 6, used by the long
        /// Chinese form.
        /// </summary>
        private static readonly string[] dayNames =
            new string[] { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
    }

    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.MonthWordShort, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class JapaneseShortMonthFormat : DateFormatPart
    {
        #region Constructor

        public JapaneseShortMonthFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Only the numeric month reaches writer.w; the short Japanese month passes nothing to
            // writer.h.
            writer.w(dt.Month);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.MonthWordLong, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class JapaneseLongMonthFormat : DateFormatPart
    {
        #region Constructor

        public JapaneseLongMonthFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // '月' goes to writer.h before the month number goes to writer.w, in the same order as
            // the short Chinese month.
            writer.h('月');
            writer.w(dt.Month);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.MonthChar, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class JapaneseMonthInitialFormat : DateFormatPart
    {
        #region Constructor

        public JapaneseMonthInitialFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Sends the same numeric month to writer.w as the short Japanese month part.
            writer.w(dt.Month);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.DayOfWeekShort, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class JapaneseShortDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public JapaneseShortDayOfWeekFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // This table stores one char per weekday, so the value goes to writer.h rather than to
            // writer.t as in the other weekday parts.
            writer.h(dayNames[(int)dt.DayOfWeek]);
        }

        #endregion Override
        /// <summary>
        /// One char for each weekday value 0 to 6.
        /// </summary>
        private static readonly char[] dayNames =
            new char[] { '日', '月', '火', '水', '木', '金', '土' };
    }

    [CalendarFormat(CultureFlags.Japanese, DateTimeFormatToken.DayOfWeekLong, AlternateCalendar = CultureFlags.EnglishUnitedStates)]
    internal sealed class JapaneseLongDayOfWeekFormat : DateFormatPart
    {
        #region Constructor

        public JapaneseLongDayOfWeekFormat(IFormatTokenBuilder spec)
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
        /// Seven strings, one for each weekday value 0 to 6, in the same order as the short
        /// Japanese table.
        /// </summary>
        private static readonly string[] dayNames =
            new string[] { "日曜日", "月曜日", "火曜日", "水曜日", "木曜日", "金曜日", "土曜日" };
    }

    /// <summary>
    /// Registered for the invariant culture and the TransparentConstant token; the text it writes
    /// never depends on the date.
    /// </summary>
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TransparentConstant)]
    internal sealed class LiteralFormat : DateFormatPart
    {
        private string constant;

        #region Constructor

        /// <summary>
        /// Only the constant is stored; the builder is ignored, and Write never reads dt.
        /// </summary>
        public LiteralFormat(string constant, IFormatTokenBuilder spec)
        {
            this.Text = constant;
        }

        #endregion Constructor

        #region Property

        public string Text
        {
            get { return constant; }
            private set { constant = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // The stored text goes to writer.t unchanged on every call.
            writer.t(Text);
        }

        #endregion Override
    }
}
