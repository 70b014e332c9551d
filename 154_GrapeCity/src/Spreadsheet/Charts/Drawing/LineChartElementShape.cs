/*
 * A chart line element shape that carries its chart and series indexes for ISeriesInfoHitTest. Its
 * selection outline is the bounding rectangle's top-left and bottom-right corners.
 * HiLowDropLinesShape uses it both as its base class and for each separated segment child, which
 * gets a series index of -1.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class LineChartElementShape : ChartElementShape, ISeriesInfoHitTest
    {
        int _chartIndex;
        int _seriesIndex;

        public int ChartIndex
        {
            get
            {
                return _chartIndex;
            }
        }

        public int SeriesIndex
        {
            get
            {
                return _seriesIndex;
            }
        }

        internal LineChartElementShape(ShapeProperties shapeProperties, AutoShapeType autoShapeType, int chartIndex, int seriesIndex, ChartElement chartElement)
            : base(shapeProperties, autoShapeType, chartElement)
        {
            _chartIndex = chartIndex;
            _seriesIndex = seriesIndex;
        }

        /// <summary>
        /// The outline only moves to two opposite corners, drawing no segments, and uses an
        /// indicator size of 3.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geometry = visualShape.CreateGeometry(true);

            geometry.MoveTo(new Point(shapeRect.X, shapeRect.Y));
            geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Bottom));
            return visualShape.GetGeometries();
        }
    }
}
