using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

internal static class bc
{
    public static class Defs
    {
        /// <summary>
        /// Milliseconds in a day, and .NET ticks in a millisecond.
        /// </summary>
        public const double DAY_MS = 86400000;
        public const double TICK_MILL_SECOND = 10000;

        /// <summary>
        /// The coarsest date unit, in days, that still fits into a step of delta days.
        /// </summary>
        public static DateMode? GetNiceDateMode(double delta, double start)
        {
            if (delta >= 365) return DateMode.Year;
            if (delta >= 30) return DateMode.Month;
            if (delta >= 7) return DateMode.Week;
            if (delta >= 1) return DateMode.Day;
            if (delta >= 1.0 / 24) return DateMode.Hour;
            if (delta >= 1.0 / 1440) return DateMode.Minute;
            if (delta >= 1.0 / 86400) return DateMode.Second;
            return DateMode.MilliSecond;
        }
    }
}
