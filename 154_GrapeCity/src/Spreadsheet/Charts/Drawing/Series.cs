/*
 * Builds the shape classes that stand for chart series and answer selection queries: outline
 * geometries to highlight, the shapes to select, and lookups of data points and data labels by
 * index. SeriesShape treats its direct children as data points, and gives a dashed outline of each
 * DataPointShape child, or of its own paths when it has no children. The subclasses differ in
 * where the data points sit. Some read them straight from the children. Sunburst and box-whisker
 * search child layers one level down, and line series turn to a marker layer. Area, treemap and
 * 3-D pie series draw their own outline.
 */
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System.Linq;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.CalcEngine;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// Base series shape that keeps the chart and series indexes it was built for and clips its
    /// drawing to its bounds by default.
    /// </summary>
    internal class SeriesShape : ChartElementShape
    {
        internal SeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(shapeProperties, type, ChartElement.Series)
        {
            ClipToBounds = true;
            ChartIndex = chartIndex;
            SeriesIndex = seriesIndex;
        }

        internal int SeriesIndex { get; private set; }

        internal int ChartIndex { get; private set; }

        /// <summary>
        /// Selection outlines use one rectangle per DataPointShape child; children of any other
        /// element type add nothing. With no children at all, the series' own paths are used
        /// instead. The indicator size is fixed at 3.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;

            var visiualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            if (_childShapes._size > 0)
            {
                // Reads the list's backing array directly; only the first _size slots are live.
                for (int i = _childShapes._size, j = 0; j < i; j++)
                {
                    var child = _childShapes._innerArray[j] as ChartElementShape;
                    if (child != null && child.ChartElement == ChartElement.DataPoint)
                    {
                        var geometry = visiualShape.CreateGeometry();
                        Rectangle r = _childShapes._innerArray[j].BoundsCore;

                        // Child bounds are read as fractions of shapeRect; for example shapeRect
                        // X=100, Width=200 and child X=0.25 give left = 100 + 0.25 * 200 = 150.
                        double left = shapeRect.X + r.X * shapeRect.Width;
                        double top = shapeRect.Y + r.Y * shapeRect.Height;
                        r = new Rectangle(left, top, left + r.Width * shapeRect.Width, top + r.Height * shapeRect.Height);
                        // Rounding is applied only outside retained graphics mode, so retained
                        // output keeps fractional coordinates.
                        if (!drawingContext.RetainedGraphicsMode)
                        {
                            Round(ref r);
                        }
                        geometry.DrawRectangle(r.X, r.Y, r.Right, r.Bottom);
                    }
                }
            }
            else if (_shapeProperties != null)
            {
                // All paths are built into one shared geometry, against the whole series
                // rectangle.
                var paths = _shapeProperties._paths._innerArray;
                var geometry = visiualShape.CreateGeometry();

                for (int i = 0, count = _shapeProperties._paths._size; i < count; ++i)
                {
                    ref Geometry path = ref paths[i];
                    var segments = path._segments._innerArray;
                    BuildGeometry(geometry, shapeRect, segments, path, path._segments._size);
                }
            }
            
            return visiualShape.GetGeometries();
        }

        /// <summary>
        /// Linear search of direct children only; returns the first DataPointShape with the
        /// matching index, or null. Subclasses whose points live inside layers override this to
        /// search one level deeper.
        /// </summary>
        internal virtual DataPointShape FindDataPointShape(int @dataPointIndex)
        {
            int childCount = ChildCount;

            for (int i = 0; i < childCount; i++)
            {
                var dps = GetChildShape(i) as DataPointShape;
                if (dps != null && dps.DataPointIndex == dataPointIndex)
                    return dps;
            }

            return null;
        }

        /// <summary>
        /// Treats each child as a layer and collects the DataLabelShape grandchildren; an index of
        /// -1 collects every label, any other value only labels of that data point.
        /// </summary>
        internal DataLabelShape[] GetDataLabelShapes(int index)
        {
            DynamicArray<DataLabelShape> result = new DynamicArray<DataLabelShape>(0);

            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var layerShape = GetChildShape(i);
                for (int j = 0, childCount = layerShape.ChildCount; j < childCount; j++)
                {
                    if (layerShape.GetChildShape(j) is DataLabelShape dataLabelShape)
                    {
                        if (index == -1 || dataLabelShape.DataPointIndex == index)
                        {
                            result.Add(dataLabelShape);
                        }
                    }
                }
            }

            // Returns null rather than an empty array when nothing matched, so callers must check
            // for null.
            return result._size == 0 ? null : result.ToArray();
        }

        /// <summary>
        /// The base series does no layout of its own; PieSeriesShape overrides this.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle rect)
        {
            return;
        }

        /// <summary>
        /// The background is painted whenever any direct child has at least one effect, even if the
        /// base rule would say no.
        /// </summary>
        protected override bool IsPaintBackground()
        {
            for (int j = 0, count = ChildCount; j < count; j++)
            {
                var shape = GetChildShape(j);

                if (shape.ShapeProperties != null && shape.ShapeProperties._effects._size > 0)
                    return true;
            }

            return base.IsPaintBackground();
        }
    }

    /// <summary>
    /// Treemap series are selected as a whole, so the outline is just the full series rectangle.
    /// </summary>
    internal class TreeMapSeriesShape : SeriesShape
    {
        internal TreeMapSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        { }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;

            var visiualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);

            var geometry = visiualShape.CreateGeometry();

            double left = shapeRect.X;
            double right = shapeRect.Right;

            double top = shapeRect.Y;
            double bottom = shapeRect.Bottom;

            geometry.DrawRectangle(left, top, right, bottom);

            return visiualShape.GetGeometries();
        }
    }

    /// <summary>
    /// Series whose selection outline comes from the actual path geometry of their children, walked
    /// recursively.
    /// </summary>
    internal class SelectableGeometrySeriesShape : SeriesShape
    {
        internal SelectableGeometrySeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties, AutoShapeType type) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        { }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            var visiualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);

            // With no children the visual shape is returned with nothing added to it.
            if (_childShapes._size <= 0)
                return visiualShape.GetGeometries();

            for (int count = _childShapes._size, i = 0; i < count; i++)
            {
                var childShape = _childShapes._innerArray[i];
                // Children that are not selectable, or data points marked to be left out of series
                // selection, add no outline.
                if (!childShape.Selectable || (childShape is DataPointShape dps && dps.ExcludeFromSeriesSelection))
                    continue;

                AddSelectionGeometries(childShape, visiualShape, shapeRect);
            }

            return visiualShape.GetGeometries();
        }

        /// <summary>
        /// Adds one geometry per path of childShape, mapped into childShape's absolute rectangle,
        /// then recurses into its children. Each level's bounds are applied relative to its
        /// parent's rectangle. The recursive call is virtual, so an override's filtering applies at
        /// every depth.
        /// </summary>
        internal virtual void AddSelectionGeometries(Shape childShape, IVisualShape visualShape, Rectangle shapeRect)
        {
            var childRect = childShape.FromRelativeToAbsoluteRect(shapeRect);
            
            var paths = childShape._shapeProperties._paths._innerArray;
            // Only the first _size entries of the path array are live, even though the length
            // check uses the array's capacity.
            if (paths != null && paths.Length > 0)
            {
                for (int i = 0; i < childShape._shapeProperties._paths._size; ++i)
                {
                    ref Geometry path = ref paths[i];
                    var geometry = visualShape.CreateGeometry();
                    var segments = path._segments._innerArray;
                    childShape.BuildGeometry(geometry, childRect, segments, path, path._segments._size);
                }
            }

            int childCount = childShape.ChildCount;
            if (childCount > 0)
            {
                // curRect is this child's rectangle, computed from the parent rect, and it becomes
                // the parent rect for the grandchildren.
                var curRect = shapeRect.ApplyRelative(childShape.BoundsCore);
                for (int i = 0; i < childCount; i++)
                {
                    var child = childShape.GetChildShape(i);
                    AddSelectionGeometries(child, visualShape, curRect);
                }
            }
        }
    }

    /// <summary>
    /// Pie series turn clipping off both on the shape and on its drawn visual, so drawing can
    /// extend past the series bounds.
    /// </summary>
    internal class PieSeriesShape : SelectableGeometrySeriesShape
    {
        internal PieSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        {
            ClipToBounds = false;
        }

        /// <summary>
        /// Returns the direct children that pass the same selectable and not-excluded filter used
        /// for selection outlines; the result may be empty but never null.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            int count = _childShapes._size;
            System.Collections.Generic.List<Shape> result =new System.Collections.Generic.List<Shape>();

            for (int i = 0; i < count; i++)
            {
                var dataSeriesShape = _childShapes._innerArray[i];
                if (dataSeriesShape.Selectable && !(dataSeriesShape is DataPointShape dps && dps.ExcludeFromSeriesSelection))
                {
                    result.Add(dataSeriesShape);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The base visual is drawn first and then its clipping is switched off. The constructor's
        /// ClipToBounds setting covers only the shape itself, not the visual.
        /// </summary>
        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            var visualShape = base.DrawShape(workbook, drawingContext, shapeSize);
            visualShape.ClipToBounds = false;
            return visualShape;
        }

        /// <summary>
        /// Scans children from last to first for the layer named "DataLabels" and stops at the
        /// first one found. It then asks each of its labels for an auto size bounded by 58% of the
        /// plot area, e.g. a 500 x 300 plot area bounds each label at 290 x 174.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle rect)
        {
            for (int i = ChildCount - 1; i >= 0; i--)
            {
                var layerShape = _childShapes._innerArray[i];
                if (layerShape.Name == "DataLabels")
                {
                    var drawing = context.Worksheet.Drawing;
                    var plotArea = context.PlotAreaRect;
                    var maxWidth = plotArea.Width * 0.58;
                    var maxHeight = plotArea.Height * 0.58;
                    for (int j = 0, count = layerShape.ChildCount; j < count; j++)
                    {
                        // The cast assumes every child of the DataLabels layer is a
                        // DataLabelShape; any other type would throw here.
                        var labelShape = (DataLabelShape)layerShape.GetChildShape(j);
                        var size = labelShape.GetAutoSize(drawingContext, drawing, new Size(maxWidth, maxHeight));
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sunburst series keep their data points inside child layers, one level below the series.
    /// </summary>
    internal class SunBurstSeriesShape : SelectableGeometrySeriesShape
    {
        internal SunBurstSeriesShape(int chartIndex, int seriesIndex) :
            base(chartIndex, seriesIndex, null, AutoShapeType.Unspecified)
        { }

        /// <summary>
        /// Uses the base outline but reports a smaller indicator size of 2; the base's value is
        /// discarded.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 2;

            return base.GetSelectionGeometries(drawingContext, shapeRect, out _);
        }

        /// <summary>
        /// Finds the point with the given index, then collects every sunburst point in all layers
        /// sharing its CategorizedIndex, the point itself included. Returns null if the index is
        /// not found.
        /// </summary>
        internal DataPointShape[] FindSameCategorizedShape(int @dataPointIndex)
        {
            var dps = FindDataPointShape(dataPointIndex) as SunBurstDataPointShape;

            if (dps == null)
                return null;

            var categorizedIndex = dps.CategorizedIndex;
            DynamicArray<SunBurstDataPointShape> result = new DynamicArray<SunBurstDataPointShape>(0);

            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var layerShape = GetChildShape(i);
                for (int j = 0, childCount = layerShape.ChildCount; j < childCount; j++)
                {
                    if (layerShape.GetChildShape(j) is SunBurstDataPointShape item && item.CategorizedIndex == categorizedIndex)
                    {
                        result.Add(item);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the point plus every point at a deeper DataLevel whose BeginIndex..EndIndex
        /// range lies inside the point's own range. For example, a level-1 point spanning 2..5
        /// pulls in a level-2 point spanning 3..4 but not one spanning 4..6.
        /// </summary>
        internal DataPointShape[] FindDataPointShapes(int @dataPointIndex)
        {
            var dps = FindDataPointShape(dataPointIndex) as SunBurstDataPointShape;

            if (dps == null)
                return null;

            DynamicArray<SunBurstDataPointShape> result = new DynamicArray<SunBurstDataPointShape>(0);

            // The point is added up front; the loop below cannot add it again because it only
            // accepts a strictly greater DataLevel.
            result.Add(dps);

            int dataLevel = dps.DataLevel;

            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var layerShape = GetChildShape(i);
                for (int j = 0, childCount = layerShape.ChildCount; j < childCount; j++)
                {
                    if (layerShape.GetChildShape(j) is SunBurstDataPointShape item && item.DataLevel > dataLevel && 
                        item.BeginIndex >= dps.BeginIndex && item.EndIndex <= dps.EndIndex)
                    {
                        result.Add(item);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Searches layers two levels down instead of the direct children that the base method
        /// checks.
        /// </summary>
        internal override DataPointShape FindDataPointShape(int @dataPointIndex)
        {
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var layerShape = GetChildShape(i);
                for (int j = 0, childCount = layerShape.ChildCount; j < childCount; j++)
                {
                    if (layerShape.GetChildShape(j) is DataPointShape dps && dps.DataPointIndex == dataPointIndex)
                        return dps;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Box-whisker series also keep their data points inside layers and use the recursive
    /// path-based selection outline.
    /// </summary>
    internal class BoxWhiskerSeriesShape : SelectableGeometrySeriesShape
    {
        internal BoxWhiskerSeriesShape(int chartIndex, int seriesIndex) :
            base(chartIndex, seriesIndex, null, AutoShapeType.Unspecified)
        { }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 2;

            return base.GetSelectionGeometries(drawingContext, shapeRect, out _);
        }

        /// <summary>
        /// Box-whisker data points whose ShowSelection is false are skipped along with their whole
        /// subtree. This holds at any depth because the base recursion calls back into this
        /// override.
        /// </summary>
        internal override void AddSelectionGeometries(Shape childShape, IVisualShape visualShape, Rectangle shapeRect)
        {
            if (childShape is BoxWhiskerDataPointShape && !childShape.ShowSelection )
            {
                return;
            }
            base.AddSelectionGeometries(childShape, visualShape, shapeRect);
        }

        internal override DataPointShape FindDataPointShape(int @dataPointIndex)
        {
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var layerShape = GetChildShape(i);
                for (int j = 0, childCount = layerShape.ChildCount; j < childCount; j++)
                {
                    if (layerShape.GetChildShape(j) is DataPointShape dps && dps.DataPointIndex == dataPointIndex)
                        return dps;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Line series tie selection to markers: a line data point may carry a MarkerShape, and markers
    /// may also sit in a separate marker layer.
    /// </summary>
    internal class LineSeriesShape : SeriesShape
    {
        internal bool LeftOverlap { get; set; }
        internal bool RightOverlap { get; set; }

        internal LineSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties, AutoShapeType type) :
           base(chartIndex, seriesIndex, shapeProperties, type)
        {

        }

        /// <summary>
        /// A line point with a marker is selected directly. Otherwise the given shape is taken to
        /// be a marker, and the direct child line point owning it is selected. If no line point
        /// owns it, nothing is selected.
        /// </summary>
        internal override void Select(Shape shape)
        {
            if (shape is LineDataPointShape line && line.MarkerShape != null)
            {
                line.Selected = true;
                return;
            }

            int childCount = _childShapes._size;
            for (int i = 0; i < childCount; i++)
            {
                if (_childShapes._innerArray[i] is LineDataPointShape lineDataPointShape && lineDataPointShape.MarkerShape == shape)
                {
                    lineDataPointShape.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Prefers the marker of the matching direct-child line point. If there is no such point,
        /// or its marker is not a DataPointShape, it falls back to searching the marker layer.
        /// </summary>
        internal override DataPointShape FindDataPointShape(int @dataPointIndex)
        {
            DataPointShape dataPointShape = base.FindDataPointShape(dataPointIndex);
            if (dataPointShape is LineDataPointShape shape)
            {
                if (shape.MarkerShape is DataPointShape markerShape)
                {
                    return markerShape;
                }
            }

            return FindMarker(dataPointIndex);
        }

        /// <summary>
        /// Looks in the first marker layer for a point matching both this series' index and the
        /// data point index; returns null when there is no layer or no match.
        /// </summary>
        internal DataPointShape FindMarker(int @dataPointIndex)
        {
            var layerShape = FindMarkerLayer();
            if (layerShape != null)
            {
                int count = layerShape.ChildCount;
                DynamicArray<ChartElementShape> elements = new DynamicArray<ChartElementShape>(0);
                for (int i = 0; i < count; i++)
                {
                    if (layerShape.GetChildShape(i) is DataPointShape markerShape && markerShape.SeriesIndex == SeriesIndex
                        && markerShape.DataPointIndex == dataPointIndex)
                    {
                        return markerShape;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// First direct child whose element type is Marker, or null.
        /// </summary>
        private ChartElementShape FindMarkerLayer()
        {
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                if (GetChildShape(i) is ChartElementShape layerShape && layerShape.ChartElement == ChartElement.Marker)
                {
                    return layerShape;
                }
            }
            return null;
        }

        /// <summary>
        /// Selection shapes are this series' markers only. Null is returned both when no marker
        /// layer exists and when it holds none for this series.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            var layerShape = FindMarkerLayer();

            if (layerShape == null)
            {
                return null;
            }

            int count = layerShape.ChildCount;
            DynamicArray<ChartElementShape> elements = new DynamicArray<ChartElementShape>(0);
            for (int i = 0; i < count; i++)
            {
                if (layerShape.GetChildShape(i) is DataPointShape markerShape && markerShape.SeriesIndex == SeriesIndex)
                {
                    elements.Add(markerShape);
                }
            }

            return elements._size == 0 ? null : elements.ToArray();
        }
    }

    /// <summary>
    /// Area series outline each child's filled path instead of selecting markers.
    /// </summary>
    internal class AreaSeriesShape : LineSeriesShape
    {
        internal AreaSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties, AutoShapeType type) :
           base(chartIndex, seriesIndex, shapeProperties, type)
        {

        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            var result = new DynamicArray<IGeometry>(0);

            for (int j = 0, count = _childShapes._size; j < count; j++)
            {
                var dataSeriesShape = _childShapes._innerArray[j];
                // Data points excluded from series selection are skipped. Children without shape
                // properties are skipped through the null-conditional read of their paths.
                if (dataSeriesShape is DataPointShape dps && dps.ExcludeFromSeriesSelection)
                {
                    continue;
                }

                // Each child gets its own visual shape, so the geometries returned for one child
                // are not mixed with those of the next before being appended to the result.
                var visiualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
                var paths = dataSeriesShape._shapeProperties?._paths._innerArray;
                if (paths != null && paths.Length > 0)
                {
                    for (int i = 0; i < dataSeriesShape._shapeProperties._paths._size; ++i)
                    {
                        ref Geometry path = ref paths[i];
                        var geometry = visiualShape.CreateGeometry();
                        var segments = path._segments._innerArray;
                        // Paths are built against the series rectangle shapeRect, not a per-child
                        // rectangle.
                        BuildGeometry(geometry, shapeRect, segments, path, path._segments._size);
                    }
                    var geometries = visiualShape.GetGeometries();
                    result.Add(geometries, 0, geometries.Length);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns null, so an area series offers no individual shapes for selection.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            return null;
        }
    }

    /// <summary>
    /// 3-D bar series keep a depth and Z position alongside the shape. They select all of their
    /// children, with no filtering.
    /// </summary>
    internal class Bar3DSeriesShape : SeriesShape
    {
        internal double ZPosition;
        internal double _depth;

        internal Bar3DSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        { }

        public override Shape[] GetSelectionShapes()
        {
            return _childShapes.ToArray();
        }
    }

    /// <summary>
    /// 3-D pie series draw their selection by projecting each slice's stored 3-D selection points
    /// onto the 2-D chart.
    /// </summary>
    internal class Pie3DSeriesShape : SeriesShape
    {
        internal Pie3DSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        { }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;

            IShapeAppearance shape = this;
            IThreeDFormat format = shape.ThreeD;

            double depth = format.Depth;
            var dataPointCount = ChildCount;

            var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geometry = visualShape.CreateGeometry();
            var chartObject = FindChartObject();

            // The cast result is used without a null check, so the parent must be a
            // Pie3DChartShape.
            var parentChart = Parent as Pie3DChartShape;
            // Scale is the ratio of the target rectangle to the parent chart's bounds, e.g. a
            // 400-wide shapeRect inside an 800-wide chart gives a width scale of 0.5.
            var scale = new Rectangle(0, 0, shapeRect.Width / parentChart.BoundsCore.Width, shapeRect.Height / parentChart.BoundsCore.Height);
            var plotRect = parentChart.PlotRect;
            for (int i = 0; i < dataPointCount; i++)
            {
                var dps = _childShapes._innerArray[i] as Pie3DDataPointShape;
                if (dps != null)
                {
                    // Each slice's first child is expected to be its ThreeDGeometryShape holding
                    // the Selection3DPositions.
                    var geometryShape = dps._childShapes._innerArray[0] as ThreeDGeometryShape;
                    var positions = geometryShape.Selection3DPositions;

                    var points = parentChart.ConvertFrom3DTo2D(chartObject, scale, plotRect, positions.ToArray());

                    for (int j = 0; j < points.Length; j++)
                    {
                        // Each projected point is passed to MoveTo separately, into one geometry
                        // shared by all slices.
                        geometry.MoveTo(points[j]);
                    }
                }
            }

            return visualShape.GetGeometries();
        }

        /// <summary>
        /// Only direct children that are Pie3DDataPointShape are matched; returns null otherwise.
        /// </summary>
        internal override DataPointShape FindDataPointShape(int @dataPointIndex)
        {
            for (int i = ChildCount, j = 0; j < i; j++)
            {
                if (_childShapes._innerArray[j] is Pie3DDataPointShape dps && dps.DataPointIndex == dataPointIndex)
                    return dps;
            }
            
            return null;
        }
    }

    /// <summary>
    /// 3-D line series carry a depth size and Z position. Unlike 2-D line series, they select their
    /// direct children, not their markers.
    /// </summary>
    internal class Line3DSeriesShape : LineSeriesShape
    {
        internal double _depthSize;
        internal double ZPosition;

        internal Line3DSeriesShape(int chartIndex, int seriesIndex, ShapeProperties shapeProperties = null, AutoShapeType type = AutoShapeType.Unspecified) :
            base(chartIndex, seriesIndex, shapeProperties, type)
        { }

        /// <summary>
        /// Same filter as the pie series: selectable children that are not excluded data points;
        /// the result may be empty but never null.
        /// </summary>
        public override Shape[] GetSelectionShapes()
        {
            int count = _childShapes._size;
            System.Collections.Generic.List<Shape> result = new System.Collections.Generic.List<Shape>();

            for (int i = 0; i < count; i++)
            {
                var dataSeriesShape = _childShapes._innerArray[i];
                if (dataSeriesShape.Selectable && !(dataSeriesShape is DataPointShape dps && dps.ExcludeFromSeriesSelection))
                {
                    result.Add(dataSeriesShape);
                }
            }

            return result.ToArray();
        }
    }

    /// <summary>
    /// Sunburst data point that records its ring level, the range of indexes it covers, and a
    /// category grouping index.
    /// </summary>
    internal class SunBurstDataPointShape : PieDataPointShape
    {
        internal SunBurstDataPointShape(ShapeProperties shapeProperties, AutoShapeType type,
            int chartIndex, int seriesIndex, int dataPointIndex, int categorizedIndex, int dataLevel) :
               base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex)
        {
            DataLevel = dataLevel;
            CategorizedIndex = categorizedIndex;
        }

        /// <summary>
        /// Ring depth; FindDataPointShapes treats a larger value as a descendant level.
        /// </summary>
        internal int DataLevel { get; }

        /// <summary>
        /// BeginIndex and EndIndex bound the span this point covers; a descendant's span must fall
        /// inside it.
        /// </summary>
        internal int BeginIndex { get; set; }

        internal int EndIndex { get; set; }

        /// <summary>
        /// Points with equal values are grouped by FindSameCategorizedShape.
        /// </summary>
        internal int CategorizedIndex { get; }

        /// <summary>
        /// Same as the pie data point outline, but with an indicator size of 2.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 2;

            return base.GetSelectionGeometries(drawingContext, shapeRect, out _);
        }
    }
}
