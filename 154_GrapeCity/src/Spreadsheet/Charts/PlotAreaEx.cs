/*
 * Implements the plot area for the extended chart family, whose series layouts include funnel,
 * waterfall, histogram, Pareto line and sunburst. It keeps its axes in the inherited _axes list
 * and its charts in _charts. Import reads a plotArea element: its plotAreaRegion becomes one
 * ChartEx holding the series, while axis and spPr children fill the axis list and shape
 * properties. Export writes the same structure back, with the series inside plotAreaRegion and the
 * axes after it. Before painting, UpdateAxesSettings creates default axes when the list is empty
 * and adds one layout per axis to the painting context. Axis roles follow type and list order,
 * with the first value or category axis acting as primary.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Collections.Generic;
using System.Xml;
using static System.Math;

namespace GrapeCity.Spreadsheet.Charts
{
    // 拡張plot area
    internal sealed class PlotAreaEx : PlotArea
    {
        #region constants

        private const int PADDING = 8;

        #endregion

        public PlotAreaEx()
        {
        }

        /// <summary>
        /// The four auto-generate overrides return fixed indices: primary value 0, secondary value
        /// 1, primary category 2, and -1 for the secondary category.
        /// </summary>
        internal override int GetAutoGeneratePrimaryCategoryIndex()
        {
            return 2;
        }

        internal override int GetAutoGenerateSecondaryCategoryIndex()
        {
            return -1;
        }

        internal override int GetAutoGeneratePrimaryValueIndex()
        {
            return 0;
        }

        internal override int GetAutoGenerateSecondaryValueIndex()
        {
            return 1;
        }

        /// <summary>
        /// Hides the base accessor with a cast to ChartEx, so every chart stored here must be a
        /// ChartEx; any other type would throw InvalidCastException at this cast.
        /// </summary>
        internal ChartEx GetChart(int index)
        {
            return (ChartEx)base.GetChart(index);
        }

        /// <summary>
        /// Never reserves a data table margin, whatever the painting context holds.
        /// </summary>
        internal override bool HasTableMargin(ChartPaintingContext context)
        {
            return false;
        }

        /// <summary>
        /// Classifies axes by type in list order: the first ValueAxisEx becomes primary and each
        /// later one overwrites secondaryVal, so with three value axes the last wins. Category axes
        /// follow the same rule, axes of other types are ignored, and seriesAx always stays null.
        /// </summary>
        internal override void GetAxes(out Axis primaryCat, out Axis primaryVal, out Axis secondaryCat, out Axis secondaryVal, out SeriesAxis seriesAx)
        {
            // Every output starts as null, so a role with no matching axis comes back null to the
            // caller.
            secondaryCat = primaryVal = secondaryVal = primaryCat = seriesAx = null;
            var size = _axes._size;
            if (size > 0)
            {
                var innerArray = _axes._innerArray;
                for (int i = 0; i < size; i++)
                {
                    var axis = innerArray[i];
                    if (axis is ValueAxisEx)
                    {
                        if (primaryVal == null)
                        {
                            primaryVal = axis;
                        }
                        else
                        {
                            secondaryVal = axis;
                        }
                    }
                    else if (axis is CategoryAxisEx)
                    {
                        if (primaryCat == null)
                        {
                            primaryCat = axis;
                        }
                        else
                        {
                            secondaryCat = axis;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Primary or secondary status is answered by the ChartEx that owns the axis, not by this
        /// plot area.
        /// </summary>
        internal override bool IsPrimaryAxis(Axis axis)
        {
            var chart = (ChartEx)GetChartFromAxis(axis);
            return chart.IsPrimaryAxis(axis);
        }

        /// <summary>
        /// Starts from the id of the last axis in the list and counts upward until no axis uses the
        /// value. With ids 5, 7, 6 it tries 7 (taken) and then 8 (free), returning 8. An empty list
        /// yields 0.
        /// </summary>
        private protected override int GenerateAxisId()
        {
            var size = _axes._size;
            if (size > 0)
            {
                var items = _axes._innerArray;
                int id = items[size - 1].Id;
                while (true)
                {
                    id++;

                    var used = false;
                    for (var i = 0; i < size; i++)
                    {
                        if (items[i].Id == id)
                        {
                            used = true;
                            break;
                        }
                    }
                    if (!used)
                    {
                        break;
                    }
                }
                return id;
            }
            return 0;
        }

        internal override void AddAxis(Axis axis)
        {
            // Reassigns a colliding id before adding, because lookups such as
            // GetAxis(series.AxisId) in GetUsedAxisByChart find axes by id and need each id to be
            // distinct.
            if (GetAxis(axis.Id) != null)
            {
                axis.Id = GenerateAxisId();
            }
            base.AddAxis(axis);
        }

        /// <summary>
        /// Always works on chart 0 and always reports legendEntryIndex 0. With a legend index, the
        /// entry is mapped to its series through the chart; otherwise index is ignored and the
        /// chart's visible series is returned.
        /// </summary>
        internal override Series GetVisibleSeriesFromFlattenIndex(ChartObject chartObject, int index, out Chart chart, out int legendEntryIndex, bool isLegendIndex)
        {
            legendEntryIndex = 0;

            var chartEx = GetChart(0);
            chart = chartEx;
            if (isLegendIndex)
            {
                var (series, seriesIndex) = chartEx.GetSeriesFromLegendEntryIndex(chartObject, index);
                return series;
            }
            else
            {
                return chartEx.GetVisibleSeries(out var _);
            }
        }

        /// <summary>
        /// Gives the series' position within the given chart; when series is null the caller's
        /// seriesIndex, -1 by default, is passed back unchanged.
        /// </summary>
        internal override int GetSeriesDisplayIndex(Chart chart, Series series, int seriesIndex = -1)
        {
            if (series != null)
            {
                return chart.GetSeriesIndex(series);
            }
            return seriesIndex;
        }

        /// <summary>
        /// Resolves to the first category axis in list order, which matches the axis that GetAxes
        /// treats as primary.
        /// </summary>
        internal override Axis PrimaryCategoryAxis
        {
            get { return GetCategoryAxis(); }
        }

        /// <summary>
        /// Linear scan that returns the first CategoryAxisEx, or null when the list holds none.
        /// </summary>
        internal CategoryAxisEx GetCategoryAxis()
        {
            var items = _axes._innerArray;
            var size = _axes._size;
            for (var i = 0; i < size; i++)
            {
                if (items[i] is CategoryAxisEx catAx)
                {
                    return catAx;
                }
            }
            return null;
        }

        internal override IValueAxis PrimaryValueAxis
        {
            get { return GetValueAxis(); }
        }

        /// <summary>
        /// Linear scan that returns the first ValueAxisEx, or null when the list holds none.
        /// </summary>
        internal ValueAxisEx GetValueAxis()
        {
            var items = _axes._innerArray;
            var size = _axes._size;
            for (var i = 0; i < size; i++)
            {
                if (items[i] is ValueAxisEx valAx)
                {
                    return valAx;
                }
            }
            return null;
        }

        private protected override void UpdateAxesSettings(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle availablePlotAreaRect)
        {
            // Default axes are only created when the list is empty and some series is visible; a
            // loaded axis list is never extended here.
            var axisCount = _axes._size;
            if (axisCount == 0)
            {
                if (GetSeriesVisibleCount() != 0)
                {
                    SeriesLayout layout = GetVisibleSeries().SeriesLayout;
                    bool usesX, usesV, usesC;

                    // A funnel gets only a category axis, a waterfall gets a primary value axis
                    // plus a category axis, and every other layout gets no axes at all.
                    switch (layout)
                    {
                        case SeriesLayout.Funnel:
                            usesX = usesV = false;
                            usesC = true;
                            break;
                        case SeriesLayout.Waterfall:
                            usesX = usesC = true;
                            usesV = false;
                            break;
                        default:
                            usesX = usesV = usesC = false;
                            break;
                    }
                    Initialize(context.Worksheet.Workbook, context.ChartObject, usesX, usesV, usesC ? AxisType.Category : (AxisType?)null, false);
                    // Recounted so that the loop below also visits the axes just created.
                    axisCount = _axes._size;
                }
            }
            var charts = _charts._innerArray;
            var chartCount = _charts._size;

            for (var i = 0; i < axisCount; i++)
            {
                var axis = (AxisEx)_axes._innerArray[i];
                // A value axis takes its automatic scale from the first chart shown on it; later
                // charts are skipped by the break, and a null layout adds nothing.
                if (axis is IValueAxis valAxis)
                {
                    for (var j = 0; j < chartCount; j++)
                    {
                        var chart = charts[j];
                        if (chart.IsShownInValueAxis(valAxis))
                        {
                            var axisLayout = CalculateAutomaticAxis(context, drawingContext, context.ChartObject, availablePlotAreaRect, chart, valAxis, GetAxisDataMinMax, false);
                            if (axisLayout != null)
                            {
                                context.Add(axisLayout);
                            }
                            break;
                        }
                    }
                }
                else if (axis is ICategoryAxis catAxis)
                {
                    // With zero data points no layout is added for this category axis.
                    var dataPointCount = GetDataPointCount(context.ChartObject.PlotArea, axis);
                    if (dataPointCount > 0)
                    {
                        var chartEx = (ChartEx)GetChartFromAxis(axis);
                        // Stays at 1 when labels are hidden, so every category gets a tick.
                        var majorUnit = 1;

                        if (axis.ShowLabels)
                        {
                            var plotAreaRect = chartEx.GetPlotAreaAnchorRect(availablePlotAreaRect, axis);
                            var textDoc = axis.GetTextFormat(context);
                            var font = GrapeCity.Spreadsheet.Drawing.ShapeProperties.GetDefaultFont(context.Worksheet.Workbook, axis.ShapeProperties);
                            // Measures the axis label format in the default font; only the
                            // resulting height of one label is used below.
                            var size = drawingContext.MeasureText(textDoc, font, new Size(10000, -10000), true);
                            var labelHeight = size.Height;
                            // Counts how many labels fit along the plot area height, at least 1,
                            // so the rounded-up division below never divides by zero. For example,
                            // a height of 300 with 25-high labels gives 12.
                            var maxLabelCount = Max(1, (int)(plotAreaRect.Height / labelHeight));
                            // Division rounded up spaces labels so they do not overlap. For example,
                            // 50 points with room for 12 labels gives a major unit of 5; fewer
                            // points than fitting labels still gives 1.
                            majorUnit = Max(1, (dataPointCount + maxLabelCount - 1) / maxLabelCount);
                        }

                        // Categories are numbered 1 to dataPointCount, and the minor unit of 0.5
                        // places minor ticks halfway between categories.
                        var axisLayout = new ChartAxisLayout(axis, false)
                        {
                            Min = 1,
                            Max = dataPointCount,
                            MajorUnit = majorUnit,
                            MinorUnit = 0.5,
                            ReverseOrder = chartEx.GetReverseOrder(axis),
                        };
                        var series = chartEx.GetVisibleSeries(out var _);
                        // For a histogram, labels show as many decimals as the more precise of the
                        // raw value at index 0 and the data minimum. A raw value of 2.5 (1 digit)
                        // and a minimum of 0.125 (3 digits) give 3, and a NaN minimum counts as 0.
                        if (series.SeriesLayout == SeriesLayout.Histogram)
                        {
                            var data = series.ProcessedData;
                            var lastValueFractionDigitCount = Grisu.GetFractionDigits(data.GetRawValue(0), false, out var _);
                            var fractionDigitCount = double.IsNaN(data.Min) ? 0 : Grisu.GetFractionDigits(data.Min, false, out var _);

                            axisLayout.MajorDecimalDigits = Max(lastValueFractionDigitCount, fractionDigitCount);
                        }
                        context.Add(axisLayout);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null visible series, searching the charts in order, or null when
        /// none is visible. GetLegendVaryColorCount, GetLegendVaryColorIndex and GetLegendEntryText
        /// read its layout directly, so they need a visible series.
        /// </summary>
        internal SeriesEx GetVisibleSeries()
        {
            var chartCount = ChartCount;
            for (var i = 0; i < chartCount; i++)
            {
                var chart = GetChart(i);
                var series = chart.GetVisibleSeries(out var _);
                if (series != null)
                {
                    return series;
                }
            }
            return null;
        }

        // 軸を取得
        private List<Axis> GetSameDirectionAxes(ChartPaintingContext context, bool vertical)
        {
            // An axis whose painted position is Left or Right goes into the vertical group; every
            // other position, including None, goes into the horizontal group.
            List<Axis> axises = null;
            var axisCnt = _axes._size;
            for (var i = 0; i < axisCnt; ++i)
            {
                var axis = (AxisEx)_axes._innerArray[i];
                var pos = context.GetAxisPosition(axis);
                if (vertical == (pos == Position.Left || pos == Position.Right))
                {
                    if (axises == null)
                    {
                        axises = new List<Axis>();
                    }
                    axises.Add(axis);
                }
            }
            // Returns null, not an empty list, when no axis matches; the gridline painter checks
            // for this.
            return axises == null ? null : axises;
        }

        internal override void PaintGridlines(ChartPaintingContext context, double zoomScale)
        {
            var catAxis = GetSameDirectionAxes(context, false);// gridline 横に目盛りの線　横方向
            var valAxis = GetSameDirectionAxes(context, true);

            // Minor gridlines for both groups are drawn before any major ones, so major lines end
            // up painted over minor ones.
            PaintGridlines(context, catAxis, false, zoomScale);
            PaintGridlines(context, valAxis, false, zoomScale);
            PaintGridlines(context, catAxis, true, zoomScale);
            PaintGridlines(context, valAxis, true, zoomScale);
        }

        private void PaintGridlines(ChartPaintingContext context, List<Axis> axes, bool major, double zoomScale)
        {
            if (axes != null)
            {
                var plotAreaShape = context.ChartShape.PlotAreaShape;
                // Walks the list backwards, so the first axis in the list is painted last.
                for (var i = axes.Count - 1; i >= 0; i--)
                {
                    if (major)
                    {
                        PaintMajorGridline(context, axes[i], plotAreaShape, zoomScale);
                    }
                    else
                    {
                        PaintMinorGridline(context, axes[i], plotAreaShape, zoomScale);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null instead of an empty list when there is no category axis, so callers must
        /// test for null.
        /// </summary>
        private protected override List<ICategoryAxis> GetCategoryAxes()
        {
            List<ICategoryAxis> axes = null;
            var axisCnt = _axes._size;
            for (var i = 0; i < axisCnt; i++)
            {
                var axis = (AxisEx)_axes._innerArray[i];
                if (axis is ICategoryAxis catAxis)
                {
                    if (axes == null)
                    {
                        axes = new List<ICategoryAxis>();
                    }
                    axes.Add(catAxis);
                }
            }
            return axes == null ? null : axes;
        }

        /// <summary>
        /// Returns null instead of an empty list when there is no value axis, so callers must test
        /// for null.
        /// </summary>
        internal override List<IValueAxis> GetValueAxes()
        {
            List<IValueAxis> axes = null;
            var axisCnt = _axes._size;
            for (var i = 0; i < axisCnt; i++)
            {
                var axis = (AxisEx)_axes._innerArray[i];
                if (axis is IValueAxis catAxis)
                {
                    if (axes == null)
                    {
                        axes = new List<IValueAxis>();
                    }
                    axes.Add(catAxis);
                }
            }
            return axes == null ? null : axes;
        }

        internal override bool HasAxisAtPosition(ChartPaintingContext context, Position position)
        {
            var axes = _axes;
            var count = axes.Length;
            for (var i = 0; i < count; i++)
            {
                var axis = (AxisEx)axes._innerArray[i];
                // Deleted axes never count as occupying a position, even when the context would
                // place them there.
                if (!axis.Deleted && context.GetAxisPosition(axis) == position)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the children of plotArea until its end tag. Each handler must consume its
        /// element's whole subtree, otherwise the next EndElement seen here would end the plot area
        /// early.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "plotAreaRegion":
                                ReadPlotAreaRegion(reader, packagePart, context, chartObject);
                                break;
                            case "axis":
                                var axis = AxisEx.CreateFrom(reader, packagePart, context);
                                // Added directly rather than through AddAxis, so ids read from the
                                // file are kept as they are, even when two of them collide.
                                _axes.Add(axis);
                                break;
                            case "spPr":
                                // Shares the field with plotSurface in ReadPlotAreaRegion;
                                // whichever of the two elements is read last sets the shape
                                // properties.
                                _spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Both the plot area's spPr and plotSurface's spPr are written back as plotSurface. A
            // file with a plotArea-level spPr therefore re-exports it inside plotAreaRegion.
            writer.WriteStartElement(prefix, "plotArea", null);

            writer.WriteStartElement(prefix, "plotAreaRegion", null);
            if (_spPr != null)
            {
                // 「plotSurface」タグをExportする
                writer.WriteStartElement(prefix, "plotSurface", null);
                // An empty set of shape properties still produces an empty plotSurface element.
                if (!_spPr.IsEmpty())
                {
                    _spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                }
                writer.WriteEndElement();
            }

            var chartCount = ChartCount;
            // Series from every chart go into the one plotAreaRegion, in chart order and then
            // series order.
            for (var _i = 0; _i < chartCount; _i++)
            {
                var chart = GetChart(_i);
                var seriesCount = chart.Count;
                for (var _j = 0; _j < seriesCount; _j++)
                {
                    chart[_j].Export(writer, packagePart, context, parent, chart, ref rImageId, prefix, "series");
                }
            }
            writer.WriteEndElement();

            // Axes are written after plotAreaRegion closes, as siblings inside plotArea.
            var axes = _axes;
            var count = axes.Length;
            for (var i = 0; i < count; i++)
            {
                var axis = axes._innerArray[i];
                axis.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            }
            writer.WriteEndElement();
        }

        private void ReadPlotAreaRegion(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            // Gathers every series of the region into a single ChartEx; the chart is only added to
            // the plot area if at least one series survives.
            var chart = new ChartEx();
            List<SeriesEx> paretoSeries = null;
            var done = false;
            while (!done && reader.Read())
            {
                var nt = reader.NodeType;
                switch (nt)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "plotSurface":// plotSurface
                                _spPr = Extensions.ReadShapePropertiesFromSpPrChild(reader, packagePart, context);
                                break;
                            case "series":
                                var series = new SeriesEx();
                                series.Import(reader, packagePart, context, chartObject);
                                // Gauge series are read to move the reader past them and then
                                // dropped, so they never reach the chart.
                                var type = series.SeriesLayout;
                                if (type != SeriesLayout.Gauge)// サポート外以外
                                {
                                    chart.AddSeries(series);
                                    if (type == SeriesLayout.ParetoLine)
                                    {
                                        if (paretoSeries == null)
                                        {
                                            paretoSeries = new List<SeriesEx>();
                                        }
                                        paretoSeries.Add(series);
                                    }
                                }
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (chart.Count > 0)
                        {
                            AddChartCore(chart, -1);
                        }
                        done = true;
                        break;
                }
            }
            // Each Pareto line is linked to the series that shares its very same _chartData
            // object; the object casts force a reference comparison and also keep the line from
            // matching itself. The matching index is stored in OwnerIndex, and the line's data is
            // then replaced by a ParetoChartData derived from that owner. Without a match,
            // OwnerIndex keeps whatever value it already had.
            if (paretoSeries != null)
            {
                var chartCount = chart.Count;
                for (int i = 0, n = paretoSeries.Count; i < n; i++)
                {
                    var series = paretoSeries[i];
                    var seriesData = series._chartData;
                    if (seriesData != null)
                    {
                        for (var j = 0; j < chartCount; j++)
                        {
                            var comparisonSeries = chart.GetGenericSeries(j);
                            if ((object)comparisonSeries != series && (object)comparisonSeries._chartData == seriesData)
                            {
                                series.OwnerIndex = j;
                                break;
                            }
                        }
                    }
                    series._chartData = new ParetoChartData(chart.GetGenericSeries(series.OwnerIndex));
                }
            }
            // Runs even when no series was found and the chart was never added.
            chart.SyncChartType();
        }

        /// <summary>
        /// Builds axes in a fixed order: the primary value axis on the left, then the secondary
        /// value axis, then a category axis at the bottom. Each gets a fresh id from
        /// GenerateAxisId, so on an empty list the ids run 0, 1 and so on.
        /// </summary>
        internal override void Initialize(Workbook workbook, ChartObject chartObject, bool addValAxis, bool addValAxis2, AxisType? catAxisType, bool addSeriesAxis, bool addSecondAxes = false, ChartType chartType = ChartType.Treemap, bool initSpPr = true)
        {
            if (addValAxis)
            {
                var valAxis1 = CreateNewValueAxis(false);
                valAxis1.Id = GenerateAxisId();
                valAxis1.Position = Position.Left;
                _axes.Add(valAxis1);
            }
            if (addValAxis2)
            {
                var valAxis2 = CreateNewValueAxis(true);
                Add2ndValueAxis(valAxis2);
            }
            if (catAxisType != null)
            {
                var axis = new CategoryAxisEx();
                axis.Id = GenerateAxisId();
                axis.Deleted = false;
                axis.Position = Position.Bottom;
                axis.Initialize(chartType);
                _axes.Add(axis);
            }
        }

        /// <summary>
        /// Overwrites whatever id the axis already had and appends it with Position.None.
        /// </summary>
        internal void Add2ndValueAxis(Axis secondValAxis)
        {
            secondValAxis.Id = GenerateAxisId();
            secondValAxis.Position = Position.None;
            _axes.Add(secondValAxis);
        }

        /// <summary>
        /// The secondary flag is passed to the new axis's own Initialize.
        /// </summary>
        private protected override Axis CreateNewValueAxis(bool secondary)
        {
            var axis = new ValueAxisEx();
            axis.Initialize(secondary);

            return axis;
        }

        internal override PlotAreaShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, ChartShape cachedChartShape)
        {
            // The base class paints the shape; the shape is then marked as neither sizable nor
            // movable.
            var plotAreaShape = base.Paint(context, drawingContext, cachedChartShape);
            plotAreaShape.CanSize = Sizing.None;
            plotAreaShape.CanMove = Moving.None;
            return plotAreaShape;
        }

        /// <summary>
        /// A waterfall legend uses three colours, and GetLegendVaryColorIndex gives each of its
        /// entries the colour equal to its entry index, 0 to 2. Other layouts defer to the base
        /// class.
        /// </summary>
        internal override int GetLegendVaryColorCount()
        {
            SeriesLayout layout = GetVisibleSeries().SeriesLayout;
            if (layout == SeriesLayout.Waterfall)
            {
                return 3;
            }

            return base.GetLegendVaryColorCount();
        }

        internal override int GetLegendVaryColorIndex(Chart chart, int legendSeriesIndex, int legendEntryIndex)
        {
            SeriesLayout layout = GetVisibleSeries().SeriesLayout;
            if (layout == SeriesLayout.Waterfall)
            {
                return legendEntryIndex;
            }

            return base.GetLegendVaryColorIndex(chart, legendSeriesIndex, legendEntryIndex);
        }

        /// <summary>
        /// The category axis and primary value axis are always the first of their type. A secondary
        /// value axis is returned only when the chart's second series is a Pareto line, and it is
        /// looked up by that series' AxisId, giving null if no axis has that id.
        /// </summary>
        private protected override void GetUsedAxisByChart(Chart chart, out Axis catAxis, out Axis valAxis1, out Axis valAxis2)
        {
            catAxis = GetCategoryAxis();

            var chartEx = (ChartEx)chart;
            // 縦のAxisを設定する
            valAxis1 = GetValueAxis();
            valAxis2 = null;
            if (chart.Count >= 2)
            {
                var series = chartEx.GetGenericSeries(1);
                if (series.SeriesLayout == SeriesLayout.ParetoLine)
                {
                    valAxis2 = GetAxis(series.AxisId);
                }
            }
        }

        private protected override GrapeCity.Spreadsheet.Drawing.ShapeProperties GetDefaultSpPr(ChartObject chartObject)
        {
            // With no shape properties of its own, the plot area has no default fill either.
            return _spPr == null ? null : base.GetDefaultSpPr(chartObject);
        }

        internal override string GetLegendEntryText(ChartPaintingContext context, IDrawingContext drawingContext, int legendEntryIndex, int sourceValueIndex, int startSeriesIndex, out int trendLineIndex)
        {
            var series = GetVisibleSeries();
            // For a sunburst, the caller's sourceValueIndex is replaced by the entry index times
            // the number of processed category levels. With 3 levels, entry 2 reads source value
            // 6.
            if (series.SeriesLayout == SeriesLayout.Sunburst)
            {
                var data = series._chartData;
                sourceValueIndex = legendEntryIndex * data.ProcessedCategoryLevelCount;
            }
            return base.GetLegendEntryText(context, drawingContext, legendEntryIndex, sourceValueIndex, startSeriesIndex, out trendLineIndex);
        }

    }
}
