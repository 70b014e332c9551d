/*
 * Defines the surface chart shape and the 3-D geometry shapes that hold world-space points and
 * optional triangle indices for chart parts. The surface chart builds its background and then
 * reuses geometry already built under its children. It also builds a combined geometry once, on
 * first request, and keeps it for later calls. The gridline and line-chart subclasses flag
 * themselves as gridlines; the line-chart one also carries chart and series indexes for hit
 * testing and gives no selection outline.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal sealed class SurfaceChartShape : Base3DChartShape
    {
        internal SurfaceChartShape(ChartObject chartObject, ShapeProperties shapeProperties, AutoShapeType type) :
            base(chartObject, shapeProperties, type)
        {
        }

        /// <summary>
        /// The background is built before the geometry is looked up.
        /// </summary>
        protected internal override void Build3DShape(ChartPaintingContext context, IDrawingContext drawingContext, Shape threeDWorldShape, double depth, Rectangle plotAreaRect)
        {
            BuildBackground(context, threeDWorldShape, depth, true);
            Build3DGeometry(context, plotAreaRect);
        }

        /// <summary>
        /// Does not build anything: returns the first child's first child as existing geometry, or
        /// null if either level is empty.
        /// </summary>
        protected internal override ThreeDGeometryShape Build3DGeometry(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            if (ChildCount > 0)
            {
                Shape shape = GetChildShape(0);
                if (shape.ChildCount > 0)
                {
                    // The cast throws if that grandchild is not a ThreeDGeometryShape.
                    return (ThreeDGeometryShape)shape.GetChildShape(0);
                }
            }
            return null;
        }

        protected internal override bool ContainsAxisAndWalls => true;

        internal override bool ApplyRightAngleAxes => true;

        internal override ThreeDGeometryShape Chart3DGeometryShape
        {
            // Built on first access and cached; later changes to children are not picked up while
            // the cached value is set.
            get
            {
                if (_chart3DGeometryShape != null)
                {
                    return _chart3DGeometryShape;
                }

                _chart3DGeometryShape = new ThreeDGeometryShape();
                for (int i = 0, count = ChildCount; i < count; i++)
                {
                    Shape shape = GetChildShape(i);
                    if (shape.ChildCount > 0 && shape.GetChildShape(0) is ThreeDGeometryShape shape3D)
                    {
                        // Each wrapper shares the same Geometry3DPositions list object as the
                        // source shape, so the points are not copied.
                        _chart3DGeometryShape.AddChild(new ThreeDGeometryShape()
                        {
                            Geometry3DPositions = shape3D.Geometry3DPositions,
                        });
                    }
                }
                return _chart3DGeometryShape;
            }
        }

        internal override LightRigType PreferLightRigType
        {
            get { return LightRigType.Balanced; }
        }

        internal override LightRigDirection PreferLightRigDirection
        {
            get { return LightRigDirection.Bottom; }
        }
    }

    /// <summary>
    /// A chart part drawn as 3-D geometry (points in world space, optional triangle indices).
    /// </summary>
    internal interface IThreeDGeometryShape
    {
    }

    /// <summary>
    /// Holds the 3-D points of a chart part, its optional triangle indices, and a separate point
    /// list used for selection outlines.
    /// </summary>
    internal class ThreeDGeometryShape : ChartElementShape, IThreeDGeometryShape
    {
        public System.Collections.Generic.List<Point3D> Geometry3DPositions { get; internal set; }

        public int[] TriangleIndices { get; internal set; }

        internal System.Collections.Generic.List<Point3D> Selection3DPositions { get; set; }

        public virtual bool IsGridLines => false;

        public ThreeDGeometryShape() : base((ChartElement)(-1))
        {
        }


        /// <summary>
        /// Only this constructor marks the shape as not selectable; the parameterless one leaves
        /// Selectable unchanged.
        /// </summary>
        public ThreeDGeometryShape(ShapeProperties shapeProperties, AutoShapeType type = AutoShapeType.Rect) :
            base(shapeProperties, type, (ChartElement)(-1))
        {
            Selectable = false;
        }
    }

    internal class GridlineGeometryShape : ThreeDGeometryShape
    {
        public GridlineGeometryShape() { }

        public GridlineGeometryShape(ShapeProperties shapeProperties, AutoShapeType type = AutoShapeType.Rect) :
            base(shapeProperties, type)
        {
            Selectable = false;
        }

        public override bool IsGridLines => true;
    }

    /// <summary>
    /// Line chart geometry counts as gridlines and records its chart and series indexes for hit
    /// testing.
    /// </summary>
    internal class LineChartGeometryShape : GridlineGeometryShape, ISeriesInfoHitTest
    {
        public LineChartGeometryShape(ShapeProperties shapeProperties, AutoShapeType autoShapeType,
            int chartIndex, int seriesIndex, ChartElement chartElement) :
            base(shapeProperties, autoShapeType)
        {
            ChartIndex = chartIndex;
            SeriesIndex = seriesIndex;
            _chartElement = chartElement;
        }

        /// <summary>
        /// Returns no selection geometry and an indicator size of 0.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 0;
            return null;
        }

        #region ISeriesInfoHitTest members

        public int ChartIndex { get; private set; }

        public int SeriesIndex { get; private set; }
        #endregion
    }
}
