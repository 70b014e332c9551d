/*
 * Implements the date arithmetic behind year-fraction, workday and ISO-week calculations. Errors
 * travel through a ref CalcError; several paths write it only when it is still None, so the first
 * error raised is kept, and the method returns 0. ParseWeekendMask turns a weekend code or a
 * seven-character pattern into a Monday-first 0/1 array, which NetworkDays and
 * SubtractListedWorkdays index by weekday. The ISO 8601 helpers chain from IsoYearWeekSkew to
 * WeeksInIsoYear to GetIsoWeekNumber. ToSerialNumber turns cell values into date serials for the
 * workday code.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    static class DateFunctions2
    {
        private const int LongYearWeeks = 53;
        private const int ShortYearWeeks = 52;
        private const int FirstWeek = 1;
        private const int MinYear = 1;
        private const int MaxYear = 9999;
        /// <summary>
        /// Basis is truncated toward zero before the range check, so 1.9 is used as basis 1.
        /// Negative dates, or a basis outside 0 to 4, give Num.
        /// </summary>
        public static double YearFraction(ref CalcError error, double start, double end, double basis = 0 /* basis= US(NASD) 30/360 */)
        {
            try
            {
                int basisType = (int)basis;
                if (start < 0 || end < 0 || basisType < 0 || basisType > 4)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return 0;
                }

                var startDate = DateConverter.ToDateTime(start);
                var endDate = DateConverter.ToDateTime(end);

                return YearFractionOfDates(startDate, endDate, basisType);
            }
            catch
            {
                // Any exception from the date conversion or the fraction calculation is reported
                // as Num, but an error the caller already set is kept.
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0;
            }
        }


        /// <summary>
        /// Calculate the net workdays between the start date and the end date.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="start">Start date</param>
        /// <param name="end">end day</param>
        /// <param name="days">days until</param>
        /// <param name="weekend">Weekend specification</param>
        /// <param name="holidays"></param>
        /// <returns>Net workday</returns>
        public static double NetworkDays(ref CalcError error, DateTime start, DateTime end, int days, object weekend, CalcReferenceBase holidays = null)
        {
            // Also returns 0 whenever error was already set on entry, because the check below
            // looks only at error and not at whether a mask came back.
            int[] mask = ParseWeekendMask(ref error, weekend);
            if (error != CalcError.None)
                return 0;

            // Only entries equal to 1 are counted here, while the day-by-day checks below treat
            // any non-zero entry as an off day.
            int weekendDaysPerWeek = 0; // Number of weekend days a week
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] == 1)
                    weekendDaysPerWeek++;
            }

            int offDays = 0; // Non-working days total
            // Short spans are counted one day at a time. Day k of the span maps to mask position
            // (WeekDay(start, 3) + k) mod 7, and every marked position reduces the result by one.
            if (days < 30)
            {
                for (int k = 0; k < days; k++)
                {
                    if (mask[(int)(DateFunctions.WeekDay(ref error, DateSerial.DateTimeToSerialRounded(start), 3) + k) % 7] != 0)
                        offDays++;
                }

                days -= offDays;
                return days;
            }

            // Longer spans are split into a partial leading week, whole weeks and a partial
            // trailing week, so only the two partial ends are walked day by day.
            int remaining = days; // Save days
            int leadingDays = 0; // Days from the start date up to the end of its week
            int trailingDays = 0; // Days from the start of the last week up to the end date
            // Leading days run from the start's mask position up to the position before 0. A start
            // at position 3 gives four leading days (3, 4, 5 and 6), capped at the span length.
            for (int i = 0; i < remaining; i++)
            {
                if (((int)DateFunctions.WeekDay(ref error, DateSerial.DateTimeToSerialRounded(start), 3) + i) % 7 == 0)
                    break;
                leadingDays++;
            }
            for (int i = 0; i < leadingDays; i++)
            {
                if (mask[((int)DateFunctions.WeekDay(ref error, DateSerial.DateTimeToSerialRounded(start), 3) + i) % 7] != 0)
                    offDays++;
            }
            // Trailing days count backward from the end's mask position until position 6 is
            // reached, so an end at position 1 gives two trailing days (1 and 0). The loop stops
            // within seven steps, so the +7 keeps the index non-negative.
            for (int i = 0; i < remaining; i++)
            {
                if (((int)DateFunctions.WeekDay(ref error, DateSerial.DateTimeToSerialRounded(end), 3) + 7 - i) % 7 == 6)
                    break;
                trailingDays++;
            }
            for (int i = 0; i < trailingDays; i++)
            {
                if (mask[((int)DateFunctions.WeekDay(ref error, DateSerial.DateTimeToSerialRounded(end), 3) + 7 - i) % 7] != 0)
                    offDays++;
            }

            remaining = remaining - leadingDays - trailingDays;
            // The remaining days are treated as whole weeks, each losing the mask's weekend count.
            // With 14 remaining days and a Saturday-Sunday mask, this removes 4 days; integer
            // division drops any leftover days.
            int fullWeekOffDays = remaining / 7 * weekendDaysPerWeek;
            days -= fullWeekOffDays;

            days -= offDays;
            return days;
        }

        /// <summary>
        /// Creates an array that marks the weekend days, starting with Monday.
        /// </summary>
        internal static int[] ParseWeekendMask(ref CalcError error, object weekend)
        {
            int parsed;
            // The argument is read through ToString, so it can't be null; SubtractListedWorkdays
            // substitutes 1 for null before calling.
            string text = weekend.ToString();

            double number;
            // A string must be exactly seven characters that parse as an int, such as "0000011".
            // Its digits then become the mask directly in the length-7 case below.
            if (weekend is string)
            {
                if (text.Length != 7 || !int.TryParse(text, out parsed))
                {
                    if (error == CalcError.None)
                        error = CalcError.Value;
                    return null;
                }
            }
            else if (double.TryParse(text, out number) && !double.IsNaN(number))
            {
                // Numbers are range-checked on their floor, so 11.5 passes here but then has
                // length 4 as text and gives Value in the switch below.
                if (System.Math.Floor(number) < 1 || System.Math.Floor(number) > 17)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return null;
                }
            }

            var mask = new int[7];

            // Codes are matched on their text, so the int 1 and the double 1.0 both read as "1".
            switch (text.Length)
            {
                case 1:
                    switch (text[0])
                    {
                        // With index 0 as Monday, single-digit codes mark two consecutive days: 1
                        // is Saturday and Sunday, 2 is Sunday and Monday, and each following code
                        // moves the pair one day forward.
                        case '1':
                            mask[5] = 1;
                            mask[6] = 1;
                            return mask;
                        case '2':
                            mask[6] = 1;
                            mask[0] = 1;
                            return mask;
                        case '3':
                            mask[0] = 1;
                            mask[1] = 1;
                            return mask;
                        case '4':
                            mask[1] = 1;
                            mask[2] = 1;
                            return mask;
                        case '5':
                            mask[2] = 1;
                            mask[3] = 1;
                            return mask;
                        case '6':
                            mask[3] = 1;
                            mask[4] = 1;
                            return mask;
                        case '7':
                            mask[4] = 1;
                            mask[5] = 1;
                            return mask;
                    }
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return null;
                // Two-character codes 11 to 17 mark a single day: Sunday for 11, then Monday for
                // 12 through Saturday for 17. Any other two-character text gives Num.
                case 2:
                    if (text[0] == '1')
                    {
                        switch (text[1])
                        {
                            case '1':
                                mask[6] = 1;
                                return mask;
                            case '2':
                                mask[0] = 1;
                                return mask;
                            case '3':
                                mask[1] = 1;
                                return mask;
                            case '4':
                                mask[2] = 1;
                                return mask;
                            case '5':
                                mask[3] = 1;
                                return mask;
                            case '6':
                                mask[4] = 1;
                                return mask;
                            case '7':
                                mask[5] = 1;
                                return mask;
                            default:
                                if (error == CalcError.None)
                                    error = CalcError.Num;
                                return null;
                        }
                    }
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return null;
                case 7:
                    for (int i = 0; i < 7; i++)
                    {
                        // Each character becomes one mask entry, so "0000011" marks the last two
                        // positions, Saturday and Sunday.
                        mask[i] = Convert.ToInt32(text[i].ToString());
                    }
                    break;
                default:
                    if (error == CalcError.None)
                        error = CalcError.Value;
                    return null;
            }

            return mask;
        }

        /// <summary>
        /// Subtracts the listed dates that fall on workdays within the range from the number of days.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="dates">Cell reference with date</param>
        /// <param name="min">minimum</param>
        /// <param name="max">Highest</param>
        /// <param name="days">Number of days</param>
        /// <param name="settings"></param>
        /// <param name="weekend"></param>
        /// <returns></returns>
        public static int SubtractListedWorkdays(ref CalcError error, CalcReferenceBase dates, int min, int max, int days, CalcSettings settings, object weekend = null)
        {
            // With no date list, nothing is subtracted and days is returned unchanged.
            if (dates == null)
                return days;

            // Defaults to weekend code 1, which is Saturday and Sunday.
            if (weekend == null)
                weekend = 1;

            int[] mask = null;
            mask = ParseWeekendMask(ref error, weekend);
            if (error != CalcError.None)
                return 0;

            var listed = new List<int>();
            // Rewinds the reference before the loop below reads values from it.
            dates.Reset();
            while (dates.IsNumericValue())
            {
                var value = dates.GetValue();
                double serial = ToSerialNumber(ref error, settings, value, dates.Calc);
                if (error != CalcError.None)
                    return 0;
                // Serials at or above this limit are rejected with Num. This write replaces any
                // error already set.
                if (serial >= 2958466)
                {
                    error = CalcError.Num;
                    return 0;
                }

                bool isWeekend = false; // Whether the date falls on a weekend
                // Subtracting 1 from the type-2 WeekDay result gives the zero-based index into the
                // mask.
                int weekDay = (int)DateFunctions.WeekDay(ref error, serial, 2);
                if (mask[weekDay - 1] == 1)
                    isWeekend = true;

                // A listed date is subtracted only once, however often it appears, because
                // duplicates are detected on the truncated serial. It is subtracted only if it is
                // not a weekend day under the mask and lies within min to max inclusive.
                if (listed.IndexOf((int)serial) < 0 && !isWeekend
                    && serial >= min && serial <= max)
                    listed.Add((int)serial);
            }

            days -= listed.Count;
            return days;
        }

        /// <summary>
        /// Removes the Saturdays and Sundays from a number of days between two serial dates.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="start">Serial date of the beginning to be counted</param>
        /// <param name="end">Serial date of the end to be counted</param>
        /// <param name="days">Number of days</param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static int CountWorkdays(ref CalcError error, int start, int end, int days, int option = 1)
        {
            // Every complete seven-day block holds exactly two weekend days, so 17 days start with
            // 2 * 2 = 4 removed before the leftover days are examined.
            int weekendDays = days / 7 * 2;

            if (days % 7 == 0) // Whole weeks only
                return days - weekendDays;

            // Days left over after the whole weeks
            int offset = (end - start) % 7;
            // startDay uses WeekDay type 2, where, going by the checks below, 6 is Saturday and 7
            // is Sunday. endDay is taken mod 7, so a Sunday end comes out as 0.
            double startDay = DateFunctions.WeekDay(ref error, start, 2);
            double endDay = (startDay + offset) % 7;
            // Start and end fall in order within one week. Only an end on Saturday (endDay 6)
            // removes a day here, since a Sunday end has already wrapped to 0. Example: Monday to
            // Saturday with days 6 gives 6 - 1 = 5.
            if (startDay < endDay)
            {
                // Ends on Saturday or Sunday
                if (endDay >= 6)
                {
                    days -= (int)endDay - 5;
                }
            }
            else if (startDay > endDay) // Wraps past the weekend
            {
                // The leftover span crosses a weekend. A Sunday start loses only itself, and any
                // other start loses both Saturday and Sunday. Example: Friday to the following
                // Monday with days 4 gives offset 3 and endDay 1, so 4 - 2 = 2.
                if (startDay == 7) // Starts on Sunday
                    days = days - 1;
                else
                    days = days - 2;
            }
            else
            {
                // When start and end share a weekday, a Saturday or Sunday start loses one day.
                if (startDay >= 6) // 6 = Saturday
                    days--;
            }

            return days - weekendDays;
        }

        private static double YearFractionOfDates(DateTime start, DateTime end, int basis)
        {
            // If the count from FinancialMath.g is negative, it is negated and the two dates are
            // swapped before the year length is worked out.
            int days = FinancialMath.g(start, end, basis);
            if (days < 0)
            {
                days = -days;
                var swap = start;
                start = end;
                end = swap;
            }

            double daysPerYear;
            // Basis 1 divides by an average year length built from the leap days the span actually
            // covers.
            if (basis == 1)
            {
                int startYear = start.Year;
                int endYear = end.Year;

                DateTime yearStart = start.AddYears(1);
                int leapDays, years;
                // Spans longer than a year average over every calendar year touched. A start year
                // plus two more years containing one leap year gives 1096 - 1095 = 1 leap day over
                // 3 years, so 365 + 1/3 days per year.
                if (DateTime.Compare(end, yearStart) > 0)
                {
                    years = endYear + 1 - startYear;
                    yearStart = new DateTime(startYear, 1, 1);
                    leapDays = Convert.ToInt32(DateSerial.DateTimeToSerialRounded(new DateTime(endYear + 1, 1, 1)) - DateSerial.DateTimeToSerialRounded(yearStart)) - 365 * (endYear + 1 - startYear);
                }
                else
                {
                    years = 1;
                    // Within one year, a leap day counts if the start is in January or February of
                    // a leap year, or if the end is in a leap year on or after February 29. The
                    // test month * 0x100 + day >= 541 holds for February 29 (512 + 29) and for
                    // every later month.
                    if (System.DateTime.IsLeapYear(startYear) && start.Month < 3
                        || DateTime.IsLeapYear(endYear) && end.Month * 0x100 + end.Day >= 365 + 176)
                    {
                        leapDays = 1;
                    }
                    else
                    {
                        leapDays = 0;
                    }
                }
                double averageLeapDays = (double)leapDays / (double)years;
                daysPerYear = 365 + averageLeapDays;
            }
            else
            {
                // Other bases take the divisor from FinancialMath.h, called with today's date and
                // the basis.
                daysPerYear = FinancialMath.h(System.DateTime.Today, basis);
            }
            return days / daysPerYear;
        }

        public static DateTime GetFirstIsoWeekStart(int year)
        {
            // January 4 always falls in ISO week 1, so the Monday on or before it starts week 1.
            // When January 4 is a Sunday, the result is six days earlier, in the previous
            // December.
            DateTime january4 = new DateTime(year, 1, 4);

            //1 to 7 are returned starting with Monday
            int dayOfWeek = (int)january4.DayOfWeek;
            if (dayOfWeek == 0)
                dayOfWeek = 7;

            return january4.AddDays(1 - dayOfWeek);
        }

        /// <summary>
        /// Numbers pass through and text is parsed with the given formats. Empty gives 0, an error
        /// value becomes the error, and anything else, such as a logical, gives Value.
        /// </summary>
        internal static double ToSerialNumber(ref CalcError error, CalcSettings settings, CalcValue value, InvariantFormats formats)
        {
            switch (value.Type)
            {
                case ValueKind2.Error:
                    error = value.ErrorValue;
                    return 0;
                case ValueKind2.Number:
                    return value.NumberValue;
                case ValueKind2.Text:
                    return ValueConversion.ParseNumber(value.GetText(settings), ref error, formats);
                case ValueKind2.Empty:
                    return 0;
                default:
                    error = CalcError.Value;
                    return 0;
            }
        }

        internal static double ToSerialNumberFromRange(EvalContext context, ref CalcError error, CalcSettings settings, CalcReferenceBase reference, InvariantFormats formats)
        {
            // A missing argument gives NA, and a reference covering more than one cell gives
            // Value. Only a single cell or a non-reference value is converted.
            if (reference == null)
            {
                error = CalcError.NA;
                return 0;
            }
            if (reference.RefKind == ReferenceKind2.Reference && reference.CountCells(CriteriaTypeFlags.All) > 1)
            {
                error = CalcError.Value;
                return 0;
            }
            return ToSerialNumber(ref error, settings, reference.Evaluate(context), formats);
        }

        /// <summary>
        /// Maps .NET's Sunday-first DayOfWeek to ISO numbering, Monday 1 through Sunday 7.
        /// </summary>
        private static int IsoDayOfWeek(DayOfWeek day)
        {
            if (day == DayOfWeek.Sunday)
                return 7;
            return (int)day;
        }

        private static int IsoWeekOfYear(DateTime date)
        {
            // When January 1 is a Friday (ISO 5), the formula gives (1 - 5 + 10) / 7 = 0, meaning
            // the date belongs to the previous year's last week. Near December 31 the result can
            // also exceed the year's week count.
            int week = (date.DayOfYear - IsoDayOfWeek(date.DayOfWeek) + 10) / 7;
            return week;
        }

        /// <summary>
        /// Returns the number of weeks in the specified year.
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public static int WeeksInIsoYear(int year)
        {
            // Years outside 1 to 9999 throw, which is the range DateTime itself covers.
            if (year < 1 || year > 9999)
                throw new ArgumentOutOfRangeException("year");

            // In ISO 8601 a year has 53 weeks when its December 31 is a Thursday,
            // or when the preceding December 31 is a Wednesday (January 1 is a Thursday).
            // Otherwise it has 52 weeks.
            if (IsoYearWeekSkew(year) == 4 || IsoYearWeekSkew(year - 1) == 3)
                return 53;
            return 52;
        }

        /// <summary>
        /// Calculate ISO 8601 week number from the specified date.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int GetIsoWeekNumber(DateTime date)
        {
            int weekOfYear = IsoWeekOfYear(date);
            // Week 0 belongs to the previous ISO year, so that year's week count is returned as
            // the week number.
            if (weekOfYear < 1)
            {
                return WeeksInIsoYear(date.Year - 1);
            }
            else
            {
                int lastWeekOfYear = WeeksInIsoYear(date.Year);
                // A computed week beyond the year's last week falls into week 1 of the next ISO
                // year.
                return weekOfYear <= lastWeekOfYear ? weekOfYear : 1;
            }
        }

        internal static int IsoYearWeekSkew(int year)
        {
            // Gives the Gregorian day of the week of December 31 of the year, 0 for Sunday through
            // 6 for Saturday, because each year shifts that day by one plus one per leap year.
            // WeeksInIsoYear's test for 4 is the Thursday case.
            return (year + year / 4 - year / 100 + year / 400) % 7;
        }
    }
}
