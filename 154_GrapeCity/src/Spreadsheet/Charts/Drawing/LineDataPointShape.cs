/*
 * A 2D line-chart data point whose selection outline comes from its marker: with no MarkerShape it
 * returns null and indicator size 2, otherwise it passes on the marker's own geometries and size.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class LineDataPointShape : DataPointShape
    {
        internal ChartElementShape MarkerShape { get; set; }

        internal LineDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint)
        {

        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 2;
            if (MarkerShape == null)
                return null;

            // The marker's bounds are relative, so they are mapped into this point's rectangle
            // first.
            var markerRect = shapeRect.ApplyRelative(MarkerShape.BoundsCore);
            return MarkerShape.GetSelectionGeometries(drawingContext, markerRect, out indicatorSize);
        }
    }
}
