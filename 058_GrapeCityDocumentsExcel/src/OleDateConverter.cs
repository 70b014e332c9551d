/*
 * Turns an OLE Automation date into ticks of TicksPerMillisecond per millisecond. The date is a
 * day count with the time of day as its fraction, and a value out of range returns false instead
 * of throwing.
 */
namespace GrapeCity.Documents.Excel
{
    internal static class OleDateConverter
    {
        private const double MinOADate = -657435;
        private const double MaxOADate = 2958466;

        private const int MillisPerSecond = 1000;
        private const int MillisPerMinute = 60000;
        private const int MillisPerHour = 3600000;
        private const int MillisPerDay = 86400000;
        private const long DoubleDateOffset = 599264352000000000L;
        private const long TicksPerMillisecond = 10000;
        private const long TicksPerSecond = 10000000;
        private const long TicksPerMinute = 600000000;
        private const long TicksPerHour = 36000000000;
        private const long TicksPerDay = 864000000000;
        private const int DaysTo1899 = 693593;
        private const int DaysPerYear = 365;
        private const int DaysPer4Years = 1461;
        private const int DaysPer100Years = 36524;
        private const int DaysPer400Years = 146097;
        private const long MaxMillis = 315537897600000L;

        private const int DaysTo10000 = 3652059;

        internal static bool TryConvertOADate(double value, out long ticks)
        {
            // Written as negated comparisons so that NaN also fails; both bounds are exclusive.
            if (!(value < OleDateConverter.MaxOADate) || !(value > -657435))
            {
                ticks = 0L;
                return false;
            }
            // Scales days to milliseconds and rounds half away from zero by adding or subtracting
            // 0.5 before truncation.
            long num = (long)(value * 8.64E+07 + ((value >= 0.0) ? 0.5 : -0.5));
            if (num < 0L)
                num -= num % 86400000L * 2L;
            num += 59926435200000L;
            if (num < 0L || num >= 315537897600000L)
            {
                ticks = 0L;
                return false;
            }
            ticks = num * 10000L;
            return true;
        }
    }
}
