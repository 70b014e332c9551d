#nullable enable
#pragma warning disable CS0067
#pragma warning disable CS8618 // null 非許容のフィールドには、コンストラクター終了時に null 以外の値が入っていなければなりません。Null 許容として宣言することをご検討ください。
#pragma warning disable CS8600 // null リテラルまたは Null の可能性がある値を null 非許容型に変換しています。
#pragma warning disable CS8603 // Null 参照戻り値である可能性があります。
#pragma warning disable CS8625 // null リテラルを null 非許容参照型に変換することはできません。
#pragma warning disable CS8629 // Nullable 値型に Null 値があります。
using System;
using System.Collections.Generic;

namespace GrapeCity.iCalendar
{
    /// <summary> Class that indicates the day of week and its ordinal position. </summary>
    internal class iCalendarDay
    {
        #region constructor

        /// <summary> Initialize instance of iCalendarDay. </summary>
        public iCalendarDay()
            : this(DayOfWeek.Monday, int.MinValue)
        {
        }

        /// <summary> Initialize instance of iCalendarDay. </summary>
        public iCalendarDay(DayOfWeek dayOfWeek)
            : this(dayOfWeek, int.MinValue)
        {
        }

        /// <summary> Initialize instance of iCalendarDay with ordinal position. </summary>
        public iCalendarDay(DayOfWeek dayOfWeek, int seqNum)
        {
            this.SequenceNumber = seqNum;
            this.DayOfWeek = dayOfWeek;
        }
        #endregion

        #region Property
        /// <summary> Get or set the ordinal number. </summary>
        /// <remarks> Specify the ordinal number relevant to the frequency. The specification order is plus from the top and minus from the end. </remarks>
        public int SequenceNumber
        {
            get;
            set;
        }

        /// <summary> Get or set day. </summary>
        public DayOfWeek DayOfWeek
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary> iCalendar period Duration structure. </summary>
    internal class iCalendarPeriod
    {
        #region constructor

        public iCalendarPeriod()
        {
        }
        #endregion

        #region Property

        /// <summary> Get or set start date and time. </summary>
        public System.DateTime Start
        {
            get;
            set;
        }

        /// <summary> Get or set end date and time. </summary>
        public System.DateTime End
        {
            get;
            set;
        }

        /// <summary> Get or set Duration. </summary>
        public System.TimeSpan Duration
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary> Class to manage the recurrence rule of schedules and tasks . </summary>
    internal class iCalendarRecurrenceRule
    {
        #region Constructor / Destructor

        public iCalendarRecurrenceRule()
        {
            // Defaults act as "unset". Until is MaxValue and places no end. Count and Interval are
            // int.MinValue and are not read by IsValidDate.
            this.Until = DateTime.MaxValue;
            this.Count = int.MinValue;
            this.Interval = int.MinValue;
            this.FirstDayOfWeek = DayOfWeek.Monday;
            this.BySecond = new List<int>();
            this.ByMinute = new List<int>();
            this.ByHour = new List<int>();
            this.ByDay = new List<iCalendarDay>();
            this.ByMonthDay = new List<int>();
            this.ByYearDay = new List<int>();
            this.ByWeekNum = new List<int>();
            this.ByMonth = new List<int>();
            this.BySetPos = new List<int>();
            this.StaticOccurrences = new List<System.DateTime>();
        }
        #endregion

        #region Property

        /// <summary> Get or set the Frequency type. </summary>
        public FrequencyType Frequency
        {
            get;
            set;
        }

        /// <summary> Get or set the repetition termination date and time. </summary>
        public System.DateTime Until
        {
            get;
            set;
        }

        /// <summary> Get or set the number of iterations. </summary>
        public int Count
        {
            get;
            set;
        }

        /// <summary> Get or set the interval value. </summary>
        public int Interval
        {
            get;
            set;
        }
        /// <summary> Get or set the second number in repeat rule. </summary>
        public List<int> BySecond
        {
            get;
            set;
        }

