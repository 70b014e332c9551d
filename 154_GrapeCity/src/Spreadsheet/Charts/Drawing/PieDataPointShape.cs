/*
 * Represents a 2-D pie slice whose selection outline is rebuilt from the paths stored in its shape
 * properties.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class PieDataPointShape : DataPointShape
    {
        internal PieDataPointShape(ShapeProperties shapeProperties, AutoShapeType type,
            int chartIndex, int seriesIndex, int dataPointIndex)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint)
        {
            DpiAwareness = true;
        }

        /// <summary>
        /// Builds one geometry per stored path from that path's segments through BuildGeometry, and
        /// reports a fixed indicator size of 3.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3d;
            var vs = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var paths = _shapeProperties._paths;
            var innerArray = paths._innerArray;
            for (int i = 0; i < paths._size; i++)
            {
                ref var path = ref innerArray[i];
                var geometry = vs.CreateGeometry(true);
                var segments = path._segments;
                var segmentsArray = segments._innerArray;
                var size = segments._size;
                BuildGeometry(geometry, shapeRect, segmentsArray, path, size);
            }
            return vs.GetGeometries();
        }
    }
}
