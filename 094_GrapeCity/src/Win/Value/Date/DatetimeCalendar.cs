/*
 * Calendars that map dates onto a table of EraInfo records, each with an era number and a start
 * and end DateTime, and that report era years and the year, month and day bounds of the era
 * containing a date. CalendarEx holds the table, using DefaultErasInfo when none is given, and
 * does every lookup by scanning it in order, so the first matching record wins.
 * GregorianCalendarEx and JapaneseCalendarEx pass date arithmetic to a private GregorianCalendar.
 * The Japanese one first turns an era year into a Gregorian year with GetGregorianYear, which
 * throws for an unknown era or an out-of-range year. Records numbered 0 are skipped by the era
 * minimum, maximum and supported-range searches, and the fiscal subclasses shift year boundaries
 * to a first month from 1 to 12.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Value.Date
{
    // System.Globalization.Calendar, not the GrapeCity.Win.Calendar namespace (157)
    using Calendar = System.Globalization.Calendar;

    abstract class CalendarEx : Calendar
    {
        /// <summary>
        /// Null means the subclass's DefaultErasInfo is used instead; see ErasInfo.
        /// </summary>
        EraInfo[] _erasInfo;
        public CalendarEx()
            : this(null)
        {
        }
        internal CalendarEx(EraInfo[] erasInfo)
        {
            _erasInfo = erasInfo;
        }

        internal abstract EraInfo[] DefaultErasInfo { get; }


        internal virtual EraInfo[] ErasInfo
        {
            get
            {
                if (_erasInfo == null)
                {
                    return DefaultErasInfo;
                }
                return (_erasInfo);
            }
        }

        public override int[] Eras
        {
            get
            {
                // Lists each record's number in table order, including 0 entries and duplicates,
                // so the Japanese table yields 0 twice.
                int[] result = new int[ErasInfo.Length];
                for (int i = 0; i < ErasInfo.Length; i++)
                {
                    result[i] = ErasInfo[i].Era;
                }
                return result;
            }
        }

        internal virtual EraInfo GetEraInfo(int era)
        {
            // Linear scan that returns the first record with that number. With duplicate numbers,
            // such as the two 0 records in the Japanese table, only the first is ever found, and
            // an unknown number gives null.
            foreach (EraInfo item in ErasInfo)
            {
                if (item.Era == era)
                {
                    return item;
                }
            }
            return null;
        }

        internal virtual EraInfo GetEraInfo(DateTime dateTime)
        {
            foreach (EraInfo item in ErasInfo)
            {
                // Records are tried in table order and the first one whose IsValid accepts the
                // date is returned; null comes back when none does.
                if (item.IsValid(dateTime))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts an era year to a Gregorian year as start year plus year minus one, so era year
        /// 3 of an era starting in 2000 gives 2002. With throwError the era must exist and the year
        /// must lie within GetMinEraYear to GetMaxEraYear. Without it, an unknown era passes the
        /// year through unchanged and a known era skips the range check.
        /// </summary>
        internal virtual int GetGregorianYear(int year, int era, bool throwError)
        {
            EraInfo eraInfo = GetEraInfo(era);
            if (eraInfo != null)
            {
                if (throwError)
                {
                    if (year < GetMinEraYear(era) || year > GetMaxEraYear(era))
                    {
                        throw new ArgumentOutOfRangeException("year", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "year", year.ToString(CultureInfo.CurrentCulture), GetMinEraYear(era), GetMaxEraYear(era) }));
                    }
                }
                return eraInfo.StartTime.Year + year - 1;
            }
            if (throwError)
            {
                throw new ArgumentOutOfRangeException("era");
            }
            return year;
        }
        internal int GetGregorianYear(int year, int era)
        {
            return GetGregorianYear(year, era, true);
        }

        internal virtual bool IsValidYear(int year, int era)
        {
            if (year < 0)
            {
                return false;
            }
            EraInfo eraInfo = GetEraInfo(era);
            if (eraInfo == null)
            {
                return false;
            }
            if (year < eraInfo.StartTime.Year || year > eraInfo.EndTime.Year)
            {
                return false;
            }
            return true;
        }

        public virtual int GetMaxEra()
        {
            // int.MinValue acts as a sentinel; era-0 records are ignored, and 0 is returned when
            // the table has no numbered era.
            int num = int.MinValue;
            foreach (EraInfo eraInfo in ErasInfo)
            {
                if (eraInfo.Era != 0 && eraInfo.Era > num)
                {
                    num = eraInfo.Era;
                }
            }
            if (num != int.MinValue)
            {
                return num;
            }
            return 0;
        }
        public virtual int GetMinEra()
        {
            // Same search as GetMaxEra, for the smallest nonzero era number.
            int num = int.MaxValue;
            foreach (EraInfo eraInfo in ErasInfo)
            {
                if (eraInfo.Era != 0 && eraInfo.Era < num)
                {
                    num = eraInfo.Era;
                }
            }
            if (num != int.MaxValue)
            {
                return num;
            }
            return 0;
        }
        public virtual int GetMaxEraYear(int era)
        {
            // Era 0 is looked up as era 1. The result counts the Gregorian years the era touches,
            // both ends included, so an era from 2000 to 2010 gives 11.
            if (era == 0) { era = 1; }
            EraInfo eraInfo = GetEraInfo(era);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("era");
            }
            return eraInfo.EndTime.Year - eraInfo.StartTime.Year + 1;
        }
        public virtual int GetMinEraYear(int era)
        {
            if (era == 0) { era = 1; }
            EraInfo eraInfo = GetEraInfo(era);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("era");
            }
            // Every era begins at era year 1, so once the era is known to exist the minimum is
            // constant.
            return 1;
        }
        public virtual int GetMaxEraYear(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            // Unlike the era-number overload, a date falling in an era-0 record throws here
            // instead of being read as era 1.
            if (eraInfo == null || eraInfo.Era == 0)
            {
                throw new ArgumentOutOfRangeException("eraInfo");
            }
            return eraInfo.EndTime.Year - eraInfo.StartTime.Year + 1;
        }
        public virtual int GetMinEraYear(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null || eraInfo.Era == 0)
            {
                throw new ArgumentOutOfRangeException("eraInfo");
            }
            return 1;
        }
        /// <summary>
        /// The year, month and day bounds below describe the era containing the date, in Gregorian
        /// values; the year bounds are simply the era's start and end years.
        /// </summary>
        public virtual int GetMaxYear(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            return eraInfo.EndTime.Year;
        }
        public virtual int GetMinYear(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            return eraInfo.StartTime.Year;
        }
        public virtual int GetMaxMonth(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            // The end month limits the month only in the era's final Gregorian year; every other
            // year allows up to month 12.
            if (eraInfo.EndTime.Year == dateTime.Year)
            {
                return eraInfo.EndTime.Month;
            }
            return DateTime.MaxValue.Month;
        }
        public virtual int GetMinMonth(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            // The month floor is raised above 1 only in the era's first Gregorian year.
            if (eraInfo.StartTime.Year == dateTime.Year)
            {
                return eraInfo.StartTime.Month;
            }
            return DateTime.MinValue.Month;
        }
        /// <summary>
        /// The day limit only narrows in the era's final month. Otherwise it is the month's real
        /// Gregorian length.
        /// </summary>
        public virtual int GetMaxDay(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            if (eraInfo.EndTime.Year == dateTime.Year)
            {
                if (eraInfo.EndTime.Month == dateTime.Month)
                {
                    return eraInfo.EndTime.Day;
                }
            }
            return DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
        }
        public virtual int GetMinDay(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            // The day floor rises above 1 only in the era's first month, mirroring GetMaxDay.
            if (eraInfo.StartTime.Year == dateTime.Year)
            {
                if (eraInfo.StartTime.Month == dateTime.Month)
                {
                    return eraInfo.StartTime.Day;
                }
            }
            return DateTime.MinValue.Day;
        }

        public virtual int ToFourDigitYear(int year, int twoDigitYearMax)
        {
            if (year < 0)
            {
                throw new ArgumentOutOfRangeException("year", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "year", year, 0 }));
            }
            // twoDigitYearMax must lie in 99 to 9999, and a negative year has already been
            // rejected above.
            if (twoDigitYearMax < 99 || twoDigitYearMax > 9999)
            {
                throw new ArgumentOutOfRangeException("twoDigitYearMax", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "twoDigitYearMax", twoDigitYearMax.ToString(CultureInfo.CurrentCulture), 99, 9999 }));
            }
            // A two-digit year is placed in the century window ending at twoDigitYearMax. With
            // 2029, year 29 gives 2029, and year 30 gives (20 - 1) * 100 + 30 = 1930. Years of 100
            // and above are returned unchanged.
            if (year < 100)
            {
                return (twoDigitYearMax / 100 - ((year > twoDigitYearMax % 100) ? 1 : 0)) * 100 + year;
            }
            return year;
        }
    }

    class GregorianCalendarEx : CalendarEx
    {
        /// <summary>
        /// All calendar arithmetic below is forwarded to this GregorianCalendar, and each instance
        /// creates its own.
        /// </summary>
        Calendar _prototypeCalendar;

        /// <summary>
        /// Static initializers run in textual order, so this instance is built before
        /// GlobalErasInfo is assigned. That is harmless only because the constructor never touches
        /// the era table, which is read later through DefaultErasInfo.
        /// </summary>
        internal static GregorianCalendarEx DefaultInstance = new GregorianCalendarEx();

        /// <summary>
        /// A single era numbered 1, running from DateTime.MinValue to DateTime.MaxValue.
        /// </summary>
        internal static readonly EraInfo[] GlobalErasInfo = new EraInfo[]
        {
            new EraInfo(1, DateTime.MinValue, DateTime.MaxValue, "公元", "公", "A.D.", "A")
        };

        public GregorianCalendarEx()
        {
            _prototypeCalendar = new GregorianCalendar();
        }

        internal override EraInfo[] DefaultErasInfo { get { return GlobalErasInfo; } }

        public Calendar PrototypeCalendar
        {
            get
            {
                return _prototypeCalendar;
            }
        }

        public override int TwoDigitYearMax
        {
            get
            {
                return PrototypeCalendar.TwoDigitYearMax;
            }
            // Setting writes through to the prototype calendar, so on DefaultInstance the change
            // is seen by every caller sharing that instance.
            set
            {
                PrototypeCalendar.TwoDigitYearMax = value;
            }
        }

        /// <summary>
        /// These overrides forward their arguments unchanged, era numbers included, so era years
        /// here are Gregorian years.
        /// </summary>
        public override DateTime AddMonths(DateTime time, int months)
        {
            return PrototypeCalendar.AddMonths(time, months);
        }

        public override DateTime AddYears(DateTime time, int years)
        {
            return PrototypeCalendar.AddYears(time, years);
        }

        public override int GetDayOfMonth(DateTime time)
        {
            return PrototypeCalendar.GetDayOfMonth(time);
        }

        public override DayOfWeek GetDayOfWeek(DateTime time)
        {
            return PrototypeCalendar.GetDayOfWeek(time);
        }

        public override int GetDayOfYear(DateTime time)
        {
            return PrototypeCalendar.GetDayOfYear(time);
        }

        public override int GetDaysInMonth(int year, int month, int era)
        {
            return PrototypeCalendar.GetDaysInMonth(year, month, era);
        }

        public override int GetDaysInYear(int year, int era)
        {
            return PrototypeCalendar.GetDaysInYear(year, era);
        }

        public override int GetEra(DateTime time)
        {
            return PrototypeCalendar.GetEra(time);
        }

        public override int GetMonth(DateTime time)
        {
            return PrototypeCalendar.GetMonth(time);
        }

        public override int GetMonthsInYear(int year, int era)
        {
            return PrototypeCalendar.GetMonthsInYear(year, era);
        }

        public override int GetYear(DateTime time)
        {
            return PrototypeCalendar.GetYear(time);
        }

        public override bool IsLeapDay(int year, int month, int day, int era)
        {
            return PrototypeCalendar.IsLeapDay(year, month, day, era);
        }

        public override bool IsLeapMonth(int year, int month, int era)
        {
            return PrototypeCalendar.IsLeapMonth(year, month, era);
        }

        public override bool IsLeapYear(int year, int era)
        {
            return PrototypeCalendar.IsLeapYear(year, era);
        }

        public override DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond, int era)
        {
            return PrototypeCalendar.ToDateTime(year, month, day, hour, minute, second, millisecond, era);
        }
    }

    class GregorianFiscalCalendarEx : GregorianCalendarEx
    {
        public GregorianFiscalCalendarEx()
        {
        }

        public virtual int GetFiscalYear(int firstFiscalMonth, DateTime dateTime)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            // A date before the first fiscal month belongs to the fiscal year that began the
            // Gregorian year before. With first month 4, month 2 of 2020 gives 2019 and month 5
            // gives 2020. A date whose year is below MinSupportedDateTime's year yields that year
            // instead.
            if (dateTime.Month >= firstFiscalMonth)
            {
                return dateTime.Year;
            }
            if (dateTime.Year >= MinSupportedDateTime.Year)
            {
                return dateTime.Year - 1;
            }
            return MinSupportedDateTime.Year;
        }

        public virtual int GetGregorianYear(int fiscalYear, int firstFiscalMonth, int month)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            // Inverse of GetFiscalYear: months before the first fiscal month fall in the next
            // Gregorian year. Fiscal year 2019 with first month 4 puts month 2 in 2020. In that
            // case the result is capped at MaxSupportedDateTime.Year.
            if (month >= firstFiscalMonth)
            {
                return fiscalYear;
            }
            if (fiscalYear < MaxSupportedDateTime.Year)
            {
                return fiscalYear + 1;
            }
            return MaxSupportedDateTime.Year;
        }

        public virtual int GetMaxFiscalYear(int firstFiscalMonth, DateTime dateTime)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            // An era ending before the first fiscal month of its last year leaves those final
            // months in the previous fiscal year. For example, an era ending in month 3 with first
            // month 4 has its last fiscal year at end year minus 1.
            if (eraInfo.EndTime.Month < firstFiscalMonth)
            {
                return eraInfo.EndTime.Year - 1;
            }
            return eraInfo.EndTime.Year;
        }

        public virtual int GetMinFiscalYear(int firstFiscalMonth, DateTime dateTime)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo == null)
            {
                throw new ArgumentOutOfRangeException("dateTime");
            }
            // Same adjustment at the start: an era beginning in month 2 with first month 4 starts
            // in fiscal year start year minus 1.
            if (eraInfo.StartTime.Month < firstFiscalMonth)
            {
                return eraInfo.StartTime.Year - 1;
            }
            return eraInfo.StartTime.Year;
        }
    }

    class JapaneseCalendarEx : CalendarEx
    {
        const int DEFAULT_TWO_DIGIT_YEAR_MAX = 99;
        Calendar _prototypeCalendar;

        /// <summary>
        /// Built during static initialization before GlobalErasInfo is assigned. That works because
        /// a null table is only resolved later through DefaultErasInfo.
        /// </summary>
        internal static JapaneseCalendarEx DefaultInstance = new JapaneseCalendarEx();

        /// <summary>
        /// Numbers 1 to 5 are the named eras, and the 0 records before and after cover the rest of
        /// the DateTime range. Each EndTime is the next record's StartTime minus one tick.
        /// </summary>
        internal static readonly EraInfo[] GlobalErasInfo = new EraInfo[]
        {
            new EraInfo(0, DateTime.MinValue, new DateTime(1868, 9, 8).AddTicks(-1), "公元", "公", "A.D.", "A"),
            new EraInfo(1, new DateTime(1868, 9, 8), new DateTime(1912, 7, 30).AddTicks(-1), "明治", "明", "Meiji", "M"),
            new EraInfo(2, new DateTime(1912, 7, 30), new DateTime(1926, 12, 25).AddTicks(-1), "大正", "大", "Taisho", "T"),
            new EraInfo(3, new DateTime(1926, 12, 25), new DateTime(1989, 1, 8).AddTicks(-1), "昭和", "昭", "Showa", "S"),
            new EraInfo(4, new DateTime(1989, 1, 8), new DateTime(2019, 5, 1).AddTicks(-1), "平成", "平", "Heisei", "H"),
            new EraInfo(5, new DateTime(2019, 5, 1), new DateTime(2088, 1, 1).AddTicks(-1), "令和", "令", "Reiwa", "R"),
            new EraInfo(0, new DateTime(2088, 1, 1), DateTime.MaxValue, "公元", "公", "A.D.", "A")
        };

        public JapaneseCalendarEx()
            : this(null)
        {
        }

        /// <summary>
        /// These defaults equal the start of the first and the end of the last numbered era in
        /// GlobalErasInfo, and they stay in place when no table is passed.
        /// </summary>
        private DateTime _maxSupportedDateTime = new DateTime(2088, 1, 1).AddTicks(-1);
        private DateTime _minSupportedDateTime = new DateTime(1868, 9, 8);
        internal JapaneseCalendarEx(EraInfo[] erasInfo)
            : base(erasInfo)
        {
            _prototypeCalendar = new GregorianCalendar();
            if (erasInfo != null)
            {
                DateTime maxDate = DateTime.MinValue, minDate = DateTime.MaxValue;
                foreach (var info in erasInfo)
                {
                    if (info.Era != 0)
                    {
                        if (info.StartTime < minDate)
                        {
                            minDate = info.StartTime;
                        }
                        if (info.EndTime > maxDate)
                        {
                            maxDate = info.EndTime;
                        }
                    }
                    
                }
                // A custom table's numbered records set the supported range. If it has none, the
                // sentinels are still untouched and the range widens to all of DateTime.
                _maxSupportedDateTime = maxDate == DateTime.MinValue?DateTime.MaxValue:maxDate;
                _minSupportedDateTime = minDate == DateTime.MaxValue ? DateTime.MinValue : minDate;
            }
        }

        internal override EraInfo[] DefaultErasInfo { get { return GlobalErasInfo; } }

        public Calendar PrototypeCalendar
        {
            get
            {
                return _prototypeCalendar;
            }
        }

        public override int TwoDigitYearMax
        {
            get
            {
                return PrototypeCalendar.TwoDigitYearMax;
            }
            set
            {
                PrototypeCalendar.TwoDigitYearMax = value;
            }
        }

        [ComVisible(false)]
        public override CalendarAlgorithmType AlgorithmType
        {
            get
            {
                return CalendarAlgorithmType.SolarCalendar;
            }
        }

        internal virtual int ID
        {
            get { return 3; }
        }

        [ComVisible(false)]
        public override DateTime MaxSupportedDateTime
        {
            get
            {
                return _maxSupportedDateTime;
            }
        }

        [ComVisible(false)]
        public override DateTime MinSupportedDateTime
        {
            get
            {
                return _minSupportedDateTime;
            }
        }

        public override DateTime AddMonths(DateTime time, int months)
        {
            return PrototypeCalendar.AddMonths(time, months);
        }

        public override DateTime AddYears(DateTime time, int years)
        {
            return PrototypeCalendar.AddYears(time, years);
        }

        public override int GetDayOfMonth(DateTime time)
        {
            return PrototypeCalendar.GetDayOfMonth(time);
        }

        public override DayOfWeek GetDayOfWeek(DateTime time)
        {
            return PrototypeCalendar.GetDayOfWeek(time);
        }

        public override int GetDayOfYear(DateTime time)
        {
            return PrototypeCalendar.GetDayOfYear(time);
        }

        /// <summary>
        /// Era-year overloads convert to a Gregorian year first, so an unknown era, or an era year
        /// outside 1 to GetMaxEraYear, throws before the prototype is asked.
        /// </summary>
        public override int GetDaysInMonth(int year, int month, int era)
        {
            return PrototypeCalendar.GetDaysInMonth(GetGregorianYear(year, era), month);
        }

        public override int GetDaysInYear(int year, int era)
        {
            return PrototypeCalendar.GetDaysInYear(GetGregorianYear(year, era));
        }

        /// <summary>
        /// Returns 0 for dates inside the era-0 records and -1 when no record matches, rather than
        /// throwing.
        /// </summary>
        public override int GetEra(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo != null)
            {
                return eraInfo.Era;
            }
            return -1;
        }

        [ComVisible(false)]
        public override int GetLeapMonth(int year, int era)
        {
            return PrototypeCalendar.GetLeapMonth(GetGregorianYear(year, era));
        }

        public override int GetMonth(DateTime time)
        {
            return PrototypeCalendar.GetMonth(time);
        }

        public override int GetMonthsInYear(int year, int era)
        {
            return PrototypeCalendar.GetMonthsInYear(GetGregorianYear(year, era));
        }


        [ComVisible(false)]
        public override int GetWeekOfYear(DateTime time, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
        {
            return PrototypeCalendar.GetWeekOfYear(time, rule, firstDayOfWeek);
        }

        /// <summary>
        /// The era year counts from 1 at the era's first Gregorian year, so a date in 2005 in an
        /// era starting in 2000 gives 6. Era-0 spans and unmatched dates give -1.
        /// </summary>
        public override int GetYear(DateTime dateTime)
        {
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo != null && eraInfo.Era != 0)
            {
                return dateTime.Year - eraInfo.StartTime.Year + 1;
            }
            return -1;
        }

        public override bool IsLeapDay(int year, int month, int day, int era)
        {
            return PrototypeCalendar.IsLeapDay(GetGregorianYear(year, era), month, day);
        }

        public override bool IsLeapMonth(int year, int month, int era)
        {
            return PrototypeCalendar.IsLeapMonth(GetGregorianYear(year, era), month);
        }

        public override bool IsLeapYear(int year, int era)
        {
            return PrototypeCalendar.IsLeapYear(GetGregorianYear(year, era));
        }

        public override DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond, int era)
        {
            return PrototypeCalendar.ToDateTime(GetGregorianYear(year, era), month, day, hour, minute, second, millisecond);
        }
    }

    class JapaneseFiscalCalendarEx : JapaneseCalendarEx
    {
        public JapaneseFiscalCalendarEx()
        {
        }

        public virtual int GetFiscalEra(int firstFiscalMonth, DateTime dateTime)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo != null)
            {
                // In an era's first Gregorian year, a date before the first fiscal month still
                // belongs to the era numbered one lower, when the era itself began before that
                // month. With first month 4, an era starting in month 1 reports its predecessor
                // for month 2 but itself for month 5. If the predecessor is numbered 0, the result
                // is -1.
                if (dateTime.Year == eraInfo.StartTime.Year)
                {
                    if (eraInfo.StartTime.Month < firstFiscalMonth && dateTime.Month < firstFiscalMonth)
                    {
                        if (eraInfo.Era - 1 != 0)
                        {
                            return eraInfo.Era - 1;
                        }
                        return -1;
                    }
                    return eraInfo.Era;
                }
                return eraInfo.Era;
            }
            // A date that no record accepts throws.
            throw new ArgumentOutOfRangeException();
        }

        public virtual int GetFiscalEraYear(int firstFiscalMonth, DateTime dateTime)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(dateTime);
            if (eraInfo != null)
            {
                if (dateTime.Year == eraInfo.StartTime.Year)
                {
                    if (eraInfo.StartTime.Month < firstFiscalMonth)
                    {
                        if (dateTime.Month < firstFiscalMonth)
                        {
                            // Such a date falls in the fiscal year that began the Gregorian year
                            // before, which is the previous era's last fiscal year: its era-year
                            // count from GetMaxEraYear, less one.
                            return GetMaxEraYear(eraInfo.Era - 1) - 1;
                        }
                        return 1;
                    }
                    int num1 = GetYear(dateTime);
                    if (dateTime.Month < firstFiscalMonth)
                    {
                        return num1 - 1;
                    }
                    return num1;
                }
                // Elsewhere the fiscal era year is the era year, one lower before the first fiscal
                // month. For example, era year 6 in month 2 with first month 4 gives 5.
                int num2 = GetYear(dateTime);
                if (dateTime.Month < firstFiscalMonth)
                {
                    return num2 - 1;
                }
                return num2;
            }
            throw new ArgumentOutOfRangeException();
        }

        public virtual int GetGregorianYear(int firstFiscalMonth, int month, int fiscalEraYear, int fiscalEra)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(fiscalEra);
            if (eraInfo != null)
            {
                if (eraInfo.EndTime.Year == fiscalEraYear)
                {
                    if (eraInfo.EndTime.Month < firstFiscalMonth && month < firstFiscalMonth)
                    {
                        return GetGregorianYear(1, fiscalEra + 1);
                    }
                }
                // Months before the first fiscal month belong to the next era year. For an era
                // starting in 2000, fiscal era year 3 with first month 4 gives 2003 for month 2
                // and 2002 for month 6.
                if (month < firstFiscalMonth)
                {
                    return GetGregorianYear(fiscalEraYear + 1, fiscalEra);
                }
                return GetGregorianYear(fiscalEraYear, fiscalEra);
            }
            throw new ArgumentOutOfRangeException();
        }

        public virtual int GetMaxFiscalEraYear(int firstFiscalMonth, int fiscalEra)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            EraInfo eraInfo = GetEraInfo(fiscalEra);
            if (eraInfo != null)
            {
                // An era that ends before the first fiscal month of its last Gregorian year loses
                // that partial year. If it spans 11 Gregorian years, ends in month 3 and has first
                // month 4, it has 10 fiscal years.
                if (eraInfo.EndTime.Month < firstFiscalMonth)
                {
                    return GetMaxEraYear(fiscalEra) - 1;
                }
                return GetMaxEraYear(fiscalEra);
            }
            throw new ArgumentOutOfRangeException();
        }

        public virtual int GetMinFiscalEraYear(int firstFiscalMonth, int fiscalEra)
        {
            // Always 1, whatever the arguments; neither argument is checked.
            return 1;
        }

        public virtual DateTime GetMaxSupportedDateTime(int firstFiscalMonth)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            // Only the month is validated; the upper bound does not depend on it.
            return MaxSupportedDateTime;
        }

        public virtual DateTime GetMinSupportedDateTime(int firstFiscalMonth)
        {
            if (firstFiscalMonth < 1 || firstFiscalMonth > 12)
            {
                throw new ArgumentOutOfRangeException("firstFiscalMonth", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "firstFiscalMonth", firstFiscalMonth.ToString(), 1, 12 }));
            }
            // The earliest date moves forward by firstFiscalMonth - 1 months, so with first month
            // 1 it is MinSupportedDateTime itself and with first month 4 it is three months later.
            return MinSupportedDateTime.AddMonths(firstFiscalMonth - 1);
        }
    }
}
