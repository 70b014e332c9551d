using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>How the days between two dates are counted, numbered as Excel's basis argument.</summary>
	internal enum DayCountBasis
	{
		/// <summary>30 days a month and 360 a year, the US (NASD) way.</summary>
		UsPsa30_360 = 0,

		/// <summary>The actual days over the actual length of the years.</summary>
		ActualActual = 1,

		/// <summary>The actual days over 360.</summary>
		Actual360 = 2,

		/// <summary>The actual days over 365.</summary>
		Actual365 = 3,

		/// <summary>30 days a month and 360 a year, the European way.</summary>
		Europe30_360 = 4,
	}

	/// <summary>Date arithmetic of the financial and date functions.</summary>
	internal static class CalcDateUtilities
	{
		/// <summary>
		/// The fraction of a year between the two dates, counted by the basis; the order of the
		/// dates does not matter.
		/// </summary>
		internal static double YearFrac(DateTime start, DateTime end, DayCountBasis basis)
		{
			start = start.Date;
			end = end.Date;
			if (start > end)
			{
				DateTime swap = start;
				start = end;
				end = swap;
			}

			switch (basis)
			{
				case DayCountBasis.UsPsa30_360:
					return Days360(start, end, false) / 360.0;

				case DayCountBasis.Europe30_360:
					return Days360(start, end, true) / 360.0;

				case DayCountBasis.Actual360:
					return (end - start).TotalDays / 360.0;

				case DayCountBasis.Actual365:
					return (end - start).TotalDays / 365.0;

				default:
					return ActualActual(start, end);
			}
		}

		// Within a year the days are divided by the length of the year they fall in (366 where a
		// 29 February lies in the span); over more years, by the average length of the years.
		private static double ActualActual(DateTime start, DateTime end)
		{
			double days = (end - start).TotalDays;
			if (start.AddYears(1) >= end)
			{
				bool leap = start.Year == end.Year
					? DateTime.IsLeapYear(start.Year)
					: SpansLeapDay(start, end);
				return days / (leap ? 366.0 : 365.0);
			}

			double yearDays = 0;
			for (int year = start.Year; year <= end.Year; year++)
				yearDays += DateTime.IsLeapYear(year) ? 366 : 365;
			double average = yearDays / (end.Year - start.Year + 1);
			return days / average;
		}

		private static bool SpansLeapDay(DateTime start, DateTime end)
		{
			for (int year = start.Year; year <= end.Year; year++)
			{
				if (!DateTime.IsLeapYear(year))
					continue;
				DateTime leapDay = new DateTime(year, 2, 29);
				if (start <= leapDay && leapDay <= end)
					return true;
			}
			return false;
		}

		// The days between the dates counting every month as 30 days.
		private static int Days360(DateTime start, DateTime end, bool european)
		{
			int d1 = start.Day, d2 = end.Day;
			if (european)
			{
				if (d1 == 31) d1 = 30;
				if (d2 == 31) d2 = 30;
			}
			else
			{
				bool startLastOfFebruary = start.Month == 2 && start.Day == DateTime.DaysInMonth(start.Year, 2);
				bool endLastOfFebruary = end.Month == 2 && end.Day == DateTime.DaysInMonth(end.Year, 2);
				if (startLastOfFebruary && endLastOfFebruary)
					d2 = 30;
				if (startLastOfFebruary)
					d1 = 30;
				if (d2 == 31 && d1 >= 30)
					d2 = 30;
				if (d1 == 31)
					d1 = 30;
			}

			return (end.Year - start.Year) * 360 + (end.Month - start.Month) * 30 + (d2 - d1);
		}
	}
}
