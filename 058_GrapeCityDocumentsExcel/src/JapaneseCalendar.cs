/*
 * Splits DateTime ticks into the Gregorian year, day of year, month or day, and maps dates onto
 * the era table. GetEraIndex and GetEraYear scan EraInfo.Eras newest first, use the first era
 * starting at or before the date, and throw for dates before the oldest era.
 */
using System;


namespace GrapeCity.Documents.Excel
{
    // 用于处理日本文化的日历。
    internal class JapaneseCalendar
    {
        internal const long TicksPerMillisecond = 10000;
        internal const long TicksPerSecond = 10000000;
        internal const long TicksPerMinute = 600000000;
        internal const long TicksPerHour = 36000000000;
        internal const long TicksPerDay = 864000000000;
        internal const int MillisPerSecond = 1000;
        internal const int MillisPerMinute = 60000;
        internal const int MillisPerHour = 3600000;
        internal const int MillisPerDay = 86400000;
        internal const int DaysPerYear = 365;
        internal const int DaysPer4Years = 1461;
        internal const int DaysPer100Years = 36524;
        internal const int DaysPer400Years = 146097;
        internal const int DaysTo10000Years = 3652059;
        internal const long MillisPer10000Years = 315537897600000;
        internal const int PartYear = 0;
        internal const int PartDayOfYear = 1;
        internal const int PartMonth = 2;
        internal const int PartDayOfMonth = 3;

        internal static readonly int[] DaysToMonth365 = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        internal static readonly int[] DaysToMonth366 = { 0, 31, 60, 91, 121, 152, 182, 213, 244, 274, 305, 335, 366 };

        internal int GetEraIndex(DateTime date)
        {
            long ticks = date.Ticks;

            // 从最新所属的文化开始顺序的找。
            for (int index = 0; index < EraInfo.Eras.Length; index++)
            {
                // 如果活到最新的文化。
                if (ticks >= EraInfo.Eras[index].StartTicks)
                    return index;
            }

            throw new ArgumentOutOfRangeException();
        }

        internal virtual int GetDatePart(long ticks, int part)
        {
            int days = (int)(ticks / TicksPerDay);
            int y400 = days / DaysPer400Years;
            days -= y400 * DaysPer400Years;
            int y100 = days / DaysPer100Years;

            // Day 146096 of a 400-year cycle gives y100 of 4, and clamping it to 3 keeps that day
            // as the last day of the final century. The y1 clamp does the same for day 1460 of a
            // 4-year block.
            if (y100 == 4)
                y100 = 3;

            days -= y100 * DaysPer100Years;
            int y4 = days / DaysPer4Years;
            days -= y4 * DaysPer4Years;
            int y1 = days / DaysPerYear;

            if (y1 == 4)
                y1 = 3;

            if (part == 0)
                return y400 * 400 + y100 * 100 + y4 * 4 + y1 + 1;

            days -= y1 * DaysPerYear;

            if (part == 1)
                return days + 1;

            // The fourth year of a block is leap unless the block closes a century not divisible
            // by 400. For example, 1900 has y100 2, y4 24 and y1 3 and takes the 365 table, while
            // 2000 has y100 3.
            int[] daysToMonth = y1 == 3 && (y4 != 24 || y100 == 3) ? DaysToMonth366 : DaysToMonth365;
            // days / 64 never passes the right month because no month exceeds 31 days, so the scan
            // only moves forward. Day index 59 of a common year ends at month 3, giving day 59 -
            // 59 + 1 = 1.
            int month = days >> 6;

            for (; days >= daysToMonth[month]; month++)
                ;

            if (part == 2)
                return month;

            return days - daysToMonth[month - 1] + 1;
        }

        internal int GetEraYear(DateTime date)
        {
            long ticks = date.Ticks;

            // 指定年份。
            int year = this.GetDatePart(ticks, 0);

            // 从最新所属的文化开始顺序的找。
            for (int index = 0; index < EraInfo.Eras.Length; index++)
            {
                // 如果活到最新的文化。
                if (ticks >= EraInfo.Eras[index].StartTicks)
                    return year - EraInfo.Eras[index].BaseYear;
            }

            throw new ArgumentException();
        }
    }
}
