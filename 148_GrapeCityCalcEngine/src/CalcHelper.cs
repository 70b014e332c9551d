using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Conversions between sheet values and CLR values: date serials (1900 and 1904 systems), times
    /// as day fractions, numbers as text, numbers in other bases, and reference wrapping.
    /// </summary>
    internal static class CalcHelper
    {
        // Serial of 1904-01-01 in the 1900 system.
        private const double Offset1904 = 1462;
        // Largest serial: 9999-12-31 in the 1900 system.
        private const double MaxSerial = 2958465.99999999;

        /// <summary>
        /// The last true date before the false 1900-02-29 (serial 60) that sheets count.
        /// </summary>
        internal static readonly DateTime LotusErrorDate = new DateTime(1900, 2, 28);

        #region dates

        /// <summary>
        /// A date as its serial: days since 1899-12-31 (serial 1 is 1900-01-01), or since 1904-01-01
        /// in the 1904 system. With excelDateTimeCompatible the serials before 1900-03-01 count the
        /// false 1900-02-29, as sheets do.
        /// </summary>
        internal static double ToNumber(this DateTime date, bool date1904, bool excelDateTimeCompatible)
        {
            double serial = date.ToOADate();
            if (excelDateTimeCompatible && serial < 61)
                serial -= 1;
            return date1904 ? serial - Offset1904 : serial;
        }

        internal static double ToNumber(long ticks, bool excelDateTimeCompatible)
        {
            return ToNumber(new DateTime(ticks), false, excelDateTimeCompatible);
        }

        /// <summary>A date's serial in the 1900 date system (what a value read without a context gives).</summary>
        internal static double ToNumber(this DateTime date) => ToNumber(date, false, false);

        internal static double ToNumber(this TimeSpan time)
        {
            return time.Ticks / (double)TimeSpan.TicksPerDay;
        }

        /// <summary>
        /// The least and greatest of values (NaN entries are passed over); no values give
        /// double.MaxValue and double.MinValue.
        /// </summary>
        internal static void MinMax(double[] values, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] < min) min = values[i];
                if (values[i] > max) max = values[i];
            }
        }

        /// <summary>
        /// The leading digits of a millisecond count (0 to 999), e.g. 987 to 2 digits gives 98.
        /// </summary>
        internal static double TruncateToDigits(this double milliseconds, int digits) => Math.Floor(milliseconds / Math.Pow(10, 3 - digits));

        internal static DateTime ToDate(this double serial, bool date1904, bool excelDateTimeCompatible)
        {
            if (date1904)
                serial += Offset1904;
            else if (excelDateTimeCompatible && serial < 61)
                serial = serial < 60 ? serial + 1 : 60; // the false 1900-02-29 shows as 1900-02-28
            // Rounded to the millisecond, as sheets store times.
            return DateTime.FromOADate(Math.Round(serial * 86400000) / 86400000);
        }

        /// <summary>
        /// The serial of DATE(year, month, day): years below 1900 count from 1900, months and days
        /// past their range roll over; -1 when the date is outside the sheet's dates.
        /// </summary>
        internal static int ToDate(int year, int month, int day, bool date1904, bool excelDateTimeCompatible)
        {
            if (year < 1900)
                year += 1900;
            if (year < 1 || year > 9999)
                return -1;
            try
            {
                var date = new DateTime(year, 1, 1).AddMonths(month - 1).AddDays(day - 1);
                // DATE(1900,2,29) is the false leap day of old spreadsheets (serial 60).
                if (excelDateTimeCompatible && !date1904 && year == 1900 && month == 2 && day == 29)
                    return 60;
                double serial = Math.Floor(ToNumber(date, date1904, excelDateTimeCompatible));
                return IsDateValid(serial, date1904, excelDateTimeCompatible) ? (int)serial : -1;
            }
            catch (ArgumentOutOfRangeException)
            {
                return -1;
            }
        }

        internal static TimeSpan ToTimeSpan(this double days)
        {
            return TimeSpan.FromMilliseconds(Math.Round(days * 86400000));
        }

        internal static bool IsDateValid(this double serial, bool date1904, bool excelDateTimeCompatible)
        {
            if (double.IsNaN(serial) || serial < 0)
                return false;
            return date1904 ? serial <= MaxSerial - Offset1904 : serial <= MaxSerial;
        }

        internal static bool IsExcelDateValid(double serial, bool date1904, bool excelDateTimeCompatible) => IsDateValid(serial, date1904, excelDateTimeCompatible);

        internal static bool IsLeapYearExcelCompatible(int year) => year == 1900 || DateTime.IsLeapYear(year);

        /// <summary>
        /// With excelCompatible, 1900 counts as a leap year (the sheets' false 1900-02-29).
        /// </summary>
        internal static bool IsLeapYear(int year, bool excelCompatible) => excelCompatible ? IsLeapYearExcelCompatible(year) : DateTime.IsLeapYear(year);

        /// <summary>
        /// The date of a serial, when the serial is a valid date of the date system.
        /// </summary>
        internal static bool TryToDate(this double serial, bool date1904, bool excelDateTimeCompatible, out DateTime date)
        {
            if (!IsDateValid(serial, date1904, excelDateTimeCompatible))
            {
                date = DateTime.MinValue;
                return false;
            }
            date = ToDate(serial, date1904, excelDateTimeCompatible);
            return true;
        }

        /// <summary>
        /// A time in days as ticks rounded to the whole second (halves away from zero).
        /// </summary>
        internal static long RoundSecond(double days) => (long)Math.Round(days * 86400, MidpointRounding.AwayFromZero) * TimeSpan.TicksPerSecond;

        /// <summary>
        /// The 1900-system serial of a date given in ticks, counting the false 1900-02-29 as sheets do.
        /// </summary>
        internal static double ToExcelNumber(long ticks) => ToNumber(ticks, true);

        internal static DateTime TruncateMillisecond(DateTime date) => new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerSecond, date.Kind);

        internal static DateTime FromOADateWithoutMillisecond(double serial) => TruncateMillisecond(DateTime.FromOADate(serial));

        /// <summary>
        /// Hermite smoothstep: 0 at or below edge0, 1 at or above edge1, 3t^2 - 2t^3 between.
        /// </summary>
        internal static double Smoothstep(double edge0, double edge1, double x)
        {
            double t = Math.Min(Math.Max((x - edge0) / (edge1 - edge0), 0.0), 1.0);
            return t * t * (3.0 - 2.0 * t);
        }

        internal static int GetDaysInMonth(int year, int month) => DateTime.DaysInMonth(year, month);

        /// <summary>
        /// The serial of a calendar date; months and days past their range roll over as DATE does.
        /// </summary>
        internal static int GetDaysFromBaseDate(int year, int month, int day, bool date1904, bool ignored, bool excelDateTimeCompatible)
        {
            var date = new DateTime(year, 1, 1).AddMonths(month - 1).AddDays(day - 1);
            return (int)Math.Floor(ToNumber(date, date1904, excelDateTimeCompatible));
        }

        /// <summary>
        /// The length in days of stepSize units of time (an average month and year for those units);
        /// a time series without a time unit counts stepSize days.
        /// </summary>
        internal static double CalculateSteps(DateTimeGroupingInternal timeUnit, int stepSize)
        {
            return DaysPerUnit(timeUnit) * stepSize;
        }

        private static double DaysPerUnit(DateTimeGroupingInternal timeUnit)
        {
            switch (timeUnit)
            {
                case DateTimeGroupingInternal.Year: return 365.25;
                case DateTimeGroupingInternal.Month: return 365.25 / 12;
                case DateTimeGroupingInternal.Hour: return 1.0 / 24;
                case DateTimeGroupingInternal.Minute: return 1.0 / 1440;
                case DateTimeGroupingInternal.Second: return 1.0 / 86400;
                case DateTimeGroupingInternal.Millisecond: return 1.0 / 86400000;
            }
            return 1;
        }

        /// <summary>
        /// How many units of time a step of stepSize days spans (at least 1).
        /// </summary>
        internal static int CalclateTimeUnitStepSize(double stepSize, DateTimeGroupingInternal timeUnit)
        {
            return Math.Max(1, (int)Math.Round(stepSize / DaysPerUnit(timeUnit), MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// The time unit a step of stepSize days is counted in, and the number of units.
        /// </summary>
        internal static DateTimeGroupingInternal ToTimeUnit(double stepSize, out int unitStepSize)
        {
            DateTimeGroupingInternal unit;
            if (stepSize >= 365)
                unit = DateTimeGroupingInternal.Year;
            else if (stepSize >= 28)
                unit = DateTimeGroupingInternal.Month;
            else if (stepSize >= 1)
                unit = DateTimeGroupingInternal.Day;
            else if (stepSize >= 1.0 / 24)
                unit = DateTimeGroupingInternal.Hour;
            else if (stepSize >= 1.0 / 1440)
                unit = DateTimeGroupingInternal.Minute;
            else if (stepSize >= 1.0 / 86400)
                unit = DateTimeGroupingInternal.Second;
            else if (stepSize > 0)
                unit = DateTimeGroupingInternal.Millisecond;
            else
            {
                unitStepSize = 0;
                return DateTimeGroupingInternal.Unspecified;
            }
            unitStepSize = CalclateTimeUnitStepSize(stepSize, unit);
            return unit;
        }

        #endregion

        #region series

        internal static double Sum(double[] values)
        {
            double sum = 0;
            foreach (var v in values)
                sum += v;
            return sum;
        }

        internal static double Max(double[] values)
        {
            MinMax(values, out _, out double max);
            return max;
        }

        internal static double Median(double[] values) => Percentile(values, 0.5, false);

        /// <summary>
        /// The k-th percentile of the values (in any order), interpolated between the two nearest ranks as
        /// PERCENTILE.INC (rank k(n-1)) or, with exclusive, PERCENTILE.EXC (rank k(n+1)-1) does; NaN when
        /// the rank falls outside the values.
        /// </summary>
        internal static double Percentile(double[] values, double k, bool exclusive)
        {
            int n = values.Length;
            double rank = exclusive ? k * (n + 1) - 1 : k * (n - 1);
            if (n == 0 || rank < 0 || rank > n - 1)
                return double.NaN;
            var sorted = (double[])values.Clone();
            Array.Sort(sorted);
            int lower = (int)Math.Floor(rank);
            double fraction = rank - lower;
            return lower + 1 < n ? sorted[lower] + fraction * (sorted[lower + 1] - sorted[lower]) : sorted[lower];
        }

        /// <summary>A number of a CLR numeric type (logicals, dates and text are not).</summary>
        internal static bool IsNumericValue(object value)
        {
            switch (value)
            {
                case double _: case float _: case decimal _: case long _: case int _: case short _: case sbyte _:
                case ulong _: case uint _: case ushort _: case byte _:
                    return true;
            }
            return false;
        }

        /// <summary>The year and month of a date serial.</summary>
        internal static Tuple<int, int> ToMonth(double serial, bool date1904, bool excelDateTimeCompatible)
        {
            var date = serial.ToDate(date1904, excelDateTimeCompatible);
            return Tuple.Create(date.Year, date.Month);
        }

        internal static int ToYear(double serial, bool date1904, bool excelDateTimeCompatible) => serial.ToDate(date1904, excelDateTimeCompatible).Year;

        /// <summary>The sum of the first count values (a buffer's used part).</summary>
        internal static double Sum(double[] values, int count)
        {
            double sum = 0;
            for (int i = 0; i < count; i++)
                sum += values[i];
            return sum;
        }

        internal static void Abs(double[] values)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = Math.Abs(values[i]);
        }

        /// <summary>
        /// The least-squares line through the values (at positions 0, 1, 2, ...), or null for fewer
        /// than two values.
        /// </summary>
        internal static double[] Trend(double[] values)
        {
            int n = values.Length;
            if (n < 2)
                return null;
            double meanX = (n - 1) / 2.0, meanY = Sum(values) / n, sxy = 0, sxx = 0;
            for (int i = 0; i < n; i++)
            {
                sxy += (i - meanX) * (values[i] - meanY);
                sxx += (i - meanX) * (i - meanX);
            }
            double slope = sxy / sxx, intercept = meanY - slope * meanX;
            var trend = new double[n];
            for (int i = 0; i < n; i++)
                trend[i] = intercept + slope * i;
            return trend;
        }

        /// <summary>
        /// The sorted values without the outliers beyond 1.5 interquartile ranges from the quartiles.
        /// </summary>
        internal static double[] RemoveOutliners(double[] sortedValues, int count, out int newCount)
        {
            if (count < 4)
            {
                newCount = count;
                var copy = new double[count];
                Array.Copy(sortedValues, copy, count);
                return copy;
            }
            double q1 = sortedValues[count / 4], q3 = sortedValues[(3 * count) / 4];
            double range = q3 - q1, low = q1 - 1.5 * range, high = q3 + 1.5 * range;
            var kept = new System.Collections.Generic.List<double>(count);
            for (int i = 0; i < count; i++)
                if (sortedValues[i] >= low && sortedValues[i] <= high)
                    kept.Add(sortedValues[i]);
            newCount = kept.Count;
            return kept.ToArray();
        }

        #endregion

        #region numbers and text

        /// <summary>
        /// A number as a formula shows it as text: up to 15 significant digits.
        /// </summary>
        internal static string ConvertToString(double value, CultureInfo culture)
        {
            return value.ToString("G15", culture ?? CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Text that a formula uses as a number: a number or a date or time; otherwise #VALUE!.
        /// </summary>
        internal static double TextToNumber(EvaluationContext context, string text, bool catchError)
        {
            double value = 0;
            if (context != null)
            {
                if (context.TryConvertToDouble(text, ref value) || context.TryConvertToDateTime(text, ref value))
                    return value;
                if (catchError && context._calcError == CalcError.None)
                    context._calcError = CalcError.Value;
                return 0;
            }
            return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) ? value : 0;
        }

        internal static bool IsNumeric(PrimitiveValue value)
        {
            switch (value._valueType)
            {
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    return true;
            }
            return false;
        }

        internal static bool IsReference(this ValueType type)
        {
            switch (type)
            {
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The text without leading and trailing spaces, no-break spaces included.
        /// </summary>
        internal static string TrimBreakableSpace(this string text) => text?.Trim(' ', '\u00A0');

        /// <summary>
        /// The first index at or after startIndex where one of the delimiters starts; length is that
        /// delimiter's length.
        /// </summary>
        internal static int IndexOfAny(this string text, string[] delimiters, int startIndex, StringComparison comparison, out int length)
        {
            int best = -1;
            length = 0;
            foreach (var delimiter in delimiters)
            {
                if (string.IsNullOrEmpty(delimiter) || startIndex > text.Length)
                    continue;
                int index = text.IndexOf(delimiter, startIndex, comparison);
                if (index >= 0 && (best < 0 || index < best || (index == best && delimiter.Length > length)))
                {
                    best = index;
                    length = delimiter.Length;
                }
            }
            return best;
        }

        /// <summary>
        /// The last index at or before startIndex where one of the delimiters starts.
        /// </summary>
        internal static int LastIndexOfAny(this string text, string[] delimiters, int startIndex, StringComparison comparison, out int length)
        {
            int best = -1;
            length = 0;
            if (startIndex < 0)
                return -1;
            foreach (var delimiter in delimiters)
            {
                if (string.IsNullOrEmpty(delimiter))
                    continue;
                int index = text.LastIndexOf(delimiter, Math.Min(startIndex + delimiter.Length - 1, text.Length - 1), comparison);
                if (index >= 0 && index <= startIndex && (index > best || (index == best && delimiter.Length > length)))
                {
                    best = index;
                    length = delimiter.Length;
                }
            }
            return best;
        }

        /// <summary>
        /// The index of value in text at or after startIndex, counting text elements (a surrogate pair
        /// or a letter with its marks counts as one).
        /// </summary>
        internal static int IndexOfInTextElements(string text, int startIndex, string value, StringComparison comparison)
        {
            int[] starts = StringInfo.ParseCombiningCharacters(text);
            if (startIndex < 0 || startIndex > starts.Length)
                return -1;
            int charStart = startIndex == starts.Length ? text.Length : starts[startIndex];
            int found = text.IndexOf(value, charStart, comparison);
            if (found < 0)
                return -1;
            int index = Array.BinarySearch(starts, found);
            return index >= 0 ? index : ~index - 1;
        }

        /// <summary>
        /// Reads text as an integer in radix (2, 8, 16, ...); length is the number of digits read.
        /// </summary>
        internal static long StringToLong(string text, int radix, out int length)
        {
            long result = 0;
            length = 0;
            foreach (char c in text)
            {
                int digit = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'z' ? c - 'a' + 10 : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : 99;
                if (digit >= radix)
                    break;
                result = result * radix + digit;
                length++;
            }
            return result;
        }

        /// <summary>
        /// The number of a cell value: numbers as they are, dates as serials of the date system,
        /// times as days; other values (text, logical, errors, objects) give false.
        /// </summary>
        internal static bool TryConvertToNumber(this object value, bool date1904, bool excelDateTimeCompatible, out double result)
        {
            switch (value)
            {
                case DateTime date:
                    result = date.ToNumber(date1904, excelDateTimeCompatible);
                    return true;
                case TimeSpan time:
                    result = time.ToNumber();
                    return true;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _:
                case long _: case ulong _: case float _: case double _: case decimal _:
                    result = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
            }
            result = 0;
            return false;
        }

        internal static bool TryConvertToNumber(string text, int radix, out double result)
        {
            result = StringToLong(text, radix, out int length);
            return length == text.Length && length > 0;
        }


        internal static bool TryConvertToNumber(object value, out double result) => TryConvertToNumber(value, false, false, out result);

        /// <summary>
        /// Writes value in radix, upper case, left-padded with zeros to places digits.
        /// </summary>
        internal static string LongToString(StringBuilder sb, long value, int radix, int places)
        {
            sb.Clear();
            do
            {
                int digit = (int)(value % radix);
                sb.Insert(0, (char)(digit < 10 ? '0' + digit : 'A' + digit - 10));
                value /= radix;
            } while (value != 0);
            if (sb.Length < places)
                sb.Insert(0, "0", places - sb.Length);
            return sb.ToString();
        }

        internal static bool TryConvertRomanNumeralToDecimal(string text, out int value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
                return text != null;
            int previous = 0;
            for (int i = text.Length - 1; i >= 0; i--)
            {
                int n;
                switch (char.ToUpperInvariant(text[i]))
                {
                    case 'I': n = 1; break;
                    case 'V': n = 5; break;
                    case 'X': n = 10; break;
                    case 'L': n = 50; break;
                    case 'C': n = 100; break;
                    case 'D': n = 500; break;
                    case 'M': n = 1000; break;
                    default: value = 0; return false;
                }
                if (n < previous)
                    value -= n;
                else
                {
                    value += n;
                    previous = n;
                }
            }
            return true;
        }

        #endregion

        #region references

        /// <summary>
        /// Brings rows and columns outside the sheet back inside it, counting round from the other
        /// edge (row -1 is the last row), and puts the corners in order.
        /// </summary>
        internal static void WrapReference(ref RangeReference range, int rowCount, int columnCount)
        {
            WrapReferenceWithoutReOrder(ref range, rowCount, columnCount);
            range.ReorderAbsolute();
        }

        internal static void WrapReferenceWithoutReOrder(ref RangeReference range, int rowCount, int columnCount)
        {
            WrapReference(ref range._topLeft, rowCount, columnCount);
            if (!range._bottomRight.IsEmpty())
                WrapReference(ref range._bottomRight, rowCount, columnCount);
        }

        internal static void WrapReference(ref CellReference cell, int rowCount, int columnCount)
        {
            if (rowCount > 0 && cell._row != -1)
                cell._row = Wrap(cell._row, rowCount);
            if (columnCount > 0 && cell._column != -1)
                cell._column = Wrap(cell._column, columnCount);
        }

        private static int Wrap(int index, int count)
        {
            index %= count;
            return index < 0 ? index + count : index;
        }

        #endregion
    }
}
