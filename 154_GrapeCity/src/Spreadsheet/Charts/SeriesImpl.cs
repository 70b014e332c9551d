/*
 * Wraps one Series that belongs to a Chart inside a ChartObject and exposes it through the public
 * series interfaces. The same object also serves as the series' trendline collection, its
 * box-whisker options, its format owner and its shape-element container. Getters read the wrapped
 * Series, Chart and PlotArea directly; setters write through them and then call NotifyUI, which
 * repaints the chart object. Chart-type and axis-group changes first pass a compatibility check
 * (CanChangeType, TryGetNewAxisGroup, CanShowInAxisGroup) and are then applied through
 * ChartCommand. Formula setters parse text with the workbook's formula engine in the requested
 * reference style and validate each argument through ChartHelper before anything is written.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Holds no data of its own apart from a cached series index, so many wrappers can exist for
    /// one series; Equals treats two wrappers as the same when they point at the same chart object,
    /// chart and series instances.
    /// </summary>
    internal sealed class SeriesImpl : ISeries, ITrendlines, IBoxWhiskerOptions, IChartFormatOwner, IShapeElementContainer
    {
        private ChartObject _chartObject;
        private Chart _chart;
        private Series _series;
        /// <summary>
        /// Position of the series inside its chart; -1 means it has not been looked up yet, and
        /// SeriesIndex fills it on first use.
        /// </summary>
        private int _seriesIndex;

        /// <summary>
        /// The index lookup is deferred, so building a wrapper costs only three field assignments.
        /// </summary>
        public SeriesImpl(ChartObject chartObject, Chart chart, Series series)
        {
            _chartObject = chartObject;
            _chart = chart;
            _series = series;
            _seriesIndex = -1;
        }

        internal ChartObject ChartObject
        {
            get { return _chartObject; }
        }

        internal Chart Chart
        {
            get { return _chart; }
        }

        internal Series Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Compares by reference identity of all three wrapped objects and ignores the cached
        /// index, so a wrapper that has already resolved its index still equals a fresh one for the
        /// same series.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SeriesImpl;
            return other != null && ReferenceEquals(_chartObject, other._chartObject) && ReferenceEquals(_chart, other._chart) && ReferenceEquals(_series, other._series);
        }

        /// <summary>
        /// Asks the chart for the series position once and reuses it afterwards; if the chart
        /// answers -1 the lookup is simply repeated on the next read.
        /// </summary>
        private int SeriesIndex
        {
            get
            {
                if (_seriesIndex == -1)
                {
                    _seriesIndex = _chart.GetSeriesIndex(_series);
                }

                return _seriesIndex;
            }
        }
        #region ISeries

        /// <summary>
        /// Decides the axis group in one of two ways: charts without a value axis (other than
        /// ChartEx) are judged only by how pie charts share the plot area, and every other chart by
        /// which value axis it is drawn on; anything left undecided falls through to Primary.
        /// </summary>
        public AxisGroup AxisGroup
        {
            get
            {
                PlotArea plotArea = _chartObject.PlotArea;
                Chart chart = _chart;
                // int.MinValue in ValueAxisId marks a chart without a value axis; ChartEx charts
                // always take the axis-walking branch instead.
                if (chart.ValueAxisId == int.MinValue && !(chart is ChartEx))
                {
                    if (chart is PieChartBase)
                    {
                        // A pie chart alone in its plot area skips this block and ends up Primary
                        // at the bottom.
                        int count = plotArea.ChartCount;
                        if (count > 1)
                        {
                            // Any non-pie chart sharing the plot area pushes the pie to the
                            // secondary group, whatever its own position.
                            for (int i = 0; i < count; i++)
                            {
                                Chart c = plotArea.GetChart(i);
                                if (!(c is PieChartBase))
                                {
                                    return AxisGroup.Secondary;
                                }
                            }

                            // When every chart in the plot area is a pie chart, only the first
                            // chart is primary; e.g. with two pies, chart 0 is Primary and chart 1
                            // is Secondary.
                            if (!ReferenceEquals(chart, plotArea.GetChart(0)))
                            {
                                return AxisGroup.Secondary;
                            }
                            else
                            {
                                return AxisGroup.Primary;
                            }
                        }
                    }
                }
                else
                {
                    // Starts out true and is cleared by any value axis this chart is not shown on,
                    // so the first axis the chart does use is judged by whether another value axis
                    // came before it.
                    bool primary = true;
                    for (int i = 0, count = plotArea.GetAxisCount(); i < count; i++)
                    {
                        Axis axis = plotArea.GetAxisByIndex(i);
                        // The chart's own category axis is skipped; only axes that implement
                        // IValueAxis are considered below.
                        if (chart.CategoryAxisId != axis.Id)
                        {
                            IValueAxis valueAxis = axis as IValueAxis;
                            if (valueAxis != null)
                            {
                                if (chart.IsShownInValueAxis(valueAxis))
                                {
                                    // For ChartEx the position of the axis is not used; only the
                                    // axis whose Id matches the series' own AxisId counts, and the
                                    // chart's IsPrimaryAxis answers the question.
                                    ChartEx chartEx = chart as ChartEx;
                                    if (chartEx != null)
                                    {
                                        if (((SeriesEx)_series).AxisId == axis.Id)
                                        {
                                            if (!chartEx.IsPrimaryAxis(axis))
                                            {
                                                return AxisGroup.Secondary;
                                            }
                                            else
                                            {
                                                return AxisGroup.Primary;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Example: axes [valueA, valueB] with the chart shown only
                                        // on valueB: valueA clears the flag, then valueB is
                                        // reached with primary false, so the result is Secondary.
                                        if (!primary)
                                        {
                                            return AxisGroup.Secondary;
                                        }
                                        else
                                        {
                                            return AxisGroup.Primary;
                                        }
                                    }
                                }
                                else
                                {
                                    primary = false;
                                }
                            }
                        }
                    }
                }

                // Fallback for axisless non-pie charts, single pie charts and charts whose shown
                // axis is never found.
                return AxisGroup.Primary;
            }
            // Does nothing when the series is already in the requested group or when that group
            // cannot host the series' current type; otherwise re-issues the series' current chart
            // type through ChartCommand with the new secondary-axis flag.
            set
            {
                ChartType type = ChartType;
                var group = AxisGroup;
                if (group != value)
                {
                    bool primary = value == AxisGroup.Primary;
                    if (CanShowInAxisGroup(type, primary))
                    {
                        ChartCommand.SeriesChartTypeData typeData = new ChartCommand.SeriesChartTypeData();
                        // The command addresses the series by its flattened index over all charts
                        // of the plot area, not by its position inside this chart.
                        typeData.SeriesIndex = _chartObject.PlotArea.GetSeriesFlattenIndex(_chart, _chart.GetSeriesIndex(_series));
                        typeData.Type = type;
                        typeData.IsSecondaryAxis = !primary;
                        ChartCommand.ChangeChartTypeCommand.ChangeSeriesChartType(_chartObject, new[] { typeData });
                    }
                }
            }
        }

        /// <summary>
        /// Every setter that changes the model calls this afterwards so the chart object redraws
        /// with the new state.
        /// </summary>
        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        /// <summary>
        /// Only 3-D bar charts carry a bar shape; a series value of Unspecified means the series
        /// inherits the chart-level shape, and all other chart kinds report Unspecified.
        /// </summary>
        public BarShape BarShape
        {
            get
            {
                Bar3DChart chart = _chart as Bar3DChart;
                if (chart != null)
                {
                    // The cast assumes every series of a Bar3DChart is a BarSeries; any other
                    // series type would throw here.
                    BarSeries series = (BarSeries)_series;
                    BarShape shape = series.BarShape;
                    if (shape != BarShape.Unspecified)
                    {
                        return shape;
                    }
                    else
                    {
                        return chart.BarShape;
                    }
                }
                else
                {
                    return BarShape.Unspecified;
                }
            }
            // Writes the series-level shape even when it equals the inherited one, and repaints on
            // every write; writes on non-3D-bar charts are ignored.
            set
            {
                Bar3DChart chart = _chart as Bar3DChart;
                if (chart != null)
                {
                    BarSeries series = (BarSeries)_series;
                    series.BarShape = value;
                    NotifyUI();
                }
            }
        }

        public ChartType ChartType
        {
            // The type is computed per series by the chart, so series of one chart can report
            // different types in a combo chart.
            get { return _chart.GetChartType(_chartObject, _series); }
            // When either the old or the new type cannot appear in a combo chart, the whole chart
            // object's type is changed; otherwise only this series is retyped through
            // ChartCommand, on the axis group TryGetNewAxisGroup picked.
            set
            {
                ChartObject chartObject = _chartObject;
                bool canPerformInComboChart, primary;
                if (CanChangeType(value, out canPerformInComboChart, out primary))
                {
                    if (!canPerformInComboChart)
                    {
                        ((IChart)chartObject).ChartType = value;
                    }
                    else
                    {
                        ChartCommand.SeriesChartTypeData typeData = new ChartCommand.SeriesChartTypeData();
                        typeData.SeriesIndex = chartObject.PlotArea.GetSeriesFlattenIndex(_chart, _chart.GetSeriesIndex(_series));
                        typeData.Type = value;
                        typeData.IsSecondaryAxis = !primary;
                        ChartCommand.ChangeChartTypeCommand.ChangeSeriesChartType(chartObject, new[] { typeData });
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, with both outputs false, when the type is unchanged or when neither axis
        /// group can host the new type; a true result tells the caller whether a per-series combo
        /// change is possible and on which group.
        /// </summary>
        internal bool CanChangeType(ChartType type, out bool canPerformInComboChart, out bool primary)
        {
            ChartObject chartObject = _chartObject;
            ChartType seriesChartType = _chart.GetChartType(chartObject, _series);
            if (seriesChartType != type)
            {
                // If either type is not combinable the change must apply to the whole chart, so no
                // axis group is chosen and primary is reported as false without meaning.
                if (!ChartHelper.CanShowInComboChart(seriesChartType) || !ChartHelper.CanShowInComboChart(type))
                {
                    primary = false;
                    canPerformInComboChart = false;
                    return true;
                }

                if (TryGetNewAxisGroup(type, out primary))
                {
                    canPerformInComboChart = true;
                    return true;
                }
            }

            canPerformInComboChart = false;
            primary = false;
            return false;
        }

        /// <summary>
        /// Prefers the group the series is on now and only then tries the other one. Example:
        /// series on primary, primary already holds a clustered bar chart, target Line; the bar
        /// family accepts only bars, so primary fails and secondary is tested next.
        /// </summary>
        private bool TryGetNewAxisGroup(ChartType chartType, out bool primary)
        {
            // Reads the AxisGroup getter, so this walks the plot-area axes again on every call.
            primary = AxisGroup == AxisGroup.Primary;
            if (CanShowInAxisGroup(chartType, primary))
            {
                return true;
            }

            primary = !primary;
            if (CanShowInAxisGroup(chartType, primary))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the first chart already sitting on the requested group and lets its type decide:
        /// bar, radar and pie/doughnut families each accept only their own family, any other type
        /// accepts everything except those three families. With no such chart the group is free and
        /// the method returns true.
        /// </summary>
        private bool CanShowInAxisGroup(ChartType chartType, bool primary)
        {
            ChartObject chartObject = _chartObject;
            PlotArea plotArea = chartObject.PlotArea;
            Chart chart = _chart;
            for (int i = 0, count = plotArea.ChartCount; i < count; i++)
            {
                Chart otherChart = plotArea.GetChart(i);
                // A chart that holds only this series is skipped, so a series alone in its chart
                // is not blocked by its own current type.
                if (!ReferenceEquals(otherChart, chart) || otherChart.Count > 1)
                {
                    bool isCurrent = primary ? ChartHelper.GetAxisGroup(chartObject, otherChart) == AxisGroup.Primary : ChartHelper.GetAxisGroup(chartObject, otherChart) == AxisGroup.Secondary;
                    if (isCurrent)
                    {
                        // The other chart's type is taken from its first series; since every
                        // branch below returns, only the first matching chart is ever inspected.
                        switch (otherChart.GetChartType(chartObject, otherChart[0]))
                        {
                            case ChartType.BarClustered:
                            case ChartType.BarStacked:
                            case ChartType.BarStacked100:
                                switch(chartType)
                                {
                                    case ChartType.BarClustered:
                                    case ChartType.BarStacked:
                                    case ChartType.BarStacked100:
                                        return true;
                                    default:
                                        return false;
                                }
                            case ChartType.Radar:
                            case ChartType.RadarFilled:
                            case ChartType.RadarMarkers:
                                switch (chartType)
                                {
                                    case ChartType.Radar:
                                    case ChartType.RadarFilled:
                                    case ChartType.RadarMarkers:
                                        return true;
                                    default:
                                        return false;
                                }
                            case ChartType.BarOfPie:
                            case ChartType.Doughnut:
                            case ChartType.DoughnutExploded:
                            case ChartType.Pie:
                            case ChartType.PieExploded:
                            case ChartType.PieOfPie:
                                switch (chartType)
                                {
                                    case ChartType.BarOfPie:
                                    case ChartType.Doughnut:
                                    case ChartType.DoughnutExploded:
                                    case ChartType.Pie:
                                    case ChartType.PieExploded:
                                    case ChartType.PieOfPie:
                                        return true;
                                    default:
                                        return false;
                                }
                            // A group occupied by, say, a line or column chart accepts further
                            // line or column series but no bar, radar, pie or doughnut series.
                            default:
                                switch (chartType)
                                {
                                    case ChartType.BarClustered:
                                    case ChartType.BarOfPie:
                                    case ChartType.BarStacked:
                                    case ChartType.BarStacked100:
                                    case ChartType.Doughnut:
                                    case ChartType.DoughnutExploded:
                                    case ChartType.Pie:
                                    case ChartType.PieExploded:
                                    case ChartType.PieOfPie:
                                    case ChartType.Radar:
                                    case ChartType.RadarFilled:
                                    case ChartType.RadarMarkers:
                                        return false;
                                    default:
                                        return true;
                                }
                        }
                    }
                }
            }
            return true;
        }

        public IErrorBars ErrorBars
        {
            // Builds a new wrapper on every read; state lives in the series, not in the wrapper.
            get { return new ErrorBarsImpl(_chartObject, _series, -1); }
        }

        /// <summary>
        /// Stored on the series as a fraction and exposed as a whole percentage; non-pie charts
        /// report 0 and ignore writes.
        /// </summary>
        public int Explosion
        {
            get
            {
                if (_chart is PieChartBase)
                {
                    // Rounds half away from zero, e.g. 0.125 gives 12.5 and then 13; the cast
                    // assumes every series of a PieChartBase is a PieSeries.
                    return (int)Math.Round(((PieSeries)_series).Explosion * 100, MidpointRounding.AwayFromZero);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (_chart is PieChartBase)
                {
                    // Compares against the rounded percentage, so writing 13 when 0.125 is stored
                    // changes it to 0.13; writing 25 stores 0.25.
                    if (Explosion != value)
                    {
                        ((PieSeries)_series).Explosion = value / 100d;
                        NotifyUI();
                    }
                }
            }
        }

        public IChartFormat Format
        {
            // Hands a fresh copy of this wrapper to the format object as its owner; since Equals
            // is identity-based the copy compares equal to this one.
            get { return new ChartFormatImpl(new SeriesImpl(_chartObject, _chart, _series), _chartObject); }
        }

        public string Formula
        {
            get { return GetFormula(true); }
            set { SetFormula(value, true); }
        }

        public string FormulaR1C1
        {
            get { return GetFormula(false); }
            set { SetFormula(value, false); }
        }

        /// <summary>
        /// Builds SERIES(name,xValues,yValues,order) and adds the bubble-size formula as a fifth
        /// argument for bubble series; the order is shown 1-based, so PlotOrder 0 appears as 1.
        /// </summary>
        private string GetFormula(bool isA1)
        {
            BubbleSeries bubbleSeries = _series as BubbleSeries;
            if (bubbleSeries != null)
            {
                return "SERIES(" + _series.GetSeriesNameFormula(isA1) + "," + _series.GetXValuesFormula(isA1, true) + "," + _series.GetYValuesFormula(isA1, true) + "," + (PlotOrder + 1) + "," + bubbleSeries.GetBubbleSizeFormula(isA1) + ")";
            }
            else
            {
                return "SERIES(" + _series.GetSeriesNameFormula(isA1) + "," + _series.GetXValuesFormula(isA1, true) + "," + _series.GetYValuesFormula(isA1, true) + "," + (PlotOrder + 1) + ")";
            }
        }

        /// <summary>
        /// Parses a SERIES(...) formula and only when every argument passes validation writes name,
        /// X values, Y values, bubble sizes and plot order; any failure returns silently and leaves
        /// the series as it was.
        /// </summary>
        private void SetFormula(string formula, bool isA1)
        {
            Worksheet worksheet = _chartObject.Worksheet;
            FormulaEngine parser = worksheet._workbook.FormulaEngine;
            // The shared formula engine has a single reference-style flag; it is switched only
            // when it differs from the requested style, and set back right after parsing.
            bool changedA1 = isA1 != parser.IsA1Reference;
            if (changedA1)
            {
                parser.IsA1Reference = isA1;
            }

            bool isOk = parser.Parse(formula, out Expression expression, true);

            if (changedA1)
            {
                // Writing !isA1 restores the original value, because the flag was only changed
                // when it differed from isA1.
                parser.IsA1Reference = !isA1;
            }

            if (isOk)
            {
                // The text must parse to a function call; a bare reference or constant is
                // rejected.
                if (expression._exprType == ExpressionTypes.Function)
                {
                    // Ordinary series need exactly four arguments; five are accepted only for
                    // bubble series, the fifth being bubble sizes.
                    if (expression.ExpressionCount == 4 || ((_series is BubbleSeries) && expression.ExpressionCount == 5))
                    {
                        Expression function = ((DelegateExpression)expression).Expression;
                        // The call's head must be the defined-name expression SERIES; any other
                        // function with the right argument count is ignored.
                        if (function._exprType == ExpressionTypes.DefinedName && ((DefinedNameExpression)function).GetDefinedName().Name == "SERIES")
                        {
                            int value;

                            #region Name Field

                            Expression arg = expression.GetExpression(0);
                            // An Unknown-typed argument stands for an omitted one; it skips
                            // validation but is still passed to the setter further down.
                            if (arg != null && arg._exprType != ExpressionTypes.Unknown)
                            {
                                if (!ChartHelper.IsValueSeriesNameFormula(worksheet, arg, out value))
                                {
                                    return;
                                }
                            }
                            #endregion Name Field

                            #region X Values Field

                            Expression xValuesFormula = expression.GetExpression(1);
                            if (xValuesFormula != null && xValuesFormula._exprType != ExpressionTypes.Unknown)
                            {
                                if (!ChartHelper.IsValidXValuesFormula(worksheet, xValuesFormula, out value))
                                {
                                    return;
                                }
                            }

                            #endregion X Values Field

                            #region Y Values Field

                            Expression yValuesFormula = expression.GetExpression(2);
                            if (yValuesFormula != null && yValuesFormula._exprType != ExpressionTypes.Unknown)
                            {
                                // The true argument is passed for both the Y values here and the
                                // bubble sizes below, so both use the same validation mode.
                                if (!ChartHelper.IsValidXYValuesFormula(worksheet, yValuesFormula, true, out value))
                                {
                                    return;
                                }
                            }

                            #endregion Y Values Field

                            #region Plot Order

                            int plotOrder;
                            Expression plotOrderExpr = expression.GetExpression(3);
                            // Accepts an integer constant or a whole double constant in 0..255;
                            // text, references or anything else abort the whole assignment.
                            if (plotOrderExpr != null)
                            {
                                switch (plotOrderExpr._exprType)
                                {
                                    case ExpressionTypes.Integer:
                                        plotOrder = ((IntegerExpression)plotOrderExpr).ConstantValue;
                                        break;
                                    case ExpressionTypes.Double:
                                        {
                                            double doubleValue = ((DoubleExpression)plotOrderExpr).ConstantValue;
                                            // Example: 3.0 becomes 3, while 2.5 or 300.0 abort
                                            // without changing anything.
                                            if (doubleValue != Math.Truncate(doubleValue) || doubleValue < 0 || doubleValue > 255)
                                            {
                                                return;
                                            }

                                            plotOrder = (int)doubleValue;
                                        }
                                        break;
                                    default:
                                        return;
                                }

                                if (plotOrder < 0 || plotOrder > 255)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // A missing order argument counts as 0, which ends up moving the
                                // series to the first position.
                                plotOrder = 0;
                            }

                            #endregion Plot Order

                            #region Bubble Size Field

                            Expression bubbleSizeFormula = null;
                            // Only bubble series can reach five arguments, so the bubble-size
                            // field is read for them alone.
                            if (expression.ExpressionCount == 5)
                            {
                                bubbleSizeFormula = expression.GetExpression(4);
                                if (bubbleSizeFormula != null && bubbleSizeFormula._exprType != ExpressionTypes.Unknown)
                                {
                                    if (!ChartHelper.IsValidXYValuesFormula(worksheet, bubbleSizeFormula, true, out value))
                                    {
                                        return;
                                    }
                                }
                            }
                            #endregion Bubble Size Field

                            // All writes happen only after every field validated, so a bad
                            // argument in any position leaves the whole series untouched.
                            _series.SetSeriesNameFormula(_chartObject, arg);
                            _series.SetXValuesFormula(_chartObject, _chart, xValuesFormula);
                            _series.SetYValuesFormula(_chartObject, _chart, yValuesFormula);
                            BubbleSeries bubbleSeries = _series as BubbleSeries;
                            if (bubbleSeries != null)
                            {
                                bubbleSeries.SetBubbleSizeFormula(_chartObject, _chart, bubbleSizeFormula);
                            }

                            // Converts the 1-based order to the 0-based PlotOrder and moves one
                            // series from its current position: 3 becomes 2, while 0 and 1 both
                            // become 0.
                            _chart.SetPlotOrder(PlotOrder, plotOrder > 0 ? plotOrder - 1 : plotOrder, 1);
                            NotifyUI();
                        }
                    }
                }
            }
        }

        public string DataLabelsRangeFormula
        {
            get { return GetDataLabelsRangeFormula(true); }
            set { SetDataLabelsRangeFormula(value, true); }
        }

        public string DataLabelsRangeFormulaR1C1
        {
            get { return GetDataLabelsRangeFormula(false); }
            set { SetDataLabelsRangeFormula(value, false); }
        }

        /// <summary>
        /// Returns an empty string when no data-label range is attached; A1 text is obtained with
        /// base row and column 0.
        /// </summary>
        private string GetDataLabelsRangeFormula(bool isA1)
        {
            StringDataSource source = _series.GetDataLabelsRangeSource(null, false);
            if (source != null)
            {
                if (!isA1)
                {
                    return source.RefersToR1C1;
                }
                else
                {
                    return source.GetRefersTo(0, 0);
                }

            }
            return "";
        }

        /// <summary>
        /// Detaches any existing range source first, then either binds a new source built from the
        /// formula or clears the property; with no old range and an empty formula nothing is
        /// repainted.
        /// </summary>
        private void SetDataLabelsRangeFormula(string formula, bool isA1)
        {
            bool hasFormula = !string.IsNullOrEmpty(formula);
            StringDataSource oldSource = _series.GetDataLabelsRangeSource(null, false);
            if (oldSource != null)
            {
                oldSource.DeleteInternal(false);
            }

            if (hasFormula)
            {
                // The formula text is not checked here; LoadFormulaBindings resolves it against
                // the workbook in the requested reference style.
                var source = _series.DataLabelsRange = new StringDataSource(formula);
                Workbook workbook = _chartObject.Worksheet.Workbook;
                source.LoadFormulaBindings(workbook, _chartObject, isA1, null);
            }
            else if (_series.DataLabelsRange != null)
            {
                _series.DataLabelsRange = null;
            }
            else
            {
                return;
            }

            NotifyUI();
        }

        public bool ShowConnectorLines
        {
            get
            {
                SeriesEx series = _series as SeriesEx;
                // Only waterfall-layout SeriesEx series have connector lines; everything else
                // reports false and ignores writes.
                return series != null && series.SeriesLayout == SeriesLayout.Waterfall && (series.Layout.Visibility & SeriesElementVisibilities.ConnectorLines) != 0;
            }
            set
            {
                SeriesEx series = _series as SeriesEx;
                if (series != null && series.SeriesLayout == SeriesLayout.Waterfall)
                {
                    series.Layout.Set(SeriesElementVisibilities.ConnectorLines, value);
                    NotifyUI();
                }
            }
        }

        public bool Effect3D
        {
            get
            {
                BubbleSeries series = _series as BubbleSeries;
                // The cast assumes a bubble series always lives in a BubbleChart.
                return series != null && series.IsBubble3D((BubbleChart)_chart);
            }
            set
            {
                BubbleSeries series = _series as BubbleSeries;
                // Compares through the getter, so a write equal to the current state neither
                // changes the series nor repaints.
                if (series != null && Effect3D != value)
                {
                    series.ApplyBubble3D(value);
                    NotifyUI();
                }
            }
        }

        public bool ShowDataLabels
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                // Existing but non-displayable labels count as hidden.
                return dataLabels != null && dataLabels.Displayable;
            }
            set
            {
                if (value)
                {
                    DataLabels dataLabels = _series.DataLabels;
                    // When labels are missing or deleted they are created (or reused) and switched
                    // to show values; per-category colours are set up first when the chart varies
                    // colours by category.
                    if (dataLabels == null || dataLabels.Deleted)
                    {
                        dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
                        if (_chart.VaryByCategories(_chartObject))
                        {
                            _series.InitializeVaryColorDataLabels(_chartObject, false);
                        }

                        _series.ApplyDataLabels(_chartObject, dataLabels, DataLabelVisibilities.Value, null, null);
                    }
                    else
                    {
                        // Deleted labels are revived instead of rebuilt, undeleting the collection
                        // and every individual label so earlier formatting comes back.
                        dataLabels.Deleted = false;
                        for (int i = 0; i < dataLabels.Count; i++)
                        {
                            BaseDataLabel dataLabel = dataLabels[i];
                            dataLabel.Deleted = false;
                        }
                    }

                    NotifyUI();
                }
                else
                {
                    DataLabels dataLabels = _series.DataLabels;
                    // Hiding clears the labels entirely; when there are none nothing happens and
                    // nothing is repainted.
                    if (dataLabels != null)
                    {
                        _series.ClearDataLabels();
                        NotifyUI();
                    }
                }
            }
        }

        public bool ShowErrorBars
        {
            // Any error-bar entry counts as showing error bars.
            get { return _series.ErrorBarsList._size > 0; }
            set
            {
                int count = _series.ErrorBarsList._size;
                if (value)
                {
                    // Turning on adds bars only when none exist, using the chart's default
                    // direction and the chart style; it is a no-op when bars are already present.
                    if (count == 0)
                    {
                        _series.InitializeErrorsBars(_chart.DefaultErrBarDirection);
                        _series.ApplyChartStyleErrorBar(_chartObject);
                        NotifyUI();
                    }
                }
                else
                {
                    // Turning off removes every error bar of the series.
                    if (count > 0)
                    {
                        _series.ClearErrorsBars();
                        NotifyUI();
                    }
                }
            }
        }

        public bool ShowLeaderLines
        {
            get
            {
                DataLabels dataLabels = _series.DataLabels;
                return dataLabels != null && dataLabels.Get(DataLabelVisibilities.LeaderLines);
            }
            set
            {
                DataLabels dataLabels = _series.DataLabels;
                // Missing labels are created only when leader lines are being switched on;
                // switching off with no labels, or failing to create them, leaves everything as it
                // was.
                if (dataLabels == null)
                {
                    if (value)
                    {
                        if ((dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false)) == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                dataLabels.Set(DataLabelVisibilities.LeaderLines, value);
                if (value)
                {
                    // Switching on restyles the leader lines from the chart style and workbook
                    // theme, and switching off drops their shape properties; either way the chart
                    // is repainted even when the flag did not change.
                    var shapeProperties = _chartObject.Style.GetChartElementSpPr(ChartElement.LeaderLine, _chartObject.Worksheet.Workbook.Theme, true);
                    dataLabels.LeaderLinesSpPr = shapeProperties;
                }
                else
                {
                    dataLabels.LeaderLinesSpPr = null;
                }
                NotifyUI();
            }
        }

        public SchemeColor InvertColor
        {
            get
            {
                BarSeries series = _series as BarSeries;
                // Only bar series carry an invert colour; others report the default scheme colour
                // and ignore writes.
                return series != null ? series.GetInvertColor() : SchemeColor.Default;
            }
            set
            {
                BarSeries series = _series as BarSeries;
                if (series != null)
                {
                    series.SetInvertColor(value);
                    NotifyUI();
                }
            }
        }

        public int InvertColorIndex
        {
            // Write-only; converts a palette index into a resolved colour and stores it through
            // InvertColor, so non-bar series ignore it.
            set
            {
                if (_series is BarSeries)
                {
                    // The public colour index is offset by 8 before the indexed colour is created,
                    // so 3 becomes 11. It is then resolved to RGB through the workbook
                    // palette, as PointImpl does.
                    var color = SchemeColor.CreateIndexedColor(value + 8);
                    color.ResolveRgb(_chartObject.Worksheet.Workbook);
                    InvertColor = color;
                }
            }
        }

        public bool InvertIfNegative
        {
            get
            {
                BarSeries series = _series as BarSeries;
                // Non-bar series always report false.
                return series != null && series.InvertIfNegative;
            }
            set
            {
                BarSeries series = _series as BarSeries;
                // Writes and repaints only when the flag actually changes.
                if (series != null && series.InvertIfNegative != value)
                {
                    series.SetInvertIfNegative(value);
                    NotifyUI();
                }
            }
        }

        public ILeaderLines LeaderLines
        {
            // Returns a fresh wrapper over the series' leader lines on each read.
            get { return new LeaderLinesImpl(_chartObject, _series); }
        }

        public SchemeColor MarkerBackgroundColor
        {
            // The background colour is the marker's fill colour, read through a fill wrapper; a
            // series without a marker reports the default colour.
            get
            {
                if (_series.Marker != null)
                {
                    var fill = new FillFormatImpl(new ChartElementShapeWrapper(_series.Marker, _chartObject), _chartObject);
                    return fill.ForeColor.Color;
                }
                else
                {
                    return SchemeColor.Default;
                }
            }
            // Applies the colour to the series marker, if any, and also to every custom data point
            // that has its own marker, so per-point overrides follow the series colour.
            set
            {
                if (_series.Marker != null)
                {
                    var fill = new FillFormatImpl(new ChartElementShapeWrapper(_series.Marker, _chartObject), _chartObject);
                    fill.ForeColor.Color = value;
                }
                for (int i = 0, count = _series.GetCustomDataPointCount(); i < count; i++)
                {
                    Marker marker = _series.GetCustomDataPoint(i).Marker;
                    if (marker != null)
                    {
                        var fill = new FillFormatImpl(new ChartElementShapeWrapper(marker, _chartObject), _chartObject);
                        fill.ForeColor.Color = value;
                    }
                }
            }
        }

        public int MarkerBackgroundColorIndex
        {
            set
            {
                // Same palette conversion as InvertColorIndex: the index is offset by 8, resolved
                // against the workbook palette and stored through MarkerBackgroundColor.
                var color = SchemeColor.CreateIndexedColor(value + 8);
                color.ResolveRgb(_chartObject.Worksheet.Workbook);
                MarkerBackgroundColor = color;
            }
        }

        public SchemeColor MarkerForegroundColor
        {
            // The foreground colour is the marker's line colour, read through a line wrapper.
            get
            {
                if (_series.Marker != null)
                {
                    var line = new LineFormatImpl(new ChartElementShapeWrapper(_series.Marker, _chartObject), _chartObject);
                    return line.ForeColor.Color;
                }
                else
                {
                    return SchemeColor.Default;
                }
            }
            // Like the background setter, it also recolours the marker of every custom data point
            // that has one.
            set
            {
                if (_series.Marker != null)
                {
                    var line = new LineFormatImpl(new ChartElementShapeWrapper(_series.Marker, _chartObject), _chartObject);
                    line.ForeColor.Color = value;
                }
                for (int i = 0, count = _series.GetCustomDataPointCount(); i < count; i++)
                {
                    Marker marker = _series.GetCustomDataPoint(i).Marker;
                    if (marker != null)
                    {
                        var line = new LineFormatImpl(new ChartElementShapeWrapper(marker, _chartObject), _chartObject);
                        line.ForeColor.Color = value;
                    }
                }
            }
        }

        public int MarkerForegroundColorIndex
        {
            get
            {
                // Returns -1 when there is no marker or when its line colour is not an indexed
                // colour; otherwise the first colour component is returned as stored.
                if (_series.Marker == null)
                {
                    return -1;
                }
                else
                {
                    var foreColor = MarkerForegroundColor;
                    if (foreColor.Space != ColorDefaults.Indexed)
                    {
                        return -1;
                    }
                    else
                    {
                        return foreColor.Component1;
                    }
                }
            }
            // Converts the index the same way as MarkerBackgroundColorIndex before storing it
            // through MarkerForegroundColor.
            set
            {
                var color = SchemeColor.CreateIndexedColor(value + 8);
                color.ResolveRgb(_chartObject.Worksheet.Workbook);
                MarkerForegroundColor = color;
            }
        }

        public int MarkerSize
        {
            get
            {
                if (_series.Marker != null)
                {
                    return _series.Marker.Size;
                }
                else
                {
                    // A series without a marker reports size 5.
                    return 5;
                }
            }
            set
            {
                // Sizes below 2 are ignored outright; only series implementing IMarkerSeries are
                // changed.
                if (value < 2)
                {
                    return;
                }

                Series series = _series;
                if (series is IMarkerSeries)
                {
                    Marker marker = series.MutableMarker;
                    // Markers whose symbol is None keep their size, both on the series and on
                    // custom data points; the chart is repainted once the series qualifies, even
                    // if no size changed.
                    if (marker.Symbol != MarkerStyle.None)
                    {
                        marker.Size = value;
                    }
                    for (int i = 0, count = series.GetCustomDataPointCount(); i < count; i++)
                    {
                        DataPoint dataPoint = series.GetCustomDataPoint(i);
                        marker = dataPoint.Marker;
                        if (marker != null && marker.Symbol != MarkerStyle.None)
                        {
                            marker.Size = value;
                        }
                    }

                    NotifyUI();
                }
            }
        }

        public MarkerStyle MarkerStyle
        {
            get
            {
                Marker marker = _series.Marker;
                if (marker != null)
                {
                    return marker.Symbol;
                }
                else
                {
                    return MarkerStyle.None;
                }
            }
            set
            {
                // Only marker-capable series are changed, and only when the series marker's symbol
                // differs; custom data points with their own marker then receive the same symbol.
                Series series = _series;
                if (series is IMarkerSeries)
                {
                    Marker marker = series.MutableMarker;
                    if (marker.Symbol != value)
                    {
                        // The local variable is passed by ref because SetMarkerSymbol may point it
                        // at the shared Marker.NoMarker instance.
                        SetMarkerSymbol(ref marker, value);
                        for (int i = 0, count = series.GetCustomDataPointCount(); i < count; i++)
                        {
                            DataPoint dataPoint = series.GetCustomDataPoint(i);
                            marker = dataPoint.Marker;
                            if (marker != null)
                            {
                                SetMarkerSymbol(ref marker, value);
                            }
                        }

                        NotifyUI();
                    }
                }
            }
        }

        /// <summary>
        /// For None the referenced variable is switched to Marker.NoMarker; for any other symbol
        /// the marker gets data-point-marker shape properties from the chart object, with a
        /// placeholder fill for symbols that can be filled and an empty fill for those that cannot.
        /// The symbol is then written to whichever marker the variable refers to.
        /// </summary>
        private void SetMarkerSymbol(ref Marker marker, MarkerStyle symbol)
        {
            if (symbol == MarkerStyle.None)
            {
                marker = Marker.NoMarker;
            }
            else
            {
                var dataPointSp = _chartObject.GetChartElementSpPr(ChartElement.DataPointMarker, _chart, marker.ShapeProperties);
                bool fillAvailable = Marker.IsFillAvailable(symbol);
                if (fillAvailable)
                {
                    // An existing fill is kept; only a missing fill is replaced by the placeholder
                    // brush.
                    if (dataPointSp._fill == null)
                    {
                        dataPointSp._fill = GrapeCity.Drawing.Brush.PlaceholderBrush;
                    }
                }
                else
                {
                    dataPointSp._fill = GrapeCity.Drawing.Brush.Empty;
                }
                marker.ShapeProperties = dataPointSp;
            }

            marker.Symbol = symbol;
        }

        public string Name
        {
            // The display name can differ from what was set, since the series computes it with the
            // chart object and chart.
            get { return _series.GetDisplayName(_chartObject, _chart); }
            set { _series.SetSeriesName(value); NotifyUI(); }
        }

        public int PlotOrder
        {
            // PlotOrder is 0-based; the setter moves exactly one series from its current position
            // to the given one.
            get { return _chart.GetPlotOrder(_series); }
            set { _chart.SetPlotOrder(PlotOrder, value, 1); NotifyUI(); }
        }

        public bool Smooth
        {
            // Only series implementing ILineSeries can be smoothed; others report false and ignore
            // writes.
            get { return _series is ILineSeries lineSeries && lineSeries.Smooth; }
            set
            {
                if (_series is ILineSeries lineSeries && lineSeries.Smooth != value)
                {
                    lineSeries.Smooth = value;
                    NotifyUI();
                }
            }
        }

        public double[] BubbleSizes
        {
            get
            {
                BubbleSeries series = _series as BubbleSeries;
                if (series != null)
                {
                    // Returns null for non-bubble series or when the series yields no bubble-size
                    // source.
                    INumberDataSource dataSource = series.GetBubbleSizeSource(false);
                    return dataSource?.GetSeriesValues();
                }
                return null;
            }
            set
            {
                BubbleSeries series = _series as BubbleSeries;
                if (series != null)
                {
                    series.SetBubbleSizeSourceData(value);
                    NotifyUI();
                }
            }
        }

        public double[] Values
        {
            get
            {
                INumberDataSource dataSource = _series.GetValueSource(false);
                return dataSource?.GetSeriesValues();
            }
            set
            {
                // Replaces the values with the given literal array; the array is handed to the
                // series as is.
                _series.SetSourceData(value);
                NotifyUI();
            }
        }

        public double[] XValues
        {
            get
            {
                // X values come from the category-axis source of the series, and null is returned
                // when there is none.
                IAxisDataSource dataSource = _series.GetCategoryAxisSource(_chart, false, false, true);
                return dataSource?.GetSeriesValues();
            }
            set
            {
                _series.SetCategorySourceData(_chart, value);
                NotifyUI();
            }
        }

        public IDataLabels DataLabels
        {
            get { return new DataLabelsImpl(_chartObject, _chart, _series); }
        }

        public IPoints Points
        {
            // Passes the cached series index, so the first Points read triggers the index lookup.
            get { return new PointsImpl(_chartObject, _chart, _series, SeriesIndex); }
        }

        public ITrendlines Trendlines
        {
            // The wrapper itself implements ITrendlines, so the collection shares the series of
            // this object and its count is read live from the series.
            get { return this; }
        }

        int ITrendlines.Count
        {
            get { return _series.TrendlineCount; }
        }
        #endregion ISeries

        #region BubbleSeries

        public string BubbleSizesFormula
        {
            get
            {
                BubbleSeries series = _series as BubbleSeries;
                // Non-bubble series report null rather than an empty formula.
                return series == null ? null : series.GetBubbleSizeFormula(true);
            }
            set { SetBubbleSizesFormula(value, true); }
        }

        public string BubbleSizesFormulaR1C1
        {
            get
            {
                BubbleSeries series = _series as BubbleSeries;
                return series == null ? null : series.GetBubbleSizeFormula(false);
            }
            set { SetBubbleSizesFormula(value, false); }
        }

        #endregion BubbleSeries

        #region Name

        public string NameFormula
        {
            get { return _series.GetSeriesNameFormula(true); }
            set { SetNameFormula(value, true); }
        }

        public string NameFormulaR1C1
        {
            get { return _series.GetSeriesNameFormula(false); }
            set { SetNameFormula(value, false); }
        }

        /// <summary>
        /// An empty or null formula clears the name formula; anything else must parse in the
        /// requested style and pass the series-name check, or the call returns without change.
        /// </summary>
        private void SetNameFormula(string formula, bool isA1)
        {
            Expression nameFormula;
            if (string.IsNullOrEmpty(formula))
            {
                nameFormula = null;
            }
            else
            {
                Worksheet worksheet = _chartObject.Worksheet;
                FormulaEngine parser = worksheet._workbook.FormulaEngine;
                bool changedA1 = isA1 != parser.IsA1Reference;
                if (changedA1)
                {
                    parser.IsA1Reference = isA1;
                }

                bool isOk = parser.Parse(formula, out nameFormula, true);
                if (changedA1)
                {
                    parser.IsA1Reference = !isA1;
                }

                int value;
                if (!isOk || !ChartHelper.IsValueSeriesNameFormula(worksheet, nameFormula, out value))
                {
                    return;
                }
            }

            _series.SetSeriesNameFormula(_chartObject, nameFormula);
            NotifyUI();
        }

        #endregion Name

        #region Values

        public string ValuesFormula
        {
            get { return _series.GetYValuesFormula(true, false); }
            set
            {
                // After the values change the per-category colours are rebuilt so new points get
                // their own colours.
                SetValuesFormula(value, true);
                InitVaryColor();
            }
        }

        public string ValuesFormulaR1C1
        {
            get { return _series.GetYValuesFormula(false, false); }
            set { SetValuesFormula(value, false); }
        }

        /// <summary>
        /// Only charts that vary colours by category are touched; data-point colours are rebuilt
        /// for this series' index, and label colours only when the series has data labels.
        /// </summary>
        private void InitVaryColor()
        {
            if (_chart.VaryByCategories(_chartObject))
            {
                var series = _series;
                series.InitializeVaryColorDataPoints(_chartObject, _chart, null, _chart.GetSeriesIndex(series));
                if (series.DataLabels != null)
                {
                    series.InitializeVaryColorDataLabels(_chartObject, false);
                }
            }
        }

        /// <summary>
        /// Ignored for non-bubble series; a formula is written into the bubble-size source, while
        /// an empty formula replaces the sizes with defaults generated for the current point count.
        /// Nothing is repainted when no source is found.
        /// </summary>
        private void SetBubbleSizesFormula(string formula, bool isA1)
        {
            BubbleSeries series = _series as BubbleSeries;
            if (series != null)
            {
                bool hasFormula = !string.IsNullOrEmpty(formula);
                // hasFormula is passed to the lookup, so clearing and setting may receive
                // different sources.
                INumberDataSource ds = series.GetBubbleSizeSource(hasFormula);
                if (ds != null)
                {
                    if (hasFormula)
                    {
                        ds.SetFormula(_chartObject, _series, formula, isA1);
                    }
                    else
                    {
                        int pointCount = series.GetDataPointCount();
                        double[] bubbles = BubbleSeries.GenerateDefaultBubbleSizes(pointCount);
                        series.SetBubbleSizeSourceData(bubbles);
                    }
                    NotifyUI();
                }
            }
        }

        /// <summary>
        /// An empty formula is ignored, so values cannot be cleared through this path; a formula
        /// that fails to parse or validate is ignored too.
        /// </summary>
        private void SetValuesFormula(string formula, bool isA1)
        {
            Expression valuesFormula;
            if (string.IsNullOrEmpty(formula))
            {
                return;
            }
            else
            {
                Worksheet worksheet = _chartObject.Worksheet;
                FormulaEngine parser = worksheet._workbook.FormulaEngine;
                bool changedA1 = isA1 != parser.IsA1Reference;
                if (changedA1)
                {
                    parser.IsA1Reference = isA1;
                }

                bool isOk = parser.Parse(formula, out valuesFormula, true);
                if (changedA1)
                {
                    parser.IsA1Reference = !isA1;
                }

                int value;
                if (!isOk || !ChartHelper.IsValidXYValuesFormula(worksheet, valuesFormula, true, out value))
                {
                    return;
                }
            }

            _series.SetYValuesFormula(_chartObject, _chart, valuesFormula);
            NotifyUI();
        }

        #endregion Values

        #region XValues

        public string XValuesFormula
        {
            get { return _series.GetXValuesFormula(isA1: true, asOneParam: false); }
            set { SetXValuesFormula(value, true); }
        }

        public string XValuesFormulaR1C1
        {
            get { return _series.GetXValuesFormula(isA1: false, asOneParam: false); }
            set { SetXValuesFormula(value, false); }
        }

        /// <summary>
        /// With a formula the category source is rebound, and when the category axis has no linked
        /// number format yet it adopts the source's number format as a linked format; an empty
        /// formula clears the category data.
        /// </summary>
        private void SetXValuesFormula(string formula, bool isA1)
        {
            bool hasFormula = !string.IsNullOrEmpty(formula);
            IAxisDataSource ds = _series.GetCategoryAxisSource(_chart, hasFormula, false, true);
            if (ds != null)
            {
                if (hasFormula)
                {
                    ds.SetFormula(isA1, formula, _chartObject);
                    Axis axis = _chartObject.GetAxis(_chart.CategoryAxisId);
                    if (axis != null)
                    {
                        if (axis.LinkedNumberFormat.IsEmpty())
                        {
                            NumberFormat nf = ds.GetLinkedNumberFormat();
                            axis.LinkedNumberFormat = new LinkedNumberFormat(nf.FormatCode, true);
                        }
                    }
                }
                else
                {
                    // The cast selects the double[] overload, passing a null array to clear the
                    // categories.
                    _series.SetCategorySourceData(_chart, (double[])(null));
                }
                NotifyUI();
            }
        }
        #endregion XValues

        #region ITrendline

        ITrendline ITrendlines.this[int index]
        {
            get
            {
                // No range check happens here; the index is handed to the TrendlineImpl wrapper as
                // is.
                return new TrendlineImpl(_chartObject, _series, index);
            }
        }

        /// <summary>
        /// Returns null without changes when the chart does not support trendlines; otherwise
        /// appends the trendline, whose index is the count before adding, styled from the chart
        /// style and theme.
        /// </summary>
        ITrendline ITrendlines.Add(TrendlineType type, int order, int period, double forward, double backward, double intercept, bool displayEquation, bool displayRSquare, string name)
        {
            if (_chart.SupportTrendline())
            {
                int index = _series.TrendlineCount;
                var trendline = new Trendline(type, order, period, forward, backward, intercept, name);
                // Display flags are set through the chart object so label state is created
                // alongside the trendline.
                trendline.SetDisplayEquation(_chartObject, displayEquation);
                trendline.SetDisplayRSquare(_chartObject, displayRSquare);
                trendline.ShapeProperties = _chartObject.Style.GetChartElementSpPr(ChartElement.Trendline, _chartObject.Worksheet._workbook.Theme, false);
                _series.AddTrendline(trendline);
                NotifyUI();
                return new TrendlineImpl(_chartObject, _series, index);
            }
            return null;
        }
        #endregion ITrendline

        /// <summary>
        /// With live labels, None removes them and any other value first resets each label's own
        /// visibility flags; without live labels, None does nothing and any other value creates
        /// them. The merged data-label text format is then applied with editing in place off,
        /// followed by the requested visibilities and separator.
        /// </summary>
        public void ApplyDataLabels(DataLabelVisibilities visible, string separator)
        {
            DataLabels dataLabels = _series.DataLabels;
            if (dataLabels != null && !dataLabels.Deleted)
            {
                if (visible == DataLabelVisibilities.None)
                {
                    _series.ClearDataLabels();
                    NotifyUI();
                    return;
                }

                for (int i = 0, count = dataLabels.Count; i < count; i++)
                {
                    BaseDataLabel dataLabel = dataLabels[i];
                    dataLabel.ResetDataLabelVisibilities();
                }
            }
            else
            {
                if (visible == DataLabelVisibilities.None)
                {
                    return;
                }

                dataLabels = _series.GetOrCreateDataLabels(_chart, _chartObject, false);
            }

            GrapeCity.Drawing.TextDocument textDocument = _chartObject.MergeAreaTextFormat(dataLabels.TextDocument, ChartElement.DataLabel);
            if (textDocument != null)
            {
                textDocument.EditInPlace = false;
            }

            dataLabels.TextDocument = textDocument;
            _series.ApplyDataLabels(_chartObject, dataLabels, visible, separator, null);
            // Per-category label colours are re-applied after the visibilities, since the labels
            // may have just been created.
            if (_chart.VaryByCategories(_chartObject))
            {
                _series.InitializeVaryColorDataLabels(_chartObject, true);
            }

            // The auto text of the series is reset according to the new visibilities before the
            // chart repaints.
            _series.ResetAutoTextIfNeeded(visible);
            NotifyUI();
        }

        public void ClearFormats()
        {
            // Re-initialises the series for its current chart type, discarding formatting applied
            // to it.
            _series.Initialize(_chartObject, _chart, _chart.GetChartType(_chartObject, _series), null);
            NotifyUI();
        }

        /// <summary>
        /// Pareto-line series cannot be deleted and the call returns at once. Otherwise the legend
        /// is renumbered when the series is visible, then the series is removed, along with its
        /// chart if that chart became empty and other charts remain.
        /// </summary>
        public void Delete()
        {
            SeriesEx seriesEx = _series as SeriesEx;
            if (seriesEx != null && seriesEx.SeriesLayout == SeriesLayout.ParetoLine)
            {
                return;
            }

            PlotArea plotArea = _chartObject.PlotArea;
            Chart chart = _chart;
            int seriesIndex = chart.GetSeriesIndex(_series);
            int flattenIndex = plotArea.GetSeriesFlattenIndex(chart, seriesIndex);
            Legend legend = _chartObject.Legend;
            if (legend != null && _series.Visible)
            {
                // Legend entry indices list series first in flattened order, followed by trendline
                // entries ordered by chart and then series; trendlineStart is where this series'
                // trendline entries begin.
                int seriesCount = plotArea.GetSeriesCount();
                int trendlineCount = _series.TrendlineCount;
                int trendlineStart = seriesCount;
                if (trendlineCount > 0)
                {
                    for (int i = 0, chartIndex = plotArea.GetChartIndex(chart); i < chartIndex; i++)
                    {
                        Chart otherChart = plotArea.GetChart(i);
                        for (int j = 0, count = otherChart.Count; j < count; j++)
                        {
                            trendlineStart += otherChart[j].TrendlineCount;
                        }
                    }

                    for (int i = 0; i < seriesIndex; i++)
                    {
                        trendlineStart += chart[i].TrendlineCount;
                    }

                    // Example: three series, this one at flattened index 1 with two trendlines and
                    // no trendlines elsewhere: trendlineStart is 3, so entries 3 and 4 are removed
                    // here and entry 1 below.
                    for (int i = trendlineStart, end = trendlineStart + trendlineCount; i < end; i++)
                    {
                        legend.RemoveLegendEntry(i, false);
                    }
                }

                legend.RemoveLegendEntry(flattenIndex, false);
                int removedCount = trendlineCount + 1;
                // Continuing the example: a series entry at 2 moves to 1, and a trendline entry at
                // 5 moves down by three to 2, keeping the numbering contiguous.
                for (int i = 0, count = legend.EntryCount; i < count; i++)
                {
                    LegendEntry entry = legend[i];
                    int entryIndex = entry.Index;
                    if (entryIndex < seriesCount)
                    {
                        if (entryIndex >= flattenIndex)
                        {
                            entry.Index--;
                        }
                    }
                    else if (entryIndex >= trendlineStart)
                    {
                        entry.Index -= removedCount;
                    }
                }
            }

            chart.RemoveSeriesAt(_chartObject, seriesIndex);
            // A plot area with a single chart keeps it even when it has no series left.
            if (chart.Count == 0 && plotArea.ChartCount > 1)
            {
                int chartIndex = plotArea.GetChartIndex(chart);
                plotArea.RemoveChartAt(chartIndex, true);
            }

            NotifyUI();
        }

        public void ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount, double negativeAmount)
        {
            // For these category-based types only vertical error bars apply, so the requested
            // direction is overridden with Y; other types, such as scatter, keep the direction
            // given.
            switch (ChartType)
            {
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                case ChartType.BarClustered:
                case ChartType.BarOfPie:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    direction = ErrorBarDirection.Y;
                    break;
            }

            _series.ErrorBar(direction, include, type, amount, negativeAmount, _chartObject);
            NotifyUI();
        }

        #region IChartFormatOwner

        /// <summary>
        /// These members forward formatting requests straight to the wrapped series, letting
        /// ChartFormatImpl treat the series as its format owner.
        /// </summary>
        void IChartFormatOwner.SetText(string text, ChartObject chartObject)
        {
            _series.SetText(text, chartObject);
        }

        GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
        {
            return _series.GetAutoColor(chartObject);
        }

        GrapeCity.Drawing.TextDocument IChartFormatOwner.GetAutoTextDocument(ChartObject chartObject)
        {
            return _series.GetAutoTextDocument(chartObject);
        }

        void IChartFormatOwner.OnUpdatedText()
        {
            _series.OnUpdatedText();
        }

        ShapeProperties IChartFormatOwner.GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
        {
            return _series.GetAutoFormat(theme, chartObject);
        }

        ShapeProperties IChartFormatOwner.ShapeProperties
        {
            get
            {
                return _series.ShapeProperties;
            }
            set
            {
                _series.ShapeProperties = value;
            }
        }

        GrapeCity.Drawing.TextDocument IChartFormatOwner.TextDocument
        {
            get
            {
                return _series.TextDocument;
            }
            set
            {
                _series.TextDocument = value;
            }
        }

        IChartFormatOwner IChartFormatOwner.Parent
        {
            get
            {
                return _series.Parent;
            }
        }

        bool IChartFormatOwner.CanChangeShapeType
        {
            get
            {
                return _series.CanChangeShapeType;
            }
        }

        /// <summary>
        /// Changes the shape type on the series' current shape properties object, reached through
        /// the interface property.
        /// </summary>
        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
            ShapeProperties sp = ((IChartFormatOwner)this).ShapeProperties;
            sp.ChangeShapeType(type);
        }
        #endregion IChartFormatOwner

        bool ISeries.Visible => _series.Visible;

        #region IBoxWhiskerOptions

        /// <summary>
        /// Returns this wrapper only for box-whisker SeriesEx series and null otherwise; the option
        /// members below cast the series to SeriesEx and rely on being reached this way.
        /// </summary>
        public IBoxWhiskerOptions BoxWhiskerOptions
        {
            get
            {
                SeriesEx series = _series as SeriesEx;
                return series != null && series.SeriesLayout == SeriesLayout.BoxWhisker ? this : null;
            }
        }

        QuartileMethod IBoxWhiskerOptions.QuartileCalculation
        {
            get
            {
                var series = (SeriesEx)_series;
                // A missing layout counts as Inclusive, and any method other than Inclusive is
                // reported as Exclusive.
                return (series.Layout?.QuartileMethod ?? QuartileMethod.Inclusive) == QuartileMethod.Inclusive ? QuartileMethod.Inclusive : QuartileMethod.Exclusive;
            }
            set
            {
                var series = (SeriesEx)_series;
                series.MutableLayout.QuartileMethod = value;
                NotifyUI();
            }
        }

        bool IBoxWhiskerOptions.ShowInnerPoints
        {
            get
            {
                var series = (SeriesEx)_series;
                // Each option below is one flag in the layout's visibility mask; the setters
                // toggle only that flag and repaint.
                return (series.Layout.Visibility & SeriesElementVisibilities.NonOutliers) != 0;
            }
            set
            {
                var series = (SeriesEx)_series;
                series.Layout.Set(SeriesElementVisibilities.NonOutliers, value);
                NotifyUI();
            }
        }

        bool IBoxWhiskerOptions.ShowMeanLine
        {
            get
            {
                var series = (SeriesEx)_series;
                return (series.Layout.Visibility & SeriesElementVisibilities.MeanLine) != 0;
            }
            set
            {
                var series = (SeriesEx)_series;
                series.Layout.Set(SeriesElementVisibilities.MeanLine, value);
                NotifyUI();
            }
        }

        bool IBoxWhiskerOptions.ShowMeanMarker
        {
            get
            {
                var series = (SeriesEx)_series;
                return (series.Layout.Visibility & SeriesElementVisibilities.MeanMarker) != 0;
            }
            set
            {
                var series = (SeriesEx)_series;
                series.Layout.Set(SeriesElementVisibilities.MeanMarker, value);
                NotifyUI();
            }
        }

        bool IBoxWhiskerOptions.ShowOutlierPoints
        {
            get
            {
                var series = (SeriesEx)_series;
                return (series.Layout.Visibility & SeriesElementVisibilities.Outliers) != 0;
            }
            set
            {
                var series = (SeriesEx)_series;
                series.Layout.Set(SeriesElementVisibilities.Outliers, value);
                NotifyUI();
            }
        }
        #endregion IBoxWhiskerOptions

        #region IShapeElementContainer
        /// <summary>
        /// Surface series count the band formats of their surface chart; other series count their
        /// custom data points.
        /// </summary>
        int IShapeElementContainer.Count => _series is SurfaceSeries ? (_chartObject.PlotArea.GetChartFromSeries(_series) as SurfaceChart).BandFormats.ItemCount : _series.GetCustomDataPointCount();

        Shape IShapeElementContainer.this[int index] 
        {
            get
            {
                if (_series is SurfaceSeries)
                {
                    SurfaceChart surfaceChart = _chartObject.PlotArea.GetChartFromSeries(_series) as SurfaceChart;
                    return new ChartElementShapeWrapper(surfaceChart.BandFormats.GetBandFormat(index), _chartObject);
                }
                else
                {
                    // The index selects a custom data point; its own point index is then used to
                    // build the PointImpl, so position and point number can differ.
                    var point = _series.GetCustomDataPoint(index).Index;
                    return new ChartElementShapeWrapper(new PointImpl(_chartObject, _chart, _series, SeriesIndex, point), _chartObject);
                }
            }
        }
        #endregion IShapeElementContainer
    }
}
