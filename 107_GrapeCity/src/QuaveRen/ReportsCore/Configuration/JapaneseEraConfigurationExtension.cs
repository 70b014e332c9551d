/*
 * Turns the settings read by JapaneseErasConfiguration into a JapaneseCalendarEx. Start dates must
 * already be in ascending order. Each era except the last ends one tick before the next one
 * starts, and the last era's end comes from the longest span of the earlier eras, capped by
 * DateTime.MaxValue. At least one era is needed, because the last era is read at index eraCount -
 * 1.
 */
using GrapeCity.QuaveRen.Core.Rendering.JpCalendar;
using GrapeCity.QuaveRen.Rendering;
using System;
using System.Configuration;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
	#region Ext Class
	internal static class JapaneseEraConfigurationExtension
	{
		public static JapaneseCalendarEx ConfigureJpCalendar(this JapaneseErasConfiguration japaneseEras)
		{
			int eraCount = japaneseEras.EraCount;
			int monthYearMaxLength = 99;

			EraInfo[] eras = new EraInfo[eraCount];

			DateTime[] startEraDates = japaneseEras.StartDates;

			for (int i = 0; i < eraCount - 1; i++)
			{
				DateTime startDate = new DateTime(
					 year: startEraDates[i].Year,
					month: startEraDates[i].Month,
					  day: startEraDates[i].Day);

				DateTime nextStartDate = new DateTime(
						year: startEraDates[i + 1].Year,
					   month: startEraDates[i + 1].Month,
						 day: startEraDates[i + 1].Day);

				DateTime endDate = nextStartDate.AddTicks(-1);

				var eraInfo = new EraInfo(
					era: i + 1,
					start: startDate,
					end: endDate,
					name: japaneseEras.Names[i],
					abbreviation: japaneseEras.Abbreviations[i],
					symbol: japaneseEras.Symbols[i],
					format: japaneseEras.Symbols[i]);

				eras[i] = eraInfo;

				// Counts the calendar years an era touches, so 2000-06-01 to 2030-03-31 gives 2030
				// - 2000 + 1 = 31.
				int monthOrYearLength = endDate.Year - startDate.Year + 1;

				if (monthOrYearLength > monthYearMaxLength)
				{
					monthYearMaxLength = monthOrYearLength;
				}
			}

			// Rounds the longest span up to all nines of the same digit count: 99 stays 99, and
			// 120 becomes 999.
			monthYearMaxLength = Convert.ToInt32(new string('9', monthYearMaxLength.ToString().Length));

			int gregorianYearNTa = monthYearMaxLength + startEraDates[eraCount - 1].Year - 1;
			// Caps the last era at year 9999. A start year of 9950 with 99 years would reach
			// 10048, so the span becomes 9999 - 9950 + 1 = 50.
			if (gregorianYearNTa > DateTime.MaxValue.Year)
			{
				monthYearMaxLength = DateTime.MaxValue.Year - startEraDates[eraCount - 1].Year + 1;
			}

			DateTime latestStartEraDate = startEraDates[eraCount - 1];
			DateTime latestEndEraDate = DateTime.MaxValue;
			// Otherwise the era ends one tick before January 1 of the following year, so a start
			// in 2019 with 99 years ends at the last tick of 2117.
			if (latestStartEraDate.Year + monthYearMaxLength - 1 != DateTime.MaxValue.Year)
			{
				latestEndEraDate = new DateTime(latestStartEraDate.Year + monthYearMaxLength, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
			}

			var latestEraInfo = new EraInfo(
					era: eraCount,
					start: latestStartEraDate,
					end: latestEndEraDate,
					name: japaneseEras.Names[eraCount - 1],
					abbreviation: japaneseEras.Abbreviations[eraCount - 1],
					symbol: japaneseEras.Symbols[eraCount - 1],
					format: japaneseEras.Symbols[eraCount - 1]);

			eras[eraCount - 1] = latestEraInfo;

			return new JapaneseCalendarEx(eras);
		}
	} 
	#endregion
}
