/*
 * Describes a rule for one year that marks matching dates as forced workdays. It holds a year, a
 * mask of months, a mask of which occurrence within the month (First to Fifth, Last or All) and a
 * mask of weekdays. The property setters check each value before storing it and raise
 * PropertyChanged. IsHoliday tests a date against the year and all three masks, and TypeOfDay
 * turns a match into DayType.ForcedWorkday and anything else into Normal. ParseMonth and
 * ParseDayOfWeek turn the date's month and weekday into the single flag that the masks are tested
 * against.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [Serializable, TypeConverter(typeof(Design.ForceDayOfWeekWorkdayConverter))]
    public class ForceDayOfWeekWorkday : HolidayBase
    {
        /// <summary>
        /// Bit masks: a date matches when its own month bit, weekday bit and occurrence bit are
        /// each set in these.
        /// </summary>
        private MonthFlags _month;
        private DayOfWeekInMonthFlags _weekdayOrder;
        private DayOfWeekFlags _dayOfWeek;

        private string _name = string.Empty;
        /// <summary>
        /// Set to the current year when the object is created, so a rule made with the
        /// parameterless constructor matches only dates in that year until Year is changed.
        /// </summary>
        private int _year = DateTime.Now.Year;

        public ForceDayOfWeekWorkday()
        {
        }

        /// <summary>
        /// Leaves the name null rather than empty.
        /// </summary>
        public ForceDayOfWeekWorkday(int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
            : this(null, year, month, weekdayOrder, dayOfWeek)
        {
        }

        public ForceDayOfWeekWorkday(string name, int year, MonthFlags month, DayOfWeekInMonthFlags weekdayOrder, DayOfWeekFlags dayOfWeek)
        {
            // All three arguments are checked before any field is written, so a bad argument
            // leaves no partly set object. Enum.IsDefined accepts only values declared as a named
            // member, so an OR of several flags is rejected unless the enum names that exact
            // combination.
            if (!Enum.IsDefined(typeof(MonthFlags), month))
            {
                throw new InvalidEnumArgumentException("month", (int)month, typeof(MonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), weekdayOrder))
            {
                throw new InvalidEnumArgumentException("weekdayOrder", (int)weekdayOrder, typeof(DayOfWeekInMonthFlags));
            }
            if (!Enum.IsDefined(typeof(DayOfWeekFlags), dayOfWeek))
            {
                throw new InvalidEnumArgumentException("dayOfWeek", (int)dayOfWeek, typeof(DayOfWeekFlags));
            }

            // Year and Month go through their setters, which validate again and raise
            // PropertyChanged. The occurrence and weekday fields are written directly and raise
            // nothing.
            _name = name;
            this.Year = year;
            this.Month = month;
            _weekdayOrder = weekdayOrder;
            _dayOfWeek = dayOfWeek;
        }

        [SRDescription("ForceDayOfWeekWorkday.Year")]
        public int Year
        {
            get { return _year; }
            set
            {
                // DateTime can only hold years 1 to 9999, and any other year throws before the
                // field changes.
                if (value < DateTime.MinValue.Year || value > DateTime.MaxValue.Year)
                {
                    throw new ArgumentOutOfRangeException("Year", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                        "Year", value,
                        DateTime.MinValue.Year, DateTime.MaxValue.Year));
                }
                _year = value;
                // Raised on every assignment, even when the value is unchanged.
                this.OnPropertyChanged(new PropertyChangedEventArgs("Year"));
            }
        }

        [SRDescription("ForceDayOfWeekWorkday.Month")]
        [DefaultValue(MonthFlags.NotSet)]
        public MonthFlags Month
        {
            get { return _month; }
            set
            {
                if (!Enum.IsDefined(typeof(MonthFlags), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(MonthFlags));
                }
                _month = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Month"));
            }
        }

        [SRDescription("ForceDayOfWeekWorkday.DayOfWeekInMonth")]
        [DefaultValue(DayOfWeekInMonthFlags.NotSet)]
        public DayOfWeekInMonthFlags DayOfWeekInMonth
        {
            get { return _weekdayOrder; }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekInMonthFlags), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeekInMonthFlags));
                }
                _weekdayOrder = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeekInMonth"));
            }
        }

        [SRDescription("ForceDayOfWeekWorkday.DayOfWeek")]
        [DefaultValue(DayOfWeekFlags.NotSet)]
        public DayOfWeekFlags DayOfWeek
        {
            get { return _dayOfWeek;}
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeekFlags), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeekFlags));
                }
                _dayOfWeek = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("DayOfWeek"));
            }
        }

        /// <summary>
        /// Returns true only when the date is in the rule's year and its month bit and weekday bit
        /// are set in the masks. Its occurrence must also be allowed: All matches any occurrence,
        /// and Last matches the final seven days of the month. Otherwise the occurrence number is
        /// worked out from the day of the month.
        /// </summary>
        public override bool IsHoliday(DateTime date)
        {
            // First and last day of the date's month, built by parsing year/month/day text with
            // the invariant format. Only their DayOfYear is used below, and both are in the date's
            // own year.
            DateTime mMonth = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/1", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            DateTime nMonth = DateTime.Parse(date.Year.ToString() + "/" + date.Month.ToString() + "/" + DateTime.DaysInMonth(date.Year, date.Month).ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo);
            DayOfWeekInMonthFlags order = DayOfWeekInMonthFlags.First;
            int days;

            MonthFlags tempMonthFlag = ParseMonth(date.Month);
            DayOfWeekFlags tempDayofweekFlag = ParseDayOfWeek(date.DayOfWeek);

            // (mask & flag) == flag checks that the date's single bit is present in the mask. The
            // year must match exactly.
            if ((this._year == date.Year) && ((this._month & tempMonthFlag) == tempMonthFlag) && ((this._dayOfWeek & tempDayofweekFlag) == tempDayofweekFlag))
            {
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
                {
                    return true;
                }
                if ((this._weekdayOrder & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
                {
                    // Days from the date to the month's end. Under 7 means no later same weekday
                    // fits in the month, so this is the last one. Example: January 31 is day 31
                    // and January 25 is day 25, a difference of 6, so the 25th counts as last. If
                    // Last is set but the date is earlier, the ordinal check below still runs.
                    days = (int)(nMonth.DayOfYear - date.DayOfYear);
                    if (days < 7)
                    {
                        return true;
                    }
                }

                // Zero-based offset from the 1st, and days / 7 + 1 gives the occurrence. Example:
                // the 15th gives 14, and 14 / 7 + 1 = 3, so Third. The 29th to 31st give 28 to 30,
                // so Fifth. A month has at most 31 days, so the switch always sets order.
                days = (int)(date.DayOfYear - mMonth.DayOfYear);
                switch (days / 7 + 1)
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
        /// A match means the rule forces a workday, so the result is ForcedWorkday and not a
        /// holiday type.
        /// </summary>
        public override DayType TypeOfDay(DateTime date)
        {
            if (IsHoliday(date))
            {
                return DayType.ForcedWorkday;
            }
            return DayType.Normal;
        }
        /// <summary>
        /// False because the rule is tied to one Year. Browsable(false) hides the property from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public override bool IsYearly
        {
            get
            {
                return (false);
            }
        }
        public override string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly. This class's own fields are value types
        /// and an immutable string, so the clone's rule settings can be changed without touching
        /// this one.
        /// </summary>
        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// date.Month is always 1 to 12, so the default branch cannot be reached from IsHoliday.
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
                    throw new ArgumentOutOfRangeException("Month", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                        "Month", month, 1, 12));
            }
        }

        /// <summary>
        /// Turns System.DayOfWeek into the matching one-bit DayOfWeekFlags member so it can be
        /// tested against the _dayOfWeek mask.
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
                    throw new InvalidEnumArgumentException("dayOfWeek", (int)dayOfWeek, typeof(DayOfWeekFlags));
            }
        }
    }
}
