/*
 * Lays out and paints box-and-whisker, histogram with optional Pareto line, funnel, sunburst,
 * treemap and waterfall charts as trees of chart shapes, and answers the axis, legend, colour and
 * data-label queries of the shared chart code. The chart kind is held in _chartType, or
 * GetSeriesLayout infers it from the first series, and most queries read only the first visible
 * series. Paint(context) calls Paint(rect), which dispatches by layout to one painter; each
 * painter places shapes relative to the plot area, with the value axis maximum at Y 0, and adds a
 * label layer after its series shape. Series edits keep each Pareto line tied to its histogram
 * through OwnerIndex.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using PackagePart = GrapeCity.IO.Packaging.PackagePart;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Series arguments are cast to SeriesEx throughout, so every series handled here is expected
    /// to be one.
    /// </summary>
    internal class ChartEx : Chart<SeriesEx>
    {
        /// <summary>
        /// Sentinel set by the parameterless constructor. No case in GetSeriesLayout's switch
        /// matches it, so the layout is then inferred from the first series, and as a side effect
        /// so is _chartType.
        /// </summary>
        internal const ChartType UNKNOWN_CHART_TYPE = (ChartType)(-1);
        internal const int HISTOGRAM_BIN_WIDTH_VALUE_INDEX = 0;

        /// <summary>
        /// Multiplied by drawingContext.ZoomScale in PaintBoxWhisker. At zoom 1.5 the mean marker,
        /// and the square its label is placed against, are 12 units on each side.
        /// </summary>
        private const double BOX_WHISKER_MEAN_SIZE = 8; // in points
        /// <summary>
        /// Passed as the last argument to DataLabelShape.Layout for every box-and-whisker label,
        /// together with the Position.Right preference.
        /// </summary>
        private const double BOX_WHISKER_ADJUST_PADDING = -4; // in points
        /// <summary>
        /// Used as the Layout padding for waterfall bar labels and also for histogram bar labels.
        /// </summary>
        private const double WATER_FALL_ADJUST_PADDING = -5; // in points

        /// <summary>
        /// Width of a whisker end cap, as a fraction of one box's width.
        /// </summary>
        private const double BOX_WHISKER_UPPER_LOWER_SIZE = 0.3;
        /// <summary>
        /// Left end of a whisker cap relative to its box, so that the cap is centred on the stem
        /// drawn at 0.5.
        /// </summary>
        private const double BOX_WHISKER_UPPER_LOWER_X = 0.35;
        /// <summary>
        /// Right end of a cap: 0.35 + 0.3 = 0.65.
        /// </summary>
        private const double BOX_WHISKER_UPPER_LOWER_X2 = BOX_WHISKER_UPPER_LOWER_X + BOX_WHISKER_UPPER_LOWER_SIZE;

        /// <summary>
        /// Set by the constructors, ChangeTo and Clone. GetSeriesLayout also overwrites it whenever
        /// it has to infer the kind from the first series. GetChartType(null) returns it as it
        /// stands.
        /// </summary>
        private ChartType _chartType;

        /// <summary>
        /// Reported false for every layout. The box-and-whisker mean marker and the Pareto line
        /// markers are built directly by their own painters.
        /// </summary>
        internal override bool IsSupportedMarker => false;

        /// <summary>
        /// Funnel and sunburst labels show the category name by default. Every other kind,
        /// including one not yet inferred, shows the value.
        /// </summary>
        internal override DataLabelVisibilities GetDefaultDataLabelVisibilitites(bool isCallout)
        {
            // Without a series, GetChartType returns the cached _chartType. A chart built with the
            // parameterless constructor therefore reads UNKNOWN_CHART_TYPE here until
            // GetSeriesLayout has inferred its kind.
            var chartType = GetChartType(null);
            switch (chartType)
            {
                case ChartType.Funnel:
                case ChartType.Sunburst:
                    return DataLabelVisibilities.CategoryName;
            }
            return DataLabelVisibilities.Value;
        }


        public ChartEx()
        {
            _chartType = UNKNOWN_CHART_TYPE;
        }

        public ChartEx(ChartType chartType)
        {
            _chartType = chartType;
        }

        /// <summary>
        /// For box-and-whisker charts the count follows what PaintBoxWhisker can label in each
        /// category: three labels for Q1, median and Q3, one for the mean when the mean marker is
        /// on, one for each whisker end that reaches its box, and one for each distinct value shown
        /// as an outlier or non-outlier point. Other layouts use the base count.
        /// </summary>
        internal override int GetDataLabelCount(Series series)
        {
            var seriesLayout = GetSeriesLayout();
            if (seriesLayout == SeriesLayout.BoxWhisker)
            {
                var seriesEx = (SeriesEx)series;
                var visibility = seriesEx.Layout.Visibility;
                var cd = seriesEx.ProcessedData;
                var count = 0;
                var n = cd.CategoryCount;
                for (var i = 0; i < n; i++)
                {
                    // Cloned because whisker-end matches below are overwritten with NaN, and the
                    // processed data's own array must not change. The array is expected to be
                    // sorted ascending, since GetBoxWhiskerPaintingValues binary-searches it.
                    var values = ArrayHelper.Clone(cd.GetCategorizedValues(i));
                    var len = values.Length;
                    // BoxWhisk图表默认有标签 a) 离散点 b) 箱体四角值
                    // ChartEx_离散点展示值为重复点.xlsx
                    count += 3; // (q1,median) and (q3)
                    if ((visibility & SeriesElementVisibilities.MeanMarker) != 0)
                    {
                        count += 1; //(Average)
                    }


                    var exclusive = seriesEx.Layout.QuartileMethod == QuartileMethod.Exclusive;
                    // Gives the whisker ends. lower is the smallest value not below Q1 - 1.5 IQR,
                    // and upper is the largest value not above Q3 + 1.5 IQR. For an empty category
                    // they become double.MinValue and double.MaxValue.
                    GetBoxWhiskerPaintingValues(values, exclusive, out var q1, out var q3,
                        out var upper, out var lower, out _);

                    var showOutliers = (visibility & SeriesElementVisibilities.Outliers) != 0;
                    var showNonOutliers = (visibility & SeriesElementVisibilities.NonOutliers) != 0;
                    // firstPainted and lastPainted let only one value equal to lower, and one
                    // equal to upper, count as a whisker end, however many duplicates exist.
                    var firstPainted = false;
                    var lastPainted = false;

                    // Example, assuming the percentile calls give Q1 2 and Q3 3 for sorted {1, 2,
                    // 2, 3, 10}. The IQR is 1, so lower is 1 and upper is 3. Both 1 and 3 count as
                    // whisker ends. The first 2 counts when non-outliers are shown, the repeated 2
                    // is skipped because it equals its predecessor, and 10 counts when outliers
                    // are shown.
                    for (var j = 0; j < len; j++)
                    {
                        // each category has 2 outliers(min,max) at most
                        if (!firstPainted && values[j] == lower)
                        {
                            // A whisker end gets a label only when it is at or below Q1, that is,
                            // when the lower whisker reaches the box. PaintBoxWhisker applies the
                            // same test before labelling.
                            if (lower <= q1)
                            {
                                count += 1;
                            }

                            firstPainted = true;
                            values[j] = Double.NaN;;
                        }
                        else if (!lastPainted && values[j] == upper)
                        {
                            // Mirror test for the upper whisker end, against Q3.
                            if (upper >= q3)
                            {
                                count += 1;
                            }

                            lastPainted = true;
                            values[j] = Double.NaN;;
                        }
                        else if (j == 0 || values[j] != values[j - 1])
                        {
                            // Only the first value of a run of equal values is counted, since
                            // equal values share one marker position.
                            if (showOutliers && (values[j] < lower || values[j] > upper))
                            {
                                if (!showOutliers)
                                {
                                    continue;
                                }
                                count += 1;
                            }
                            else if (showNonOutliers)
                            {
                                count += 1;
                            }
                        }
                    }                
                }

                return count;
            }
            return base.GetDataLabelCount(series);
        }

        internal override bool IsSupportedAutoLabelRotation(Axis axis)
        {
            // Automatic label rotation is allowed only on CategoryAxisEx axes; every other axis
            // type returns false.
            return (axis is CategoryAxisEx);
        }

        /// <summary>
        /// Text colour overrides are supported for every kind except Treemap. The test reads the
        /// cached _chartType, not the series.
        /// </summary>
        internal override bool SupportOverrideTextColor => _chartType != ChartType.Treemap;

        #region Series & DataPoint

        /// <summary>
        /// A new series takes the layout of the chart kind. When the kind is not one
        /// GetSeriesLayout recognises and there is no series to infer from, TreeMap is used.
        /// </summary>
        private protected override SeriesEx CreateSeries()
        {
            var series = new SeriesEx();
            var layout = GetSeriesLayout();
            series.SeriesLayout = layout == SeriesLayout.Unspecified
                ? SeriesLayout.TreeMap
                : layout;
            return series;
        }


        /// <summary>
        /// After the base insertion, the series' chart data is also inserted into
        /// ChartObjectEx._chartData at the same index. Non-data series, series without chart data
        /// and other chart object types are left out of that list.
        /// </summary>
        internal override void AddSeries(ChartObject chartObject, int index, Series series)
        {
            base.AddSeries(chartObject, index, series);
            var seriesEx = (SeriesEx)series;
            if (series.IsDataSeries && seriesEx._chartData != null)
            {
                var chartObjectEx = chartObject as ChartObjectEx;
                if (chartObjectEx != null)
                {
                    ref var chartDatas = ref chartObjectEx._chartData;
                    // The Contains check prevents the same ChartData from being inserted twice
                    // when a series is added again.
                    if (!chartDatas.Contains(seriesEx._chartData))
                    {
                        chartDatas.Insert(index, seriesEx._chartData);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a series. When it is a histogram with a Pareto line, the line is removed too.
        /// Every remaining line's OwnerIndex is shifted so that it still points at its histogram.
        /// </summary>
        internal override void RemoveSeriesAt(ChartObject chartObject, int index)
        {
            var series = (SeriesEx)this[index];
            // The chart data leaves the object's list before the series is removed. The cast
            // expects the chart object to be a ChartObjectEx.
            if (series._chartData != null)
            {
                ((ChartObjectEx)chartObject)._chartData.Remove(series._chartData);
            }

            // bug 54918
            if (series.SeriesLayout == SeriesLayout.Histogram && TryGetParetoLineSeries(index, out var paretoSeriesIndex, out _))
            {
                // The higher index is removed first so that the lower one stays valid. With a
                // histogram at 0 and its line at 1, index 1 is removed and the code falls through
                // to remove 0. With the line at 0 and the histogram at 2, index 2 is removed, then
                // 0, and the method returns.
                if (paretoSeriesIndex > index)
                {
                    base.RemoveSeriesAt(chartObject, paretoSeriesIndex);
                    ShiftLeftOwnerIndexOfParetoLine(paretoSeriesIndex);
                }
                else
                {
                    base.RemoveSeriesAt(chartObject, index);
                    ShiftLeftOwnerIndexOfParetoLine(index);
                    base.RemoveSeriesAt(chartObject, paretoSeriesIndex);
                    ShiftLeftOwnerIndexOfParetoLine(paretoSeriesIndex);
                    return;
                }
            }

            base.RemoveSeriesAt(chartObject, index);
            ShiftLeftOwnerIndexOfParetoLine(index);
        }

        /// <summary>
        /// After the series at index is removed, every Pareto line whose OwnerIndex is above index
        /// moves down by one; an owner of 3 becomes 2 when index is 1. A line owned by index itself
        /// keeps its value.
        /// </summary>
        private void ShiftLeftOwnerIndexOfParetoLine(int index)
        {
            var n = this.Count;
            for (int i = 0; i < n; i++)
            {
                var s = this.GetGenericSeries(i);
                if (s.SeriesLayout == SeriesLayout.ParetoLine && s.OwnerIndex > index)
                {
                    s.OwnerIndex--;
                }
            }          
        }

        /// <summary>
        /// In a Pareto chart, every series added through this overload gets a Pareto line appended
        /// right after it.
        /// </summary>
        internal override void AddSeries(SeriesEx series)
        {
            base.AddSeries(series);

            // 柏拉图必须加入折线图系列
            if (_chartType == ChartType.Pareto)
            {
                // Count - 1 is the index the data series just received. The line, added at Count,
                // records its owner by that position.
                base.AddSeries(CreateParetoLineSeries(series, Count - 1));
            }
        }

        /// <summary>
        /// The line's ParetoChartData is built over the owner series. OwnerIndex is the value
        /// TryGetParetoLineSeries and ShiftLeftOwnerIndexOfParetoLine later match on.
        /// </summary>
        private SeriesEx CreateParetoLineSeries(SeriesEx owerSeries, int ownerIndex)
        {
            var newSeries = this.CreateSeries();
            newSeries.SeriesLayout = SeriesLayout.ParetoLine;
            newSeries._chartData = new ParetoChartData(owerSeries);
            newSeries.OwnerIndex = ownerIndex;
            return newSeries;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Maps the chart kind to the layout new series need. Pareto maps to Histogram because its
        /// data series are histograms; the lines are set to ParetoLine separately.
        /// </summary>
        private SeriesLayout GetSeriesLayout()
        {
            switch (_chartType)
            {
                case ChartType.BoxWhisker:
                    return SeriesLayout.BoxWhisker;
                case ChartType.Histogram:
                case ChartType.Pareto:
                    return SeriesLayout.Histogram;
                case ChartType.Funnel:
                    return SeriesLayout.Funnel;
                case ChartType.Sunburst:
                    return SeriesLayout.Sunburst;
                case ChartType.Treemap:
                    return SeriesLayout.TreeMap;
                case ChartType.Waterfall:
                    return SeriesLayout.Waterfall;
            }

            // For any other _chartType the first series decides, and the inferred kind is written
            // back into _chartType, so this getter has a side effect. An empty chart returns
            // Unspecified and leaves _chartType unchanged.
            if (this.Count > 0)
            {
                var layout = GetGenericSeries(0).SeriesLayout;
                if (layout == SeriesLayout.Histogram)
                {
                    // A histogram first series stands for a Pareto chart when any series in the
                    // chart is a Pareto line.
                    _chartType = HasParetoLine() ? ChartType.Pareto : ChartType.Histogram;
                    return layout;
                }

                switch (layout)
                {
                    case SeriesLayout.BoxWhisker:
                        _chartType = ChartType.BoxWhisker;
                        break;
                    case SeriesLayout.Funnel:
                        _chartType = ChartType.Funnel;
                        break;
                    case SeriesLayout.ParetoLine:
                        _chartType = ChartType.Pareto;
                        break;
                    case SeriesLayout.Sunburst:
                        _chartType = ChartType.Sunburst;
                        break;
                    case SeriesLayout.TreeMap:
                        _chartType = ChartType.Treemap;
                        break;
                    case SeriesLayout.Waterfall:
                        _chartType = ChartType.Waterfall;
                        break;
                    // Layouts without a matching kind, such as RegionMap, report Unspecified and
                    // leave _chartType as it was.
                    default:
                        return SeriesLayout.Unspecified;
                }

                return layout;
            }

            return SeriesLayout.Unspecified;
        }

        /// <summary>
        /// Legend entries map to the first visible series, with one exception. In a waterfall,
        /// entries 1 and 2 map to the series at indexes 1 and 2, when those exist. These are the
        /// series whose shape properties PaintWaterfall uses for negative points and for subtotals.
        /// </summary>
        internal override Series GetSeriesOwnerOfLegend(int legendEntryIndex)
        {
            var series = this.GetVisibleSeries(out _);
            var layout = series.SeriesLayout;
            if (layout == SeriesLayout.Waterfall)
            {
                switch (legendEntryIndex)
                {
                    case 1: // 增加
                        if (this.Count > 1)
                        {
                            return this[1];
                        }
                        break;

                    case 2: // 减少
                        if (this.Count > 2)
                        {
                            return this[2];
                        }
                        break;
                }
            }

            return series;
        }

        /// <summary>
        /// chartObject is not consulted. Only sunburst and treemap, read from the first visible
        /// series, vary colour by category; with no visible series the result is false.
        /// </summary>
        internal override bool VaryByCategories(ChartObject chartObject)
        {
            var series = this.GetVisibleSeries(out _);
            if (series != null)
            {
                var layout = series.SeriesLayout;
                switch (layout)
                {
                    case SeriesLayout.Sunburst:
                    case SeriesLayout.TreeMap:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Derived from the layout; any assignment is discarded.
        /// </summary>
        internal override bool VaryColors
        {
            get => VaryByCategories(null);
            set { }
        }

        /// <summary>
        /// True only when the first visible series varies colour by category, which
        /// VaryByCategories allows for sunburst and treemap.
        /// </summary>
        public override bool ShowCategoryInLegend(ChartObject chartObject)
        {
            // bug 48638 
            // bug 66259/64887
            if (VaryByCategories(chartObject))
            {
                var layout = GetVisibleSeries(out _).SeriesLayout;
                if (layout != SeriesLayout.BoxWhisker)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// These charts have no default title text; title stays null.
        /// </summary>
        internal override bool TryGetDefaultChartTitle(out string title)
        {
            title = null;
            return false;
        }

        #endregion

        #region DataPoint & Series & Axis

        /// <summary>
        /// Box-and-whisker and waterfall use the legend index directly as the colour index. Series
        /// that vary colour by series take the point index resolved by
        /// GetSeriesFromLegendEntryIndex. Everything else returns -1.
        /// </summary>
        internal override int GetSeriesVaryColorIndexFromLegendIndex(ChartPaintingContext context, Series series, int legendEntryIndex)
        {
            var layout = ((SeriesEx)series).SeriesLayout;
            if (layout == SeriesLayout.BoxWhisker || layout == SeriesLayout.Waterfall)
            {
                return legendEntryIndex;
            }

            if (((SeriesEx)series).VaryColorsBySeries)
            {
                var legendSeries = GetSeriesFromLegendEntryIndex(context.ChartObject, legendEntryIndex);
                series = legendSeries.Item1;
                var pointeIndex = legendSeries.Item2;
                return pointeIndex;
            }

            return -1;
        }

        /// <summary>
        /// Unspecified positions are resolved from the first visible series. Histogram and
        /// waterfall bars get outside end, box-and-whisker gets Right, and everything else gets
        /// Center. An explicit position is returned unchanged.
        /// </summary>
        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            if (dataLabelPosition == DataLabelPosition.Unspecified)
            {
                var layout = this.GetVisibleSeries(out _).SeriesLayout;
                switch (layout)
                {
                    case SeriesLayout.Histogram:
                    case SeriesLayout.Waterfall:
                        return DataLabelPosition.OutsideEnd;
                    case SeriesLayout.BoxWhisker:
                        return DataLabelPosition.Right;
                }

                return DataLabelPosition.Center;
            }

            return dataLabelPosition;
        }

        /// <summary>
        /// Box-and-whisker labels may sit on the four sides. Histogram and waterfall labels may be
        /// at centre, inside base, inside end or outside end. All other kinds allow only centre,
        /// and with no visible series no position is supported.
        /// </summary>
        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            var series = this.GetVisibleSeries(out _);
            if (series == null)
            {
                return false;
            }

            var layout = series.SeriesLayout;
            switch (layout)
            {
                case SeriesLayout.BoxWhisker:
                    switch (position)
                    {
                        case DataLabelPosition.Bottom:
                        case DataLabelPosition.Left:
                        case DataLabelPosition.Top:
                        case DataLabelPosition.Right:
                            return true;
                    }

                    return false;
                case SeriesLayout.Histogram:
                case SeriesLayout.Waterfall:
                    switch (position)
                    {
                        case DataLabelPosition.Center:
                        case DataLabelPosition.InsideBase:
                        case DataLabelPosition.InsideEnd:
                        case DataLabelPosition.OutsideEnd:
                            return true;
                    }

                    return false;
            }

            if (position == DataLabelPosition.Center)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Label positions are exported for every kind except treemap.
        /// </summary>
        internal override bool SupportExportDataLabelPosition()
        {
            var layout = this.GetVisibleSeries(out _).SeriesLayout;
            if (layout == SeriesLayout.TreeMap)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Point outline styling is refused for box-and-whisker, histogram, funnel, sunburst and
        /// treemap. For waterfall it is allowed only when the series already has an outline other
        /// than Pen.NoPen. Other elements and layouts return true.
        /// </summary>
        internal override bool SupportChartElementStyle(Series series, ChartElement element)
        {
            switch (((SeriesEx)series).SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                case SeriesLayout.Histogram:
                case SeriesLayout.Funnel:
                case SeriesLayout.Sunburst:
                case SeriesLayout.TreeMap:
                    if (element == ChartElement.DataPointLine)
                    {
                        return false;
                    }
                    break;
                case SeriesLayout.Waterfall:
                    if (element == ChartElement.DataPointLine)
                    {
                        var spPr = series.ShapeProperties;
                        return spPr != null && spPr._lineProperties != null && spPr._lineProperties != Pen.NoPen;
                    }
                    break;
            }

            return true;
        }

        #endregion

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, ChartObject chartObject)
        {
        }
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
        }

        internal override bool PaintBeforeAxis => true;

        /// <summary>
        /// Legend entries resolve to the first visible series and its index. Box-and-whisker charts
        /// are the exception: entry n is the n-th visible series, found with
        /// GetGenericVisibleSeries, together with its own index.
        /// </summary>
        internal override ValueTuple<Series, int> GetSeriesFromLegendEntryIndex(ChartObject chartObject, int legendEntryIndex)
        {
            var series = GetVisibleSeries(out var index);
            if (series != null)
            {
                var layout = series.SeriesLayout;
                if (layout == SeriesLayout.BoxWhisker)
                {
                    series = GetGenericVisibleSeries(legendEntryIndex);
                    index = GetSeriesIndex(series);
                }
            }

            return (series, index);
        }

        /// <summary>
        /// Resolves a point's category text through the category axis. When the plot area has no
        /// category axis but the series data has a category dimension, the default CategoryAxisEx
        /// is used instead. If the text is still null or empty, five layouts fall back to the
        /// 1-based axisIndex, so index 0 reads "1": box-and-whisker, funnel, sunburst, treemap and
        /// waterfall.
        /// </summary>
        internal override string GetCategoryName(ChartPaintingContext context, IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
        {
            var plotArea = (PlotAreaEx)context.ChartObject.PlotArea;
            var catAxis = plotArea.GetCategoryAxis();
            if (catAxis == null)
            {
                var chartData = GetGenericSeries(seriesIndex).ProcessedData;
                if (chartData.GetDimension(StringDimensionType.Category) != null)
                {
                    catAxis = CategoryAxisEx.Default; // for CH3_TC_49_1 bug 41392 
                }
            }

            string categoryName;
            if (catAxis != null)
            {
                categoryName = GetCategoryName(catAxis, context, drawingContext, seriesIndex, axisIndex, dataPointIndex, isCategoryName);
            }
            else
            {
                categoryName = base.GetCategoryName(context, drawingContext, seriesIndex, axisIndex, dataPointIndex, isCategoryName);
            }

            if (String.IsNullOrEmpty(categoryName))
            {
                var ser = GetGenericSeries(seriesIndex);
                if (ser != null)
                {
                    switch (ser.SeriesLayout)
                    {
                        case SeriesLayout.BoxWhisker:
                        case SeriesLayout.Funnel:
                        case SeriesLayout.Sunburst:
                        case SeriesLayout.TreeMap:
                        case SeriesLayout.Waterfall:
                            categoryName = (axisIndex + 1).ToString();
                            break;
                    }
                }
            }

            return categoryName;
        }

        /// <summary>
        /// The category label of a point as the category axis writes it (the category text, the
        /// bin range of a histogram, else the point's number); null when the axis has none.
        /// </summary>
        private string GetCategoryName(Axis catAxis, ChartPaintingContext context, IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
        {
            // Asks the axis to format the label for series 0 at the given point, with no numeric
            // value (NaN). A failed result gives null, which triggers the number fallback in the
            // caller.
            var result = catAxis.GetLabelFormat(context.Worksheet.Workbook, context, drawingContext, context.ChartObject, this, 0, axisIndex, dataPointIndex, double.NaN, isCategoryName);
            return result.Success ? result.Text : null;
        }

        /// <summary>
        /// Only axes implementing ICategoryAxis show this chart in the category direction, while
        /// every value axis shows it.
        /// </summary>
        internal override bool IsShownInCategoryAxis(PlotArea plotArea, Axis axis)
        {
            return axis is ICategoryAxis;
        }

        internal override bool IsShownInValueAxis(IValueAxis axis)
        {
            return true;
        }

        /// <summary>
        /// The legend symbol is at least 9 units on each side after zoom and DPI scaling. At a
        /// combined scale of 2, a 12 by 12 symbol becomes 18 by 18.
        /// </summary>
        internal override Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline)
        {
            // C2_TC_6_4
            return new Size(Math.Max(symbolSize.Width, drawingContext.ZoomScaleIncludeDpi() * 9), Math.Max(symbolSize.Height, drawingContext.ZoomScaleIncludeDpi() * 9));
        }

        /// <summary>
        /// Counts the painting points of the first visible series only; returns zero when every
        /// series is hidden.
        /// </summary>
        internal override int GetDataPointCount()
        {
            var series = GetVisibleSeries(out _);
            if (series != null)
            {
                var chartData = series.ProcessedData;
                return chartData.PaintingDataPointCount;
            }

            return 0;
        }

        #region Properties

        /// <summary>
        /// Category axes go to the bottom, except for funnels, where categories run down the left
        /// side. The layout comes from the first visible series, or from the chart kind when all
        /// series are hidden.
        /// </summary>
        internal override Position GetAxisPosition(Axis axis, Axis crossAx)
        {
            // C2_4_16_1 bug 41186及视图效果，瀑布图/漏斗图，图表类型是描述分类
            if (axis is CategoryAxisEx)
            {
                var series = GetVisibleSeries(out _);
                var layout = series == null ? GetSeriesLayout() : series.SeriesLayout;
                if (layout == SeriesLayout.Funnel)
                {
                    return Position.Left;
                }
                return Position.Bottom;
            }

            // A value axis without a stored position goes on the left when it is primary and on
            // the right otherwise. The secondary case is the Pareto line's axis, as decided by
            // IsPrimaryAxis. A stored position is used as it is.
            var pos = axis.Position; // fix bug 35208
            if (pos == Position.None)
            {
                if (IsPrimaryAxis(axis))
                {
                    return Position.Left;
                }

                return Position.Right;
            }

            return axis.Position;
        }

        /// <summary>
        /// The category axis stores the gap as a fraction of the bar width, while this API works in
        /// percent. So 1.5 is reported as 150, truncated toward zero by the cast. Without a
        /// ChartObjectEx or a category axis the result is -1.
        /// </summary>
        internal override int GetGapWidth(ChartObject chartObject, int defaultValue = -1)
        {
            var chartObjectEx = chartObject as ChartObjectEx;
            if (chartObjectEx != null)
            {
                var catAx = chartObjectEx.PlotArea.GetCategoryAxis();
                if (catAx != null)
                {
                    return (int)(catAx.GapWidth * 100);
                }
            }

            return -1;
        }

        /// <summary>
        /// Inverse of GetGapWidth: 150 is stored as 1.5. Nothing happens without a ChartObjectEx or
        /// a category axis.
        /// </summary>
        internal override void SetGapWidth(ChartObject chartObject, int value)
        {
            var chartObjectEx = chartObject as ChartObjectEx;
            if (chartObjectEx != null)
            {
                var catAx = chartObjectEx.PlotArea.GetCategoryAxis();
                if (catAx != null)
                {
                    catAx.GapWidth = value / 100d;
                }
            }
        }

        #endregion

        #region Paint char

        /// <summary>
        /// Paints the whole chart into a fresh Chart element shape sized to the plot area. When
        /// every series is hidden, or the painter added no child, null is returned.
        /// </summary>
        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var series = GetVisibleSeries(out _);
            if (series != null)
            {
                var chartClientRect = context.PlotAreaRect;
                var chartShape = new ChartElementShape(null, AutoShapeType.None, ChartElement.Chart);
                var rect = this.Paint(context, drawingContext, chartShape, chartClientRect);
                if (chartShape.ChildCount > 0)
                {
                    // The shape's bounds are the painted rectangle, expressed relative to the plot
                    // area rectangle.
                    chartShape.BoundsCore = rect.ComputeRelativeTo(ref chartClientRect);
                    return chartShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first series that is not hidden and, when an axis is given, is bound to that
        /// axis or to no axis (AxisId -1). seriesIndex is then its position, or -1 with a null
        /// result. Most layout decisions in this class look only at this series.
        /// </summary>
        internal SeriesEx GetVisibleSeries(out int seriesIndex, Axis axis = null)
        {
            for (int i = 0, n = Count; i < n; i++)
            {
                var series = GetGenericSeries(i);
                if (!series.Hidden)
                {
                    // Bug 30781  6.x BoxWhisker/柱状图/柏拉图无法使用次坐标轴
                    if (axis == null || series.AxisId == -1 || (axis != null && axis.Id == series.AxisId))
                    {
                        seriesIndex = i;
                        return series;
                    }
                }
            }

            seriesIndex = -1;
            return null;
        }

        /// <summary>
        /// Histograms and waterfalls make the value axis include zero. Other kinds do not, nor do
        /// charts where every series is hidden.
        /// </summary>
        internal override bool ShowFromZero
        {
            get
            {
                var series = GetVisibleSeries(out _);
                if (series != null)
                {
                    var layout = series.SeriesLayout;
                    if (layout == SeriesLayout.Histogram || layout == SeriesLayout.Waterfall)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Widens min and max to cover one category's values. With outliers shown, the whole value
        /// range counts. Otherwise only the whisker ends and the mean count, so outlying values
        /// cannot stretch the axis. An empty category changes nothing.
        /// </summary>
        private protected void UpdateMinMaxBoxWhisker(double[] values, ref double min, ref double max, SeriesEx series)
        {
            // specify outlier view effect cannot specify Max/Min value
            // ChartEx_箱型图自定义指定MinMax无效.xlsx
            var visibility = series.Layout.Visibility;
            if ((visibility & SeriesElementVisibilities.Outliers) != 0) //离散点展示模式
            {
                UpdateMinMaxSortedValues(values, ref min, ref max);
            }
            else
            {
                var n = values.Length;
                if (n > 0)
                {
                    var exclusive = series.Layout.QuartileMethod == QuartileMethod.Exclusive;
                    GetBoxWhiskerPaintingValues(values, exclusive, out var q1, out var q3, out var upper,
                        out var lower, out var mean);
                    min = Math.Min(min, Math.Min(mean, lower));
                    max = Math.Max(max, Math.Max(mean, upper));
                }
            }
        }

        internal override void UpdateAxisMinMaxValues(ChartObject chartObject, ref double min, ref double max, IValueAxis axis, Size chartSize)
        {
            // The series is chosen per axis, so a Pareto line on its own axis is handled by the
            // ParetoLine case.
            var series = GetVisibleSeries(out _, (Axis)axis);
            if (series != null)
            {
                var layout = series.SeriesLayout;
                switch (layout)
                {
                    // Box-and-whisker accounts for every visible series and every category, not
                    // just the series found for this axis.
                    case SeriesLayout.BoxWhisker:
                    {
                        for (int i = 0, n = Count; i < n; i++)
                        {
                            series = (SeriesEx)this.GetGenericSeries(i);
                            if (series.Visible)
                            {
                                
                                var data = series.ProcessedData;
                                var n2 = series.ProcessedData.CategoryCount;
                                for (var j = 0; j < n2; j++)
                                {
                                    var values = data.GetCategorizedValues(j);
                                    UpdateMinMaxBoxWhisker(values, ref min, ref max, series);
                                }

                            }
                        }

                        break;
                    }
                    // Sunburst and treemap range over the raw number values.
                    case SeriesLayout.Sunburst:
                    case SeriesLayout.TreeMap:
                        UpdateMinMaxSortedValues(series.GetNumberValues(), ref min, ref max);
                        break;
                    case SeriesLayout.Waterfall:
                        UpdateAxisMinMaxValues(chartObject, axis, series.GetNumberValues(), ref min, ref max, series);
                        // A waterfall whose range is still inverted, for example because no value
                        // widened it, falls back to 0 to 1.
                        if (min > max)
                        {
                            min = 0d;
                            max = 1d;
                        }

                        break;
                    // The Pareto line plots cumulative ratios, so its axis always spans at least 0
                    // to 1.
                    case SeriesLayout.ParetoLine:
                        min = Math.Min(min, 0);
                        max = Math.Max(max, 1);
                        break;
                    default:
                        UpdateAxisMinMaxValues(chartObject, axis, series.GetNumberValues(), ref min, ref max, series);
                        break;
                }

            }
        }
        #endregion

        #region Paint Default Color

        /// <summary>
        /// Box-and-whisker points get automatic fill through the chart object's helper, which is
        /// told whether an outline is already set. Every other element and kind uses the base
        /// behaviour.
        /// </summary>
        internal override ShapeProperties AutoFillSpPr(ShapeProperties spPr, ChartElement element)
        {
            if (element == ChartElement.DataPoint)
            {
                var chartType = GetChartType(null, GetVisibleSeries(out _));
                if (chartType == ChartType.BoxWhisker) //系列格式边框就存在，填充为白色
                {
                    return ChartObject.AutoFillSpPr(spPr, true, spPr?._lineProperties != null);
                }
            }
            return base.AutoFillSpPr(spPr, element);
        }

        /// <summary>
        /// The base default point properties are passed through the series' own render properties,
        /// so defaults specific to SeriesEx apply on top.
        /// </summary>
        internal override ShapeProperties GetDefaultDataPointSpPr(ChartObject chartObject, Series series, bool initializing)
        {
            var defaultDataPointSpPr = base.GetDefaultDataPointSpPr(chartObject, series, initializing);
            defaultDataPointSpPr = ((SeriesEx)series).GetRenderShapeProperties(chartObject, defaultDataPointSpPr);
            return defaultDataPointSpPr;
        }

        /// <summary>
        /// Box-and-whisker colours are chosen per series. The scheme colour is picked for
        /// seriesIndex among Count series, the default point properties are composed with the
        /// series' own, and the automatic colour is applied. The colour is also returned so the
        /// caller can build a fallback outline.
        /// </summary>
        private ShapeProperties GetBoxWhiskerDataPointSpPr(ChartPaintingContext context, SeriesEx series, int seriesIndex, int dataPointIndex, out SchemeColor color)
        {
            var chartObject = context.ChartObject;
            var style = chartObject.Style;
            var colorStyle = chartObject.ColorStyle;

            color = colorStyle.GetSchemeColor(seriesIndex, Count);
            var defaultDataPointSpPr = GetDefaultDataPointSpPr(chartObject, series, true);
            var dataPointSpPr = series.GetShapeProperties(chartObject);
            if (dataPointSpPr != null)
            {
                defaultDataPointSpPr = defaultDataPointSpPr.Composite(dataPointSpPr);
            }
            ApplyAutoColor(defaultDataPointSpPr, colorStyle, color);
            return defaultDataPointSpPr;
        }

        /// <summary>
        /// Chooses how many colour slots the base lookup divides among: three for waterfall, one
        /// per series for histogram and funnel, two for the Pareto line, and the painting point
        /// count otherwise. Funnels colour by series index. A negative varyColorIndex becomes the
        /// series index when the series varies colour by series, and stays -1 otherwise.
        /// </summary>
        internal ShapeProperties GetDataPointSpPr(ChartPaintingContext context, SeriesEx series, int seriesIndex, int dataPointIndex, int varyColorIndex = -1)
        {
            int dataPointCount;
            var layout = series.SeriesLayout;
            switch (layout)
            {
                case SeriesLayout.BoxWhisker:
                    return GetBoxWhiskerDataPointSpPr(context, series, seriesIndex, dataPointIndex, out var _);
                case SeriesLayout.Waterfall:
                    dataPointCount = 3;
                    break;
                case SeriesLayout.Histogram:
                    dataPointCount = Count;
                    break;
                case SeriesLayout.ParetoLine:
                    dataPointCount = 2;
                    break;
                case SeriesLayout.Funnel:
                    varyColorIndex = seriesIndex;
                    dataPointCount = Count;
                    break;
                default:
                    dataPointCount = series.ProcessedData.PaintingDataPointCount;
                    break;
            }

            if (varyColorIndex < 0)
            {
                varyColorIndex = series.VaryColorsBySeries ? seriesIndex : -1;
            }
            return GetDataPointSpPr(context, series, null, dataPointIndex, dataPointCount, varyColorIndex);
        }

        #endregion

        internal override void Export(XmlWriter writer, PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context,
            GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
        }

        /// <summary>
        /// Box-and-whisker points cannot be selected, while those of the other extended layouts
        /// can; any other layout defers to the base.
        /// </summary>
        internal override bool CanSelectDataPoint()
        {
            var series = this.GetVisibleSeries(out _);
            var layout = series.SeriesLayout;
            switch (layout)
            {
                case SeriesLayout.BoxWhisker:
                    return false;
                case SeriesLayout.Histogram:
                case SeriesLayout.Funnel:
                case SeriesLayout.RegionMap:
                case SeriesLayout.Sunburst:
                case SeriesLayout.TreeMap:
                case SeriesLayout.Waterfall:
                case SeriesLayout.ParetoLine:
                    return true;
            }

            return base.CanSelectDataPoint();
        }

        #region Paint basic chart

        /// <summary>
        /// Dispatches on the first visible series' layout. Every painter returns the rectangle it
        /// was given, and a layout without a case paints nothing.
        /// </summary>
        internal Rectangle Paint(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var series = this.GetVisibleSeries(out var seriesIndex);
            var layout = series.SeriesLayout;

            switch (layout)
            {
                case SeriesLayout.BoxWhisker:
                    return PaintBoxWhisker(context, drawingContext, chartShape, rect);
                case SeriesLayout.Histogram:
                    rect = PaintHistogram(context, drawingContext, chartShape, rect);
                    // The Pareto line owned by this histogram series is painted into the same
                    // chart shape after the bars.
                    if (TryGetParetoLineSeries(seriesIndex, out var paretoLineSeriesIndex, out _))
                    {
                        PaintParetoLine(context, drawingContext,
                            context.ChartObject.PlotArea.GetChartIndex(this), paretoLineSeriesIndex, chartShape, rect);
                    }
                    break;
                case SeriesLayout.Funnel:
                    return PaintFunnel(context, drawingContext, chartShape, rect);
                case SeriesLayout.RegionMap:
                    return PaintRegionMap(context, drawingContext, chartShape, rect);
                case SeriesLayout.Sunburst:
                    return PaintSunburst(context, drawingContext, chartShape, rect);
                case SeriesLayout.TreeMap:
                    return PaintTreeMap(context, drawingContext, chartShape, rect);
                case SeriesLayout.Waterfall:
                    return PaintWaterfall(context, drawingContext, chartShape, rect);
            }

            return rect;
        }

        #region BoxWhisker

        /// <summary>
        /// Lays out all categories of all visible series side by side. Each category gets 1/n2 of
        /// the width, minus a gap taken from the category axis GapWidth, and each series gets a
        /// slot within what remains. A category axis must exist on the plot area; without a value
        /// axis layout nothing is painted.
        /// </summary>
        private Rectangle PaintBoxWhisker(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var valAxisLayout = context.GetValueAxisLayout();
            if (valAxisLayout != null)
            {
                var valAxis = (IValueAxis)valAxisLayout.Axis;
                
                var maxAxis = valAxisLayout.Max;
                var minAxis = valAxisLayout.Min;

                var chartObject = (ChartObjectEx)context.ChartObject;
                var n = Count;

                SeriesEx series;

                // n2 is the largest category count among visible series, so every series shares
                // one category grid.
                var n2 = 0;
                for (int i = 0; i < n; i++)
                {
                    series = GetGenericSeries(i);
                    if (series.Visible)
                    {
                        n2 = Math.Max(n2, series.ProcessedData.CategoryCount);
                    }
                }


                var categoryWidth = 1.0 / n2; 

                double gapWidth = chartObject.PlotArea.GetCategoryAxis().GapWidth;
               
                // Gap share of a category. With 4 categories and GapWidth 1, categoryWidth is
                // 0.25, intervalWidth is 0.125, x1 is 0.0625 and the usable width is 0.125.
                double intervalWidth = categoryWidth - categoryWidth / (1 + gapWidth);
                var x1 = intervalWidth / 2;
                double width = categoryWidth - x1 * 2;
                // Each series takes 10 units of box and 1 unit of spacing, less the trailing
                // spacing. With 2 series the width splits into 21 units of about 0.006 each, so
                // colInterval is about 0.06. posInterval, the step to the next series' boxes, is
                // about 0.065. n counts all series, hidden ones too.
                var boxWidth = width / (n * 11 - 1);
                var colInterval = boxWidth * 10;
                var posInterval = colInterval + boxWidth;
                // Chart index within the plot area, stamped on every shape created below.
                var parentIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                for (int seriesIndex = 0; seriesIndex < n; seriesIndex++)
                {
                    series = GetGenericSeries(seriesIndex);
                    if (series.Visible)
                    {
                        // One unit-square container per visible series. Category bodies, frames
                        // and the mean line become its children.
                        var headlessSeriesShape = new BoxWhiskerSeriesShape(parentIndex, seriesIndex);
                        headlessSeriesShape.BoundsCore = Rectangle.UnitSquare;
                        chartShape.AddChild(headlessSeriesShape);

                        // Series-level labels take precedence over chart-level ones. Labels that
                        // are not displayable are dropped, so the rest of the method only has to
                        // test for null.
                        DataLabelsEx dls = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                        DataLabelLayerShape dataLabelLayerShape = null;

                        if (dls != null && !dls.Displayable)
                        {
                            dls = null;
                        }

                        if (dls != null)
                        {
                            dataLabelLayerShape = new DataLabelLayerShape(parentIndex, seriesIndex);
                        }

                        var x = x1;
                        // seriesIndex is also passed as the point index. The returned scheme
                        // colour feeds the fallback outline.
                        var seriesSpPr = GetBoxWhiskerDataPointSpPr(context, series, seriesIndex, seriesIndex, out var color);
                        var spPr = seriesSpPr;
                        // A series without an outline gets a 2-wide pen in its scheme colour. It
                        // also gets an extra frame shape per category, built by
                        // PaintBoxWhiskerFrame.
                        var noLine = spPr._lineProperties == null;
                        
                        if (noLine)
                        {
                            // Properties that are not mutable are cloned before editing, so the
                            // shared instance stays unchanged.
                            if (!spPr.Mutable)
                            {
                                spPr = spPr.Clone(true);
                            }
                            spPr._lineProperties = new Pen(new SolidColorBrush(color), 2);
                        }
                        else if (spPr._lineProperties?.Brush is SolidColorBrush borderBrush && spPr._fill is SolidColorBrush fillBrush && fillBrush.Equals(borderBrush))
                        {
                            // When the outline and the fill are the same solid brush, a
                            // theme-based outline colour is darkened with a 0.5 shade so the box
                            // edge stays distinct. Colours that are not theme-based are left as
                            // they are.
                            if (!spPr.Mutable)
                            {
                                spPr = spPr.Clone(true);
                            }
                            borderBrush = (SolidColorBrush)spPr._lineProperties.Brush;
                            ref var borderColor = ref borderBrush.color;
                            if (borderColor.Space == ColorDefaults.Theme)
                            {
                                borderColor.Apply(new ColorTransform(ColorTransformType.Shade, 0.5));
                            }
                        }

                        var visibility = series.Layout.Visibility;
                        var showMeanLine = (visibility & SeriesElementVisibilities.MeanLine) != 0;
                        // Mean line nodes are collected across all categories into one path, which
                        // is turned into a shape after the loop.
                        var meanLines = showMeanLine ? FreeFormBuilder.Create(context.Worksheet, Rectangle.UnitSquare, new Size(1, 1)) : null;
                        Marker marker = null;
                        // The mean marker is a plus sign outlined with the series pen. It is never
                        // filled, and its line is at least 1 wide.
                        if ((visibility & SeriesElementVisibilities.MeanMarker) != 0)
                        {
                            var outlineSpPr = spPr.Clone(true);
                            outlineSpPr._fill = Brush.Empty;
                            if (outlineSpPr._lineProperties != null && outlineSpPr._lineProperties.Width < 1)
                            {
                                outlineSpPr._lineProperties.Width = 1;
                            }

                            marker = new BoxWhiskerMarker(MarkerStyle.PlusMarker, outlineSpPr);
                        }

                        var chartData = series.ProcessedData;
                        // n2 is reused for this series' own category count.
                        n2 = chartData.CategoryCount;
                        var exclusive = series.Layout.QuartileMethod == QuartileMethod.Exclusive;
                        // Passed by reference, so point and label indexes continue from one
                        // category to the next.
                        int dataPointIndex = 0;
                        for (int j = 0; j < n2; j++)
                        {
                            var values = chartData.GetCategorizedValues(j);
                            var n3 = values.Length;
                            // An empty category keeps its slot but gets no shape and uses no point
                            // index.
                            if (n3 == 0)
                            {
                                x += categoryWidth;
                                continue;
                            }
                            double maxValue = values[0];
                            double minValue = values[n3 - 1];
                            var median = CalcHelper.Median(values);
                            GetBoxWhiskerPaintingValues(values, exclusive, out var q1, out var q3,
                                out var upper, out var lower, out var mean);

                            // The box is colInterval wide, starts at x and spans the full plot
                            // height. Vertical positions inside it are relative Y values.
                            var boxRect = new Rectangle(x, 0, x + colInterval, 1);

                            DataPointShape spPrShape = null;
                            // The frame is drawn, not selectable, at the original box bounds. The
                            // box used for the body and labels is then narrowed by the pen width
                            // on each side, measured in absolute units.
                            if (noLine)
                            {
                                spPrShape = PaintBoxWhiskerFrame(context, parentIndex, seriesIndex, dataPointIndex, spPr, boxRect, upper, lower, q1, q3, median, maxAxis, minAxis);
                                if (spPrShape != null)
                                {
                                    spPrShape.Selectable = false;
                                    spPrShape.BoundsCore = boxRect;
                                }

                                var rect1 = context.PlotAreaRect;
                                var rectOffset = rect1.ApplyRelative(boxRect);
                                //bug 67985 因为自定义绘制的箱子较大，需要在右侧留出空间
                                rectOffset.Inflate(-spPr._lineProperties.Width, 0);
                                boxRect = rectOffset.RelativeTo(rect1);
                            }

                            // Paints the category body. Item1 is the body shape and Item2 its
                            // labels.
                            var result = PaintBoxWhisker(context, drawingContext, dls, parentIndex, seriesIndex, valAxis, j,ref dataPointIndex, marker, spPr,
                                boxRect, visibility, values, upper, lower, q1, q3, median, mean, maxAxis, minAxis);
                            if (result.Item1 != null)
                            {
                                result.Item1.BoundsCore = boxRect;
                                headlessSeriesShape.AddChild(result.Item1);
                                // Labels exist only when dls is non-null, and in that case
                                // dataLabelLayerShape was created, so the adds below always have a
                                // target.
                                if (result.Item2 != null)
                                {
                                    foreach (var shape in result.Item2)
                                    {
                                        dataLabelLayerShape.AddChild(shape);
                                    }
                                }
                            }

                            // The frame is added after the body, so it follows the body in child
                            // order.
                            if (spPrShape != null)
                            {
                                headlessSeriesShape.AddChild(spPrShape);
                            }

                            if (showMeanLine)
                            {
                                // The mean is converted to a relative Y, and the node is placed at
                                // the horizontal centre of the box.
                                mean = GetChartExPaintY(mean, maxAxis, minAxis);
                                if (meanLines.PathCount == 0)
                                {
                                    meanLines.AddPath(true, false);
                                }

                                var node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(x + colInterval / 2, mean));
                                meanLines.AddNode(ref node);
                            }
                            // Every category, painted or empty, advances x by categoryWidth.
                            x += categoryWidth;
                        }
                        // The mean line uses the series' own properties. Its pen width is
                        // multiplied by the zoom scale before it is assigned.
                        if (showMeanLine)
                        {
                            var meanChartElementShape = new ChartElementShape(seriesSpPr, AutoShapeType.Custom);
                            if (meanLines.ConvertToShape(meanChartElementShape, false, false, true) != null)
                            {
                                var spp = meanChartElementShape.ShapeProperties;
                                var outlinePen = spp.GetOutlinePen(meanChartElementShape, chartObject.Worksheet.Workbook.Theme, true, true, 1d);
                                if (outlinePen != null)
                                {
                                    outlinePen.Width = outlinePen.Width * drawingContext.ZoomScale;
                                    meanChartElementShape._shapeProperties._lineProperties = outlinePen;
                                }
                                
                                meanChartElementShape.Selectable = false;
                                meanChartElementShape.BoundsCore = Rectangle.UnitSquare;
                                headlessSeriesShape.AddChild(meanChartElementShape);
                            }
                        }

                        // Moves the starting x to the next slot, ready for the next visible
                        // series.
                        x1 += posInterval;
                        // The label layer is added after the series container, so labels follow
                        // the boxes in child order.
                        if(dataLabelLayerShape!=null)
                            chartShape.AddChild(dataLabelLayerShape);
                    }
                }
            }

            return rect;
        }

        /// <summary>
        /// Computes the box statistics for one category whose values are sorted ascending. Example,
        /// assuming the percentile calls give Q1 2 and Q3 4 for {1, 2, 3, 4, 100}. The fences are
        /// -1 and 7, and the searches move them to the nearest data inside, so lower is 1 and upper
        /// is 4. 100 then falls outside as an outlier.
        /// </summary>
        private void GetBoxWhiskerPaintingValues(double[] values, bool exclusive, out double q1, out double q3, 
            out double upper,out double lower,out double mean)
        {
            var n2 = values.Length;
            // An empty array gives NaN, from 0 / 0.
            mean = CalcHelper.Sum(values) / n2;

            q1 = CalcHelper.Percentile(values, 0.25, exclusive);
            q3 = CalcHelper.Percentile(values, 0.75, exclusive);

            var innerRange = q3 - q1;
            var upper1 = q3 + innerRange * 1.5;
            var lower1 = q1 - innerRange * 1.5;

            // NaN fences, as an empty category produces, mean no whisker limits. lower and upper
            // become the extreme doubles, so no value counts as an outlier.
            if (Double.IsNaN(lower1)) //bug 72555 去空值处理后当剩余个数为0时，空列计算出的LOWER 1为NaN,而有些点<NaN跳出问题
            {
                //该方式计算的UPPER/LOWER需要保证和案例的实际绘制一致
                upper = double.MaxValue;
                lower = double.MinValue;
                return;
            }

            // A missing key returns the complement of the insertion point, so ~index is the first
            // value at or above the lower fence.
            var index = Array.BinarySearch(values, 0, n2, lower1);
            if (index < 0)
            {
                index = ~index;
            }

            var minLimit = values[index];
            index = Array.BinarySearch(values, 0, n2, upper1);
            if (index < 0)
            {
                // For the upper fence the slot before the insertion point is taken: the last value
                // at or below the fence.
                index = ~index - 1;
            }

            var maxLimit = values[index];

            // The whiskers end at actual data values inside the fences, never beyond them.
            upper = Math.Min(upper1, maxLimit);
            lower = Math.Max(lower1, minLimit);
        }

        /// <summary>
        /// Paints one value as a small ellipse marker at the box centre, at most once per pixel row
        /// of the plot area, and labels it when labels are on. Values above the axis maximum give a
        /// negative Y and are not drawn.
        /// </summary>
        private void PaintBoxWhiskerValue(ChartPaintingContext context, IDrawingContext drawingContext, IndexBitmap paintedBitmap,
            ChartElementShape shape,
            ShapeProperties spPr, double maxAxis, double minAxis, double value, int catIndex, DataLabelsEx dataLabels, List<DataLabelShape> labelShapes,
            SeriesEx series, int chartIndex, int seriesIndex, IValueAxis valAxis, int dataPointIndex, Rectangle boxRect)
        {
            double originValue = value;
            
            value = GetChartExPaintY(value, maxAxis, minAxis);
            if (value >= 0)
            {
                // Rows are counted in plot-area units. Y 0.4025 in a 200-high plot area is 80.5,
                // which rounds away from zero to row 81.
                var panitingPos = (int)Math.Round(value * context.PlotAreaRect.Height, MidpointRounding.AwayFromZero);
                // Values that are equal or very close land on the same row and are drawn once. The
                // bitmap is created per category by the body painter.
                if (!paintedBitmap.Get(panitingPos))
                {
                    paintedBitmap.Set(panitingPos);

                    var marker1 = new BoxWhiskerDataPointShape(spPr, AutoShapeType.Ellipse, chartIndex, seriesIndex,
                        dataPointIndex, catIndex, originValue, ChartElement.DataPoint);
                    marker1.Selectable = true;
                    marker1.IsAbsoluteSize = true;
                    marker1.ShowSelection = true;
                    marker1.BoundsCore = new Rectangle(0.5, value, 5.5, value + 5); //bug 59809 选中状态渲染位置和渲染效果不匹配
                    shape.AddChild(marker1);

                    if (dataLabels != null)
                    {
                        var originRect = context.PlotAreaRect.ApplyRelative(boxRect);
                        var markerRect = originRect.ApplyRelative(marker1.BoundsCore);
                        double left = markerRect.X;
                        double top = markerRect.Y;
                        // The label anchor is an 8 by 8 rectangle centred on the marker's top-left
                        // corner, in plot coordinates.
                        var labelRect = new Rectangle(left - 4, top - 4, left + 4, top + 4);
                        PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, originValue, labelRect, dataLabels, labelShapes);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制箱体
        /// </summary>
        private DataPointShape PaintBoxWhiskerFrame(ChartPaintingContext context, int chartIndex, int seriesIndex, int dataPointIndex, ShapeProperties spPr,
            Rectangle boxRect,
            double upper, double lower, double q1, double q3, double median, double maxAxis, double minAxis)
        {
            SeriesEx series = GetGenericSeries(seriesIndex);
            // Builds the visible outline used when the series had no pen of its own: both whisker
            // caps, both stems, the Q3 and Q1 edges and the median line, all in a unit square laid
            // over the box.
            var dataPointShape = new DataPointShape(spPr, AutoShapeType.Custom, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint);
            var builder = FreeFormBuilder.Create(context.Worksheet, Rectangle.UnitSquare, new Size(1, 1));
            double yQ1;
            double yQ3;
            double yUpper;
            double yLower;
            // Each part is converted once, so all parts use the same axis mapping.
            yQ1 = GetChartExPaintY(q1, maxAxis, minAxis);
            yQ3 = GetChartExPaintY(q3, maxAxis, minAxis);
            yUpper = GetChartExPaintY(upper, maxAxis, minAxis);
            yLower = GetChartExPaintY(lower, maxAxis, minAxis);

            builder.AddPath(true, false);
            var node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(BOX_WHISKER_UPPER_LOWER_X, yLower));

            builder.AddNode(ref node);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X2, yLower);
            builder.AddNode(ref node);

            builder.AddPath(true, false);
            node.Location = new Point(0.5, yLower);
            builder.AddNode(ref node);
            node.Location = new Point(0.5, yQ1);
            builder.AddNode(ref node);
            builder.AddPath(true, false);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X, yUpper);
            builder.AddNode(ref node);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X2, yUpper);
            builder.AddNode(ref node);
            builder.AddPath(true, false);
            node.Location = new Point(0.5, yUpper);
            builder.AddNode(ref node);
            node.Location = new Point(0.5, yQ3);
            builder.AddNode(ref node);


            // The Q3 and Q1 edges are separate paths created with the second AddPath flag set,
            // unlike the cap, stem and median paths.
            builder.AddPath(true, true);
            node.Location = new Point(0, yQ3);
            builder.AddNode(ref node);
            node.Location = new Point(1, yQ3);
            builder.AddNode(ref node);
            builder.AddPath(true, true);
            node.Location = new Point(0, yQ1);
            builder.AddNode(ref node);
            node.Location = new Point(1, yQ1);
            builder.AddNode(ref node);

            // No median line is drawn when the median is NaN or infinite.
            if (!CoreRT.IsInfinityOrNaN(median))
            {
                var yMedian = GetChartExPaintY(median, maxAxis, minAxis);
                builder.AddPath(true, false);
                node.Location = new Point(0, yMedian);
                builder.AddNode(ref node);
                node.Location = new Point(1, yMedian);
                builder.AddNode(ref node);
                
            }
            // If the builder yields no shape, the frame is dropped and null is returned; the
            // caller checks for this.
            if (builder.ConvertToShape(dataPointShape, false, false, false) == null)
            {
                dataPointShape = null;
            }

            return dataPointShape;
        }

        /// <summary>
        /// Copies properties for invisible companion shapes. The outline becomes a transparent pen
        /// of the same width (1 when there was none), and/or the fill becomes transparent. A null
        /// input starts from new ShapeProperties.
        /// </summary>
        private ShapeProperties GetTransparentSpPr(ShapeProperties spPr, bool stroke, bool fill)
        {
            var transparentSpPr = spPr?.Clone(false) ?? new ShapeProperties(false);
            if (stroke)
            {
                var lineWidth = transparentSpPr._lineProperties?.Width ?? 1;
                transparentSpPr._lineProperties = new Pen(Brush.Transparent, lineWidth);
            }

            if (fill)
            {
                transparentSpPr._fill = Brush.Transparent;
            }

            return transparentSpPr;
        }

        // return (marker, outlier labels)
        private ValueTuple<DataPointShape, List<DataLabelShape>> PaintBoxWhisker(ChartPaintingContext context, IDrawingContext drawingContext,
            DataLabelsEx dataLabels,
            int chartIndex, int seriesIndex, IValueAxis valAxis, int catIndex, ref int dataPointIndex, Marker marker, ShapeProperties spPr,
            Rectangle boxRect, SeriesElementVisibilities visibility, double[] values, double upper, double lower, double q1, double q3,
            double median, double mean,
             double maxAxis, double minAxis)
        {
            // One flag covers both the mean marker label and all other labels. It is true only
            // when displayable labels were passed in.
            bool meanMarkerOrDataLabel = dataLabels != null;
            SeriesEx series = GetGenericSeries(seriesIndex);
            // labelShapes is created exactly when dataLabels is non-null, which is the only case
            // in which the label helpers add to it.
            List<DataLabelShape> labelShapes = meanMarkerOrDataLabel ? new List<DataLabelShape>() : null;
            // The body shape carries the series properties. Its outline path is built below, and
            // transparent children are added for the stems, the box and the individual values.
            var dataPointShape = new DataPointShape(spPr, AutoShapeType.Custom, chartIndex, seriesIndex, dataPointIndex,ChartElement.DataPoint);// bug 36735
            var builder = FreeFormBuilder.Create(context.Worksheet, Rectangle.UnitSquare, new Size(1, 1));
            // The pixel-row bitmap exists only when single values are shown, and
            // PaintBoxWhiskerValue is called only in those cases.
            IndexBitmap painted = (visibility & (SeriesElementVisibilities.NonOutliers | SeriesElementVisibilities.Outliers)) != 0 ? new IndexBitmap() : null;
            double yQ1;
            double yQ3;
            double yUpper;
            double yLower;
            yQ1 = GetChartExPaintY(q1, maxAxis, minAxis);
            yQ3 = GetChartExPaintY(q3, maxAxis, minAxis);
            yUpper = GetChartExPaintY(upper, maxAxis, minAxis);
            yLower = GetChartExPaintY(lower, maxAxis, minAxis);

            var node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(BOX_WHISKER_UPPER_LOWER_X, yLower));
            builder.AddPath(true, false);
            builder.AddNode(ref node);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X2, yLower);
            builder.AddNode(ref node);

            // Y grows downward, so yQ1 < yLower means Q1 lies above the lower whisker end and
            // there is a stem to draw. When they coincide, only the cap is drawn.
            if (yQ1 < yLower)
            {
                builder.AddPath(true, false);
                node.Location = new Point(0.5, yLower);
                builder.AddNode(ref node);
                node.Location = new Point(0.5, yQ1);
                builder.AddNode(ref node);
                // A zero-width transparent rectangle along the stem, with no point or category
                // index, is added as a child of the body.
                var emptySpPrShape = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, true), AutoShapeType.Rectangle, chartIndex, seriesIndex, -1, -1, double.NaN, ChartElement.DataPoint);
                double top = Math.Min(yQ1, yLower);
                double bottom = Math.Max(yQ1, yLower);
                emptySpPrShape.BoundsCore = new Rectangle(0.5, top, 0.5, bottom);
                dataPointShape.AddChild(emptySpPrShape);
            }

            builder.AddPath(true, false);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X, yUpper);
            builder.AddNode(ref node);
            node.Location = new Point(BOX_WHISKER_UPPER_LOWER_X2, yUpper);
            builder.AddNode(ref node);

            // Mirror case: the stem between Q3 and the upper whisker end.
            if (yQ3 > yUpper)
            {
                builder.AddPath(true, false);
                node.Location = new Point(0.5, yUpper);
                builder.AddNode(ref node);
                node.Location = new Point(0.5, yQ3);
                builder.AddNode(ref node);
                var emptySpPrShape = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, true), AutoShapeType.Rectangle, chartIndex, seriesIndex, -1, -1, double.NaN, ChartElement.DataPoint);
                double top = Math.Min(yUpper, yQ3);
                double bottom = Math.Max(yUpper, yQ3);
                emptySpPrShape.BoundsCore = new Rectangle(0.5, top, 0.5, bottom);
                dataPointShape.AddChild(emptySpPrShape);
            }
            
            // The box is one path: from Q3 left to Q3 right, down to Q1, and back to its start.
            builder.AddPath(true, true);
            node.Location = new Point(0, yQ3);
            builder.AddNode(ref node);
            node.Location = new Point(1, yQ3);
            builder.AddNode(ref node);
            node.Location = new Point(1, yQ1);
            builder.AddNode(ref node);
            node.Location = new Point(0, yQ1);
            builder.AddNode(ref node);

            node.Location = new Point(0, yQ3);
            builder.AddNode(ref node);
            // A transparent rectangle matching the box, also without a point index.
            var boxShape = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, true), AutoShapeType.Rectangle, chartIndex, seriesIndex, -1, -1, double.NaN, ChartElement.DataPoint);
            boxShape.BoundsCore = new Rectangle(0, yQ3, 1, yQ1);
            dataPointShape.AddChild(boxShape);


            if (!CoreRT.IsInfinityOrNaN(median))
            {
                var yMedian = GetChartExPaintY(median, maxAxis, minAxis);
                builder.AddPath(true, false);
                node.Location = new Point(0, yMedian);
                builder.AddNode(ref node);
                node.Location = new Point(1, yMedian);
                builder.AddNode(ref node);
            }
            bool showOutliers = (visibility & SeriesElementVisibilities.Outliers) != 0;
            bool showNonOutliers = (visibility & SeriesElementVisibilities.NonOutliers) != 0;

            // Values are visited in ascending order. Each one uses up a point index, whether it is
            // painted or not.
            for (var j = 0; j < values.Length; j++)
            {
                var originValue = values[j];

                // equalsPre and equalsNext pick the first copy of the lower whisker value and the
                // last copy of the upper one, so each end is drawn once however often it repeats.
                var equalsNext = j != values.Length - 1 && originValue == values[j + 1];
                var equalsPre = j != 0 && originValue == values[j - 1];

                // Values outside the whiskers are outliers, painted only when outliers are shown.
                if (originValue < lower || originValue > upper)
                {
                    if (showOutliers)
                    {
                        PaintBoxWhiskerValue(context, drawingContext, painted, dataPointShape, spPr, maxAxis, minAxis, originValue,
                            catIndex, dataLabels, labelShapes, series, chartIndex, seriesIndex, valAxis,dataPointIndex, boxRect);
                    }
                }
                else if (originValue == lower && !equalsPre)
                {
                    // The whisker end is labelled only when it differs from the median and reaches
                    // the box, matching GetDataLabelCount. Its anchor is the cap, from 0.35 to
                    // 0.65 across the box, in plot coordinates.
                    if (meanMarkerOrDataLabel && originValue!= median && lower <= q1)
                    {
                        var offsetLowerLoc = context.PlotAreaRect.ApplyRelative(new Rectangle(boxRect.X + BOX_WHISKER_UPPER_LOWER_X * boxRect.Width, yLower, boxRect.X + BOX_WHISKER_UPPER_LOWER_X2 * boxRect.Width, yLower));
                        PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, originValue, offsetLowerLoc, dataLabels, labelShapes);
                    }
                    // The cap line shape carries the point index, category and value of the
                    // whisker end.
                    var pointShape = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, false), AutoShapeType.Line, chartIndex, seriesIndex,dataPointIndex, catIndex, originValue, ChartElement.DataPoint);
                    pointShape.BoundsCore = new Rectangle(BOX_WHISKER_UPPER_LOWER_X, yLower, BOX_WHISKER_UPPER_LOWER_X2, yLower);
                    dataPointShape.AddChild(pointShape);
                }
                else if (originValue == upper && !equalsNext)
                {
                    // The same rules, for the upper end against Q3.
                    if (meanMarkerOrDataLabel && originValue != median && upper >= q3)
                    {
                        var offsetUpperLoc = context.PlotAreaRect.ApplyRelative(new Rectangle(boxRect.X + BOX_WHISKER_UPPER_LOWER_X * boxRect.Width, yUpper, boxRect.X + BOX_WHISKER_UPPER_LOWER_X2 * boxRect.Width, yUpper));
                        PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, originValue, offsetUpperLoc, dataLabels, labelShapes);
                    }
                    var pointShape = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, false), AutoShapeType.Line, chartIndex, seriesIndex,dataPointIndex, catIndex, originValue, ChartElement.DataPoint);
                    pointShape.BoundsCore = new Rectangle(BOX_WHISKER_UPPER_LOWER_X, yUpper, BOX_WHISKER_UPPER_LOWER_X2, yUpper);
                    dataPointShape.AddChild(pointShape);
                }
                else if (showNonOutliers)
                {
                    // Values inside the whiskers that are not whisker ends are painted only when
                    // non-outliers are shown.
                    PaintBoxWhiskerValue(context, drawingContext, painted, dataPointShape, spPr, maxAxis, minAxis, originValue,
                        catIndex, dataLabels, labelShapes, series, chartIndex, seriesIndex, valAxis, dataPointIndex, boxRect);
                }

                dataPointIndex++;
            }

            // After the values, Q1, the median, Q3 and the mean take the next four indexes. With 5
            // values starting at index 0, the values take 0 to 4, Q1 takes 5, the median 6, Q3 7
            // and the mean 8; the next category starts at 9.
            var q1Pnt = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, false), AutoShapeType.Line, chartIndex, seriesIndex,dataPointIndex, catIndex, q1, ChartElement.DataPoint);
            q1Pnt.BoundsCore = new Rectangle(0, yQ1, 1, yQ1);
            dataPointShape.AddChild(q1Pnt);

            if(meanMarkerOrDataLabel)
            {
                Rectangle originRect = new Rectangle(boxRect.Left, yQ1, boxRect.Right, yQ1);
                Rectangle offset = context.PlotAreaRect.ApplyRelative(originRect);
                PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, q1, offset, dataLabels, labelShapes);
            }

            dataPointIndex++;

            // The median's index is used up even when the median is NaN and nothing is drawn.
            if (!CoreRT.IsInfinityOrNaN(median))
            {
                var yMedian = GetChartExPaintY(median, maxAxis, minAxis);
                var medianPnt = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, false), AutoShapeType.Line, chartIndex, seriesIndex,dataPointIndex, catIndex, median, ChartElement.DataPoint);
                medianPnt.BoundsCore = new Rectangle(0, yMedian, 1, yMedian);
                dataPointShape.AddChild(medianPnt);

                if (meanMarkerOrDataLabel)
                {
                    Rectangle originRect = new Rectangle(boxRect.Left, yMedian, boxRect.Right, yMedian);
                    Rectangle offset = context.PlotAreaRect.ApplyRelative(originRect);
                    PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, median, offset, dataLabels, labelShapes);
                }
            }

            dataPointIndex++;
            var q3Pnt = new BoxWhiskerDataPointShape(GetTransparentSpPr(spPr, true, false), AutoShapeType.Line, chartIndex, seriesIndex, dataPointIndex, catIndex, q3, ChartElement.DataPoint);
            q3Pnt.BoundsCore = new Rectangle(0, yQ3, 1, yQ3);
            dataPointShape.AddChild(q3Pnt);
            if (meanMarkerOrDataLabel)
            {
                Rectangle originRect = new Rectangle(boxRect.Left, yQ3, boxRect.Right, yQ3);
                Rectangle offset = context.PlotAreaRect.ApplyRelative(originRect);
                PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, q3, offset, dataLabels, labelShapes);
            }

            dataPointIndex++;
            // Marker size in absolute units, after zoom.
            var markerSize = drawingContext.ZoomScale * BOX_WHISKER_MEAN_SIZE;

            // The mean marker is drawn only when the mean is finite and MeanMarker is on. Its
            // label also needs displayable labels.
            if (!CoreRT.IsInfinityOrNaN(mean) && (visibility & SeriesElementVisibilities.MeanMarker) != 0)
            {
                var yMean = GetChartExPaintY(mean, maxAxis, minAxis);
                // The marker starts at the box centre, X 0.5, at the mean's Y.
                var meanRect = new Rectangle(0.5, yMean, 0.5 + markerSize, yMean + markerSize);
                if (marker != null)
                {
                    // The marker shape carries the mean as its Value and is selectable.
                    var markerShape = marker.Paint(context, chartIndex, seriesIndex, dataPointIndex, new Size(markerSize, markerSize), false, drawingContext.ZoomScaleIncludeDpi(), null, catIndex);
                    markerShape.Selectable = true;
                    markerShape.IsAbsoluteSize = true;
                    markerShape.BoundsCore = meanRect;
                    markerShape.Value = mean; //bug 59809  刷新渲染效果输出进程也要同步传递shape的value 
                    markerShape.ShowSelection = true;
                    dataPointShape.AddChild(markerShape);
                }

                if (meanMarkerOrDataLabel)
                {
                    //data label
                    meanRect = context.PlotAreaRect.ApplyRelative(boxRect).ApplyRelative(meanRect);
                    // The mean label's anchor is a marker-sized square centred on the marker's
                    // position, after mapping through the plot area and the box.
                    var x = meanRect.X;
                    var y = meanRect.Y;
                    var offset = new Rectangle(x - markerSize / 2, y - markerSize / 2, x + markerSize / 2, y + markerSize / 2);
                    PaintBoxWhiskerDataLabel(context, drawingContext, series, seriesIndex, valAxis, catIndex, dataPointIndex, mean, offset, dataLabels, labelShapes);
                }
            }

            dataPointIndex++;
            // Returns null when the outline could not be built. Labels are returned only if at
            // least one was made.
            if (builder.ConvertToShape(dataPointShape, false, false, false) == null)
            {
                dataPointShape = null;
            }
            return (dataPointShape, (labelShapes != null && labelShapes.Count > 0) ? labelShapes : null);
        }

        /// <summary>
        /// Shared label painter for box-and-whisker points. An override for the point is merged
        /// with the series labels, and a deleted override suppresses the label. The category name
        /// is fetched only when the label shows it. Callers must pass a non-null labelShapes.
        /// </summary>
        private void PaintBoxWhiskerDataLabel(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int seriesIndex,
            IValueAxis valAxis,
            int catIndex, int dataPointIndex, double value,
             Rectangle dataPointRect, DataLabelsEx dataLabels, List<DataLabelShape> labelShapes)
        {
            PaintableDataLabel dataLabel;
            if (dataLabels.TryGet(dataPointIndex, out var overrideDataLabel))
            {
                dataLabel = overrideDataLabel.Merge(dataLabels);
            }
            else
            {
                dataLabel = dataLabels.GetDefaultPaintableDataLabel();
            }

            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);
            if (shouldPaintDataLabel && (overrideDataLabel == null || !overrideDataLabel.Deleted))
            {
                string label;
                if (dataLabel.ShowCategoryName || dataLabel.HasCategoryName())
                {
                    label = GetCategoryName(context, drawingContext, seriesIndex, catIndex, dataPointIndex, true);
                }
                else
                {
                    label = null; // Don't need category name any more.
                }
                var textShape = dataLabel.Paint(context, drawingContext, this, series, null, valAxis, null, seriesIndex, null, label, dataPointIndex, value, double.NaN);
                if (textShape != null)
                {
                    {
                         var dlSpPr = dataLabel.ShapeProperties;
                         var autoShapeType = dlSpPr != null ? dlSpPr._autoShapeType : AutoShapeType.Unspecified;
                         // An unspecified position resolves to Right here, through
                         // GetDataLabelPosition.
                         var dataLabelPosition = GetDataLabelPosition(dataLabel.DataLabelPosition, autoShapeType);
                         // Laid out against the given anchor, with Right preferred and the full
                         // plot width available.
                         textShape.Layout(context, drawingContext, this, dataLabelPosition, dataPointRect, Position.Right, new Size(context.PlotAreaRect.Width, 0), null, BOX_WHISKER_ADJUST_PADDING);

                        labelShapes.Add(textShape);
                    }
                }
            }
        }

        #endregion

        #region Histogram and Pareto

        /// <summary>
        /// Maps a value to a relative Y, with the axis maximum at 0 and the minimum at 1. On an
        /// axis from 0 to 100, value 25 gives 0.75. Values outside the axis give results below 0 or
        /// above 1. A zero-length axis is treated as length 1, so there is no division by zero.
        /// </summary>
        private double GetChartExPaintY(double value, double maxAxis, double minAxis)
        {
            if (maxAxis == minAxis)
            {
                maxAxis = minAxis + 1;
            }
            var value1 = (maxAxis - value) / (maxAxis - minAxis);
            return value1;
        }

        /// <summary>
        /// Paints one bar per histogram bin of the first visible series, from the zero line to the
        /// bin value, with labels in a separate layer.
        /// </summary>
        private Rectangle PaintHistogram(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var series = GetVisibleSeries(out var seriesIndex);
            var cd = series.ProcessedData;
            var dataPointCount = cd.PaintingDataPointCount;
            if (dataPointCount > 0)
            {
                var parentIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                
                var seriesShape = new SeriesShape(parentIndex, seriesIndex, null, AutoShapeType.Unspecified);

                DataLabelsEx dls = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                DataLabelLayerShape dataLabelLayerShape = null;

                if (dls != null && !dls.Displayable)
                {
                    dls = null;
                }

                if (dls != null)
                {
                    if (dataLabelLayerShape == null)
                    {
                        dataLabelLayerShape = new DataLabelLayerShape(parentIndex, seriesIndex);
                    }
                    else
                    {
                        dataLabelLayerShape.SeriesIndex = seriesIndex;
                    }
                }

                // Needs a value axis layout, whose range drives every bar height.
                var axisLayout = context.GetValueAxisLayout();
                var maxAxis = axisLayout.Max;
                var minAxis = axisLayout.Min;
                var lengthAxis = maxAxis - minAxis;

                var valAx = ((ChartObjectEx)context.ChartObject).PlotArea.GetValueAxis();
                var gapWidth = ((PlotAreaEx)context.ChartObject.PlotArea).GetCategoryAxis().GapWidth;
                var categoryWidth = 1.0 / dataPointCount;
                // intervalWidth first holds the slot width in absolute units, used only to choose
                // the bar width.
                var intervalWidth = categoryWidth * rect.Width;
                var width = intervalWidth / (1 + gapWidth) * gapWidth; // adjust gap width for painting 
                // When the gap would be under one unit but the slot is at least two wide, the bar
                // is the slot minus one unit; otherwise the gap width sets the bar. Example: 10
                // bins in a 500-wide rect give 50-unit slots. With GapWidth 0.5 the gap is about
                // 16.7, so the bar is 0.1 / 1.5, about 0.067 or 33.3 units. With GapWidth 0.01 the
                // gap is about 0.5, so the bar is 49 / 500 = 0.098.
                if (width < 1 && intervalWidth >= 2)
                {
                    intervalWidth = (intervalWidth - 1) / rect.Width;
                }
                else
                {
                    intervalWidth = categoryWidth / (1 + gapWidth);
                }

                // Excel modify the painting width up to point 
                var x = (categoryWidth - intervalWidth) / 2;

                // Relative Y of value 0, where bars start. An axis from 0 to 50 gives 1; an axis
                // from -10 to 50 gives 50 / 60, about 0.833.
                var dataMaxAxisY = lengthAxis == 0 ? 1 : axisLayout.Max / lengthAxis; // The relative position of lengthAxis=0 on Y axis  (0: top ; 1: bottom.)
                // Shared properties for points without their own, computed once on first use.
                var bdSpPr = (ShapeProperties)null;

                Rectangle itemRect = default;
                for (int i = 0; i < dataPointCount; i++)
                {
                    var item = cd.GetHistogramValue(i);

                    // NaN and infinite bins get nothing, but x still advances.
                    if (!CoreRT.IsInfinityOrNaN(item))
                    {
                        DataPointShape dataPointShape = null;
                        // A zero bin gets no bar, but its label can still be painted.
                        if (item != 0)
                        {
                            var dataPoint = series.GetDataPoint(i, false);
                            ShapeProperties spPr;
                            if (dataPoint != null && dataPoint.ShapeProperties != null)
                            {
                                spPr = GetDataPointSpPr(context, series, seriesIndex, i);
                            }
                            else
                            {
                                if (bdSpPr == null)
                                {
                                    bdSpPr = GetDataPointSpPr(context, series, seriesIndex, -1);
                                }
                                spPr = bdSpPr;
                            }

                            dataPointShape = new DataPointShape(spPr, AutoShapeType.Rectangle, parentIndex, seriesIndex, i);
                            seriesShape.AddChild(dataPointShape);
                        }

                        if (dls != null || dataPointShape != null)
                        {
                            double itemY;
                            // With a zero-length axis no scaling is possible. Y is set from fixed
                            // offsets to the single axis value, and values at that value sit at 1.
                            if (lengthAxis == 0)
                            {
                                if (item > maxAxis)
                                {
                                    itemY = item - (maxAxis + 1);
                                }
                                else if (item < minAxis)
                                {
                                    itemY = minAxis + 1 - item;
                                }
                                else
                                {
                                    itemY = 1;
                                }
                            }
                            else
                            {
                                itemY = (maxAxis - item) / lengthAxis;
                            }

                            // The rect spans from the base to the value's Y in either order, so
                            // negative bins hang below the zero line.
                            itemRect = new Rectangle(x, Math.Min(itemY, dataMaxAxisY), x + intervalWidth, Math.Max(itemY, dataMaxAxisY));
                            if(dataPointShape!=null)
                                dataPointShape.BoundsCore = itemRect;
                           
                        }
                        else
                        {
                            dataPointShape = null;
                            itemRect = Rectangle.Empty;
                        }

                        if (dls != null)
                        {
                            PaintableDataLabel dataLabel;
                            if (dls.TryGet(i, out var overrideDataLabel))
                            {
                                dataLabel = overrideDataLabel.Merge(dls);
                            }
                            else
                            {
                                dataLabel = dls.GetDefaultPaintableDataLabel();
                            }

                            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);

                            if (shouldPaintDataLabel && (overrideDataLabel == null || !overrideDataLabel.Deleted))
                            {
                                var dataLabelSpPr = dataLabel.ShapeProperties;
                                AutoShapeType autoShapeType = dataLabelSpPr != null ? dataLabelSpPr._autoShapeType : AutoShapeType.Unspecified;
                                var dataLabelPosition = GetDataLabelPosition(dataLabel.DataLabelPosition, autoShapeType);
                                // The bar's properties are passed to the label only when a bar
                                // exists and the label is not placed outside its end.
                                var textShape = dataLabel.Paint(context, drawingContext, this, series, valAx, valAx, null,
                                    seriesIndex, null, null,
                                    i, item, double.NaN,
                                    dataPointShape == null || dataLabelPosition == DataLabelPosition.OutsideEnd ? null : dataPointShape.ShapeProperties);
                                if (textShape != null)
                                {
                                    // ChartEx_柏拉图_柱状图样式与PPT一致
                                    var rect1 = rect.ApplyRelative(itemRect);
                                    // Placement prefers Top, with the plot width available.
                                    textShape.Layout(context, drawingContext, this, dataLabelPosition, rect1, Position.Top, new Size(context.PlotAreaRect.Width, 0), overrideDataLabel?.Layout, WATER_FALL_ADJUST_PADDING);


                                    dataLabelLayerShape.AddChild(textShape);
                                }
                            }
                        }
                    }

                    x += categoryWidth;
                }

                // The series shape is added first and the labels after, so labels follow bars in
                // child order.
                chartShape.AddChild(seriesShape);
                if(dataLabelLayerShape!=null)
                    chartShape.AddChild(dataLabelLayerShape);
            }

            return rect;
        }

        // Pareto line
        private void PaintParetoLine(ChartPaintingContext context, IDrawingContext drawingContext, int chartIndex, int seriesIndex,
            ChartElementShape chartShape, Rectangle rect)
        {
            // The Pareto line's data come from the histogram immediately before it, so the line is
            // expected at histogram index + 1.
            var series = GetGenericSeries(seriesIndex - 1); //起源于HistogramSeries
            var cd = series.ProcessedData;
            var dataPointCount = cd.PaintingDataPointCount;
            if (dataPointCount > 0)
            {
                var nextSeries = GetGenericSeries(seriesIndex);
                var worksheet = context.Worksheet;
                // Line styling comes from the Pareto line series itself.
                var spPr = GetDataPointSpPr(context, nextSeries, seriesIndex, -1);
                var seriesShape = new LineSeriesShape(chartIndex, seriesIndex, spPr, AutoShapeType.Custom);

                var marker = new Marker();
                // Nothing is drawn unless the bins sum to more than zero.
                var sum = cd.CalculateSum();
                if (sum > 0)
                {
                    // Uses the line's own axis layout if it has one, otherwise the value axis
                    // layout.
                    var axisLayout = context.GetAxisLayout(nextSeries.AxisId) ?? context.GetValueAxisLayout();
                    var maxAxis = axisLayout.Max;
                    var minAxis = axisLayout.Min;
                    var lengthAxis = maxAxis - minAxis;

                    var builder = FreeFormBuilder.Create(worksheet, Rectangle.UnitSquare, new Size(1, 1));
                    builder.AddPath(true, false);

                    //bug 37157 使用ChartEx_柏拉图_平均柱距分划确认柱子与标签分离值.xls演示偏移效果
                    var markerX = 1.0 / (dataPointCount * 2);
                    // Points sit at bin centres: with 4 bins, x is 0.125, 0.375, 0.625 and 0.875.
                    var pointX = 1.0 / dataPointCount;
                    double currentValue = 0;

                    //和柱状图subshape结构一致
                    var headlessSeriesShape = new ChartElementShape(ChartElement.Marker);
                    seriesShape.AddChild(headlessSeriesShape);
                    for (int i = 0; i < dataPointCount; i++)
                    {
                        var item = cd.GetHistogramValue(i); //起源于HistogramSeries
                        currentValue += item;
                        // Cumulative share: bins 5, 3 and 2 give 0.5, 0.8 and 1.0, which on a 0 to
                        // 1 axis are Y 0.5, 0.2 and 0.
                        var ratio = currentValue / sum;
                        var y1 = (maxAxis - ratio) / lengthAxis;

                        var x = markerX + i * pointX;
                        var node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(x, y1));
                        builder.AddNode(ref node);
                        // Each point gets a marker shape under the one container.
                        var dataPointShape = LineChart.PaintMarker(context, drawingContext, marker, chartIndex, seriesIndex, -1, x, y1);//marker绘制
                        headlessSeriesShape.AddChild(dataPointShape);
                    }
                    // The collected path becomes the line series' geometry.
                    builder.BuildCustomShapeProperties(seriesShape, Rectangle.UnitSquare, false);

                    chartShape.AddChild(seriesShape);
                }
            }
        }
        /// <summary>
        /// Widest outline among the positive points of the first visible series, used by the funnel
        /// to leave room for pens. Returns 0 when there is no visible series or no positive value.
        /// </summary>
        private double GetDataPointPenWidth(ChartPaintingContext context)
        {
            var series = GetVisibleSeries(out var seriesIndex);
            if (series == null)
            {
                return 0;
            }
            var cd = series.ProcessedData;
            var dataPointCount = cd.Count;
            double penWidth = 0;
            if (dataPointCount > 0)
            {
                var values = cd.Values;
                for (int i = 0; i < dataPointCount; i++)
                {
                    var item = values[i];
                    if (item > 0)
                    {
                        var pointSpPr = GetDataPointSpPr(context, series, seriesIndex, i);
                        penWidth = Math.Max(penWidth, pointSpPr._lineProperties?.Width ?? 0);
                    }
                }
            }
            return penWidth;
        }
        #endregion

        #region Funnel
        
        /// <summary>
        /// Paints one centred horizontal bar per positive value, from top to bottom, each as wide
        /// as its share of the largest value.
        /// </summary>
        private Rectangle PaintFunnel(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var series = GetVisibleSeries(out var seriesIndex);
            var cd = series.ProcessedData;
            var dataPointCount = cd.Count;
            if (dataPointCount > 0)
            {
                var parentIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                var seriesShape = new SeriesShape(parentIndex, seriesIndex, null, AutoShapeType.Unspecified);
                seriesShape.BoundsCore = Rectangle.UnitSquare;

                DataLabelsEx dls = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                DataLabelLayerShape dataLabelLayerShape = null;

                if (dls != null && !dls.Displayable)
                {
                    dls = null;
                }

                if (dls != null)
                {
                    if (dataLabelLayerShape == null)
                    {
                        dataLabelLayerShape = new DataLabelLayerShape(parentIndex, seriesIndex);
                    }
                    else
                    {
                        dataLabelLayerShape.SeriesIndex = seriesIndex;
                    }
                }
                var plotArea = (PlotAreaEx)context.ChartObject.PlotArea;
                
                var rect1 = context.PlotAreaRect;
                var chartWidth = rect1.Width;
              
                var catAxis = plotArea.GetCategoryAxis();
               
                // A missing category axis means no gap.
                var gapWidth = catAxis == null ? 0 : catAxis.GapWidth;
                var penWidth = GetDataPointPenWidth(context);
                // Pen width as a fraction of the plot's height and of its width.
                var adjustAY = penWidth / rect.Height; // double the pen width
                var adjustAX = penWidth / chartWidth;
                // One absolute unit as a fraction of the height, used as the minimum spacing.
                var categoryWidth = 1.0 / rect.Height;

                // adjust row
                var rowInterval = Math.Max(0, (1.0 - categoryWidth * dataPointCount) / dataPointCount);
                // rowInterval is the row height left after reserving one unit per row. A plot 300
                // high with 5 rows gives (1 - 5/300) / 5, about 0.197.
                var maxAxisY = 1.0;

                double intervalWidth;
                double width;
                double x;

                // Example with GapWidth 0.5, 5 rows and a height of 300: width = 1 / 5 / 1.5,
                // about 0.133, which is below rowInterval. Rows are therefore 0.2 apart and the
                // first bar starts at 0.033.
                if (gapWidth > 0)
                {
                    width = maxAxisY / dataPointCount / (1 + gapWidth); // 每行高度 width*gapWidth 为间隔宽度
                    if (width < rowInterval)
                    {
                        intervalWidth = width * (1 + gapWidth);
                        x = (intervalWidth - width) / 2;

                        // If the gap is thinner than a pen, the usable height shrinks by the
                        // shortfall. The rows are recomputed and shifted down by half the
                        // shortfall.
                        if (width * gapWidth < adjustAY)
                        {
                            var gap = (adjustAY - width * gapWidth);
                            maxAxisY -= gap;
                            width = maxAxisY / dataPointCount / (1 + gapWidth);
                            intervalWidth = width * (1 + gapWidth);
                            x = (intervalWidth - width) / 2 + gap / 2;
                        }
                    }
                    else
                    {
                        // Otherwise the gap falls back to one unit and the row height to
                        // rowInterval; gapWidth is overwritten here with that unit.
                        x = gapWidth = categoryWidth;
                        width = rowInterval;
                        intervalWidth = width + gapWidth;
                    }
                }
                else
                {
                    x = gapWidth = categoryWidth;
                    width = rowInterval;
                    intervalWidth = width + gapWidth;
                }

                var values = cd.Values;
                // Holds the largest value, not a total; bar widths are relative to it.
                double sum = CalcHelper.Max(values);
                for (int i = 0; i < dataPointCount; i++)
                {
                    var item = values[i];
                    // Non-positive values get no bar but still take a row.
                    if (item > 0)
                    {
                        var spPr = GetDataPointSpPr(context, series, seriesIndex, i);

                        var dataPointShape = new DataPointShape(spPr, AutoShapeType.Rectangle, plotArea.GetChartIndex(this), seriesIndex, i);

                        // Each side is inset by half the missing share. With a largest value of
                        // 100, a value of 40 gives 0.3, so the bar spans 0.3 to 0.7 minus one
                        // unit. The largest value is inset by half a pen width, capped at 0.5
                        // minus one unit.
                        var adjustX = Math.Max(Math.Min(adjustAX / 2, 0.5 - 1.0 / chartWidth), (sum - item) / sum / 2);
                        var max = Math.Max(0.5, 1 - adjustX - 1.0 / chartWidth);
                        dataPointShape.BoundsCore = new Rectangle(adjustX, x, max, x + width);
                        dataPointShape.AutoDetectAntiAlias = true;
                        seriesShape.AddChild(dataPointShape);

                        if (dls != null)
                        {
                            PaintableDataLabel dataLabel;
                            if (dls.TryGet(i, out var overrideDataLabel))
                            {
                                dataLabel = overrideDataLabel.Merge(dls);
                            }
                            else
                            {
                                dataLabel = dls.GetDefaultPaintableDataLabel();
                            }

                            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);
                            if (shouldPaintDataLabel && (overrideDataLabel == null || !overrideDataLabel.Deleted))
                            {
                                string label;
                                if (dataLabel.ShowCategoryName || dataLabel.HasCategoryName())
                                {
                                    label = GetCategoryName(context, drawingContext, seriesIndex, i, i, true);
                                }
                                else
                                {
                                    label = null; // Don't need category name any more.
                                }
                                var textShape = dataLabel.Paint(context, drawingContext, this, series, null, null, null,
                                    seriesIndex, null, label,
                                    i, item, double.NaN, dataPointShape.ShapeProperties);
                                if (textShape != null)
                                {
                                    // Labels are centred on their bar and kept only when they fit
                                    // entirely inside it.
                                    Rectangle offsetRectToFitModel = rect1.ApplyRelative(dataPointShape.BoundsCore);
                                    textShape.Layout(context, drawingContext, this, DataLabelPosition.Center, offsetRectToFitModel, Position.None, new Size(rect1.Width, 0),
                                      overrideDataLabel?.Layout);
                                    Rectangle offsetRect = rect1.ApplyRelative(textShape.BoundsCore);
                                    if (offsetRectToFitModel.ContainsRectangle(ref offsetRect))
                                    {
                                        dataLabelLayerShape.AddChild(textShape);
                                    }

                                }
                            }
                        }
                    }

                    //数据填充间隔
                    x += intervalWidth;
                }

                chartShape.AddChild(seriesShape);
                // The label layer is added only when at least one label fitted.
                if (dataLabelLayerShape != null && dataLabelLayerShape.ChildCount > 0)
                    chartShape.AddChild(dataLabelLayerShape);
            }

            return rect;
        }

        #endregion

        #region RegionMap

        private Rectangle PaintRegionMap(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            return rect;
        }

        #endregion

        #region Sunburst

        /// <summary>
        /// Recursively paints one level of the category hierarchy over the range from start to end.
        /// Each run that CanMergeWithPrevious groups becomes one arc, whose children are painted
        /// one ring further out. Returns whether anything was painted at this level; callers store
        /// that in context.PaintingInnerLevel.
        /// </summary>
        private bool PaintSunburst(ChartPaintingContext context, IDrawingContext drawingContext, SeriesEx series, ChartData chartData,
            Shape seriesShape, int seriesIndex,
            double[] values, double[] prefixSum, double sum, int paintingLevel, int dataLevel,
            int start, int end, int segmentIndex, int parentPointIndex, 
            DataLabelsEx dataLabels, List<(DataLabelShape, double, double, ManualLayout, int)> dataLabelInfos, int[] sortedIndexes)
        {
            // Past the last category level there is nothing to paint.
            if (dataLevel == chartData.ProcessedCategoryLevelCount)
            {
                return false;
            }

            // Container for the current ring. Painting level and data level differ once levels
            // have been skipped.
            var currentSeriesShape = seriesShape._childShapes._innerArray[paintingLevel];

            var currentIndex = start;
            var paintingFinished = false;
            for (int i = start; i <= end; i++)
            {
                // sunburst removes nested and single level category by default
                var mergeWithNext = i < end && chartData.CanMergeWithPrevious(currentIndex, dataLevel, i + 1);
                // A group closes at i when the next index does not merge with it.
                if (!mergeWithNext) // no merge with Next
                {
                    var category = chartData.GetCategoryValue(i, dataLevel);
                    
                    // A group with no category text at this level is passed through: the next data
                    // level is painted into the same ring. If that paints nothing, the group is
                    // dropped.
                    if (category == null && chartData.GetCategoryValue(currentIndex, dataLevel) == null)
                    {
                        // nested only one level, skip
                        context.PaintingInnerLevel = PaintSunburst(context, drawingContext, series, chartData, seriesShape, seriesIndex, values, prefixSum, sum,
                            paintingLevel, dataLevel + 1, currentIndex, i, segmentIndex, parentPointIndex, dataLabels, dataLabelInfos, sortedIndexes);
                        if (!context.PaintingInnerLevel)
                        {
                            currentIndex = i + 1;
                            continue;
                        }
                    }
                    else
                    {
                        // sortedIndexes maps the traversal index to a position in values and
                        // prefixSum.
                        var dpValue = values[sortedIndexes[i]];
                        var mergeWithPrevious = chartData.CanMergeWithPrevious(currentIndex, dataLevel, i);
                        // A single point that is not positive is skipped by moving the group start
                        // one step.
                        if (dpValue <= 0 && !mergeWithPrevious)
                        {
                            currentIndex++;
                            continue;
                        }

                        var start1 = currentIndex;
                        var end1 = i;
                        var min = int.MaxValue;
                        var max = int.MinValue;
                        for (int j = start1; j <= end1; j++)
                        {
                            min = Math.Min(sortedIndexes[j], min);
                            max = Math.Max(sortedIndexes[j], max);
                        }

                        // The group covers positions min to max, so its total is a prefix-sum
                        // difference. Prefix sums 50, 80, 100 with min 1 and max 2 give 50.
                        var value = min == 0 ? prefixSum[max] : prefixSum[max] - prefixSum[min - 1];
                        // A group summing to zero gets no arc.
                        if (value == 0)
                        {
                            currentIndex = end1 + 1;
                            continue;
                        }

                        // Angles are in degrees, starting at 270 and decreasing with the share
                        // already covered; negative results wrap by adding 360. Values 50, 30 and
                        // 20 give arcs from 270 to 90, from 90 to 342, and from 342 to 270.
                        var startAngle = 270 - (prefixSum[min] - values[min]) / sum * 360;
                        if (startAngle < 0) //左上角开始
                        {
                            startAngle += 360;
                        }

                        // Degrees are scaled linearly onto the adjustment range, with 360 mapping
                        // to 2.1599999e+07. The start angle goes into adjustment 1 and the end
                        // angle into adjustment 0.
                        var sweepAngle = startAngle / 360 * 2.1599999e+07;
                        var endAngle = 270 - prefixSum[max] / sum * 360;
                        if (endAngle < 0)
                        {
                            endAngle += 360;
                        }

                        // A small offset keeps the start and end angles distinct.
                        if (endAngle == startAngle)
                        {
                            endAngle += 0.01;
                        }

                        var offsetAngle = endAngle / 360 * 2.1599999e+07;
                        // Original category index of the arc, used for its point, its override
                        // label and its properties.
                        var originIndex = chartData.GetSourceCategoryIndex(i, dataLevel);
                        var seriesPoint = series.GetDataPoint((int)originIndex, false);

                        // Top-level arcs become the parent point for their descendants.
                        if (paintingLevel == 0)
                        {
                            parentPointIndex = (int)originIndex;
                        }

                        // A point without its own properties takes those of the nearest ancestor
                        // that has them. segmentIndex, the count of top-level groups, is the
                        // colour index, so each top-level branch shares one colour.
                        var spPr = GetDataPointSpPr(context, series, seriesIndex, seriesPoint != null ? (int)originIndex : parentPointIndex, segmentIndex);
                        var plotArea = context.ChartObject.PlotArea;
                        var sunburstPoint = new SunBurstDataPointShape(spPr, AutoShapeType.BlockArc, plotArea.GetChartIndex(this), seriesIndex,
                            (int)originIndex, currentIndex, dataLevel);
                        sunburstPoint.CustomSpPr = seriesPoint != null;
                        sunburstPoint.BeginIndex = currentIndex;
                        sunburstPoint.EndIndex = end1;

                        sunburstPoint.SetAdjustmentValue(0, offsetAngle);
                        sunburstPoint.SetAdjustmentValue(1, sweepAngle);
                        sunburstPoint.BoundsCore = Rectangle.UnitSquare;

                        currentSeriesShape.AddChild(sunburstPoint);

                        // Children span the same range, one ring and one data level further out.
                        context.PaintingInnerLevel = PaintSunburst(context, drawingContext, series, chartData, seriesShape, seriesIndex, values, prefixSum, sum,
                            paintingLevel + 1,
                            dataLevel + 1, currentIndex, end1, segmentIndex, seriesPoint != null ? (int)originIndex : parentPointIndex, dataLabels, dataLabelInfos, sortedIndexes);
                        // Arcs with painted children carry NaN as their value; leaf arcs carry the
                        // value at position min.
                        sunburstPoint.Value = context.PaintingInnerLevel ? Double.NaN : values[min];
                        if (dataLabels != null)
                        {
                            PaintableDataLabel dataLabel;
                            // Override labels are looked up at originIndex - 1.
                            if (dataLabels.TryGet((int)originIndex - 1, out var overrideDataLabel))
                            {
                                dataLabel = overrideDataLabel.Merge(dataLabels);
                            }
                            else
                            {
                                dataLabel = dataLabels.GetDefaultPaintableDataLabel();
                            }

                            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);
                            if (shouldPaintDataLabel && (overrideDataLabel == null || !overrideDataLabel.Deleted))
                            {
                                string label = null;
                                if (dataLabel.ShowCategoryName || dataLabel.HasCategoryName())
                                {
                                    // With UseCornerAsRoot, a group without text at this level
                                    // takes its label from level 0.
                                    if (chartData.UseCornerAsRoot && category == null && currentIndex > 0)
                                    {
                                        label = chartData.GetCategoryValue(currentIndex, 0);
                                    }
                                    else
                                    {
                                        label = chartData.GetCategoryValue(currentIndex, dataLevel);
                                    }
                                }
                                var textShape = dataLabel.Paint(context, drawingContext, this, series, null, null, null,
                                    seriesIndex, null, label,
                                    (int)originIndex, values[min], double.NaN, sunburstPoint.ShapeProperties);
                                // Labels are not laid out here. The text shape, the two angles and
                                // the painting level are queued for the caller.
                                dataLabelInfos?.Add((textShape, endAngle, startAngle, overrideDataLabel?.Layout, paintingLevel));
                            }
                        }
                    }

                    // Only top-level groups advance the colour segment.
                    if (paintingLevel == 0)
                    {
                        segmentIndex++;
                    }

                    paintingFinished = true;

                    currentIndex = i + 1;
                }
            }
            return paintingFinished;
        }

        /// <summary>
        /// Prepares the values for the recursive painter, sizes one ring per non-empty level, and
        /// places the queued labels along their arcs.
        /// </summary>
        private Rectangle PaintSunburst(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var series = GetVisibleSeries(out var seriesIndex);
            var cd = series.ProcessedData;
            var dataPointCount = cd.PaintingDataPointCount;
            if (dataPointCount > 0)
            {
                var parentIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                DataLabelsEx dataLabels = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                DataLabelLayerShape dataLabelLayerShape = null;

                if (dataLabels != null && !dataLabels.Displayable)
                {
                    dataLabels = null;
                }

                if (dataLabels != null)
                {
                    if (dataLabelLayerShape == null)
                    {
                        dataLabelLayerShape = new DataLabelLayerShape(parentIndex, seriesIndex);
                    }
                    else
                    {
                        dataLabelLayerShape.SeriesIndex = seriesIndex;
                    }
                }
                var dataLabelInfos = dataLabelLayerShape == null ? null : new List<(DataLabelShape, double, double, ManualLayout, int)>();

                // Cloned because non-finite and negative values are set to zero below.
                var values = ArrayHelper.Clone(cd.Values);

                // If no value is positive, nothing is painted.
                var minIndex = FindLastPositiveValueInDescArray(values);
                if (minIndex < 0)
                {
                    return rect;
                }

                var prefixSum = new double[dataPointCount + 1];
                var sortedIndexes = new int[dataPointCount];

                for (int i = 0; i < dataPointCount; i++)
                {
                    if (CoreRT.IsInfinityOrNaN(values[i]) || values[i] < 0)
                    {
                        values[i] = 0;
                    }
                    // Running total: values 50, 30 and 20 give 50, 80 and 100.
                    prefixSum[i] = i > 0 ? prefixSum[i - 1] + values[i] : values[i];
                    // Inverse mapping from source point index to processed position.
                    sortedIndexes[cd.GetSourceDataPointIndex(i)] = i;
                }

                // Total of all values; the angles are shares of it.
                var sum = prefixSum[dataPointCount - 1];

                
                var shapeSunburst = new SunBurstSeriesShape(parentIndex, seriesIndex);

                // One container per category level, in painting-level order.
                for (int i = 0, n = cd.ProcessedCategoryLevelCount; i < n; i++)
                {
                    shapeSunburst.AddChild(new ChartElementShape());
                }

                // maxLineWidth will hold the widest outline. The call below starts at ring 0, data
                // level 0 and segment 0, over positions 0 to dataPointCount - 1.
                var maxLineWidth = 0.0;
                // sunburst removes nested and single level category by default
                PaintSunburst(context, drawingContext, series, cd, shapeSunburst, seriesIndex, values, prefixSum, sum, 0, 0,
                    0, dataPointCount - 1, 0, 0, dataLabels, dataLabelInfos, sortedIndexes);

                var seriesCount = 0;
                var childSeriesShapeCount = shapeSunburst.ChildCount;
                // With UseCornerAsRoot two rings are assumed; otherwise each level that received
                // arcs counts as a ring.
                if (cd.UseCornerAsRoot)
                {
                    seriesCount = 2;
                }
                else
                {
                    for (int i = 0; i < childSeriesShapeCount; i++)
                    {
                        if (shapeSunburst.GetChildShape(i).ChildCount > 0)
                        {
                            seriesCount++;
                        }
                    }
                }

                // Radii are in units of the full diameter. With 2 rings, the hole gets 1/3 and the
                // rings share 2/3.
                var defaultRadiusRatio = 1.0 / (seriesCount + 1);
                var maxRadiusRatio = 1 - defaultRadiusRatio;
                
                Dictionary<int, double> shapeMeanSizes = new Dictionary<int, double>();
                for (int j = 0; j < childSeriesShapeCount; j++)
                {
                    var subSeriesShape = shapeSunburst.GetChildShape(j);
                    // Inner rings are inset. With 2 rings, ring 0 gets shapeScale 1/3 and bounds
                    // from 1/6 to 5/6, while ring 1 gets the full square. fullRadius is then 0.5
                    // for ring 0 and 1/3 for ring 1: each ring's thickness relative to its own
                    // bounds.
                    var shapeScale = (seriesCount - j - 1) * maxRadiusRatio / (seriesCount);
                    var offset = shapeScale / 2;
                    subSeriesShape.BoundsCore = new Rectangle(offset, offset, 1 - offset, 1 - offset);
                    var childCount = subSeriesShape.ChildCount;
                    var fullRadius = maxRadiusRatio / (seriesCount) / (1 - shapeScale);
                    // Middle of ring j as a fraction of the diameter: 0.5 for ring 0 and 5/6 for
                    // ring 1 with 2 rings. Used to place labels.
                    var meanWidth = defaultRadiusRatio + (1 - defaultRadiusRatio) / seriesCount * (j + 1) - (1 - defaultRadiusRatio) / seriesCount / 2;
                    shapeMeanSizes.Add(j, meanWidth);

                    for (int i = 0; i < childCount; i++)
                    {
                        var childShape = subSeriesShape.GetChildShape(i);
                        var spPr = childShape.ShapeProperties;
                        if (spPr._lineProperties != null)
                        {
                            maxLineWidth = Math.Max(maxLineWidth, spPr._lineProperties.Width);
                        }
                        // The thickness goes into adjustment 2, scaled by 50000.
                        childShape.SetAdjustmentValue(2, fullRadius * 50000); // 2022_12_26 ChartEx_旭日图_环与环之间最大留白取决于最后一个系列数据点的宽度.xlsx
                    }
                }

                // The chart is a centred square whose side is the shorter side minus the widest
                // outline. If that is negative, nothing is added.
                var minChartSize = Math.Min(rect.Width, rect.Height);

                minChartSize = minChartSize - maxLineWidth;
                if (!(minChartSize < 0) )
                {
                    // Margins, for example: 400 by 300 with no outline gives a 300 square, an x
                    // margin of 50 / 400 = 0.125, and a y margin of 0.
                    var awayFromXRatio = (rect.Width - minChartSize) / 2 / rect.Width;
                    var awayFromYRatio = (rect.Height - minChartSize) / 2 / rect.Height;

                    shapeSunburst.BoundsCore = new Rectangle(awayFromXRatio, awayFromYRatio, 1 - awayFromXRatio, 1 - awayFromYRatio);
                    shapeSunburst.ClipToBounds = false;  //bug 59999 旭日图命中区域剪裁
                    chartShape.AddChild(shapeSunburst);

                    if (dataLabelInfos != null)
                    {
                        var n = dataLabelInfos.Count;
                        for (int i = 0; i < n; i++)
                        {
                            var (textShape, startAngle, endAngle, manualLayout, level) = dataLabelInfos[i];
                            var center = new Point(rect.Width / 2, rect.Height / 2);
                            var shapeMeanSize = shapeMeanSizes[level];
                            // The label radius scales the ring's middle to the square, minus the
                            // outline.
                            var meanSize = minChartSize * (shapeMeanSize - maxLineWidth / minChartSize);
                            // Midpoint of the arc. Adding 360 when the second angle is not larger
                            // keeps an arc that crosses 0 together: 342 and 18 give 360.
                            var sourcAngle = (startAngle + (endAngle > startAngle ? endAngle : endAngle + 360)) / 2;
                            var angle = GeometryHelper.ToRadians(sourcAngle);
                            // Rotates a point that lies meanSize / 2 to the right of the centre by
                            // the midpoint angle.
                            var originPointPosition = GeometryHelper.Rotate(center, new Point(center.X + meanSize / 2, center.Y), angle);
                            var positionX = rect.X + (originPointPosition.X + originPointPosition.X) / 2;
                            var positionY = rect.Y + (originPointPosition.Y + originPointPosition.Y) / 2;
                            // Keeps text upright. The angle turns by 180, turns again when it
                            // would read upside down, and is brought into the range -90 to 90. A
                            // midpoint of 45 gives 45; a midpoint of 135 gives -45.
                            var rotationAngle = (sourcAngle + 180) % 360;
                            if (rotationAngle >= 90 && rotationAngle <= 270)
                            {
                                rotationAngle += 180;
                            }
                            while (rotationAngle > 90)
                            {
                                rotationAngle = -(180 - rotationAngle);
                            }
                            textShape.TextShape._shapeProperties._transform2D.Rotation = rotationAngle;

                            var chartBoarder = Math.Min(context.PlotAreaRect.Width, context.PlotAreaRect.Height);
                            // A label may be as large as one ring's thickness, in plot units.
                            var rotate = chartBoarder / 2 * (1 - defaultRadiusRatio) / (seriesCount);
                            textShape.Layout(context, drawingContext, this, DataLabelPosition.Center, new Rectangle(positionX, positionY, positionX, positionY),
                                Position.None, new Size(rotate, rotate), manualLayout);

                            // Arc length at the ring's middle. A label taller than this is
                            // dropped.
                            double renderInnerSize = shapeMeanSize * chartBoarder / 2 * GeometryHelper.ToRadians(Math.Abs(endAngle - startAngle));
                            
                            var textShapRect = context.PlotAreaRect.ApplyRelative(textShape.BoundsCore);
                            var textShapeRect1 = textShapRect.ApplyRelative(textShape.TextShape.BoundsCore);
                            if (!(renderInnerSize < textShapeRect1.Height))
                            {
                                {
                                    dataLabelLayerShape.AddChild(textShape);
                                }

                            }
                        }
                    }

                    if (dataLabelLayerShape != null)
                        chartShape.AddChild(dataLabelLayerShape);
                }
            }

            return rect;
        }
        
        /// <summary>
        /// Adds points without custom properties first and points with them after, so customised
        /// points come later in child order. The order within each group is kept.
        /// </summary>
        private void AddDataPointShapes(Shape seriesShape, List<DataPointShape> dataPointShapes)
        {
            var originDataPointCount = dataPointShapes.Count;
            var staticCount = 0;
            for (int i = 0; i < originDataPointCount; i++)
            {
                var dps = dataPointShapes[i];
                if (!dps.CustomSpPr)
                {
                    seriesShape.AddChild(dps);
                    staticCount++;
                }
            }

            // 没有点显示后显示
            if (staticCount < originDataPointCount)
            {
                for (int i = 0; i < originDataPointCount; i++)
                {
                    var dps = dataPointShapes[i];
                    if (dps.CustomSpPr)
                    {
                        seriesShape.AddChild(dps);
                    }
                }
            }
        }

        /// <summary>
        /// Sunburst, treemap and waterfall colour by point index. Other layouts use one less than
        /// the processed data's GetPositiveValueCount for the point.
        /// </summary>
        private protected override int GetVaryColorIndex(Series series, int dataPointIndex)
        {
            SeriesEx seriesEx = (SeriesEx)series;
            SeriesLayout layout = seriesEx.SeriesLayout;
            switch (layout)
            {
                case SeriesLayout.Sunburst:
                case SeriesLayout.TreeMap:
                case SeriesLayout.Waterfall:
                    return dataPointIndex;
            }

            return seriesEx.ProcessedData.GetPositiveValueCount(dataPointIndex) - 1;
        }

        /// <summary>
        /// Scans from the end for the last value above zero, which in a descending array is the
        /// smallest positive value. {9, 4, 0, -1} gives 1; no positive value gives -1.
        /// </summary>
        private int FindLastPositiveValueInDescArray(double[] values)
        {
            int i = values.Length - 1;
            for (; i >= 0; i--)
            {
                double value = values[i];
                if (value > 0 && !double.IsNaN(value))
                {
                    break; // Found
                }
            }

            return i;
        }

        #endregion

        #region Treemap

        /// <summary>
        /// Lays out positive values, largest first, by repeatedly splitting a rectangle in two
        /// along its longer side. Each part gets the same share of the area as its items have of
        /// the values.
        /// </summary>
        private Rectangle PaintTreeMap(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            var series = GetVisibleSeries(out var seriesIndex);
            var cd = series.ProcessedData;
            var dataPointCount = cd.PaintingDataPointCount;
            if (dataPointCount > 0)
            {
                var treeShape = new TreeMapSeriesShape(context.ChartObject.PlotArea.GetChartIndex(this), seriesIndex, null, AutoShapeType.Unspecified);
                treeShape.BoundsCore = Rectangle.UnitSquare;

                DataLabelsEx dataLabels = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                if (dataLabels != null && !dataLabels.Displayable)
                {
                    dataLabels = null;
                }

                var values = cd.Values;
                int count = cd.GetSourceValueCount();

                var ownerWorkbook = context.Worksheet._workbook;
                var theme = ownerWorkbook.Theme;

                var style = context.ChartObject.Style;
                var colorStyle = context.ChartObject.ColorStyle;

                var availableRect = rect; // a place in which PaintRect is laid on
                double longEdge = Math.Max(rect.Width, rect.Height);

                // Works in a space whose long edge is 1: a 400 by 200 rect gives a totalRect of 1
                // by 0.5.
                var scaleX = rect.Width / longEdge;
                var scaleY = rect.Height / longEdge;
                Rectangle totalRect = new Rectangle(0, 0, scaleX, scaleY);
                // Pending ranges, each with the rectangle reserved for it.
                var intervalList = new Stack<TupleCore<int, int, Rectangle>>();
            
                var maxLineWidth = 0.0;
                int maxIndex;
                double splitSize;
                
                // Only values up to the last positive one are laid out; with none, nothing is
                // painted.
                var index = FindLastPositiveValueInDescArray(values);
                if (index < 0)
                {
                    return rect;
                }

                int intervalStart = 0;
               
                List<DataPointShape> dataPointShapes = new List<DataPointShape>();
                Rectangle offset = context.PlotAreaRect;

                int[] sourceCategoryIndexes = null;
                // When the chart object has no legend, colour indexes skip non-positive raw
                // values: raw 5, 0, 3 maps point 0 to 0 and point 2 to 1. With a legend, the point
                // index is used directly.
                bool isLegendHidden = context.ChartObject.Legend != null;
                if (!isLegendHidden)
                {
                    var nonZeroIndex = 0;
                    sourceCategoryIndexes = new int[dataPointCount];
                    
                    for (int i = 0; i < dataPointCount; i++)
                    {
                        var value = cd.GetRawValue(i);
                        if (value <= 0)
                        {
                            nonZeroIndex++;
                        }
                        else
                        {
                            sourceCategoryIndexes[i] = i - nonZeroIndex;
                        }
                    }
                }

                while (true)
                {
                    // A one-item range takes the whole rectangle. Longer ranges are split where
                    // the weighted sums of the two halves balance.
                    if (intervalStart == index)
                    {
                        maxIndex = intervalStart;
                        splitSize = 1;
                    }
                    else
                    {
                        //find perfect rect
                        maxIndex = TreemapSplit(values, intervalStart, index, 0.5, out splitSize);
                    }

                    var x = totalRect.Left;
                    var y = totalRect.Top;
                    var width = totalRect.Width;
                    var height = totalRect.Height;
                    // A wider rectangle is cut vertically and a taller one horizontally. The first
                    // part gets splitSize of the length, and the rest is pushed on the stack if
                    // items remain.
                    if (width > height)
                    {
                        var maxWidth = width * splitSize;
                        availableRect = new Rectangle(x, y, x + maxWidth, totalRect.Bottom);
                        if (maxIndex != index)
                        {
                            intervalList.Push(new TupleCore<int, int, Rectangle>(maxIndex + 1, index,
                                new Rectangle(availableRect.Right, totalRect.Top, totalRect.Right, totalRect.Bottom)));
                        }
                    }
                    else
                    {
                        var maxHeight = height * splitSize;
                        availableRect = new Rectangle(x, y, totalRect.Right, y + maxHeight);
                        if (maxIndex != index)
                        {
                            intervalList.Push(new TupleCore<int, int, Rectangle>(maxIndex + 1, index,
                                new Rectangle(totalRect.Left, availableRect.Bottom, totalRect.Right, totalRect.Bottom)));
                        }
                    }

                    // When the first part holds only one item, it is painted; otherwise that part
                    // is split again.
                    if (maxIndex == intervalStart)
                    {
                        //Render values[maxIndex]

                        var originIndex = cd.GetSourceDataPointIndex(maxIndex);
                        var categoryIndex = isLegendHidden ? originIndex : sourceCategoryIndexes[originIndex];
                        // Colour follows categoryIndex, while the point's identity follows
                        // originIndex.
                        var dataSpPr = GetDataPointSpPr(context, series, seriesIndex, categoryIndex);
                        var chartObject = context.ChartObject;
                        var plotArea = chartObject.PlotArea;
                        DataPointShape pointShape = new DataPointShape(dataSpPr, AutoShapeType.Rectangle,
                            plotArea.GetChartIndex(this), seriesIndex, originIndex);
                      
                        // Marks points that have their own properties, for AddDataPointShapes.
                        pointShape.CustomSpPr = ((SeriesEx)series).GetDataPoint(originIndex, false) != null;
                        pointShape.BoundsCore = availableRect;
                        // Inserting at the source index keeps the list close to source order.
                        if (originIndex < dataPointShapes.Count)
                        {
                            dataPointShapes.Insert(originIndex, pointShape);
                        }
                        else
                        {
                            dataPointShapes.Add(pointShape);
                        }

                        // The widest outline is used to shrink the layout afterwards.
                        var lineWidth = dataSpPr._lineProperties != null ? dataSpPr._lineProperties.Width : 0;
                        if (lineWidth > maxLineWidth)
                        {
                            maxLineWidth = lineWidth;
                        }

                        if (dataLabels != null)
                        {
                            PaintableDataLabel dataLabel;
                            if (dataLabels.TryGet(originIndex, out var overrideDataLabel))
                            {
                                dataLabel = overrideDataLabel.Merge(dataLabels);
                            }
                            else
                            {
                                dataLabel = dataLabels.GetDefaultPaintableDataLabel();
                            }

                            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);
                            if (shouldPaintDataLabel && (overrideDataLabel == null || !overrideDataLabel.Deleted))
                            {
                                string label = null;
                                if (dataLabel.ShowCategoryName || dataLabel.HasCategoryName())
                                {
                                    label = GetCategoryName(context, drawingContext, seriesIndex, originIndex, originIndex, true);
                                }
                                var textShape = dataLabel.Paint(context, drawingContext, this, series, null, null, null,
                                    seriesIndex, null, label,
                                    originIndex, values[maxIndex], double.NaN);
                                if (textShape != null)
                                {
                                    // Layout happens after resizing, so the override layout is
                                    // parked in Data until then.
                                    textShape.Data = overrideDataLabel?.Layout;
                                    pointShape.AddChild(textShape);
                                }
                            }
                        }

                        // An empty stack means every range has its rectangle.
                        if (intervalList.Count <= 0)
                        {
                            // All data have been painted
                            break;
                        }

                        var interval = intervalList.Pop();
                        intervalStart = interval.Item1;
                        index = interval.Item2;
                        totalRect = interval.Item3;
                    }
                    else
                    {
                        // Continues with the first part only; the remainder was already pushed.
                        index = maxIndex;
                        totalRect = new Rectangle(x, y, availableRect.Right, availableRect.Bottom);
                    }
                }

                AddDataPointShapes(treeShape, dataPointShapes);

                var treeShapeWidth = rect.Width;
                var treeShapeHeight = rect.Height;

                //Extend the valid area of the graph hit
                var adjustBounds = maxLineWidth / 2;
                // Converts back from long-edge units to fractions of each side, shrunk by the
                // widest outline and offset by half of it. For 400 by 200 with outline 4: offsets
                // 0.005 and 0.01, factors 0.99 and 1.96. So x from 0 to 1 becomes 0.005 to 0.995,
                // and y from 0 to 0.5 becomes 0.01 to 0.99.
                var xAdjust = adjustBounds / treeShapeWidth;
                var yAdjust = adjustBounds / treeShapeHeight;
                treeShapeWidth = Math.Max(0, (treeShapeWidth - maxLineWidth) / treeShapeWidth) / scaleX;
                treeShapeHeight = Math.Max(0, (treeShapeHeight - maxLineWidth) / treeShapeHeight) / scaleY;

                // rect shrinks by half the outline on each side, for label layout.
                rect.Inflate(-adjustBounds, -adjustBounds);
                var shapeSeriesShapes = treeShape._childShapes._innerArray;
                // Each child of the tree shape is one point and is rescaled the same way.
                for (int t = 0, n = dataPointShapes.Count; t < n; t++)
                {
                    var subShape = shapeSeriesShapes[t];
                    var r = subShape.BoundsCore;
                    subShape.BoundsCore = new Rectangle(r.X * treeShapeWidth + xAdjust, r.Y * treeShapeHeight + yAdjust, r.Right * treeShapeWidth + xAdjust, r.Bottom * treeShapeHeight + yAdjust);
                
                    if (subShape.ChildCount > 0)
                    {
                        // Child 0 of a point is its label. It is laid out at inside end within the
                        // point's absolute rectangle, then stored relative to that rectangle.
                        var dataLabelShape = (DataLabelShape)subShape.GetChildShape(0);
                        var interalBoundsCore = rect.ApplyRelative(subShape.BoundsCore);
                        
                        var manualLayout = dataLabelShape.Data as ManualLayout;
                        dataLabelShape.Data = null;
                        dataLabelShape.Layout(context, drawingContext, this, DataLabelPosition.InsideEnd, interalBoundsCore, Position.Auto, interalBoundsCore.Size, manualLayout);
                        var globalBoundsCore = offset.ApplyRelative(dataLabelShape.BoundsCore);
                        dataLabelShape.BoundsCore = globalBoundsCore.RelativeTo(interalBoundsCore);
                    }
                }

                chartShape.AddChild(treeShape);
            }

            return rect;
        }

        #endregion
        #region Waterfall

        /// <summary>
        /// Paints one bar per finite value, each spanning from the previous bar's level to its own,
        /// with subtotal bars starting at zero. Connector lines between bars are optional, and
        /// labels go in their own layer.
        /// </summary>
        private Rectangle PaintWaterfall(ChartPaintingContext context, IDrawingContext drawingContext, ChartElementShape chartShape, Rectangle rect)
        {
            SeriesEx series = this.GetVisibleSeries(out var seriesIndex);
            var cd = series.ProcessedData;
            var dataPointCount = cd.PaintingDataPointCount;
            if (dataPointCount > 0)
            {
                var plotArea = (PlotAreaEx)context.ChartObject.PlotArea;
                var catAxis = plotArea.GetCategoryAxis();
                double gapWidth = catAxis.GapWidth;
                // Bars and gaps share the width. 5 points with GapWidth 0.5 give a bar of 1 / 7.5
                // (about 0.133), a slot of 0.2 and a gap of about 0.067. The first bar starts half
                // a gap in.
                var categoryWidth = 1.0 / (dataPointCount + gapWidth * dataPointCount);
                var intervalWidth = categoryWidth * (1 + gapWidth);
                var width = intervalWidth - categoryWidth; // adjust interval pixel

                var parentIndex = plotArea.GetChartIndex(this);
                var seriesShape = new SeriesShape(parentIndex, seriesIndex, null, AutoShapeType.Unspecified);
                seriesShape.BoundsCore = Rectangle.UnitSquare;

                DataLabelsEx dataLabels = (DataLabelsEx)(series.DataLabels ?? this.DataLabels);
                DataLabelLayerShape dataLabelLayerShape = null;

                if (dataLabels != null && !dataLabels.Displayable)
                {
                    dataLabels = null;
                }

                if (dataLabels != null)
                {
                    if (dataLabelLayerShape == null)
                    {
                        dataLabelLayerShape = new DataLabelLayerShape(parentIndex, seriesIndex);
                    }
                    else
                    {
                        dataLabelLayerShape.SeriesIndex = seriesIndex;
                    }
                }

                var valAx = plotArea.GetValueAxis();
                // The value axis must exist and must have a layout.
                var axLayout = context.GetAxisLayout(valAx.Id);
                var min = axLayout.Min;
                var max = axLayout.Max;
                var lengthAxis = max - min;

                // An undefined axis length paints no bars.
                if (!Double.IsNaN(lengthAxis))
                {
                    ShapeProperties connectorLineSpPr;
                    FreeFormBuilder connectorBuilder = default;
                    // Connectors need at least two points and the ConnectorLines flag.
                    bool hasConnectorLine = (series.Layout.Visibility & SeriesElementVisibilities.ConnectorLines) != 0 && dataPointCount > 1;

                    //bug 44147 箱体指定fillnone可以正常覆盖，设计遗漏
                    if (hasConnectorLine)
                    {
                        var chartObject = context.ChartObject;
                        var style = chartObject.Style;
                        // Connector style comes from the chart style's series-line style for this
                        // theme, based on the series properties.
                        connectorLineSpPr = style.GetShapeStyle(ChartElement.SeriesLine, context.Worksheet._workbook.Theme, series.GetShapeProperties(chartObject));
                        connectorBuilder = FreeFormBuilder.Create(context.Worksheet, Rectangle.UnitSquare, new Size(1, 1));
                    }
                    else
                    {
                        connectorLineSpPr = null;
                    }
                    
                    var values = cd.Values;
                    double y=0;
                    // Subtotal indexes are consumed in order, so they must be ascending. A point
                    // whose index equals the next one is a subtotal.
                    var subTotals = series.Layout.SubTotals;
                    var subTotalCount = subTotals == null ? 0 : subTotals.Count;
                    var subtotalIndex = 0;
                    var nextSubTotal = subTotalCount == 0 ? int.MaxValue : subTotals[0];
                    var dataPointShapes = new List<DataPointShape>();

                    var x = categoryWidth * gapWidth / 2;
                    var lastPointX = x;

                    var catAxLayout = context.GetAxisLayout(catAxis.Id);
                    // Y of zero: an axis from -50 to 150 gives 0.75.
                    var maxAxisY = GetChartExPaintY(0, max, min); //Specifically, the Y coordinate of coordinate value 0 on the Y axis (transformed by PPT mechanism)
                    var lastPointY = maxAxisY;
                    Series series0 =  series;
                    // Negative points take series 1's properties and subtotals take series 2's,
                    // when those series exist; otherwise the visible series is used.
                    var series1 =  Count > 1 ? this[1] : series;
                    var series2 =  Count > 2 ? this[2] : series;
                    for (int i = 0; i < dataPointCount; i++)
                    {
                        var item = values[i];
                        // NaN and infinite points leave a gap. x advances, and the previous bar
                        // stays the connector start.
                        if (CoreRT.IsInfinityOrNaN(item))
                        {
                            x += intervalWidth;
                            continue;
                        }

                        var isSubTotal = i == nextSubTotal;
                        double value;
                        if (isSubTotal) // C2_TC_31_1
                        {
                            value = item;

                            subtotalIndex++;
                            nextSubTotal = subtotalIndex < subTotalCount ? subTotals[subtotalIndex] : int.MaxValue;
                        }
                        else
                        {
                            value = y + item;
                        }

                        var yValue = GetChartExPaintY(value, max, min);

                        Series pS;
                        int  seriesVaryColorByPointIndex;
                        if (hasConnectorLine && i != 0)
                        {
                            // A connector runs from the previous bar's right edge, at its level,
                            // to this bar's left edge. With no gap it is drawn only for a subtotal
                            // at a different level. For a subtotal it ends at the subtotal's own
                            // level.
                            if (width!=0 || (isSubTotal && yValue!=lastPointY))
                            {
                                connectorBuilder.AddPath(true, false);
                                var node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(lastPointX - width, lastPointY));                               
                                connectorBuilder.AddNode(ref node);
                                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(x, isSubTotal ? yValue : lastPointY));
                                connectorBuilder.AddNode(ref node);
                            }
                           
                        }
                        // Subtotal bars start from zero.
                        if (isSubTotal)
                        {
                            lastPointY = maxAxisY;
                        }

                        var dataPointIndex = cd.GetSourceDataPointIndex(i);
                        var valueCount = cd.GetSourceValueCount();
                        var originData = cd.GetOriginValue(i);

                        //bug 74051 //bug60808 第二/最后一个点的渲染规则和方式与第一个点无任何区别，没有特殊规则
                        if (isSubTotal)
                        {
                            
                            // Colour slots 0, 1 and 2 match the three slots GetDataPointSpPr
                            // reserves for waterfall.
                            pS = series2;
                            seriesVaryColorByPointIndex = 2;
                           
                        }
                        else if (originData >= 0)
                        {
                            pS = series0;
                            seriesVaryColorByPointIndex = 0;
                        }
                        else
                        {
                            pS = series1;
                            seriesVaryColorByPointIndex = 1;
                            
                        }

                        // Properties per point come from the chosen series' properties, the source
                        // point index and the slot.
                        var spPr = GetDataPointSpPr(context, (Series)series, pS.ShapeProperties,
                            dataPointIndex, valueCount,
                            seriesVaryColorByPointIndex);
                        AutoShapeType pointShapeType;
                        // A flat bar is drawn as a line. Without an outline, it gets a 1-wide pen
                        // made from its fill.
                        if (yValue == lastPointY)
                        {
                            pointShapeType = AutoShapeType.Line;
                            if (spPr._lineProperties == null) //白色无背景/渲染结果会有差异
                            {
                                spPr = spPr.GetMutableSpPr();
                                spPr._lineProperties = new Pen(spPr._fill, 1);
                            }
                        }
                        else
                        {
                            pointShapeType = AutoShapeType.Rectangle;
                        }

                        var pointShape = new DataPointShape(spPr, pointShapeType,
                            plotArea.GetChartIndex(this), seriesIndex, dataPointIndex);
                        var rd = Math.Min(yValue, lastPointY);
                        var bottom = Math.Max(yValue, lastPointY);
                        // The bar spans its two levels, in either order.
                        pointShape.BoundsCore = new Rectangle(x, rd, x + categoryWidth, bottom);

                        if (dataLabels != null)
                        {
                            PaintableDataLabel dataLabel;
                            if (dataLabels.TryGet(i, out var overrideDataLabel))
                            {
                                // A deleted override means no label.
                                dataLabel = overrideDataLabel.Deleted ? null : overrideDataLabel.Merge(dataLabels);
                            }
                            else
                            {
                                dataLabel = dataLabels.GetDefaultPaintableDataLabel();
                            }

                            bool shouldPaintDataLabel = dataLabel != null && ShowLabels(dataLabel);
                            if (shouldPaintDataLabel)
                            {
                                string label = null;

                                //Bug 30782   7.x： 6.x瀑布图/JS此处不同
                                if (dataLabel.ShowCategoryName || dataLabel.HasCategoryName())
                                {
                                    label = GetCategoryName(context, drawingContext, seriesIndex, i, i, true);
                                }

                                var dataLabelSpPr = dataLabel.ShapeProperties;
                                var autoShapeType = dataLabelSpPr != null ? dataLabelSpPr._autoShapeType : AutoShapeType.Unspecified;
                                DataLabelPosition dataLabelPosition = GetDataLabelPosition(dataLabel.DataLabelPosition, autoShapeType);
                                var textShape = dataLabel.Paint(context, drawingContext, this, series, null, valAx, null,
                                    seriesIndex, null, label,
                                    i, originData,
                                    double.NaN,
                                    dataLabelPosition == DataLabelPosition.OutsideEnd ? null : pointShape.ShapeProperties);
                                if (textShape != null)
                                {
                                    var rect1 = context.PlotAreaRect.ApplyRelative(pointShape.BoundsCore);
                                    // Labels prefer the top of gains and the bottom of losses.
                                    textShape.Layout(context, drawingContext, this, dataLabelPosition, rect1, (cd.GetOriginValue(i) >= 0 ? Position.Top : Position.Bottom), new Size(context.PlotAreaRect.Width, 0), overrideDataLabel?.Layout, WATER_FALL_ADJUST_PADDING);

                                    dataLabelLayerShape.AddChild(textShape);
                                }
                            }
                        }

                        // lastPointX becomes the next slot's x; the connector start later
                        // subtracts the gap.
                        x += intervalWidth;
                        lastPointX = x;
                        lastPointY = yValue;
                        seriesShape.AddChild(pointShape);
                    }

                    if (hasConnectorLine)
                    {
                        var connectorLineShape = new DataPointShape(connectorLineSpPr, AutoShapeType.Custom, parentIndex, seriesIndex, -1, ChartElement.DataPoint);
                        connectorLineShape.BoundsCore = Rectangle.UnitSquare;
                        connectorBuilder.ConvertToShape(connectorLineShape, false, false, true);

                        // Connectors are inserted as child 0, ahead of the bars.
                        seriesShape.AddChild(connectorLineShape, 0);

                    }
                }

                chartShape.AddChild(seriesShape);
                if (dataLabelLayerShape != null)
                {
                    chartShape.AddChild(dataLabelLayerShape);
                }
            }

            return rect;
        }

        #endregion

        #region Util

        /// <summary>
        /// Grows a left group from start and a right group from end, always adding to the lighter
        /// one, until they meet. The left is weighted by 1 - expectedSplitSize and the right by
        /// expectedSplitSize. Returns the last left index and the left share. Values 6, 3, 2, 1 at
        /// 0.5: the left's 6 outweighs, so the right takes 1, 2 and 3, giving index 0 and share 6 /
        /// 12 = 0.5.
        /// </summary>
        private int TreemapSplit(double[] values, int start, int end, double expectedSplitSize, out double splitSize)
        {
            var notSplitSize = 1 - expectedSplitSize;
            var v1 = (values[start]);
            var v2 = (values[end]);

            var size1 = v1 * notSplitSize;
            var size2 = v2 * expectedSplitSize;

            while (start + 1 < end)
            {
                if (size1 < size2)
                {
                    v1 += values[++start];
                    size1 = v1 * notSplitSize;
                }
                else if (size1 > size2)
                {
                    v2 += values[--end];
                    size2 = v2 * expectedSplitSize;
                }
                else
                {
                    // On a tie, both options are tried, and the left grows only if it stays no
                    // heavier than the right.
                    var tempV1 = v1 + values[start + 1];
                    var tempSize1 = tempV1 * notSplitSize;
                    var tempV2 = v2 + values[end - 1];
                    var tempSize2 = tempV2 * expectedSplitSize;

                    if (tempSize1 <= tempSize2)
                    {
                        v1 = tempV1;
                        size1 = tempSize1;
                        start++;
                    }
                    else
                    {
                        v2 = tempV2;
                        size2 = tempSize2;
                        end--;
                    }
                }
            }

            splitSize = v1 / (v1 + v2);
            return start;
        }

        /// <summary>
        /// Funnels always reverse the category order; other kinds follow the axis setting.
        /// </summary>
        internal bool GetReverseOrder(AxisEx axis)
        {
            var layout = this.GetVisibleSeries(out _).SeriesLayout;
            if (layout == SeriesLayout.Funnel)
            {
                return true;
            }

            return axis.ReverseOrder;
        }

        protected internal override bool PreferDataLabelInsidePlotArea => true; // 旭日图/树状图/箱线图数据标签显示空间可被容纳

        #endregion
    
        #endregion

        /// <summary>
        /// Without a series, returns the cached kind. With one, returns the kind its layout
        /// implies, where a histogram counts as Pareto when any Pareto line exists.
        /// </summary>
        internal override ChartType GetChartType(ChartObject chartObject = null, Series series = null)
        {
            if (series==null)
            {
                return _chartType;
            }

            var seriesEx = (SeriesEx)series;
            switch (seriesEx.SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                    return ChartType.BoxWhisker;

                case SeriesLayout.Histogram:
                    return HasParetoLine() ? ChartType.Pareto : ChartType.Histogram;

                case SeriesLayout.Funnel:
                    return ChartType.Funnel;

                case SeriesLayout.ParetoLine:
                    return ChartType.Pareto;

                case SeriesLayout.Sunburst:
                    return ChartType.Sunburst;

                case SeriesLayout.TreeMap:
                    return ChartType.Treemap;

                case SeriesLayout.Waterfall:
                    return ChartType.Waterfall;
            }

            return ChartType.Unspecified;
        }

        /// <summary>
        /// Applies to visible series only.
        /// </summary>
        internal void SetParentLabelLayout(ParentLabelLayout parentLabelLayout)
        {
            for (int i = 0, n = Count; i < n; i++)
            {
                var s = this.GetGenericSeries(i);
                if (!s.Hidden)
                {
                    s.SetParentLabelLayout(parentLabelLayout);
                }
            }
        }

        /// <summary>
        /// Applies to all series, hidden or not.
        /// </summary>
        internal void ShowConnectorLine()
        {
            for (int i = 0, n = Count; i < n; i++)
            {
                var ser = GetGenericSeries(i);
                ser.Layout.Set(SeriesElementVisibilities.ConnectorLines, true);
            }
        }

        internal void HideConnectorLine()
        {
            for (int i = 0, n = Count; i < n; i++)
            {
                var ser = GetGenericSeries(i);
                ser.Layout.Set(SeriesElementVisibilities.ConnectorLines, false);
            }
        }

        /// <summary>
        /// Switches every data series to the new kind. Non-data series, such as existing Pareto
        /// lines, are removed, and a switch to Pareto adds a new line after each data series.
        /// isParetoLineSeries tells each series whether the switch is between histogram and Pareto.
        /// </summary>
        internal void ChangeTo(ChartObject chartObject, ChartType chartType)
        {
            var originType = chartObject.GetChartType();
            _chartType = chartType;
            var count = Count;
            var j = 0;
            var makeParetoLine = chartType == ChartType.Pareto;
            bool isParetoLineSeries;
            if (originType == ChartType.Histogram)
            {
                isParetoLineSeries = chartType == ChartType.Pareto;
            }
            else if (originType == ChartType.Pareto)
            {
                isParetoLineSeries = chartType == ChartType.Histogram;
            }
            else
            {
                isParetoLineSeries = false;
            }

            // Count is read on each pass because removing and adding series changes it. j stays in
            // place after a removal.
            while (j < Count)
            {
                var oldSeries = GetGenericSeries(j);
                if (!oldSeries.IsDataSeries)
                {
                    RemoveSeriesAt(chartObject, j);
                }
                else
                {
                    // GetSeriesLayout reads the new _chartType set above.
                    oldSeries.ChangeTo(GetSeriesLayout(), chartObject, this, chartType, isParetoLineSeries);
                    if (makeParetoLine)
                    {
                        var newSerie = CreateParetoLineSeries(oldSeries, j);
                        // The line goes right after its owner, where the Pareto painter expects
                        // it; j then steps past it.
                        AddSeries(chartObject, ++j, newSerie);
                        newSerie.Initialize(j, chartObject, this, chartType);
                    }
                    j++;
                }
            }
        }

        private protected override Chart<SeriesEx> CreateInstance() => new ChartEx();

        /// <summary>
        /// Copies the chart kind; the base copies the rest.
        /// </summary>
        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var chart = (ChartEx)base.Clone(chartObject, includeSeries);
            chart._chartType = _chartType;
            return chart;
        }

        /// <summary>
        /// Creates a new chart with cloned chart-level labels and a duplicate of every series. Its
        /// _chartType starts unknown and is inferred from the series by GetSeriesLayout.
        /// </summary>
        internal override Chart Duplicate(ChartObject chartObject)
        {
            var chart = new ChartEx();
            chart._dLbls = (DataLabels)_dLbls?.Clone(true, true);
            for (int i = 0, n = Count; i < n; i++)
            {
                chart.AddSeries(chartObject, i, this[i].Duplicate(chartObject));
            }
            return chart;
        }

        internal override Title CreateDefaultAxisTitle(ChartObject chartObject, Axis axis)
        {
            return new AxisExTittle();
        }

        internal override void ShowDataLabels(ChartObject chartObject, Workbook workbook, DataLabelVisibilities dataLabelVisibilities = DataLabelVisibilities.Value, ChartStyle oldStyle = null)
        {
            var count = this.Count;
            for (int i = 0; i < count; i++)
            {
                this.GetGenericSeries(i).ShowDataLabels(chartObject, workbook, dataLabelVisibilities, oldStyle);
            }
        }
        /// <summary>
        /// Builds a tooltip resource key. Axis parts share "Axis", gridlines use their type name,
        /// and the direction comes from the axis position and whether it is primary. A secondary
        /// vertical axis gives "Tooltip.Axis.SecondaryVertical.ChartEx"; other hit types give null.
        /// </summary>
        internal override string GetTooltipKey(ChartHitTestResult chartHitTestResult)
        {
            string axisType;

            switch (chartHitTestResult.Type)
            {
                case ChartHitTestType.Axis:
                case ChartHitTestType.AxisTitle:
                case ChartHitTestType.AxisUnitTitle:
                    axisType = "Axis";
                    break;
                case ChartHitTestType.MajorGridlines:
                case ChartHitTestType.MinorGridlines:
                    axisType = chartHitTestResult.Type.ToString();
                    break;
                default:
                    return null;
            }

            var chartObject = chartHitTestResult.ChartObjectHit;
            var axis = chartHitTestResult.AxisHit;
            var axis2 = chartObject.PlotArea.GetAxis(axis.CrossAx);
            var axisPosition = GetAxisPosition(axis, axis2);
            bool isHorizontalAxis = axisPosition == Position.Bottom || axisPosition == Position.Top;
            var isSecondaryAxis = (!chartObject.PlotArea.IsPrimaryAxis(axis));
            var directionKey = !isSecondaryAxis ? (isHorizontalAxis ? ".Horizontal" : ".Vertical") : (isHorizontalAxis ? ".SecondaryHorizontal" : ".SecondaryVertical");
            return "Tooltip."  + axisType + directionKey  + ".ChartEx";
        }
        /// <summary>
        /// Only the series at index 1 is checked. An axis is secondary only when that series is a
        /// Pareto line bound to it.
        /// </summary>
        internal bool IsPrimaryAxis(Axis axis)
        {
            if (Count >= 2)
            {
                var series = GetGenericSeries(1); // ParetoLine
                if (series.SeriesLayout == SeriesLayout.ParetoLine && series.AxisId == axis.Id)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when any series, hidden or not, is a Pareto line.
        /// </summary>
        internal bool HasParetoLine()
        {
            var count = Count;
            for (int i = 0; i < count; i++)
            {
                if (GetGenericSeries(i).SeriesLayout == SeriesLayout.ParetoLine)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first Pareto line whose OwnerIndex is the given histogram index. On failure
        /// the index ends at Count and the series is null.
        /// </summary>
        internal bool TryGetParetoLineSeries(int histogramSeriesIndex, out int paretoLineSeriesIndex, out SeriesEx paretoLineSeries)
        {
            var count = Count;
            for (paretoLineSeriesIndex = 0; paretoLineSeriesIndex < count; paretoLineSeriesIndex++)
            {
                paretoLineSeries = GetGenericSeries(paretoLineSeriesIndex);
                if (paretoLineSeries.SeriesLayout == SeriesLayout.ParetoLine && paretoLineSeries.OwnerIndex == histogramSeriesIndex)
                {
                    return true;
                }
            }

            paretoLineSeries = null;
            return false;
        }

        /// <summary>
        /// Labels without properties paint with no fill and no line.
        /// </summary>
        internal override ShapeProperties GetPaintingDataLabelSpPr(ChartObject chartObject, ShapeProperties _spPr, ChartElement element)
        {
            if (_spPr == null )
            {
                return ShapeProperties.NoFillNoLine;
            }

            return base.GetPaintingDataLabelSpPr(chartObject, _spPr, element);
        }

        /// <summary>
        /// The chart style is applied only to points that have their own properties.
        /// </summary>
        internal override void ApplyChartStyle(ChartObject chartObject, DataPoint dataPoint, ShapeProperties dataPointDefaultSpPr)
        {
            if (dataPoint.ShapeProperties != null)
            {
                base.ApplyChartStyle(chartObject, dataPoint, dataPointDefaultSpPr);
            }
        }

        /// <summary>
        /// Clearing to match the style applies only to series that have their own properties.
        /// </summary>
        internal override void ClearToMatchStyle(ChartObject chartObject, Series series, bool keepCustomSettingsOnly)
        {
            if (series.ShapeProperties != null)
            {
                base.ClearToMatchStyle(chartObject, series, keepCustomSettingsOnly);
            }
        }

        internal void SyncChartType()
        {
            _chartType = GetChartType(null);
        }
    }
}
