/*
 * Holds one slice of a 3-D pie and builds its triangle mesh, border lines and selection outline.
 * GetSettings is the shared step: from the plot rectangle, the slice square, the relative offset
 * and the start and end angles, it works out the top and bottom centers, the radius, the face
 * heights and the angles in radians. Build3DShape turns these into a top fan and side faces and
 * stores them as its first child, with the borders beneath it. GetMiddleTopPoint and
 * GetSelectionPoints sample the top rim for anchors and selection, and GetSelectionGeometries
 * reads what Build3DShape stored, so that build must run first.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Point3D = GrapeCity.Spreadsheet.Drawing.Point3D;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class Pie3DDataPointShape : PieDataPointShape
    {
        /// <summary>
        /// Slice angles in degrees; GetSettings turns their difference into the swing and converts
        /// both to radians.
        /// </summary>
        internal double _startAngle, _endAngle;
        /// <summary>
        /// Location split off by SetBoundsCore, in the same relative units as BoundsCore.
        /// </summary>
        internal Point _offset;
        /// <summary>
        /// Per-slice thickness multiplier, multiplied into the chart's height scale.
        /// </summary>
        internal double _heightScale;
        internal double _radius;
        internal Point _center;
        internal Pie3DDataPointShape(ShapeProperties shapeProperties, AutoShapeType type,
            int chartIndex, int seriesIndex, int dataPointIndex) : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex)
        {
            _heightScale = 1;
        }
        /// <summary>
        /// Keeps BoundsCore at the origin and moves the location into _offset, which GetSettings
        /// and the chart's label code use to place the slice.
        /// </summary>
        internal override void SetBoundsCore(Rectangle rectangle)
        {
            BoundsCore = new Rectangle(new Point(), rectangle.Size);
            _offset = rectangle.Location;
        }
        /// <param name="bounds">pie's container rectangle</param>
        /// <param name="plotRect">plot area</param>
        /// <param name="topScale">top radius scale</param>
        /// <param name="hScale">height scale</param>
        internal void Build3DShape(Rectangle bounds, Rectangle plotRect, double topScale, double hScale)
        {
            var shapeProperties = ShapeProperties;
            ThreeDGeometryShape parent = new ThreeDGeometryShape(shapeProperties);
            double left = bounds.X, top = bounds.Y;
            var outSidePoints = new List<Spreadsheet.Drawing.Point3D>();
            var swingAngle = (_endAngle - _startAngle) % 360;
            if (swingAngle == 0 && _endAngle != _startAngle)
            {
                swingAngle = 360 * Math.Sign(_endAngle - _startAngle);
            }

            // The settings come back relative to the slice square; left and top are added
            // afterwards.
            GetSettings(bounds, plotRect, hScale * _heightScale, out var center, out var bottomCenter, out var outerRadius, out var topY, out var bottomY, out var startAngle, out swingAngle);
            var negativeSwingAngle = _endAngle < _startAngle;
            // The bottom radius is the top radius divided by topScale, so the side tapers whenever
            // topScale is not 1.
            var innerRadius = outerRadius / topScale;
            var r = Math.Max(outerRadius, innerRadius);
            // The number of rim samples is the arc length rounded, with a minimum of 4: a radius
            // of 100 and a quarter turn of about 1.571 radians give 157.
            int step1 = (int)Math.Max(4, Math.Abs(Math.Round(r * swingAngle, MidpointRounding.AwayFromZero)));
            center.X += left;
            bottomCenter.X += left;
            var topPoints = Bar3DDataPointShape.GenerateEllipsePoints(center.X, center.Z, outerRadius, outerRadius, step1, topY + top, startAngle, swingAngle) as List<Point3D>;
            var bottomPoints = Bar3DDataPointShape.GenerateEllipsePoints(bottomCenter.X, bottomCenter.Z, innerRadius, innerRadius, step1, bottomY + top, startAngle, swingAngle);
            // The center's Y was topY, so after adding top it lies in the same plane as the top
            // rim.
            center.Y += top;
            bottomCenter.Y += top;
            // Reversed slices list every triangle's vertices in the opposite order, so their faces
            // keep the same winding as forward slices.
            if (negativeSwingAngle)
            {
                // close the pie
                for (int i = 0; i < topPoints.Count - 1; i++)
                {
                    outSidePoints.Add(center);
                    outSidePoints.Add(topPoints[(i + 1) % topPoints.Count]);
                    outSidePoints.Add(topPoints[i]);
                }
                //draw the side
                topPoints.Add(center);
                bottomPoints.Add(bottomCenter);
                for (int i = 0; i < bottomPoints.Count; i++)
                {
                    outSidePoints.Add(topPoints[i]);
                    outSidePoints.Add(topPoints[(i + 1) % topPoints.Count]);
                    outSidePoints.Add(bottomPoints[(i + 1) % bottomPoints.Count]);

                    outSidePoints.Add(topPoints[i]);
                    outSidePoints.Add(bottomPoints[(i + 1) % bottomPoints.Count]);
                    outSidePoints.Add(bottomPoints[i]);
                }
            }
            else
            {
                // close the pie
                for (int i = 0; i < topPoints.Count - 1; i++)
                {
                    outSidePoints.Add(center);
                    outSidePoints.Add(topPoints[i]);
                    outSidePoints.Add(topPoints[(i + 1) % topPoints.Count]);
                }

                topPoints.Add(center);
                bottomPoints.Add(bottomCenter);
                //draw the side
                for (int i = 0; i < bottomPoints.Count; i++)
                {
                    // Same side construction as the reversed branch, with each triangle's vertices
                    // in the opposite order.
                    outSidePoints.Add(topPoints[i]);
                    outSidePoints.Add(bottomPoints[i]);
                    outSidePoints.Add(bottomPoints[(i + 1) % bottomPoints.Count]);

                    outSidePoints.Add(topPoints[i]);
                    outSidePoints.Add(bottomPoints[(i + 1) % bottomPoints.Count]);
                    outSidePoints.Add(topPoints[(i + 1) % topPoints.Count]);
                }
            }
            parent.Geometry3DPositions = outSidePoints;
            parent.Selection3DPositions = GetSelectionPoints(bounds, plotRect, topScale, hScale);
            AddChild(parent);
            // Borders go on a separate child so lines draw on top of the faces; they are skipped
            // when the line is transparent (as the other 3-D charts test their borders).
            if (shapeProperties is not null && shapeProperties._lineProperties is not null && !shapeProperties._lineProperties.IsTransparent())
            {
                var borderShape = new GridlineGeometryShape(shapeProperties);
                var borderPoints = new List<Point3D>();
                // pCount includes the appended center, so the top outline runs along the arc, into
                // the center and back to the first rim point; pCount - 2 is the last arc point.
                int pCount = topPoints.Count;
                for (int i = 0; i < pCount - 1; i++)
                {
                    borderPoints.Add(topPoints[i]);
                    borderPoints.Add(topPoints[i + 1]);
                }
                borderPoints.Add(topPoints[pCount - 1]);
                borderPoints.Add(topPoints[0]);
                for (int i = 0; i < pCount - 1; i++)
                {
                    borderPoints.Add(bottomPoints[i]);
                    borderPoints.Add(bottomPoints[i + 1]);
                }
                borderPoints.Add(bottomPoints[pCount - 1]);
                borderPoints.Add(bottomPoints[0]);
                // The three vertical edges join top and bottom at the first arc point, the last
                // arc point and the center.
                borderPoints.Add(topPoints[0]);
                borderPoints.Add(bottomPoints[0]);
                borderPoints.Add(topPoints[pCount - 2]);
                borderPoints.Add(bottomPoints[pCount - 2]);
                borderPoints.Add(topPoints[pCount - 1]);
                borderPoints.Add(bottomPoints[pCount - 1]);
                borderShape.Geometry3DPositions = borderPoints;
                parent.AddChild(borderShape);
            }
        }

        /// <summary>
        /// Returns the first point GenerateEllipsePoints gives at the slice's middle angle on the
        /// top rim; the chart uses it as the callout and leader-line anchor.
        /// </summary>
        internal Spreadsheet.Drawing.Point3D GetMiddleTopPoint(Rectangle rectangle, Rectangle plotRect, double topScale, double hScale)
        {
            Point3D center;
            double outerRadius, topY, startAngle, swingAngle;
            GetSettings(rectangle, plotRect, _heightScale * hScale, out center, out _, out outerRadius, out topY, out _, out startAngle, out swingAngle);
            const int step1 = 1;
            var left = rectangle.X;
            var top = rectangle.Y;
            // The middle angle is in radians, so a slice from 0 to 90 degrees gives π/4.
            double cAngle = startAngle + swingAngle / 2;

            center.X += left;
            center.Y += top;

            var points = Bar3DDataPointShape.GenerateEllipsePoints(center.X, center.Z, outerRadius, outerRadius, step1, topY + top, cAngle, swingAngle, true, false);
            return points[0];
        }

        internal void GetSettings(Rectangle rectangle, Rectangle plotRect, double hScale, out Point3D center, out Point3D bottomCenter, out double outerRadius, out double y, out double y2, out double startAngle, out double swingAngle)
        {
            // The top face's height comes from the whole plot: the disk is centered in a square of
            // the plot's smaller side, with its thickness clamped to the plot height and the
            // square resized to keep the ratio.
            var cSize = Math.Min(plotRect.Width, plotRect.Height);
            var height = cSize * Pie3DChartShape.HEIGHT_RATIO * hScale;
            if (height > plotRect.Height)
            {
                height = plotRect.Height;
                cSize = height / hScale / Pie3DChartShape.HEIGHT_RATIO;
            }

            y = (cSize - height) / 2;
            // The radius and the bottom face use the slice square's width instead, so y2 is y plus
            // this slice's own thickness.
            cSize = rectangle.Width ;
            height = cSize * Pie3DChartShape.HEIGHT_RATIO * hScale;
            y2 = y + height;

            outerRadius = cSize / 2;

            // The remainder keeps its sign. A full turn such as 0 to 360 leaves 0 and is restored
            // to 360, while 360 to 0 becomes -360.
            swingAngle = (_endAngle - _startAngle) % 360;
            if (swingAngle == 0 && _endAngle != _startAngle)
            {
                swingAngle = 360 * Math.Sign(_endAngle - _startAngle);
            }
            center = new Point3D(cSize / 2, y, 0);
            bottomCenter = new Point3D(cSize / 2, y2, 0);

            Rectangle boundRect = BoundsCore;
            // cRatio converts relative offsets to pixels, and a zero-width BoundsCore gives 0,
            // which places the slice at x and z 0. For example, a width of 0.5 and a cSize of 200
            // give 400; an _offset of (0.25, 0.25) then gives x and z of 100 and r of 200, so
            // center.X is 200 and center.Z is 0.
            var cRatio = boundRect.Width == 0 ? 0 : cSize / boundRect.Width;
            var x = _offset.X * cRatio;
            var z = _offset.Y * cRatio;

            var r = cRatio / 2;
            var temp = r - z;
            center.Z = bottomCenter.Z = temp - outerRadius;
            center.X = bottomCenter.X = x + outerRadius;
            startAngle = GeometryHelper.ToRadians(_startAngle);
            swingAngle = GeometryHelper.ToRadians(swingAngle);
        }

        /// <summary>
        /// Samples the slice's top rim at step 1 for the selection outline; the top center is
        /// appended when swingAngle is below 360.
        /// </summary>
        internal List<Spreadsheet.Drawing.Point3D> GetSelectionPoints(Rectangle rectangle, Rectangle plotRect, double topScale, double hScale)
        {
            var left = rectangle.X;
            var top = rectangle.Y;
            GetSettings(rectangle, plotRect, _heightScale * hScale, out var center, out _, out var outerRadius, out var topY, out _, out var startAngle, out var swingAngle);
            const int step1 = 1;
            center.X += left;
            center.Y += top;
            var topPoints = Bar3DDataPointShape.GenerateEllipsePoints(center.X, center.Z, outerRadius, outerRadius, step1, topY + top, startAngle, swingAngle) as List<Point3D>;
            if (swingAngle < 360)
            {
                topPoints.Add(center);
            }
            return topPoints;
        }
        /// <summary>
        /// Projects the stored selection points to the screen and adds each one with MoveTo.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3d;
            var thisShape = (IShapeAppearance)this;
            var threeD = thisShape.ThreeD;
            var depth = threeD.Depth;
            var vs = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var path = vs.CreateGeometry(true);
            var chartObject = FindChartObject();
            // The parent's parent is read as the Pie3DChartShape, meaning a data point inside a
            // series inside the chart.
            var pieChart = _parent._parent as Pie3DChartShape;
            // Divides by the relative bounds to scale the shape rectangle up to its parent's size,
            // then by the chart's bounds to reach the plot size: 100 wide with widths of 0.5 and
            // 0.8 gives 200, then 250.
            var shapeRect2 = new Rectangle(0, 0, shapeRect.Width / BoundsCore.Width, shapeRect.Height / BoundsCore.Height);
            var plotRect = new Rectangle(0, 0, shapeRect2.Width / pieChart.BoundsCore.Width, shapeRect2.Height / pieChart.BoundsCore.Height);
            var plotAreaRect = pieChart.PlotRect;
            // The first child is the ThreeDGeometryShape that Build3DShape added along with its
            // selection positions.
            var parent = _childShapes._innerArray[0] as ThreeDGeometryShape;
            var geometryPoints = parent.Selection3DPositions;
            var points = pieChart.ConvertFrom3DTo2D(chartObject, plotRect, plotAreaRect, geometryPoints.ToArray());
            for (int i = 0; i < points.Length; i++)
            {
                path.MoveTo(points[i]);
            }
            return vs.GetGeometries();
        }
    }
}
