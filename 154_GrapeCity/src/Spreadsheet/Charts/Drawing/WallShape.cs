/*
 * Builds the selection outline of a 3D chart wall. When the first child is a ThreeDGeometryShape,
 * its 3D vertex positions are projected to 2D through the owning 3D chart shape and added in order
 * to one geometry. Other walls use the base selection geometry.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using AutoShapeType = GrapeCity.Spreadsheet.Drawing.AutoShapeType;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
#pragma warning disable 1591

    internal class WallShape : ChartElementShape
    {
        private Base3DChartShape _base3DChartShape;
        internal WallShape(Base3DChartShape base3dChartShape,
            ShapeProperties shapeProperties, AutoShapeType type, ChartElement chartElement = ChartElement.None) : base(shapeProperties, type, chartElement)
        {
            this.Selectable = true;
            this._base3DChartShape = base3dChartShape;
        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            ThreeDGeometryShape shape;
            if ((shape = this.GetChildShape(0) as ThreeDGeometryShape) != null)
            {
                var chartObject = this.FindChartObject();
                // Relative bounds are the selection rectangle divided by the 3D chart's bounds, so
                // a 200-wide selection on a 400-wide chart gives width 0.5.
                var chart3DBoundsOriginal = new GrapeCity.Drawing.Rectangle(0, 0, shapeRect.Width / _base3DChartShape.BoundsCore.Width, shapeRect.Height / _base3DChartShape.BoundsCore.Height);
                var chart3DBoundPixel = chart3DBoundsOriginal.ApplyRelative(_base3DChartShape.BoundsCore);
                var positions = shape.Geometry3DPositions;
                var points = _base3DChartShape.ConvertFrom3DTo2D(chartObject, chart3DBoundsOriginal, chart3DBoundPixel, positions.ToArray());

                var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
                var geometry = visualShape.CreateGeometry(true);
                for (int i = 0; i < points.Length; i++)
                {
                    geometry.MoveTo(points[i]);
                }

                return visualShape.GetGeometries();
            }
            else
                return base.GetSelectionGeometries(drawingContext, shapeRect, out indicatorSize);
        }
    }

#pragma warning restore 1591
}
