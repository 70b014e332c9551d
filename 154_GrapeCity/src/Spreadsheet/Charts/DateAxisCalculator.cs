/*
 * Works out the range and tick units of a date axis whose values are serial date numbers. The
 * list-returning Calculate runs first: it drops NaN values, sorts the rest, takes the bounds from
 * the axis or the data, chooses a base time unit from the smallest gap between distinct values
 * unless the axis fixes one, and truncates the bounds to that unit. The painting overload calls
 * it, estimates how many labels fit along the axis from the chart size and a measured label, and
 * then enlarges MajorUnit, and in automatic mode possibly the major time unit, so the tick count
 * stays within that estimate. ToDate and TruncateToUnit convert serial numbers using the
 * workbook's 1904 and date-compatibility settings. Results live in the properties, so read them
 * only after a Calculate call.
 */
using GrapeCity.Spreadsheet.API.Charts;
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class DateAxisCalculator
    {
        public double Minimum
        {
            get;
            private set;
        }

        public double Maximum
        {
            get;
            private set;
        }

        public TimeUnit MajorTimeUnit
        {
            get;
            private set;
        }

        public double MajorUnit
        {
            get;
            private set;
        }

        public TimeUnit MinorTimeUnit
        {
            get;
            private set;
        }

        public double MinorUnit
        {
            get;
            private set;
        }

        public TimeUnit BaseTimeUnit
        {
            get;
            private set;
        }

        /// <summary>
        /// Calls the list-returning Calculate first, so Minimum, Maximum and the time units are set
        /// before the label fitting below adjusts MajorUnit.
        /// </summary>
        public void Calculate(ChartPaintingContext context, IDrawingContext drawingContext, Axis axis, INumericValues numberValues)
        {
            Workbook workbook = context.Worksheet._workbook;
            var numberList = this.Calculate(context.ChartObject, axis, numberValues);
            var count = numberList.Count;
            // With no usable values the defaults from the inner Calculate (0 to 1 in days, units
            // of 1) are kept.
            if (count == 0)
                return;

            var legend = context.ChartObject.Legend;

            double width;
            Position position = context.GetAxisPosition(axis);
            // For the default or Left position the chart height is the available length, cut to
            // 80% by a non-overlaid legend at the top or bottom and by a further 75% when there is
            // a title, e.g. 400 * 0.8 * 0.75 = 240.
            if (position == default(Position) || position == Position.Left)
            {
                width = context.ChartSize.Height;
                if (legend != null && !legend.Overlay)
                {
                    var pos = legend.Position;
                    if (pos == Position.Bottom || pos == Position.Top)
                        width *= 0.8;
                }
                var title = context.ChartObject.Title;
                if (title != null)
                    width *= 0.75;
            }
            else
            {
                // For other positions the chart width is used, cut to 75% by a non-overlaid legend
                // at the right, left or top right.
                width = context.ChartSize.Width;
                if (legend != null && !legend.Overlay)
                {
                    switch (legend.LegendPosition)
                    {
                        case LegendPosition.Right:
                        case LegendPosition.Left:
                        case LegendPosition.TopRight:
                            width *= 0.75;
                            break;
                    }
                }
            }
            var font = ShapeProperties.GetDefaultFont(workbook, axis.ShapeProperties);
            var countText = axis.GetTextFormat(context);
            // The measured height, not the width, is taken as the room one label needs, so e.g.
            // 240 / 20 gives room for 12 labels.
            var textSize = drawingContext.MeasureText(countText, font, new Size(10000, -10000), true);
            var labelWidth = textSize.Height;
            int maxLabelCount = (int)(width / labelWidth);
            var timeUnit = ((IDateAxis)axis).BaseTimeUnit;

            // With a fixed base unit a binary search looks for the smallest step m whose integer
            // tick count range / m is at most the label limit, stopping early on an exact match;
            // e.g. range 30 and limit 12 tries 15, 7, 3, 1, 2 and settles on 3, giving 10 ticks.
            if (timeUnit != TimeUnit.Auto)
            {
                // The range is counted in whole major time units, and kept at least 1 so the
                // search has a step to return.
                var range = ToDate(workbook, this.Maximum, this.MajorTimeUnit) - ToDate(workbook, this.Minimum, this.MajorTimeUnit);
                range = Math.Max(1, range);

                var left = 1;
                var right = range;

                var mid = range;
                while (left <= right)
                {
                    var m = (left + right) / 2;
                    var tickValue = range / m;
                    if (tickValue == maxLabelCount)
                    {
                        mid = m;
                        break;
                    }
                    else if (tickValue < maxLabelCount)
                    {
                        mid = m;
                        right = m - 1;
                    }
                    else
                    {
                        left = m + 1;
                    }
                }
                this.MajorUnit = mid;
                return;
            }

            // In automatic mode the step is widened in stages: days try 1, 2 and 7, then move to
            // months; months try 1 and 2, then move to years; e.g. 100 days with a limit of 12
            // fails 100 / 2 = 50 and 100 / 7 = 14 and switches to months.
            switch (this.MajorTimeUnit)
            {
                case TimeUnit.Days:
                    {
                        // When the days fit, MajorUnit stays at the 1 set by the inner Calculate.
                        int daysCount = (int)(this.Maximum - this.Minimum) + 1;
                        if (daysCount > maxLabelCount)
                        {
                            if (daysCount / 2 > maxLabelCount)
                            {
                                if (daysCount / 7 > maxLabelCount)
                                {
                                    this.MajorTimeUnit = TimeUnit.Months;
                                    this.MinorTimeUnit = TimeUnit.Months;
                                    goto case TimeUnit.Months;
                                }
                                else
                                {
                                    this.MajorUnit = 7;
                                }
                            }
                            else
                            {
                                this.MajorUnit = 2;
                            }
                        }
                    }
                    break;
                case TimeUnit.Months:
                    {
                        int monthsCount = ToDate(workbook, this.Maximum, TimeUnit.Months) - ToDate(workbook, this.Minimum, TimeUnit.Months) + 1;
                        if (monthsCount > maxLabelCount)
                        {
                            if (monthsCount / 2 > maxLabelCount)
                            {
                                this.MajorTimeUnit = TimeUnit.Years;
                                this.MinorTimeUnit = TimeUnit.Years;
                            }
                            else
                            {
                                this.MajorUnit = 2;
                                break;
                            }
                        }
                        else break;
                    }
                    // Reached only after switching to years; the other month outcomes break out
                    // above.
                    goto case TimeUnit.Years;
                case TimeUnit.Years:
                    {
                        // Years take the smallest step whose integer tick count fits, e.g. 50
                        // years and a limit of 12 stops at 4 because 50 / 4 = 12; a limit of 0
                        // still ends once the step exceeds the year count.
                        int yearsCount = ToDate(workbook, this.Maximum, TimeUnit.Years) - ToDate(workbook, this.Minimum, TimeUnit.Years) + 1;
                        int majorUnit = 1;
                        while (yearsCount / majorUnit > maxLabelCount)
                            majorUnit++;
                        this.MajorUnit = majorUnit;
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns a serial date into a whole count of the given unit: days keep the integer part,
        /// months count from January of the year of serial 0 as (year difference) * 12 + month - 1,
        /// e.g. March two years later gives 26, and years give the year difference; the result is
        /// meant for differences, as the callers use it.
        /// </summary>
        internal static int ToDate(Workbook workbook, double dateValue, TimeUnit timeUnits)
        {
            if (timeUnits == TimeUnit.Days)
                return (int)dateValue;

            bool date1904 = workbook.Date1904;
            bool excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
            var date0 = CalcHelper.ToDate(0, date1904, excelDateTimeCompatible);
            var date = CalcHelper.ToDate(dateValue, date1904, excelDateTimeCompatible);
            if (timeUnits == TimeUnit.Months)
            {
                return (date.Year - date0.Year) * 12 + date.Month - 1;
            }
            return date.Year - date0.Year;
        }

        /// <summary>
        /// Moves a serial date back to the start of its unit: the first of its month, January 1 of
        /// its year, or, for any other unit, the floor of the value.
        /// </summary>
        internal static double TruncateToUnit(Workbook workbook, double value, TimeUnit unit)
        {
            bool date1904 = workbook.Date1904;
            bool excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
            switch (unit)
            {
                case TimeUnit.Months:
                    var monthInfo = CalcHelper.ToMonth(value, date1904, excelDateTimeCompatible);
                    int year = monthInfo.Item1;
                    int month = monthInfo.Item2;
                    return CalcHelper.ToDate(year, month, 1, date1904, excelDateTimeCompatible);
                case TimeUnit.Years:
                    var yearValue = CalcHelper.ToYear(value, date1904, excelDateTimeCompatible);
                    return CalcHelper.ToDate(yearValue, 1, 1, date1904, excelDateTimeCompatible);
                default:
                    return Math.Floor(value);
            }
        }

        /// <summary>
        /// Fills the properties from the values and returns the non-NaN values sorted ascending.
        /// </summary>
        public List<double> Calculate(ChartObject chartObject, Axis axis, INumericValues numberValues)
        {
            Workbook workbook = chartObject.Worksheet._workbook;
            int count = numberValues.Count;
            List<double> numberList = new List<double>(count);
            for (int i = 0; i < count; i++)
            {
                double number = numberValues.GetDoubleValue(i);
                if (!double.IsNaN(number))
                    numberList.Add(number);
            }

            // The units are reset to 1 on each call; the time units are only set further down.
            this.MajorUnit = this.MinorUnit = 1;

            count = numberList.Count;
            if (count == 0)
            {
                this.Minimum = 0;
                this.Maximum = 1;
                this.MajorTimeUnit = TimeUnit.Days;
                this.MinorTimeUnit = TimeUnit.Days;
                this.BaseTimeUnit = TimeUnit.Days;
            }
            else
            {
                double xMax = ((IDateAxis)axis).Max;
                double xMin = ((IDateAxis)axis).Min;

                numberList.Sort();
                // A NaN axis bound means automatic: with both automatic the data extremes are
                // used, and with one fixed the other comes from the data but is kept on the fixed
                // side of it, e.g. fixed Max 100 with smallest value 120 gives Min 100.
                if (double.IsNaN(xMin) && double.IsNaN(xMax))
                {
                    xMin = numberList[0];
                    xMax = numberList[count - 1];
                }
                else if (double.IsNaN(xMin))
                {
                    xMin = Math.Min(xMax, numberList[0]);
                }
                else if (double.IsNaN(xMax))
                {
                    xMax = Math.Max(xMin, numberList[count - 1]);
                }

                var minimum = xMin;
                var maximum = xMax;

                this.Minimum = minimum;
                this.Maximum = maximum;

                // Smallest positive gap between neighbouring sorted values; duplicates are
                // skipped, so a single value or all-equal values leave double.MaxValue and pick
                // years below.
                double minDiff = double.MaxValue;
                double prevNumber = numberList[0];
                for (int i = 1; i < count; i++)
                {
                    double number = numberList[i];
                    double diff = number - prevNumber;
                    if (diff > 0)
                        minDiff = Math.Min(minDiff, diff);
                    prevNumber = number;
                }

                var timeUnit = ((IDateAxis)axis).BaseTimeUnit;

                if (timeUnit == TimeUnit.Auto)
                {
                    // Gaps of at least 365 pick years, at least 28 months, anything smaller days,
                    // and the bounds are truncated to the chosen unit.
                    if (minDiff >= 365)
                    {
                        this.BaseTimeUnit = TimeUnit.Years;
                        this.MajorTimeUnit = TimeUnit.Years;
                        this.MinorTimeUnit = TimeUnit.Years;
                        this.Minimum = TruncateToUnit(workbook, this.Minimum, TimeUnit.Years);
                        this.Maximum = TruncateToUnit(workbook, this.Maximum, TimeUnit.Years);
                    }
                    else if (minDiff >= 28)
                    {
                        this.BaseTimeUnit = TimeUnit.Months;
                        this.MajorTimeUnit = TimeUnit.Months;
                        this.MinorTimeUnit = TimeUnit.Months;
                        this.Minimum = TruncateToUnit(workbook, this.Minimum, TimeUnit.Months);
                        this.Maximum = TruncateToUnit(workbook, this.Maximum, TimeUnit.Months);
                    }
                    else
                    {
                        this.MinorTimeUnit = this.MajorTimeUnit = this.BaseTimeUnit = TimeUnit.Days;
                        this.MajorUnit = this.MinorUnit = 1;
                        this.Minimum = TruncateToUnit(workbook, this.Minimum, TimeUnit.Days);
                        this.Maximum = TruncateToUnit(workbook, this.Maximum, TimeUnit.Days);
                    }
                }
                else
                {
                    // A fixed base unit raises the major and minor time units to at least that
                    // unit by enum order, comparing with the values left by a previous call or the
                    // enum default on a new instance.
                    this.MajorTimeUnit = this.MajorTimeUnit > timeUnit ? this.MajorTimeUnit : timeUnit;
                    this.MinorTimeUnit = this.MinorTimeUnit > timeUnit ? this.MinorTimeUnit : timeUnit;
                    this.Minimum = TruncateToUnit(workbook, this.Minimum, timeUnit);
                    this.Maximum = TruncateToUnit(workbook, this.Maximum, timeUnit);
                    this.BaseTimeUnit = timeUnit;
                }
            }

            return numberList;
        }
    }
}
