/*
 * Converts between Gregorian dates and era-based years, and provides range checks and part-by-part
 * arithmetic for DateTimeEx values. CalendarUtility keeps shared era tables and culture-dependent
 * names. They start with built-in values, and its static constructor replaces them from
 * JapaneseEras when that configuration is valid. Every era conversion reads these tables.
 * DateTimeUtility declares per-part range getters and Add methods and dispatches on a
 * DateTimeNames value. GregorianDateTimeUtility implements them and treats -1 as an unset part.
 * Its Add methods pass overflow upward, from milliseconds through seconds, minutes, hours and days
 * to months and years.
 */
using System;
using static GrapeCity.Win.Calendar.Configurations;
using System.Globalization;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// All members are static. Field initializers run first, and then the static constructor may
	/// overwrite the era fields, so every method sees the final tables.
	/// </summary>
	internal class CalendarUtility
	{
		/// <summary>
		/// Start date of each era in ascending order. Index i pairs with EraYears[i] and the
		/// designator arrays. GetEraDate relies on the ascending order, and each start also bounds
		/// the era before it in the strict check of ConvertToGregorianDateTime.
		/// </summary>
		public static readonly System.DateTime[] EraFirstYears = new System.DateTime[]{
			new System.DateTime(1868,9,8),
			new System.DateTime(1912,7,30),
			new System.DateTime(1926,12,25),
			new System.DateTime(1989,1,8),
			new System.DateTime(2019,5,1)
		};

		/// <summary>
		/// Number of entries in every era table. It is readonly but still assigned in the static
		/// constructor, which C# allows.
		/// </summary>
		public static readonly int EraCount = 5;

		/// <summary>
		/// Last tick of the year before 2118, so the final built-in era spans 2117 - 2019 + 1 = 99
		/// years, matching the last EraYears entry.
		/// </summary>
		internal static System.DateTime EraMaxDate = new System.DateTime(2118, 1, 1, 0, 0, 0, 0).AddTicks(-1L);

		/// <summary>
		/// Earliest date IsValidEraDate accepts; it equals the first era start.
		/// </summary>
		internal static System.DateTime EraMinDate = new System.DateTime(1868, 9, 8);

		/// <summary>
		/// Era lengths in calendar years, counting both the start and end years: the first is 1912
		/// - 1868 + 1 = 45. Strict conversions use these as the upper bound for a year.
		/// </summary>
		internal static int[] EraYears = new int[] { 45, 15, 64, 31, 99 };

		/// <summary>
		/// Full era names, indexed like EraFirstYears.
		/// </summary>
		internal static string[] EraDesignatorsHis = new string[] { "明治", "大正", "昭和", "平成", "令和" };

		/// <summary>
		/// One-character era names, with the same indexing.
		/// </summary>
		internal static string[] ShortEraDesignatorsHis = new string[] { "明", "大", "昭", "平", "令" };

		/// <summary>
		/// One-letter era symbols, with the same indexing.
		/// </summary>
		internal static string[] EraDesignatorsJmd = new string[] { "M", "T", "S", "H", "R" };

		internal static readonly int JSCLowerLimitYear = 2029;

		/// <summary>
		/// Fourteen-digit pattern that DateTime2Long parses back as a number.
		/// </summary>
		internal static string FORMAT = "yyyyMMddHHmmss";

		/// <summary>
		/// AM and PM designators of the current culture, in that order, filled by the static
		/// constructor.
		/// </summary>
		internal static string[] s_ampm;
		/// <summary>
		/// These arrays come from the current culture when the type initializes, so later culture
		/// changes are not reflected.
		/// </summary>
		public static string[] s_dayNames;
		public static string[] s_monthNames;
		public static string[] s_dayAbbrevNames;
		public static string[] s_monAbbrNames;
		public static string[] s_dayInitials;

		/// <summary>
		/// Set by the static constructor from the current culture's LCID; it decides how
		/// abbreviated day names are shortened.
		/// </summary>
		internal static bool IS_JAPANESE;

		/// <summary>
		/// Fixed culture for formatting, so output does not depend on the user's culture.
		/// </summary>
		internal static System.Globalization.CultureInfo s_en_us;

		/// <summary>
		/// Formats with en-US rules; the overload below applies a custom pattern with the same
		/// culture.
		/// </summary>
		public static string DateTime2String(System.DateTime date)
		{
			return date.ToString(s_en_us);
		}

		public static string DateTime2String(System.DateTime date, string format)
		{
			return date.ToString(format, s_en_us);
        }

        /// <summary>
        /// Packs a date as yyyyMMdd digits and drops the time: year 2000, month 2, day 29 gives
        /// (2000*100+2)*100+29 = 20000229.
        /// </summary>
        internal static int DateTime2Int(System.DateTime datetime)
        {
			return (((datetime.Year * 100) + datetime.Month) * 100) + datetime.Day;
        }

        /// <summary>
        /// Inverse of DateTime2Int: 20000229 splits into 2000, 2 and 29. Parts outside DateTime's
        /// ranges make the DateTime constructor throw.
        /// </summary>
        internal static System.DateTime Int2DateTime(int iDate)
        {
            int year = iDate / 10000;
            int month = (iDate % 10000) / 100;
            int day = (iDate % 100);

            return new System.DateTime(year, month, day);
        }

        /// <summary>
        /// Packs date and time to the second as a 14-digit number, dropping milliseconds; year
        /// 2000, month 2, day 29 at 13:05:09 gives 20000229130509.
        /// </summary>
        internal static long DateTime2Long(System.DateTime date)
        {
        	return long.Parse(DateTime2String(date, FORMAT));
        }
		/// <summary>
		/// Inclusive check against the span covered by the era tables.
		/// </summary>
		public static bool IsValidEraDate(System.DateTime date)
		{
			return ((date >= EraMinDate) && (date <= EraMaxDate));
		}

		/// <summary>
		/// Maps an era index and a 1-based year within it to a Gregorian year: with the built-in
		/// table, era 3, year 31 gives 1989 + 31 - 1 = 2019. Returns -1 for an unknown era or a
		/// year below 1. With strictCheck it also returns -1 for a year past the era's EraYears
		/// length.
		/// </summary>
		public static int ConvertToGregorianYear(int era, int year, bool strictCheck)
		{
			if (era >= 0 && era < EraCount && year >= 1 && (!strictCheck || year <= EraYears[era]))
			{
				return (EraFirstYears[era].Year + year - 1);
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Builds a checked date from era parts and returns null instead of throwing when any part
		/// is out of range. The day limit uses the Gregorian year, so February follows that year's
		/// leap status.
		/// </summary>
		public static DateTimeEx ConvertToGregorianDateTime(int era, int year, int month, int day, int hour, int minute, int second, bool strictCheck)
		{
			int gregorianYear = ConvertToGregorianYear(era, year, strictCheck);

			// This also catches the -1 returned by ConvertToGregorianYear.
			if (!(gregorianYear >= 1 && gregorianYear <= 9999))
			{
				return null;
			}

			if (!(month >= 1 && month <= 12))
			{
				return null;
			}

			int daysOfMonth;

			if ((month == 1) || (month == 3) || (month == 5) || (month == 7) || (month == 8) || (month == 10) || (month == 12))
			{
				daysOfMonth = 31;
			}
			else if ((month == 4) || (month == 6) || (month == 9) || (month == 11))
			{
				daysOfMonth = 30;
			}
			else
			{
				// February. DateTime.IsLeapYear needs a year in 1..9999, which the check above has
				// ensured.
				daysOfMonth = System.DateTime.IsLeapYear(gregorianYear) ? 29 : 28;
			}

			if (!(day >= 1 && day <= daysOfMonth))
			{
				return null;
			}

			if (!(hour >= 0 && hour <= 23))
			{
				return null;
			}

			if (!(minute >= 0 && minute <= 59))
			{
				return null;
			}

			if (!(second >= 0 && second <= 59))
			{
				return null;
			}

			// Every part has passed its range check, so this constructor cannot throw.
			System.DateTime dataTime = new System.DateTime(gregorianYear, month, day, hour, minute, second);

			// Strict mode also requires the moment to fall inside the era itself, not just inside
			// its Gregorian years. With the built-in table, era 3, year 1, month 1, day 1 lies
			// before that era's start day and returns null.
			if (strictCheck)
			{
				System.DateTime dt1 = EraFirstYears[era];
				// An era ends one millisecond before the next one starts; the last era ends at
				// EraMaxDate.
				System.DateTime dt2 = ((era + 1 != EraCount) ? EraFirstYears[era + 1].AddMilliseconds(-1) : EraMaxDate);

				if (dataTime < dt1 || dataTime > dt2)
					return null;
			}

			return new DateTimeEx(dataTime);
		}
        
		/// <summary>
		/// Finds the era holding date and the 1-based year within it. Returns false, with both
		/// outputs -1, when the date is outside the era span.
		/// </summary>
		internal static Boolean GetEraDate(System.DateTime date, out int eraIndex, out int year)
		{
			eraIndex = - 1;
			year = - 1;

            if (!IsValidEraDate(date))
			{
                return false;
			}
			
			// Eras are scanned from the oldest, so the first era whose successor starts after date
			// is the match. With the built-in table, the day before era 4 starts maps to era 3,
			// year 2019 - 1989 + 1 = 31.
			for (int i = 0; i < EraCount; ++i)
			{
				// For the last era the bound is one millisecond past EraMaxDate, so any date
				// IsValidEraDate accepts finds a match.
				System.DateTime dt = ((i + 1 != EraCount) ? EraFirstYears[i + 1] : EraMaxDate.AddMilliseconds(1));
				if (date < dt)
				{
					eraIndex = i;
					year = date.Year - EraFirstYears[i].Year + 1;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Resolves a Gregorian year shared by two eras. When date's year is the start year of an
		/// era, special == false reports year 1 of the newer era, and special == true reports the
		/// final year of the older era. With the built-in table, any date in 2019 gives era 4, year
		/// 1, or era 3, year 31, on either side of the changeover.
		/// </summary>
		internal static Boolean GetEraDate(System.DateTime date, out int eraIndex, out int year, Boolean special)
		{
			if (GetEraDate(date, out eraIndex, out year))
			{
				// With strict conversion, this rebuilds date.Year from the pair just found.
				int greYear = ConvertToGregorianYear(eraIndex, year, true);

				//Here we will start at 1 since we don't want to deal with the edge case for era index == 0
				for (int era = 1; era < EraCount; era++)
				{
					if (EraFirstYears[era].Year == greYear)
					{
						if (!special) //Rolling over to the new year of the current era
						{
							if (ConvertToGregorianYear(era, 1, true) == greYear)
							{
								eraIndex = era;
								year = 1;
							}
						}
						else //The end of the previous era has crossed over to the next era
						{
							if (ConvertToGregorianYear(era - 1, EraYears[era - 1], true) == greYear)
							{
								eraIndex = (era - 1);
								year = EraYears[era - 1];
							}
						}
						// Only the first era that starts in this year is considered.
						break;
					}
				}

				// Returns true whether or not the pair was adjusted.
				return true;
			}

			return false;
		}

        /// <summary>
        /// Runs once, after the field initializers, so the configured era data replaces the
        /// built-in tables before any method reads them.
        /// </summary>
        static CalendarUtility()
        {
			CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.DateTimeFormatInfo dtfi;

			// Compares only the low byte of the current culture's LCID.
			IS_JAPANESE = (ci.LCID & 0xFF) == 0x09;

			s_en_us = new System.Globalization.CultureInfo("en-US");

            dtfi = ci.DateTimeFormat;

			s_ampm = new string[] { dtfi.AMDesignator, dtfi.PMDesignator };
			s_dayNames = dtfi.DayNames;
			s_monthNames = dtfi.MonthNames;
			s_monAbbrNames = dtfi.AbbreviatedMonthNames;
			s_dayAbbrevNames = dtfi.AbbreviatedDayNames;
			s_dayInitials = dtfi.AbbreviatedDayNames;


			if (!IS_JAPANESE)
			{
				// When the low LCID byte is 0x04, each abbreviated day name is cut to its last
				// character. When IS_JAPANESE is set, it is cut to its first. Other cultures keep
				// the full abbreviations.
				if ((ci.LCID & 0xFF) == 0x04)
				{
					for (int i = 0; i < s_dayAbbrevNames.Length; ++i)
					{
						string s = s_dayAbbrevNames[i];
						s_dayAbbrevNames[i] = s.Substring(s.Length - 1, 1);
					}
				}
			}
			else
			{
				for (int i = 0; i < s_dayAbbrevNames.Length; ++i)
				{
					string s = s_dayAbbrevNames[i];
					s_dayAbbrevNames[i] = s.Substring(0, 1);
				}
			}

			// When the configured era data is valid, every era table is replaced, so all
			// conversions above follow the configuration.
			if (JapaneseEras.IsValid)
			{
				EraCount = JapaneseEras.EraCount;
				EraFirstYears = JapaneseEras.StartDates;
				EraMinDate = EraFirstYears[0];
				// The end date comes from JapaneseEraDates, not from the start-date source.
				EraMaxDate = JapaneseEraDates.EndDates[EraCount - 1];
				
				EraYears = new int[EraCount];
				for (int i = 0; i < EraCount; i++)
				{
					// Counts both end years: the next start year minus this start year plus 1. The
					// last era uses EraMaxDate's year instead.
					EraYears[i] = ((i + 1 < EraCount) ? EraFirstYears[i + 1].Year : EraMaxDate.Year) - EraFirstYears[i].Year + 1;
				}

				EraDesignatorsHis = JapaneseEras.Names;
				ShortEraDesignatorsHis = JapaneseEras.Abbreviations;
				EraDesignatorsJmd = JapaneseEras.Symbols;
			}

	    }

		/// <summary>
		/// Parses with DateTime.Parse, which follows the current culture, then converts the result
		/// to DateTimeEx. Null or empty input, and any exception, yield null.
		/// </summary>
		public static DateTimeEx String2DateTimeEx(String s)
		{
			if (s == null || s.Length == 0) {
				return null;
			}

			try
			{
				return (DateTimeEx)System.DateTime.Parse(s);
			}
			catch
			{
				return null;
			}
		}
    }

	#region Class DateTimeUtility added for handling minus and 0 integers and prevent overflow
	/// <summary>
	/// Base class for DateTimeEx arithmetic done part by part. Range getters accept optional
	/// context values; the Gregorian day range reads a year and a month from them. The virtual
	/// methods map a DateTimeNames value onto the matching abstract member.
	/// </summary>
	abstract class DateTimeUtility
	{
		#region Range Methods
		public abstract int GetMinimumYear(params int[] values);

		public abstract int GetMaximumYear(params int[] values);

		public abstract int GetMinimumMonth(params int[] values);

		public abstract int GetMaximumMonth(params int[] values);

		public abstract int GetMinimumDay(params int[] values);

		public abstract int GetMaximumDay(params int[] values);

		public abstract int GetMinimumHour(params int[] values);

		public abstract int GetMaximumHour(params int[] values);

		public abstract int GetMinimumMinute(params int[] values);

		public abstract int GetMaximumMinute(params int[] values);

		public abstract int GetMinimumSecond(params int[] values);

		public abstract int GetMaximumSecond(params int[] values);

		public abstract int GetMinimumMillisecond(params int[] values);

		public abstract int GetMaximumMillisecond(params int[] values);


		/// <summary>
		/// Sets min and max for the named part and returns true. Unknown names give -1 for both and
		/// return false. Subclasses handle extra names and fall back here.
		/// </summary>
		public virtual bool GetValidRange(GrapeCity.Win.Core.DateTimeNames name, out int min, out int max, params int[] values)
		{
			switch (name)
			{
				case GrapeCity.Win.Core.DateTimeNames.MinimumMainName:
					min = GetMinimumYear(values);
					max = GetMaximumYear(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.MonthName:
					min = GetMinimumMonth(values);
					max = GetMaximumMonth(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.DayName:
					min = GetMinimumDay(values);
					max = GetMaximumDay(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.HourName:
					min = GetMinimumHour(values);
					max = GetMaximumHour(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.MinuteName:
					min = GetMinimumMinute(values);
					max = GetMaximumMinute(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.SecondName:
					min = GetMinimumSecond(values);
					max = GetMaximumSecond(values);
					return true;

				case GrapeCity.Win.Core.DateTimeNames.MillisecondName:
					min = GetMinimumMillisecond(values);
					max = GetMaximumMillisecond(values);
					return true;

				default:
					min = max = -1;
					return false;
			}
		}

		/// <summary>
		/// Lists exactly the names that GetValidRange and AddValue handle in this class, so
		/// overrides should stay in step with those switches.
		/// </summary>
		public virtual bool IsWiseTo(GrapeCity.Win.Core.DateTimeNames name)
		{
			return (name == GrapeCity.Win.Core.DateTimeNames.MinimumMainName
				|| name == GrapeCity.Win.Core.DateTimeNames.MonthName
				|| name == GrapeCity.Win.Core.DateTimeNames.DayName
				|| name == GrapeCity.Win.Core.DateTimeNames.HourName
				|| name == GrapeCity.Win.Core.DateTimeNames.MinuteName
				|| name == GrapeCity.Win.Core.DateTimeNames.SecondName
				|| name == GrapeCity.Win.Core.DateTimeNames.MillisecondName);
		}
		#endregion

		#region DateTime Methods

		/// <summary>
		/// Throws ArgumentException unless the subclass's IsValid accepts every part.
		/// </summary>
		public virtual System.DateTime ToDateTime(DateTimeEx date)
		{
			if (IsValid(date))
			{
				return new System.DateTime(date.Year, date.Month, date.Day,
					date.Hour, date.Minute, date.Second, date.Millisecond);
			}

			throw new System.ArgumentException("The date value is invalid.");
		}

		public abstract System.DateTime MinimumDateTime { get; }

		public abstract System.DateTime MaximumDateTime { get; }

		public abstract DateTimeEx AddYears(DateTimeEx date, int years);

		public abstract DateTimeEx AddMonths(DateTimeEx date, int months);

		public abstract DateTimeEx AddDays(DateTimeEx date, int days);

		public abstract DateTimeEx AddHours(DateTimeEx date, int hours);

		public abstract DateTimeEx AddMinutes(DateTimeEx date, int minutes);

		public abstract DateTimeEx AddSeconds(DateTimeEx date, int seconds);

		public abstract DateTimeEx AddMilliseconds(DateTimeEx date, int milliseconds);

		public abstract bool IsValid(DateTimeEx date);

		/// <summary>
		/// Routes a signed step to the Add method for the named part; names outside the switch
		/// throw.
		/// </summary>
		public virtual DateTimeEx AddValue(DateTimeEx date, GrapeCity.Win.Core.DateTimeNames name, int value)
		{
			switch (name)
			{
				case GrapeCity.Win.Core.DateTimeNames.MinimumMainName:
					return AddYears(date, value);

				case GrapeCity.Win.Core.DateTimeNames.MonthName:
					return AddMonths(date, value);

				case GrapeCity.Win.Core.DateTimeNames.DayName:
					return AddDays(date, value);

				case GrapeCity.Win.Core.DateTimeNames.HourName:
					return AddHours(date, value);

				case GrapeCity.Win.Core.DateTimeNames.MinuteName:
					return AddMinutes(date, value);

				case GrapeCity.Win.Core.DateTimeNames.SecondName:
					return AddSeconds(date, value);

				case GrapeCity.Win.Core.DateTimeNames.MillisecondName:
					return AddMilliseconds(date, value);
			}

			throw new System.ArgumentException("Invalid date part name.");
		}

		/// <summary>
		/// Reads the part through the DateTimeEx indexer.
		/// </summary>
		public virtual int GetValue(DateTimeEx date, GrapeCity.Win.Core.DateTimeNames name)
		{
			return date[name];
		}

		#endregion
	}
	#endregion

	/// <summary>
	/// Gregorian implementation. A part value of -1 means unknown: several helpers then assume the
	/// widest case, and the Add methods leave that part untouched. Instance is a shared instance,
	/// and the class keeps no per-instance state.
	/// </summary>
	class GregorianDateTimeUtility : DateTimeUtility
	{
		public const int DefaultMinYear = 1;
		public const int DefaultMaxYear = 9999;
		public const int MinTwoDigitYear = 0;
		public const int MaxTwoDigitYear = 99;
		public const int DefaultMinMonth = 1;
		public const int MonthsPerYear = 12;
		public const int DefaultMinDay = 1;
		public const int DefaultMinHour = 0;
		public const int DefaultMaxHour = 23;
		public const int DefaultMinMinute = 0;
		public const int DefaultMaxMinute = 59;
		public const int DefaultMinSecond = 0;
		public const int DefaultMaxSecond = 59;
		public const int MinShortHour = 0;
		public const int MaxShortHour = 11;
		public const int AM = 0;
		public const int PM = 1;
		public const int DefaultMinMillisecond = 0;
		public const int DefaultMaxMillisecond = 999;

		public static readonly GregorianDateTimeUtility Instance = new GregorianDateTimeUtility();

		#region Make sure all values are valid
		/// <summary>
		/// Gregorian leap rule. Years of 0 or below throw, so callers must pass a known year.
		/// </summary>
		public static bool IsLeapYear(int year)
		{
			if (year <= 0)
				throw new System.ArgumentException("Invalid year!");

			return ((year % 4 == 0 && year % 100 != 0) || (year % 400 == 0));
		}

		/// <summary>
		/// Indexed by month 1..12. Index 0 holds 31, the longest month, which MaximumDay returns
		/// when the month is unknown.
		/// </summary>
		private static int[] COMMON_YEAR_DAYS = new int[]{
			31, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
		};

		/// <summary>
		/// Same layout, with 29 days for February.
		/// </summary>
		private static int[] LEAP_YEAR_DAYS = new int[]{
			31, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
		};

		// Returns the equivalent number of days from the date.
		// For example, given "year = 1, month = 1, day = 1", then return 1.
		// Given "year = 1, month = 1, day = 31", then return 31.
		// Given "year = 1, month = 2, day = 1", then return 32 (31 + 1).
		public static int DateToDays(int year, int month, int day)
		{
			// The month bounds are checked before the table lookup, so the index stays within
			// 1..12.
			if (year < 1 || month < 1 || month > MonthsPerYear
				|| day < 1 || day > (IsLeapYear(year) ? LEAP_YEAR_DAYS[month] : COMMON_YEAR_DAYS[month]))
			{
				throw new System.ArgumentException("Invalid date.");
			}

			int days = day;
			days += (year - 1) *365; // (Common Years + Leap Years)

			// Adds the leap days in years 1..year-1. Worked example: year 5, month 3, day 1 gives
			// 1 + 1460 + 1 + 31 + 28 = 1521.
			days += (year - 1) /4 - (year - 1) /100 + (year - 1) /400;

			// now day of the lower bound for year
			// if we should count leap year (there are two cases when we count, (year % 4 == 0)
			// and (year % 400 == 0))

			// leap to the bound
			if (IsLeapYear(year))
			{
				for (int i = 1; i < month; ++i)
				{
					days += LEAP_YEAR_DAYS[i];
				}
			}
			else
			{
				for (int i = 1; i < month; ++i)
				{
					days += COMMON_YEAR_DAYS[i];
				}
			}

			return days;
		}

		// opposite of DateToDays.
		public static void DaysToDate(int days, out int year, out int month, out int day)
		{
			// Estimates the year as if every year had 365 days, then subtracts the leap days
			// before that year. The loop steps back a year while the remainder is not positive.
			// Worked example: 1521 gives year 5 and remainder 61; minus 1 leap day gives 60; then
			// 60 - 31 - 28 = 1, so month 3, day 1, matching DateToDays.
			if (days < 1)
				throw new System.ArgumentException("Invalid days.");

			year = days / 365 + 1;
			days %= 365;
			days -= ((year - 1) / 4 - (year - 1) / 100 + (year - 1) / 400);

			// make it still between the bound year
			while (days < 1)
			{
				// Trace: 365 gives year 2 with remainder 0, so the loop moves to year 1 with 365
				// days, which resolves to month 12, day 31.
				year = year - 1;
				if (IsLeapYear(year))
				{
					days += 366;
				}
				else
				{
					days += 365;
				}
			}

			// now find the day
			month = 1;

			if (IsLeapYear(year))
			{
				while (days > LEAP_YEAR_DAYS[month])
				{
					days -= LEAP_YEAR_DAYS[month];
					month = month + 1;
				}
			}
			else
			{
				while (days > COMMON_YEAR_DAYS[month])
				{
					days -= COMMON_YEAR_DAYS[month];
					month = month + 1;
				}
			}

			day = days;
		}

		/// <summary>
		/// An unknown month (-1) returns 31. An unknown year (-1) uses the leap table, so February
		/// allows 29. Known parts outside 1..12 or 1..9999 throw.
		/// </summary>
		public static int MaximumDay(int year, int month)
		{
			if (month == -1)
			{
				return LEAP_YEAR_DAYS[0];
			}
			else
			{
				if (month < 1 || month > MonthsPerYear)
					throw new System.ArgumentException("Invalid month!");

				if (year == -1)
				{
					return LEAP_YEAR_DAYS[month];
				}
				else
				{
					if (year < 1 || year > DefaultMaxYear)
						throw new System.ArgumentException("Invalid year!");

					return IsLeapYear(year) ? LEAP_YEAR_DAYS[month] : COMMON_YEAR_DAYS[month];
				}
            }
		}

		/// <summary>
		/// The &amp;&amp; chain stops at the first failing part, so MaximumDay only receives a year
		/// and month that already passed their own range checks and does not throw.
		/// </summary>
		public static bool IsValid(int year, int month, int day, int hour, int minute, int second, int millisecond)
		{
			return (year >= DefaultMinYear && year <= DefaultMaxYear
			&& month >= DefaultMinMonth && month <= MonthsPerYear
			&& day >= DefaultMinDay && day <= MaximumDay(year, month)
			&& hour >= DefaultMinHour && hour <= DefaultMaxHour
			&& minute >= DefaultMinMinute && minute <= DefaultMaxMinute
			&& second >= DefaultMinSecond && second <= DefaultMaxSecond
			&& millisecond >= DefaultMinMillisecond && millisecond <= DefaultMaxMillisecond);
		}

		/// <summary>
		/// Throws ArgumentException itself rather than letting the DateTime constructor report the
		/// bad part.
		/// </summary>
		public static System.DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond)
		{
			if (IsValid(year, month, day, hour, minute, second, millisecond))
			{
				return new System.DateTime(year, month, day, hour, minute, second, millisecond);
			}

			throw new System.ArgumentException("The parameter is not valid.");
		}

		/// <summary>
		/// An unknown year (-1) gives 366, the longer length.
		/// </summary>
		public static int DaysofYear(int year)
		{
			if (year == -1)
			{
				return 366;
			}
			else
			{
				if (year < 1 || year > DefaultMaxYear)
					throw new System.ArgumentException("Invalid year.");

				if (IsLeapYear(year))
					return 366;
				else
					return 365;
			}
		}

		/// <summary>
		/// Combines AM/PM (0 or 1) with an hour in 0..11: PM with short hour 3 gives 12 + 3 = 15.
		/// Either part at -1 gives -1.
		/// </summary>
		public static int AMPMAndShortHourToHour(int ampm, int shortHour)
		{
			if (ampm == -1 || shortHour == -1)
			{
				return -1;
			}
			else
			{
				if (ampm < 0 || ampm > 1)
					throw new System.ArgumentException("Invalid ampm!");
				if (shortHour < 0 || shortHour > MaxShortHour)
					throw new System.ArgumentException("Invalid short hour!");

				return ((MaxShortHour + 1) * ampm) + shortHour;
			}
		}

		/// <summary>
		/// 15 / 12 = 1, so hours 12..23 count as PM.
		/// </summary>
		public static int HourToAMPM(int hour)
		{
			if (hour == -1)
			{
				return -1;
			}
			else
			{
				if (hour < 0 || hour > DefaultMaxHour)
					throw new System.ArgumentException("Invalid hour!");

				return (hour / (MaxShortHour + 1));
			}
		}

		// convert hour to shorthour
		public static int HourToShortHour(int hour)
		{
			// 15 % 12 = 3; hours 0 and 12 both give 0.
			if (hour == -1)
			{
				return -1;
			}
			else
			{
				if (hour < 0 || hour > DefaultMaxHour)
					throw new System.ArgumentException("Invalid hour!");

				return (hour % (MaxShortHour + 1));
			}
		}

		/// <summary>
		/// A year of 1987 gives 87.
		/// </summary>
		public static int YearToTwoDigitYear(int year)
		{
			if (year == -1)
			{
				return -1;
			}
			else
			{
				if (year < 1 || year > DefaultMaxYear)
					throw new System.ArgumentException("Invalid year.");

				return (year % 100);
			}
		}

		/// <summary>
		/// Places a two-digit year in referYear's century, or one century earlier when it is above
		/// referYear's last two digits, so the result is never later than referYear. With reference
		/// 2030, 20 gives 2020 and 45 gives 2030 - 100 - 30 + 45 = 1945.
		/// </summary>
		public static int TwoDigitYearToYear(int shortYear, int referYear)
		{
			if (shortYear == -1)
			{
				return -1;
			}
			else
			{
				if (shortYear < 0 && shortYear > MaxTwoDigitYear)
					throw new System.ArgumentException("Invalid two digit year.");

				return (referYear - ((referYear % 100) - shortYear < 0 ? 100 : 0) - (referYear % 100) + shortYear);
			}
		}
		#endregion

		#region DateTime Class Implementation
		/// <summary>
		/// The Gregorian ranges are fixed, so the context values are ignored everywhere except
		/// GetMaximumDay.
		/// </summary>
		public override int GetMinimumYear(params int[] values)
		{
			return DefaultMinYear;
		}

		public override int GetMaximumYear(params int[] values)
		{
			return DefaultMaxYear;
		}
		
		public override int GetMinimumMonth(params int[] values)
		{
			return DefaultMinMonth;
		}

		public override int GetMaximumMonth(params int[] values)
		{
			return MonthsPerYear;
		}
		
		public override int GetMinimumDay(params int[] values)
		{
			return DefaultMinDay;
		}

		/// <summary>
		/// values[0] is the year and values[1] the month. A missing value becomes -1, so with no
		/// values the result is 31.
		/// </summary>
		public override int GetMaximumDay(params int[] values)
		{
			return MaximumDay(values.Length == 0 ? -1 : values[0],
				values.Length <= 1 ? -1 : values[1]);
		}

		public override int GetMinimumHour(params int[] values)
		{
			return DefaultMinHour;
		}

		public override int GetMaximumHour(params int[] values)
		{
			return DefaultMaxHour;
		}

		public override int GetMinimumMinute(params int[] values)
		{
			return DefaultMinMinute;
		}

		public override int GetMaximumMinute(params int[] values)
		{
			return DefaultMaxMinute;
		}

		public override int GetMinimumSecond(params int[] values)
		{
			return DefaultMinSecond;
		}

		public override int GetMaximumSecond(params int[] values)
		{
			return DefaultMaxSecond;
		}

		public override int GetMinimumMillisecond(params int[] values)
		{
			return DefaultMinMillisecond;
		}

		public override int GetMaximumMillisecond(params int[] values)
		{
			return DefaultMaxMillisecond;
		}

		/// <summary>
		/// Adds the AM/PM, short-hour and two-digit-year ranges before deferring to the base
		/// switch.
		/// </summary>
		public override bool GetValidRange(GrapeCity.Win.Core.DateTimeNames name, out int min, out int max, params int[] values)
		{
			switch (name)
			{
				case GrapeCity.Win.Core.DateTimeNames.AMPMName:
					min = 0;
					max = 1;
					return true;

				case GrapeCity.Win.Core.DateTimeNames.ShortHourName:
					min = 0;
					max = MaxShortHour;
					return true;

				case GrapeCity.Win.Core.DateTimeNames.TwoDigitYear:
					min = 0;
					max = MaxTwoDigitYear;
					return true;

				default:
					return base.GetValidRange(name, out min, out max, values);
			}
		}

		/// <summary>
		/// Must match the extra cases in GetValidRange, GetValue and AddValue.
		/// </summary>
		public override bool IsWiseTo(GrapeCity.Win.Core.DateTimeNames name)
		{
			return (name == GrapeCity.Win.Core.DateTimeNames.AMPMName
				|| name == GrapeCity.Win.Core.DateTimeNames.ShortHourName
				|| name == GrapeCity.Win.Core.DateTimeNames.TwoDigitYear)
				|| base.IsWiseTo(name);
		}

		/// <summary>
		/// Checks all seven parts. A -1 in any part fails, because every lower bound is 0 or more.
		/// </summary>
		public override bool IsValid(DateTimeEx date)
		{
			return IsValid(date.Year, date.Month, date.Day,
				date.Hour, date.Minute, date.Second, date.Millisecond);
		}
		
		/// <summary>
		/// Reports DateTime's full range.
		/// </summary>
		public override System.DateTime MinimumDateTime
		{
			get { return System.DateTime.MinValue; }
		}

		public override System.DateTime MaximumDateTime
		{
			get { return System.DateTime.MaxValue; }
		}

		/// <summary>
		/// An unset year (-1) or a zero step returns date unchanged. Otherwise the same instance is
		/// changed in place and returned. A result outside 1..9999 throws OverflowException.
		/// </summary>
		public override DateTimeEx AddYears(DateTimeEx date, int years)
		{
			if ((date.Year < GetMinimumYear() || date.Year > GetMaximumYear())
				&& date.Year != -1)
			{
				throw new System.ArgumentException("Invalid year in date.");
			}

			if (date.Year == -1 || years == 0)
			{
				return date;
			}
			else
			{
				date.Year += years;
				if (date.Year < GetMinimumYear() || date.Year > GetMaximumYear())
				{
					throw new System.OverflowException("The year value should in the range [0 , 9999]");
				}

				return date;
			}
		}

		/// <summary>
		/// Steps the month within 1..12 through DateTimeEx.Add and passes the reported carry to
		/// AddYears. The month is written before the carry is applied.
		/// </summary>
		public override DateTimeEx AddMonths(DateTimeEx date, int months)
		{
			if ((date.Month < GetMinimumMonth() || date.Month > GetMaximumMonth())
				&& date.Month != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Month == -1 || months == 0)
			{
				return date;
			}
			else
			{
				int addYears;
				date.Month = DateTimeEx.Add(date.Month, months, GetMinimumMonth(), GetMaximumMonth(), out addYears);

				if (addYears == 0)
				{
					return date;
				}
				else
				{
					return AddYears(date, addYears);
				}
			}
		}

		/// <summary>
		/// Converts the date to a day number (an unset year or month counts as 1), adds the step
		/// and converts back. It then writes the day and passes the whole-month difference to
		/// AddMonths. Worked example: year 2001, month 1, day 31 plus 1 gives year 2001, month 2,
		/// day 1, so Day becomes 1 and AddMonths adds 0 * 12 + 2 - 1 = 1.
		/// </summary>
		public override DateTimeEx AddDays(DateTimeEx date, int days)
		{
			// GetMaximumDay with no context returns 31, so this check ignores the month.
			if ((date.Day < GetMinimumDay() || date.Day > GetMaximumDay())
				&& date.Day != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Day == -1 || days == 0)
			{
				return date;
			}
			else
			{
				days += DateToDays(date.Year == -1 ? DefaultMinYear : date.Year, 
					date.Month == -1 ? DefaultMinMonth : date.Month, date.Day);

				int year, month, day;

				DaysToDate(days, out year, out month, out day);

				date.Day = day;

				// Year change times 12 plus month change. AddMonths then passes any overflow on to
				// AddYears.
				int addMonths = (year - (date.Year == -1 ? DefaultMinYear : date.Year)) * MonthsPerYear 
					+ month - (date.Month == -1 ? DefaultMinMonth : date.Month);

				if (addMonths == 0)
				{
					return date;
				}
				else
				{
					return AddMonths(date, addMonths);
				}
            }
		}

		/// <summary>
		/// Same pattern one level down: the hour moves within 0..23, and the carry from
		/// DateTimeEx.Add goes to AddDays.
		/// </summary>
		public override DateTimeEx AddHours(DateTimeEx date, int hours)
		{
			if ((date.Hour < GetMinimumHour() || date.Hour > GetMaximumHour())
				&& date.Hour != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Hour == -1 || hours == 0)
			{
				return date;
			}
			else
			{
				int addDays;

				date.Hour = DateTimeEx.Add(date.Hour, hours, GetMinimumHour(), GetMaximumHour(),
					out addDays);

				if (addDays == 0)
				{
					return date;
				}
				else
				{
					return AddDays(date, addDays);
				}
			}
		}

		/// <summary>
		/// The minute carry goes to AddHours.
		/// </summary>
		public override DateTimeEx AddMinutes(DateTimeEx date, int minutes)
		{
			if ((date.Minute < GetMinimumMinute() || date.Minute > GetMaximumMinute())
				&& date.Minute != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Minute == -1 || minutes == 0)
			{
				return date;
			}
			else
			{
				int addHours;
				date.Minute = DateTimeEx.Add(date.Minute, minutes, GetMinimumMinute(), GetMaximumMinute(), out addHours);

				if (addHours == 0)
				{
					return date;
				}
				else
				{
					return AddHours(date, addHours);
				}
            }
		}

		/// <summary>
		/// The second carry goes to AddMinutes.
		/// </summary>
		public override DateTimeEx AddSeconds(DateTimeEx date, int seconds)
		{
			if ((date.Second < GetMinimumSecond() || date.Second > GetMaximumSecond())
				&& date.Second != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Second == -1 || seconds == 0)
			{
				return date;
			}
			else
			{
				int addMinutes;
				date.Second = DateTimeEx.Add(date.Second, seconds, GetMinimumSecond(), GetMaximumSecond(), out addMinutes);

				if (addMinutes == 0)
				{
					return date;
				}
				else
				{
					return AddMinutes(date, addMinutes);
				}
            }
		}

		/// <summary>
		/// Bottom of the chain: the millisecond carry goes to AddSeconds and can pass from there
		/// all the way to the year.
		/// </summary>
		public override DateTimeEx AddMilliseconds(DateTimeEx date, int milliseconds)
		{
			if ((date.Millisecond < GetMinimumMillisecond() || date.Millisecond > GetMaximumMillisecond())
				&& date.Millisecond != -1)
			{
				throw new System.ArgumentException("Invalid month in date.");
			}

			if (date.Millisecond == -1 || milliseconds == 0)
			{
				return date;
			}
			else
			{
				int addSeconds;
				date.Millisecond = DateTimeEx.Add(date.Millisecond, milliseconds, GetMinimumMillisecond(), GetMaximumMillisecond(), out addSeconds);

				if (addSeconds == 0)
				{
					return date;
				}
				else
				{
					return AddSeconds(date, addSeconds);
				}
            }
		}

		/// <summary>
		/// Derived parts are computed from the stored hour or year, so an unset source part gives
		/// -1. Other names read the stored part.
		/// </summary>
		public override int GetValue(DateTimeEx date, GrapeCity.Win.Core.DateTimeNames name)
		{
			switch (name)
			{
				case GrapeCity.Win.Core.DateTimeNames.AMPMName:
					return HourToAMPM(date.Hour);

				case GrapeCity.Win.Core.DateTimeNames.ShortHourName:
					return HourToShortHour(date.Hour);

				case GrapeCity.Win.Core.DateTimeNames.TwoDigitYear:
					return YearToTwoDigitYear(date.Year);

				default:
					return base.GetValue(date, name);
			}
		}

		public override DateTimeEx AddValue(DateTimeEx date, GrapeCity.Win.Core.DateTimeNames name, int value)
		{
			switch (name)
			{
				case GrapeCity.Win.Core.DateTimeNames.AMPMName:
					// One AM/PM step is applied as value * 12 hours. The two-digit year steps whole
					// years.
					return AddHours(date, value * (MaxShortHour + 1));

				// Steps the 24-hour value, so moving past 11 or below 0 also changes AM/PM.
				case GrapeCity.Win.Core.DateTimeNames.ShortHourName:
					return AddHours(date, value);

				case GrapeCity.Win.Core.DateTimeNames.TwoDigitYear:
					return AddYears(date, value);
			}

			// Other names use the base switch, which throws for anything it does not handle.
			return base.AddValue(date, name, value);
		}

		#endregion
	}
}
