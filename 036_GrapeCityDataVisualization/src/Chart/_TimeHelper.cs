/*
 * Rounds a spacing between time-axis ticks up to a readable step in the unit of an optional date
 * mode. The mode becomes a unit in seconds, or a negative power-of-ten exponent for milliseconds.
 * Sub-ten-second millisecond spans use a 1-2-5-10 ladder on ticks. Other spans walk a cascade from
 * seconds through minutes, hours, days, months and years, trying fixed multipliers of the current
 * unit and raising the unit when none fits. The static constructor fills the unit sizes the
 * cascade reads.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TimeHelper
    {
        /**
	     * 刻度之间的间隔不小于维护的某些值或者其倍数的值。
	     * @param ts 刻度之间的间隔
	     * @param dateMode 
	     * @returns 处理过的刻度间隔
	     */
        public static _TimeSpan NiceTimeSpan(_TimeSpan ts, DateMode? dateMode)
        {
            double newMin = 0;
            double newTicks = 1;

            if (dateMode.HasValue)
            {
                newTicks = _dateModeToTicks(dateMode);
            }

            double min = 0;
            // Only the MilliSecond exponent is below 1. Work here is in ticks: 0.003 s is 30000
            // ticks against a 10000-tick base, which exceeds 10000 and 20000 but not 50000, so the
            // result is 5 ms.
            if (newTicks < 1 && ts.TotalSeconds < 10)
            {
                min = ts.Ticks;
                newMin = _getTimeSpanFromTicks(newTicks).Ticks;
                // The base grows by tens until the span is at most ten times it, so the ladder
                // always ends at or above the span.
                while (min > 10 * newMin)
                {
                    newMin *= 10;
                }

                double result = newMin;
                if (min > result)
                {
                    result *= 2;
                }
                if (min > result)
                {
                    result = 5 * newMin;
                }
                if (min > result)
                {
                    result = 10 * newMin;
                }

                return new _TimeSpan(result);
            }

            // From here the span is whole seconds, rounded up; a span rounding to zero returns one
            // base unit, e.g. one hour in Hour mode.
            min = Math.ceil(ts.TotalSeconds);
            if (min == 0)
            {
                return _getTimeSpanFromTicks(newTicks);
            }

            newMin = 1;
            // Each level runs only while the unit is below that level's size. If the span is also
            // below it, the first covering multiple wins; otherwise the unit rises to the level
            // size. For example, 40 s with no mode finds nothing up to 30 s, becomes 60 and
            // returns 60 s, and 6000 s in Minute mode returns 3 × 3600.
            if (newTicks < 60)
            {
                if (min < 60)
                {
                    newMin = _getNewIntervalTime(new List<double>() { 1, 2, 5, 10, 15, 30 }, min, (int)newTicks);
                    if (newMin != 0)
                    {
                        return _TimeSpan.fromSeconds(newMin);
                    }
                }

                newTicks = 60;
            }

            if (newTicks < d_HOUR)
            {
                if (min < d_HOUR)
                {
                    newMin = _getNewIntervalTime(new List<double>() { 1, 2, 5, 10, 15, 30 }, min, (int)newTicks);
                    if (newMin != 0)
                    {
                        return _TimeSpan.fromSeconds(newMin);
                    }
                }

                newTicks = d_HOUR;
            }
            
            if (newTicks < d_DAY)
            {
                if (min < d_DAY)
                {
                    newMin = _getNewIntervalTime(new List<double>() { 1, 3, 6, 12 }, min, (int)newTicks);
                    if (newMin != 0)
                    {
                        return _TimeSpan.fromSeconds(newMin);
                    }
                }

                newTicks = d_DAY;
            }

            if (newTicks < d_MONTH)
            {
                if (min < d_MONTH)
                {
                    newMin = _getNewIntervalTime(new List<double>() { 1, 2, 7, 14 }, min, (int)newTicks);
                    if (newMin != 0)
                    {
                        return _TimeSpan.fromSeconds(newMin);
                    }
                }

                newTicks = d_MONTH;
            }

            if (newTicks < d_YEAR)
            {
                if (min < d_YEAR)
                {
                    newMin = _getNewIntervalTime(new List<double>() { 1, 2, 3, 4, 6 }, min, (int)newTicks);
                    if (newMin != 0)
                    {
                        return _TimeSpan.fromSeconds(newMin);
                    }

                }

                newTicks = d_YEAR;
            }

            // 100L forces long arithmetic, because 100 years in seconds (3,153,600,000) exceeds
            // int.MaxValue. Spans of 100 years or more, or ones 50 years cannot cover, come back
            // as exactly 100 years.
            newMin = 100L * d_YEAR;
            if (min < newMin)
            {
                newMin = _getNewIntervalTime(new List<double>() { 1, 2, 5, 10, 20, 50 }, min, (int)newTicks);
                if (newMin == 0)
                {
                    newMin = 100L * d_YEAR;
                }
            }

            return _TimeSpan.fromSeconds(newMin);
        }


        /// <summary>
        /// 1 and positive units are whole seconds. Zero or a negative unit is a power-of-ten
        /// exponent of seconds, giving 10^(value + 7) ticks, so -3 gives 10^4 ticks, one
        /// millisecond.
        /// </summary>
        private static _TimeSpan _getTimeSpanFromTicks(double ticks)
        {
            double newMin = 0;

            var timeSpan = _TimeSpan.fromSeconds(1);
            if (ticks != 1)
            {
                if (ticks > 0)
                {
                    timeSpan = _TimeSpan.fromSeconds((int)ticks);
                }
                else
                {
                    double newValue = ticks;
                    newMin = 1;
                    newValue += 7;
                    while (newValue > 0)
                    {
                        newMin *= 10;
                        newValue -= 1;
                    }

                    timeSpan = new _TimeSpan(newMin);
                }
            }

            return timeSpan;
        }

        /// <summary>
        /// Week assigns nothing and keeps 1, like Second or no mode.
        /// </summary>
        private static double _dateModeToTicks(DateMode? dateMode)
        {
            double result = 1;

            if (!dateMode.HasValue)
            {
                return result;
            }

            switch (((DateMode)dateMode))
            {
                case DateMode.MilliSecond:
                    result = -3;
                    break;
                case DateMode.Second:
                    result = 1;
                    break;
                case DateMode.Minute:
                    result = 60;
                    break;
                case DateMode.Hour:
                    result = d_HOUR;
                    break;
                case DateMode.Day:
                    result = d_DAY;
                    break;
                case DateMode.Week:
                    break;
                case DateMode.Month:
                    result = d_MONTH;
                    break;
                case DateMode.Year:
                    result = d_YEAR;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the first multiple of tickInterval that is at least newInterval, scanning in
        /// list order, so ascending lists give the smallest fit. A result of 0 means none fit.
        /// </summary>
        private static double _getNewIntervalTime(List<double> tickPriorities, double newInterval, double tickInterval)
        {
            for (int num2 = 0; num2 < tickPriorities.Count; num2++)
            {
                double d1 = ArrayExtension.get(tickPriorities, num2) * tickInterval;
                if (newInterval <= d1)
                {
                    return d1;
                }
            }

            return 0;
        }

        // One hour, in seconds
        private static readonly int d_HOUR;
        // One day, in seconds
        private static readonly int d_DAY;
        // One month, in seconds
        private static readonly int d_MONTH;
        // One year, in seconds
        private static readonly int d_YEAR;

        /// <summary>
        /// Order matters, since each size builds on the previous one: 3600, 86400, 2,592,000
        /// (30-day month) and 31,536,000 (365-day year).
        /// </summary>
        static _TimeHelper()
        {
            d_HOUR = 60 * 60;
            d_DAY = 24 * d_HOUR;
            d_MONTH = 30 * d_DAY;
            d_YEAR = 365 * d_DAY;
        }
    }
}
