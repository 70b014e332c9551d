using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// One chart group of a plot area (a c:barChart, c:lineChart, c:pieChart ... element): its series
    /// in plot order, its chart-level data labels and the ids of the axes it is plotted on.
    /// </summary>
    /// <remarks>
    /// Only the series collection and the axis ids are written here; the chart-type members that the
    /// subclasses override (painting, layout, import/export of the group, styles) are not yet
    /// (see _WIP_NOTES.md).
    /// </remarks>
    internal abstract partial class Chart
    {
        /// <summary>Data labels set for the whole group (c:dLbls under the chart element).</summary>
        internal DataLabels _dLbls;

        internal DataLabels DataLabels
        {
            get { return _dLbls; }
            set { _dLbls = value; }
        }

        /// <summary>
        /// Gets the id of the category axis the group is plotted on; int.MinValue for a group
        /// without axes (pie, doughnut).
        /// </summary>
        internal virtual int CategoryAxisId
        {
            get { return int.MinValue; }
        }

        internal virtual int ValueAxisId
        {
            get { return int.MinValue; }
        }

        internal abstract int Count { get; }

        internal abstract Series this[int index] { get; }

        /// <summary>
        /// Gets the number of series that are shown (a filtered-out series stays in the group).
        /// </summary>
        internal virtual int VisibleCount
        {
            get
            {
                int visible = 0;
                for (int i = 0, count = Count; i < count; i++)
                {
                    if (this[i].Visible)
                        visible++;
                }
                return visible;
            }
        }

        /// <summary>
        /// Gets the index-th shown series, or null when there are not that many.
        /// </summary>
        internal Series GetVisibleSeries(int index)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (series.Visible && index-- == 0)
                    return series;
            }
            return null;
        }

        internal int GetSeriesIndex(Series series)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (ReferenceEquals(this[i], series))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Adds a new series of the group's kind at the end and returns it.
        /// </summary>
        internal abstract Series AddSeries();

        /// <summary>
        /// Inserts a series (of the group's kind) at index; an index past the end appends.
        /// </summary>
        internal abstract void AddSeries(ChartObject chartObject, int index, Series series);

        /// <summary>
        /// Removes the series at index and releases what it holds (its name and label ranges).
        /// </summary>
        internal abstract void RemoveSeriesAt(ChartObject chartObject, int index);

        /// <summary>
        /// Reads one c:axId element: the ids come in the order category, value (and series or depth
        /// axis for 3-D groups), so each id goes to the first slot still unset (int.MinValue).
        /// </summary>
        private protected static void ImportAxId(XmlReader reader, ref int categoryAxisId, ref int valueAxisId)
        {
            int unused = int.MinValue + 1;
            ImportAxId(reader, ref categoryAxisId, ref valueAxisId, ref unused);
        }

        private protected static void ImportAxId(XmlReader reader, ref int categoryAxisId, ref int valueAxisId, ref int thirdAxisId)
        {
            int id = reader.GetValAttributeAsInt();
            if (categoryAxisId == int.MinValue)
                categoryAxisId = id;
            else if (valueAxisId == int.MinValue)
                valueAxisId = id;
            else
                thirdAxisId = id;
        }
    }

    /// <summary>
    /// A chart group whose series are all of one kind.
    /// </summary>
    internal abstract partial class Chart<T> : Chart where T : Series
    {
        private readonly List<T> _series = new List<T>();

        internal override int Count
        {
            get { return _series.Count; }
        }

        internal override Series this[int index]
        {
            get { return _series[index]; }
        }

        internal T GetGenericSeries(int index)
        {
            return _series[index];
        }

        internal T[] GetGenericSeriesArray()
        {
            return _series.ToArray();
        }

        internal T GetGenericVisibleSeries(int index)
        {
            return (T)GetVisibleSeries(index);
        }

        private protected abstract T CreateSeries();

        internal override Series AddSeries()
        {
            T series = CreateSeries();
            AddSeries(series);
            return series;
        }

        internal virtual void AddSeries(T series)
        {
            _series.Add(series);
        }

        internal override void AddSeries(ChartObject chartObject, int index, Series series)
        {
            if (index < 0 || index > _series.Count)
                index = _series.Count;
            _series.Insert(index, (T)series);
        }

        internal override void RemoveSeriesAt(ChartObject chartObject, int index)
        {
            T series = _series[index];
            _series.RemoveAt(index);
            series.Delete(this);
        }
    }

    /// <summary>
    /// The chart-type members of a chart group: what the subclasses override (painting, layout,
    /// import/export of the group element, styles, data labels, legend) with the behaviour of a
    /// plain category chart as the default.
    /// </summary>
    internal abstract partial class Chart
    {
        /// <summary>
        /// Which ends of an automatic value axis may be pulled in to the data instead of being
        /// rounded out to zero or a whole major unit.
        /// </summary>
        [Flags]
        internal enum CompactAxis
        {
            None = 0,
            Min = 1,
            Max = 2,
            Both = Min | Max
        }

        #region Group properties

        /// <summary>
        /// Depth gap between series as a percentage of the data point width; only 3-D groups keep
        /// their own value, others report the file default of 150 and ignore a set.
        /// </summary>
        internal virtual int GapDepth
        {
            get { return 150; }
            set { }
        }

        /// <summary>
        /// Overlap of the bars of one category; only bar groups keep one.
        /// </summary>
        internal virtual int Overlap
        {
            get { return 0; }
            set { }
        }

        internal virtual ShapeProperties SeriesLine
        {
            get { return null; }
            set { }
        }

        internal virtual ShapeProperties DropLines
        {
            get { return null; }
            set { }
        }

        internal virtual ShapeProperties HiLowLines
        {
            get { return null; }
            set { }
        }

        internal virtual bool HasHiLowLines
        {
            get { return false; }
            set { }
        }

        internal virtual UpDownBars UpDownBars
        {
            get { return null; }
            set { }
        }

        internal virtual bool VaryColors
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The painting order of the group in a combination chart: lower orders are painted first.
        /// </summary>
        internal virtual int ComboOrder
        {
            get { return 0; }
        }

        internal virtual bool Is3D
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the group paints in 3-D (the chart's View3D applies only then): the 3-D groups.
        /// </summary>
        internal virtual bool Is3DImplemented()
        {
            return Is3D;
        }

        internal virtual bool Use3DPlotArea
        {
            get { return Is3D; }
        }

        internal virtual bool RightAngleAxesAvailable
        {
            get { return true; }
        }

        internal virtual bool Is100PercentChart
        {
            get { return false; }
        }

        internal virtual bool ShowFromZero
        {
            get { return false; }
        }

        internal virtual CompactAxis PreferCompactAxis
        {
            get { return CompactAxis.None; }
        }

        internal virtual bool PaintBeforeAxis
        {
            get { return false; }
        }

        internal virtual bool FillableSeries
        {
            get { return false; }
        }

        internal virtual bool IgnoreDuplicateIndex
        {
            get { return false; }
        }

        internal virtual bool IsHorizontalDataPoint
        {
            get { return false; }
        }

        internal virtual bool IsSupportedMarker
        {
            get { return true; }
        }

        internal virtual bool IsSupportDateAxis
        {
            get { return true; }
        }

        internal virtual bool SupportCategoryDateAxis
        {
            get { return false; }
        }

        internal virtual bool TruncateCategoryDateAxisIndex
        {
            get { return true; }
        }

        internal virtual bool SupportAutoDetectPlotAreaRect
        {
            get { return false; }
        }

        internal virtual bool PreferSquarePlotArea
        {
            get { return false; }
        }

        protected internal virtual bool PreferDataLabelInsidePlotArea
        {
            get { return false; }
        }

        internal virtual bool StickLabelCalloutOnEdge
        {
            get { return false; }
        }

        internal virtual bool SupportOverrideTextColor
        {
            get { return true; }
        }

        internal virtual bool ShouldPickUpVaryColor
        {
            get { return true; }
        }

        /// <summary>
        /// The chart style element of the group's data points: the 3-D one for 3-D groups, the line
        /// one for groups whose series are lines with markers (line, scatter, radar lines), the
        /// filled one for the others.
        /// </summary>
        internal virtual ChartElement DataPointChartElement
        {
            get
            {
                if (Is3D)
                    return ChartElement.DataPoint3D;
                return IsSupportedMarker && !FillableSeries && SupportChartElementStyle(ChartElement.DataPointLine) ? ChartElement.DataPointLine : ChartElement.DataPoint;
            }
        }

        internal virtual ErrorBarDirection DefaultErrBarDirection
        {
            get { return ErrorBarDirection.Y; }
        }

        internal virtual DataLabelVisibilities SupportedDataLabelVisibilities
        {
            get
            {
                return DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LegendKey | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.ValueFromCells;
            }
        }

        /// <summary>
        /// Trendlines are offered by the groups whose series hold them (area, bar, line: they
        /// override this; scatter and bubble: XYChart); pie, doughnut, radar, surface, 3-D line
        /// and the extended charts have none.
        /// </summary>
        internal virtual bool SupportTrendline()
        {
            return false;
        }

        internal virtual bool SupportAxisTitle()
        {
            return true;
        }

        internal virtual bool IsSupportedAxisTitle()
        {
            return SupportAxisTitle();
        }

        internal virtual bool IsSupportedDataTable()
        {
            return true;
        }

        internal virtual bool IsSupportedUpDownBar()
        {
            return false;
        }

        internal virtual bool IsWidthScaling()
        {
            return false;
        }

        /// <summary>
        /// Padding added to a series' data labels and leader line gap for labels nested over
        /// earlier ones. No chart group nests its labels: 0, as BarChartBase passes at the same
        /// argument.
        /// </summary>
        internal virtual double GetDataLabelCumulativePadding(int seriesIndex)
        {
            return 0d;
        }

        /// <summary>
        /// Whether the data table lines up with the category axis: it does where the categories run
        /// along the bottom, as in column, line and area groups.
        /// </summary>
        internal virtual bool IsAxisAlignedDataTable(bool hasHorizontalAxis)
        {
            return true;
        }

        internal virtual bool IsPreferredCenterLabelConnector()
        {
            return true;
        }

        internal virtual bool IsSupportedAutoLabelRotation(Axis axis)
        {
            return true;
        }

        internal virtual bool CanSelectDataPoint()
        {
            return true;
        }

        internal virtual bool SupportExportDataLabelPosition()
        {
            return true;
        }

        internal virtual bool SupportChartElementStyle(ChartElement element)
        {
            return true;
        }

        internal virtual bool SupportChartElementStyle(Series series, ChartElement element)
        {
            return SupportChartElementStyle(element);
        }

        /// <summary>
        /// Whether fill and line may be set on the element. Series lines belong to the groups that
        /// draw them (stacked bars, bar of pie), so the base supports neither.
        /// </summary>
        internal virtual (bool fill, bool line) GetSupportedChartElementStyles(ChartElement element)
        {
            if (element == ChartElement.SeriesLine)
                return (false, false);
            return ChartObject.GetSupportedChartElementStyles(element);
        }

        internal virtual ShapeProperties AutoFillSpPr(ShapeProperties spPr, ChartElement element)
        {
            var (fill, line) = GetSupportedChartElementStyles(element);
            return ChartObject.AutoFillSpPr(spPr, fill, line);
        }

        internal virtual bool IsDisplayNaAsEmpty(ChartObject chartObject)
        {
            return false;
        }

        internal virtual DisplayBlanksAs GetDisplayBlankAs(ChartObject chartObject)
        {
            return chartObject.DisplayBlanksAs;
        }

        internal virtual bool TryGetDefaultChartTitle(out string title)
        {
            title = null;
            return false;
        }

        #endregion

        #region Axes

        internal virtual void SetCategoryAxis(Axis catAxis)
        {
        }

        internal virtual void SetValueAxis(IValueAxis valAxis)
        {
        }

        internal virtual void SetSeriesAxis(Axis seriesAxis)
        {
        }

        internal virtual bool IsShownInCategoryAxis(PlotArea plotArea, Axis axis)
        {
            return CategoryAxisId == axis.Id;
        }

        internal virtual bool IsShownInValueAxis(IValueAxis axis)
        {
            return ValueAxisId == axis.Id;
        }

        internal virtual bool IsShownInAxis(PlotArea plotArea, Axis axis)
        {
            return IsShownInCategoryAxis(plotArea, axis) || (axis is IValueAxis valueAxis && IsShownInValueAxis(valueAxis));
        }

        internal virtual Position GetAxisPosition(Axis axis, Axis crossAx)
        {
            return axis.Position;
        }

        internal virtual Position GetAxisDisplayPosition(ChartPaintingContext context, Axis axis)
        {
            return axis.Position;
        }

        /// <summary>
        /// Column layout: the value axis stands left (right for the secondary one) and the
        /// category axis at the bottom (top); a reversed crossing axis swaps the sides.
        /// </summary>
        internal virtual Position GetDefaultAxisPosition(AxisType axisType, bool primary, bool reverseOrder)
        {
            if (axisType == AxisType.Value)
            {
                if (!(primary ^ reverseOrder))
                    return Position.Right;

                return Position.Left;
            }

            if (!(primary ^ reverseOrder))
                return Position.Top;

            return Position.Bottom;
        }

        internal virtual int GetDefaultAxisTitleRotation(ChartObject chartObject, Axis axis)
        {
            return ChartHelper.GetDefaultAxisTitleRotation(axis is IValueAxis, false);
        }

        internal virtual Title CreateDefaultAxisTitle(ChartObject chartObject, Axis axis)
        {
            return new Title();
        }

        internal virtual INumberDataSource GetAxisValueSource(int axId, int seriesIndex = 0)
        {
            return this[seriesIndex].GetValueSource(false);
        }

        /// <summary>
        /// Category charts place the data points at 1, 2, 3 ... along the category axis.
        /// </summary>
        internal virtual bool TryGetCategoryAxisValue(ChartPaintingContext context, int seriesIndex, int dataPointIndex, Axis axis, out double value)
        {
            value = dataPointIndex + 1;
            return false;
        }

        internal virtual bool TryGetCategoryAxisValue(IAxisDataSource axisDataSource, int dataPointIndex, out double value)
        {
            value = dataPointIndex + 1;
            return false;
        }

        internal virtual void UpdateCategoryDataDirection(FormulaDirection formulaDir)
        {
        }

        /// <summary>
        /// Widens min and max to the values of the shown series plotted on the axis.
        /// </summary>
        internal virtual void UpdateAxisMinMaxValues(ChartObject chartObject, ref double min, ref double max, IValueAxis axis, Size chartSize)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (!series.Visible)
                    continue;
                UpdateAxisMinMaxValues(chartObject, axis, series.GetNumberValues(), ref min, ref max, series);
            }
        }

        /// <summary>
        /// Widens min and max to the plotted values of valueSource (#N/A, blanks and, on a
        /// logarithmic axis, values not above zero are left out) and returns the range of those
        /// values alone; min greater than max when there were none.
        /// </summary>
        private protected virtual (double min, double max) UpdateAxisMinMaxValues(ChartObject chartObject, IValueAxis axis, INumericValues valueSource, ref double min, ref double max, Series series)
        {
            double localMin = double.MaxValue, localMax = double.MinValue;
            if (valueSource != null)
            {
                bool isLogarithmic = axis.ScaleType == ScaleType.Logarithmic;
                for (int j = 0, count = valueSource.Count; j < count; j++)
                {
                    var valWrapper = valueSource.GetValue(j);
                    if (valWrapper.IsNotAvailable())
                        continue;
                    double value = valWrapper._value;
                    if (CoreRT.IsInfinityOrNaN(value) || (isLogarithmic && value <= 0))
                        continue;
                    localMin = Math.Min(localMin, value);
                    localMax = Math.Max(localMax, value);
                }
                if (localMin <= localMax)
                {
                    min = Math.Min(min, localMin);
                    max = Math.Max(max, localMax);
                }
            }
            return (localMin, localMax);
        }

        /// <summary>
        /// Widens min and max to the smallest and largest of the values.
        /// </summary>
        private protected static void UpdateMinMaxSortedValues(double[] values, ref double min, ref double max)
        {
            for (int i = 0; i < values.Length; i++)
            {
                min = Math.Min(min, values[i]);
                max = Math.Max(max, values[i]);
            }
        }

        private protected static void UpdateMinMaxSortedValues(INumericValues values, ref double min, ref double max)
        {
            if (values == null)
                return;
            for (int i = 0, count = values.Count; i < count; i++)
            {
                var value = values.GetValue(i);
                if (value.IsNotAvailable() || CoreRT.IsInfinityOrNaN(value._value))
                    continue;
                min = Math.Min(min, value._value);
                max = Math.Max(max, value._value);
            }
        }

        internal virtual void UpdateAxisMinMaxExtra(ChartPaintingContext context, IDrawingContext drawingContext, IValueAxis valueAxis, ref double min, ref double max, double dataMin, double dataMax)
        {
        }

        internal virtual Rectangle DetectAxisBoundForUnitShape(ChartPaintingContext context, IDrawingContext drawingContext, AxisShape axisShape)
        {
            return axisShape.Bounds;
        }

        internal virtual Rectangle GetPlotAreaAnchorRect(Rectangle plotAreaRect, Axis axis)
        {
            return plotAreaRect;
        }

        internal virtual Rectangle DetectPlotAreaRect(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect)
        {
            return plotAreaRect;
        }

        /// <summary>
        /// Lays the axis out itself; false leaves it to the plot area.
        /// </summary>
        internal virtual bool LayoutAxis(ChartPaintingContext context, IDrawingContext drawingSurface, ref Rectangle unionRect, Rectangle plotAreaRect, AxisShape axisShape)
        {
            return false;
        }

        internal virtual bool PaintCategoryAxis(ChartPaintingContext context, IDrawingContext drawingContext, ICategoryAxis axis, out AxisShape axisShape)
        {
            axisShape = null;
            return false;
        }

        internal virtual bool PaintValueAxis(ChartPaintingContext context, IDrawingContext drawingContext, IValueAxis axis, out AxisShape axisShape)
        {
            axisShape = null;
            return false;
        }

        internal virtual bool PaintGridlines(ChartPaintingContext context, Axis axis, double zoomScale, out ChartElementShape minorGridlines, out ChartElementShape majorGridlines)
        {
            minorGridlines = null;
            majorGridlines = null;
            return false;
        }

        internal virtual double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            return 0d;
        }

        /// <summary>
        /// Depth from the chart's own counts; categories are counted as Line3DChart.GetDepthSize
        /// counts them.
        /// </summary>
        internal double GetBasedDepthCore(ChartPaintingContext context, Rectangle plotAreaRect, bool isColumn, Grouping grouping)
        {
            var catLayout = context.GetAxisLayout(CategoryAxisId);
            int catCount = catLayout.IsDateAxis
                ? GetAxisDataSource(context.ChartObject, catLayout.Axis).Data.Count
                : (int)catLayout.Delta(context.Worksheet.Workbook) + 1;
            return GetBasedDepthCore(context, grouping, plotAreaRect, Count, catCount, isColumn, 1, 1);
        }

        /// <summary>
        /// The 3-D depth in plot area units: one category's share of the base side (the width for
        /// columns, the height for horizontal bars) for each depth row, times the view's
        /// DepthPercent (depth as a percent of the base) and depthScale. Standard grouping gives
        /// each series a row, the other groupings share one. Counts under minCount are taken as
        /// minCount. E.g. width 500, 5 categories, 3 standard series at 100%: 300.
        /// </summary>
        internal double GetBasedDepthCore(ChartPaintingContext context, Grouping grouping, Rectangle plotAreaRect,
            int seriesCount, int catCount, bool isColumn, int minCount, double depthScale)
        {
            int rows = Math.Max(grouping == Grouping.Standard ? seriesCount : 1, minCount);
            double side = isColumn ? plotAreaRect.Width : plotAreaRect.Height;
            int depthPercent = context.ChartObject.View3D?.DepthPercent ?? 100;
            return side / Math.Max(catCount, minCount) * rows * depthPercent / 100.0 * depthScale;
        }

        #endregion

        #region Series, data points and colours

        internal virtual ChartType GetChartType(ChartObject chartObject = null, Series series = null)
        {
            return ChartType.Unspecified;
        }

        internal virtual int GetGapWidth(ChartObject chartObject, int defaultValue = 150)
        {
            return defaultValue;
        }

        internal virtual void SetGapWidth(ChartObject chartObject, int value)
        {
        }

        internal virtual void UpdateOverlap()
        {
        }

        /// <summary>
        /// Colours vary by category only with one shown series.
        /// </summary>
        internal virtual bool VaryByCategories(ChartObject chartObject)
        {
            return VaryColors && VisibleCount == 1;
        }

        public virtual bool ShowCategoryInLegend(ChartObject chartObject)
        {
            return VaryByCategories(chartObject);
        }

        internal virtual int GetDataPointCount(Series series)
        {
            return series.GetDataPointCount();
        }

        internal virtual int GetDataPointCount()
        {
            int dataPointCount = 0;
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (series.Visible)
                    dataPointCount = Math.Max(dataPointCount, GetDataPointCount(series));
            }
            return dataPointCount;
        }

        internal virtual int GetDataLabelCount(Series series)
        {
            return GetDataPointCount(series);
        }

        private protected virtual int GetVaryColorIndex(Series series, int dataPointIndex)
        {
            return dataPointIndex;
        }

        /// <summary>
        /// Gets the colour index and count of the style palette for a series (its display index
        /// among all series) or, when colours vary by category, for one of its data points.
        /// </summary>
        internal (int, int) GetVaryColor(ChartObject chartObject, Series series, int dataPointIndex = -1)
        {
            if (dataPointIndex >= 0 && VaryByCategories(chartObject))
                return (GetVaryColorIndex(series, dataPointIndex), GetDataPointCount(series));

            PlotArea plotArea = chartObject.PlotArea;
            return (plotArea.GetSeriesDisplayIndex(this, series), plotArea.GetSeriesCount());
        }

        internal (int, int) GetVaryColor(ChartObject chartObject, int seriesIndex, int dataPointIndex)
        {
            return GetVaryColor(chartObject, this[seriesIndex], dataPointIndex);
        }

        internal virtual int GetSeriesVaryColorIndexFromLegendIndex(ChartPaintingContext context, Series series, int legendEntryIndex)
        {
            return legendEntryIndex;
        }

        /// <summary>
        /// Legend entries list the shown series in order.
        /// </summary>
        internal virtual (Series Series, int Index) GetSeriesFromLegendEntryIndex(ChartObject chartObject, int legendEntryIndex)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (!series.Visible)
                    continue;
                if (legendEntryIndex == 0)
                    return (series, i);
                legendEntryIndex--;
            }
            return (null, -1);
        }

        internal virtual Series GetSeriesOwnerOfLegend(int legendEntryIndex)
        {
            return GetVisibleSeries(0);
        }

        internal virtual ShapeProperties GetDefaultDataPointSpPr(ChartObject chartObject, Series series, bool mutable = false)
        {
            return chartObject.GetChartElementSpPr(DataPointChartElement, this, null);
        }

        /// <summary>
        /// The shape properties a data point is painted with: the style default in the point's
        /// palette colour, under the series settings, the point's own settings and
        /// overrideSeriesSpPr.
        /// </summary>
        internal virtual ShapeProperties GetDataPointSpPr(ChartPaintingContext context, Series series, ShapeProperties overrideSeriesSpPr, int dataPointIndex, int valueCount, int varyColorIndex = -1, bool includeSeriesSettings = true)
        {
            ChartObject chartObject = context.ChartObject;
            int colorIndex, colorCount;
            if (varyColorIndex >= 0)
            {
                colorIndex = varyColorIndex;
                colorCount = valueCount;
            }
            else
            {
                (colorIndex, colorCount) = GetVaryColor(chartObject, series, dataPointIndex);
            }

            ShapeProperties spPr = GetDefaultDataPointSpPr(chartObject, series, false).Clone(false).ApplyChartStyleColor(chartObject.ColorStyle, colorIndex, colorCount);
            if (includeSeriesSettings && series.ShapeProperties != null)
                spPr = spPr.Composite(series.ShapeProperties);
            if (dataPointIndex >= 0)
            {
                DataPoint dataPoint = series.GetDataPoint(dataPointIndex);
                if (dataPoint?.ShapeProperties != null)
                    spPr = spPr.Composite(dataPoint.ShapeProperties);
            }
            if (overrideSeriesSpPr != null)
                spPr = spPr.Composite(overrideSeriesSpPr);
            return spPr;
        }

        /// <summary>
        /// The same outside painting (a series setting up its data points): a context of the chart's
        /// size.
        /// </summary>
        internal ShapeProperties GetDataPointSpPr(ChartObject chartObject, Series series, ShapeProperties overrideSeriesSpPr, int dataPointIndex, int valueCount, int varyColorIndex = -1, bool includeSeriesSettings = true)
        {
            return GetDataPointSpPr(new ChartPaintingContext(chartObject, chartObject.Size), series, overrideSeriesSpPr, dataPointIndex, valueCount, varyColorIndex, includeSeriesSettings);
        }

        internal virtual ShapeProperties GetDefaultLegendSpPr(ChartPaintingContext context, Series series, int dataPointIndex)
        {
            return GetDataPointSpPr(context, series, null, dataPointIndex, GetDataPointCount(series), dataPointIndex, true);
        }

        internal virtual ShapeProperties GetLegendEntrySpPr(ChartPaintingContext context, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex = -1)
        {
            return legendEntrySpPr;
        }

        internal virtual ShapeProperties GetDataLabelLegendEntrySpPr(ChartPaintingContext context, IDrawingContext drawingContext, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex)
        {
            return legendEntrySpPr;
        }

        internal virtual ShapeProperties GetPaintingDataLabelSpPr(ChartObject chartObject, ShapeProperties spPr, ChartElement element)
        {
            return chartObject.GetChartElementSpPr(element, this, spPr);
        }

        private protected virtual MarkerLayout GetInitializedMarkerLayout(ChartObject chartObject, ChartStyle chartStyle, ChartType? chartType, int seriesIndex)
        {
            return chartStyle.GetMakerLayout(seriesIndex);
        }

        /// <summary>
        /// The marker a new series starts with: none for groups without markers, else the style's
        /// marker for the series (its symbol, size and the style's format).
        /// </summary>
        internal Marker GetInitializedMarker(ChartObject chartObject, ChartType? chartType, int seriesIndex)
        {
            if (!IsSupportedMarker)
                return null;
            return GetInitializedMarker(chartObject, GetInitializedMarkerLayout(chartObject, chartObject.Style, chartType, seriesIndex));
        }

        internal Marker GetInitializedMarker(ChartObject chartObject, MarkerLayout layout)
        {
            if (layout._symbol == MarkerStyle.None)
                return new Marker(MarkerStyle.None, null);
            return new Marker(layout._symbol, null, layout._size != 0 ? layout._size : Marker.DEFAULT_SIZE);
        }

        internal virtual DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            return dataLabelPosition;
        }

        internal virtual bool SupportDataLabelPosition(DataLabelPosition position)
        {
            return false;
        }

        internal virtual DataLabelVisibilities GetDefaultDataLabelVisibilitites(bool isCallout)
        {
            return isCallout ? DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value : DataLabelVisibilities.Value;
        }

        internal virtual bool ShouldPaintDataLabel(Series series, int dataPointIndex)
        {
            return true;
        }

        internal virtual bool ShowLabels(PaintableDataLabel dataLabel)
        {
            return true;
        }

        /// <summary>
        /// Shows data labels on every series of the group.
        /// </summary>
        internal virtual void ShowDataLabels(ChartObject chartObject, Workbook workbook, DataLabelVisibilities dataLabelVisibilities = DataLabelVisibilities.Value, ChartStyle oldStyle = null)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ShowDataLabels(chartObject, workbook, dataLabelVisibilities, oldStyle);
            }
        }

        /// <summary>
        /// A series taken over from another chart type keeps its data label position only where
        /// this group supports it (the rule of PlotArea.ResetDataLabelPositionIfNeeded).
        /// </summary>
        internal void UpdatePickUpDataLabelPosition(Series series)
        {
            var labels = series.DataLabels;
            if (labels != null && (!SupportDataLabelPosition(labels.DataLabelPosition) || !SupportExportDataLabelPosition()))
            {
                labels.DataLabelPosition = DataLabelPosition.Unspecified;
            }
        }

        /// <summary>
        /// The shape properties of a trendline legend entry: the trendlineIndex-th trendline of the
        /// shown series, in the style's trendline format under its own, in its series' colour.
        /// </summary>
        internal ShapeProperties GetTrendlineSpPr(ChartPaintingContext context, int trendlineIndex)
        {
            ChartObject chartObject = context.ChartObject;
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (!series.Visible)
                    continue;
                int trendlineCount = series.TrendlineCount;
                if (trendlineIndex < trendlineCount)
                {
                    Trendline trendline = series.GetTrendline(trendlineIndex);
                    var (colorIndex, colorCount) = GetVaryColor(chartObject, series);
                    return chartObject.GetChartElementSpPr(ChartElement.Trendline, this, trendline.ShapeProperties).ApplyChartStyleColor(chartObject.ColorStyle, colorIndex, colorCount);
                }
                trendlineIndex -= trendlineCount;
            }
            return null;
        }

        internal virtual void ResetDataLabelsLayout()
        {
        }

        /// <summary>
        /// The category text of a point: from the series' category source, else its number (1, 2,
        /// 3 ...) as the category axis shows it without categories.
        /// </summary>
        internal virtual string GetCategoryName(ChartPaintingContext context, IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
        {
            IAxisDataSource dataSource = this[seriesIndex].GetCategoryAxisSource(this, false, false, true);
            if (dataSource != null)
            {
                var result = CategoryAxis.GetCategoryText(context.ChartObject, dataSource, -1, axisIndex, ref LinkedNumberFormat.Default);
                if (result.Success)
                    return result.Text;
            }
            return (axisIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The legend text of an entry that the group writes itself; null leaves it to the plot area.
        /// </summary>
        internal virtual string GetLegendEntryText(ChartPaintingContext context, IDrawingContext drawingContext, int legendEntryIndex)
        {
            return null;
        }

        /// <summary>
        /// Whether the legend lists the entries in reverse order at the given legend position.
        /// </summary>
        internal virtual bool ShouldPaintReverseLegend(Position position)
        {
            return false;
        }

        internal virtual Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline = false)
        {
            return symbolSize;
        }

        internal virtual ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect)
        {
            return Legend.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, legendEntryRect, false);
        }

        internal virtual Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
        {
            return new Point(dataPointRect.X + dataPointRect.Width / 2, dataPointRect.Y + dataPointRect.Height / 2);
        }

        internal virtual string GetTooltipKey(ChartHitTestResult chartHitTestResult)
        {
            return null;
        }

        #endregion

        #region Styles

        /// <summary>
        /// Applies the chart style to the series of the group; their palette colours follow from
        /// startFlattenSeriesIndex (the index of the first series across the groups) and
        /// totalSeriesCount.
        /// </summary>
        internal virtual void ApplyChartStyle(ChartObject chartObject, int startFlattenSeriesIndex, int totalSeriesCount)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ApplyChartStyle(chartObject, this, startFlattenSeriesIndex + i, totalSeriesCount);
            }
            _dLbls?.ApplyChartStyle(chartObject, this, _dLbls);
        }

        /// <summary>
        /// Applies the style to a data point: its settings are layered over the default.
        /// </summary>
        internal virtual void ApplyChartStyle(ChartObject chartObject, DataPoint dataPoint, ShapeProperties dataPointDefaultSpPr)
        {
            var spPr = dataPointDefaultSpPr.Composite(dataPoint.ShapeProperties);
            spPr.Immune();
            dataPoint.ShapeProperties = spPr;
        }

        internal virtual void ReplaceChartStyleColor(ChartObject chartObject)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ReplaceChartStyleColor(chartObject, this);
            }
        }

        internal virtual void ClearToMatchStyle(ChartObject chartObject, Series series, bool keepCustomSettingsOnly)
        {
            series.ShapeProperties = ClearToMatchStyle(chartObject, series, -1, series.ShapeProperties, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Clears what equals the chart style from the group's series (their parts and formats) and
        /// its data labels.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ClearToMatchStyle(chartObject, this, keepCustomSettingsOnly);
            }
            _dLbls?.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Clears from spPr (of the series, or of its data point at dataPointIndex) what equals the
        /// style default in the series' (or point's) palette colour; null when nothing is left.
        /// </summary>
        internal ShapeProperties ClearToMatchStyle(ChartObject chartObject, Series series, int dataPointIndex, ShapeProperties spPr, bool keepCustomSettingsOnly)
        {
            if (spPr == null)
                return null;
            var (colorIndex, colorCount) = GetVaryColor(chartObject, series, dataPointIndex);
            ShapeProperties defaultSpPr = GetDefaultDataPointSpPr(chartObject, series, false).Clone(false).ApplyChartStyleColor(chartObject.ColorStyle, colorIndex, colorCount);
            return chartObject.ClearToMatchStyle(spPr, defaultSpPr, keepCustomSettingsOnly);
        }

        internal virtual void Initialize(ChartObject chartObject, ChartType chartType)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].Initialize(chartObject, this, chartType);
            }
        }

        /// <summary>
        /// Sets the 3-D view the chart type starts with; false when the group leaves it to the
        /// chart.
        /// </summary>
        internal virtual bool InitializeView3D(ChartObject chartObject, ChartType oldChartType, ChartType chartType)
        {
            return false;
        }

        internal virtual void ClearContents()
        {
        }

        #endregion

        #region Change of chart type

        internal virtual bool ShouldRevertSeriesOrder(ChartObject chartObject)
        {
            return false;
        }

        internal virtual bool ShouldPickUpDataPoint(ChartType newChartType, ChartObject oldChartObject, Chart oldChart)
        {
            return oldChart.GetType() == GetType();
        }

        internal virtual bool PickUpSmooth(Series sourceSeries)
        {
            return false;
        }

        internal virtual void PickUpFrom(ChartObject oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, bool pickUpDataPoint, ChartType chartType, ChartType oldType = ChartType.Unspecified)
        {
            PickUpFrom(oldChartObject, chartObject, worksheet, chart, 0, chart.Count, pickUpDataPoint, chartType, oldType);
        }

        /// <summary>
        /// Takes over count series of chart from startIndex on (their name, format, labels and,
        /// with pickUpDataPoint, their point formats) as new series of this group, and the vary
        /// colours setting where the group keeps one.
        /// </summary>
        internal virtual void PickUpFrom(ChartObject oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, int startIndex, int count, bool pickUpDataPoint = false, ChartType chartType = ChartType.Invalid, ChartType oldType = ChartType.Unspecified)
        {
            if (ShouldPickUpVaryColor)
                VaryColors = chart.VaryColors;
            for (int i = startIndex, end = Math.Min(chart.Count, startIndex + count); i < end; i++)
            {
                Series series = AddSeries();
                series.PickUpFrom(chartObject, oldChartObject, worksheet, chart[i], pickUpDataPoint);
            }
        }

        #endregion

        #region Copy, import, export, paint

        internal abstract Chart Clone(ChartObject chartObject, bool includeSeries);

        internal virtual Chart Duplicate(ChartObject chartObject)
        {
            Chart chart = Clone(chartObject, false);
            for (int i = 0, count = Count; i < count; i++)
            {
                chart.AddSeries(chartObject, i, this[i].Duplicate(chartObject));
            }
            return chart;
        }

        /// <summary>
        /// Reads the children of the group element up to its end tag.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        ImportNode(reader, packagePart, context, chartObject);
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        private protected abstract void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject);

        internal abstract void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c");

        /// <summary>
        /// Writes the group element (name, e.g. barChart) and its children.
        /// </summary>
        private protected void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string name, string prefix)
        {
            writer.WriteStartElement(prefix, name, null);
            ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
            writer.WriteEndElement();
        }

        private protected abstract void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c");

        internal abstract ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext);

        #endregion
    }

    internal abstract partial class Chart<T>
    {
        private protected abstract Chart<T> CreateInstance();

        /// <summary>
        /// A new group of the same kind with the group's data labels and, with includeSeries, clones
        /// of its series.
        /// </summary>
        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            Chart<T> clone = CreateInstance();
            clone._dLbls = (DataLabels)_dLbls?.Clone(true, true);
            if (includeSeries)
            {
                for (int i = 0, count = Count; i < count; i++)
                {
                    clone.AddSeries((T)GetGenericSeries(i).Clone(chartObject));
                }
            }
            return clone;
        }
    }

    internal abstract partial class Chart
    {
        #region Series collection

        internal bool ContainsSeries(Series series)
        {
            return GetSeriesIndex(series) >= 0;
        }

        /// <summary>
        /// Gets the plot order of the series: its index in the group.
        /// </summary>
        internal int GetPlotOrder(Series series)
        {
            return GetSeriesIndex(series);
        }

        /// <summary>
        /// Moves count series from index oldIndex on so that they start at newIndex.
        /// </summary>
        internal abstract void SetPlotOrder(int oldIndex, int newIndex, int count);

        internal void RemoveAllSeries(ChartObject chartObject)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                RemoveSeriesAt(chartObject, i);
            }
        }

        /// <summary>
        /// Releases what the series hold (names, label ranges) when the group is removed.
        /// </summary>
        internal void Delete()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].Delete(this);
            }
        }

        internal void DetachFromCalcEngine()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].DetachFromCalcEngine();
            }
        }

        internal void LoadFormulaBindings(Workbook workbook, ChartObject chartObject)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].LoadFormulaBindings(workbook, chartObject);
            }
        }

        internal bool ResetDataPointCache()
        {
            bool changed = false;
            for (int i = 0, count = Count; i < count; i++)
            {
                changed |= this[i].ResetDataPointCache();
            }
            return changed;
        }

        internal void HideDataLabels()
        {
            _dLbls = null;
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].DataLabels = null;
            }
        }

        #endregion

        #region Axes

        /// <summary>
        /// An axis id that was never set (a group read without its c:axId elements).
        /// </summary>
        internal bool IsInvalidAxisId(int axisId)
        {
            return axisId == int.MinValue;
        }

        /// <summary>
        /// After the plot area is read, a group whose category axis id is missing is bound to the
        /// primary category axis.
        /// </summary>
        internal void RefineAxisIDs(PlotArea plotArea)
        {
            if (IsInvalidAxisId(CategoryAxisId) && plotArea.PrimaryCategoryAxis != null)
            {
                SetCategoryAxis(plotArea.PrimaryCategoryAxis);
            }
        }

        /// <summary>
        /// Gets the category (or x) values of the group: those of the first series that has them.
        /// </summary>
        internal IAxisDataSource GetAxisDataSource(ChartObject chartObject, Axis axis)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                IAxisDataSource axisDataSource = this[i].GetCategoryAxisSource(this, false, false, true);
                if (axisDataSource != null)
                    return axisDataSource;
            }
            return null;
        }

        internal IAxisDataSource GetAxisDataSource(ChartObject chartObject, ChartAxisLayout axisLayout)
        {
            return GetAxisDataSource(chartObject, axisLayout.Axis);
        }

        internal IAxisDataSource GetAxisDataSource(PlotArea plotArea, Axis axis, int seriesIndex)
        {
            return this[seriesIndex].GetCategoryAxisSource(this, false, false, true);
        }

        #endregion

        #region Trendlines and markers

        internal int TrendlineCount
        {
            get
            {
                int trendlineCount = 0;
                for (int i = 0, count = Count; i < count; i++)
                {
                    trendlineCount += this[i].TrendlineCount;
                }
                return trendlineCount;
            }
        }

        internal int TrendlineVisibleCount
        {
            get
            {
                int trendlineCount = 0;
                for (int i = 0, count = Count; i < count; i++)
                {
                    Series series = this[i];
                    if (series.Visible)
                        trendlineCount += series.TrendlineCount;
                }
                return trendlineCount;
            }
        }

        internal void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ShowTrendline(chartObject, displayEquation, displayRSqure);
            }
        }

        internal void HideTrendline()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].HideTrendline();
            }
        }

        /// <summary>
        /// Gets the largest backward and forward forecast (in categories) of the trendlines of the
        /// group.
        /// </summary>
        internal (int primary, int secondary) GetTrendLineForecastMax()
        {
            int backward = 0, forward = 0;
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                for (int j = 0, n = series.TrendlineCount; j < n; j++)
                {
                    Trendline trendline = series.GetTrendline(j);
                    backward = Math.Max(backward, trendline.BackwardInt);
                    forward = Math.Max(forward, trendline.ForwardInt);
                }
            }
            return (backward, forward);
        }

        /// <summary>
        /// The marker of the chart style for the series at seriesIndex (by its display order).
        /// </summary>
        internal Marker GetChartStyleMarker(ChartObject chartObject, int seriesIndex)
        {
            int order = chartObject.PlotArea.GetSeriesDisplayIndex(this, this[seriesIndex]);
            return GetInitializedMarker(chartObject, chartObject.Style.GetMakerLayout(order));
        }

        #endregion

        #region Styles

        /// <summary>
        /// Puts the automatic colour in the scheme-based fill and line brush of the given
        /// properties, in place (as the band format of surface charts does for its own copy);
        /// a pen that is not mutable is cloned first. Other brushes are left as they are.
        /// </summary>
        internal static void ApplyAutoColor(ShapeProperties spPr, ColorStyle colorStyle, SchemeColor color)
        {
            if (spPr == null)
                return;
            if (spPr._fill != null && spPr._fill.IsSchemeBased())
                spPr._fill = spPr._fill.ApplyColorStyle(colorStyle, color);
            var pen = spPr._lineProperties;
            if (pen != null && pen.Brush != null && pen.Brush.IsSchemeBased())
            {
                var brush = pen.Brush.ApplyColorStyle(colorStyle, color);
                if (!pen.IsMutable)
                    spPr._lineProperties = pen = pen.Clone(false, false, true);
                pen.Brush = brush;
            }
        }

        internal void ClearToMatchColorStyle(ChartObject chartObject)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                this[i].ClearToMatchColorStyle(chartObject, this);
            }
        }

        /// <summary>
        /// Only fill and line of the series are taken from the style-matched result.
        /// </summary>
        internal virtual void ClearToMatchColorStyle(ChartObject chartObject, Series series)
        {
            ShapeProperties spPr = series.ShapeProperties;
            if (spPr == null)
                return;
            ShapeProperties newSpPr = ClearToMatchStyle(chartObject, series, -1, spPr, false);
            if (newSpPr == null)
            {
                series.ShapeProperties = null;
                return;
            }
            spPr._fill = newSpPr._fill;
            spPr._lineProperties = newSpPr._lineProperties;
        }

        #endregion
    }

    internal abstract partial class Chart<T>
    {
        internal override void SetPlotOrder(int oldIndex, int newIndex, int count)
        {
            List<T> moved = _series.GetRange(oldIndex, count);
            _series.RemoveRange(oldIndex, count);
            _series.InsertRange(Math.Min(newIndex, _series.Count), moved);
        }
    }

    internal abstract partial class Chart
    {
        /// <summary>
        /// Rows (or columns) of the data block each generated series takes: a bubble series has
        /// its y values and its sizes, every other series one row or column.
        /// </summary>
        internal int GetGeneratedRowColCount(ChartType chartType)
        {
            return chartType == ChartType.Bubble || chartType == ChartType.Bubble3DEffect ? 2 : 1;
        }

        /// <summary>
        /// Adds a series for each row (plotByColumns false) or column of dataRef, named by the
        /// matching cell of seriesNameRef and sharing the categories of categoryRef; the series
        /// are numbered from seriesIndexOffset + startIndex on (the series taken by an earlier
        /// group and those already in this one come first).
        /// </summary>
        internal void GenerateSeries(ChartObject chartObject, Worksheet worksheet, ChartType chartType, Reference seriesNameRef, Reference dataRef, Reference categoryRef, bool plotByColumns, int seriesIndexOffset, int startIndex)
        {
            if (dataRef.IsEmpty())
                return;
            int rowColCount = GetGeneratedRowColCount(chartType);
            ICategoryAxis axis = chartObject.GetAxis(CategoryAxisId) as ICategoryAxis;
            bool hasName = !seriesNameRef.IsEmpty();
            bool hasCategory = !categoryRef.IsEmpty();
            IAxisDataSource axisDataSource = null;
            int row = dataRef.Row, column = dataRef.Column;
            int nameRow = seriesNameRef.Row, nameColumn = seriesNameRef.Column;
            int seriesIndex = seriesIndexOffset + startIndex;
            while (row <= dataRef.Row2 && column <= dataRef.Column2)
            {
                Series series = AddSeries();
                Reference values;
                if (plotByColumns)
                {
                    values = new Reference(dataRef.Row, column, dataRef.Row2, column + rowColCount - 1);
                    column += rowColCount;
                }
                else
                {
                    values = new Reference(row, dataRef.Column, row + rowColCount - 1, dataRef.Column2);
                    row += rowColCount;
                }
                if (hasName)
                {
                    if (plotByColumns)
                        series.SetNameDataSource(chartObject, worksheet, seriesNameRef.Row, nameColumn, seriesNameRef.Row2, nameColumn++);
                    else
                        series.SetNameDataSource(chartObject, worksheet, nameRow, seriesNameRef.Column, nameRow++, seriesNameRef.Column2);
                }
                series.SetAutoSourceData(chartObject, worksheet, new Reference[] { values }, !plotByColumns);
                if (hasCategory)
                {
                    // One category source is built from the first series and shared by the others.
                    if (axisDataSource == null)
                        axisDataSource = ChartHelper.CreateAxisDataSource(chartObject, axis, null, worksheet, new Reference[] { categoryRef }, series.PreferXValuesAsNumeric, true);
                    series.SetCategorySourceData(chartObject, worksheet, axisDataSource);
                }
                else
                {
                    series.SetCategorySourceData(chartObject, worksheet, null);
                }
                series.Initialize(seriesIndex++, chartObject, this, chartType);
            }
        }
    }

    internal abstract partial class Chart
    {
        /// <summary>
        /// Gets the index of the last shown series, or -1.
        /// </summary>
        internal int GetLastVisibleGenericSeriesIndex()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].Visible)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Gets the number of categories the group plots: the most data points of a shown series.
        /// </summary>
        internal int GetCategoryPointCount()
        {
            int pointCount = 0;
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (series.Visible)
                    pointCount = Math.Max(pointCount, series.GetDataPointCount());
            }
            return pointCount;
        }

        /// <summary>
        /// The number format a value axis of the group shows when it follows no source: percent
        /// (built-in 9, 0%) for 100% stacked groups, else General.
        /// </summary>
        internal NumberFormat GetPreferredValueAxisNumberFormat()
        {
            return Is100PercentChart ? BuiltInNumberFormats.GetBuiltInNumberFormat(9, null) : NumberFormat.General;
        }

        /// <summary>
        /// Gives each series without error bars the default ones (the group's direction), as the
        /// series' ShowErrorBars setter does; the chart style is applied by the caller that holds
        /// the chart object.
        /// </summary>
        internal void ShowErrorBars()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                if (series.ErrorBarsList._size == 0)
                    series.InitializeErrorsBars(DefaultErrBarDirection);
            }
        }

        internal void HideErrorBars()
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                Series series = this[i];
                var errorBars = series.ErrorBarsList;
                errorBars.Clear();
                series.ErrorBarsList = errorBars;
            }
        }
    }

    internal abstract partial class Chart
    {
        /// <summary>
        /// Folds the series' references into one for the group: the first and the value
        /// references of the series are joined (in direction order), the last one must be the same
        /// for every series; empty references when they cannot be joined.
        /// </summary>
        internal virtual (WorksheetReference, WorksheetReference, WorksheetReference) GetDataRange(ref Direction direction)
        {
            var result1 = WorksheetReference.Empty;
            var resultValues = WorksheetReference.Empty;
            var resultShared = WorksheetReference.Empty;
            for (int i = 0, count = Count; i < count; i++)
            {
                var (ref1, values, shared) = this[i].GetDataRange(ref direction);
                if (!shared.IsEmpty)
                {
                    if (resultShared.IsEmpty)
                        resultShared = shared;
                    else if (!resultShared.Equals(shared))
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
                if (resultValues.IsEmpty)
                    resultValues = values;
                else
                {
                    resultValues = SpreadsheetHelper.CombineReferences(resultValues, values, ref direction);
                    if (resultValues.IsEmpty)
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
                if (result1.IsEmpty)
                    result1 = ref1;
                else if (!ref1.IsEmpty)
                {
                    result1 = SpreadsheetHelper.CombineReferences(result1, ref1, ref direction);
                    if (result1.IsEmpty)
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
            }
            return (result1, resultValues, resultShared);
        }
    }
}
