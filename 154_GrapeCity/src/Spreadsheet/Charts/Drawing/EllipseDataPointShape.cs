/*
 * A data-point shape whose selection outline is the four corners of its rectangle plus an ellipse
 * that fits inside that rectangle.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class EllipseDataPointShape : DataPointShape
    {
        internal EllipseDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, ChartElement element = ChartElement.DataPoint)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, element)
        {

        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            // The same indicator size of 3 is used by the other selection outlines in these chart
            // shapes.
            indicatorSize = 3;
            var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geometry = visualShape.CreateGeometry(true);
            DrawingHelper.DrawRectangleCorners(geometry,
                shapeRect.X,
                shapeRect.Y,
                shapeRect.Right,
                shapeRect.Bottom);

            // A second geometry is created so the ellipse is a separate path from the corner
            // marks; GetGeometries returns both.
            geometry = visualShape.CreateGeometry(true);

            double dx = shapeRect.Width / 2;
            double dy = shapeRect.Height / 2;

            // The arc starts at the midpoint of the right edge and uses half the width and height,
            // so a 10x6 rectangle gives radii 5 and 3.
            geometry.MoveTo(new Point(shapeRect.Right, shapeRect.Y + shapeRect.Height / 2));
            geometry.ArcTo(dx, dy, 0, 360);
            
            return visualShape.GetGeometries();
        }
    }
}
