/*
 * Answers era questions for a calendar from a fixed array of era ranges handed in at construction.
 * Lookups by era number or by date scan that array in order and take the first match. Era-relative
 * years become Gregorian years by counting from the Gregorian year in which the era starts. The
 * bound queries (year, month, day) clamp to the era's start or end only when a date falls in the
 * era's first or last year or month. Otherwise they fall back to whole-calendar limits. Era 0 is
 * skipped by the era min/max scans and is read as era 1 by the era-year bounds taking an era
 * number.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.JpCalendar
{
	internal abstract class CalendarEx : Calendar
	{
		private readonly EraInfo[] _erasInfo;

		internal CalendarEx(EraInfo[] erasInfo)
		{
			_erasInfo = erasInfo;
		}

		internal virtual EraInfo[] ErasInfo => _erasInfo;

		public override int[] Eras
		{
			get
			{
				// Era numbers are copied in array order, so callers see them in the order the
				// ranges were supplied.
				var eras = new int[ErasInfo.Length];
				for (var i = 0; i < ErasInfo.Length; ++i)
					eras[i] = ErasInfo[i].Era;

				return eras;
			}
		}

		internal virtual EraInfo GetEraInfo(int era)
		{
			// Returns null when no entry has this number; if numbers repeat, the earliest entry
			// wins.
			return ErasInfo.FirstOrDefault(eraInfo => eraInfo.Era == era);
		}

		internal virtual EraInfo GetEraInfo(System.DateTime dateTime)
		{
			// Ranges are inclusive at both ends; a date outside every range yields null.
			return ErasInfo.FirstOrDefault(eraInfo => eraInfo.IsValid(dateTime));
		}

		/// <summary>
		/// Converts an era-relative year: for an era starting in 1989, year 3 gives 1989 + 3 - 1 =
		/// 1991. With throwError false, an unknown era passes the year through unchanged and no
		/// range check is made.
		/// </summary>
		internal virtual int GetGregorianYear(int year, int era, bool throwError)
		{
			var eraInfo = GetEraInfo(era);
			if (eraInfo != null)
			{
				// The valid range is 1 through the number of Gregorian years the era touches.
				if (throwError && (year < GetMinEraYear(era) || year > GetMaxEraYear(era)))
					throw new System.ArgumentOutOfRangeException("year");

				return eraInfo.StartTime.Year + year - 1;
			}

			if (throwError)
				throw new System.ArgumentOutOfRangeException("era");

			return year;
		}

		internal int GetGregorianYear(int year, int era)
		{
			return GetGregorianYear(year, era, true);
		}

		/// <summary>
		/// Here year is compared with the era's Gregorian start and end years, not era-relative
		/// ones: for an era spanning 1989 to 2019, 1990 is valid and 3 is not.
		/// </summary>
		internal virtual bool IsValidYear(int year, int era)
		{
			if (year < 0)
				return false;

			var eraInfo = GetEraInfo(era);
			if (eraInfo == null)
				return false;

			if (year >= eraInfo.StartTime.Year)
				return year <= eraInfo.EndTime.Year;

			return false;
		}

		public virtual int GetMaxEra()
		{
			// Era 0 never counts; an empty array or one with only era 0 gives 0.
			int result = int.MinValue;
			foreach (var eraInfo in ErasInfo)
			{
				if (eraInfo.Era != 0 && eraInfo.Era > result)
					result = eraInfo.Era;
			}

			if (result != int.MinValue)
				return result;

			return 0;
		}

		public virtual int GetMinEra()
		{
			int result = int.MaxValue;
			foreach (var eraInfo in ErasInfo)
			{
				if (eraInfo.Era != 0 && eraInfo.Era < result)
					result = eraInfo.Era;
			}

			if (result != int.MaxValue)
				return result;

			return 0;
		}

		public virtual int GetMaxEraYear(int era)
		{
			if (era == 0)
				era = 1;

			var eraInfo = GetEraInfo(era);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("era");

			// Counts Gregorian years touched, inclusive: start 1989 and end 2019 give 31.
			return eraInfo.EndTime.Year - eraInfo.StartTime.Year + 1;
		}

		public virtual int GetMinEraYear(int era)
		{
			if (era == 0)
				era = 1;

			var eraInfo = GetEraInfo(era);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("era");

			// Every known era starts at year 1; the lookup exists only to reject unknown eras.
			return 1;
		}

		public virtual int GetMaxEraYear(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			// Unlike the era-number overloads, a date that falls in era 0 is rejected here.
			if (eraInfo == null || eraInfo.Era == 0)
				throw new System.ArgumentOutOfRangeException("dateTime");

			return eraInfo.EndTime.Year - eraInfo.StartTime.Year + 1;
		}

		public virtual int GetMinEraYear(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null || eraInfo.Era == 0)
				throw new System.ArgumentOutOfRangeException("dateTime");

			return 1;
		}

		public virtual int GetMaxYear(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			return eraInfo.EndTime.Year;
		}

		public virtual int GetMinYear(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			return eraInfo.StartTime.Year;
		}

		public virtual int GetMaxMonth(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			// In the era's final Gregorian year the end month limits the result; otherwise it is
			// 12.
			if (eraInfo.EndTime.Year == dateTime.Year)
				return eraInfo.EndTime.Month;

			return System.DateTime.MaxValue.Month;
		}

		public virtual int GetMinMonth(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			if (eraInfo.StartTime.Year == dateTime.Year)
				return eraInfo.StartTime.Month;

			return System.DateTime.MinValue.Month;
		}

		public virtual int GetMaxDay(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			// Only when both the year and the month match the era end is the day clamped;
			// otherwise it is the full month length.
			if (eraInfo.EndTime.Year == dateTime.Year)
			{
				if (eraInfo.EndTime.Month == dateTime.Month)
					return eraInfo.EndTime.Day;
			}

			return System.DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
		}

		public virtual int GetMinDay(System.DateTime dateTime)
		{
			var eraInfo = GetEraInfo(dateTime);
			if (eraInfo == null)
				throw new System.ArgumentOutOfRangeException("dateTime");

			// Mirrors the max-day rule: the start day applies only in the era's first year and
			// month, otherwise 1.
			if (eraInfo.StartTime.Year == dateTime.Year)
			{
				if (eraInfo.StartTime.Month == dateTime.Month)
					return eraInfo.StartTime.Day;
			}

			return System.DateTime.MinValue.Day;
		}

		public virtual int ToFourDigitYear(int year, int twoDigitYearMax)
		{
			if (year < 0)
				throw new System.ArgumentOutOfRangeException("year");
			if ((twoDigitYearMax < 99) || (twoDigitYearMax > 9999))
				throw new System.ArgumentOutOfRangeException("twoDigitYearMax");
			if (year < 100)
				return ((twoDigitYearMax / 100) - ((year > (twoDigitYearMax % 100)) ? 1 : 0)) * 100 + year;

			return year;
		}
	}
}