        /// <summary> Get or set the minute number in repeat rule. </summary>
        public List<int> ByMinute
        {
            get;
            set;
        }

        /// <summary> Get or set the hour number in repeat rule. </summary>
        public List<int> ByHour
        {
            get;
            set;
        }

        /// <summary> Get or set the day list in the repetition rule. </summary>
        public System.Collections.Generic.List<iCalendarDay> ByDay
        {
            get;
            set;
        }

        /// <summary> Get or set the day number within the month. </summary>
        public List<int> ByMonthDay
        {
            get;
            set;
        }
        /// <summary> Get or set the day number of the year. </summary>
        public List<int> ByYearDay
        {
            get;
            set;
        }
        /// <summary> Get or set the week number. </summary>
        public List<int> ByWeekNum
        {
            get;
            set;
        }

        /// <summary> Get or set the first day of the week. </summary>
        public DayOfWeek FirstDayOfWeek
        {
            get;
            set;
        }
        /// <summary> Get or set the month number. </summary>
        public List<int> ByMonth
        {
            get;
            set;
        }
        /// <summary> Get or set the appearance rule list. </summary>
        public List<int> BySetPos
        {
            get;
            set;
        }
        /// <summary> Get or set occurrence directly specified by BY. </summary>
        public List<System.DateTime> StaticOccurrences
        {
            get;
            set;
        }
        #endregion

        #region Mothod

        /// <summary> Determines whether the specified date is valid on the recurrence rule. </summary>
        public bool IsValidDate(System.DateTime date)
        {
            // Until is inclusive, so a date exactly equal to Until still passes.
            if (date > this.Until)
                return false;

            if (this.BySecond.Count != 0 && !this.BySecond.Contains(date.Second))
                return false;

            if (this.ByMinute.Count != 0 && !this.ByMinute.Contains(date.Minute))
                return false;

            if (this.ByHour.Count != 0 && !this.ByHour.Contains(date.Hour))
                return false;

            if (this.ByDay.Count != 0)
            {
                bool isValidDay = false;
                foreach (iCalendarDay tmpDay in this.ByDay)
                {
                    if (CheckiCalendarDay(this, tmpDay, date))
                    {
                        isValidDay = true;
                        break;
                    }
                }
                if (!isValidDay)
                    return false;
            }

            // Week checks use the current culture's calendar, so the results follow the thread
            // culture.
            var calendar = System.Globalization.CultureInfo.CurrentCulture.Calendar;

            if (this.ByWeekNum.Count != 0)
            {
                bool isValidWeekNum = false;

                // The week number of 31 December stands in for the number of weeks in the year,
                // used to resolve negative week numbers.
                int weeksOfYear = calendar.GetWeekOfYear(new System.DateTime(date.Year, 12, 31), System.Globalization.CalendarWeekRule.FirstFourDayWeek, this.FirstDayOfWeek);
                int weekOfYear = calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstFourDayWeek, this.FirstDayOfWeek);
                foreach (int weekNum in this.ByWeekNum)
                {
                    // A negative week number counts from the end. For example, -1 in a year whose
                    // last week is 52 gives 52 + (-1) + 1 = 52.
                    if ((weekNum > 0 && weekNum == weekOfYear)
                        || (weekNum < 0 && weeksOfYear + weekNum + 1 == weekOfYear))
                        isValidWeekNum = true;
                }

                if (!isValidWeekNum)
                    return false;
            }

            if (this.ByMonth.Count != 0 && !this.ByMonth.Contains(date.Month))
                return false;

            if (this.ByMonthDay.Count != 0)
            {
                bool isValidMonthDay = false;
                int daysInMonth = System.DateTime.DaysInMonth(date.Year, date.Month);

                foreach (int monthDay in this.ByMonthDay)
                {
                    if (monthDay > 0 && monthDay == date.Day)
                        isValidMonthDay = true;
                    else if (monthDay < 0 && daysInMonth + monthDay + 1 == date.Day)
                        isValidMonthDay = true;
                }

                if (!isValidMonthDay)
                    return false;
            }

