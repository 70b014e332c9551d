/*
 * Writes the time parts of a date format. These are clock hours, minutes and seconds, plus the
 * total-hours, total-minutes and total-seconds parts that can show a duration longer than one day.
 * Every part stores a precision and an IFormatTokenBuilder. On each Write it makes a plain
 * DigitWriter2 call when precision is 0 or spec.IsFraction is false, and otherwise hands the
 * number to spec.FormatInteger. Long forms pad: the plain path passes a width to the writer, while
 * the fractional path appends the first char of spec.DateTokens[precision] after the digits, once
 * or as many times as a stored digit count requires. The total parts switch on a flag, which
 * public properties can change after construction, between a value built from dt.Hours, dt.Minutes
 * and dt.Seconds and a truncated dt.TotalHours, dt.TotalMinutes or dt.TotalSeconds.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.HourShort)]
    internal sealed class ShortHourFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;
        /// <summary>
        /// Not readonly: IsTwelveHour can change it after construction, and Write reads it on every
        /// call.
        /// </summary>
        private bool twelveHour;

        #region Constructor

        public ShortHourFormat(bool twelveHour, int precision, IFormatTokenBuilder spec)
        {
            this.twelveHour = twelveHour;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool IsTwelveHour
        {
            get { return twelveHour; }
            set { twelveHour = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            int h = dt.Hours;
            // Twelve-hour mapping: hours 13 to 23 drop by 12, 0 becomes 12, and 1 to 12 stay as
            // they are. For example, 0 gives 12, 12 gives 12 and 15 gives 3.
            if (this.twelveHour)
            {
                if (h > 12)
                    h = h - 12;
                else if (h == 0)
                    h = 12;
            }
            // Short form: writer.n with no width, or, when fractional with a non-zero precision,
            // FormatInteger with false as its last argument.
            if (precision == 0 || !spec.IsFraction)
                writer.n(h);
            else
                spec.FormatInteger(h, precision, writer, false);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.HourLong)]
    internal sealed class LongHourFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;
        /// <summary>
        /// Not readonly, for the same reason as in ShortHourFormat: IsTwelveHour may flip it
        /// between calls.
        /// </summary>
        private bool twelveHour;

        #region Constructor

        public LongHourFormat(bool twelveHour, int precision, IFormatTokenBuilder spec)
        {
            this.twelveHour = twelveHour;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool IsTwelveHour
        {
            get { return twelveHour; }
            set { twelveHour = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            int h = dt.Hours;
            // Applies the same twelve-hour mapping as the short hour part before any padding, so
            // the width-2 call receives the mapped value, for example 1 for hour 13.
            if (this.twelveHour)
            {
                if (h > 12)
                    h = h - 12;
                else if (h == 0)
                    h = 12;
            }
            // The plain path passes width 2 to writer.l.
            if (precision == 0 || !spec.IsFraction)
                writer.l(h, 2);
            else
            {
                spec.FormatInteger(h, precision, writer, false);
                // FormatInteger gets no width, so mapped hours below 10 are followed by one char,
                // the first of spec.DateTokens[precision], passed to writer.h. In twelve-hour mode
                // hour 21 maps to 9 and gets that char, while 10 to 12 get none.
                if (h < 10)
                    writer.h(spec.DateTokens[precision][0]);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.MinuteShort)]
    internal sealed class ShortMinuteFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        public ShortMinuteFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Short minutes: writer.n with no width, or FormatInteger with false when fractional
            // with a non-zero precision.
            if (precision == 0 || !spec.IsFraction)
                writer.n(dt.Minutes);
            else
                spec.FormatInteger(dt.Minutes, precision, writer, false);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.MinuteLong)]
    internal sealed class LongMinuteFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        public LongMinuteFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            int v = dt.Minutes;
            // Width 2 on the plain path. On the fractional path a minute below 10, such as 5, is
            // followed by the first char of spec.DateTokens[precision].
            if (precision == 0 || !spec.IsFraction)
                writer.l(v, 2);
            else
            {
                spec.FormatInteger(v, precision, writer, false);
                if (v < 10)
                    writer.h(spec.DateTokens[precision][0]);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.SecondShort)]
    internal sealed class ShortSecondFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        public ShortSecondFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Short seconds follow the same two paths as short minutes, with no padding on either.
            if (precision == 0 || !spec.IsFraction)
                writer.n(dt.Seconds);
            else
                spec.FormatInteger(dt.Seconds, precision, writer, false);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.SecondLong)]
    internal sealed class LongSecondFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        public LongSecondFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            int v = dt.Seconds;
            // Width 2 on the plain path. On the fractional path seconds 0 to 9 get one trailing
            // char from spec.DateTokens[precision].
            if (precision == 0 || !spec.IsFraction)
                writer.l(v, 2);
            else
            {
                spec.FormatInteger(v, precision, writer, false);
                if (v < 10)
                    writer.h(spec.DateTokens[precision][0]);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalHoursShort)]
    internal sealed class ShortTotalHoursFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        /// <summary>
        /// Not readonly: ShowClock reads and writes this field, so it can switch Write between the
        /// hour-of-day branch and the total-hours branch after construction.
        /// </summary>
        private bool twelveHour;
        /// <summary>
        /// Exposed through TwelveHourClock. It only matters in the twelveHour branch of Write,
        /// where it folds hours above 12.
        /// </summary>
        private bool elapsedDate;

        #region Constructor

        public ShortTotalHoursFormat(bool twelveHour, bool elapsedDate, int precision, IFormatTokenBuilder spec)
        {
            this.twelveHour = twelveHour;
            this.elapsedDate = elapsedDate;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// Backed by the twelveHour field, which chooses the branch in Write.
        /// </summary>
        public bool ShowClock
        {
            get { return twelveHour; }
            set { twelveHour = value; }
        }

        /// <summary>
        /// Backed by the elapsedDate field.
        /// </summary>
        public bool TwelveHourClock
        {
            get { return elapsedDate; }
            set { elapsedDate = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (twelveHour)
            {
                // The hour of day, reduced by 12 when elapsedDate is set and the hour exceeds 12.
                // Here 18 becomes 6, but 0 stays 0, unlike in ShortHourFormat.
                int v = dt.Hours;
                if (elapsedDate && v > 12)
                    v = v - 12;
                if (precision == 0 || !spec.IsFraction)
                    writer.n(v);
                else
                    spec.FormatInteger(v, precision, writer, true);
            }
            else
            {
                // The cast keeps only whole hours, so 26.9 hours gives 26. The value is not
                // limited to 24, and FormatInteger gets true as its last argument, unlike the
                // clock hour parts.
                int v = (int)dt.TotalHours;
                if (precision == 0 || !spec.IsFraction)
                    writer.n(v);
                else
                    spec.FormatInteger(v, precision, writer, true);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalHoursLong)]
    internal sealed class LongTotalHoursFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        private bool twelveHour;
        private bool elapsedDate;
        /// <summary>
        /// Target digit count for the total-hours branch; DigitCount can change it later.
        /// </summary>
        private int length;

        #region Constructor

        public LongTotalHoursFormat(bool twelveHour, bool elapsedDate, int length, int precision, IFormatTokenBuilder spec)
        {
            this.twelveHour = twelveHour;
            this.elapsedDate = elapsedDate;
            this.length = length;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        /// <summary>
        /// Backed by twelveHour, as in ShortTotalHoursFormat.
        /// </summary>
        public bool ShowClock
        {
            get { return twelveHour; }
            set { twelveHour = value; }
        }

        /// <summary>
        /// Backed by elapsedDate.
        /// </summary>
        public bool TwelveHourClock
        {
            get { return elapsedDate; }
            set { elapsedDate = value; }
        }

        /// <summary>
        /// Read only in the total-hours branch of Write.
        /// </summary>
        public int DigitCount
        {
            get { return length; }
            set { length = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (twelveHour)
            {
                int v = dt.Hours;
                // Same fold as the short form. Then width 2 on the plain path, or, on the
                // fractional path, one trailing char for values below 10.
                if (elapsedDate && v > 12)
                    v = v - 12;
                if (precision == 0 || !spec.IsFraction)
                    writer.l(v, 2);
                else
                {
                    spec.FormatInteger(v, precision, writer, true);
                    if (v < 10)
                        writer.h(spec.DateTokens[precision][0]);
                }
            }
            else
            {
                // Whole hours from dt.TotalHours, sent on the plain path to writer.q together with
                // length.
                int v = (int)dt.TotalHours;
                if (precision == 0 || !spec.IsFraction)
                    writer.q(v, length);
                else
                {
                    // FormatInteger returns a count c, and length - c fill chars follow. With
                    // length 3 and c 1, the first char of spec.DateTokens[precision] goes to
                    // writer.h twice; when c is at least length, the loop does not run.
                    int c = spec.FormatInteger(v, precision, writer, true);
                    char ch = spec.DateTokens[precision][0];
                    for (int i = 0; i < length - c; ++i)
                        writer.h(ch);
                }
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalMinutesShort)]
    internal sealed class ShortTotalMinutesFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;
        /// <summary>
        /// Not readonly: ShowClock exposes it, and it selects the within-day branch in Write.
        /// </summary>
        private bool elapsedHour;

        #region Constructor

        public ShortTotalMinutesFormat(bool elapsedHour, int precision, IFormatTokenBuilder spec)
        {
            this.elapsedHour = elapsedHour;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool ShowClock
        {
            get { return elapsedHour; }
            set { elapsedHour = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (elapsedHour)
            {
                // Minutes within the day, from the clock fields: 2 hours 5 minutes gives 125.
                int v = dt.Hours * 60 + dt.Minutes;
                if (precision == 0 || !spec.IsFraction)
                    writer.n(v);
                else
                    spec.FormatInteger(v, precision, writer, true);
            }
            else
            {
                // The whole total becomes a long and goes to writer.p on the plain path, so
                // durations beyond the int range stay representable.
                long v = (long)dt.TotalMinutes;
                if (precision == 0 || !spec.IsFraction)
                    writer.p(v);
                else
                    spec.FormatInteger(v, precision, writer, true);
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalMinutesLong)]
    internal sealed class LongTotalMinutesFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        private bool elapsedHour;
        /// <summary>
        /// Width used on the plain path of both branches and as the fill target on the total
        /// branch; DigitCount can change it.
        /// </summary>
        private int length;

        #region Constructor

        public LongTotalMinutesFormat(bool elapsedHour, int length, int precision, IFormatTokenBuilder spec)
        {
            this.elapsedHour = elapsedHour;
            this.length = length;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool ShowClock
        {
            get { return elapsedHour; }
            set { elapsedHour = value; }
        }

        public int DigitCount
        {
            get { return length; }
            set { length = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (elapsedHour)
            {
                // Within-day minutes as in the short form, for example 90 for 1 hour 30 minutes,
                // sent on the plain path to writer.q with length.
                int v = dt.Hours * 60 + dt.Minutes;
                if (precision == 0 || !spec.IsFraction)
                    writer.q(v, length);
                else
                {
                    spec.FormatInteger(v, precision, writer, true);
                    // On the fractional path of this branch only one fill char follows, and only
                    // for values under 10, whatever length is.
                    if (v < 10)
                        writer.h(spec.DateTokens[precision][0]);
                }
            }
            else
            {
                // The total as a long goes to writer.r with length on the plain path.
                long v = (long)dt.TotalMinutes;
                if (precision == 0 || !spec.IsFraction)
                    writer.r(v, length);
                else
                {
                    // The fill count is length minus the c returned by FormatInteger. For example,
                    // length 5 and c 3 give two fill chars, and c at or above length gives none.
                    int c = spec.FormatInteger(v, precision, writer, true);
                    char ch = spec.DateTokens[precision][0];
                    for (int i = 0; i < length - c; ++i)
                        writer.h(ch);
                }
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalSecondsShort)]
    internal sealed class ShortTotalSecondsFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;
        private bool elapsedHour;

        #region Constructor

        public ShortTotalSecondsFormat(bool elapsedHour, int precision, IFormatTokenBuilder spec)
        {
            this.elapsedHour = elapsedHour;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool ShowClock
        {
            get { return elapsedHour; }
            set { elapsedHour = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (elapsedHour)
            {
                // Seconds within the day: 1 hour 2 minutes 3 seconds gives 3600 + 120 + 3 = 3723.
                int v = dt.Hours * 3600 + dt.Minutes * 60 + dt.Seconds;
                if (precision == 0 || !spec.IsFraction)
                    writer.n(v);
                else
                    spec.FormatInteger(v, precision, writer, true);
            }
            else
            {
                // Totals at or above Int32.MaxValue would not fit the int cast, so they go through
                // a long and writer.p; smaller totals take the int path and writer.n.
                if (dt.TotalSeconds >= Int32.MaxValue)
                {
                    long v = (long)dt.TotalSeconds;
                    if (precision == 0 || !spec.IsFraction)
                        writer.p(v);
                    else
                        spec.FormatInteger(v, precision, writer, true);
                }
                else
                {
                    int v = (int)dt.TotalSeconds;
                    if (precision == 0 || !spec.IsFraction)
                        writer.n(v);
                    else
                        spec.FormatInteger(v, precision, writer, true);
                }
            }
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.Invariant, DateTimeFormatToken.TotalSecondsLong)]
    internal sealed class LongTotalSecondsFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        private bool elapsedHour;
        private int length;

        #region Constructor

        public LongTotalSecondsFormat(bool elapsedHour, int length, int precision, IFormatTokenBuilder spec)
        {
            this.elapsedHour = elapsedHour;
            this.length = length;
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Property

        public bool ShowClock
        {
            get { return elapsedHour; }
            set { elapsedHour = value; }
        }

        public int DigitCount
        {
            get { return length; }
            set { length = value; }
        }

        #endregion Property

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            if (elapsedHour)
            {
                // Within-day seconds, computed as in the short form, padded to length by writer.q
                // on the plain path.
                int v = dt.Hours * 3600 + dt.Minutes * 60 + dt.Seconds;
                if (precision == 0 || !spec.IsFraction)
                    writer.q(v, length);
                else
                {
                    spec.FormatInteger(v, precision, writer, true);
                    // Only one trailing fill char, and only when the value is below 10, regardless
                    // of length.
                    if (v < 10)
                        writer.h(spec.DateTokens[precision][0]);
                }
            }
            else
            {
                // There is no int branch here: the total always becomes a long and goes to
                // writer.r with length.
                long v = (long)dt.TotalSeconds;
                if (precision == 0 || !spec.IsFraction)
                    writer.r(v, length);
                else
                {
                    // Same fill rule as the other long totals: length minus c chars, and none when
                    // c is at least length.
                    int c = spec.FormatInteger(v, precision, writer, true);
                    char ch = spec.DateTokens[precision][0];
                    for (int i = 0; i < length - c; ++i)
                        writer.h(ch);
                }
            }
        }

        #endregion Override
    }
}
