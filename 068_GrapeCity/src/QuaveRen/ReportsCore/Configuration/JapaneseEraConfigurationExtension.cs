using GrapeCity.QuaveRen.JpCalendar;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
	static class JapaneseEraConfigurationExtension
	{
		/// <summary>
		/// Assumes EraCount is at least one and StartDates is sorted ascending; with zero eras the
		/// final-era indexing throws.
		/// </summary>
		public static JapaneseCalendarEx ConfigureJpCalendar(this JapaneseErasConfiguration japaneseEras)
		{
			var eraCount = japaneseEras.EraCount;
			// Span of the final era, in years, before rounding up to all nines; never below 99.
			var multiple = 99;
			var eraInfos = new EraInfo[eraCount];
			var startDates = japaneseEras.StartDates;
			//Except final era,calc the years by next era start year.
			for (var i = 0; i < eraCount - 1; i++)
			{
				// Drops the time of day so eras start at midnight.
				var uiEraStaDateUtc = new DateTime(startDates[i].Year, startDates[i].Month, startDates[i].Day);
				var uiEraNextStaDateUtc = new DateTime(startDates[i + 1].Year, startDates[i + 1].Month, startDates[i + 1].Day);
				//2018/1/1 – 2019/4/30, 2019/5/1 –
				var uiEraEndDateUtc = uiEraNextStaDateUtc.AddTicks(-1);
				var eraInfo = new EraInfo(i + 1,
					uiEraStaDateUtc,
					uiEraEndDateUtc,
					japaneseEras.Names[i],
					japaneseEras.Abbreviations[i],
					japaneseEras.Symbols[i],
					japaneseEras.Symbols[i]);
				eraInfos[i] = eraInfo;
				// Inclusive year count, e.g. 1989 to 2019 gives 31.
				var multipleYear = uiEraEndDateUtc.Year - uiEraStaDateUtc.Year + 1;
				if (multipleYear > multiple) multiple = multipleYear;//Get the max year for final era.
			}
			//The final era, calc their years by multipling 10^x.
			multiple = Convert.ToInt32(new string('9', multiple.ToString().Length));//Get 99, 999, 9999....

			// Last year the final era would reach, e.g. start 2019 with 99 years gives 2117.
			var n = multiple + startDates[eraCount - 1].Year - 1;
			//For common calendars, the max date is 9999/12/31.
			var finalMaxDate = DateTime.MaxValue;
			// Clamps the span so the final era never runs past year 9999.
			if (n > finalMaxDate.Year)
			{
				finalMaxDate = DateTime.MaxValue;
				multiple = finalMaxDate.Year - startDates[eraCount - 1].Year + 1; 
			}
			var uiFinalEraStaDateUtc = startDates[eraCount - 1];
			var uiFinalEraEndDateUtc = DateTime.MaxValue;//For all counters, we support the max calculation for this era's end time.
			if (uiFinalEraStaDateUtc.Year + multiple - 1 != DateTime.MaxValue.Year)//9999/12/31
			{
				// Ends one tick before 1 January of the year after the span, e.g. start 2019 with
				// 99 years ends at 2117-12-31 23:59:59.9999999.
				uiFinalEraEndDateUtc = new DateTime(uiFinalEraStaDateUtc.Year + multiple, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
			}
			var uiEraFinal = new EraInfo(eraCount,
				uiFinalEraStaDateUtc, uiFinalEraEndDateUtc,
				japaneseEras.Names[eraCount - 1],
				japaneseEras.Abbreviations[eraCount - 1],
				japaneseEras.Symbols[eraCount - 1],
				japaneseEras.Symbols[eraCount - 1]);
			eraInfos[eraCount - 1] = uiEraFinal;

			return new JapaneseCalendarEx(eraInfos);
		}
	}
}
