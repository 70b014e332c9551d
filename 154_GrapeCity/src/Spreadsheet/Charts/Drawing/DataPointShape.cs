/*
 * Base shape for one chart data point, identified by chart, series and point index. It carries the
 * point's value and percentage and flags read by selection and styling code. Its selection
 * geometry always reports an indicator size of 3 and rounds the rectangle outside retained
 * graphics mode before delegating to the base class. DrawShape3D builds a rectangle-based 3D
 * geometry shape from points that a caller-supplied function computes over the shape's size. It
 * attaches the drawn visual to the given parent only when that function returns at least one
 * point.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    class DataPointShape : ChartElementShape
    {
        private int _chartIndex;
        private int _seriesIndex;
        private int _dataPointIndex;

        internal DataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, ChartElement element = ChartElement.DataPoint)
            : base(shapeProperties, type, element)
        {
            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
            _dataPointIndex = dataPointIndex;
        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            // The indicator size is fixed at 3, and the size the base computes is discarded
            // through the dummy out value.
            indicatorSize = 3;

            // Rounding is applied only outside retained graphics mode, so retained mode keeps
            // fractional coordinates.
            if (!drawingContext.RetainedGraphicsMode)
                Round(ref shapeRect);

            double dummy;
            return base.GetSelectionGeometries(drawingContext, shapeRect, out dummy);
        }

        /// <summary>
        /// The side an overlapped bar is aligned to (bottom/top for columns, left/right for bars,
        /// as BarChartBase sets it), so neighbouring bars do not paint over each other's edges.
        /// </summary>
        internal RectAlignment AliasAlignment;

        public double Value { get; set; }

        public double PercentageValue { get; set; }

        internal bool CustomSpPr { get; set; }

        internal int SeriesIndex
        {
            get { return _seriesIndex; }
        }

        internal int DataPointIndex
        {
            get { return _dataPointIndex; }
        }

        internal int ChartIndex
        {
            get { return _chartIndex; }
        }

        public bool ExcludeFromSeriesSelection { get; set; }

        internal static void DrawShape3D(Workbook workbook, IDrawingContext drawingContext, IVisualShape visualShape, ShapeProperties spPr, 
            Size shapeSize, Func<Rectangle, List<Point3D>> Draw3DGeometryPoints)
        {
            ThreeDGeometryShape shape = new ThreeDGeometryShape(spPr, AutoShapeType.Rectangle);
            // The point function receives a rectangle at the origin with the shape's size, so the
            // positions it returns are relative to the shape rather than the sheet.
            List<Point3D> positions = Draw3DGeometryPoints(new Rectangle(new Point(), shapeSize));
            // An empty point list means nothing is drawn and visualShape gets no new child.
            if (positions.Count > 0)
            {
                shape.Geometry3DPositions = positions;
                IVisualShape chartVisual = shape.GetOrDrawShape(workbook, drawingContext, shapeSize);
                chartVisual.Bounds = new Rectangle(default(Point), shapeSize);
                visualShape.AddChild(chartVisual);
            }
        }
    }
}
