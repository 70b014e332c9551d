/*
 * Models a surface chart, filled or wireframe, shown either as a 3D surface or as a flat top view,
 * and handles its band colors, legend text, painting and Open XML reading and writing. Paint
 * places every visible series on a 3D grid of points: X runs across the points, Y comes from the
 * value axis and Z runs across the series. GenerateTriangles splits each grid cell into two
 * triangles, and GenerateSurface cuts every triangle at the value levels of the major units so
 * that each piece takes the format of its band. Band formats are built in Initialize or read from
 * XML, restyled by ApplyChartStyle and ReplaceChartStyleColor, and turned into concrete colors per
 * band by GetPaintingBandSpPr, which also draws the legend keys. The View3D rotation decides
 * whether the chart counts as 3D or top view, and so both the reported chart type and the exported
 * element name.
 */
using System.Collections.Generic;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using System;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Xml;
using Brush = GrapeCity.Drawing.Brush;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using Point = GrapeCity.Drawing.Point;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class SurfaceChart : Chart<SurfaceSeries>
    {
        /// <summary>
        /// Axis ids start at int.MinValue, meaning unassigned, and are filled by SetCategoryAxis,
        /// SetSeriesAxis or ImportNode; ExportNode writes the category and value ids as they are.
        /// </summary>
        private protected int _catAxId;
        private protected int _valAxId;
        /// <summary>
        /// The series axis id decides whether Paint mirrors the Z order of the series, and it is
        /// exported only when it is neither -1 nor int.MinValue.
        /// </summary>
        private protected int _seriesAxId;
        /// <summary>
        /// Stays null until Initialize or an imported bandFmts element sets it. ApplyChartStyle,
        /// GetPaintingBandSpPr, Clone and ClearContents all dereference it.
        /// </summary>
        private BandFormats _bandFmts;
        /// <summary>
        /// Chooses line-only geometry over filled triangles in painting, and it is written to XML
        /// as the wireframe element.
        /// </summary>
        private bool _wireframe;
        
        /// <summary>
        /// Number of default band formats created, and the total count passed to the color style
        /// when it spreads scheme colors over the bands.
        /// </summary>
        const int BAND_COUNT = 15;

        internal BandFormats BandFormats => _bandFmts;
        
        internal override bool IsSupportedMarker => false;

        internal override DataLabelVisibilities SupportedDataLabelVisibilities => DataLabelVisibilities.SeriesName |
                                                                                  DataLabelVisibilities.CategoryName |
                                                                                  DataLabelVisibilities.Value |
                                                                                  DataLabelVisibilities.LegendKey |
                                                                                  DataLabelVisibilities.LeaderLines |
                                                                                  DataLabelVisibilities.ValueFromCells;

        /// <summary>
        /// Wireframe charts report their points as wireframe elements; filled ones report them as
        /// 3D data points.
        /// </summary>
        internal override ChartElement DataPointChartElement => _wireframe ? ChartElement.DataPointWireframe : ChartElement.DataPoint3D;

        /// <summary>
        /// CreateInstance calls this with the default, so Clone copies the real wireframe flag
        /// afterwards.
        /// </summary>
        internal SurfaceChart(bool wireFrame = true)
        {
            _wireframe = wireFrame;

            // int.MinValue marks every axis id as unassigned until axes are attached or imported.
            _catAxId = _valAxId = _seriesAxId = int.MinValue;
        }

        internal bool Wireframe
        {
            get => _wireframe;
            set => _wireframe = value;
        }

        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            base.Initialize(chartObject, chartType);
            // Must run after base.Initialize, because the default band format is read from the
            // style and the first series that the base has set up.
            _bandFmts = CreateDefaultBandFormats(chartObject);
        }

        /// <summary>
        /// For 3D data points it gives the passed properties a default pen when none is set and
        /// returns the same instance, changed in place. A null spPr comes back as null. Other
        /// elements go to the base.
        /// </summary>
        internal override ShapeProperties AutoFillSpPr(ShapeProperties spPr, ChartElement element)
        {
            if (element == ChartElement.DataPoint3D)
            {
                if (spPr != null && spPr._lineProperties == null)
                    spPr._lineProperties = Pen.CreateDefault();
                return spPr;
            }

            return base.AutoFillSpPr(spPr, element);
        }

        /// <summary>
        /// Each of the BAND_COUNT bands gets its own clone of the default format, so a later change
        /// to one band leaves the others alone. When there is no default format, the collection
        /// comes back empty.
        /// </summary>
        internal BandFormats CreateDefaultBandFormats(ChartObject chartObject)
        {
            BandFormats bandFmts = new BandFormats();
            ShapeProperties defaultSpPr = GetDefaultBandFormat(chartObject);
            if (defaultSpPr != null)
            {
                for (int i = 0; i < BAND_COUNT; i++)
                {
                    bandFmts.Add(new BandFormat
                    {
                        Index = (uint) i,
                        ShapeProperties = defaultSpPr.Clone(false)
                    });
                }
            }

            return bandFmts;
        }

        internal override bool IsSupportDateAxis => false;

        /// <summary>
        /// Top-view surface types start in top view, rotated 90 degrees on X with no Y rotation or
        /// perspective; IsSurface3DChart treats exactly that view as the flat chart. 3D surface
        /// types coming from that view get the default 3D view.
        /// </summary>
        internal override bool InitializeView3D(ChartObject chartObject, ChartType oldChartType, ChartType chartType)
        {
            // A true return follows each branch that sets the view here; any other chart type goes
            // to the base.
            View3D view3D = chartObject.View3D;
            if (view3D != null && chartType is ChartType.SurfaceTopView or ChartType.SurfaceTopViewWireframe)
            {
                view3D._rotX = 90;
                view3D._rotY = 0;
                view3D._perspective = 0;
                return true;
            }
            // A 3D surface type leaves the top view for the default 3D view; any other view is kept.
            if (view3D != null && chartType is ChartType.Surface or ChartType.SurfaceWireframe && !IsSurface3DChart(chartObject))
            {
                // After this, rotY is nonzero, so IsSurface3DChart reports the chart as 3D and
                // GetChartType and Export treat it that way.
                view3D._rotX = 15;
                view3D._rotY = 20;
                view3D._perspective = 30;
                return true;
            }

            return base.InitializeView3D(chartObject, oldChartType, chartType);
        }

        /// <summary>
        /// Band colors are remapped only when band formats exist and the style gives a default band
        /// format, which it does not for style id 102.
        /// </summary>
        internal override void ReplaceChartStyleColor(ChartObject chartObject)
        {
            base.ReplaceChartStyleColor(chartObject);
            if(_bandFmts == null) return ;

            var schemeClrs = GetDefaultBandFormat(chartObject);
            if(schemeClrs == null) return;
            _bandFmts.ReplaceChartStyleColor(chartObject, GetDefaultBandFormat(chartObject));
        }


        /// <summary>
        /// For style id 102 this returns null, which leaves CreateDefaultBandFormats empty and
        /// makes ReplaceChartStyleColor skip the bands. Otherwise it is the default data point
        /// format of the first series, or of no series when the chart has none.
        /// </summary>
        internal ShapeProperties GetDefaultBandFormat(ChartObject chartObject)
        {
            var styleId = chartObject.Style.Id;
            if (styleId == 102)
                return null;
            return GetDefaultDataPointSpPr(chartObject, Count > 0 ? this[0] : null);
        }

        /// <summary>
        /// Legend entry n is drawn with band n's format. GetDataPointSpPr ignores the series and
        /// the point and picks the band by the vary-color index, so the key matches the band's
        /// color on the surface.
        /// </summary>
        internal override ShapeProperties GetDefaultLegendSpPr(ChartPaintingContext context, Series series, int dataPointIndex)
        {
            return GetDataPointSpPr(context, series, null, dataPointIndex, GetDataPointCount(),
                dataPointIndex);
        }

        /// <summary>
        /// The value axis id is taken as the axis that the category axis crosses, not from a
        /// separate value-axis call.
        /// </summary>
        internal override void SetCategoryAxis(Axis primaryCategoryAxis)
        {
            _catAxId = primaryCategoryAxis.Id;
            _valAxId = primaryCategoryAxis.CrossAx;
        }

        internal override void SetSeriesAxis(Axis seriesAxis)
        {
            _seriesAxId = seriesAxis.Id;
        }

        internal override bool Is3D => true;
        internal override double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            // Depth is computed as for a standard grouping and sets the Z extent that Paint
            // spreads the series across.
            return GetBasedDepthCore(context, plotAreaRect, true, Grouping.Standard);
        }

        internal override bool IsSupportedDataTable()
        {
            return false;
        }
        
        /// <summary>
        /// Left or right legends are painted in reverse order, so the highest value band comes
        /// first in a vertical legend.
        /// </summary>
        internal override bool ShouldPaintReverseLegend(Position position)
        {
            return position == Position.Right || position == Position.Left;
        }

        /// <summary>
        /// Each legend entry names a value range between two neighboring major ticks. For example,
        /// with the tick count at 5, entry 0 reads tick0-tick1, or tick4-tick5 when the value axis
        /// is reversed. Entries past the last tick range get one more range from the last tick to
        /// the axis maximum, but only when that tick lies below the maximum. All other entries go
        /// to the base text.
        /// </summary>
        internal override string GetLegendEntryText(ChartPaintingContext context, IDrawingContext drawingContext, int legenEntryIndex)
        {
            Workbook workbook = context.Worksheet.Workbook;
            ChartAxisLayout valAxisLayout = context.GetAxisLayout(ValueAxisId);
            Axis valAxis = valAxisLayout.Axis;
            int maxLegendEntryCount = valAxis.GetMajorPaintMax(workbook, valAxisLayout);
            // Mirrors the index on a reversed value axis, so index i maps to max - i - 1; only the
            // first branch below uses it.
            int currentLegendEntryIndex = valAxisLayout.ReverseOrder ? maxLegendEntryCount - legenEntryIndex - 1 : legenEntryIndex;
            if (legenEntryIndex < maxLegendEntryCount)
            {
                string legendEntryText = GetLegendEntryText(context, workbook, drawingContext, valAxis, valAxisLayout, currentLegendEntryIndex);
                string legendEntryText2 = GetLegendEntryText(context, workbook, drawingContext, valAxis, valAxisLayout, currentLegendEntryIndex + 1);
                return legendEntryText + "-" + legendEntryText2;
            }

            if (valAxis.GetMajorScaleValue(workbook, valAxisLayout, maxLegendEntryCount) < valAxisLayout.Max)
            {
                string labelText = GetLegendEntryText(context, workbook, drawingContext, valAxis, valAxisLayout, maxLegendEntryCount);
                // The upper bound of the final range is the raw maximum, printed without the axis
                // number format.
                string text = valAxisLayout.Max.ToString();
                return labelText + "-" + text;
            }

            return base.GetLegendEntryText(context, drawingContext, legenEntryIndex);
        }
        
        /// <summary>
        /// Formats the major tick value at the given index with the value axis label format. When
        /// formatting fails or yields empty text, it falls back to the plain double string.
        /// </summary>
        private string GetLegendEntryText(ChartPaintingContext context, Workbook workbook, IDrawingContext drawingContext, Axis axis, ChartAxisLayout chartAxisLayout, int legenEntryIndex)
        {
            double majorScaleValue = axis.GetMajorScaleValue(workbook, chartAxisLayout, legenEntryIndex);
            FormatResult labelFormat = axis.GetLabelFormat(workbook, context, drawingContext, context.ChartObject, this, 0, legenEntryIndex, legenEntryIndex, new NumberValue(majorScaleValue, legenEntryIndex));
            if (labelFormat.Success && !string.IsNullOrEmpty(labelFormat.Text))
            {
                return labelFormat.Text;
            }

            return majorScaleValue.ToString();
        }

        /// <summary>
        /// Copies the first series' fill and line into every band format after the base style is
        /// applied, so this reads this[0] and expects at least one series. When the series has no
        /// fill, the bands are left unchanged.
        /// </summary>
        internal override void ApplyChartStyle(ChartObject chartObject, int startFlattenSeriesIndex, int totalSeriesCount)
        {
            base.ApplyChartStyle(chartObject, startFlattenSeriesIndex, totalSeriesCount);
            var shapeProperties = this[0].ShapeProperties;
            var fill = shapeProperties._fill;
            if (fill == null) return;
            
            for (int i = 0; i < _bandFmts.ItemCount; i++)
            {
                var bandSpPr = _bandFmts.GetBandFormat(i).ShapeProperties;
                if(bandSpPr == null) continue;
                
                var tmpFill = fill;
                if (tmpFill != null)
                {
                    // A scheme-based fill is cloned and recolored per band, index i out of
                    // BAND_COUNT, so the bands get graded colors instead of one shared color.
                    if (tmpFill.IsSchemeBased())
                    {
                        tmpFill = tmpFill.Clone();
                        tmpFill = tmpFill.ApplyStyleColors(chartObject.ColorStyle, i, BAND_COUNT);
                        bandSpPr._fill = tmpFill;
                    }
                    else if (bandSpPr._fill != null)
                        bandSpPr._fill.Union(tmpFill);
                    else
                        bandSpPr._fill = tmpFill.Clone();
                }

                var lineProperties = shapeProperties._lineProperties;
                if (lineProperties != null && !lineProperties.IsEmpty())
                {
                    var lineBrush = lineProperties.Brush;
                    // Only scheme-based line brushes are recolored per band; a cloned pen then
                    // carries the new brush, and the series pen is never changed.
                    var changeBrush = lineBrush.IsSchemeBased();
                    if (changeBrush)
                    {
                        lineProperties = lineProperties.Clone(false, false, false);
                        lineProperties.Brush = lineBrush.ApplyStyleColors(chartObject.ColorStyle, i, BAND_COUNT);
                    }

                    // Merges into the band's existing pen, or stores a pen copy. When the brush
                    // was recolored, the clone from above is already a private copy.
                    if (bandSpPr._lineProperties != null)
                        bandSpPr._lineProperties = bandSpPr._lineProperties.Merge(lineProperties);
                    else
                        bandSpPr._lineProperties = changeBrush ? lineProperties : lineProperties.Clone(false, false, false);
                }
            }
        }

        /// <summary>
        /// Resolves the format used to draw band varyColorIndex. It starts from the stored band
        /// format, or from a blank one when the index is at or past ItemCount. Wireframe bands get
        /// a one-point pen in the band's scheme color when they have no line brush, plus an empty
        /// fill. Filled bands without a fill take the pen's brush or the scheme color. Scheme-based
        /// fill and line brushes are then resolved against the color style. Stored formats are
        /// cloned before any change, so painting never alters BandFormats.
        /// </summary>
        private ShapeProperties GetPaintingBandSpPr(ChartObject chartObject, int varyColorIndex)
        {
            bool hasBandSpPr = varyColorIndex < _bandFmts.ItemCount;
            var bandSpPr = hasBandSpPr ? _bandFmts.GetBandFormat(varyColorIndex).ShapeProperties : null;
            bandSpPr ??= new ShapeProperties(false);

            // The scheme color for this band out of BAND_COUNT is the fallback color in both modes
            // and the target when scheme brushes are resolved below.
            var schemeColor = chartObject.ColorStyle.GetSchemeColor(varyColorIndex, BAND_COUNT);
            if(_wireframe)
            {
                bandSpPr = hasBandSpPr ? bandSpPr.Clone(false) : bandSpPr;
                if (bandSpPr._lineProperties == null || bandSpPr._lineProperties.Brush == null)
                    bandSpPr._lineProperties = new Pen(schemeColor, 1d);
                bandSpPr._fill = Brush.Empty;
            }
            else
            {
                if (bandSpPr._fill == null)
                {
                    bandSpPr = hasBandSpPr ? bandSpPr.Clone(false) : bandSpPr;
                    if(bandSpPr._lineProperties != null && bandSpPr._lineProperties.Brush != null)
                        bandSpPr._fill = bandSpPr._lineProperties.Brush;
                    else
                        bandSpPr._fill = new SolidColorBrush(schemeColor);
                }
            }

            // Scheme-based fills are resolved to a concrete brush here; the properties are cloned
            // first when they are not mutable.
            if (bandSpPr._fill != null && bandSpPr._fill.IsSchemeBased())
            {
                if(!bandSpPr.Mutable)
                {
                    bandSpPr = bandSpPr.Clone();
                }
                bandSpPr._fill = bandSpPr._fill.ApplyColorStyle(chartObject.ColorStyle, schemeColor);
            }
            // The line brush is resolved the same way, and the pen and its owner are made writable
            // before the resolved brush is stored.
            if (bandSpPr._lineProperties != null)
            {
                var brush = bandSpPr._lineProperties.Brush;
                if(brush != null && brush.IsSchemeBased())
                {
                    brush = brush.ApplyColorStyle(chartObject.ColorStyle, schemeColor);
                }
                if(!bandSpPr._lineProperties.IsMutable)
                    bandSpPr._lineProperties = bandSpPr._lineProperties.Clone(false, false, true);
                if(!bandSpPr.Mutable)
                    bandSpPr = bandSpPr.Clone();
                bandSpPr._lineProperties.Brush = brush;
            }

            return bandSpPr;
        }

        /// <summary>
        /// The band is chosen only by varyColorIndex; the series, point index, override and
        /// includeSeriesSettings arguments play no part.
        /// </summary>
        internal override ShapeProperties GetDataPointSpPr(ChartPaintingContext context, Series series, ShapeProperties overrideSeriesSpPr, int dataPointIndex, int varyColorCount, int varyColorIndex = -1, bool includeSeriesSettings = true)
        {
            return GetPaintingBandSpPr(context.ChartObject, varyColorIndex);
        }

        /// <summary>
        /// Builds the surface shape. It reads the visible series values, maps each value to a 3D
        /// point in plot-area units, works out one horizontal slice level per band, and then has
        /// GenerateSurface fill a clipped child shape with the cut triangles.
        /// </summary>
        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingSurface)
        {
            ChartObject chartObject = context.ChartObject;
            Workbook workbook = chartObject.Worksheet.Workbook;
            int chartIndex = chartObject.PlotArea.GetChartIndex(this);
            int seriesSize = 0;
            var allSeries = GetGenericSeriesArray();
            var visibleSeriesCount = VisibleCount;
            int[] seriesPointsArr = new int[visibleSeriesCount];
            INumericValues[] series = new INumericValues[visibleSeriesCount];
            for (int i = 0; i < visibleSeriesCount; ++i)
            {
                var aSeries = GetVisibleSeries(i) as SurfaceSeries;
                // seriesSize becomes the largest point count of any visible series and sets the
                // width of every row in the point grid.
                seriesSize = Math.Max(seriesSize, seriesPointsArr[i] = (series[i] = aSeries.GetNumberValues()).Count);
            }

            //Get Value Axis Layout.
            var valAxisLayout = context.GetAxisLayout(ValueAxisId);
            var catAxisLayout = context.GetAxisLayout(CategoryAxisId);
            Axis valAxis = valAxisLayout.Axis;
            double max = valAxis.GetScaleValue(valAxisLayout.Max);
            double min = valAxis.GetScaleValue(valAxisLayout.Min);
            double majorUnit = valAxis.GetMajorUnit(valAxisLayout.MajorUnit);
            double delta = valAxisLayout.Delta(workbook);
            var plotAreaRect = context.PlotAreaRect;
            var plotAreaWidth = plotAreaRect.Width;
            var plotAreaHeight = plotAreaRect.Height;

            var colorStyle = context.ChartObject.ColorStyle;
            // One band per major unit across the value range, rounded up. For example, a range of
            // 100 with a major unit of 20 gives 5 bands, and a range of 90 also gives 5, since 4.5
            // rounds up.
            int bandCount = (int)Math.Ceiling(delta / valAxis.GetScaleValue(majorUnit));

            // Band formats are resolved once per band here, so every triangle piece in the same
            // band shares the same instance.
            var bandFmts = new ShapeProperties[bandCount];
            for (int i = 0; i < bandCount; ++i)
                bandFmts[i] = GetPaintingBandSpPr(context.ChartObject, i);

            double deep = 0.0d;
            double totalDepth =  GetDepthSize(context, context.PlotAreaRect);
            double depth = totalDepth - deep;
            // Series i sits at Z = depth * i / (count - 1). For example, 3 series over a depth of
            // 90 give Z values of 0, 45 and 90. A single series would give 0/0, but the surface is
            // only generated for two or more series.
            double maxPosition = visibleSeriesCount - 1;

            // Plot-area units per scaled value unit. For example, a height of 200 over a range of
            // 100 gives 2, so a value of 25 with a maximum of 100 lands at y = (100 - 25) * 2 =
            // 150. Y grows downward from the axis maximum.
            double ySpace = plotAreaHeight / delta;

            var points = new Point3D[visibleSeriesCount][];
            var values = new double[visibleSeriesCount][];
            var seriesAxis = context.ChartObject.PlotArea.GetAxis(_seriesAxId);
            // A reversed series axis mirrors every Z about the total depth.
            var revert = seriesAxis != null ? seriesAxis.ReverseOrder : false;

            for (int i = 0; i < visibleSeriesCount; ++i)
            {
                points[i] = new Point3D[seriesSize];
                values[i] = new double[seriesSize];
                var zCoordinate = deep + depth * i / maxPosition;
                if(revert)
                    zCoordinate = totalDepth - zCoordinate;
                var seriesValues = series[i];
                for (int j = 0; j < seriesSize; ++j)
                {
                    // Points are spread evenly across the width. For example, 5 points over 400
                    // give X values of 0, 100, 200, 300 and 400. A reversed category axis mirrors
                    // X.
                    double x = (double)j / (seriesSize - 1) * plotAreaWidth;

                    if(catAxisLayout.ReverseOrder)
                        x = plotAreaWidth - x;
                    double yVal = seriesValues.GetDoubleValue(j);
                    // Missing values (NaN) are drawn as 0 before scaling, so every grid point gets
                    // a height.
                    if (double.IsNaN(yVal))
                        yVal = 0;
                    // Converts the value in place into the same scaled units as max and min above.
                    valAxis.GetScaleValue(ref yVal, min);

                    values[i][j] = yVal;
                    // Clamps Y to the plot area, so values outside the axis range flatten onto its
                    // top or bottom edge.
                    double y = Math.Min(plotAreaHeight, Math.Max(0, (max - yVal) * ySpace));

                    if(valAxisLayout.ReverseOrder)
                        y = plotAreaHeight - y;

                    // Coordinates are rounded to three decimals, the same rounding
                    // FindIntersection applies to the crossing points it computes.
                    x = Math.Round(x, 3);
                    y = Math.Round(y, 3);
                    points[i][j] = new Point3D(x, y, zCoordinate);
                }
            }

            // 计算格网线
            delta /= valAxis.GetScaleValue(majorUnit);
            // delta is now the range in major units, and slice i is the screen Y of the upper edge
            // of band i, counted from the bottom. For example, with a height of 200 and delta 5,
            // the slices are 160, 120, 80, 40 and 0. With delta 4.5, the last slice drops below 0
            // and is clamped to 0.
            var ySlices = new double[bandCount];
            for (int i = 0; i < bandCount; i++)
            {
                ySlices[i] = Math.Round(Math.Max(0, plotAreaHeight - (i + 1) * plotAreaHeight / delta), 3);
            }

            // The root shape carries the total depth for the 3D view and gets child geometry only
            // when a surface can be built.
            var shape = new SurfaceChartShape(context.ChartObject, new ShapeProperties(false), AutoShapeType.Custom);
            shape._depth = totalDepth;
            shape.BoundsCore = Rectangle.UnitSquare;
            // Triangles join neighboring series rows, so a surface needs at least two visible
            // series.
            if (visibleSeriesCount >= 2)
            {
                // The container clips its triangle geometry to the unit bounds, and it can neither
                // be rotated nor selected.
                var seriesShape = new ChartElementShape(null, AutoShapeType.None, ChartElement.None)
                {
                    BoundsCore = Rectangle.UnitSquare,
                    CanRotate = false,
                    ClipToBounds = true,
                    Selectable = false
                };
                GenerateSurface(seriesShape, points, bandFmts, ySlices, values);
                shape.AddChild(seriesShape);
            }

            return shape;
        }
        
        /// <summary>
        /// Cuts every generated triangle into band pieces. Vertices are sorted by Y in descending
        /// order, so topNode has the greatest Y, which is the lowest point on the plot since Y
        /// grows downward, and bottomNode has the smallest. The slices are walked from the bottom
        /// of the plot up, and wireFramePoints keeps the crossing points of the previous slice.
        /// Each band's piece lies between the previous and the current crossing, and the walk stops
        /// once the triangle's remaining top part has been emitted.
        /// </summary>
        private void GenerateSurface(Shape seriesShape, Point3D[][] seriesPoints, ShapeProperties[] spPrs, double[] ySlices,
            double[][] seriesValues)
        {
            List<Point3D> generatedTriangles = GenerateTriangles(seriesPoints, seriesValues);
            for (int index = 0; index < generatedTriangles.Count; index += 3)
            {
                var points = OrderTriangleNodes(new[]
                {
                    generatedTriangles[index], generatedTriangles[index + 1], generatedTriangles[index + 2]
                });

                var topNode = points[0];
                var middleNode = points[1];
                var bottomNode = points[2];

                // The bounding box of the whole triangle, not of each piece, decides which piece
                // edges TryAddWireFramePoints keeps as outline.
                double x1 = Math.Min(topNode.X, Math.Min(middleNode.X, bottomNode.X));
                double x2 = Math.Max(topNode.X, Math.Max(middleNode.X, bottomNode.X));
                double z1 = Math.Min(topNode.Z, Math.Min(middleNode.Z, bottomNode.Z));
                double z2 = Math.Max(topNode.Z, Math.Max(middleNode.Z, bottomNode.Z));

                List<Point3D> wireFramePoints = new List<Point3D>();

                for (int i = 0; i < ySlices.Length; i++)
                {
                    List<Point3D> intersectionPoints =
                        FindIntersectionsWithTriangle(ySlices[i], bottomNode, middleNode, topNode);
                    if (intersectionPoints.Count > 1)
                    {
                        // Both this slice and the previous one cross the triangle, so the band
                        // piece is the four-point strip between the two crossing segments. Filled
                        // mode splits it into triangles 0-1-2 and 2-1-3.
                        if (wireFramePoints.Count > 1)
                        {
                            Point3D[] points2;
                            if (_wireframe)
                            {
                                points2 = new[] { wireFramePoints[0], wireFramePoints[1], intersectionPoints[0], intersectionPoints[1] };
                                ThreeDGeometryShape geometryShape2 = CreateTriangleShape(points2, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                                seriesShape.AddChild(geometryShape2);
                            }
                            else
                            {
                                points2 = new[] { wireFramePoints[0], wireFramePoints[1], intersectionPoints[0], intersectionPoints[1] };
                                ThreeDGeometryShape geometryShape2 = CreateTriangleShape(points2, spPrs[i], x1, x2, z1, z2, ySlices[i], new []{ 0, 1, 2, 2, 1, 3 });
                                seriesShape.AddChild(geometryShape2);
                            }
                            
                            // When the middle vertex lies below this slice on screen, the strip
                            // misses the corner at the middle vertex. A triangle from the middle
                            // vertex to its crossings at this slice and at the previous slice
                            // fills it. The previous slice exists here, since wireFramePoints only
                            // holds two points after an earlier pass.
                            if (middleNode.Y > ySlices[i])
                            {
                                var point1 = FindIntersection(middleNode, bottomNode, ySlices[i]);
                                var point2 = FindIntersection(middleNode, topNode, ySlices[i - 1]);
                                if (point1 != null && point2 != null)
                                {
                                    points2 = OrderTriangleNodes(new[]
                                    {
                                        point1.Value, point2.Value, middleNode
                                    });

                                    ThreeDGeometryShape geometryShape2 = CreateTriangleShape(points2, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                                    seriesShape.AddChild(geometryShape2);
                                }
                            }
                        }
                        else
                        {
                            // This is the first slice crossing the triangle, so the piece runs
                            // from the crossing segment down to topNode, the vertex with the
                            // greatest Y. topNode is appended when there are at most two
                            // crossings.
                            var pointsArray = intersectionPoints.ToArray();
                            if (pointsArray.Length <= 2)
                            {
                                Array.Resize(ref pointsArray, pointsArray.Length + 1);
                                pointsArray[intersectionPoints.Count] = topNode;
                            }
                            var geometryShape = CreateTriangleShape(pointsArray, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                            seriesShape.AddChild(geometryShape);
                            
                            // When the middle vertex also lies below the slice, the triangle from
                            // topNode, the middle vertex and the middle-to-bottom crossing adds
                            // the part of the band that the first piece misses.
                            if (middleNode.Y > ySlices[i])
                            {
                                var point1 = FindIntersection(middleNode, bottomNode, ySlices[i]);
                            
                                if (point1 != null)
                                {
                                    pointsArray = OrderTriangleNodes(new[]
                                    {
                                        topNode, point1.Value, middleNode
                                    });
                                    geometryShape = CreateTriangleShape(pointsArray, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                                    seriesShape.AddChild(geometryShape);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The slice has passed above the triangle, so the rest, from the previous
                        // crossing up to bottomNode, is the last piece. It takes this band, and
                        // the loop stops.
                        if (wireFramePoints.Count > 1)
                        {
                            var newPoints = OrderTriangleNodes(new[]
                            {
                                bottomNode, wireFramePoints[0], wireFramePoints[1]
                            });

                            var geometryShape = CreateTriangleShape(newPoints, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                            seriesShape.AddChild(geometryShape);
                            
                            if (middleNode.Y > ySlices[i])
                            {
                                var point = FindIntersection(middleNode, topNode, ySlices[i - 1]);
                                if (point != null)
                                {
                                    newPoints = OrderTriangleNodes(new[]
                                    {
                                        bottomNode, point.Value, middleNode
                                    });

                                    geometryShape = CreateTriangleShape(newPoints, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                                    seriesShape.AddChild(geometryShape);
                                }
                            }

                            break;
                        }
                        else if ((intersectionPoints.Count == 1 && wireFramePoints.Count == 1) || ( intersectionPoints.Count <= 1 && ySlices[i] <= bottomNode.Y))
                        {
                            var newPoints = OrderTriangleNodes(new[]
                            {
                                bottomNode, topNode, middleNode
                            });

                            var geometryShape = CreateTriangleShape(newPoints, spPrs[i], x1, x2, z1, z2, ySlices[i]);
                            seriesShape.AddChild(geometryShape);
                            break;
                        }
                    }

                    // Any other no-crossing case, with the triangle still above the slice on
                    // screen, draws nothing and simply moves to the next slice.
                    wireFramePoints = intersectionPoints;
                }
            }
        }
        
        /// <summary>
        /// Adds the segment point1-point2 as a pair of line points only when it lies on the
        /// triangle's bounding box (equal X at the min or max X, or equal Z at the min or max Z) or
        /// runs along the slice level. Interior diagonals are left out, and only grid lines and
        /// band contours are drawn. Zero-length segments and segments already present, in either
        /// direction, are skipped.
        /// </summary>
        private void TryAddWireFramePoints(List<Point3D> wireFramePoints, Point3D point1, Point3D point2, double x1, double x2, double z1, double z2, double slicerY)
        {
            if (point1.Equals(point2))
                return;
            if (IsSameCoordinate(point1.X, point2.X) && IsSameCoordinate(point1.X, x1) ||
                IsSameCoordinate(point1.X, point2.X) && IsSameCoordinate(point1.X, x2) ||
                IsSameCoordinate(point1.Z, point2.Z) && IsSameCoordinate(point1.Z, z1) ||
                IsSameCoordinate(point1.Z, point2.Z) && IsSameCoordinate(point1.Z, z2) ||
                IsSameCoordinate(point1.Y, point2.Y) && IsSameCoordinate(point1.Y, slicerY))
            {
                for (int i = 0; i < wireFramePoints.Count - 1; i += 2)
                {
                    if (IsSameCoordinate(point1, wireFramePoints[i]) &&
                        IsSameCoordinate(point2, wireFramePoints[i + 1]) ||
                        IsSameCoordinate(point1, wireFramePoints[i + 1]) &&
                        IsSameCoordinate(point2, wireFramePoints[i]))
                    {
                        return;
                    }
                }

                wireFramePoints.Add(point1);
                wireFramePoints.Add(point2);
            }
        }

        /// <summary>
        /// Coordinates within 0.1 plot-area units count as equal, which absorbs the three-decimal
        /// rounding of computed points.
        /// </summary>
        private bool IsSameCoordinate(double x1, double x2)
        {
            return Math.Abs(x1 - x2) < 0.1;
        }

        private bool IsSameCoordinate(Point3D p1, Point3D p2)
        {
            return IsSameCoordinate(p1.X, p2.X) && IsSameCoordinate(p1.Y, p2.Y) && IsSameCoordinate(p1.Z, p2.Z);
        }

        /// <summary>
        /// Returns zero to three distinct points where the horizontal plane at yLine meets the
        /// triangle's edges. A vertex lying exactly on the plane is found by two edges and kept
        /// once, thanks to the tolerance check. The result is sorted by Point3D's own ordering, so
        /// callers get the same point order for the same inputs.
        /// </summary>
        private List<Point3D> FindIntersectionsWithTriangle(double yLine, Point3D A, Point3D B, Point3D C)
        {
            List<Point3D> intersections = new List<Point3D>();

            (Point3D, Point3D)[] edges = new[]
            {
                (A, B),
                (B, C),
                (C, A),
            };

            foreach (var edge in edges)
            {
                var point = FindIntersection(edge.Item1, edge.Item2, yLine);
                if (point != null)
                {
                    if (!double.IsNaN(point.Value.X) && !double.IsNaN(point.Value.Y) && !double.IsNaN(point.Value.Z))
                    {
                        var exist = false;
                        foreach (var p in intersections)
                        {
                            if (IsSameCoordinate(p.X, point.Value.X) && IsSameCoordinate(p.Y, point.Value.Y) &&
                                IsSameCoordinate(p.Z, point.Value.Z))
                            {
                                exist = true;
                                break;
                            }
                        }

                        if (!exist)
                            intersections.Add(point.Value);
                    }
                }
            }

            intersections.Sort();
            return intersections;
        }

        /// <summary>
        /// In wireframe mode the shape holds only the outline segments chosen by
        /// TryAddWireFramePoints. In filled mode a three-point piece gets indices 0-1-2, a
        /// four-point piece keeps the indices the caller passed, and a visible band pen adds a
        /// child outline shape made the same way.
        /// </summary>
        private ThreeDGeometryShape CreateTriangleShape(Point3D[] triangle, ShapeProperties bandSpPr, double x1, double x2,
            double z1, double z2, double slicerY, int[] triangleIndices = null)
        {
            List<Point3D> positions;
            ThreeDGeometryShape triangleShape;
            if (_wireframe)
            {
                positions = new List<Point3D>();
                for (int i = 0; i < triangle.Length; i++)
                {
                    for (int j = i + 1; j < triangle.Length; j++)
                    {
                        TryAddWireFramePoints(positions, triangle[i], triangle[j], x1, x2, z1, z2, slicerY);
                    }
                }

                triangleShape = new GridlineGeometryShape(bandSpPr, AutoShapeType.Custom);
            }
            else
            {
                if (triangle.Length == 3)
                {
                    positions = triangle.ToList();
                    triangleIndices = new[]
                    {
                        0, 1, 2
                    };
                }
                else
                {
                    positions = triangle.ToList();
                }

                triangleShape = new ThreeDGeometryShape(bandSpPr, AutoShapeType.Custom);
                if (bandSpPr._lineProperties != null && !bandSpPr._lineProperties.IsNoLine())
                {
                    List<Point3D> wireFramePoints = new List<Point3D>();
                    for (int i = 0; i < triangle.Length; i++)
                    {
                        for (int j = i + 1; j < triangle.Length; j++)
                        {
                            TryAddWireFramePoints(wireFramePoints, triangle[i], triangle[j], x1, x2, z1, z2, slicerY);
                        }
                    }
                    if (wireFramePoints.Count > 0)
                    {
                        var wrieframeShape = new GridlineGeometryShape(bandSpPr, AutoShapeType.Custom);
                        wrieframeShape.Geometry3DPositions = wireFramePoints;
                        wrieframeShape.BoundsCore = Rectangle.UnitSquare;
                        triangleShape.AddChild(wrieframeShape);
                    }
                }
            }

            triangleShape.BoundsCore = Rectangle.UnitSquare;
            triangleShape.Geometry3DPositions = positions;
            if (triangleIndices != null)
            {
                triangleShape.TriangleIndices = triangleIndices;
            }

            return triangleShape;
        }

        /// <summary>
        /// Splits each cell, formed by rows i and i+1 and columns j and j+1, into two triangles,
        /// six points per cell. For example, 3 series of 4 points give 2*3*6 = 36 points, or 12
        /// triangles. The diagonal starts at topPoint: the larger end of whichever row changes more
        /// across the cell, with row i used on ties.
        /// </summary>
        private List<Point3D> GenerateTriangles(Point3D[][] seriesPoints, double[][] seriesValues)
        {
            var generatedTriangles = new List<Point3D>();
            for (int i = 0; i < seriesPoints.Length - 1; i++)
            {
                var topPoints = seriesPoints[i];
                var bottomPoints = seriesPoints[i + 1];
                for (int j = 0; j < topPoints.Length - 1; j++)
                {
                    var diffY1 = seriesValues[i + 1][j] - seriesValues[i + 1][j+1];
                    var diffY2 = seriesValues[i][j] - seriesValues[i][j+1];
                    Point3D topPoint;
                    // Example: row i holds [3, 1] and row i+1 holds [2, 8]. |2-8| = 6 > |3-1| = 2
                    // and 2 > 8 is false, so topPoint is bottomPoints[j+1] and the diagonal runs
                    // to topPoints[j].
                    if (Math.Abs(diffY1) > Math.Abs(diffY2))
                    {
                        topPoint = seriesValues[i + 1][j] > seriesValues[i + 1][j + 1] ? bottomPoints[j] : bottomPoints[j + 1];
                    }
                    else
                    {
                        topPoint = seriesValues[i][j] > seriesValues[i][j + 1] ? topPoints[j] : topPoints[j+1];
                    }
                    
                    if (topPoint.Equals(topPoints[j]))
                    {
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j + 1]);
                        generatedTriangles.Add(topPoints[j + 1]);
                        
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j + 1]);
                        generatedTriangles.Add(bottomPoints[j]);
                    }
                    else if (topPoint.Equals(topPoints[j + 1]))
                    {
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j]);
                        generatedTriangles.Add(topPoints[j]);
                        
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j]);
                        generatedTriangles.Add(bottomPoints[j + 1]);
                    }
                    else if (topPoint.Equals(bottomPoints[j + 1]))
                    {
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j]);
                        generatedTriangles.Add(topPoints[j]);
                        
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(topPoints[j]);
                        generatedTriangles.Add(topPoints[j + 1]);
                    }
                    else
                    {
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(bottomPoints[j + 1]);
                        generatedTriangles.Add(topPoints[j + 1]);
                        
                        generatedTriangles.Add(topPoint);
                        generatedTriangles.Add(topPoints[j + 1]);
                        generatedTriangles.Add(topPoints[j]);
                    }
                }
            }

            return generatedTriangles;
        }

        /// <summary>
        /// Sorts the array in place by Y from greatest to smallest and returns the same array.
        /// Array.Sort is not stable, so the order of vertices with equal Y is not fixed.
        /// </summary>
        private Point3D[] OrderTriangleNodes(Point3D[] triangleNodes)
        {
            Array.Sort(triangleNodes, (a, b) =>
            {
                if (a.Y > b.Y) return -1;
                else if (a.Y < b.Y) return 1;
                return 0;
            });
            return triangleNodes;
        }

        /// <summary>
        /// Returns the point where the segment p1-p2 meets the horizontal plane at y, when y lies
        /// within the segment's Y range, ends included. For example, (0,100,0) to (100,200,50) at
        /// y=150 gives t=0.5 and the point (50,150,25). A flat segment yields p1 only when it lies
        /// exactly on the plane.
        /// </summary>
        private Point3D? FindIntersection(Point3D p1, Point3D p2, double y)
        {
            if ((p1.Y >= y && p2.Y <= y) || (p1.Y <= y && p2.Y >= y))
            {
                if (p2.Y == p1.Y)
                {
                    return p1.Y == y ? p1 : null;
                }

                var t = (y - p1.Y) / (p2.Y - p1.Y);
                // X and Z are rounded to three decimals, the same as the grid points built in
                // Paint, and Y is set exactly to the slice level.
                var x = Math.Round(p1.X + t * (p2.X - p1.X), 3);
                var z = Math.Round(p1.Z + t * (p2.Z - p1.Z), 3);
                return new Point3D(x, y, z);
            }

            return null;
        }

        internal override bool IsShownInValueAxis(IValueAxis axis)
        {
            return ValueAxisId == axis.Id;
        }

        public override bool ShowCategoryInLegend(ChartObject chartObject)
        {
            return true;
        }

        private protected override SurfaceSeries CreateSeries()
        {
            return new SurfaceSeries();
        }

        /// <summary>
        /// The type follows the view rotation and the wireframe flag, so changing the rotation
        /// alone switches between the surface and top-view types.
        /// </summary>
        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            if (IsSurface3DChart(chartObject))
            {
                return _wireframe ? ChartType.SurfaceWireframe : ChartType.Surface;
            }

            return _wireframe ? ChartType.SurfaceTopViewWireframe : ChartType.SurfaceTopView;
        }

        /// <summary>
        /// Reads one child element of the chart node. Axis ids go through ImportAxId, an imported
        /// bandFmts element replaces any band formats, each ser element adds a series, and unknown
        /// elements are skipped.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
                case "axId":
                    ImportAxId(reader, ref _catAxId, ref _valAxId, ref _seriesAxId);
                    break;
                case "bandFmts":
                    _bandFmts = new BandFormats();
                    _bandFmts.Import(reader, packagePart, context);
                    break;
                case "ser":
                    {
                        var series = new SurfaceSeries();
                        series.Import(reader, packagePart, context, chartObject);
                        AddSeries(series);
                        break;
                    }
                case "wireframe":
                    _wireframe = reader.GetValAttributeAsBoolean(true);
                    break;
            }
        }

        /// <summary>
        /// Writes wireframe, the series, bandFmts and the axis ids in that order, the element order
        /// the DrawingML chart schema requires for surface charts.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent,
            ref int rImageId, string prefix = "c")
        {
            OpenXmlHelper.WritePropertyWithVal(writer, "wireframe", _wireframe ? "1" : "0", prefix);
            {
                var serCnt = Count;
                for (int serIndex = 0; serIndex < serCnt; serIndex++)
                    this[serIndex].Export(writer, packagePart, context, parent, this, ref rImageId,
                        prefix, "ser");
            }
            if (_bandFmts != null)
            {
                _bandFmts.Export(writer, packagePart, context, parent, prefix);
            }

            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxId, prefix);
            // The series axis id is written only when it is assigned and not -1.
            if (_seriesAxId != -1 && _seriesAxId != int.MinValue)
                OpenXmlHelper.WritePropertyWithVal(writer, "axId", _seriesAxId, prefix);
        }

        /// <summary>
        /// Any Y rotation, or an X rotation other than 90, counts as 3D. For example, 15/20 is 3D,
        /// while 90/0 is the flat top view that InitializeView3D sets.
        /// </summary>
        private bool IsSurface3DChart(ChartObject chartObject)
        {
            var view3D = chartObject.View3D;
            return view3D._rotY != 0 || view3D._rotX != 90;
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId,
            string prefix = "c")
        {
            // The element name follows the current view, so a chart rotated out of top view is
            // saved as surface3DChart.
            string elementName = IsSurface3DChart((ChartObject)parent.GraphicObject) ? "surface3DChart" : "surfaceChart" ;
            ExportCore(writer, packagePart, context, parent, ref rImageId, elementName, prefix);
        }

        internal override int CategoryAxisId => _catAxId;

        internal override int ValueAxisId => _valAxId;

        /// <summary>
        /// Uses the wireframe default, and Clone overwrites the flag with the source value
        /// afterwards.
        /// </summary>
        private protected override Chart<SurfaceSeries> CreateInstance()
        {
            return new SurfaceChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var newChart = (SurfaceChart)base.Clone(chartObject, includeSeries);
            newChart._catAxId = _catAxId;
            newChart._valAxId = _valAxId;
            newChart._seriesAxId = _seriesAxId;
            // The clone gets its own copy of the band format collection rather than the source's
            // reference.
            newChart._bandFmts = _bandFmts.Clone();
            newChart._wireframe = _wireframe;
            return newChart;
        }

        /// <summary>
        /// Clears only the band formats and does not call the base method.
        /// </summary>
        internal override void ClearContents()
        {
            _bandFmts.Clear();
        }
    }
}
