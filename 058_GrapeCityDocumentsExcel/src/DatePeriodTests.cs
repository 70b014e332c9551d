/*
 * Tests a date serial against periods relative to DateFunctions.Today(): single days, seven-day
 * windows, months, quarters, years and fixed calendar months. Each test builds its own fresh
 * CalcState2 for the DateFunctions calls and discards it, and error codes from WeekDay are never
 * read, so every result is a plain bool. Nothing is shared between calls. Today() is read on every
 * call, so results change with the current date.
 */
namespace GrapeCity.Documents.Excel
{
    class DatePeriodTests
    {
        public static bool IsCurrentPeriod(double value)
        {
            // Compares the value after MRound with multiple 1.0 exactly against Today(); the prior
            // and next tests shift Today() by one.
            return DateFunctions.MRound(value, 1.0, new CalcState2()) == DateFunctions.Today();
        }
        public static bool IsPriorPeriod(double value)
        {
            return DateFunctions.MRound(value, 1.0, new CalcState2()) == DateFunctions.Today() - 1.0;
        }
        public static bool IsNextPeriod(double value)
        {
            return DateFunctions.MRound(value, 1.0, new CalcState2()) == DateFunctions.Today() + 1.0;
        }
        /// <summary>
        /// With w = WeekDay(today, 1) and d the floored value, this accepts d from today - (w - 1)
        /// through today + (7 - w). That seven-day window always contains today; w = 4 gives today
        /// - 3 to today + 3.
        /// </summary>
        public static bool IsInPastWeek(double value)
        {
            var today = DateFunctions.Today();
            var error = CalcError.None;
            var state = new CalcState2();
            return today - DateFunctions.FloorToSignificance(value, 0, state) <= DateFunctions.WeekDay(ref error, today, 1) - 1
                        && DateFunctions.FloorToSignificance(value, 0, state) - today <= 7 - DateFunctions.WeekDay(ref error, today, 1);
        }
        public static bool IsInCurrentWeek(double value)
        {
            var today = DateFunctions.Today();
            var error = CalcError.None;
            var state = new CalcState2();
            // Accepts d from today - w - 6 through today - w, the seven days just before
            // IsInPastWeek's window. For example, w = 4 gives today - 10 to today - 4.
            return today - DateFunctions.FloorToSignificance(value, 0, state) >= DateFunctions.WeekDay(ref error, today, 1)
                        && today - DateFunctions.FloorToSignificance(value, 0, state) < DateFunctions.WeekDay(ref error, today, 1) + 7;
        }
        public static bool IsInNextWeek(double value)
        {
            var today = DateFunctions.Today();
            var error = CalcError.None;
            var state = new CalcState2();
            // Accepts d from today + 8 - w through today + 14 - w, the seven days right after
            // IsInPastWeek's window. For example, w = 4 gives today + 4 to today + 10.
            return DateFunctions.FloorToSignificance(value, 0, state) - today > 7 - DateFunctions.WeekDay(ref error, today, 1)
                        && DateFunctions.FloorToSignificance(value, 0, state) - today < 15 - DateFunctions.WeekDay(ref error, today, 1);
        }
        /// <summary>
        /// Matches any day in today's month and year, not one particular day. The earlier and later
        /// variants compare against EDate of today shifted by one month.
        /// </summary>
        public static bool IsSameDate(double value)
        {
            // Monthly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            return DateFunctions.Month(value, state) == DateFunctions.Month(today, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(today, state);
        }
        public static bool IsSameDateOneMonthEarlier(double value)
        {
            // Monthly cycle
            var state = new CalcState2();
            var reference = DateFunctions.EDate(DateFunctions.Today(), -1, state);
            return DateFunctions.Month(value, state) == DateFunctions.Month(reference, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(reference, state);
        }
        public static bool IsSameDateOneMonthLater(double value)
        {
            // Monthly cycle
            var state = new CalcState2();
            var reference = DateFunctions.EDate(DateFunctions.Today(), 1, state);
            return DateFunctions.Month(value, state) == DateFunctions.Month(reference, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(reference, state);
        }
        public static bool IsSameQuarterDay(double value)
        {
            // Quarterly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            // Each date's quarter is taken as CeilingToSignificance of its month divided by 3, and
            // the year must match as well. The earlier and later variants shift today by three
            // months with EDate.
            return DateFunctions.CeilingToSignificance(DateFunctions.Month(value, state) / 3, 0, state) == DateFunctions.CeilingToSignificance(DateFunctions.Month(today, state) / 3, 0, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(today, state);
        }
        public static bool IsSameQuarterDayEarlier(double value)
        {
            // Quarterly cycle
            var state = new CalcState2();
            var reference = DateFunctions.EDate(DateFunctions.Today(), -3, state);
            return DateFunctions.CeilingToSignificance(DateFunctions.Month(value, state) / 3, 0, state) == DateFunctions.CeilingToSignificance(DateFunctions.Month(reference, state) / 3, 0, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(reference, state);
        }
        public static bool IsSameQuarterDayLater(double value)
        {
            // Quarterly cycle
            var state = new CalcState2();
            var reference = DateFunctions.EDate(DateFunctions.Today(), 3, state);
            return DateFunctions.CeilingToSignificance(DateFunctions.Month(value, state) / 3, 0, state) == DateFunctions.CeilingToSignificance(DateFunctions.Month(reference, state) / 3, 0, state)
                && DateFunctions.Year(value, state) == DateFunctions.Year(reference, state);
        }
        /// <summary>
        /// Compares only the year numbers; the prior and next variants subtract or add one to
        /// today's year.
        /// </summary>
        public static bool IsSameYear(double value)
        {
            // Yearly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            return DateFunctions.Year(value, state) == DateFunctions.Year(today, state);
        }
        public static bool IsPriorYear(double value)
        {
            // Yearly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            return DateFunctions.Year(value, state) == DateFunctions.Year(today, state) - 1;
        }
        public static bool IsNextYear(double value)
        {
            // Yearly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            return DateFunctions.Year(value, state) == DateFunctions.Year(today, state) + 1;
        }
        public static bool IsYearToDateOrEarlier(double value)
        {
            // Yearly cycle
            var state = new CalcState2();
            var today = DateFunctions.Today();
            // Accepts dates from the start of today's year through today: either an earlier month
            // of the same year, or today's month with a day no later than today's.
            return DateFunctions.Year(value, state) == DateFunctions.Year(today, state)
                && (DateFunctions.Month(value, state) == DateFunctions.Month(today, state) && DateFunctions.Day(value, state) <= DateFunctions.Day(today, state)
                     || DateFunctions.Month(value, state) < DateFunctions.Month(today, state));
        }
        /// <summary>
        /// The fixed-quarter tests check only the month number, so dates in any year qualify.
        /// </summary>
        public static bool IsInFirstQuarter(double value)
        {
            CalcState2 state = new CalcState2();
            double month = DateFunctions.Month(value, state);
            return month >= 1 && month <= 3 /* 1月～3月 */;
        }
        public static bool IsInSecondQuarter(double value)
        {
            CalcState2 state = new CalcState2();
            double month = DateFunctions.Month(value, state);
            return month >= 4 && month <= 6 /* 4月～6月 */;
        }
        public static bool IsInThirdQuarter(double value)
        {
            CalcState2 state = new CalcState2();
            double month = DateFunctions.Month(value, state);
            return month >= 7 && month <= 9 /* 7月～9月 */;
        }
        public static bool IsInFourthQuarter(double value)
        {
            CalcState2 state = new CalcState2();
            double month = DateFunctions.Month(value, state);
            return month >= 10 && month <= 12 /* 10月～12月 */;
        }

        /// <summary>
        /// Each month test forwards to IsMonth with its month number.
        /// </summary>
        public static bool IsJanuary(double value)
        {
            return IsMonth(value, 1);
        }
        public static bool IsFebruary(double value)
        {
            return IsMonth(value, 2);
        }
        public static bool IsMarch(double value)
        {
            return IsMonth(value, 3);
        }
        public static bool IsApril(double value)
        {
            return IsMonth(value, 4);
        }
        public static bool IsMay(double value)
        {
            return IsMonth(value, 5);
        }
        public static bool IsJune(double value)
        {
            return IsMonth(value, 6);
        }
        public static bool IsJuly(double value)
        {
            return IsMonth(value, 7);
        }
        public static bool IsAugust(double value)
        {
            return IsMonth(value, 8);
        }
        public static bool IsSeptember(double value)
        {
            return IsMonth(value, 9);
        }
        public static bool IsOctober(double value)
        {
            return IsMonth(value, 10);
        }
        public static bool IsNovember(double value)
        {
            return IsMonth(value, 11);
        }
        public static bool IsDecember(double value)
        {
            return IsMonth(value, 12);
        }

        /// <summary>
        /// Compares Month's result exactly with a month number from 1 to 12, so a date in any year
        /// matches.
        /// </summary>
        private static bool IsMonth(double value, double month)
        {
            CalcState2 state = new CalcState2();
            double actual = DateFunctions.Month(value, state);
            return actual == month;
        }
    }
}
