/*
 * Presents the configured eras as a .NET Calendar and hands all day, month, week and leap
 * arithmetic to an internal GregorianCalendar. Members that take an era-relative year first
 * convert it through the base class, which throws for an unknown era or a year beyond the era's
 * span. The supported date range runs from the earliest era start to the latest era end.
 * Date-to-era and date-to-year queries return -1 for dates outside every era rather than throwing.
 */
using System.Runtime.InteropServices;
using System.Globalization;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.JpCalendar
{
	internal sealed class JapaneseCalendarEx : CalendarEx
	{
		private readonly Calendar _prototypeCalendar;

		private readonly System.DateTime _maxSupportedDateTime;

		private readonly System.DateTime _minSupportedDateTime;

		internal JapaneseCalendarEx(EraInfo[] erasInfo) : base(erasInfo)
		{
			// Created before the null check, so TwoDigitYearMax and the delegating members always
			// have a target.
			_prototypeCalendar = new GregorianCalendar();

			if (erasInfo == null)
				throw new System.ArgumentNullException("erasInfo");

			var tempMinDateTime = System.DateTime.MinValue;
			var tempMaxDateTime = System.DateTime.MaxValue;
			// Despite their names, tempMaxDateTime gathers the earliest start and tempMinDateTime
			// the latest end. Era 0 is ignored, and with no other era the full DateTime range is
			// used.
			foreach (var eraInfo in erasInfo)
			{
				if (eraInfo.Era != 0)
				{
					if (eraInfo.StartTime < tempMaxDateTime)
						tempMaxDateTime = eraInfo.StartTime;

					if (eraInfo.EndTime > tempMinDateTime)
						tempMinDateTime = eraInfo.EndTime;
				}
			}

			_maxSupportedDateTime = (tempMinDateTime == System.DateTime.MinValue) ? System.DateTime.MaxValue : tempMinDateTime;
			_minSupportedDateTime = (tempMaxDateTime == System.DateTime.MaxValue) ? System.DateTime.MinValue : tempMaxDateTime;
		}

		public override int TwoDigitYearMax
		{
			get => _prototypeCalendar.TwoDigitYearMax;
			// The two-digit year window lives on the Gregorian prototype, so setting it here
			// changes that calendar's window.
			set => _prototypeCalendar.TwoDigitYearMax = value;
		}

		[ComVisible(false)]
		public override CalendarAlgorithmType AlgorithmType => CalendarAlgorithmType.SolarCalendar;

		[ComVisible(false)]
		public override System.DateTime MaxSupportedDateTime => _maxSupportedDateTime;

		[ComVisible(false)]
		public override System.DateTime MinSupportedDateTime => _minSupportedDateTime;

		public override System.DateTime AddMonths(System.DateTime time, int months)
		{
			return _prototypeCalendar.AddMonths(time, months);
		}

		public override System.DateTime AddYears(System.DateTime time, int years)
		{
			return _prototypeCalendar.AddYears(time, years);
		}

		public override int GetDayOfMonth(System.DateTime time)
		{
			return _prototypeCalendar.GetDayOfMonth(time);
		}

		public override System.DayOfWeek GetDayOfWeek(System.DateTime time)
		{
			return _prototypeCalendar.GetDayOfWeek(time);
		}

		public override int GetDayOfYear(System.DateTime time)
		{
			return _prototypeCalendar.GetDayOfYear(time);
		}

		public override int GetDaysInMonth(int year, int month, int era)
		{
			// The year is converted first: for an era starting in 1989, year 2, month 2 asks for
			// February 1990 and gets 28.
			return _prototypeCalendar.GetDaysInMonth(GetGregorianYear(year, era), month);
		}

		public override int GetDaysInYear(int year, int era)
		{
			return _prototypeCalendar.GetDaysInYear(GetGregorianYear(year, era));
		}

		public override int GetEra(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo != null)
				return eraInfo.Era;

			return -1;
		}

		[ComVisible(false)]
		public override int GetLeapMonth(int year, int era)
		{
			return _prototypeCalendar.GetLeapMonth(GetGregorianYear(year, era));
		}

		public override int GetMonth(System.DateTime time)
		{
			return _prototypeCalendar.GetMonth(time);
		}

		public override int GetMonthsInYear(int year, int era)
		{
			return _prototypeCalendar.GetMonthsInYear(GetGregorianYear(year, era));
		}

		[ComVisible(false)]
		public override int GetWeekOfYear(System.DateTime time, CalendarWeekRule rule, System.DayOfWeek firstDayOfWeek)
		{
			return _prototypeCalendar.GetWeekOfYear(time, rule, firstDayOfWeek);
		}

		/// <summary>
		/// A date in 2020 within an era starting in 2019 gives 2020 - 2019 + 1 = 2. A date in era 0
		/// or outside every era gives -1.
		/// </summary>
		public override int GetYear(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo != null && eraInfo.Era != 0)
				return dateTime.Year - eraInfo.StartTime.Year + 1;

			return -1;
		}

		public override bool IsLeapDay(int year, int month, int day, int era)
		{
			return _prototypeCalendar.IsLeapDay(GetGregorianYear(year, era), month, day);
		}

		public override bool IsLeapMonth(int year, int month, int era)
		{
			return _prototypeCalendar.IsLeapMonth(GetGregorianYear(year, era), month);
		}

		public override bool IsLeapYear(int year, int era)
		{
			return _prototypeCalendar.IsLeapYear(GetGregorianYear(year, era));
		}

		public override System.DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond, int era)
		{
			// Only the era-relative year is checked here, against 1 through the era span; month,
			// day and time go to GregorianCalendar unchanged.
			return _prototypeCalendar.ToDateTime(GetGregorianYear(year, era), month, day, hour, minute, second, millisecond);
		}
	}
}
