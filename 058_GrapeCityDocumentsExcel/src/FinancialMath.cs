using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Day-count, coupon, payment and solver helpers of the financial and date functions, with the
    /// names their callers use. Basis: 0 US 30/360, 1 actual/actual, 2 actual/360, 3 actual/365,
    /// 4 European 30/360.
    /// </summary>
    internal static partial class FinancialMath
    {
        /// <summary>
        /// Days from start to end under the basis; negative when end comes before start.
        /// </summary>
        internal static int g(DateTime start, DateTime end, int basis)
        {
            if (basis != 0 && basis != 4)
            {
                return (int)(end.Date - start.Date).TotalDays;
            }
            int startDay = start.Day;
            int endDay = end.Day;
            if (basis == 0)
            {
                // US (NASD): the last day of February counts as the 30th, and a 31st end day
                // counts as the 30th when the start day is the 30th or 31st.
                bool startLastOfFeb = start.Month == 2 && start.Day == DateTime.DaysInMonth(start.Year, 2);
                bool endLastOfFeb = end.Month == 2 && end.Day == DateTime.DaysInMonth(end.Year, 2);
                if (startLastOfFeb && endLastOfFeb)
                {
                    endDay = 30;
                }
                if (startLastOfFeb)
                {
                    startDay = 30;
                }
                if (endDay == 31 && startDay >= 30)
                {
                    endDay = 30;
                }
                if (startDay == 31)
                {
                    startDay = 30;
                }
            }
            else
            {
                startDay = Math.Min(startDay, 30);
                endDay = Math.Min(endDay, 30);
            }
            return (end.Year - start.Year) * 360 + (end.Month - start.Month) * 30 + (endDay - startDay);
        }

        /// <summary>
        /// Days of the year that holds the date under the basis.
        /// </summary>
        internal static double h(DateTime date, int basis)
        {
            switch (basis)
            {
                case 1:
                    return DateTime.IsLeapYear(date.Year) ? 366.0 : 365.0;
                case 3:
                    return 365.0;
                default:
                    return 360.0;
            }
        }
    }
}
