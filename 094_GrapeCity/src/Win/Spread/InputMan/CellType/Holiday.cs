/*
 * Defines calendar rules that each decide, for a given DateTime, whether the date matches the rule
 * and which DayType it yields. The rules are a yearly month/day range, a one-off date range forced
 * to holiday or to workday, and yearly or single-year patterns built from month, weekday and
 * occurrence-in-month flags. Each class derives from HolidayBase and overrides IsHoliday,
 * TypeOfDay, Name, IsYearly and Clone. TypeOfDay in every class calls IsHoliday and maps a match
 * to Holiday, ForcedHoliday or ForcedWorkday, and anything else to Normal. Where a setter checks
 * ranges or enum values it does so before storing, then raises PropertyChanged through the base
 * class's OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // the views' calendar helper, not the global one of 088
    using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;

    /// <summary>
    /// A yearly rule given by start and end month/day, with the year of the tested date ignored.
    /// Months must be 1 to 12, and days are bounded by the month's length in a leap year, so
    /// February 29 is accepted.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.HolidayConverter))]
    public class Holiday : HolidayBase
    {
        /// <summary>
        /// The shorter constructors forward to the full one; a single-day rule is a range whose
        /// start equals its end, and an omitted name is stored as null.
        /// </summary>
        public Holiday(int month, int day) : this(null, month, day, month, day) { }
        public Holiday(string name, int month, int day) : this(name, month, day, month, day) { }
        public Holiday(int startMonth, int startDay, int endMonth, int endDay) : this(null, startMonth, startDay, endMonth, endDay) { }
        public Holiday(string name, int startMonth, int startDay, int endMonth, int endDay)
        {
            // Months are checked first because the day bounds below depend on them. For example,
            // startMonth 4 with startDay 31 throws with the bounds 1 to 30, while startMonth 2
            // with startDay 29 passes because HandyYear is a leap year.
            if (startMonth < 1 || startMonth > 12)
            {
                throw new System.ArgumentOutOfRangeException("startMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "startMonth", startMonth, 1, 12 }));
            }
            if (endMonth < 1 || endMonth > 12)
            {
                throw new System.ArgumentOutOfRangeException("endMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "endMonth", endMonth, 1, 12 }));
            }
            // HandyYear is computed twice here, and each call scans from the current year.
            int handyStartDay = DateTime.DaysInMonth(HandyYear, startMonth);
            int handyEndDay = DateTime.DaysInMonth(HandyYear, endMonth);
            if (startDay < 1 || startDay > handyStartDay)
            {
                throw new System.ArgumentOutOfRangeException("startDay", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "startDay", startDay, 1, handyStartDay }));
            }
            if (endDay < 1 || endDay > handyEndDay)
            {
                throw new System.ArgumentOutOfRangeException("endDay", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "endDay", endDay, 1, handyEndDay }));
            }

            this._startMonth = startMonth;
            this._startDay = startDay;
            this._endMonth = endMonth;
            this._endDay = endDay;
            this._text = name;
        }

        /// <summary>
        /// Returns the leap year nearest to the current year, used only to size months so that
        /// February allows 29 days. At each distance i it tries year - i before year + i, so an
        /// earlier leap year wins a tie. For example, if the current year is one past a leap year,
        /// i = 1 returns year - 1.
        /// </summary>
        internal int HandyYear
        {
            get
            {
                int year = DateTime.Now.Year;
                // The loop runs while at least one direction is still inside the DateTime year
                // range, and each test is guarded so that no out-of-range year reaches IsLeapYear.
                for (int i = 0; year - i >= DateTime.MinValue.Year || year + i <= DateTime.MaxValue.Year; i++)
                {
                    if ((year - i >= DateTime.MinValue.Year) && DateTime.IsLeapYear(year - i))
                        return year - i;
                    if ((year + i <= DateTime.MaxValue.Year) && DateTime.IsLeapYear(year + i))
                        return year + i;
                }
                // Reached only if the loop ends without finding a leap year.
                return year;
            }
        }

        [SRDescription("Holiday.StartMonth"), ]
        public int StartMonth
        {
            get { return _startMonth; }
            set
            {
                // Assigning the stored value returns early, so no PropertyChanged is raised for a
                // no-op assignment.
                if (value == this._startMonth)
                    return;
                if (value < 1 || value > 12)
                {
                    throw new System.ArgumentOutOfRangeException("StartMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "StartMonth", value, 1, 12 }));
                }
                this._startMonth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StartMonth"));
            }
        }

        /// <summary>
        /// StartDay is validated against the month stored at that moment, so when changing both
        /// month and day, assign StartMonth first.
        /// </summary>
        [SRDescription("Holiday.StartDay")]
        public int StartDay
        {
            get { return _startDay; }
            set
            {
                if (value == this._startDay)
                    return;

                // The bound comes from the current _startMonth in a leap year, so month 2 gives
                // 29, month 4 gives 30, and month 1 gives 31.
                int handyDay = DateTime.DaysInMonth(HandyYear, _startMonth);
                if (value < 1 || value > handyDay)
                {
                    throw new System.ArgumentOutOfRangeException("StartDay", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "StartDay", value, 1, handyDay.ToString() }));
                }
                this._startDay = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StartDay"));

            }
        }

        /// <summary>
        /// Like StartMonth, this setter checks only 1 to 12 and leaves EndDay as it is.
        /// </summary>
        [SRDescription("Holiday.EndMonth")]
        public int EndMonth
        {
            get { return _endMonth; }
            set
            {
                if (value == this._endMonth)
                    return;
                if (value < 1 || value > 12)
                {
                    throw new System.ArgumentOutOfRangeException("EndMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "EndMonth", value, 1, 12 }));
                }
                this._endMonth = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EndMonth"));
            }
        }

        [SRDescription("Holiday.EndDay")]
        public int EndDay
        {
            get { return _endDay; }
            set
            {
                if (value == this._endDay)
                    return;

                // The bound comes from the stored _endMonth, so assign EndMonth before EndDay when
                // changing both.
                int handyEndDay = DateTime.DaysInMonth(HandyYear, _endMonth);
                if (value < 1 || value > handyEndDay)
                {
                    throw new System.ArgumentOutOfRangeException("EndDay", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "EndDay", value, 1, handyEndDay.ToString() }));
                }
                this._endDay = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EndDay"));
            }
        }

        /// <summary>
        /// Compares only month and day. The first clause matches dates from start to end inclusive,
        /// and the second matches dates from end to start inclusive, so swapping the endpoints
        /// gives the same result. For example, Holiday(5, 3, 5, 5) and Holiday(5, 5, 5, 3) both
        /// match May 3, 4 and 5 of any year and nothing else.
        /// </summary>
        public override bool IsHoliday(DateTime date)
        {
            return ((date.Month > _startMonth) || (date.Month == _startMonth && date.Day >= _startDay)) && ((date.Month < _endMonth) || (date.Month == _endMonth && date.Day <= _endDay))
                || ((date.Month > _endMonth) || (date.Month == _endMonth && date.Day >= _endDay)) && ((date.Month < _startMonth) || (date.Month == _startMonth && date.Day <= _startDay));
        }

        /// <summary>
        /// The name may be null, which the shorter constructors store. The setter raises
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        public override string Name
        {
            get { return this._text; }
            set
            {
                this._text = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>
        /// True because IsHoliday never looks at the year of the date.
        /// </summary>
        public override bool IsYearly
        {
            get { return true; }
        }

        /// <summary>
        /// A match yields DayType.Holiday and anything else yields Normal.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (!IsHoliday(date))
            {
                return DayType.Normal;
            }
            return DayType.Holiday;
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the name reference, into a new object of
        /// the same runtime type.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// These are written directly by the constructor and through the validating setters.
        /// </summary>
        private int _startMonth, _startDay, _endMonth, _endDay;
        private string _text;
    }
    /// <summary>
    /// A one-off rule covering a span of calendar dates, year included, whose matching days are
    /// reported as forced holidays.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ForceHolidayConverter))]
    public class ForceHoliday : HolidayBase
    {
        /// <summary>
        /// The single-date constructors pass the same date as both start and end, so the range
        /// covers exactly that day.
        /// </summary>
        public ForceHoliday(DateTime date) : this(null, date, date) { }
        public ForceHoliday(string name, DateTime date) : this(name, date, date) { }
        public ForceHoliday(DateTime startDate, DateTime endDate) : this(null, startDate, endDate) { }
        /// <summary>
        /// The dates are stored as given, time of day included, with no ordering or range check.
        /// IsHoliday strips the time before comparing.
        /// </summary>
        public ForceHoliday(string name, DateTime startDate, DateTime endDate)
        {
            _text = name;
            _start = startDate;
            _end = endDate;
        }

        [SRDescription("ForceHoliday.Start")]
        public DateTime Start
        {
            get { return _start; }
            set
            {
                // Comparing with == includes the time of day, so changing only the time still
                // counts as a change and raises PropertyChanged.
                if (value == _start)
                    return;

                _start = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Start"));

            }
        }

        [SRDescription("ForceHoliday.End")]
        public DateTime End
        {
            get { return _end; }
            set
            {
                if (value == _end)
                    return;

                _end = value;
                OnPropertyChanged(new PropertyChangedEventArgs("End"));

            }
        }

        public override bool IsHoliday(DateTime date)
        {
            // Each value is reduced to its Date, so a date at 23:59 still matches a range that
            // ends at midnight of the same day.
            return CalendarHelper.IsInRange(date.Date, _start.Date, _end.Date);
        }

        public override string Name
        {
            get { return this._text; }
            set
            {
                this._text = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>
        /// False because the comparison uses full dates with the year included.
        /// </summary>
        public override bool IsYearly
        {
            get { return false; }
        }

        /// <summary>
        /// A match yields DayType.ForcedHoliday and anything else yields Normal.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (!IsHoliday(date))
            {
                return DayType.Normal;
            }
            return DayType.ForcedHoliday;
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        private DateTime _start, _end;
        private string _text;

    }

    /// <summary>
    /// A one-off rule covering a span of calendar dates whose matching days are reported as forced
    /// workdays.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ForceWorkdayConverter))]
    public class ForceWorkday : HolidayBase
    {
        public ForceWorkday(DateTime date) : this(null, date, date) { }
        public ForceWorkday(string name, DateTime date) : this(name, date, date) { }
        public ForceWorkday(DateTime startDate, DateTime endDate) : this(null, startDate, endDate) { }

        /// <summary>
        /// The dates are stored as given, with no ordering check. Only their Date parts are used
        /// for matching.
        /// </summary>
        public ForceWorkday(string name, DateTime startDate, DateTime endDate)
        {
            _text = name;
            _start = startDate;
            _end = endDate;
        }

        [SRDescription("ForceWorkday.Start")]
        public DateTime Start
        {
            get { return _start; }
            set
            {
                if (value == _start)
                    return;

                _start = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Start"));

            }
        }

        [SRDescription("ForceWorkday.End")]
        public DateTime End
        {
            get { return _end; }
            set
            {
                if (value == _end)
                    return;

                _end = value;
                OnPropertyChanged(new PropertyChangedEventArgs("End"));

            }
        }

        /// <summary>
        /// Returns true for dates inside the range even though the rule marks them as workdays.
        /// TypeOfDay gives that match its meaning.
        /// </summary>
        public override bool IsHoliday(DateTime date)
        {
            return CalendarHelper.IsInRange(date.Date, _start.Date, _end.Date);
        }

        public override string Name
        {
            get { return this._text; }
            set
            {
                this._text = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        public override bool IsYearly
        {
            get { return false; }
        }

        /// <summary>
        /// This mapping is the reverse of the other classes: a match yields ForcedWorkday, and
        /// anything else yields Normal.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.ForcedWorkday;
            }
            return DayType.Normal;
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        private DateTime _start, _end;
        private string _text;
    }

    /// <summary>
    /// A yearly rule that matches a date when its month, its weekday, and its position among that
    /// weekday's occurrences in the month are all set in the stored flag values.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.DayOfWeekHolidayConverter))]
    public class DayOfWeekHoliday : HolidayBase
    {
        /// <summary>
        /// The parameterless constructor leaves the flags at their zero defaults and the name
        /// empty.
        /// </summary>
        public DayOfWeekHoliday() { }
        public DayOfWeekHoliday(MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, month, weekdayOrder, dayOfWeek) { }

        public DayOfWeekHoliday(string name, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            // Enum.IsDefined accepts only values declared as named members, so a combination of
            // flags passes only if it is itself a named member.
            if (!Enum.IsDefined(typeof(MonthFlags), month))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(month), (int)month, typeof(MonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), weekdayOrder))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(weekdayOrder), (int)weekdayOrder, typeof(DayOfWeekInMonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekFlags), dayOfWeek))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(dayOfWeek), (int)dayOfWeek, typeof(DayOfWeekFlags));
            }
            this._name = name;
            // Month is assigned through its property, which checks it again and raises
            // PropertyChanged. The other two flags are written straight to their fields.
            this.Month = month;
            this._weekdayOrder = weekdayOrder;
            this._dayOfWeek = dayOfWeek;
        }
        [SRDescription("DayOfWeekHoliday.Month")]
        [DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get { return _month; }
            set
            {
                if (!Enum.IsDefined(typeof(MonthFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(MonthFlags));
                }
                _month = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Month"));
            }
        }
        [SRDescription("DayOfWeekHoliday.DayOfWeekInMonth")]
        [DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return _weekdayOrder; }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(DayOfWeekInMonthFlags));
                }
                _weekdayOrder = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeekInMonth"));
            }
        }
        [SRDescription("DayOfWeekHoliday.DayOfWeek")]
        [DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(DayOfWeekFlags));
                }
                _dayOfWeek = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeek"));
            }
        }

        public override bool IsHoliday(DateTime date)
        {
            // The first and last days of the date's month are built from strings parsed with the
            // invariant culture, so the result does not depend on the user's date format. Only
            // their DayOfYear values are used, for distances within the month.
            DateTime daystart = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/1", DateTimeFormatInfo.InvariantInfo);
            DateTime dayend = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/" + DateTime.DaysInMonth(date.Year, date.Month).ToString(), DateTimeFormatInfo.InvariantInfo);
            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            MonthFlags month = ParseMonth(date.Month);
            DayOfWeekFlags dayOfWeek = ParseDayOfWeek(date.DayOfWeek);
            // Both the month bit and the weekday bit of the date must be present in the stored
            // flags. Each is a single bit, so the AND equals it only when that bit is set.
            if ((_month & month) == month && (_dayOfWeek & dayOfWeek) == dayOfWeek)
            {
                // Every bit of All must be present, and then each occurrence of the weekday
                // matches.
                if ((_weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                else
                {
                    // Fewer than seven days left in the month means no later same weekday follows,
                    // so this is the last occurrence. For example, in a 31-day month the 25th
                    // gives 31 - 25 = 6, so it counts as last.
                    if ((_weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                    {
                        int dayCount = dayend.DayOfYear - date.DayOfYear;
                        if (dayCount < 7)
                            return true;
                    }
                    // The zero-based day index divided by 7 gives the occurrence number. For
                    // example, the 15th gives 14 / 7 + 1 = 3 (Third), and the 29th to 31st give 5
                    // (Fifth). A month has at most 31 days, so the result is always 1 to 5 and one
                    // case always applies.
                    int totalDaycount = date.DayOfYear - daystart.DayOfYear;
                    switch (totalDaycount / 7 + 1)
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
                    // If Last did not already match, the date matches only when its occurrence bit
                    // is set.
                    if ((_weekdayOrder & order) == order)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A match yields DayType.Holiday and anything else yields Normal.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.Holiday;
            }
            return DayType.Normal;
        }
        /// <summary>
        /// Hidden from property browsing. It returns true because the year of the date is never
        /// compared.
        /// </summary>
        [Browsable(false)]
        public override bool IsYearly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Maps a month number to its single MonthFlags bit. DateTime.Month is always 1 to 12, so
        /// the default branch is not reached from IsHoliday.
        /// </summary>
        private MonthFlags ParseMonth(int month)
        {
            switch (month)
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
                    throw new System.ArgumentOutOfRangeException("Month", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "Month", month, 1, 12 }));
            }
        }

        /// <summary>
        /// Maps System.DayOfWeek to the matching DayOfWeekFlags bit. The default branch is reached
        /// only for a value outside the seven named days.
        /// </summary>
        private DayOfWeekFlags ParseDayOfWeek(System.DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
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
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(dayOfWeek), (int)dayOfWeek, typeof(DayOfWeekFlags));
            }
        }

        private MonthFlags _month;
        private DayOfWeekInMonthFlags _weekdayOrder;
        private DayOfWeekFlags _dayOfWeek;
        /// <summary>
        /// The name starts as an empty string, but the named constructors may replace it with null.
        /// </summary>
        private string _name = string.Empty;
    }
    /// <summary>
    /// The same month, weekday and occurrence pattern as DayOfWeekHoliday, but limited to a single
    /// year. Matching days are reported as forced holidays.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.ForceDayOfWeekHolidayConverter))]
    public class ForceDayOfWeekHoliday : HolidayBase
    {
        /// <summary>
        /// The parameterless constructor keeps the year set by the field initializer, which is the
        /// current year at construction time.
        /// </summary>
        public ForceDayOfWeekHoliday() { }
        public ForceDayOfWeekHoliday(int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, year, month, weekdayOrder, dayOfWeek) { }

        public ForceDayOfWeekHoliday(string name, int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            if (!Enum.IsDefined(typeof(MonthFlags), month))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(month), (int)month, typeof(MonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), weekdayOrder))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(weekdayOrder), (int)weekdayOrder, typeof(DayOfWeekInMonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekFlags), dayOfWeek))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException(nameof(dayOfWeek), (int)dayOfWeek, typeof(DayOfWeekFlags));
            }
            this._name = name;
            // Year and Month go through their properties, which check them and raise
            // PropertyChanged. The weekday fields are written directly.
            this.Year = year;
            this.Month = month;
            this._weekdayOrder = weekdayOrder;
            this._dayOfWeek = dayOfWeek;
        }
        [SRDescription("ForceDayOfWeekHoliday.Year")]
        public int Year
        {
            get { return _year; }
            set
            {
                // The year must lie within the DateTime range of 1 to 9999, so any date built for
                // it is valid.
                if (value < DateTime.MinValue.Year || value > DateTime.MaxValue.Year)
                {
                    throw new System.ArgumentOutOfRangeException("Year", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "Year", value, DateTime.MinValue.Year, DateTime.MaxValue.Year }));
                }
                // This setter has no equality guard, so assigning the same year still raises
                // PropertyChanged.
                _year = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Year"));
            }
        }

        [SRDescription("ForceDayOfWeekHoliday.Month")]
        [DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get { return _month; }
            set
            {
                if (!Enum.IsDefined(typeof(MonthFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(MonthFlags));
                }
                _month = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Month"));
            }
        }
        [SRDescription("ForceDayOfWeekHoliday.DayOfWeekInMonth")]
        [DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return _weekdayOrder; }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(DayOfWeekInMonthFlags));
                }
                _weekdayOrder = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeekInMonth"));
            }
        }
        [SRDescription("ForceDayOfWeekHoliday.DayOfWeek")]
        [DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekFlags), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(value), (int)value, typeof(DayOfWeekFlags));
                }
                _dayOfWeek = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeek"));
            }
        }

        public override bool IsHoliday(DateTime date)
        {
            DateTime daystart = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/1", DateTimeFormatInfo.InvariantInfo);
            DateTime dayend = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/" + DateTime.DaysInMonth(date.Year, date.Month).ToString(), DateTimeFormatInfo.InvariantInfo);
            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            MonthFlags month = ParseMonth(date.Month);
            DayOfWeekFlags dayOfWeek = ParseDayOfWeek(date.DayOfWeek);
            // The year must equal the stored year exactly. After that, the month, weekday, All,
            // Last and ordinal tests work as in DayOfWeekHoliday. For example, Third with Monday
            // matches the Monday falling on the 15th to 21st of a selected month in that year
            // only.
            if (this._year == date.Year && (_month & month) == month && (_dayOfWeek & dayOfWeek) == dayOfWeek)
            {
                if ((_weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                else
                {
                    if ((_weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                    {
                        // Fewer than seven days to the month's end marks the last occurrence of
                        // this weekday.
                        int dayCount = dayend.DayOfYear - date.DayOfYear;
                        if (dayCount < 7)
                            return true;
                    }
                    // The occurrence number is (day - 1) / 7 + 1, which always falls from 1 to 5.
                    int totalDaycount = date.DayOfYear - daystart.DayOfYear;
                    switch (totalDaycount / 7 + 1)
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
                    if ((_weekdayOrder & order) == order)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A match yields DayType.ForcedHoliday and anything else yields Normal.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.ForcedHoliday;
            }
            return DayType.Normal;
        }
        /// <summary>
        /// Hidden from property browsing. It returns false because matching requires the stored
        /// year.
        /// </summary>
        [Browsable(false)]
        public override bool IsYearly
        {
            get { return false; }
        }
        public override string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// This is the same number-to-flag mapping as in DayOfWeekHoliday. DateTime.Month keeps
        /// IsHoliday from reaching the default branch.
        /// </summary>
        private MonthFlags ParseMonth(int month)
        {
            switch (month)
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
                    throw new System.ArgumentOutOfRangeException("Month", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "Month", month, 1, 12 }));
            }
        }

        /// <summary>
        /// Maps the framework weekday to its single DayOfWeekFlags bit for the AND test in
        /// IsHoliday.
        /// </summary>
        private DayOfWeekFlags ParseDayOfWeek(System.DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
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
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(dayOfWeek), (int)dayOfWeek, typeof(DayOfWeekFlags));
            }
        }

        private MonthFlags _month;
        private DayOfWeekInMonthFlags _weekdayOrder;
        private DayOfWeekFlags _dayOfWeek;
        private string _name = string.Empty;
        /// <summary>
        /// This initializer runs before every constructor body, so the parameterless constructor
        /// yields a rule for the current year.
        /// </summary>
        private int _year = DateTime.Now.Year;
    }
}
