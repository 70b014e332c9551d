/*
 * Builds, lays out and serializes a radar chart, where each series becomes a polygon around the
 * centre of a square plot area. Paint maps every series value onto the unit square: the value sets
 * the distance from the centre, and the category index sets a rotation from straight up.
 * DetectPlotAreaRect shrinks and shifts the square until the category labels fit, and
 * CircleAxisShape then places those labels with the same CalculateLabelPosition rule.
 * RadarValueAxisShape draws a spoke per category, RadarGridlineShape draws concentric polygons,
 * and all of them rely on GetMaxDataPointCount for the angular step. ImportNode and ExportNode
 * read and write the style, series, labels and the pair of axis ids that link the chart to its
 * axes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Radar chart group holding RadarSeries. _radarStyle decides whether series render as filled
    /// areas or as lines with optional markers, and that choice drives marker support, combo order,
    /// paint order and colour variation.
    /// </summary>
    internal sealed class RadarChart : Chart<RadarSeries>
    {
        #region Private Fields

        /// <summary>
        /// Gap, in drawing units, between the category circle and a category label that
        /// CalculateLabelPosition places at the top, bottom, left or right.
        /// </summary>
        private const double LABEL_PADDING = 3;
        /// <summary>
        /// Amount, multiplied by the device scale factor, by which DetectAxisBoundForUnitShape
        /// moves the left edge of the value axis bounds.
        /// </summary>
        private const double DISTANCE_UNIT_AND_AXIS = 95;

        #endregion
        #region Private Fields

        /// <summary>
        /// Ids of the category and value axes this chart is drawn against. They are filled by axId
        /// import, SetCategoryAxis or SetValueAxis, and copied by Clone.
        /// </summary>
        private int _catAxId;
        private int _valAxId;
        /// <summary>
        /// Read from the varyColors element and reset to false by Initialize before the base
        /// initialization runs.
        /// </summary>
        private bool _varyColors;
        /// <summary>
        /// Chosen from the radarStyle element; Filled switches painting to area shapes, and Marker
        /// makes AddMarker synthesize a default marker.
        /// </summary>
        private RadarStyle _radarStyle;

        #endregion
        #region Constructors

        public RadarChart()
        {
            // int.MinValue marks both axis ids as not yet assigned, so IsShownInValueAxis and
            // IsShownInCategoryAxis match no real axis until ids are set.
            _catAxId = _valAxId = int.MinValue;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Only these label parts can be shown; there are no position flags, and
        /// SupportDataLabelPosition accepts only Center.
        /// </summary>
        internal override DataLabelVisibilities SupportedDataLabelVisibilities => DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LegendKey | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.ValueFromCells;

        #endregion
        
        internal override bool IsSupportedMarker
        {
            // Filled radars draw areas only, so markers are reported as unsupported for that
            // style.
            get => _radarStyle != RadarStyle.Filled;
        }

        /// <summary>
        /// Ordering value for combo charts: the filled style returns 1 and every other style
        /// returns 3.
        /// </summary>
        internal override int ComboOrder
        {
            get
            {
                if (_radarStyle == RadarStyle.Filled)
                    return 1;
                else
                    return 3;
            }
        }

        internal override bool PaintBeforeAxis
        {
            // A filled area is painted before the axes, so the axis lines and labels are drawn
            // over it rather than hidden beneath it.
            get => _radarStyle == RadarStyle.Filled;
        }

        internal sealed override bool VaryByCategories(ChartObject chartObject)
        {
            // Filled radars never vary colours per category; line and marker styles defer to the
            // base rule.
            return _radarStyle != RadarStyle.Filled && base.VaryByCategories(chartObject);
        }

        internal override bool VaryColors { get => _varyColors; set => _varyColors = value; }


        internal RadarStyle RadarStyle { get => _radarStyle; set => _radarStyle = value; }

        internal override int CategoryAxisId => _catAxId;

        internal override int ValueAxisId => _valAxId;

        /// <summary>
        /// Factory used by the generic Chart base when it needs a new series of this chart's type.
        /// </summary>
        private protected override RadarSeries CreateSeries()
        {
            return new RadarSeries();
        }

        /// <summary>
        /// Radar charts offer no data table, axis titles or automatic label rotation; these three
        /// overrides always return false.
        /// </summary>
        internal override bool IsSupportedDataTable()
        {
            return false;
        }

        internal override bool IsSupportedAxisTitle()
        {
            return false;
        }

        internal override bool IsSupportedAutoLabelRotation(Axis axis)
        {
            return false;
        }

        private protected override MarkerLayout GetInitializedMarkerLayout(ChartObject chartObject, ChartStyle chartStyle, ChartType? chartType, int seriesIndex)
        {
            // With no explicit type, the type is derived from this chart. Plain Radar gets no
            // markers, while RadarMarkers and RadarFilled fall through to the base layout.
            if (chartType == null)
                chartType = GetChartType(chartObject);
            switch (chartType.Value)
            {
                case ChartType.Radar:
                    return MarkerLayout.NoMarker;
            }

            return base.GetInitializedMarkerLayout(chartObject, chartStyle, chartType, seriesIndex);
        }

        internal override Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline)
        {
            // Line-style radars with a line setting use the line-chart legend symbol size; filled
            // radars keep the size they were given.
            if (_radarStyle != RadarStyle.Filled && series.HasLineSetting(context.ChartObject))
                return LineChart.GetLegendSymbolSizeInternal(drawingContext, symbolSize);
            else
                return symbolSize;
        }

        internal override ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect)
        {
            // Line and marker styles paint the symbol through the shared legend helper; the filled
            // style paints none here and returns null.
            if (_radarStyle != RadarStyle.Filled)
                return Legend.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, legendEntryRect, true);
            else
                return null;
        }

        /// <summary>
        /// Returns the horizontal distance between the two neighbours of the top point on a circle
        /// of this radius, used as the maximum label width. Its size is 2r·sin(step). For 6
        /// categories the step is 60° and r = 100 gives about 173. With two or fewer categories the
        /// radius itself is returned.
        /// </summary>
        private double GetCategoryLabelWidth(double categoryRadius, int maxDataPointCount)
        {
            var p = new Point(categoryRadius, 0);
            var origin = new Point(categoryRadius, categoryRadius);

            if (maxDataPointCount > 2)
            {
                var dpAngle = 360.0 / maxDataPointCount;
                var p2 = GeometryHelper.Rotate(origin, p, GeometryHelper.ToRadians(-dpAngle));
                var p3 = GeometryHelper.Rotate(origin, p, GeometryHelper.ToRadians(dpAngle));

                return p3.X - p2.X;
            }
            else
                return categoryRadius;
        }
        /// <summary>
        /// Largest value count among all series, which gives the number of spokes and polygon
        /// corners. Series without number values are ignored, and the result is 0 when no series
        /// has any.
        /// </summary>
        private int GetMaxDataPointCount(ChartPaintingContext context)
        {
            var maxDataPointCount = 0;
            for (int seriesIndex = 0, seriesCount = this.Count; seriesIndex < seriesCount; seriesIndex++)
            {
                var series = this[seriesIndex];
                // Despite the variable name, these are the series number values; only their Count
                // is used.
                var categoryNames = series.GetNumberValues();
                if (categoryNames != null)
                    maxDataPointCount = Math.Max(maxDataPointCount, categoryNames.Count);
            }

            return maxDataPointCount;
        }

        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            // The flag is cleared before the base initialization, so any value the base sets
            // afterwards wins.
            _varyColors = false;
            base.Initialize(chartObject, chartType);
        }

        internal override bool IsShownInValueAxis(IValueAxis axis)
        {
            // The chart appears on a value axis only when the axis id matches the stored value
            // axis id.
            return _valAxId == axis.Id;
        }

        /// <summary>
        /// Builds the root shape: one series shape per series, each with its outline path,
        /// per-segment shapes, a marker layer, and a data label layer after it. Returns null when
        /// there are no series or the value axis has no layout. Coordinates are fractions of the
        /// plot area, with the centre at (0.5, 0.5) and a full-scale value at a radius of 0.5.
        /// </summary>
        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var seriesCount = this.Count;
            if (seriesCount > 0)
            {
                var valueAxisLayout = context.GetAxisLayout(_valAxId);
                if (valueAxisLayout != null)
                {
                    var workbook = context.Worksheet.Workbook;
                    var valAxis = valueAxisLayout.Axis;
                    var reverseOrder = valueAxisLayout.ReverseOrder;
                    var catAxisLayout = context.GetAxisLayout(this.CategoryAxisId);
                    var chartObject = context.ChartObject;

                    var categoryDataSource = GetAxisDataSource(chartObject, catAxisLayout);

                    // Under interpolation a missing value is skipped without breaking the line, so
                    // the neighbouring valid points are joined directly.
                    var interpolateMissingPoint = chartObject.DisplayBlanksAs == DisplayBlanksAs.Interpolated;

                    var maxDataPointCount = this.GetMaxDataPointCount(context);
                    var varyByCategories = this.VaryByCategories(chartObject);

                    // Main shape.
                    var rootShape = new ChartElementShape(null, (AutoShapeType)255, ChartElement.Chart);
                    // The root and every series shape use the unit square, so child positions are
                    // relative to the plot area rectangle.
                    rootShape.BoundsCore = Rectangle.UnitSquare;

                    var chartStyle = chartObject.Style;
                    var theme = workbook.Theme;
                    var zoomScale = Utils.ZoomScaleIncludeDpi(drawingContext);

                    // Angle between neighbouring spokes; 5 categories give 72°. Spoke k points
                    // straight up rotated by k times this angle.
                    var dpAngle = 360.0 / maxDataPointCount;
                    // Axis bounds are converted with GetScaleValue, as each value is below, so
                    // radial distance is linear in scale space (for example after a logarithmic
                    // transform).
                    var minScale = valAxis.GetScaleValue(valueAxisLayout.Min);
                    var maxScale = valAxis.GetScaleValue(valueAxisLayout.Max);
                    var valueScaleMaxMinDistance = maxScale - minScale;
                    var plotAreaRect = context.PlotAreaRect;
                    // Plot area centre in absolute units, used only to measure the data label
                    // radius.
                    var centerX = plotAreaRect.X + plotAreaRect.Width / 2;
                    var centerY = plotAreaRect.Y + plotAreaRect.Height / 2;

                    var chartIndex = chartObject.PlotArea.GetChartIndex(this);
                    for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                    {
                        DataLabelLayerShape dataLabelShapeLayer = null;
                        ChartElementShape markerLayer = null;

                        var series = this.GetGenericSeries(seriesIndex);
                        // Series-level labels override chart-level ones, and labels that are not
                        // displayable count as none, so no label layer is created for them.
                        var dataLabels = series.DataLabels ?? this.DataLabels;
                        if (dataLabels != null && !dataLabels.Displayable)
                            dataLabels = null;

                        if (dataLabels != null)
                            dataLabelShapeLayer = new DataLabelLayerShape(chartIndex, seriesIndex);

                        var numberValues = series.GetNumberValues();
                        if (numberValues != null)
                        {
                            var numberData = (GrapeCity.Spreadsheet.Charts.Data.NumberData)numberValues;
                            var pointCount = numberValues.Count;
                            if (pointCount == 0)
                                continue;

                            var centerPoint = new Point(0.5, 0.5);

                            // Filled style switches the series style to the data point element and
                            // the series shape to an area shape.
                            var shading = this._radarStyle == (RadarStyle.Filled);

                            var seriesSpPr = chartStyle.GetShapeStyle(shading ? ChartElement.DataPoint : ChartElement.SeriesLine, theme, series.ShapeProperties);
                            // When colours do not vary per category, the whole series takes an
                            // automatic scheme colour chosen by its display index among all series
                            // of the plot area.
                            if (!varyByCategories)
                            {
                                var colorIndex = chartObject.PlotArea.GetSeriesDisplayIndex(this, series, -1);
                                var colorStyle = chartObject.ColorStyle;
                                var seriesComponent = colorStyle.GetSchemeColor(colorIndex, chartObject.PlotArea.GetSeriesCount());

                                ApplyAutoColor(seriesSpPr, colorStyle, seriesComponent);
                            }
                            seriesSpPr = ShapeProperties.GetLineAdjustedSpPr(seriesSpPr, zoomScale);

                            SeriesShape seriesShape = shading ? (SeriesShape)new AreaSeriesShape(chartIndex, seriesIndex, seriesSpPr, AutoShapeType.Custom)
                                       : new LineSeriesShape(chartIndex, seriesIndex, seriesSpPr, AutoShapeType.Custom);
                            seriesShape.BoundsCore = Rectangle.UnitSquare;

                            // Two or more values form a polygon; a single value is drawn only as a
                            // marker in the else branch.
                            if (pointCount > 1)
                            {
                                var builder = FreeFormBuilder.Create(context.Worksheet, Rectangle.UnitSquare, new Size(1, 1));

                                // Build the line shape.
                                builder.AddPath(true, shading);
                                var previousPoint = Point.InvalidPoint;

                                // A single node value is reused for every point by updating
                                // Location before each AddNode call.
                                var afterMissingPoint = new FreeFormNode(EditingType.Corner, SegmentType.Line, default(Point));

                                Point point;
                                LineDataPointShape dataPointShape;

                                // Markers are gathered first and attached in one layer after the
                                // outline, so they draw over it.
                                var markerShapes = new DynamicArray<ChartElementShape>(0);
                                var midPointShapes = new DynamicArray<LineDataPointShape>(0);

                                // Runs pointCount + 1 times; the extra pass revisits category 0 to
                                // close the polygon. With 5 points, i = 5 maps back to category 0,
                                // adds the closing segment, and is excluded from markers and
                                // labels.
                                for (int i = 0; i <= pointCount; i++)
                                {
                                    var isLastIndex = i == pointCount;
                                    var categoryIndex = isLastIndex ? 0 : i;

                                    var value = numberValues.GetDoubleValue(categoryIndex);
                                    var originalValue = value;
                                    if (!double.IsNaN(value))
                                        value = valAxis.GetScaleValue(value);
                                    // A value counts as missing whether the source value is NaN or
                                    // the scale transform turns it into NaN.
                                    var isMissingValue = double.IsNaN(value);
                                    if (isMissingValue)
                                    {
                                        if (interpolateMissingPoint)
                                            continue;
                                        if (shading)
                                            point = centerPoint;
                                        else
                                        {
                                            // Line style breaks at a missing value: the invalid
                                            // previous point makes the next valid point start a
                                            // new subpath with no segment.
                                            previousPoint = Point.InvalidPoint;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Fraction of the unit square from the centre, from 0 to
                                        // 0.5. With min 0, max 10 and value 5 this gives 0.25.
                                        // Reversed order measures from the maximum, so value 8
                                        // gives (10 − 8)/10 × 0.5 = 0.1.
                                        var distanceValue = (reverseOrder ? maxScale - value : value - minScale) / valueScaleMaxMinDistance * 0.5;

                                        var basePoint = new Point(0.5, 0.5 - distanceValue);
                                        var dpPositionInRadiant = GeometryHelper.ToRadians(dpAngle * categoryIndex);

                                        // The point at that distance straight above the centre is
                                        // rotated onto the category's spoke.
                                        point = GeometryHelper.Rotate(centerPoint, basePoint, dpPositionInRadiant);
                                    }

                                    // A point equal to the previous one adds nothing: no node, no
                                    // segment shape and no marker.
                                    if (!previousPoint.Equals(point))
                                    {
                                        if (point.IsFinite())
                                        {
                                            if (previousPoint.IsFinite())
                                            {
                                                DataPoint artificialdp = series.GetDataPoint(categoryIndex, false, null);
                                                bool lineIsMergeable = false;
                                                // For line style with per-category colours, or a
                                                // data point with its own line settings, a new
                                                // subpath starts at this point. The segment from the
                                                // previous point is then left out of the shared
                                                // outline and drawn only by its own data point
                                                // shape.
                                                if (!shading && (varyByCategories || (artificialdp != null && artificialdp.ShapeProperties != null && artificialdp.ShapeProperties._lineProperties != null)))
                                                {
                                                    builder.AddPath(true, shading);
                                                    afterMissingPoint.Location = point;
                                                    builder.AddNode(ref afterMissingPoint);
                                                }
                                                else
                                                {
                                                    // Otherwise the point joins the shared outline, and
                                                    // the segment shape is kept only in midPointShapes,
                                                    // where CreateDataPointShape has usually given it a
                                                    // no-colour pen.
                                                    afterMissingPoint.Location = point;
                                                    builder.AddNode(afterMissingPoint);
                                                    lineIsMergeable = true;
                                                }

                                                dataPointShape = this.CreateDataPointShape(context, series, numberData, previousPoint, point, chartIndex, seriesIndex, categoryIndex, zoomScale);
                                                var dataPointBounds = dataPointShape.BoundsCore;
                                                // The segment bounds go to absolute plot-area units,
                                                // get their width corrected by the device scale
                                                // factor, and are converted back to fractions of the
                                                // plot area.
                                                var sourcePlotAreaRect = plotAreaRect.ApplyRelative(dataPointBounds);
                                                var correctionScaleX = Utils.DeviceScaleFactor(drawingContext);
                                                OfPieChart.CorrectingBoundsWidthScale(ref sourcePlotAreaRect, correctionScaleX);
                                                dataPointShape.BoundsCore = sourcePlotAreaRect.RelativeTo(plotAreaRect);

                                                if (lineIsMergeable)
                                                    midPointShapes.Add(dataPointShape);
                                                else
                                                    seriesShape.AddChild(dataPointShape);
                                            }
                                            else
                                            {
                                                // This is the first valid point after the start or
                                                // after a gap. A fresh subpath is opened only if the
                                                // current one already holds nodes, so leading gaps
                                                // create no empty paths.
                                                if (point.IsFinite())
                                                {
                                                    if (builder.IsCurrentPathContainedNode)
                                                        builder.AddPath(true, shading);
                                                    afterMissingPoint.Location = point;
                                                    builder.AddNode(ref afterMissingPoint);
                                                }
                                                dataPointShape = null;
                                            }

                                            // The closing pass repeats category 0, so no second
                                            // marker is added for it.
                                            if (!isLastIndex)
                                            {
                                                // Maps the position in the number data to the
                                                // original data point index, so per-point marker
                                                // settings are found.
                                                var sourceDataPointIndex = numberData.GetSourceDataPointIndex(categoryIndex);
                                                var markerShape = this.AddMarker(context, series, dataPointShape, chartIndex, seriesIndex, sourceDataPointIndex, point, zoomScale);
                                                if (markerShape != null)
                                                    markerShapes.Add(markerShape);
                                            }
                                        }
                                        else
                                            dataPointShape = null;

                                        previousPoint = point;
                                    }

                                    // Labels are made only for real categories with a finite
                                    // point, never for the closing pass or missing values.
                                    if (!isLastIndex && !isMissingValue && dataLabels != null && point.IsFinite())
                                    {
                                        #region Data Labels Shape

                                        PaintableDataLabel paintableLabel;
                                        int labelAxisIndex;
                                        if (catAxisLayout.IsDateAxis)
                                        {
                                            // On a date axis the label index comes from the date
                                            // grouping. A point with a negative group index or no
                                            // axis position gets no label, and the outer loop
                                            // moves to the next point.
                                            var dategroupingData = categoryDataSource.GetNumberValue(i);
                                            if (dategroupingData._idx < 0)
                                                continue;

                                            labelAxisIndex = catAxisLayout.GetDateAxisIndex(workbook, dategroupingData._value, false);
                                            if (labelAxisIndex < 0)
                                                continue;
                                        }
                                        else
                                            labelAxisIndex = i;

                                        var categoryName = this.GetCategoryName(context, drawingContext, seriesIndex, labelAxisIndex, i, true);

                                        // A label defined for this index is merged with the
                                        // current value and category; otherwise the collection's
                                        // default label is used.
                                        if (dataLabels.TryGet(i, out var baseDataLabel))
                                            paintableLabel = baseDataLabel.MergePaintingData(context, drawingContext,
                                                this, series, null, (valAxis as IValueAxis), null,
                                              originalValue, double.NaN, null, categoryName, i, dataLabels);
                                        else
                                            paintableLabel = dataLabels.GetDefaultPaintableDataLabel();

                                        if (paintableLabel != null && this.ShowLabels(paintableLabel))
                                        {
                                            // A label marked deleted is skipped even when the
                                            // collection would show it.
                                            if (baseDataLabel == null || !baseDataLabel.Deleted)
                                            {
                                                // The category name is passed on only if the label
                                                // shows it or already has one.
                                                if (!paintableLabel.ShowCategoryName && !paintableLabel.HasCategoryName())
                                                    categoryName = null;

                                                var dataLabelShape = paintableLabel.Paint(context, drawingContext, this, series, null, (valAxis as IValueAxis), null,
                                                    seriesIndex, null, categoryName, i, originalValue, double.NaN, null);
                                                if (dataLabelShape != null)
                                                {
                                                    // Locate the data label relative to plotarea.
                                                    var rotated = categoryIndex * dpAngle - 90;
                                                    var outerRadius = GeometryHelper.Distance(new Point(centerX, centerY), new Point(plotAreaRect.X + point.X * plotAreaRect.Width, plotAreaRect.Y + point.Y * plotAreaRect.Height));
                                                    dataLabelShape.LayoutPie(
                                                        context, drawingContext,
                                                          DataLabelPosition.OutsideEnd,
                                                          plotAreaRect, centerX, centerY,
                                                        rotated, rotated,
                                                        0,
                                                      outerRadius, baseDataLabel?.Layout, true);

                                                    dataLabelShapeLayer.AddChild(dataLabelShape);

                                                    #region LeaderLine
                                                    // Leader lines are drawn only for labels with an
                                                    // explicit layout, because only those can be moved
                                                    // away from their point.
                                                    if (dataLabels.ShowLeaderLines && baseDataLabel != null)
                                                    {
                                                        if (baseDataLabel.Layout != null)
                                                        {
                                                            var globalShapeRect1 = context.PlotAreaRect;
                                                            // The rectangle is moved to the origin so the point
                                                            // and the label bounds are expressed relative to the
                                                            // plot area.
                                                            globalShapeRect1.Location = default(Point);

                                                            var endPoint = new Point(point.X * globalShapeRect1.Width, point.Y * globalShapeRect1.Height);

                                                            var treeniv = globalShapeRect1.ApplyRelative(dataLabelShape.BoundsCore);
                                                            var leaderLine = dataLabels.PaintLeaderLine(context, globalShapeRect1.ApplyRelative(new Rectangle(point.X, point.Y, point.X, point.Y)), treeniv, endPoint, context.ChartObject.PlotArea.GetChartIndex(this), seriesIndex, i, 0);
                                                            if (leaderLine != null)
                                                                dataLabelShapeLayer.AddChild(leaderLine);
                                                        }
                                                    }
                                                    #endregion
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                }

                                // All shared subpaths become one non-selectable outline shape. It
                                // is added only if the builder produced geometry.
                                var lineShape = new ChartElementShape(seriesCount > 1 ? seriesSpPr.Clone(true) : seriesSpPr, AutoShapeType.Custom, ChartElement.None);
                                lineShape.Selectable = false;
                                if (builder.ConvertToShape(lineShape, false, false, false) != null)
                                    seriesShape.AddChild(lineShape);

                                // Mergeable segment shapes are attached only for line style; in
                                // filled style every segment is mergeable and none is attached.
                                if (!shading)
                                {
                                    for (int iii = 0, count = midPointShapes._size; iii < count; iii++)
                                        seriesShape.AddChild(midPointShapes._innerArray[iii]);
                                }

                                rootShape.AddChild(seriesShape);

                                // Overlay marker shape layer.
                                if (markerShapes._size > 0)
                                {
                                    if (markerLayer == null)
                                        markerLayer = new ChartElementShape(null, (AutoShapeType)255, ChartElement.Marker);

                                    for (int iii = 0, count = markerShapes._size; iii < count; iii++)
                                        markerLayer.AddChild(markerShapes._innerArray[iii]);
                                }

                            }
                            else
                            {
                                // Just one point exists, it can be drawn by pure Marker.
                                var value = numberValues.GetDoubleValue(0);
                                if (!CoreRT.IsInfinityOrNaN(value))
                                {
                                    var distanceValue = (reverseOrder ? maxScale - value : value - minScale) / valueScaleMaxMinDistance * 0.5;
                                    var basePoint = new Point(0.5, 0.5 - distanceValue);

                                    var sourceDataPointIndex = numberData.GetSourceDataPointIndex(0);
                                    var markerShape = this.AddMarker(context, series, null, chartIndex, seriesIndex, sourceDataPointIndex, basePoint, zoomScale);
                                    if (markerShape != null)
                                    {
                                        // The series shape is added to the root only when a marker
                                        // was actually produced.
                                        rootShape.AddChild(seriesShape);

                                        if (markerLayer == null)
                                            markerLayer = new ChartElementShape(null, (AutoShapeType)255, ChartElement.Marker);
                                        markerLayer.AddChild(markerShape);
                                    }
                                }
                            }

                            // The marker layer is added as the series shape's last child, above
                            // both the outline and the segment shapes.
                            if (markerLayer != null)
                                seriesShape.AddChild(markerLayer);
                        }


                        // Each series' label layer is added right after that series, so later
                        // series draw over earlier labels.
                        if (dataLabelShapeLayer != null)
                            rootShape.AddChild(dataLabelShapeLayer);
                    }

                    return rootShape;
                }
            }

            return null;
        }
        /// <summary>
        /// Picks the data point marker, then the series marker. With the Marker style and neither
        /// set, it creates a default whose style depends on the series index. The pixel size is
        /// converted to plot-area fractions, the shape is centred on location and linked to the
        /// segment shape if given, and null is returned when no marker applies.
        /// </summary>
        private DataPointShape AddMarker(ChartPaintingContext context, RadarSeries radarSeries, GrapeCity.Spreadsheet.Charts.Drawing.LineDataPointShape dataPointShape, int chartIndex, int seriesIndex, int dataPointIndex, Point location, double zoomScale)
        {
            var dataPoint = radarSeries.GetDataPoint(dataPointIndex, false);
            var marker = dataPoint?.Marker ?? radarSeries.Marker;
            if (marker == null && _radarStyle == RadarStyle.Marker)
                marker = new Marker(Marker.GetMarkerStyle(seriesIndex), null);
            if (marker != null)
            {
                var markerSize = marker.GetPaintingMarkerSize(context.ChartObject, this) * zoomScale;

                var scaleOffset = new Size(markerSize / context.PlotAreaRect.Width, markerSize / context.PlotAreaRect.Height);
                var markerShape = marker.Paint(context, chartIndex, seriesIndex, dataPointIndex, scaleOffset, false, zoomScale, null);
                var boundsCore = markerShape.BoundsCore;
                double halfWidth = boundsCore.Width / 2, halfHeight = boundsCore.Height / 2;
                markerShape.BoundsCore = new Rectangle(location.X - halfWidth, location.Y - halfHeight, location.X + halfWidth, location.Y + halfHeight);
                if (dataPointShape != null)
                    dataPointShape.MarkerShape = markerShape;
                return markerShape;
            }
            return null;
        }

        /// <summary>
        /// Creates the selectable shape for one segment from p1 to p2, with no fill and the data
        /// point line style. Without an explicit data point style, and without per-category
        /// colours, the pen is cloned with a no-colour brush so the visible stroke comes from the
        /// shared outline.
        /// </summary>
        private LineDataPointShape CreateDataPointShape(ChartPaintingContext context, RadarSeries radarSeries, NumberData data, Point p1, Point p2, int chartIndex, int seriesIndex, int dataPointIndex, double zoomScale)
        {
            var shapeProperties = GetDataPointSpPr(context, radarSeries, null, dataPointIndex, data.Count, -1, true);

            var dataPoint = radarSeries.GetDataPoint(dataPointIndex, false);
            var dataPointSpPr = dataPoint?.ShapeProperties;

            shapeProperties._fill = Brush.Empty;

            var pen = shapeProperties._lineProperties;

            if (pen != null && dataPointSpPr == null && !this.VaryByCategories(context.ChartObject))
            {
                pen = pen.Clone(false, false, true);
                pen.Brush = SolidColorBrush.NoColorBrush;

                shapeProperties._lineProperties = pen;
            }

            shapeProperties = ShapeProperties.GetLineAdjustedSpPr(shapeProperties, zoomScale);
            var lineDataPointShape = new LineDataPointShape(shapeProperties, AutoShapeType.Line, chartIndex, seriesIndex, dataPointIndex);
            // Bounds are the box spanning both ends, and the flips record direction. From (0.6,
            // 0.2) to (0.4, 0.5) the bounds are (0.4, 0.2)–(0.6, 0.5) with a horizontal flip only.
            lineDataPointShape.BoundsCore = new Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));

            if (p1.X > p2.X)
                lineDataPointShape.HorizontalFlip = true;
            if (p1.Y > p2.Y)
                lineDataPointShape.VerticalFlip = true;

            return lineDataPointShape;
        }

        /// <summary>
        /// The category axis covers the whole plot area. The value axis is moved so its right edge
        /// lies on the vertical centre line and its bottom lies AlignOffsetEnd below the centre, so
        /// it runs up the top spoke; its bounds are merged into unionRect.
        /// </summary>
        internal override bool LayoutAxis(ChartPaintingContext context, IDrawingContext drawingSurface, ref Rectangle unionRect, Rectangle plotAreaRect, AxisShape axisShape)
        {
            if (axisShape.Axis is CategoryAxis)
            {
                // Set fixed bounds for category axis shape.
                axisShape.BoundsCore = plotAreaRect;
            }
            else
            {
                var axisShapeRect = axisShape.BoundsCore;

                var centerX = plotAreaRect.X + plotAreaRect.Width / 2 - axisShapeRect.Width;
                var centerY = plotAreaRect.Y + plotAreaRect.Height / 2 - (axisShapeRect.Height - axisShape.AlignOffsetEnd);

                axisShapeRect = new Rectangle(centerX, centerY, centerX + axisShapeRect.Width, centerY + axisShapeRect.Height);

                axisShape.BoundsCore = axisShapeRect;
                unionRect = Rectangle.Union(unionRect, axisShapeRect);
            }

            return true;
        }

        internal override Rectangle DetectAxisBoundForUnitShape(ChartPaintingContext context, IDrawingContext drawingContext, AxisShape axisShape)
        {
            var scaleSize = Utils.DeviceScaleFactor(drawingContext);
            var axisShapeRect = axisShape.BoundsCore;

            // Only the left edge moves, widening the bounds by the scaled distance on that side.
            axisShapeRect.Left -= DISTANCE_UNIT_AND_AXIS * scaleSize;
            return axisShapeRect;
        }

        /// <summary>
        /// Top-left corner for category label index. Index 0 sits above the circle, midPoint below,
        /// and leftPoint and rightPoint beside it, each centred on its side and padded by
        /// LABEL_PADDING. Other labels are anchored at their rotated spoke end and pushed away by
        /// quadrant. With 8 labels, index 1 (45°) has its bottom-left corner at the point and index
        /// 5 (225°) its top-right.
        /// </summary>
        private static Point CalculateLabelPosition(int index, int maxDataPointCount, Size labelSize, Point categoryOriginPoint, double categoryRadius, int midPoint, int leftPoint, int rightPoint)
        {
            if (index == 0)
                return new Point(
                    categoryOriginPoint.X - labelSize.Width / 2,
                    categoryOriginPoint.Y - categoryRadius - LABEL_PADDING - labelSize.Height);
            else if (index == midPoint)
                return new Point(
                    categoryOriginPoint.X - labelSize.Width / 2,
                    categoryOriginPoint.Y + categoryRadius + LABEL_PADDING
               );
            else if (index == leftPoint)
                return new Point(
                    categoryOriginPoint.X - categoryRadius - LABEL_PADDING - labelSize.Width,
                    categoryOriginPoint.Y - labelSize.Height / 2);
            else if (index == rightPoint)
                return new Point(
                    categoryOriginPoint.X + categoryRadius + LABEL_PADDING,
                    categoryOriginPoint.Y - labelSize.Height / 2);

            // Rotation from the top spoke in degrees; the quadrant tests below assume it stays
            // under 360.
            var dpAngle = 360.0 / maxDataPointCount;
            var rotateAngle = index * dpAngle;

            var positionInRadian = GeometryHelper.ToRadians(rotateAngle);
            var labelPosPoint = GeometryHelper.Rotate(categoryOriginPoint, new Point(categoryOriginPoint.X, categoryOriginPoint.Y - categoryRadius), positionInRadian);

            if (rotateAngle < 90)
                return new Point(labelPosPoint.X, labelPosPoint.Y - labelSize.Height);
            else if (rotateAngle < 180)
                return labelPosPoint;
            else if (rotateAngle < 270)
                return new Point(labelPosPoint.X - labelSize.Width, labelPosPoint.Y);

            return new Point(labelPosPoint.X - labelSize.Width, labelPosPoint.Y - labelSize.Height);
        }

        internal override Rectangle GetPlotAreaAnchorRect(Rectangle plotAreaRect, Axis axis)
        {
            // The value axis is anchored to the upper half of the plot area, from the top edge
            // down to the centre, which matches the top spoke it is drawn along.
            if (axis is IValueAxis)
            {
                return new Rectangle(
                    plotAreaRect.left,
                    plotAreaRect.top,
                    plotAreaRect.right,
                    plotAreaRect.top + plotAreaRect.Height / 2);
            }
            return plotAreaRect;
        }

        internal override bool PaintCategoryAxis(ChartPaintingContext context, IDrawingContext drawingContext, ICategoryAxis axis, out AxisShape axisShape)
        {
            var xAxis = (CategoryAxis)axis;
            // The circle axis is painted only when labels are shown and the value axis has a
            // layout; otherwise no shape is produced, but true is still returned.
            bool isDisplayUnitCategory = xAxis.ShowLabels && context.GetAxisLayout(this._valAxId) != null;
            if (isDisplayUnitCategory)
            {
                var chartStyle = context.ChartObject.Style;
                var theme = context.Worksheet._workbook.Theme;
                var spPr = chartStyle.GetShapeStyle(ChartElement.CategoryAxis, theme, xAxis.ShapeProperties);
                spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, Utils.ZoomScaleIncludeDpi(drawingContext));

                // The spoke count is passed in so labels can be placed by index around the circle.
                axisShape = new CircleAxisShape(context, xAxis, spPr, GetMaxDataPointCount(context));
                xAxis.Paint(context, drawingContext, axisShape);
            }
            else
                axisShape = null;

            return true;
        }

        internal override bool PaintValueAxis(ChartPaintingContext context, IDrawingContext drawingContext, IValueAxis axis, out AxisShape axisShape)
        {
            var valueAxis = (ValueAxis)axis;
            var chartStyle = context.ChartObject.Style;
            var theme = context.Worksheet._workbook.Theme;
            var spPr = chartStyle.GetShapeStyle(ChartElement.ValueAxis, theme, valueAxis.ShapeProperties);
            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, Utils.ZoomScaleIncludeDpi(drawingContext));

            // The value axis shape draws one spoke per category, so it too receives the spoke
            // count.
            axisShape = new RadarValueAxisShape(context, valueAxis, spPr, GetMaxDataPointCount(context));
            valueAxis.Paint(context, drawingContext, axisShape);

            return true;
        }

        internal override bool PaintGridlines(ChartPaintingContext context, Axis axis, double zoomScale, out ChartElementShape minorGridlines, out ChartElementShape majorGridlines)
        {
            minorGridlines = majorGridlines = null;

            // Only the value axis produces radar gridlines; for the category axis both outputs
            // stay null.
            if (!(axis is ICategoryAxis))
            {
                var valAxisLayout = context.GetAxisLayout(axis.Id);
                var maxDataPointCount = GetMaxDataPointCount(context);

                var chartStyle = context.ChartObject.Style;
                var theme = context.Worksheet._workbook.Theme;

                var spPr = axis.MajorGridlinesSpPr;
                if (spPr != null)
                {
                    spPr = chartStyle.GetShapeStyle(ChartElement.GridlineMajor, theme, axis.MajorGridlinesSpPr);
                    var gridLine = spPr._lineProperties;
                    // A visible gridline without a positive width gets the default width, so it
                    // does not vanish at zero width.
                    if (gridLine.Visible && gridLine.Width <= 0)
                        gridLine.SetDefaultWidth();

                    spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, zoomScale);

                    // Gridline shapes cover the unit square and build their rings from the value
                    // axis layout at draw time.
                    majorGridlines = new RadarGridlineShape(valAxisLayout, maxDataPointCount, spPr, true);
                    majorGridlines.BoundsCore = Rectangle.UnitSquare;
                }

                spPr = axis.MinorGridlinesSpPr;
                if (spPr != null)
                {
                    spPr = chartStyle.GetShapeStyle(ChartElement.GridlineMajor, theme, axis.MinorGridlinesSpPr);
                    var gridLine = spPr._lineProperties;
                    if (gridLine.Visible && gridLine.Width <= 0)
                        gridLine.SetDefaultWidth();

                    spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, zoomScale);

                    minorGridlines = new RadarGridlineShape(valAxisLayout, maxDataPointCount, spPr, false);
                    minorGridlines.BoundsCore = Rectangle.UnitSquare;
                }
            }

            return true;
        }

        internal override bool PreferSquarePlotArea => true;

        internal override bool SupportAutoDetectPlotAreaRect => true;

        /// <summary>
        /// Finds which label indices line up with the bottom, right and left of the circle. n = 8
        /// gives mid 4, right 2 and left 6. n = 6 gives mid 3 and −1 for the sides. Odd n gives −1
        /// for all three, so such labels use the rotated placement.
        /// </summary>
        private static void GetAlignedPoints(int maxDataPointCount, out int midPoint, out int leftPoint, out int rightPoint)
        {
            midPoint = Math.DivRem(maxDataPointCount, 2, out var remainder);
            if (remainder != 0)
                midPoint = -1;

            rightPoint = Math.DivRem(maxDataPointCount, 4, out remainder);
            if (remainder != 0)
            {
                rightPoint = leftPoint = -1;
                return;
            }

            leftPoint = maxDataPointCount - rightPoint;
        }

        /// <summary>
        /// Starts from the base rectangle and, when category labels are shown and the axis shape
        /// exists, keeps the plot area square around its centre while shrinking its radius until
        /// the labels fit in the original rectangle. The square is then shifted to pull any
        /// overflowing side back inside.
        /// </summary>
        internal override Rectangle DetectPlotAreaRect(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect)
        {
            var initialRect = plotAreaRect;
            plotAreaRect = base.DetectPlotAreaRect(context, drawingContext, plotAreaRect);

            var categoryAxis = (CategoryAxis)context.ChartObject.GetAxis(_catAxId);
            if (categoryAxis.ShowLabels)
            {
                var radius = Math.Min(plotAreaRect.Width, plotAreaRect.Height) / 2;
                var axisShape = context.ChartShape.PlotAreaShape.GetAxisShape(categoryAxis);
                if (axisShape != null)
                {
                    var drawing = context.Worksheet.Drawing;
                    var maxDataPointCount = GetMaxDataPointCount(context);
                    var originPoint = new Point(plotAreaRect.X + plotAreaRect.Width / 2, plotAreaRect.Y + plotAreaRect.Height / 2);

                    int midPoint, leftPoint, rightPoint;
                    GetAlignedPoints(maxDataPointCount, out midPoint, out leftPoint, out rightPoint);

                    double previousRatio = 0;
                    Rectangle unionRect;
                    while (true)
                    {
                        // Label width is limited to the chord between the neighbours of a spoke;
                        // height is effectively unlimited.
                        var labelWidth = GetCategoryLabelWidth(radius, maxDataPointCount);
                        var labelMaxSize = new Size(labelWidth, 10000);
                        unionRect = plotAreaRect;

                        var labelShapeLayer = axisShape.LabelShapeLayer;
                        for (int i = 0, count = labelShapeLayer._childShapes._size; i < count; i++)
                        {
                            var labelShape = (GrapeCity.Spreadsheet.Charts.Drawing.LabelShape)labelShapeLayer._childShapes._innerArray[i];
                            if (!ReferenceEquals(labelShape, GrapeCity.Spreadsheet.Charts.Drawing.LabelShape.Empty))
                            {
                                var labelSize = labelShape.GetAutoSize(drawingContext, drawing, labelMaxSize);
                                // Each label's size is stored in its bounds at the origin;
                                // CircleAxisShape.Layout later reads that size to place the label.
                                labelShape.BoundsCore = new Rectangle(default(Point), labelSize);
                                var location = CalculateLabelPosition(i, maxDataPointCount, labelSize, originPoint, radius, midPoint, leftPoint, rightPoint);
                                var labelRect = new Rectangle(location, labelSize);
                                unionRect = Rectangle.Union(unionRect, labelRect);
                            }
                        }

                        // The loop stops when the circle plus labels fit in the original rectangle
                        // in both directions.
                        if (!(initialRect.Width < unionRect.Width) && !(initialRect.Height < unionRect.Height))
                            break;

                        var ratio = Math.Min(initialRect.Width / unionRect.Width, initialRect.Height / unionRect.Height);
                        // An unchanged ratio means shrinking made no progress, which stops the
                        // loop from running forever.
                        if (ratio == previousRatio)
                            break;

                        // The ratio is below 1 here, and the radius is multiplied by
                        // ratio·(ratio+1)/2, which shrinks it more than the ratio alone. A ratio
                        // of 0.8 scales the radius by 0.72.
                        radius *= ratio * (ratio + 1) / 2;
                        plotAreaRect = new Rectangle(originPoint.X - radius, originPoint.Y - radius, originPoint.X + radius, originPoint.Y + radius);
                        previousRatio = ratio;
                    }

                    // Overflow on the right is handled first, and the left side is checked only
                    // when the right does not overflow; the vertical case below follows the same
                    // pattern.
                    var overflow = unionRect.right - initialRect.right;
                    if (overflow > 0)
                        originPoint.X -= overflow;
                    else
                    {
                        overflow = initialRect.left - unionRect.left;
                        if (overflow > 0)
                            originPoint.X += overflow;
                    }

                    overflow = unionRect.bottom - initialRect.bottom;
                    if (overflow > 0)
                        originPoint.Y -= overflow;
                    else
                    {
                        overflow = initialRect.top - unionRect.top;
                        if (overflow > 0)
                            originPoint.Y += overflow;
                    }

                    plotAreaRect = new Rectangle(originPoint.X - radius, originPoint.Y - radius, originPoint.X + radius, originPoint.Y + radius);
                }
            }

            return plotAreaRect;
        }

        internal override Position GetAxisDisplayPosition(ChartPaintingContext context, Axis axis)
        {
            return context.GetAxisPosition(axis);
        }

        /// <summary>
        /// Asks for the Max form of compact axis for this chart type.
        /// </summary>
        internal override Chart.CompactAxis PreferCompactAxis => Chart.CompactAxis.Max;

        internal override bool IsShownInCategoryAxis(PlotArea plotArea, Axis axis)
        {
            return _catAxId == axis.Id;
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            // Dispatches on the child element name of the radarChart element; each series is
            // imported and added in document order, and unknown elements are skipped.
            switch (reader.LocalName)
            {
                case "radarStyle":
                    _radarStyle = Extensions.ReadRadarStyle(reader);
                    return;
                case "varyColors":
                    _varyColors = Extensions.GetValAttributeAsBoolean(reader, true);
                    return;
                case "ser":
                    var series = new RadarSeries();
                    series.Import(reader, packagePart, context, chartObject);
                    AddSeries(series);
                    return;
                case "dLbls":
                    (_dLbls = new DataLabels()).Import(reader, packagePart, context);
                    return;
                case "axId":
                    // Both axId elements are handled by ImportAxId, which fills the category and
                    // value ids by reference.
                    ImportAxId(reader, ref _catAxId, ref _valAxId);
                    return;
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    return;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // The base writes the radarChart wrapper and calls ExportNode for its children.
            ExportCore(writer, packagePart, context, parent, ref rImageId, "radarChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Any style other than Filled or Marker is written as standard.
            var radarStyle = "standard";
            switch (_radarStyle)
            {
                case RadarStyle.Filled:
                    radarStyle = "filled";
                    break;
                case RadarStyle.Marker:
                    radarStyle = "marker";
                    break;
            }

            // Children are written in the order the chart schema gives for a radar chart: style,
            // varyColors, series, labels, then the category and value axis ids.
            OpenXmlHelper.WritePropertyWithVal(writer, "radarStyle", radarStyle, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "varyColors", _varyColors, prefix);

            for (int seriesIndex = 0, seriesCount = this.Count; seriesIndex < seriesCount; seriesIndex++)
                this[seriesIndex].Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "ser");

            _dLbls?.Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "dLbls");

            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxId, prefix);
        }

        internal override void SetCategoryAxis(Axis primaryCategoryAxis)
        {
            // The crossing axis of the category axis becomes the value axis, so one call sets both
            // ids.
            _catAxId = primaryCategoryAxis.Id;
            _valAxId = primaryCategoryAxis.CrossAx;
        }

        internal override void SetValueAxis(IValueAxis primaryValueAxis)
        {
            _valAxId = primaryValueAxis.Id;
            // The mirror of SetCategoryAxis: the value axis's crossing axis becomes the category
            // axis.
            _catAxId = primaryValueAxis.CrossAx;
        }

        internal override ChartType GetChartType(ChartObject chartObject = null, Series series = null)
        {
            // Filled style always reports RadarFilled. Otherwise a series whose marker has a
            // non-default symbol reports RadarMarkers, and every other case, including the Marker
            // style without such a series, reports Radar.
            if (_radarStyle == RadarStyle.Filled)
                return ChartType.RadarFilled;

            var radarSeries = (RadarSeries)series;
            if (radarSeries != null && radarSeries.Marker != null && radarSeries.Marker.Symbol != default)
                return ChartType.RadarMarkers;

            return ChartType.Radar;
        }

        internal override bool SupportAxisTitle()
        {
            return false;
        }

        private protected override Chart<RadarSeries> CreateInstance()
        {
            return new RadarChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base copies the series and shared state, and the radar-specific fields are
            // copied here.
            var chart = (RadarChart)base.Clone(chartObject, includeSeries);
            chart._catAxId = _catAxId;
            chart._valAxId = _valAxId;
            chart._varyColors = _varyColors;
            chart._radarStyle = _radarStyle;
            return chart;
        }

        internal override string GetTooltipKey(ChartHitTestResult chartHitTestResult)
        {
            // Keys exist only for axis, title and gridline hits. A major gridline hit on the
            // primary value axis gives "Tooltip.MajorGridlines.RadarValue", a secondary value axis
            // gives "…SecondaryRadarValue", a category axis hit gives
            // "Tooltip.Axis.RadarCategory", and other axes give "Tooltip.<type>Series".
            switch (chartHitTestResult.Type)
            {
                case ChartHitTestType.Axis:
                case ChartHitTestType.AxisTitle:
                case ChartHitTestType.AxisUnitTitle:
                case ChartHitTestType.MajorGridlines:
                case ChartHitTestType.MinorGridlines:
                    var chartObject = chartHitTestResult.ChartObjectHit;
                    var axis = chartHitTestResult.AxisHit;
                    var hitType = chartHitTestResult.Type.ToString();
                    var isSecondary = !chartObject.PlotArea.IsPrimaryAxis(axis);

                    string chartName, axisName;
                    if (axis is ValueAxis)
                    {
                        chartName = isSecondary ? ".SecondaryRadar" : ".Radar";
                        axisName = "Value";
                    }
                    else if (axis is CategoryAxis)
                    {
                        chartName = ".Radar";
                        axisName = "Category";
                    }
                    else
                    {
                        chartName = string.Empty;
                        axisName = "Series";
                    }
                    return "Tooltip." + hitType + chartName + axisName;
                default:
                    return null;
            }
        }

        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            // An unspecified label position resolves to Center, the only position this chart
            // reports as supported and the only one it does not export.
            if (dataLabelPosition != DataLabelPosition.Unspecified)
                return dataLabelPosition;
            return DataLabelPosition.Center;
        }

        internal override bool SupportDataLabelPosition(DataLabelPosition dataLabelPosition)
        {
            return dataLabelPosition == DataLabelPosition.Center;
        }

        internal override bool SupportExportDataLabelPosition()
        {
            return false;
        }

        internal override bool SupportChartElementStyle(ChartElement element)
        {
            // Filled radars have no per-point line, so that style element is excluded; other
            // styles defer to the base.
            if (this.RadarStyle == RadarStyle.Filled)
                return element != ChartElement.DataPointLine;
            return base.SupportChartElementStyle(element);
        }

        /// <summary>
        /// Category axis drawn as labels around the circle. It takes no space of its own, and
        /// places its labels by index with the same rule DetectPlotAreaRect used to size the plot
        /// area.
        /// </summary>
        class CircleAxisShape : AxisShape
        {
            private int _maxDataPointCount;

            public CircleAxisShape(ChartPaintingContext context, Axis axis, ShapeProperties spPr, int maxDataPointCount)
: base(context, axis, context.GetAxisLayout(axis.Id), spPr, ChartElement.CategoryAxis)
            {
                _maxDataPointCount = maxDataPointCount;
            }
            internal override GrapeCity.Spreadsheet.Charts.Drawing.LabelShape CreateBackgroundLabelLayer()
            {
                return null;
            }

            internal override bool SupportAutoDetectPlotAreaRect => true;

            internal override int PreferredLabelLevelText => -1;

            internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize)
            {
                // CategoryAxis for radar chart does not need any size.
                return new Size(initialSize.Width, 0);
            }

            internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle axisRect)
            {
                var plotAreaRect = context.PlotAreaRect;
                // Radius and centre come from the current plot area, which DetectPlotAreaRect has
                // already made square when labels are shown.
                var shapeRadius = Math.Min(plotAreaRect.Width, plotAreaRect.Height) / 2;

                var originPoint = new Point(
                    plotAreaRect.X + plotAreaRect.Width / 2,
                    plotAreaRect.Y + plotAreaRect.Height / 2);

                var maxDataPointCount = _maxDataPointCount;

                var labelPointRadius = shapeRadius;

                int midPoint, leftPoint, rightPoint;
                RadarChart.GetAlignedPoints(maxDataPointCount, out midPoint, out leftPoint, out rightPoint);

                var childShapes = LabelShapeLayer;
                // Only as many labels as there are spokes are placed; extra label shapes keep
                // their bounds, and null entries are skipped.
                for (int i = 0, count = Math.Min(maxDataPointCount, childShapes.ChildCount); i < count; i++)
                {
                    var axisLabelShape = (GrapeCity.Spreadsheet.Charts.Drawing.LabelShape)childShapes._childShapes._innerArray[i];
                    if (axisLabelShape == null)
                        continue;

                    // The size was stored in the label bounds during plot-area detection and is
                    // reused unchanged here.
                    var labelSize = axisLabelShape.BoundsCore.Size;
                    var location = CalculateLabelPosition(i, maxDataPointCount, labelSize, originPoint, labelPointRadius, midPoint, leftPoint, rightPoint);

                    var labelRect = new Rectangle(location.X, location.Y, location.X + labelSize.Width, location.Y + labelSize.Height);
                    axisLabelShape.SetBoundsCore(labelRect);
                }
            }

            private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
            {
                return this.DrawShapeCore(workbook, drawingContext, shapeSize);
            }

            /// <summary>
            /// Selection outline is the set of each label's geometry, rotated with the label into
            /// plot-area coordinates. Null is returned when no label yields geometry, and
            /// indicatorSize ends as the last label's value.
            /// </summary>
            public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
            {
                indicatorSize = 3;
                var childShapes = this.LabelShapeLayer;
                var geometries = new List<IGeometry>();

                for (int i = 0, count = childShapes.ChildCount; i < count; i++)
                {
                    var childShape = childShapes.GetChildShape(i) as GrapeCity.Spreadsheet.Charts.Drawing.LabelShape;
                    if (childShape != null)
                    {
                        var childRect = shapeRect.ApplyRelative(childShape.BoundsCore);
                        childRect = childShape.GetRotatedRectangle(childRect, childShape.Rotation);
                        geometries.AddRange(childShape.GetSelectionGeometries(drawingContext, childRect, out indicatorSize));
                    }
                }

                return geometries.Count > 0 ? geometries.ToArray() : null;
            }
        }
        /// <summary>
        /// Value axis drawn as one spoke per category from the centre. A second instance with the
        /// TickMarks element draws only the tick marks along every spoke.
        /// </summary>
        class RadarValueAxisShape : ValueAxisShape
        {
            private int _maxDataPointCount;

            public RadarValueAxisShape(ChartPaintingContext context, ValueAxis axis, ShapeProperties spPr, int maxDataPointCount, ChartElement chartElement = ChartElement.ValueAxis) : base(context, axis, context.GetAxisLayout(axis.Id), spPr, chartElement)
            {
                _maxDataPointCount = maxDataPointCount;
            }

            internal override bool ShouldFlipAxis(Axis axis)
            {
                return false;
            }

            internal override bool SupportAutoDetectPlotAreaRect => true;

            internal override bool LabelOverlayPlotArea => true;

            internal override AxisShape PaintTickMarksCore(ChartPaintingContext context)
            {
                // Tick marks get their own shape of this type, so the same DrawShape code draws
                // ticks instead of spokes.
                return new RadarValueAxisShape(context, (ValueAxis)this.Axis, GetTickMarkSpPr(), _maxDataPointCount, ChartElement.TickMarks);
            }

            internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize)
            {
                // Line for Radar value axis should be visible with no ticks attached unless
                // The axis is set not to be shown("axis.ShowLabels" is false, but this does not effect to line drawing).
                var autoSize = base.GetAutoSize(context, drawing, initialSize);
                // A zero width becomes 1, so the shape still gets a drawable area.
                if (autoSize.Width == 0)
                    autoSize.Width = 1;

                return autoSize;
            }

            private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
            {
                // Line drawing is skipped when there is no visual shape or the pen brush is empty.
                var visualShape = this.DrawShapeCore(workbook, drawingContext, shapeSize);
                if (visualShape != null && _shapeProperties != null && _shapeProperties._lineProperties != null && _shapeProperties._lineProperties.Brush != Brush.Empty)
                {
                    var bounds = this.BoundsCore;
                    var size = shapeSize;
                    // The bounds are fractions of the plot area, so these scales are plot-area
                    // pixels. Subtracting the shifted origin puts the plot-area centre into this
                    // shape's local coordinates, and the radius is half the smaller plot side.
                    var scaleH = size.Height / bounds.Height;

                    var scaleW = size.Width == 0
                        ? scaleH
                        : (size.Width / bounds.Width);

                    var xShift = bounds.Left * scaleW;
                    var yShift = bounds.Top * scaleH;

                    var centerX = scaleW / 2 - xShift;
                    var centerY = scaleH / 2 - yShift;
                    var radius = Math.Min(scaleW, scaleH) / 2;

                    var topLeftOfCircle = centerY - radius;

                    var maxDataPointCount = _maxDataPointCount;
                    var dpAngle = 360.0 / maxDataPointCount;

                    var geometry = visualShape.CreateGeometry(true);
                    var pointA = new Point(centerX, centerY);
                    var pointB = new Point(centerX, topLeftOfCircle);

                    // The spoke instance draws lines from the centre, while the tick-mark instance
                    // draws only ticks, with minor and major sets controlled by the axis settings.
                    var isTickMark = this.IsTickMark;
                    if (!isTickMark)
                    {
                        geometry.MoveTo(pointA);
                        geometry.LineTo(pointB);
                    }

                    var isMinorTickMark = isTickMark && this.Axis.MinorTickMark != TickMark.None;
                    var isMajorTickMark = isTickMark && this.Axis.MajorTickMark != TickMark.None;

                    if (isMinorTickMark)
                        this.PaintTickMarks(workbook, pointB, pointA, geometry, 0, AxisLayout.ReverseOrder, false);
                    if (isMajorTickMark)
                        this.PaintTickMarks(workbook, pointB, pointA, geometry, 0, AxisLayout.ReverseOrder, true);

                    // Each further spoke gets its own geometry, rotated by its index times the
                    // step angle from the top spoke.
                    for (int i = 1; i < maxDataPointCount; i++)
                    {
                        var posAngle = GeometryHelper.ToRadians(i * dpAngle);
                        var pointBAfterRotate = GeometryHelper.Rotate(pointA, pointB, posAngle);

                        geometry = visualShape.CreateGeometry(true);
                        if (!isTickMark)
                        {
                            geometry.MoveTo(pointA);
                            geometry.LineTo(pointBAfterRotate);
                        }

                        if (isMinorTickMark)
                            this.PaintTickMarks(workbook, pointB, pointA, geometry, posAngle, AxisLayout.ReverseOrder, false);
                        if (isMajorTickMark)
                            this.PaintTickMarks(workbook, pointB, pointA, geometry, posAngle, AxisLayout.ReverseOrder, true);
                    }
                }

                return visualShape;
            }

            internal override void LayoutTickMarks(PlotAreaShape plotAreaShape, bool layout3D)
            {
                plotAreaShape.AddChartElementShape(this.PickUpChartElementShape(ChartElement.TickMarks, true));
            }

            /// <summary>
            /// Draws ticks along one spoke. The spoke is laid out vertically, then each tick is
            /// rotated by the given angle, which is already in radians. The tick height is
            /// proportional to its scaled value: with spoke length 100, min 0, max 50 and value 20,
            /// it sits 40 above the origin, or 60 in reversed order.
            /// </summary>
            private void PaintTickMarks(Workbook workbook, Point startPoint, Point originPoint, IGeometry geometry, double dpAngle, bool reserveOrder, bool major)
            {
                var valAxis = this.Axis;
                var minScale = valAxis.GetScaleValue(this.Min);
                var maxScale = valAxis.GetScaleValue(this.Max);
                var scaleRange = maxScale - minScale;

                double x = originPoint.X;
                double y = originPoint.Y;

                double yBorder = Math.Abs(startPoint.Y - originPoint.Y);

                // The number of ticks comes from the axis major or minor paint maximum; tick
                // values start at index 1.
                var count = major ? valAxis.GetMajorPaintMax(workbook, _axisLayout) : valAxis.GetMinorPaintMax(workbook, this.AxisLayout);

                var halfTickSize = this.TickSize / 2;
                var tickMark = major ? valAxis.MajorTickMark : valAxis.MinorTickMark;
                Func<Workbook, ChartAxisLayout, int, double> methodForGetScaleValue =
                    major ? new Func<Workbook, ChartAxisLayout, int, double>(valAxis.GetMajorScaleValue) : valAxis.GetMinorScaleValue;

                for (int i = 1; i <= count; i++)
                {
                    var value = methodForGetScaleValue.Invoke(workbook, this.AxisLayout, i);
                    value = valAxis.GetScaleValue(value);
                    var yValue = yBorder * ((reserveOrder ? maxScale - value : value - minScale) / scaleRange);

                    var pointY = y - yValue;

                    double pointAX = x;
                    double pointBX = x;
                    // Inside extends the tick by half its size to the right of the upright spoke,
                    // Outside to the left, and Cross both ways; any other mark gives a zero-length
                    // tick.
                    switch (tickMark)
                    {
                        case TickMark.Inside:
                            pointBX += halfTickSize;
                            break;
                        case TickMark.Outside:
                            pointAX -= halfTickSize;
                            break;
                        case TickMark.Cross:
                            pointAX -= halfTickSize;
                            pointBX += halfTickSize;
                            break;
                    }

                    var pointA = GeometryHelper.Rotate(originPoint, new Point(pointAX, pointY), dpAngle);
                    var pointB = GeometryHelper.Rotate(originPoint, new Point(pointBX, pointY), dpAngle);

                    DrawingHelper.DrawLine(geometry, pointA.X, pointA.Y, pointB.X, pointB.Y);
                }
            }

            /// <summary>
            /// Selection geometry is one rectangle around the union of all value axis label bounds,
            /// in the given rectangle's coordinates; null is returned when there is no label layer.
            /// </summary>
            public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
            {
                indicatorSize = 3;
                var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
                var geometry = visualShape.CreateGeometry(true);

                var subRect = Rectangle.Empty;

                var labelShapeLayer = this.LabelShapeLayer;
                if (labelShapeLayer != null)
                {
                    for (int i = 0; i < labelShapeLayer.ChildCount; i++)
                    {
                        var axisLabelShape = labelShapeLayer.GetChildShape(i) as GrapeCity.Spreadsheet.Charts.Drawing.ChartElementShape;
                        var axisLabelRect = shapeRect.ApplyRelative(axisLabelShape.BoundsCore);
                        if (subRect.IsEmpty)
                            subRect = axisLabelRect;
                        else
                            subRect.Union(axisLabelRect);
                    }
                    geometry.MoveTo(subRect.Location);
                    geometry.LineTo(new Point(subRect.Right, subRect.Y));
                    geometry.LineTo(new Point(subRect.Right, subRect.Bottom));
                    geometry.LineTo(new Point(subRect.X, subRect.Bottom));
                    geometry.Close();

                    return visualShape.GetGeometries();
                }

                return null;
            }
        }

        /// <summary>
        /// Gridlines drawn as concentric polygons, one per axis unit, with one corner per spoke.
        /// Selection uses the same construction but yields only points, not a stroked outline.
        /// </summary>
        internal class RadarGridlineShape : ChartElementShape
        {
            private ChartAxisLayout _valAxisLayout;
            private int _dataPointCount;

            internal Axis Axis => _valAxisLayout.Axis;

            public RadarGridlineShape(ChartAxisLayout valAxisLayout, int dataPointCount, ShapeProperties spPr, bool major) : base(spPr, AutoShapeType.Custom, major ? ChartElement.GridlineMajor : ChartElement.GridlineMinor)
            {
                _valAxisLayout = valAxisLayout;
                _dataPointCount = dataPointCount;
            }

            private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
            {
                var visualShape = base.DrawShape(workbook, drawingContext, shapeSize);
                BuildGeometry(drawingContext, new Rectangle(default(Point), shapeSize), visualShape, false);
                return visualShape;
            }

            /// <summary>
            /// Builds the rings in shapeRect's coordinates. Drawing passes the shape size at the
            /// origin, and selection passes the real rectangle.
            /// </summary>
            private void BuildGeometry(IDrawingContext drawingContext, Rectangle shapeRect, IVisualShape visualShape, bool isSelection)
            {
                var shapeSize = shapeRect.Size;
                var maxDataPointCount = _dataPointCount;

                var axisLayout = _valAxisLayout;
                var valAxis = axisLayout.Axis;

                var min = axisLayout.Min;
                var max = axisLayout.Max;
                var minScale = valAxis.GetScaleValue(min);
                var maxScale = valAxis.GetScaleValue(max);
                var scaleRange = maxScale - minScale;

                var shapeWidth = shapeSize.Width;
                var shapeHeight = shapeSize.Height;
                var radius = Math.Min(shapeWidth, shapeHeight) / 2;

                var originPoint = new Point((0.5) * shapeWidth + shapeRect.X, (0.5) * shapeHeight + shapeRect.Y);

                // The step angle is fixed before the selection clamp, so the selection's second
                // point is the true neighbouring corner.
                var dpAngle = 360.0 / maxDataPointCount;

                if (isSelection && maxDataPointCount > 2)
                {
                    // For selection at most two corners per ring are kept, and they are added with
                    // MoveTo only.
                    maxDataPointCount = 2;
                }
                // Logarithmic axes step one unit in scale space; otherwise the layout's major or
                // minor unit is used, depending on which gridline this is.
                var unit = valAxis.IsLogarithmicScale ? 1 : (this._chartElement == ChartElement.GridlineMajor ? axisLayout.MajorUnit : axisLayout.MinorUnit);
                // The ring count is truncated. Range 0–100 with unit 20 gives 5 rings at 20%, 40%
                // … 100% of the radius, with offsets measured from the centre.
                var unitCount = (int)((maxScale - minScale) / unit);
                for (int u = 1; u <= unitCount; u++)
                {
                    // Calculate the position of the equidistant Y of the inner circle
                    var uuv = u * unit;
                    double yValueD = 0.5 * shapeHeight - uuv / scaleRange * radius + shapeRect.Y;
                    var v1 = new Point(originPoint.X, yValueD);

                    var gridlineGeometry = visualShape.CreateGeometry(true);
                    gridlineGeometry.FillMode = GeometryFillMode.None;
                    gridlineGeometry.MoveTo(v1);

                    // With a single spoke there is no polygon, so the ring is only a vertical
                    // segment from above the centre to the same distance below.
                    if (maxDataPointCount == 1/*circle*/)
                    {
                        // Calculate the position of the equidistant Y of the outer circle
                        double yVal = 0.5 * shapeHeight + uuv / scaleRange * radius + shapeRect.Y;

                        var v2 = new Point(originPoint.X, yVal);
                        if (isSelection)
                            gridlineGeometry.MoveTo(v2);
                        else
                            gridlineGeometry.LineTo(v2);
                    }
                    else //(polygon)
                    {
                        // Each further corner is the ring's top point rotated by its spoke angle;
                        // for drawing, Close then joins the last corner back to the top.
                        for (int j = 1; j < maxDataPointCount; j++)
                        {
                            var posAngle = j * dpAngle;
                            var v2 = GeometryHelper.Rotate(originPoint, v1, GeometryHelper.ToRadians(posAngle));
                            if (isSelection)
                                gridlineGeometry.MoveTo(v2);
                            else
                                gridlineGeometry.LineTo(v2);
                        }
                    }
                    if(!isSelection)
                        gridlineGeometry.Close();
                }
            }

            public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
            {
                indicatorSize = 3;
                var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
                BuildGeometry(drawingContext, shapeRect, visualShape, true);
                return visualShape.GetGeometries();
            }
        }
    }
}
