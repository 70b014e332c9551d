/*
 * Turns era settings into a Japanese calendar: every era but the last ends one tick before the
 * next one starts. The open-ended last era gets an all-nines year span no shorter than the longest
 * earlier era, clamped so it never passes DateTime.MaxValue.
 */
using System;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.ReportsCore.Configuration
{
    internal static class JapaneseEraConfigurationExtension
    {
        public static JpCalendar.JapaneseCalendarEx ConfigureJpCalendar(this JapaneseErasConfiguration japaneseEras)
        {
            int eraCount = japaneseEras.EraCount;

            // Floor for the last era's span; the loop raises it when an earlier era spans more
            // years.
            int maxEraYearCount = 99;

            var eras = new JpCalendar.EraInfo[eraCount];
            var startDates = japaneseEras.StartDates;

            // Stops before the last era, which has no successor start date and is built below.
            for (int i = 0; i < eraCount - 1; i++)
            {
                DateTime eraStartDate = new DateTime(startDates[i].Year, startDates[i].Month, startDates[i].Day);
                DateTime nextEraStartDate = new DateTime(startDates[i + 1].Year, startDates[i + 1].Month, startDates[i + 1].Day);

                DateTime eraEndDate = nextEraStartDate.AddTicks(-1);

                var era = new JpCalendar.EraInfo(i + 1,
                                                eraStartDate,
                                                eraEndDate,
                                                japaneseEras.Names[i],
                                                japaneseEras.Abbreviations[i],
                                                japaneseEras.Symbols[i],
                                                japaneseEras.Symbols[i]);
                eras[i] = era;

                // Counts calendar years inclusively, so an era from mid-1989 to early 2019 counts
                // 31.
                int eraYearCount = (eraEndDate.Year - eraStartDate.Year) + 1;
                if (eraYearCount > maxEraYearCount)
                    maxEraYearCount = eraYearCount;
            }

            // Rounds up to all nines with the same digit count: 99 stays 99, and 120 becomes 999.
            maxEraYearCount = Convert.ToInt32(new string('9', maxEraYearCount.ToString().Length));

            var maxEndDateYear = startDates[eraCount - 1].Year + maxEraYearCount - 1;
            // Keeps the last era's final year within DateTime.MaxValue.Year.
            if (maxEndDateYear > DateTime.MaxValue.Year)
            {
                maxEraYearCount = DateTime.MaxValue.Year - startDates[eraCount - 1].Year + 1;
            }

            DateTime maxEraStartDate = startDates[eraCount - 1];
            DateTime maxEraEndDate = DateTime.MaxValue;
            // The end is the last tick of the final year, so a start in 2019 with 99 years ends at
            // the close of 2117; a clamped span keeps DateTime.MaxValue.
            if (maxEraStartDate.Year + maxEraYearCount - 1 != DateTime.MaxValue.Year)
            {
                maxEraEndDate = new DateTime(maxEraStartDate.Year + maxEraYearCount, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
            }

            var maxEndDateEra = new JpCalendar.EraInfo(eraCount,
                                                maxEraStartDate,
                                                maxEraEndDate,
                                                japaneseEras.Names[eraCount - 1],
                                                japaneseEras.Abbreviations[eraCount - 1],
                                                japaneseEras.Symbols[eraCount - 1],
                                                japaneseEras.Symbols[eraCount - 1]);
            eras[eraCount - 1] = maxEndDateEra;

            return new JpCalendar.JapaneseCalendarEx(eras);
        }
    }
}
