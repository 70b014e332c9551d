/*
 * Wraps a System.DateTime and converts it to and from milliseconds counted from 1970-01-01 00:00,
 * with no time-zone adjustment, so the double constructor and valueOf undo each other. The
 * arithmetic helpers return new wrappers, while setFullYear and setMonth change the wrapped value
 * in place. The comparison operators compare the wrapped values, and subtraction gives the gap in
 * milliseconds.
 */
using System;

namespace DataVisualization.core
{
    public class DateTime
    {
        /// <summary>
        /// This is the only state. Every getter, helper and operator reads it, and after
        /// construction only the two setters replace it.
        /// </summary>
        private System.DateTime _dt;

        /// <summary>
        /// Treats d as milliseconds after the 1970 epoch, e.g. 86400000 gives 1970-01-02 00:00:00;
        /// negative values land before the epoch.
        /// </summary>
        public DateTime(double d)
        {
            System.DateTime d1 = new System.DateTime(1970, 1, 1, 0, 0, 0);
            _dt = new System.DateTime(d1.AddMilliseconds(d).Ticks);
        }

        public DateTime(System.DateTime dt)
        {
            _dt = dt;
        }

        public DateTime(int year, int month, int day)
        {
            _dt = new System.DateTime(year, month, day);
        }

        public DateTime(int year, int month, int day, int hour, int min, int sec)
        {
            _dt = new System.DateTime(year, month, day, hour, min, sec);
        }

        static DateTime addDays(DateTime value, double days)
        {
            return new DateTime(value._dt.AddDays(days));
        }

        public System.DateTime Original()
        {
            return _dt;
        }

        public double valueOf()
        {
            // The inverse of the millisecond constructor: 1970-01-02 00:00 gives 86400000, and
            // ticks below a millisecond survive as a fraction.
            return (_dt - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds * 1000;
        }

        static DateTime addMonths(DateTime value, double months)
        {
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so both 1.5 and 2.5
            // become 2. AddMonths then clamps the day, so Jan 31 plus one month lands on the last
            // day of February.
            int _months = Convert.ToInt32(months);
            return new DateTime(value._dt.AddMonths(_months));
        }

        static DateTime addYears(DateTime value, double years)
        {
            int _years = Convert.ToInt32(years);
            return new DateTime(value._dt.AddYears(_years));
        }

        static DateTime addHours(DateTime value, double hours)
        {
            return new DateTime(value._dt.AddHours(hours));
        }

        static DateTime addMinutes(DateTime value, double minutes)
        {
            return new DateTime(value._dt.AddMinutes(minutes));
        }

        static DateTime addSeconds(DateTime value, double seconds)
        {
            return new DateTime(value._dt.AddSeconds(seconds));
        }

        internal int getFullYear()
        {
            return _dt.Year;
        }

        internal int getMonth()
        {
            return _dt.Month;
        }

        internal int getDate()
        {
            return _dt.Day;
        }

        internal int getHours()
        {
            return _dt.Hour;
        }

        internal int getMinutes()
        {
            return _dt.Minute;
        }

        internal int getSeconds()
        {
            return _dt.Second;
        }

        internal double getTime()
        {
            return this.valueOf();
        }

        internal void setFullYear(int value)
        {
            // Moves by the difference in years, so Feb 29 2020 set to 2021 becomes Feb 28 2021
            // because AddYears clamps the day.
            _dt = _dt.AddYears(value - _dt.Year);
        }

        internal void setMonth(int value)
        {
            // Works from the difference in months, so values past 12 roll into later years: in
            // March, setMonth(14) adds 11 months and lands in February of the next year.
            _dt = _dt.AddMonths(value - _dt.Month);
        }

        static bool sameDate(DateTime d1, DateTime d2)
        {
            return d1._dt.Date == d2._dt.Date;
        }

        static bool sameTime(DateTime d1, DateTime d2)
        {
            // Compares to the second only; the date and milliseconds are ignored, unlike equals,
            // which compares whole ticks.
            return d1._dt.Hour == d2._dt.Hour && d1._dt.Minute == d2._dt.Minute && d1._dt.Second == d2._dt.Second;
        }

        static bool equals(DateTime d1, DateTime d2)
        {
            return d1._dt == d2._dt;
        }

        /// <summary>
        /// Builds the result from date's year through second, dropping milliseconds and the
        /// DateTime Kind; clone below inherits this.
        /// </summary>
        static DateTime fromDateTime(DateTime date, DateTime time)
        {
            return new DateTime(date._dt.Year, date._dt.Month, date._dt.Day, date._dt.Hour, date._dt.Minute, date._dt.Second);
        }

        static DateTime newDate()
        {
            return new DateTime(System.DateTime.Now.Date);
        }

        static DateTime clone(DateTime date)
        {
            return DateTime.fromDateTime(date, date);
        }

        /// <summary>
        /// A null provider makes ParseExact use the current culture. Any failure, including a null
        /// value or format, yields null instead of an exception, so callers must check the result.
        /// </summary>
        internal static DateTime parseDate(string value, string format)
        {
            try
            {
                return new DateTime(System.DateTime.ParseExact(value, format, null));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// These four operators dereference both operands, so a null side throws
        /// NullReferenceException, unlike == and != below.
        /// </summary>
        public static bool operator >(DateTime a, DateTime b)
        {
            return a._dt > b._dt;
        }

        public static bool operator <(DateTime a, DateTime b)
        {
            return a._dt < b._dt;
        }

        public static bool operator >=(DateTime a, DateTime b)
        {
            return a._dt >= b._dt;
        }

        public static bool operator <=(DateTime a, DateTime b)
        {
            return a._dt <= b._dt;
        }

        public static bool operator ==(DateTime a, DateTime b)
        {
            // Null-conditional access lifts both sides to nullable, so two nulls compare equal and
            // null never equals an instance.
            return a?._dt == b?._dt;
        }

        public static bool operator !=(DateTime a, DateTime b)
        {
            return a?._dt != b?._dt;
        }

        /// <summary>
        /// Returns milliseconds, e.g. two values one day apart give 86400000.
        /// </summary>
        public static double operator -(DateTime a, DateTime b)
        {
            return a.valueOf() - b.valueOf();
        }

        public string ToString(string format)
        {
            return _dt.ToString(format);
        }

        public override string ToString()
        {
            return _dt.ToString();
        }
    }
}
