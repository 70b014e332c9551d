using System;
using System.ComponentModel;

namespace GrapeCity.Win.Calendar
{
    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.HolidayConverter))]
    [Serializable]
    public class Holiday : HolidayBase
    {
        #region Construcing
        private int _startMonth;
        private int _startDay;
        private int _endMonth;
        private int _endDay;
        private string _text;

        internal Holiday()
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="month">The <see cref="System.Int32" />  value.</param>
        /// <param name="day">The <see cref="System.Int32" />  value.</param>
        public Holiday(int month, int day)
            : this(null, month, day, month, day)
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="month">The <see cref="System.Int32" />  value.</param>
        /// <param name="day">The <see cref="System.Int32" />  value.</param>
        public Holiday(string name, int month, int day)
            : this(name, month, day, month, day)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="startMonth">The <see cref="System.Int32" />  value.</param>
        /// <param name="startDay">The <see cref="System.Int32" />  value.</param>
        /// <param name="endMonth">The <see cref="System.Int32" />  value.</param>
        /// <param name="endDay">The <see cref="System.Int32" />  value.</param>
        public Holiday(int startMonth, int startDay, int endMonth, int endDay)
            : this(null, startMonth, startDay, endMonth, endDay)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="startMonth">The <see cref="System.Int32" />  value at start date.</param>
        /// <param name="startDay">The <see cref="System.Int32" />  value at start date.</param>
        /// <param name="endMonth">The <see cref="System.Int32" />  value at end date.</param>
        /// <param name="endDay">The <see cref="System.Int32" />  value at end date.</param>
        public Holiday(string name, int startMonth, int startDay, int endMonth, int endDay)
        {
            // Days are checked against the leap year from HandyYear, so February accepts 29 and no
            // month accepts more days than it has in a leap year. DaysInMonth also throws
            // ArgumentOutOfRangeException for a month outside 1 to 12, so a bad month fails here
            // before any field is set. An end earlier in the year than the start is accepted.
            int dis = DateTime.DaysInMonth(HandyYear, startMonth);
            int die = DateTime.DaysInMonth(HandyYear, endMonth);
            if (startDay > dis || endDay > die)
                throw new System.ArgumentOutOfRangeException();
            this._startMonth = startMonth;
            this._startDay = startDay;
            this._endMonth = endMonth;
            this._endDay = endDay;
            this._text = name;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("Holiday.Name")]
        public override string Name
        {
            get { return this._text; }
            // Raises PropertyChanged on every assignment, even when the name is unchanged.
            set { this._text = value;OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Returns the leap year nearest to the current year, so that DaysInMonth for February
        /// gives 29 and a yearly rule on February 29 passes validation. The search steps outward
        /// one year at a time and tries the earlier year first on a tie. For example, from 2023 it
        /// tests 2023, then 2022, then 2024, and returns 2024.
        /// </summary>
        internal int HandyYear
        {
            get
            {
                int year = DateTime.Now.Year;
                for (int i = 0; year - i >= DateTime.MinValue.Year || year + i <= DateTime.MaxValue.Year; i++)
                {
                    // Each candidate is range-checked before IsLeapYear is called, because
                    // IsLeapYear throws ArgumentOutOfRangeException for years outside 1 to 9999.
                    if (year - i >= DateTime.MinValue.Year && System.DateTime.IsLeapYear(year - i))
                        return year - i;
                    if (year + i <= DateTime.MaxValue.Year && System.DateTime.IsLeapYear(year + i))
                        return year + i;
                }
                // Reached only if no year within DateTime's range is a leap year.
                return year;
            }
        }
        /// <summary>
        /// Gets or sets of start month value.
        /// </summary>
        /// <value>The <see cref="System.Int32" />  value.</value>
        [SRDescription("Holiday.StartMonth")]
        public int StartMonth
        {
            get { return this._startMonth; }
            set
            {
                // Assigning the current value is a no-op: no range check runs and no
                // PropertyChanged is raised.
                if (value != this._startMonth)
                {
                    if (value < 1 || value > 12)
                        throw new System.ArgumentOutOfRangeException();
                    this._startMonth = value;
                    OnPropertyChanged("StartMonth");
                }
            }
        }
        /// <summary>
        /// Gets or sets of start day value.
        /// </summary>
        /// <value>The <see cref="System.Int32" />  value.</value>
        [SRDescription("Holiday.StartDay")]
        public int StartDay
        {
            get { return this._startDay; }
            set
            {
                if (value != this._startDay)
                {
                    // The day is checked against the month held at the time of the call, so when
                    // both change, set StartMonth before StartDay. A later StartMonth change does
                    // not recheck the stored day: StartDay 31 with StartMonth 1 stays 31 if
                    // StartMonth is then set to 4.
                    int at = DateTime.DaysInMonth(HandyYear, this._startMonth);
                    if (value < 1 || value > at)
                        throw new System.ArgumentOutOfRangeException();
                    this._startDay = value;
                    OnPropertyChanged("StartDay");
                }
            }
        }
        /// <summary>
        /// Gets or sets of end month value.
        /// </summary>
        /// <value>The <see cref="System.Int32" />  value.</value>
        [SRDescription("Holiday.EndMonth")]
        public int EndMonth
        {
            get { return this._endMonth; }
            set
            {
                // Assigning the current value is a no-op: no range check runs and no
                // PropertyChanged is raised.
                if (value != this._endMonth)
                {
                    if (value < 1 || value > 12)
                        throw new System.ArgumentOutOfRangeException();
                    this._endMonth = value;
                    OnPropertyChanged("EndMonth");
                }
            }
        }
        /// <summary>
        /// Gets or sets of end day value.
        /// </summary>
        /// <value>The <see cref="System.Int32" />  value.</value>
        [SRDescription("Holiday.EndDay")]
        public int EndDay
        {
            get { return this._endDay; }
            set
            {
                if (value != this._endDay)
                {
                    // The day is checked against the current end month, so when both change, set
                    // EndMonth before EndDay. A later EndMonth change does not recheck the stored
                    // day.
                    int at = DateTime.DaysInMonth(HandyYear, this._endMonth);
                    if (value < 1 || value > at)
                        throw new System.ArgumentOutOfRangeException();
                    this._endDay = value;
                    OnPropertyChanged("EndDay");
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            // Matches when the date falls between start and end in month-then-day order, with both
            // ends inclusive. The year of date is ignored, which is what makes the rule repeat
            // every year. Example: for 3/20 to 4/5, both 3/31 and 4/5 match and 4/6 does not. A
            // range ending on 2/29 still covers 2/28 in a non-leap year, while a single-day rule
            // on 2/29 matches only in leap years.
            if ((date.Month > this._startMonth ||
                    (date.Month == this._startMonth && date.Day >= this._startDay)) &&
                    (date.Month < this._endMonth ||
                    (date.Month == this._endMonth && date.Day <= this._endDay)
                   ))
                return true;
            if ((date.Month < this._startMonth ||
                    (date.Month == this._startMonth && date.Day <= this._startDay)) &&
                    (date.Month > this._endMonth ||
                    (date.Month == this._endMonth && date.Day >= this._endDay)
                ))
                return true;
            return false;
        }

        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        public override bool IsYearly
        {
            get
            {
                // True because the rule holds only a month and day, so the same range recurs in
                // every year.
                return true;
            }
        }
        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            return IsHoliday(date) ? DayType.Holiday : DayType.Normal;
        }

        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            // The fields declared in this class are all value types or a string, so changing the
            // clone's months, days or name leaves this instance as it was.
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.ForceHolidayConverter))]
    [Serializable]
    public class ForceHoliday : HolidayBase
    {
        #region Constructing
        private DateTime _start;
        private DateTime _end;
        private string _text;

        internal ForceHoliday()
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="date">Holiday's date.</param>
        public ForceHoliday(DateTime date)
            : this(null, date, date)
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="date">Holiday's date.</param>
        public ForceHoliday(string name, DateTime date)
            : this(name, date, date)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="startDate">Start date. At this time, value of hour,minute,secord will be ignored.</param>
        /// <param name="endDate">End date. At this time, value of hour,minute,secord will be ignored.</param>
        public ForceHoliday(DateTime startDate, DateTime endDate)
            : this(null, startDate, endDate)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="startDate">Start date. At this time, value of hour,minute,secord will be ignored.</param>
        /// <param name="endDate">End date. At this time, value of hour,minute,secord will be ignored.</param>
        public ForceHoliday(string name, DateTime startDate, DateTime endDate)
        {
            // Stored as given, including any time of day and in any order; IsHoliday strips the
            // time when comparing.
            this._text = name;
            this._start = startDate;
            this._end = endDate;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("ForceHoliday.Name")]
        public override string Name
        {
            get { return this._text; }
            set { this._text = value;OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Gets or sets of start value.
        /// </summary>
        /// <value>The <see cref="System.DateTime" />  value.</value>
        [SRDescription("ForceHoliday.Start")]
        public DateTime Start
        {
            get { return this._start; }
            // Raises PropertyChanged only when the value differs.
            set { if (value != this._start) { this._start = value; OnPropertyChanged("Start"); } }
        }
        /// <summary>
        /// Gets or sets of end value.
        /// </summary>
        /// <value>The <see cref="System.DateTime" />  value.</value>
        [SRDescription("ForceHoliday.End")]
        public DateTime End
        {
            get { return this._end; }
            set { if (value != this._end) { this._end = value; OnPropertyChanged("End"); } }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            // Only the calendar date of each value is compared, so a time of day on date, Start or
            // End never changes the result.
            return DateTimeEx.IsInRange(date.Date, _start.Date, _end.Date);
        }

        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        public override bool IsYearly
        {
            get
            {
                // False because Start and End carry their own years, unlike Holiday, which reuses
                // a month and day every year.
                return false;
            }
        }
        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            // ForcedHoliday, rather than Holiday, marks a match from a dated range as opposed to a
            // rule that repeats every year.
            return IsHoliday(date) ? DayType.ForcedHoliday : DayType.Normal;
        }

        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

    }

    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.ForceWorkdayConverter))]
    [Serializable]
    public class ForceWorkday : HolidayBase
    {
        #region Constructing
        private DateTime _start;
        private DateTime _end;
        private string _text;

        internal ForceWorkday()
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="date">Holiday's date.</param>
        public ForceWorkday(DateTime date)
            : this(null, date, date)
        {
        }
        /// <summary>
        /// Create holiday belong to a day of a month.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="date">Holiday's date.</param>
        public ForceWorkday(string name, DateTime date)
            : this(name, date, date)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="startDate">Start date. At this time, value of hour,minute,secord will be ignored.</param>
        /// <param name="endDate">End date. At this time, value of hour,minute,secord will be ignored.</param>
        public ForceWorkday(DateTime startDate, DateTime endDate)
            : this(null, startDate, endDate)
        {
        }
        /// <summary>
        /// Create holiday belong to a time.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="startDate">Start date. At this time, value of hour,minute,secord will be ignored.</param>
        /// <param name="endDate">End date. At this time, value of hour,minute,secord will be ignored.</param>
        public ForceWorkday(string name, DateTime startDate, DateTime endDate)
        {
            this._text = name;
            this._start = startDate;
            this._end = endDate;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("ForceWorkday.Name")]
        public override string Name
        {
            get { return this._text; }
            set { this._text = value;OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Gets or sets of start value.
        /// </summary>
        /// <value>The <see cref="System.DateTime" />  value.</value>
        [SRDescription("ForceWorkday.Start")]
        public DateTime Start
        {
            get { return this._start; }
            set { if (value != this._start) { this._start = value; OnPropertyChanged("Start"); } }
        }
        /// <summary>
        /// Gets or sets of end value.
        /// </summary>
        /// <value>The <see cref="System.DateTime" />  value.</value>
        [SRDescription("ForceWorkday.End")]
        public DateTime End
        {
            get { return this._end; }
            set { if (value != this._end) { this._end = value; OnPropertyChanged("End"); } }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            // True here means the date is inside the forced-workday range, not that it is a day
            // off; TypeofDay turns a match into ForcedWorkday.
            return DateTimeEx.IsInRange(date.Date, _start.Date, _end.Date);
        }

        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        public override bool IsYearly
        {
            get
            {
                // False because Start and End carry their own years.
                return false;
            }
        }
        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            return IsHoliday(date) ? DayType.ForcedWorkday : DayType.Normal;
        }

        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

    }

    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.DayOfWeekHolidayConverter))]
    [Serializable]
    public class DayOfWeekHoliday : HolidayBase
    {
        #region Construcing
        private DayOfWeekInMonthFlags _weekdayOrder;
        private DayOfWeekFlags _dayOfWeek;
        private string _name = string.Empty;
        private MonthFlags _month = MonthFlags.NotSet;
        /// <summary>
        /// Create a DayOfWeekHoliday whose name is NotSet.
        /// </summary>
        public DayOfWeekHoliday()
        {
        }
        /// <summary>
        /// Create a DayOfWeekHoliday whose name is NotSet.
        /// </summary>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public DayOfWeekHoliday(MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, month, weekdayOrder, dayOfWeek)
        {
        }
        /// <summary>
        /// Create a DayOfWeekHoliday.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public DayOfWeekHoliday(string name, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            // Name is written straight to the field, so the constructor without a name leaves it
            // null rather than the string.Empty default. Month goes through its setter and raises
            // PropertyChanged, while the week-order and weekday fields are set without any
            // notification.
            this._name = name;
            this.Month = month;
            this._weekdayOrder = weekdayOrder;
            this._dayOfWeek = dayOfWeek;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("DayOfWeekHoliday.Name")]
        public override string Name
        {
            get { return this._name; }
            set { this._name = value;OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Gets or sets of month value.
        /// </summary>
        /// <value>The <see cref="GrapeCity.Win.Calendar.MonthFlags" />  value.</value>
        /// <remarks>Value <b>NotSet</b> is invalid.</remarks>
        [SRDescription("DayOfWeekHoliday.Month")]
        [System.ComponentModel.DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get { return this._month; }
            set { this._month = value;OnPropertyChanged("Month"); }
        }
        /// <summary>
        /// Get or Set value of week in month.
        /// </summary>
        [SRDescription("DayOfWeekHoliday.DayOfWeekInMonth")]
        [System.ComponentModel.DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return this._weekdayOrder; }
            set { this._weekdayOrder = value;OnPropertyChanged("DayOfWeekInMonth"); }
        }
        /// <summary>
        /// Get or Set value of day of week.
        /// </summary>
        [SRDescription("DayOfWeekHoliday.DayOfWeek")]
        [System.ComponentModel.DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return this._dayOfWeek; }
            set { this._dayOfWeek = value;OnPropertyChanged("DayOfWeek"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            // First and last day of the date's month. All three dates share a year and month, so
            // the DayOfYear differences below reduce to day-of-month arithmetic.
            DateTime afd = new DateTime(date.Year, date.Month, 1);
            DateTime ale = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            
            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            // The date's month and weekday are turned into single flag bits so they can be tested
            // against the rule's combined flags.
            MonthFlags month = ParseMonth(date.Month);
            DayOfWeekFlags dayOfWeek = ParseDayOfWeek(date.DayOfWeek);

            // Both masks must contain the date's bit, so one rule can list several months and
            // several weekdays at once. Example: a rule holding January, March and Monday matches
            // qualifying Mondays in either month.
            if (((this._month & month) == month) && ((this._dayOfWeek & dayOfWeek) == dayOfWeek))
            {
                // With All set, every matching weekday in the month qualifies and the position
                // within the month is not computed.
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                int days = 0;
                // Last is tested before and apart from the ordinals, so a rule holding both Last
                // and Second matches either case.
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                {
                    // Fewer than 7 days to the end of the month means no later day with the same
                    // weekday exists in this month. Example: in a 31-day month, the 25th gives 31
                    // - 25 = 6 and is the last one; the 24th gives 7 and is not.
                    days = ale.DayOfYear - date.DayOfYear;
                    if (days < 7)
                    {
                        return true;
                    }
                }
                // Position of this weekday within the month is (day - 1) / 7 + 1. Example: the
                // 15th gives 14 / 7 + 1 = 3, the third such weekday, and days 29 to 31 give 5. A
                // month has at most 31 days, so the result is always 1 to 5 and one case always
                // applies.
                days = date.DayOfYear - afd.DayOfYear;
                int tmp = days / 7 + 1;
                switch (tmp)
                {
                    case 1:
                        order = DayOfWeekInMonthFlags.First;
                        break;
                    case 2:
                        order = DayOfWeekInMonthFlags.Second;
                        break;
                    case 3:
                        order = DayOfWeekInMonthFlags.Third;
                        break;
                    case 4:
                        order = DayOfWeekInMonthFlags.Fourth;
                        break;
                    case 5:
                        order = DayOfWeekInMonthFlags.Fifth;
                        break;
                }
                // The ordinal is tested as a bit, so one rule may combine several ordinals, such
                // as First and Third. A date that Last did not match still reaches this test, so
                // the 29th can match Fifth.
                if ((this._weekdayOrder & order) == order)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.Holiday;
            }
            else
                return DayType.Normal;
        }
        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool IsYearly
        {
            get
            {
                // True because the rule has no year: the same months, weeks and weekdays are
                // matched in every year.
                return true;
            }
        }

        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            // The fields declared in this class are enums and a string, so changing the clone's
            // flags or name leaves this instance as it was.
            return this.MemberwiseClone();
        }

        #region internal

        /// <summary>
        /// Maps a month number 1 to 12 to its flag. DateTime.Month is always in that range, so the
        /// ArgumentException branch cannot be reached through IsHoliday.
        /// </summary>
        internal static MonthFlags ParseMonth(int a)
        {
            switch (a)
            {
                case 1:
                    return MonthFlags.January;
                case 2:
                    return MonthFlags.February;
                case 3:
                    return MonthFlags.March;
                case 4:
                    return MonthFlags.April;
                case 5:
                    return MonthFlags.May;
                case 6:
                    return MonthFlags.June;
                case 7:
                    return MonthFlags.July;
                case 8:
                    return MonthFlags.August;
                case 9:
                    return MonthFlags.September;
                case 10:
                    return MonthFlags.October;
                case 11:
                    return MonthFlags.November;
                case 12:
                    return MonthFlags.December;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Maps each System.DayOfWeek to its flag. Any value outside the seven defined days throws
        /// ArgumentException.
        /// </summary>
        internal static DayOfWeekFlags ParseDayOfWeek(System.DayOfWeek a)
        {
            switch (a)
            {
                case System.DayOfWeek.Sunday:
                    return DayOfWeekFlags.Sunday;
                case System.DayOfWeek.Monday:
                    return DayOfWeekFlags.Monday;
                case System.DayOfWeek.Tuesday:
                    return DayOfWeekFlags.Tuesday;
                case System.DayOfWeek.Wednesday:
                    return DayOfWeekFlags.Wednesday;
                case System.DayOfWeek.Thursday:
                    return DayOfWeekFlags.Thursday;
                case System.DayOfWeek.Friday:
                    return DayOfWeekFlags.Friday;
                case System.DayOfWeek.Saturday:
                    return DayOfWeekFlags.Saturday;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion
        #endregion

    }

    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.ForceDayOfWeekHolidayConverter))]
    [Serializable]
    public class ForceDayOfWeekHoliday : HolidayBase
    {
        #region Construcing
        private string _name = string.Empty;
        /// <summary>
        /// Defaults to the year current when the instance is created, so an instance made with the
        /// parameterless constructor matches only dates in that year until Year is set.
        /// </summary>
        private int _year = DateTime.Now.Year;
        private DayOfWeekInMonthFlags _weekdayOrder = DayOfWeekInMonthFlags.NotSet;
        private DayOfWeekFlags _dayOfWeek = DayOfWeekFlags.NotSet;
        private MonthFlags _month = MonthFlags.NotSet;
        /// <summary>
        /// Create a ForceDayOfWeekHoliday whose name is NotSet.
        /// </summary>
        public ForceDayOfWeekHoliday()
        {
        }
        /// <summary>
        /// Create a ForceDayOfWeekHoliday whose name is NotSet.
        /// </summary>
        /// <param name="year">See <see cref="System.Int32" /> .</param>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public ForceDayOfWeekHoliday(int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, year, month, weekdayOrder, dayOfWeek)
        {
        }
        /// <summary>
        /// Create a ForceDayOfWeekHoliday.
        /// </summary>
        /// <param name="name">The name of holiday.</param>
        /// <param name="year">See <see cref="System.Int32" /> .</param>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public ForceDayOfWeekHoliday(string name, int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            this._name = name;
            // Year goes through its setter, so an out-of-range year makes the constructor throw
            // ArgumentException.
            this.Year = year;
            this.Month = month;
            this._weekdayOrder = weekdayOrder;
            this._dayOfWeek = dayOfWeek;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("ForceDayOfWeekHoliday.Name")]
        public override string Name
        {
            get { return this._name; }
            set { this._name = value;OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Gets or sets of year value.
        /// </summary>
        [SRDescription("ForceDayOfWeekHoliday.Year")]
        public int Year
        {
            get { return this._year; }
            set
            {
                // Limited to the years DateTime can represent, 1 to 9999; any other value throws
                // ArgumentException. PropertyChanged is raised even when the year is unchanged.
                if (value < DateTime.MinValue.Year || value > DateTime.MaxValue.Year)
                {
                    throw new ArgumentException();
                }
                this._year = value;
                OnPropertyChanged("Year");
            }
        }
        /// <summary>
        /// Gets or sets of month value.
        /// </summary>
        /// <value>The <see cref="GrapeCity.Win.Calendar.MonthFlags" />  value.</value>
        /// <remarks>Value <b>NotSet</b> is invalid.</remarks>
        [SRDescription("ForceDayOfWeekHoliday.Month")]
        [System.ComponentModel.DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get
            {
                return this._month;
            }
            set
            {
                this._month = value;
                OnPropertyChanged("Month");
            }
        }
        /// <summary>
        /// Get or Set value of week in month.
        /// </summary>
        [SRDescription("ForceDayOfWeekHoliday.DayOfWeekInMonth")]
        [System.ComponentModel.DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return this._weekdayOrder; }
            set { this._weekdayOrder = value;OnPropertyChanged("DayOfWeekInMonth"); }
        }
        /// <summary>
        /// Get or Set value of day of week.
        /// </summary>
        [SRDescription("ForceDayOfWeekHoliday.DayOfWeek")]
        [System.ComponentModel.DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return this._dayOfWeek; }
            set { this._dayOfWeek = value;OnPropertyChanged("DayOfWeek"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            DateTime afd = new DateTime(date.Year, date.Month, 1);
            DateTime ale = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));

            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            MonthFlags month = ParseMonth(date.Month);
            DayOfWeekFlags dayOfWeek = ParseDayOfWeek(date.DayOfWeek);

            // Same matching as DayOfWeekHoliday.IsHoliday, plus an exact year test; dates in any
            // other year never match.
            if (this._year == date.Year && (this._month & month) == month && (this._dayOfWeek & dayOfWeek) == dayOfWeek)
            {
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                int days = 0;
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                {
                    // Fewer than 7 days left in the month means this is the last such weekday. In
                    // a 30-day month the 24th gives 6 and matches.
                    days = ale.DayOfYear - date.DayOfYear;
                    if (days < 7)
                    {
                        return true;
                    }
                }
                // (day - 1) / 7 + 1 gives a position of 1 to 5. Example: the 8th gives 7 / 7 + 1 =
                // 2, which is Second.
                days = date.DayOfYear - afd.DayOfYear;
                int tmp = days / 7 + 1;
                switch (tmp)
                {
                    case 1:
                        order = DayOfWeekInMonthFlags.First;
                        break;
                    case 2:
                        order = DayOfWeekInMonthFlags.Second;
                        break;
                    case 3:
                        order = DayOfWeekInMonthFlags.Third;
                        break;
                    case 4:
                        order = DayOfWeekInMonthFlags.Fourth;
                        break;
                    case 5:
                        order = DayOfWeekInMonthFlags.Fifth;
                        break;
                }
                if ((this._weekdayOrder & order) == order)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                // ForcedHoliday marks a match that applies to a single year.
                return DayType.ForcedHoliday;
            }
            else
                return DayType.Normal;
        }
        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool IsYearly
        {
            get
            {
                // False because the rule applies to one Year only.
                return false;
            }
        }

        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #region private

        /// <summary>
        /// Same mapping as DayOfWeekHoliday.ParseMonth. Months from DateTime are 1 to 12, so the
        /// throw cannot be reached through IsHoliday.
        /// </summary>
        private MonthFlags ParseMonth(int a)
        {
            switch (a)
            {
                case 1:
                    return MonthFlags.January;
                case 2:
                    return MonthFlags.February;
                case 3:
                    return MonthFlags.March;
                case 4:
                    return MonthFlags.April;
                case 5:
                    return MonthFlags.May;
                case 6:
                    return MonthFlags.June;
                case 7:
                    return MonthFlags.July;
                case 8:
                    return MonthFlags.August;
                case 9:
                    return MonthFlags.September;
                case 10:
                    return MonthFlags.October;
                case 11:
                    return MonthFlags.November;
                case 12:
                    return MonthFlags.December;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Same mapping as DayOfWeekHoliday.ParseDayOfWeek; undefined values throw
        /// ArgumentException.
        /// </summary>
        private DayOfWeekFlags ParseDayOfWeek(System.DayOfWeek a)
        {
            switch (a)
            {
                case System.DayOfWeek.Sunday:
                    return DayOfWeekFlags.Sunday;
                case System.DayOfWeek.Monday:
                    return DayOfWeekFlags.Monday;
                case System.DayOfWeek.Tuesday:
                    return DayOfWeekFlags.Tuesday;
                case System.DayOfWeek.Wednesday:
                    return DayOfWeekFlags.Wednesday;
                case System.DayOfWeek.Thursday:
                    return DayOfWeekFlags.Thursday;
                case System.DayOfWeek.Friday:
                    return DayOfWeekFlags.Friday;
                case System.DayOfWeek.Saturday:
                    return DayOfWeekFlags.Saturday;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion
        #endregion

    }

    /// <summary>Provides information of the Holiday object. </summary>
    [System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Calendar.ForceDayOfWeekWorkdayConverter))]
    [Serializable]
    public class ForceDayOfWeekWorkday : HolidayBase
    {
        #region Construcing

        private string _name = string.Empty;
        /// <summary>
        /// Defaults to the year current when the instance is created, so an instance made with the
        /// parameterless constructor matches only dates in that year until Year is set.
        /// </summary>
        private int _year = DateTime.Now.Year;
        private DayOfWeekInMonthFlags _weekdayOrder = DayOfWeekInMonthFlags.NotSet;
        private DayOfWeekFlags _dayOfWeek = DayOfWeekFlags.NotSet;
        private MonthFlags _month = MonthFlags.NotSet;
        /// <summary>
        /// Create a ForceDayOfWeekWorkday whose name is NotSet.
        /// </summary>
        public ForceDayOfWeekWorkday()
        {
        }
        /// <summary>
        /// Create a ForceDayOfWeekWorkday whose name is NotSet.
        /// </summary>
        /// <param name="year">See <see cref="System.Int32" /> .</param>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public ForceDayOfWeekWorkday(int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, year, month, weekdayOrder, dayOfWeek)
        {
        }
        /// <summary>
        /// Create a ForceDayOfWeekWorkday.
        /// </summary>
        /// <param name="name">The name of Workday.</param>
        /// <param name="year">See <see cref="System.Int32" /> .</param>
        /// <param name="month">See <see cref="MonthFlags" /> .</param>
        /// <param name="weekdayOrder">See <see cref="DayOfWeekInMonthFlags" /> .</param>
        /// <param name="dayOfWeek">See <see cref="DayOfWeekFlags" /> .</param>
        public ForceDayOfWeekWorkday(string name, int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            this._name = name;
            // Year goes through its setter, so an out-of-range year makes the constructor throw
            // ArgumentException.
            this.Year = year;
            this.Month = month;
            this._weekdayOrder = weekdayOrder;
            this._dayOfWeek = dayOfWeek;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or Set name of this holiday.
        /// </summary>
        [SRDescription("ForceDayOfWeekWorkday.Name")]
        public override string Name
        {
            get { return this._name; }
            set { this._name = value;OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Gets or sets of year value.
        /// </summary>
        [SRDescription("ForceDayOfWeekWorkday.Year")]
        public int Year
        {
            get { return this._year; }
            set
            {
                // Limited to the years DateTime can represent, 1 to 9999; any other value throws
                // ArgumentException. PropertyChanged is raised even when the year is unchanged.
                if (value < DateTime.MinValue.Year || value > DateTime.MaxValue.Year)
                {
                    throw new ArgumentException();
                }
                this._year = value;
                OnPropertyChanged("Year");
            }
        }
        /// <summary>
        /// Gets or sets of month value.
        /// </summary>
        /// <value>The <see cref="GrapeCity.Win.Calendar.MonthFlags" />  value.</value>
        /// <remarks>Value <b>NotSet</b> is invalid.</remarks>
        [SRDescription("ForceDayOfWeekWorkday.Month")]
        [System.ComponentModel.DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get { return this._month; }
            set { this._month = value;OnPropertyChanged("Month"); }
        }
        /// <summary>
        /// Get or Set value of week in month.
        /// </summary>
        [SRDescription("ForceDayOfWeekWorkday.DayOfWeekInMonth")]
        [System.ComponentModel.DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return this._weekdayOrder; }
            set { this._weekdayOrder = value;OnPropertyChanged("DayOfWeekInMonth"); }
        }
        /// <summary>
        /// Get or Set value of day of week.
        /// </summary>
        [SRDescription("ForceDayOfWeekWorkday.DayOfWeek")]
        [System.ComponentModel.DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return this._dayOfWeek; }
            set { this._dayOfWeek = value;OnPropertyChanged("DayOfWeek"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Gets value whether specified day is Holiday or not.
        /// </summary>
        /// <param name="date">Gets value whether specified day is Holiday or not.</param>
        /// <returns>A class isHoliday, if it is true; otherwise false.</returns>
        public override bool IsHoliday(DateTime date)
        {
            DateTime afd = new DateTime(date.Year, date.Month, 1);
            DateTime ale = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));

            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            MonthFlags month = ParseMonth(date.Month);
            DayOfWeekFlags dayOfWeek = ParseDayOfWeek(date.DayOfWeek);

            // Same matching as ForceDayOfWeekHoliday. A match here means the date is a forced
            // workday, which TypeofDay reports as ForcedWorkday.
            if (this._year == date.Year && (this._month & month) == month && (this._dayOfWeek & dayOfWeek) == dayOfWeek)
            {
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                int days = 0;
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                {
                    // Fewer than 7 days left in the month means this is the last such weekday.
                    days = ale.DayOfYear - date.DayOfYear;
                    if (days < 7)
                    {
                        return true;
                    }
                }
                // (day - 1) / 7 + 1 gives a position of 1 to 5. Example: the 22nd gives 21 / 7 + 1
                // = 4, which is Fourth.
                days = date.DayOfYear - afd.DayOfYear;
                int tmp = days / 7 + 1;
                switch (tmp)
                {
                    case 1:
                        order = DayOfWeekInMonthFlags.First;
                        break;
                    case 2:
                        order = DayOfWeekInMonthFlags.Second;
                        break;
                    case 3:
                        order = DayOfWeekInMonthFlags.Third;
                        break;
                    case 4:
                        order = DayOfWeekInMonthFlags.Fourth;
                        break;
                    case 5:
                        order = DayOfWeekInMonthFlags.Fifth;
                        break;
                }
                if ((this._weekdayOrder & order) == order)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get type of day of this holiday.
        /// </summary>
        /// <param name="date">Specify the date.</param>
        /// <returns>The type of the specified day.</returns>
        public override DayType TypeofDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.ForcedWorkday;
            }
            else
                return DayType.Normal;
        }
        /// <summary>
        /// Gets value whether specified holiday is yearly holiday or not.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override bool IsYearly
        {
            get
            {
                // False because the rule applies to one Year only.
                return false;
            }
        }
        /// <summary>
        /// Creates a duplicate of this holiday.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        #region private

        /// <summary>
        /// Same mapping as DayOfWeekHoliday.ParseMonth. Months from DateTime are 1 to 12, so the
        /// throw cannot be reached through IsHoliday.
        /// </summary>
        private MonthFlags ParseMonth(int a)
        {
            switch (a)
            {
                case 1:
                    return MonthFlags.January;
                case 2:
                    return MonthFlags.February;
                case 3:
                    return MonthFlags.March;
                case 4:
                    return MonthFlags.April;
                case 5:
                    return MonthFlags.May;
                case 6:
                    return MonthFlags.June;
                case 7:
                    return MonthFlags.July;
                case 8:
                    return MonthFlags.August;
                case 9:
                    return MonthFlags.September;
                case 10:
                    return MonthFlags.October;
                case 11:
                    return MonthFlags.November;
                case 12:
                    return MonthFlags.December;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Same mapping as DayOfWeekHoliday.ParseDayOfWeek; undefined values throw
        /// ArgumentException.
        /// </summary>
        private DayOfWeekFlags ParseDayOfWeek(System.DayOfWeek a)
        {
            switch (a)
            {
                case System.DayOfWeek.Sunday:
                    return DayOfWeekFlags.Sunday;
                case System.DayOfWeek.Monday:
                    return DayOfWeekFlags.Monday;
                case System.DayOfWeek.Tuesday:
                    return DayOfWeekFlags.Tuesday;
                case System.DayOfWeek.Wednesday:
                    return DayOfWeekFlags.Wednesday;
                case System.DayOfWeek.Thursday:
                    return DayOfWeekFlags.Thursday;
                case System.DayOfWeek.Friday:
                    return DayOfWeekFlags.Friday;
                case System.DayOfWeek.Saturday:
                    return DayOfWeekFlags.Saturday;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion
        #endregion

    }
}