            if (this.ByYearDay.Count != 0)
            {
                bool isValidYearDay = false;
                var dateBase = new System.DateTime(date.Year, 1, 1);

                foreach (int yearDay in this.ByYearDay)
                {
                    // Day 1 is 1 January and -1 is 31 December, found by stepping back one day
                    // from 1 January of the next year. Only the date part is compared.
                    if (yearDay > 0 && date.Date == dateBase.AddDays(yearDay - 1))
                        isValidYearDay = true;
                    else if (yearDay < 0 && date.Date == dateBase.AddYears(1).AddDays(yearDay))
                        isValidYearDay = true;
                }

                if (!isValidYearDay)
                    return false;
            }

            return true;
        }

        /// <summary> Determines whether the specified date is valid for iCalendarday. </summary>
        private static bool CheckiCalendarDay(iCalendarRecurrenceRule recurrenceRule, iCalendarDay day, System.DateTime date)
        {
            bool isValid = false;
            if (day.DayOfWeek == date.DayOfWeek)
                isValid = true;

            if (isValid && day.SequenceNumber != int.MinValue)
            {
                // A negative ordinal walks backward from the last day, and a positive one walks
                // forward from the first day.
                int dir = day.SequenceNumber < 0 ? -1 : 1;
                int plusCalcDay = day.SequenceNumber < 0 ? 1 : 0;
                int val = Math.Abs(day.SequenceNumber);

                switch (recurrenceRule.Frequency)
                {
                    case FrequencyType.Monthly:
                        var tDate = new System.DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second, date.Kind);
                        tDate = System.DateTime.SpecifyKind(tDate, date.Kind);

                        if (plusCalcDay > 0)
                        {
                            tDate = tDate.AddMonths(1).AddDays(-1);
                        }

                        // For example, 2 with Tuesday steps forward to the first Tuesday of the
                        // month, then adds 7 days once. The result is compared by date only.
                        while (tDate.DayOfWeek != day.DayOfWeek)
                            tDate = tDate.AddDays(dir);

                        for (int i = 1; i < val; i++)
                            tDate = tDate.AddDays(7 * dir);

                        if (date.Date != tDate.Date)
                            isValid = false;
                        break;

                    case FrequencyType.Yearly:

                        var tMonthDays = new System.Collections.Generic.List<int>();
                        // With no ByMonth the ordinal counts across the whole year from 1 January,
                        // or back from 31 December when negative. With ByMonth it counts within
                        // each listed month.
                        if (recurrenceRule.ByMonth.Count == 0)
                            tMonthDays.Add(1);
                        else
                            tMonthDays = recurrenceRule.ByMonth;

                        bool checkDays = false;
                        foreach (int tMonth in tMonthDays)
                        {
                            // The candidate copies the hour, minute and second from the input so
                            // the full DateTime comparison below can match. Sub-second parts are
                            // not copied.
                            var tmpDate = new System.DateTime(date.Year, tMonth, 1, date.Hour, date.Minute, date.Second, date.Kind);
                            tmpDate = System.DateTime.SpecifyKind(tmpDate, date.Kind);

                            if (plusCalcDay > 0)
                            {
                                if (recurrenceRule.ByMonth.Count == 0)
                                    tmpDate = tmpDate.AddYears(1).AddDays(-1);
                                else
                                    tmpDate = tmpDate.AddMonths(1).AddDays(-1);
                            }

                            while (tmpDate.DayOfWeek != day.DayOfWeek)
                                tmpDate = tmpDate.AddDays(dir);

                            for (int i = 1; i < val; i++)
                                tmpDate = tmpDate.AddDays(7 * dir);

                            // A match in any listed month is enough.
                            if (date == tmpDate)
                                checkDays = true;
                        }

                        if (!checkDays)
                            isValid = false;
                        break;
                }
            }
            return isValid;
        }
        #endregion
    }
}
