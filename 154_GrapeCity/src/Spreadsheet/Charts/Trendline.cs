/*
 * Stores one chart series' trendline settings, fits a regression or moving average to the series
 * values, and turns the fitted curve into a trendline shape plus an optional equation/R² label.
 * Import fills the properties from an OpenXML trendline element, and Export writes them back. When
 * axis ranges are computed, UpdateAxisMinMaxValues widens the value range so the fitted curve fits
 * inside it. GetDataMinMax gives the x range extended by Backward and Forward, and both
 * UpdateAxisMinMaxValues and Paint use it. Paint maps the fitted function into unit-square plot
 * coordinates through Plot (sampled path) or PlotLine (two endpoints). MovingAverageFunc keeps a
 * running window, so it must be fed x = 1, 2, 3 and so on in order.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Core;
using Frangi = GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Drawing;
using Resource = GrapeCity.Spreadsheet.Localization.Localizer;
using System.Xml;
using SCI = System.Collections.IEnumerator;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class Trendline : IChartFormatOwner, GrapeCity.CalcEngine.ICloneable<Trendline>
    {
        private const double STEP_TOLERANCE = 4;
        /// <summary>
        /// Plot-size cutoff for choosing a sample count: a width or height under 16 gives one step
        /// per unit, and a larger one gives one step per 4 units.
        /// </summary>
        private const double STEP_THRESHOLD = 16;
        /// <summary>
        /// Import accepts a polynomial order only from MIN_ORDER to MAX_ORDER; any other value is
        /// ignored and the current Order stays.
        /// </summary>
        private const int MIN_ORDER = 2;
        private const int MAX_ORDER = 6;
        /// <summary>
        /// Import accepts a moving-average period only from MIN_PERIOD to MAX_PERIOD; a value
        /// outside the range leaves Period unchanged.
        /// </summary>
        private const int MIN_PERIOD = 2;
        private const int MAX_PERIOD = 255;

        /// <summary>
        /// Formatting set on this trendline itself; Paint composites it over the chart style's
        /// trendline formatting, and null means style defaults only.
        /// </summary>
        private ShapeProperties _spPr;
        /// <summary>
        /// Label shape for the equation and R²; Paint uses it only when DisplayEquation or
        /// DisplayRSquare is on.
        /// </summary>
        private TrendlineLabel _trendlineLbl;

        internal TrendlineLabel TrendlineLbl
        {
            get { return _trendlineLbl; }
            set { _trendlineLbl = value; }
        }

        /// <summary>
        /// The defaults use NaN for Intercept to mean no forced intercept, and Export omits the
        /// intercept element in that case; no label object is created here, so nothing is drawn
        /// until one is set.
        /// </summary>
        public Trendline()
        {
            this.DisplayEquation = true;
            this.Intercept = double.NaN;
            this.Order = 2;
            this.Period = 2;
        }

        /// <summary>
        /// DisplayEquation and DisplayRSquare are left false here, unlike the parameterless
        /// constructor.
        /// </summary>
        internal Trendline(TrendlineType type, int order, int period, double forward, double backward, double intercept, string name)
        {
            this.Type = type;
            this.Order = order;
            this.Period = period;
            this.Forward = forward;
            this.Backward = backward;
            this.Intercept = intercept;
            this.Name = name;
        }

        /// <summary>
        /// Turning the flag on creates a default label if none exists yet, while turning it off
        /// keeps any existing label and its formatting for later reuse.
        /// </summary>
        internal void SetDisplayEquation(ChartObject chartObject, bool value)
        {
            this.DisplayEquation = value;
            if (this.DisplayEquation && _trendlineLbl == null)
            {
                _trendlineLbl = TrendlineLabel.CreateDefault(chartObject);
            }
        }

        /// <summary>
        /// Same lazy label creation as SetDisplayEquation; this is the only setter of
        /// DisplayRSquare besides Import and Clone.
        /// </summary>
        internal void SetDisplayRSquare(ChartObject chartObject, bool value)
        {
            this.DisplayRSquare = value;
            if (this.DisplayRSquare && _trendlineLbl == null)
            {
                _trendlineLbl = TrendlineLabel.CreateDefault(chartObject);
            }
        }

        internal TrendlineType Type { get; set; }

        internal int Order { get; set; }

        internal int Period { get; set; }

        internal bool DisplayEquation { get; set; }

        internal bool DisplayRSquare { get; private set; }

        internal double Intercept { get; set; }

        internal double Backward { get; set; }

        internal double Forward { get; set; }

        internal string Name { get; set; }

        /// <summary>
        /// Forward rounded to the nearest integer with halves going down: 2.5 gives Ceiling(2.0) =
        /// 2 and 2.6 gives Ceiling(2.1) = 3; moving averages report 0 because they are never
        /// extended.
        /// </summary>
        internal int ForwardInt
        {
            get
            {
                if (this.Type == TrendlineType.MovingAverage)
                {
                    return 0;
                }
                else
                {
                    return (int)Math.Ceiling(this.Forward - 0.5);
                }
            }
        }

        /// <summary>
        /// Same rounding as ForwardInt, applied to Backward.
        /// </summary>
        internal int BackwardInt
        {
            get
            {
                if (this.Type == TrendlineType.MovingAverage)
                {
                    return 0;
                }
                else
                {
                    return (int)Math.Ceiling(this.Backward - 0.5);
                }
            }
        }
        #region Implement Interface

        public ShapeProperties ShapeProperties
        {
            get { return _spPr; }
            set { _spPr = value; }
        }

        /// <summary>
        /// A trendline carries no text of its own, so the getter returns null and the setter
        /// discards the value.
        /// </summary>
        public TextDocument TextDocument
        {
            get { return null; }
            set { }
        }

        public IChartFormatOwner Parent
        {
            get { return null; }
        }

        public bool CanChangeShapeType => false;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
            // 何もしない
        }

        /// <summary>
        /// The theme argument is not used; the workbook's own theme is passed to the chart style
        /// instead.
        /// </summary>
        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
        {
            return chartObject.Style.GetChartElementSpPr(ChartElement.Trendline, chartObject.Worksheet._workbook.Theme);
        }

        public void SetText(string text, ChartObject chartObject)
        {
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// The label and shape properties are cloned rather than shared, so editing the copy's
        /// formatting does not touch the original.
        /// </summary>
        public Trendline Clone()
        {
            Trendline newTrendline = new Trendline();
            newTrendline._trendlineLbl = _trendlineLbl != null ? _trendlineLbl.Clone() : null;
            newTrendline._spPr = _spPr != null ? _spPr.Clone(false) : null;
            newTrendline.Type = Type;
            newTrendline.Order = Order;
            newTrendline.Period = Period;
            newTrendline.DisplayEquation = DisplayEquation;
            newTrendline.DisplayRSquare = DisplayRSquare;
            newTrendline.Intercept = Intercept;
            newTrendline.Backward = Backward;
            newTrendline.Forward = Forward;
            newTrendline.Name = Name;
            return newTrendline;
        }
        #endregion

        /// <summary>
        /// Returns the x range the trendline spans, padded by Backward and Forward. Without x
        /// values, categories count from 1 to count (example: count 5, Backward 1, Forward 2 gives
        /// (0, 7)). On a date axis the end is the date axis index of the computed maximum date plus
        /// 1.
        /// </summary>
        internal (double, double) GetDataMinMax(ChartObject chartObject, Func<int, double> xValFn, int count, ChartAxisLayout catAxisLayout = null)
        {
            double minValue;
            double maxValue;
            if (xValFn == null)
            {
                minValue = 1;
                if (catAxisLayout != null && catAxisLayout.IsDateAxis)
                {
                    Axis axis = catAxisLayout.Axis;
                    PlotArea plotArea = chartObject.PlotArea;
                    Chart chart = plotArea.GetChartFromAxis(axis);
                    IAxisDataSource axisDataSource = chart.GetAxisDataSource(plotArea, axis, 0);
                    DateAxisCalculator dateAxisCalculator = new DateAxisCalculator();
                    dateAxisCalculator.Calculate(chartObject, axis, (INumericValues)axisDataSource.Data);
                    // The date axis maximum is recomputed from the axis data source, so the range
                    // follows the dates rather than the number of points.
                    maxValue = catAxisLayout.GetDateAxisIndex(chartObject.Worksheet.Workbook, dateAxisCalculator.Maximum) + 1;
                }
                else
                {
                    maxValue = count;
                }
            }
            else
            {
                // Starts from the opposite extremes so the first finite x replaces both; if no x
                // is finite the bounds stay at MaxValue/MinValue before the padding.
                minValue = double.MaxValue;
                maxValue = double.MinValue;
                for (int i = 0; i < count; i++)
                {
                    double xVal = xValFn(i);
                    // Infinite and NaN x values are left out of the range.
                    if (!CoreRT.IsInfinityOrNaN(xVal))
                    {
                        minValue = Math.Min(minValue, xVal);
                        maxValue = Math.Max(maxValue, xVal);
                    }
                }
            }

            // Backward pads the low end and Forward the high end, in x units.
            minValue -= this.Backward;
            maxValue += this.Forward;
            return (minValue, maxValue);
        }

        /// <summary>
        /// Widens min and max by reference so the value axis can show the trendline over its padded
        /// x range. On a logarithmic axis, a nonpositive fitted value lowers min to at most 0.1
        /// rather than to that value. For example, with min 5 and a fitted value of -2, min becomes
        /// 0.1.
        /// </summary>
        internal void UpdateAxisMinMaxValues(ChartObject chartObject, IValueAxis axis, INumericValues values, Func<int, double> xValFn, ref double min, ref double max, double maxSize)
        {
            double fw = this.Forward;
            double bw = this.Backward;
            bool positive = axis.ScaleType == ScaleType.Logarithmic;
            int count = values.Count;
            (double minValue, double maxValue) = GetDataMinMax(chartObject, xValFn, count);

            switch (this.Type)
            {
                // A line is monotone, so its extremes lie at the two ends of the x range and only
                // those two points are evaluated.
                case TrendlineType.Linear:
                    {
                        double a, b;
                        StatisticHelper.LinearRegression(values, xValFn, Intercept, out _, out b, out a);
                        // a is the slope and b the constant term, matching the order of the out
                        // arguments above.
                        Func<double, double> fn = (double xVal) => a * xVal + b;
                        double maxY = fn(maxValue);
                        // A NaN fitted value fails both comparisons, so it leaves min and max
                        // unchanged.
                        if (min > maxY)
                        {
                            min = positive && maxY <= 0.0 ? Math.Min(min, 0.1) : maxY;
                        }

                        if (max < maxY)
                        {
                            max = maxY;
                        }

                        double minY = fn(minValue);
                        if (min > minY)
                        {
                            min = positive && minY <= 0.0 ? Math.Min(min, 0.1) : minY;
                        }

                        if (max < minY)
                        {
                            max = minY;
                        }

                        break;
                    }
                // Also monotone in x, so checking the two range ends is enough.
                case TrendlineType.Exponential:
                    {
                        double a, b;
                        StatisticHelper.ExponentialRegression(values, xValFn, Intercept, out a, out b);
                        Func<double, double> fn = (double xVal) => a * (Math.Exp(b * xVal));
                        double maxY = fn(maxValue);
                        if (min > maxY)
                        {
                            min = positive && maxY <= 0.0 ? Math.Min(min, 0.1) : maxY;
                        }

                        if (max < maxY)
                        {
                            max = maxY;
                        }

                        double minY = fn(minValue);
                        if (min > minY)
                        {
                            min = positive && minY <= 0.0 ? Math.Min(min, 0.1) : minY;
                        }

                        if (max < minY)
                        {
                            max = minY;
                        }

                        break;
                    }
                // Math.Log of a nonpositive x gives NaN or negative infinity, so a range starting
                // at or below 0 can give a NaN or infinite endpoint.
                case TrendlineType.Logarithmic:
                    {
                        double a, b;
                        StatisticHelper.LogarithmicRegression(values, xValFn, out a, out b);
                        Func<double, double> fn = (double xVal) => a * Math.Log(xVal) + b;
                        double maxY = fn(maxValue);
                        if (min > maxY)
                        {
                            min = positive && maxY <= 0.0 ? Math.Min(min, 0.1) : maxY;
                        }

                        if (max < maxY)
                        {
                            max = maxY;
                        }

                        double minY = fn(minValue);
                        if (min > minY)
                        {
                            min = positive && minY <= 0.0 ? Math.Min(min, 0.1) : minY;
                        }

                        if (max < minY)
                        {
                            max = minY;
                        }

                        break;
                    }
                // Evaluated only at the range ends, as for the other monotone forms.
                case TrendlineType.Power:
                    {
                        double a, b;
                        StatisticHelper.PowerRegression(values, xValFn, out a, out b);
                        Func<double, double> fn = (double xVal) => a * Math.Pow(xVal, b);
                        double maxY = fn(maxValue);
                        if (min > maxY)
                        {
                            min = positive && maxY <= 0.0 ? Math.Min(min, 0.1) : maxY;
                        }

                        if (max < maxY)
                        {
                            max = maxY;
                        }

                        double minY = fn(minValue);
                        if (min > minY)
                        {
                            min = positive && minY <= 0.0 ? Math.Min(min, 0.1) : minY;
                        }

                        if (max < minY)
                        {
                            max = minY;
                        }

                        break;
                    }
                case TrendlineType.Polynomial:
                    {
                        // The order is capped at one less than the number of points, so 3 points
                        // with Order 6 fit a quadratic.
                        int order = Math.Min(values.Count - 1, this.Order);
                        double[] coeffs = StatisticHelper.PolynomialRegression(values, xValFn, Intercept, order);
                        PolynomialFunc fn = new PolynomialFunc(order, coeffs);
                        Func<double, double> func = fn.Calculate;
                        // A polynomial can peak or dip inside the range, so it is sampled at
                        // count4max + 1 evenly spaced x values: maxSize 10 gives 10 intervals, and
                        // maxSize 400 gives 100.
                        int count4max = (int)Math.Floor(maxSize < STEP_THRESHOLD ? maxSize : maxSize / 4);
                        for (int i = 0; i <= count4max; i++)
                        {
                            double ratio = 1.0 / count4max * i;
                            double value = (1 - ratio) * minValue + ratio * maxValue;
                            double y = func(value);

                            if (min > y)
                            {
                                min = positive && y <= 0.0 ? Math.Min(min, 0.1) : y;
                            }

                            // On a log axis, a nonpositive sample that exceeds max raises max to
                            // at least 0.1 instead of to the sample itself.
                            if (max < y)
                            {
                                max = positive && y <= 0.0 ? Math.Max(max, 0.1) : y;
                            }
                        }

                        break;
                    }
                // A moving average stays within the data values, so it never widens the axis.
                case TrendlineType.MovingAverage:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the trendline shape for one series in unit-square plot coordinates, where 0 to 1
        /// spans the plot area on each axis. It fits the chosen regression, draws it, and attaches
        /// the equation/R² label. It returns null for an unknown type or when no shape could be
        /// built.
        /// </summary>
        internal TrendLineShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, 
            Chart chart, int seriesIndex, int seriesCount, int catAxisId, int valAxisId,
            INumericValues values, double barWidth, double categoryWidth, bool isBarChart, 
            Func<int, double> catValueFn, int[] dataPointIndexMapper, int chartIndex, int index)
        {
            var catAxisLayout = context.GetAxisLayout(catAxisId);
            var catMin = catAxisLayout.Min;
            int count = values.Count;
            var valAxisLayout = context.GetAxisLayout(valAxisId);
            var valAxis = valAxisLayout.Axis;
            // Axis bounds are converted to scale space (for example, log values on a log axis),
            // because every y position is interpolated in that space.
            var maxY = valAxis.GetScaleValue(valAxisLayout.Max);
            var minY = valAxis.GetScaleValue(valAxisLayout.Min);
            var rangeY = maxY - minY;
            TrendLineShape trendLine = null;
            var chartObject = context.ChartObject;
            var colorStyle = chartObject.ColorStyle;
            var displaySeriesIndex = context.ChartObject.PlotArea.GetSeriesDisplayIndex(chart, null, seriesIndex);
            // Style defaults come first, then this trendline's own formatting is layered on top,
            // then automatic colours are filled in from the series' display index.
            ShapeProperties spPr = chartObject.Style.GetChartElementSpPr(
                ChartElement.Trendline, context.Worksheet._workbook.Theme);
            if (this._spPr != null)
            {
                spPr = spPr.Composite(this._spPr);
            }
            SchemeColor schemeColor = colorStyle.GetSchemeColor(displaySeriesIndex, context.ChartObject.PlotArea.GetSeriesCount());
            Chart.ApplyAutoColor(spPr, colorStyle, schemeColor);
            
            // A label is painted only when at least one of the two flags is on and a label object
            // exists.
            TrendlineLabel lbl = this.DisplayRSquare || this.DisplayEquation ? this._trendlineLbl : null;
            ChartElementShape elementShape = null;
            double rsq = double.NaN;
            Point labelAnchorPoint = default;

            var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);

            var crossBetween = chartObject.GetCrossBetween(catAxisLayout.Axis);
            // Unless the axis crosses at category midpoints, points sit at the centre of their
            // category, half a category width in.
            var offsetBeforeMidpoint = crossBetween == CrossBetween.Midpoint ? 0 : (categoryWidth / 2);
            double offset = offsetBeforeMidpoint;

            if (this.Type == TrendlineType.MovingAverage)
            {
                // Moving averages follow the bar cluster: the offset is the series' slot from the
                // middle, in bar widths. (seriesCount - 1) / 2 is integer division, so with 3
                // series, series 0 shifts by -1 bar width.
                offset += (seriesIndex - (seriesCount - 1) / 2) * barWidth;
            }

            bool reverseOrder = valAxisLayout.ReverseOrder;
            // Same cap as in UpdateAxisMinMaxValues, so the label shows the order that was
            // actually fitted.
            int order = Math.Min(count - 1, this.Order);
            // Values are reordered through the point index mapper before fitting, so the
            // regression and the moving average see them in that order.
            if (dataPointIndexMapper != null) values = new SortedNumericValues(values, dataPointIndexMapper);

            double minX, maxX;
            Func<double, double> fn = null;
            double[] coeffs = null;
            // On a date axis x values are already absolute positions; otherwise positions are
            // measured from the category axis minimum.
            double offsetTrend = catAxisLayout.IsDateAxis ? 0.0 : catMin;
            switch (Type)
            {
                case TrendlineType.Linear:
                    {
                        (minX, maxX) = StatisticHelper.LinearRegression(values, catValueFn, this.Intercept, out rsq, out var b, out var a);

                        // Without x values, the regression's own range is replaced by the
                        // category/date range from GetDataMinMax, which already includes the
                        // padding.
                        if (catValueFn == null)
                        {
                            (minX, maxX) = this.GetDataMinMax(chartObject, null, count, catAxisLayout);
                        }
                        else
                        {
                            minX -= this.Backward;
                            maxX += this.Forward;
                        }

                        coeffs = new double[] { a, b };

                        // On a log axis a straight line is curved after scaling, so it is sampled
                        // as a smooth path instead of drawn as one segment.
                        if (valAxisLayout.Axis.ScaleType == ScaleType.Logarithmic ||
                            catAxisLayout.Axis.ScaleType == ScaleType.Logarithmic)
                        {
                            var size = isBarChart ? context.PlotAreaRect.Height : context.PlotAreaRect.Width;
                            trendLine = Plot(context.Worksheet, spPr, true,
                                valAxisLayout, offsetTrend, offset, categoryWidth, isBarChart, catAxisLayout,
                                (double xVal) => a * xVal + b, null, out labelAnchorPoint,
                                minX, maxX, (int)Math.Floor(size < STEP_THRESHOLD ? size : size / 4),
                                seriesIndex, chartIndex, index, zoomScale);
                        }
                        else
                        {
                            // Each end is converted from a data value to a unit position: x =
                            // offset + (x - origin) * categoryWidth.
                            double minXVal = minX;
                            double minYPos = a * minXVal + b;
                            minXVal = offset + (minXVal - offsetTrend) * categoryWidth;

                            double maxXVal = maxX;
                            double maxYPos = a * maxXVal + b;
                            maxXVal = offset + (maxXVal - offsetTrend) * categoryWidth;

                            // A reversed category axis or a bar chart (where categories run the
                            // other way) mirrors x across the unit range; the XOR cancels when
                            // both apply.
                            if (catAxisLayout.ReverseOrder ^ isBarChart)
                            {
                                minXVal = 1.0 - minXVal;
                                maxXVal = 1.0 - maxXVal;
                            }

                            minYPos = valAxis.GetScaleValue(minYPos);
                            maxYPos = valAxis.GetScaleValue(maxYPos);

                            // Unit y normally grows downward, so the usual case measures from
                            // maxY: with minY 0, maxY 10 and a value of 7, the position is (10 -
                            // 7) / 10 = 0.3. A reversed axis or a bar chart measures from minY
                            // instead.
                            if (reverseOrder ^ isBarChart)
                            {
                                minYPos = (minYPos - minY) / rangeY;
                                maxYPos = (maxYPos - minY) / rangeY;
                            }
                            else
                            {
                                minYPos = (maxY - minYPos) / rangeY;
                                maxYPos = (maxY - maxYPos) / rangeY;
                            }

                            // Bar charts put categories on the vertical axis, so the x and y
                            // positions swap.
                            if (isBarChart)
                            {
                                Utils.Swap(ref minYPos, ref minXVal);
                                Utils.Swap(ref maxYPos, ref maxXVal);
                            }

                            trendLine = PlotLine(context.Worksheet, spPr,  minXVal, minYPos, maxXVal, maxYPos, seriesIndex, chartIndex, index, zoomScale);
                            
                            var x = maxXVal;
                            // If the fitted end is NaN, the label anchors at the last data value's
                            // height instead.
                            double y = double.IsNaN(maxYPos) ? (maxY - values.GetDoubleValue(count - 1)) / rangeY : maxYPos;
                            labelAnchorPoint = new Point(x, y);
                        }

                        break;
                    }
                case TrendlineType.Exponential:
                    {
                        // Only the coefficients and the function are set here; the shared block
                        // after the switch draws the curve and computes R².
                        StatisticHelper.ExponentialRegression(values, catValueFn, Intercept, out var a, out var b);
                        coeffs = new double[] { a, b };

                        fn = (xVal) =>
                        {
                            return a * Math.Exp(b * xVal);
                        };

                        break;
                    }
                case TrendlineType.Logarithmic:
                    {
                        StatisticHelper.LogarithmicRegression(values, catValueFn, out var a, out var b);
                        coeffs = new double[] { a, b };

                        fn = (xVal) =>
                        {
                            // Returns NaN for x at or below 0, so Plot skips those samples instead
                            // of drawing an undefined logarithm.
                            return xVal <= 0.0 ? double.NaN : a * Math.Log(xVal) + b;
                        };

                        break;
                    }
                case TrendlineType.Polynomial:
                    {
                        coeffs = StatisticHelper.PolynomialRegression(values, catValueFn, Intercept, order);
                        PolynomialFunc polynomialFn = new PolynomialFunc(order, coeffs);
                        fn = polynomialFn.Calculate;

                        break;
                    }
                case TrendlineType.Power:
                    {
                        StatisticHelper.PowerRegression(values, catValueFn, out var a, out var b);
                        coeffs = new double[] { a, b };

                        fn = (xVal) =>
                        {
                            // As with the logarithmic case, returning NaN at nonpositive x makes
                            // Plot skip those samples.
                            return xVal <= 0.0 ? double.NaN : a * Math.Pow(xVal, b);
                        };

                        break;
                    }
                case TrendlineType.MovingAverage:
                    {
                        // A new instance is created on every paint because its running window
                        // keeps state between calls.
                        MovingAverageFunc movingAverageFn = new MovingAverageFunc(values, Period);

                        minX = 1.0;
                        maxX = count;
                        // count - 1 steps from x = 1 to x = count give one sample per data point
                        // in increasing order, which the running window needs. The samples are
                        // joined by straight segments, and catValueFn places each one at its real
                        // x.
                        trendLine = Plot(context.Worksheet, spPr, false,
                            valAxisLayout, offsetTrend, offset, categoryWidth, isBarChart, catAxisLayout,
                            movingAverageFn.Calculate, catValueFn, out labelAnchorPoint, minX, maxX, count - 1, seriesIndex, chartIndex, index, zoomScale);
                        break;
                    }
                default:
                    return null;
            }

            // fn is set only for the exponential, logarithmic, polynomial and power types; linear
            // and moving average have already drawn their shapes.
            if (fn != null)
            {
                (minX, maxX) = this.GetDataMinMax(chartObject, catValueFn, count, catAxisLayout);
                var size = isBarChart ? context.PlotAreaRect.Height : context.PlotAreaRect.Width;
                trendLine = Plot(context.Worksheet, spPr, true,
                    valAxisLayout, offsetTrend, offset, categoryWidth, isBarChart, catAxisLayout,
                    fn, null, out labelAnchorPoint, minX, maxX, (int)Math.Floor(size < STEP_THRESHOLD ? size : size / 4),
                    seriesIndex, chartIndex, index, zoomScale);

                // R² is computed here only for these types; the linear case gets it from the
                // regression.
                if (this.DisplayRSquare)
                {
                    rsq = CalculateCoefficientOfDetermination(values,
                        catValueFn == null ? fn : (double idx) => fn(catValueFn((int)idx - 1)));
                }
            }

            // Moving averages never get a label, and neither does a trendline that failed to
            // build.
            if (trendLine != null && lbl != null && this.Type != TrendlineType.MovingAverage)
            {
                elementShape = lbl.Paint(context, drawingContext, this.Type, order, this.DisplayEquation, this.DisplayRSquare, rsq, coeffs);
            }

            if ( trendLine != null )
            {
                if (elementShape != null)
                {
                    elementShape.Selectable = true;
                    elementShape.Owner = trendLine;
                    // The label is laid out next to the anchor, which is the last plotted point or
                    // the line's end, and is owned by the trendline shape so it is selected and
                    // clipped with it.
                    _trendlineLbl.Layout(context, drawingContext, elementShape, labelAnchorPoint);
                    trendLine.AddChild(elementShape);
                }
                trendLine.Selectable = true;
                trendLine.ClipToBounds = true;
            }
            return trendLine;
        }

        /// <summary>
        /// Returns R² = 1 - SSres / SStot over the non-NaN values, where SSres uses fn and SStot
        /// uses the mean. For example, values 1, 2, 3 with a perfect fit give SSres 0 and an R² of
        /// 1. If no value is a number, the result is NaN.
        /// </summary>
        private double CalculateCoefficientOfDetermination(INumericValues values, Func<double, double> fn)
        {
            int count = values.Count;
            int actualCount = 0;
            double sum = 0.0;
            for (int i = 0; i < count; i++)
            {
                var val = values.GetDoubleValue(i);
                if (!double.IsNaN(val))
                {
                    sum += val;
                    actualCount++;
                }
            }

            if (actualCount > 0)
            {
                double sumOfSquaredResiduals = 0;
                double sumOfSquaredY = 0;
                var average = (double)sum / actualCount;
                for (int i = 0; i < count; i++)
                {
                    var val = values.GetDoubleValue(i);
                    if (!double.IsNaN(val))
                    {
                        // fn takes the 1-based position; for a series with its own x values the
                        // caller maps it to the real x.
                        int xVal = i + 1;
                        double y = fn(xVal);
                        var dev = val - average;
                        sumOfSquaredY += (dev * dev);
                        var residual = val - y;
                        sumOfSquaredResiduals += (residual * residual);
                    }
                }

                return 1.0 - sumOfSquaredResiduals / sumOfSquaredY;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Samples fn at stepCount + 1 evenly spaced x values from minX to maxX and chains them
        /// into one freeform path in the unit square. The label anchor is set to the last point
        /// plotted. The result is null if the builder cannot produce a shape.
        /// </summary>
        private TrendLineShape Plot(Worksheet worksheet, ShapeProperties spPr, bool smooth,
            ChartAxisLayout valAxisLayout, double catMin, double offset, double categoryWidth, bool isBarChart,
            ChartAxisLayout catAxisLayout, Func<double, double> fn, Func<int, double> catValueFn, 
            out Point labelAnchorPoint,
            double minX, double maxX, int stepCount,
            int seriesIndex, int chartIndex, int index,
            double zoomScale)
        {
            Frangi.FreeFormBuilder builder = Frangi.FreeFormBuilder.Create(worksheet,
                Rectangle.UnitSquare, new Size(1, 1));
            builder.AddPath(true, false);
            // The same node is reused for every sample; only its Location changes before each
            // AddNode call.
            Frangi.FreeFormNode node = smooth ? new Frangi.FreeFormNode(GrapeCity.Spreadsheet.Drawing.EditingType.Symmetric, GrapeCity.Spreadsheet.Drawing.SegmentType.Curve,default) 
                : new Frangi.FreeFormNode(GrapeCity.Spreadsheet.Drawing.EditingType.Corner, GrapeCity.Spreadsheet.Drawing.SegmentType.Line,default);
            labelAnchorPoint = Point.InvalidPoint;

            var valAxis = valAxisLayout.Axis;
            var catReverseOrder = catAxisLayout.ReverseOrder;
            var catAxis = catAxisLayout.Axis;
            var positive = valAxis.ScaleType == ScaleType.Logarithmic;
            var maxY = valAxis.GetScaleValue(valAxisLayout.Max);
            var minY = valAxis.GetScaleValue(valAxisLayout.Min);
            var rangeY = maxY - minY;
            Point startPoint = Point.InvalidPoint;
            for (int i = 0; i <= stepCount; i++)
            {
                double ratio = 1.0 / stepCount * i;
                double valueX = minX + (maxX - minX) * ratio;
                double valueY = fn(valueX);

                // NaN samples are dropped, and the path joins the samples on either side.
                if (double.IsNaN(valueY))
                {
                    continue;
                }

                // A logarithmic value axis cannot show values at or below 0, so such a sample is
                // replaced by a small positive value found nearby, or dropped if none is found.
                if (positive && valueY <= 0.0)
                {
                    valueY = EvaluatePositiveResult4Logarithmic(fn, minX, valueX);
                    if (double.IsNaN(valueY))
                    {
                        continue;
                    }
                }

                valueY = valAxis.GetScaleValue(valueY);
                bool flag = valAxisLayout.ReverseOrder ^ isBarChart;
                valueY = (flag ? valueY - minY : maxY - valueY) / rangeY;

                // When catValueFn is given, the 1-based sample x is turned into the series' own x
                // value before scaling.
                double xVal = catValueFn != null ? catValueFn((int)valueX - 1) : valueX;
                // Both the x value and the origin go through the category axis scale, so a
                // logarithmic category axis spaces the points by log distance.
                var xPos = (catAxis.GetScaleValue(xVal) - catAxis.GetScaleValue(catMin)) * categoryWidth + offset;
                if (catReverseOrder ^ isBarChart) xPos = 1.0F - xPos;

                Point point = isBarChart ? new Point(valueY, xPos) : new Point(xPos, valueY);
                node.Location = point;
                labelAnchorPoint = point;
                builder.AddNode(ref node);
                // The first point actually plotted becomes the start point; skipped samples do not
                // count.
                if (!startPoint.IsFinite())
                {
                    startPoint = node.Location;
                }
            }

            // Line formatting is adjusted for zoom and DPI before the shape is created.
            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, zoomScale);
            TrendLineShape trendLine = new TrendLineShape(spPr, AutoShapeType.Custom, seriesIndex, chartIndex, index);

            trendLine.BoundsCore = Rectangle.UnitSquare;
            trendLine.StartPoint = startPoint;
            // The end point is wherever the shared node was last placed, which is the last plotted
            // sample.
            trendLine.EndPoint = node.Location;
            var tempShape = builder.ConvertToShape(trendLine, false, true, true);

            if (tempShape == null)
            {
                trendLine = null;
            }

            return trendLine;
        }

        /// <summary>
        /// Bisects between minX and maxX = max(maxXVal, minX + 1) for an x where fn is positive and
        /// at most 0.1, for up to 100 rounds. A value above 0.1 moves the upper bound down, and a
        /// value at or below 0 or a NaN moves the lower bound up. If nothing qualifies, it returns
        /// NaN. Plot passes its current sample x as minX, so the search covers roughly one x unit
        /// to the right of it.
        /// </summary>
        private double EvaluatePositiveResult4Logarithmic(Func<double, double> fn, double maxXVal, double minX)
        {
            double maxX = Math.Max(maxXVal, minX + 1);
            for (int i = 0; i < 100; i++)
            {
                double midX = (minX + maxX) * 0.5;
                var val = fn(midX);
                if (val > 0)
                {
                    if (val <= 0.1)
                    {
                        return val;
                    }
                    else
                    {
                        maxX = midX;
                    }
                }
                else
                {
                    minX = midX;
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// Draws a single straight segment from (x, y) to (x2, y2) in the unit square; any NaN
        /// coordinate gives null.
        /// </summary>
        private TrendLineShape PlotLine(Worksheet worksheet, ShapeProperties spPr, 
            double x, double y, double x2, double y2,
            int seriesIndex, int chartIndex, int index, double zoomScale)
        {
            if (double.IsNaN(y) || double.IsNaN(y2) || double.IsNaN(x) || double.IsNaN(x2))
            {
                return null;
            }

            Frangi.FreeFormBuilder builder = Frangi.FreeFormBuilder.Create(worksheet, 
                Rectangle.UnitSquare, new Size(1, 1));
            builder.AddPath(true, false);
            Point point0 = new Point(x, y);
            Frangi.FreeFormNode node = new Frangi.FreeFormNode(GrapeCity.Spreadsheet.Drawing.EditingType.Corner, GrapeCity.Spreadsheet.Drawing.SegmentType.Line, point0);
            builder.AddNode(ref node);

            // Identical endpoints are nudged apart by 1E-13, so the path still has two distinct
            // nodes.
            if (x == x2 && y == y2)
            {
                x2 = x2 + 1E-13;
            }

            Point point = new Point(x2, y2);
            node.Location = point;
            builder.AddNode(ref node);

            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, zoomScale);
            TrendLineShape trendLine = new TrendLineShape(spPr, AutoShapeType.Custom, seriesIndex, chartIndex, index);

            trendLine.BoundsCore = Rectangle.UnitSquare;
            trendLine.StartPoint = point0;
            trendLine.EndPoint = point;
            var tempShape = builder.ConvertToShape(trendLine, false, false, true);

            if (tempShape == null)
            {
                trendLine = null;
            }

            return trendLine;
        }

        #region Import/Export

        /// <summary>
        /// Reads the children of a trendline element until an EndElement reaches this loop. Unknown
        /// children are skipped.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Both flags start true, so a file without dispEq or dispRSqr elements leaves them on.
            DisplayEquation = DisplayRSquare = true;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            switch (reader.LocalName)
                            {
                                case "backward":
                                    Backward = reader.GetValAttributeAsDouble();
                                    break;
                                case "dispEq":
                                    DisplayEquation = reader.GetValAttributeAsBoolean(true);
                                    break;
                                case "dispRSqr":
                                    DisplayRSquare = reader.GetValAttributeAsBoolean(true);
                                    break;
                                case "forward":
                                    Forward = reader.GetValAttributeAsDouble();
                                    break;
                                case "intercept":
                                    Intercept = reader.GetValAttributeAsDouble();
                                    break;
                                case "name":
                                    // The name is read as element text, matching Export, which
                                    // writes it as text content rather than as a val attribute.
                                    Name = OpenXmlHelper.ReadContentText(reader);
                                    break;
                                case "order":
                                    int orderValue = reader.GetValAttributeAsInt();
                                    if (orderValue >= MIN_ORDER && orderValue <= MAX_ORDER)
                                    {
                                        Order = orderValue;
                                    }
                                    break;
                                case "period":
                                    int periodValue = reader.GetValAttributeAsInt();
                                    if (periodValue >= MIN_PERIOD && periodValue <= MAX_PERIOD)
                                    {
                                        Period = periodValue;
                                    }
                                    break;
                                case "spPr":
                                    // Imported formatting replaces any existing formatting instead
                                    // of merging with it.
                                    _spPr = new ShapeProperties(false);
                                    _spPr.Import(reader, packagePart, context,null);
                                    break;
                                case "trendlineLbl":
                                    _trendlineLbl = new TrendlineLabel();
                                    _trendlineLbl.Import(reader, packagePart, context);
                                    break;
                                case "trendlineType":
                                    Type = reader.ReadTrendlineType();
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes the children in the sequence the OpenXML chart trendline type defines: name,
        /// spPr, trendlineType, order, period, forward, backward, intercept, dispRSqr, dispEq,
        /// trendlineLbl. Order is written only for polynomials, period only for moving averages,
        /// forward and backward only when nonzero, and intercept only when it is a number.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context,
            GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            writer.WriteStartElement(prefix,"trendline",null);

            if (!String.IsNullOrEmpty(Name))
            {
                writer.WriteStartElement(prefix, "name", null);
                writer.WriteString(Name);
                writer.WriteEndElement();
            }

            _spPr?.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);

            string type;
            bool exportOrder = false;
            switch (Type)
            {
                case TrendlineType.Exponential:
                    type = "exp";
                    break;
                case TrendlineType.Linear:
                    type = "linear";
                    break;
                case TrendlineType.Logarithmic:
                    type = "log";
                    break;
                case TrendlineType.Polynomial:
                    type = "poly";
                    exportOrder = true;
                    break;
                case TrendlineType.Power:
                    type = "power";
                    break;
                // Any type not listed above, including MovingAverage, is written as movingAvg.
                default:
                    type = "movingAvg";
                    break;
            }
            OpenXmlHelper.WritePropertyWithVal(writer, "trendlineType", type, prefix);

            if (exportOrder) OpenXmlHelper.WritePropertyWithVal(writer, "order", Order, prefix);

            if (Type == TrendlineType.MovingAverage) OpenXmlHelper.WritePropertyWithVal(writer, "period", Period, prefix);

            double val = Forward;
            if (val != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "forward", val, prefix);
            }

            val = Backward;
            if (val != 0)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "backward", val, prefix);
            }

            if (!double.IsNaN(Intercept))
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "intercept", Intercept, prefix);
            }

            // Both flags are always written, so reading the file back does not fall to Import's
            // default of true.
            OpenXmlHelper.WritePropertyWithVal(writer, "dispRSqr", DisplayRSquare ? "1" : "0", prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "dispEq", DisplayEquation ? "1" : "0", prefix);
            if (_trendlineLbl != null) _trendlineLbl.Export(writer, packagePart, context, parent, ref rImageId, prefix);

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Formats a localized name pattern chosen by type. The pattern gets the series name first,
        /// then the order for polynomials or the period for every other type.
        /// </summary>
        internal string GenerateName(string seriesName)
        {
            return string.Format(
                Resource.Chart.GetLocalizedText("Trendline." + Type + ".AutoName")
                , seriesName
                , Type == TrendlineType.Polynomial ? Order : Period);
        }

        #region IChartFormatOwner members

        /// <summary>
        /// Colour is not taken from here; Paint applies the series' scheme colour through
        /// Chart.ApplyAutoColor.
        /// </summary>
        public SchemeColor GetAutoColor(ChartObject chartObject)
        {
            return SchemeColor.Default;
        }

        #endregion

        /// <summary>
        /// The new trendline starts with a copy of the style's trendline formatting as its own
        /// shape properties, keeps the constructor defaults and has no label yet.
        /// </summary>
        internal static Trendline CreateDefaultTrendline(ChartObject chartObject, Series series)
        {
            Trendline trendline = new Trendline();
            var colorStyle = chartObject.ColorStyle;
            var chart = chartObject.PlotArea.GetChartFromSeries(series);
            var displaySeriesIndex = chartObject.PlotArea.GetSeriesDisplayIndex(chart, series);
            trendline.ShapeProperties = chartObject.Style.GetChartElementSpPr(ChartElement.Trendline, chartObject.Worksheet._workbook.Theme);
            return trendline;
        }

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            return null;
        }

        public void OnUpdatedText()
        {
        }

        #region 体裁Api用 既定値に一致する要素の書式設定を削除／または既定値に一致する要素以外の書式設定情報のみ残す
        /// <summary>
        /// When keepCustomSettingsOnly is true, only formatting that differs from the style default
        /// for this series' colour is kept. When it is false, the formatting is reset to the style
        /// default. The label gets the same treatment.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, Chart chart,Series series, bool keepCustomSettingsOnly)
        {
            //実線を既定に一致
            if (keepCustomSettingsOnly)
            {
                //既定と異なる書式のみ残す
                if (_spPr != null)
                {
                    // The two indexes from GetVaryColor select the scheme colour that the
                    // comparison treats as default.
                    var vary = chart.GetVaryColor(chartObject, series);
                    int catIdx = vary.Item1, pointIdx = vary.Item2;
                    _spPr = _spPr.RemoveSimilarData(chartObject, chartObject.GetChartElementSpPr(ChartElement.Trendline), chartObject.ColorStyle.GetSchemeColor(catIdx, pointIdx));
                }
            }
            else
            {
                _spPr = chartObject.GetChartElementSpPr(ChartElement.Trendline);
            }

            _trendlineLbl?.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
        }
        #endregion

        /// <summary>
        /// Moving average over a ring buffer holding the last _period values. Calls must come with
        /// x = 1, 2, 3 and so on in order, because each call advances the window by one point.
        /// </summary>
        private sealed class MovingAverageFunc
        {
            private INumericValues _values;
            /// <summary>
            /// Sum of the finite values currently in the window.
            /// </summary>
            private double _cumulativeSum;
            private int _period;
            /// <summary>
            /// Ring buffer of the raw values in the window, NaN included, so a value leaving the
            /// window can be subtracted if it was counted.
            /// </summary>
            private double[] _movingValues;
            /// <summary>
            /// Slot holding the oldest value, which the next point overwrites once the window is
            /// full.
            /// </summary>
            private int _firstIndex;
            /// <summary>
            /// Number of finite values in the window; the average divides by this rather than by
            /// the period.
            /// </summary>
            private int _actualNumCount;

            public MovingAverageFunc(INumericValues values, int period)
            {
                this._values = values;
                this._period = period;
                this._movingValues = new double[period];
            }

            /// <summary>
            /// Returns NaN until period points have been seen, then the mean of the finite values
            /// among the last period points. With period 3 and values 2, 4, 6, 8: x = 1 and x = 2
            /// give NaN, x = 3 gives 12 / 3 = 4, and x = 4 drops 2 and adds 8 to give 18 / 3 = 6.
            /// </summary>
            public double Calculate(double xVal)
            {
                // x is 1-based, so it is converted to a 0-based value index.
                int xIndex = (int)xVal - 1;
                double val = this._values.GetDoubleValue(xIndex);
                int period = this._period;

                if (xIndex >= period)
                {
                    int index = _firstIndex;
                    // Advances the oldest slot, wrapping from period - 1 back to 0.
                    if (++_firstIndex == period) _firstIndex = 0;

                    double sum = _cumulativeSum;
                    double value = _movingValues[index];
                    // Only finite values were added to the sum and count, so only they are
                    // removed.
                    if (!CoreRT.IsInfinityOrNaN(value))
                    {
                        sum -= value;
                        _actualNumCount--;
                    }

                    if (!CoreRT.IsInfinityOrNaN(val))
                    {
                        sum += val;
                        _actualNumCount++;
                    }

                    this._movingValues[index] = val;
                    // A window of only non-finite values has nothing to average, so it yields NaN.
                    if (_actualNumCount == 0)
                    {
                        _cumulativeSum = sum;
                        return double.NaN;
                    }
                    else
                    {
                        // The running sum is stored on both paths, so an all-NaN window keeps
                        // _cumulativeSum in step with _actualNumCount.
                        return (_cumulativeSum = sum) / (double)_actualNumCount;
                    }
                }
                else
                {
                    // While the window is filling, values go into slots 0 to period - 1 in order;
                    // _firstIndex stays 0, which points at the oldest slot once the window is
                    // full.
                    if (!CoreRT.IsInfinityOrNaN(val))
                    {
                        _cumulativeSum += val;
                        _actualNumCount++;
                    }

                    _movingValues[xIndex] = val;
                    // The first average appears when the window has just filled, provided it holds
                    // at least one finite value.
                    if (xIndex + 1 == period && _actualNumCount > 0)
                    {
                        return _cumulativeSum / (double)_actualNumCount;
                    }
                }

                return double.NaN;

            }
        }

        /// <summary>
        /// Evaluates the fitted polynomial, with coefficients ordered from the highest power down
        /// and the constant at index order. For example, order 2 with [a, b, c] gives a·x² + b·x +
        /// c. The array must hold at least order + 1 entries.
        /// </summary>
        private sealed class PolynomialFunc
        {
            double[] _coefficients;
            int _order;

            public PolynomialFunc(int order, double[] coefficients)
            {
                this._order = order;
                this._coefficients = coefficients;
            }

            public double Calculate(double x)
            {
                int n = this._order;
                // Starts from the constant term, then adds each higher power in the loop.
                double y = this._coefficients[n];
                for (int i = 0; i < n; i++)
                {
                    int power = n - i;
                    y += this._coefficients[i] * Math.Pow(x, (double)power);
                }
                return y;
            }
        }
    }
}
