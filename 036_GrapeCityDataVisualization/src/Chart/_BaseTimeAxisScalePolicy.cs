/*
 * Supplies scale rules for time axes, whose values are date timestamps. The domain methods mirror
 * the ordinal policy, except that a missing bound becomes 0. calculateTicks turns the unit into a
 * whole number of calendar steps for the chosen DateMode and walks a Date from min to max with a
 * step function that changes it in place, collecting each timestamp; if the count passes the
 * optional limit it returns null instead of a partial list. A derived class exposes a shared
 * instance that serves as builder only for the TIME scale type.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Date = GrapeCity.DataVisualization.TypeScript.Date;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseTimeAxisScalePolicy : ITimeAxisScalePolicy
    {
        public IDataDomain calculateMinMax(double? min, double? max)
        {
            // A null bound becomes 0 rather than staying unset, unlike the ordinal policy.
            var _min = min == null ? 0 : min.Value;
            var _max = max == null ? 0 : max.Value;
            return new _DataDomain(_min, _max);
        }

        public IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax)
        {
            IDataDomain domain = calculateMinMax(min, max);
            if (customMin != null)
                domain._min = customMin;
            if (customMax != null)
                domain._max = customMax;
            return domain;
        }

        public IDataDomain adjustMinMaxByOrigin(double min, double max, double origin)
        {
            if (!Functions.isNaN(origin))
            {
                if (origin < min)
                    min = origin;
                else if (origin > max) max = origin;
            }

            return new _DataDomain(min, max);
        }

        public List<double> calculateTicks(double min, double max, double unit, Options.DateMode? dateMode,
            double? avaiableMaxTickCount = null)
        {
            // The unit is scaled by 60 * 1000 before becoming a _TimeSpan; each mode below reads
            // this span in its own measure and rounds it to a whole step count.
            var range = new _TimeSpan(unit * 60 * 1000);

            // (365 * 3 + 366) / 4 and / 48 are integer divisions giving 365 and 30, so a year step
            // is the span in days over 365, rounded, and a month step the span over 30.
            var yearUnit = TypeScript.Math.round(range.TotalDays / ((365 * 3 + 366) / 4));
            var monthUnit = TypeScript.Math.round(range.TotalDays / ((365 * 3 + 366) / 48));
            var weekUnit = TypeScript.Math.round(range.TotalDays / 7);
            var dayUnit = TypeScript.Math.round(range.TotalDays);
            var startDate = new Date(min);
            var endDate = new Date(max);
            var ticks = new List<double>();

            // Pushes the current timestamp, then advances the Date, until it passes endDate; once
            // the list holds more than the limit it stops, leaving that one extra entry for the
            // check after the switch.
            System.Action<System.Action<Date>> generateTicks = increment =>
            {
                var iDateTime = startDate;
                while (iDateTime <= endDate)
                {
                    var iValue = iDateTime.valueOf();
                    ticks.push(iValue);
                    if (avaiableMaxTickCount != null && ticks.Count > avaiableMaxTickCount) break;
                    increment(iDateTime);
                }
            };

            // Each mode clamps its rounded step count to at least 1, so a span shorter than one
            // step still advances by one unit; with no DateMode no ticks are produced and an empty
            // list is returned.
            var adjustedUnit = unit;
            if (dateMode != null)
                switch (dateMode)
                {
                    case DateMode.Year:
                        adjustedUnit = yearUnit <= 0 ? 1 : yearUnit;
                        System.Action<Date> yearIncrementFn = delegate(Date d) { d.setFullYear(d.getFullYear() + adjustedUnit); };
                        generateTicks(yearIncrementFn);
                        break;
                    case DateMode.Month:
                        adjustedUnit = monthUnit <= 0 ? 1 : monthUnit;
                        // Adding months can overflow a short month: tempDate previews the move,
                        // and if it lands outside month (current + unit) % 12, as 31 January plus
                        // one month does, or if d already sits on a month's last day, d is set to
                        // day 1 so the month shift cannot spill, moved unit + 1 months on, then
                        // setDate(0) steps back to the last day of the target month, keeping such
                        // ticks on month ends.
                        System.Action<Date> monthIncrementFn = delegate(Date d)
                        {
                            var tempDate = new Date(d.valueOf());
                            tempDate.setMonth(d.getMonth() + adjustedUnit);
                            if (tempDate.getMonth() !=
                                (d.getMonth() + adjustedUnit) % 12 ||
                                _DateUtility._isMonthLastDay(d))
                            {
                                d.setDate(1);
                                d.setMonth(d.getMonth() + adjustedUnit + 1);
                                d.setDate(0);
                            }
                            else
                            {
                                d.setMonth(d.getMonth() + adjustedUnit);
                            }
                        };
                        generateTicks(monthIncrementFn);
                        break;
                    case DateMode.Week:
                        adjustedUnit = weekUnit <= 0 ? 1 : weekUnit;
                        System.Action<Date> weekIncrementFn = delegate(Date d) { d.setDate(d.getDate() + adjustedUnit * 7); };
                        generateTicks(weekIncrementFn);
                        break;
                    case DateMode.Day:
                        adjustedUnit = dayUnit <= 0 ? 1 : dayUnit;
                        System.Action<Date> dayIncrementFn = delegate(Date d) { d.setDate(d.getDate() + adjustedUnit); };
                        generateTicks(dayIncrementFn);
                        break;
                    case DateMode.Hour:
                        adjustedUnit = TypeScript.Math.round(range.TotalSeconds / 3600);
                        adjustedUnit = adjustedUnit <= 0 ? 1 : adjustedUnit;
                        System.Action<Date> hourIncrementFn = delegate(Date d) { d.setHours(d.getHours() + adjustedUnit); };
                        generateTicks(hourIncrementFn);
                        break;
                    case DateMode.Minute:
                        adjustedUnit = TypeScript.Math.round(range.TotalSeconds / 60);
                        adjustedUnit = adjustedUnit <= 0 ? 1 : adjustedUnit;
                        System.Action<Date> minuteIncrementFn = delegate(Date d) { d.setMinutes(d.getMinutes() + adjustedUnit); };
                        generateTicks(minuteIncrementFn);
                        break;
                    case DateMode.Second:
                        adjustedUnit = TypeScript.Math.round(range.TotalSeconds);
                        adjustedUnit = adjustedUnit <= 0 ? 1 : adjustedUnit;
                        System.Action<Date> secondIncrementFn = delegate(Date d) { d.setSeconds(d.getSeconds() + adjustedUnit); };
                        generateTicks(secondIncrementFn);
                        break;
                    case DateMode.MilliSecond:
                        adjustedUnit = TypeScript.Math.round(range.Ticks / 10000.0);
                        adjustedUnit = adjustedUnit <= 0 ? 1 : adjustedUnit;
                        System.Action<Date> milliSecondIncrementFn = delegate(Date d) { d.setMilliseconds(d.getMilliseconds() + adjustedUnit); };
                        generateTicks(milliSecondIncrementFn);
                        break;
                }

            // A tick list longer than the optional limit is discarded and null returned in its
            // place; without a limit every tick up to max is kept.
            if (avaiableMaxTickCount != null && ticks.Count > avaiableMaxTickCount) return null;

            return ticks;
        }

        public IDataDomain calculateValueRange(double min, double max)
        {
            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Returns this object only for the time policy name, null otherwise.
        /// </summary>
        public virtual IQueryInterface queryInterface(string name)
        {
            if (name == _Interfaces.ITimeAxisScalePolicy)
                return this;
            return null;
        }
    }

    public class _TimeAxisScalePolicy : _BaseTimeAxisScalePolicy, IAxisScalePolicyBuilder
    {
        public static readonly _TimeAxisScalePolicy _timeAxisScalePolicy = new _TimeAxisScalePolicy();

        /// <summary>
        /// Hands out this shared instance only for the TIME scale type; owner is not consulted.
        /// </summary>
        public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, Options.ValueScaleType scaleType)
        {
            if (scaleType == Options.ValueScaleType.TIME)
                return this;
            return null;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == _Interfaces.IAxisScalePolicyBuilder) return this;

            return base.queryInterface(name);
        }
    }
}
