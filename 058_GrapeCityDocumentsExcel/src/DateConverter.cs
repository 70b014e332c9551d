/*
 * Turns cell values into DateTime by treating numbers as spreadsheet date serials through
 * DateSerial.SerialToDateTimeRounded. It also checks for weekends, for dates before 30 December
 * 1899, and for leap years in the spreadsheet calendar, where 1900 counts as a leap year.
 * ConvertToDate dispatches on the runtime type of the value and reports every failure as
 * InvalidCastException.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    internal static class DateConverter
    {
        public static DateTime ToDateTime(double d)
        {
            return DateSerial.SerialToDateTimeRounded(d);
        }

        public static bool IsWeekend(DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }

        /// <summary>
        /// A date equal to 30 December 1899 at midnight is not counted as before.
        /// </summary>
        public static bool IsBeforeEpoch(DateTime date)
        {
            return date < new DateTime(1899, 12, 30);
        }

        /// <summary>
        /// Null maps to serial 0. Every numeric type goes through the serial conversion, and bool
        /// does too, with true as 1 and false as 0. A DateTime is returned unchanged, and a
        /// TimeSpan uses its total days, so 36 hours becomes serial 1.5. Any other type falls to
        /// Convert.ToDateTime with the given culture.
        /// </summary>
        public static DateTime ConvertToDate(object o, InvariantFormats culture)
        {
            DateTime result;
            try
            {
                if (o == null)
                {
                    result = DateSerial.SerialToDateTimeRounded(0.0);
                }
                else if (o is double)
                {
                    result = DateSerial.SerialToDateTimeRounded((double) o);
                }
                else if (o is float)
                {
                    result = DateSerial.SerialToDateTimeRounded((float)o);
                }
                else if (o is decimal)
                {
                    result = DateSerial.SerialToDateTimeRounded((double)(decimal)o);
                }
                else if (o is long)
                {
                    result = DateSerial.SerialToDateTimeRounded((long) o);
                }
                else if (o is int)
                {
                    result = DateSerial.SerialToDateTimeRounded((int) o);
                }
                else if (o is short)
                {
                    result = DateSerial.SerialToDateTimeRounded((short) o);
                }
                else if (o is sbyte)
                {
                    result = DateSerial.SerialToDateTimeRounded((sbyte) o);
                }
                else if (o is ulong)
                {
                    result = DateSerial.SerialToDateTimeRounded((ulong) o);
                }
                else if (o is uint)
                {
                    result = DateSerial.SerialToDateTimeRounded((uint) o);
                }
                else if (o is ushort)
                {
                    result = DateSerial.SerialToDateTimeRounded((ushort) o);
                }
                else if (o is byte)
                {
                    result = DateSerial.SerialToDateTimeRounded((byte) o);
                }
                else if (o is bool)
                {
                    result = DateSerial.SerialToDateTimeRounded((bool) o ? 1.0 : 0.0);
                }
                else if (o is DateTime)
                {
                    result = (DateTime) o;
                }
                else if (o is TimeSpan)
                {
                    result = DateSerial.SerialToDateTimeRounded(((TimeSpan) o).TotalDays);
                }
                else if (o is string)
                {
                    DateTime value;
                    // Tries the caller's culture first and then InvariantFormats.b("en"). It
                    // throws only when both parses fail.
                    if (!DateTime.TryParse((string) o, culture, DateTimeStyles.None, out value) &&
                        !DateTime.TryParse((string) o, InvariantFormats.b("en"), DateTimeStyles.None, out value))
                    {
                        throw new InvalidCastException();
                    }
                    result = value;
                }
                else
                {
                    result = Convert.ToDateTime(o, culture);
                }
            }
            catch
            {
                // Every exception, including the one thrown for an unparsable string, is replaced
                // by a bare InvalidCastException. Callers therefore see a single exception type
                // and lose the inner cause.
                throw new InvalidCastException();
            }
            return result;
        }

        /// <summary>
        /// Gregorian rule plus 1900: 2000 gives true, 2100 gives false, and 1900 gives true.
        /// </summary>
        internal static bool IsLeapYearExcel(int year)
        {
            return year%400 == 0 || (year%4 == 0 && year%100 != 0) || year == 1900;
        }

        public const int EpochYear = 1899;

        public const int MaxYear = 9999;

        /// <summary>
        /// The year IsLeapYearExcel treats as leap although the Gregorian rule does not.
        /// </summary>
        public const int LeapBugYear = 1900;
    }
}
