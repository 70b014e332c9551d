using System;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// A date and time whose parts may be left unset (-1): the value the calendar's date arithmetic (DateTimeUtility and its
    /// Gregorian subclass) adds years, months, days and time parts to, leaving unset parts alone. Written from those
    /// callers and CalendarUtility's conversions.
    /// </summary>
    [Serializable]
    internal sealed class DateTimeEx
    {
        public DateTimeEx()
        {
            Year = Month = Day = Hour = Minute = Second = Millisecond = -1;
        }

        public DateTimeEx(DateTime dateTime)
        {
            Year = dateTime.Year;
            Month = dateTime.Month;
            Day = dateTime.Day;
            Hour = dateTime.Hour;
            Minute = dateTime.Minute;
            Second = dateTime.Second;
            Millisecond = dateTime.Millisecond;
        }

        public int Year { get; set; }

        public int Month { get; set; }

        public int Day { get; set; }

        public int Hour { get; set; }

        public int Minute { get; set; }

        public int Second { get; set; }

        public int Millisecond { get; set; }

        /// <summary>The part a date/time name stands for (the main names: year to millisecond).</summary>
        public int this[GrapeCity.Win.Core.DateTimeNames name]
        {
            get
            {
                switch (name)
                {
                    case GrapeCity.Win.Core.DateTimeNames.YearName: return Year;
                    case GrapeCity.Win.Core.DateTimeNames.MonthName: return Month;
                    case GrapeCity.Win.Core.DateTimeNames.DayName: return Day;
                    case GrapeCity.Win.Core.DateTimeNames.HourName: return Hour;
                    case GrapeCity.Win.Core.DateTimeNames.MinuteName: return Minute;
                    case GrapeCity.Win.Core.DateTimeNames.SecondName: return Second;
                    case GrapeCity.Win.Core.DateTimeNames.MillisecondName: return Millisecond;
                    default: throw new ArgumentOutOfRangeException("name");
                }
            }
        }

        public static explicit operator DateTimeEx(DateTime dateTime)
        {
            return new DateTimeEx(dateTime);
        }

        /// <summary>
        /// Adds to a part that runs from min to max and wraps around, returning the new part and, in carry, how many whole
        /// rounds were passed (negative when going back): month 11 plus 3 in 1..12 gives 2 with a carry of 1.
        /// </summary>
        public static int Add(int value, int addition, int min, int max, out int carry)
        {
            int range = max - min + 1;
            long offset = (long)value - min + addition;
            long rounds = offset >= 0 ? offset / range : -((-offset + range - 1) / range);
            carry = (int)rounds;
            return (int)(min + (offset - rounds * range));
        }

        public override string ToString()
        {
            return string.Format("{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}.{6:000}", Year, Month, Day, Hour, Minute, Second, Millisecond);
        }
    }

    /// <summary>
    /// The last day of each Japanese era configured in the application's configuration file (Configurations.JapaneseEras):
    /// the day before the next era starts, the last era running to the end of the Gregorian range. CalendarUtility reads it
    /// when the configured eras replace the built-in table.
    /// </summary>
    internal static class JapaneseEraDates
    {
        public static DateTime[] EndDates
        {
            get
            {
                DateTime[] starts = Configurations.JapaneseEras.StartDates;
                DateTime[] ends = new DateTime[starts.Length];
                for (int i = 0; i < starts.Length; i++)
                {
                    ends[i] = i + 1 < starts.Length ? starts[i + 1].Date.AddDays(-1) : DateTime.MaxValue.Date;
                }
                return ends;
            }
        }
    }
}
