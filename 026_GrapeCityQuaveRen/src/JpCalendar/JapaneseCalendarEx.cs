using System;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.JpCalendar
{
	/// <summary>
	/// Represents the Japanese calendar with modified eras.
	/// </summary>
	/// <remarks>
	/// Modified to reflect upcoming change in Japanese eras.
	/// See https://docs.microsoft.com/en-us/windows/desktop/intl/era-format-patterns for more details about era format.
	/// </remarks>
	public sealed class JapaneseCalendarEx : Calendar
	{
		/// <summary>
		/// Used when era info cannot be loaded.
		/// </summary>
		public readonly Exception Error;

		/// <summary>
		/// Searched in array order by both lookups, so the first matching entry wins when eras
		/// share a number or overlap in time.
		/// </summary>
		private readonly EraInfo[] _erasInfo;
		private readonly Calendar _prototypeCalendar;
		private readonly DateTime _maxSupportedDateTime;
		private readonly DateTime _minSupportedDateTime;
		private readonly int[] _eras;

		/// <summary>
		/// Constructs calendar that only holds the error of loading era data
		/// </summary>
		/// <param name="ex">Error</param>
		public JapaneseCalendarEx(Exception ex)
		{
			// Every other field stays null or default, so this instance is only good for carrying
			// Error.
			Error = ex;
		}

		/// <summary>
		/// Constructs a new instance of JapaneseCalendar using specified era data
		/// </summary>
		/// <param name="erasInfo">Era data</param>
		public JapaneseCalendarEx(EraInfo[] erasInfo)
		{
			_erasInfo = erasInfo ?? throw new ArgumentNullException(nameof(erasInfo));

			this._prototypeCalendar = new GregorianCalendar();

			// Seeded inverted so any real era replaces them; if no non-zero era exists, the range
			// falls back to the full DateTime span below.
			DateTime maxTime = DateTime.MinValue, minTime = DateTime.MaxValue;
			foreach (var eraInfo in erasInfo)
			{
				// Era 0 is skipped when computing the supported range, but it is still included in
				// Eras and in the lookups.
				if (eraInfo.Era == 0) continue;

				if (eraInfo.StartTime < minTime) minTime = eraInfo.StartTime;
				if (eraInfo.EndTime > maxTime) maxTime = eraInfo.EndTime;
			}

			_maxSupportedDateTime = maxTime == DateTime.MinValue ? DateTime.MaxValue : maxTime;
			_minSupportedDateTime = minTime == DateTime.MaxValue ? DateTime.MinValue : minTime;

			// Keeps the same order as erasInfo, including any era 0 entry.
			_eras = erasInfo.Select(x => x.Era).ToArray();
		}

		#region eras internal part

		/// <summary>
		/// Era identifiers.
		/// </summary>
		public override int[] Eras => _eras;

		internal EraInfo GetEraInfo(int era)
		{
			return _erasInfo.FirstOrDefault(eraInfo => eraInfo.Era == era);
		}

		private EraInfo GetEraInfo(DateTime dateTime)
		{
			// Returns the first era whose IsValid accepts the date, or null when none does, which
			// GetEra turns into -1.
			return _erasInfo.FirstOrDefault(eraInfo => eraInfo.IsValid(dateTime));
		}

		private int GetGregorianYear(int year, int era,
			bool throwError)
		{
			if (era == CurrentEra) era = 1;
			var eraInfo = GetEraInfo(era);
			if (eraInfo == null)
			{
				// The non-throwing path passes the year through unchanged as if it were already
				// Gregorian.
				if (throwError) throw new ArgumentOutOfRangeException(nameof(era));

				return year;
			}

			if (throwError)
			{
				if (year < GetMinEraYear(era) || year > GetMaxEraYear(era)) throw new ArgumentOutOfRangeException(nameof(year));
			}

			// Era year 1 is the Gregorian year the era starts in; an era starting in 1989 gives
			// year 5 as 1989 + 5 - 1 = 1993.
			return eraInfo.StartTime.Year + year - 1;
		}

		private int GetGregorianYear(int year, int era)
		{
			return GetGregorianYear(year, era, true);
		}

		private int GetMaxEraYear(int era)
		{
			// CurrentEra is mapped to era 1, so limits for the current era are those of the entry
			// whose Era is 1, whatever its position.
			if (era == CurrentEra) era = 1;

			var eraInfo = GetEraInfo(era);
			if (eraInfo == null) throw new ArgumentOutOfRangeException(nameof(era));

			// Counts both partial boundary years; StartTime.Year 1989 and EndTime.Year 2019 give
			// 31 years.
			return eraInfo.EndTime.Year - eraInfo.StartTime.Year + 1;
		}

		private int GetMinEraYear(int era)
		{
			if (era == CurrentEra) era = 1;
			if (GetEraInfo(era) != null)
			{
				return 1;
			}

			throw new ArgumentOutOfRangeException(nameof(era));
		}

		#endregion

		#region Public part

		/// <summary>
		/// Gets or sets the last year of a 100-year range represented by a two-digit year
		/// </summary>
		public override int TwoDigitYearMax
		{
			// Two-digit year expansion is delegated to the Gregorian prototype, so the cutoff is a
			// Gregorian year, not an era year.
			get => _prototypeCalendar.TwoDigitYearMax;
			set => _prototypeCalendar.TwoDigitYearMax = value;
		}

		/// <summary>
		/// Gets calendar algorithm type
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override CalendarAlgorithmType AlgorithmType => CalendarAlgorithmType.SolarCalendar;

		/// <summary>
		/// Gets calendar maximum date
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override DateTime MaxSupportedDateTime => _maxSupportedDateTime;

		/// <summary>
		/// Gets calendar minimum date
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override DateTime MinSupportedDateTime => _minSupportedDateTime;

		/// <summary>
		/// Adds number of months to time. <paramref name="months"/> may be negative
		/// </summary>
		/// <param name="time">Time</param>
		/// <param name="months">Months to add</param>
		/// <returns>Result time</returns>
		public override DateTime AddMonths(DateTime time, int months)
		{
			// Month, day and week arithmetic works on the underlying Gregorian date, so eras do
			// not affect it.
			return _prototypeCalendar.AddMonths(time, months);
		}

		/// <summary>
		/// Adds number of years to time. <paramref name="years"/> may be negative
		/// </summary>
		/// <param name="time">Time</param>
		/// <param name="years">Years to add</param>
		/// <returns>Result time</returns>
		public override DateTime AddYears(DateTime time, int years)
		{
			return _prototypeCalendar.AddYears(time, years);
		}

		/// <summary>
		/// Returns day of month for this date
		/// </summary>
		/// <param name="time">Date time</param>
		/// <returns>Day of month</returns>
		public override int GetDayOfMonth(DateTime time)
		{
			return _prototypeCalendar.GetDayOfMonth(time);
		}

		/// <summary>
		/// Returns day of week of this date
		/// </summary>
		/// <param name="time">Date time</param>
		/// <returns>Day of week</returns>
		public override DayOfWeek GetDayOfWeek(DateTime time)
		{
			return _prototypeCalendar.GetDayOfWeek(time);
		}

		/// <summary>
		/// Returns day of year of this date
		/// </summary>
		/// <param name="time">Date time</param>
		/// <returns>Day of year</returns>
		public override int GetDayOfYear(DateTime time)
		{
			return _prototypeCalendar.GetDayOfYear(time);
		}

		/// <summary>
		/// Returns number of days in this month of specified year of specified era.
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="era">Era</param>
		/// <returns>Number of days in this month</returns>
		public override int GetDaysInMonth(int year, int month, int era)
		{
			// Each era-based query checks the year against the era's range first and throws
			// ArgumentOutOfRangeException for an unknown era or an out-of-range year.
			return _prototypeCalendar.GetDaysInMonth(GetGregorianYear(year, era), month);
		}

		/// <summary>
		/// Returns number of days in specified year of specified era.
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="era">Era</param>
		/// <returns>Number of days in this year</returns>
		public override int GetDaysInYear(int year, int era)
		{
			return _prototypeCalendar.GetDaysInYear(GetGregorianYear(year, era));
		}

		/// <summary>
		/// Returns the era of provided date time
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>Era</returns>
		public override int GetEra(DateTime dateTime)
		{
			return GetEraInfo(dateTime)?.Era ?? -1;
		}

		/// <summary>
		/// Returns leap month of specified year
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="era">Era</param>
		/// <returns>Leap month</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override int GetLeapMonth(int year, int era)
		{
			return _prototypeCalendar.GetLeapMonth(GetGregorianYear(year, era));
		}

		/// <summary>
		/// Returns a month of provided date time
		/// </summary>
		/// <param name="time">Date time</param>
		/// <returns>Month</returns>
		public override int GetMonth(DateTime time)
		{
			return _prototypeCalendar.GetMonth(time);
		}

		/// <summary>
		/// Returns number of months in provided year of provided era
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="era">Era</param>
		/// <returns>Number of months</returns>
		public override int GetMonthsInYear(int year, int era)
		{
			return _prototypeCalendar.GetMonthsInYear(GetGregorianYear(year, era));
		}

		/// <summary>
		/// Returns a week of year of provided date time
		/// </summary>
		/// <param name="time">Date time</param>
		/// <param name="rule">Calculation rule</param>
		/// <param name="firstDayOfWeek">First day of week</param>
		/// <returns>Week of year</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override int GetWeekOfYear(DateTime time, CalendarWeekRule rule, DayOfWeek firstDayOfWeek)
		{
			return _prototypeCalendar.GetWeekOfYear(time, rule, firstDayOfWeek);
		}

		/// <summary>
		/// Returns a year within the era of provided date time
		/// </summary>
		/// <param name="dateTime">Date time</param>
		/// <returns>Year</returns>
		public override int GetYear(DateTime dateTime)
		{
			EraInfo eraInfo = GetEraInfo(dateTime);
			// A date whose matching entry has Era equal to CurrentEra yields -1, as does a date
			// outside every era.
			if (eraInfo != null && eraInfo.Era != CurrentEra)
				return dateTime.Year - eraInfo.StartTime.Year + 1;

			return -1;
		}

		/// <summary>
		/// Returns whether specified date is leap day
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <param name="era">Era</param>
		public override bool IsLeapDay(int year, int month, int day, int era)
		{
			return _prototypeCalendar.IsLeapDay(GetGregorianYear(year, era), month, day);
		}

		/// <summary>
		/// Returns whether specified month is leap month
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="era">Era</param>
		public override bool IsLeapMonth(int year, int month, int era)
		{
			return _prototypeCalendar.IsLeapMonth(GetGregorianYear(year, era), month);
		}

		/// <summary>
		/// Returns whether specified year is leap year
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="era">Era</param>
		public override bool IsLeapYear(int year, int era)
		{
			return _prototypeCalendar.IsLeapYear(GetGregorianYear(year, era));
		}

		/// <summary>
		/// Converts provided year/month/day of the specified era into DateTime object
		/// </summary>
		/// <param name="year">Year</param>
		/// <param name="month">Month</param>
		/// <param name="day">Day</param>
		/// <param name="hour">Hour</param>
		/// <param name="minute">Minute</param>
		/// <param name="second">Second</param>
		/// <param name="millisecond">Millisecond</param>
		/// <param name="era">Era</param>
		public override DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond, int era)
		{
			return _prototypeCalendar.ToDateTime(GetGregorianYear(year, era), month, day, hour, minute, second, millisecond);
		}

		#endregion
	}
}
