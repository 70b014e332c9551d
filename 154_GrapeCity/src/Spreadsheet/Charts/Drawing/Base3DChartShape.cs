/*
 * Builds the 3D scene of a chart's plot area. Walls, floor, gridlines, axis borders and lines for
 * deleted cross axes become ThreeDGeometryShape or GridlineGeometryShape children of a world
 * shape, in plot-area pixels on x and y and chart depth on z. BuildBackground drives the work:
 * GetThickness turns wall thickness settings into pixels, the Get...Points helpers return wall
 * triangles, and GenerateSideWallPoints and inline code emit border lines as start/end point
 * pairs. Virtual hooks let derived chart types supply data geometry and label or leader-line
 * positions. ConvertFrom3DTo2D projects points against the cached data geometry plus a bounding
 * box, and Reset clears build output before a rebuild.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// Children of this shape are series shapes, and their children are data point shapes;
    /// Chart3DGeometryShape and Reset walk this two-level tree, while the virtual members below are
    /// defaults that derived chart types can override.
    /// </summary>
    internal class Base3DChartShape: ChartElementShape
    {
        /// <summary>
        /// Extent of the scene along z, from 0 to _depth; wall slabs are added outside this range,
        /// below 0 or beyond _depth, depending on which wall face is painted.
        /// </summary>
        internal double _depth;
        /// <summary>
        /// Source of View3D and wall settings for GetMeasuringGeometries; BuildBackground reads the
        /// same data from the painting context instead.
        /// </summary>
        private ChartObject _chartObject;

        /// <summary>
        /// Filled on the first read of Chart3DGeometryShape and returned unchanged afterwards;
        /// being private protected, derived types in the assembly can also set it.
        /// </summary>
        private protected ThreeDGeometryShape _chart3DGeometryShape;

        protected internal virtual bool ContainsAxisAndWalls
        {
            get
            {
                return true;
            }
        }

        internal List<DataLabelLayerShape>? DataLabelLayerShape { get; set; }

        internal List<LeaderLineLayerShape>? LeaderLineLayerShape { get; set; }

        /// <summary>
        /// Default light rig is three-point, lit from the top, unless a derived chart type returns
        /// another type or direction.
        /// </summary>
        internal virtual LightRigType PreferLightRigType
        {
            get
            {
                return LightRigType.ThreePoint;
            }
        }
        internal virtual LightRigDirection PreferLightRigDirection
        {
            get
            {
                return LightRigDirection.Top;
            }
        }


        /// <summary>
        /// The given shape properties pass through RefineShapeProperties with the same shape type
        /// before reaching the base constructor, and the element kind is always ChartElement.Chart.
        /// </summary>
        internal Base3DChartShape(ChartObject chartObject, ShapeProperties shapeProperties, AutoShapeType type)
            : base(RefineShapeProperties(shapeProperties, type), type, ChartElement.Chart)
        {
            _chartObject = chartObject;
        }

        /// <summary>
        /// Passed into both Chart3DHelper.ConvertFrom3DTo2D calls in this class, so overriding it
        /// changes how leader-line anchors and projected points come out.
        /// </summary>
        internal virtual bool ApplyRightAngleAxes 
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Decides where GetMeasuringGeometries adds thickness: with true, side thickness widens x
        /// and floor thickness grows y; with false the two trade axes.
        /// </summary>
        protected virtual bool IsHorizontalDataPoints
        {
            get
            {
                return true;
            }
        }

        protected internal GrapeCity.Drawing.Rectangle PlotRect { get; set; }

        /// <summary>
        /// Lazily gathers every data point's geometry into one container: for each series child,
        /// each DataPointShape with at least one child contributes its first child's positions,
        /// wrapped in a new ThreeDGeometryShape. Children that are not DataPointShape or have no
        /// children are skipped. Once built, the cache is returned as is on every later read, and
        /// Reset leaves it in place.
        /// </summary>
        internal virtual ThreeDGeometryShape Chart3DGeometryShape
        {
            get
            {
                if (_chart3DGeometryShape != null)
                {
                    return _chart3DGeometryShape;
                }
                _chart3DGeometryShape = new ThreeDGeometryShape();
                int serieCount = ChildCount;

                for (int k = 0; k < serieCount; k++)
                {
                    var serie = GetChildShape(k);
                    int dataPointCount = serie.ChildCount;
                    for (int z = 0; z < dataPointCount; z++)
                    {
                        if ((serie.GetChildShape(z) is DataPointShape dataPointShape) && (dataPointShape.ChildCount > 0))
                        {
                            var dataPoint = (dataPointShape.GetChildShape(0) as ThreeDGeometryShape);
                            // Only the positions are set on the wrapper; triangle indices and
                            // shape properties of the data point geometry are not carried over.
                            _chart3DGeometryShape.AddChild(new ThreeDGeometryShape()
                            { 
                                Geometry3DPositions = dataPoint.Geometry3DPositions,
                            });
                        }
                    }
                }
                return _chart3DGeometryShape;
            }
        }

        /// <summary>
        /// Default puts the label at its bound's top-left corner on the z = 0 plane; overrides can
        /// place it elsewhere in the scene.
        /// </summary>
        internal virtual Point3D GetLabelPosition(GrapeCity.Drawing.Rectangle plotAreaRect, GrapeCity.Drawing.Rectangle labelBound, DataLabelShape datalabelShape)
        {
            return new Point3D(labelBound.X, labelBound.Y, 0);
        }

        /// <summary>
        /// Default keeps the 2D start point on the z = 0 plane; ArrangeLeaderLine projects whatever
        /// this returns, and the series and data point indexes are only there for overrides.
        /// </summary>
        protected virtual Point3D GetLeaderLinePoints(GrapeCity.Drawing.Rectangle plotAreaRect, GrapeCity.Drawing.Point startPoint, int seriesIndex, int dataPointIndex)
        {
            return new Point3D(startPoint.X, startPoint.Y, 0);
        }

        /// <summary>
        /// Default builds no data geometry and returns null.
        /// </summary>
        protected internal virtual ThreeDGeometryShape Build3DGeometry(ChartPaintingContext context, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            return null;
        }

        /// <summary>
        /// GetAdjustHandleLocation gives handle 0 relative to calloutRect, so the rectangle's
        /// origin is added back; e.g. a handle at (10, 40) in a callout at (100, 50) yields (110,
        /// 90, z).
        /// </summary>
        protected internal virtual Point3D GetCalloutAdjustHandlePoint(ChartPaintingContext context, GrapeCity.Drawing.Rectangle plotRect, DataLabelShape dataLabelShape, GrapeCity.Drawing.Rectangle calloutRect, double z)
        {
            GrapeCity.Drawing.Point calloutPoint = dataLabelShape.TextShape.GetAdjustHandleLocation(0, calloutRect, 1);
            calloutPoint.Offset(calloutRect.X, calloutRect.Y);
            return new Point3D(calloutPoint.X, calloutPoint.Y, z);
        }

        /// <summary>
        /// Returns an axis-aligned box enclosing the plot volume plus any wall thickness;
        /// ConvertFrom3DTo2D adds it beside the data geometry, so the walls are part of what the
        /// projection sees. Example: a 400 x 300 plot, _depth 100, back thickness 10 with the front
        /// wall painted gives z from -10 to 100, and side thickness 15 on a horizontal chart with
        /// the right side wall painted moves x2 from 400 to 415.
        /// </summary>
        internal virtual ThreeDGeometryShape GetMeasuringGeometries(GrapeCity.Drawing.Rectangle shapeRect, GrapeCity.Drawing.Rectangle plotRect)
        {
            bool shouldFrontWallPainted = Chart3DHelper.ShouldPaintFrontWall(_chartObject.View3D);
            bool shouldRightSideWallPainted = Chart3DHelper.ShouldPaintRightSideWall(_chartObject.View3D, true);
            bool horizontalDataPoints = IsHorizontalDataPoints;

            // The thicknesses arrive here already converted to pixels of the shorter plot side.
            GetThickness(_chartObject, plotRect, out var backThickness, out var sideThickness, out var floorThickness);
            double x1 = 0;
            double x2 = plotRect.Width;
            double y1 = 0;
            double y2 = plotRect.Height;
            double z1 = 0;
            double z2 = _depth;

            // The back slab grows toward negative z when the front wall is painted and past _depth
            // otherwise, the same side BuildBackground draws it on through frontIndicator.
            if (backThickness > 0)
            {
                if (shouldFrontWallPainted)
                {
                    z1 -= backThickness;
                }
                else
                {
                    z2 += backThickness;
                }
            }

            if (sideThickness > 0)
            {
                if (horizontalDataPoints)
                {
                    if (shouldRightSideWallPainted)
                    {
                        x2 += sideThickness;
                    }
                    else
                    {
                        x1 -= sideThickness;
                    }
                }
                else
                {
                    // For vertical data points BuildBackground draws the side wall with floor
                    // geometry at y = Height, so its thickness extends y here.
                    y2 += sideThickness;
                }
            }

            if (floorThickness > 0)
            {
                if (horizontalDataPoints)
                {
                    y2 += floorThickness;
                }
                else
                {
                    // Likewise the floor of a vertical layout uses side wall geometry at x = 0 or
                    // x = Width, so its thickness widens x on the painted side.
                    if (shouldRightSideWallPainted)
                        x2 += floorThickness;
                    else
                        x1 -= floorThickness;
                }
            }

            var geometry = new ThreeDGeometryShape();
            // The first four corners lie at y1 and the last four at y2, each group ordered x1z1,
            // x1z2, x2z2, x2z1.
            geometry.Geometry3DPositions = new List<Point3D>
            {
                new Point3D(x1, y1, z1), new Point3D(x1, y1, z2), new Point3D(x2, y1, z2), new Point3D(x2, y1, z1),
                new Point3D(x1, y2, z1), new Point3D(x1, y2, z2), new Point3D(x2, y2, z2), new Point3D(x2, y2, z1)
            };

            return geometry;
        }

        /// <summary>
        /// Reads the anchor as a 2D point, lifts it to 3D through GetLeaderLinePoints and writes
        /// back its projection, so calling it twice on one leader line projects an already
        /// projected point. The helper receives depth / 2 and ApplyRightAngleAxes; seriesIndex and
        /// dataPointIndex reach only the hook.
        /// </summary>
        internal void ArrangeLeaderLine(LeaderLineShape leaderLineShape, ThreeDGeometryShape threeDGeometryShape, ChartPaintingContext context, GrapeCity.Drawing.Rectangle originPlotRect, double depth, int seriesIndex, int dataPointIndex)
        {
            var startPoint = leaderLineShape.AnchorPoint;
            Point3D dataPoint = GetLeaderLinePoints(originPlotRect, startPoint, seriesIndex, dataPointIndex);
            var view3D = context.ChartObject.View3D;
            leaderLineShape.AnchorPoint = Chart3DHelper.ConvertFrom3DTo2D(threeDGeometryShape, view3D, originPlotRect, depth / 2, dataPoint, ApplyRightAngleAxes);
        }

        /// <summary>
        /// Builds a fresh container of the cached data point geometry plus the measuring box on
        /// each call and projects the points against it with the chart's View3D. Reading
        /// Chart3DGeometryShape fills its cache on the first call, so calling this before any data
        /// point geometry exists caches an empty container for good.
        /// </summary>
        protected internal GrapeCity.Drawing.Point[] ConvertFrom3DTo2D(ChartObject chartObject, GrapeCity.Drawing.Rectangle viewportRect, GrapeCity.Drawing.Rectangle shapeRect, Point3D[] points)
        {
            var geometry = new ThreeDGeometryShape();
            geometry.AppendChilds(Chart3DGeometryShape);
            geometry.AddChild(GetMeasuringGeometries(shapeRect, viewportRect));

            var view3D = chartObject.View3D;
            return Chart3DHelper.ConvertFrom3DTo2D(geometry, view3D, viewportRect, _depth, points, true, ApplyRightAngleAxes);
        }

        /// <summary>
        /// Turns the back wall, side wall and floor thickness settings, taken as percentages and 0
        /// for a missing wall, into whole pixels of the shorter plot side. The layout direction
        /// comes from chart 0 of the plot area, so the plot area must hold at least one chart.
        /// Example: a 400 x 300 plot with side thickness 5 gives 5 / 100 * 300 = 15.
        /// </summary>
        internal static void GetThickness(ChartObject chartObject, GrapeCity.Drawing.Rectangle plotAreaRect, out int backThickness, out int sideThickness, out int floorThickness)
        {
            var firstPlotChart = chartObject.PlotArea.GetChart(0);
            bool horizontalDataPoitns = firstPlotChart.IsHorizontalDataPoint;
            backThickness = chartObject._backWall?.Thickness ?? 0;
            sideThickness = chartObject._sideWall?.Thickness ?? 0;
            floorThickness = chartObject._floor?.Thickness ?? 0;
            double width = plotAreaRect.Width;
            double height = plotAreaRect.Height;
            double ratio = 1.0;
            // Vertical layout: start from the height and fall back to the width when the height is
            // larger; 400 x 300 gives 300, 200 x 300 gives 200.
            if (!horizontalDataPoitns)
            {
                height = plotAreaRect.Height;
                width = height * ratio;
                if (width > plotAreaRect.Width)
                {
                    width = plotAreaRect.Width;
                    height = width / ratio;
                }
            }
            else
            {
                // Horizontal layout: start from the width and cap it by the height; with ratio 1.0
                // both branches end at min(Width, Height), so 400 x 300 gives 300 here too.
                width = plotAreaRect.Width;
                height = width * ratio;
                if (height > plotAreaRect.Height)
                {
                    height = plotAreaRect.Height;
                    width = height / ratio;
                }
            }

            // The int cast truncates, e.g. 7 percent of 250 is 17.5 and becomes 17; small
            // percentages on small plots can reach 0, and the later > 0 and != 0 checks then drop
            // that thickness entirely.
            sideThickness = (int)((sideThickness / 100.0) * width);
            floorThickness = (int)((floorThickness / 100.0) * width);
            backThickness = (int)((backThickness / 100.0) * width);
        }

        /// <summary>
        /// Appends the back wall with its gridlines, the side wall, the floor, the axes and lines
        /// for deleted cross axes to threeDWorldShape, and records each wall on the plot area
        /// shape. depthValue goes to every BuildGridLines call and sets the far z of cross-axis
        /// lines. Each wall is a WallShape holding a geometry child, which holds the border lines
        /// when the wall pen is visible. Gridline and axis shapes receive added children, which
        /// Reset clears before a rebuild.
        /// </summary>
        protected void BuildBackground(ChartPaintingContext context, GrapeCity.Spreadsheet.Drawing.Shape threeDWorldShape, double depthValue, bool isHorizontalDataPoints)
        {
            var cobj = context.ChartObject;
            var view3D = cobj.View3D;
            var plotAreaShape = context.ChartShape.PlotAreaShape;
            var axesGridlines = plotAreaShape.GridlinesShapes;
            var hasGridlineShapes = axesGridlines != null && axesGridlines.Count > 0;
            var plotAreaRect = context.PlotAreaRect;
            GetThickness(cobj, plotAreaRect, out var backThickness, out var sideThickness, out var floorThickness);
            var frontWall = Chart3DHelper.ShouldPaintFrontWall(view3D);
            // Signed back wall thickness: negative when the front wall is painted, so the slab
            // extends from z = 0 toward negative z, and positive so it extends past _depth;
            // thickness 10 gives -10 or 10. The side wall, floor and border helpers decode this
            // sign.
            int frontIndicator = frontWall ? -backThickness : backThickness;
            bool isRight = Chart3DHelper.ShouldPaintRightSideWall(view3D, true);
            // A negative value skips whichever wall lies in the bottom plane: the side wall of a
            // vertical layout or the floor of a horizontal one, both drawn with GetFloorPoints.
            var yRotation = view3D._rotX;
            #region add back wall
            // Gridlines are built only inside this block, so a chart with no back wall gets no
            // gridline shapes from this method.
            if (cobj._backWall != null)
            {
                var backWallProperty = cobj._backWall.ShapeProperties;
                // A non-mutable properties object is replaced by a Clone(true) copy, and that one
                // instance is shared by the wall geometry and its border shape.
                if (backWallProperty != null && !backWallProperty.Mutable)
                {
                    backWallProperty = backWallProperty.Clone(true);
                }
                var backWall = new WallShape(this, null, AutoShapeType.Unspecified, ChartElement.BackWall);
                backWall.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                var backWallGeometry = new ThreeDGeometryShape(backWallProperty);

                // The wall's x extent must meet the wall beside it, the side wall for horizontal
                // layouts and the floor for vertical ones, so that wall's thickness is passed. A
                // thick wall comes back as a plain triangle list with null indices, a thin one as
                // four corners plus six indices.
                var points = GetBackWallPoints(plotAreaRect, frontWall, isRight, backThickness, isHorizontalDataPoints ? sideThickness : floorThickness, isHorizontalDataPoints);
                backWallGeometry.Geometry3DPositions = points.Item1;
                backWallGeometry.TriangleIndices = points.Item2;
                backWallGeometry.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;

                threeDWorldShape.AddChild(backWall);
                backWall.AddChild(backWallGeometry);

                // wall border
                if (backWallProperty != null && !IsTransparentPen(backWallProperty._lineProperties))
                {
                    // Border lines are start/end pairs: the four edges of the wall face at z = 0
                    // or _depth, reaching out by sideThickness on the side wall's side, and for a
                    // thick wall a second rectangle at the slab's other face plus four joining
                    // edges, 8 or 24 points in all.
                    var borderShape = new GridlineGeometryShape(backWallProperty);
                    borderShape.Geometry3DPositions = new List<Point3D>();
                    double thicknessZ = frontWall ? 0 : _depth;
                    double thicknessX = isRight ? 0 : -sideThickness;
                    double thicknessWidth = isRight ? plotAreaRect.Width + sideThickness : plotAreaRect.Width;
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ));

                    // The second rectangle sits at thicknessZ + frontIndicator, e.g. z = -10 when
                    // the front wall is painted with thickness 10, or _depth + 10 otherwise.
                    if (backThickness != 0)
                    {
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ + frontIndicator));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ + frontIndicator));

                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, 0, thicknessZ + frontIndicator));

                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, 0, thicknessZ + frontIndicator));

                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, plotAreaRect.Height, thicknessZ + frontIndicator));

                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ));
                        borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, plotAreaRect.Height, thicknessZ + frontIndicator));
                    }
                    backWallGeometry.AddChild(borderShape);
                }
                // Kept on the plot area shape together with the side wall and floor recorded
                // below.
                plotAreaShape.BackWall = backWall;


                #region gridlines
                
                // Every gridlines shape first builds its major and minor lines for depthValue;
                // only then does the second pass turn them into segment shapes, one
                // StartPoint/EndPoint pair per line. Each shape must implement IAxis3D, since the
                // cast result is used without a check.
                if (axesGridlines != null && axesGridlines.Count > 0)
                {
                    foreach (var gridline in axesGridlines)
                    {
                        var axesGridline = gridline as IAxis3D;
                        gridline.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                        axesGridline.BuildGridLines(context, depthValue);
                    }

                    foreach (var gridline in axesGridlines)
                    {
                        var axesGridline = gridline as IAxis3D;
                        if (axesGridline.GridLineMajors != null)
                        {
                            var linePrpt = gridline.ShapeProperties._lineProperties;
                            // A transparent or missing pen adds no segment shape, but the
                            // gridlines shape itself is still placed in the world below.
                            if (!IsTransparentPen(linePrpt))
                            {
                                var gridlineShape = new GridlineGeometryShape(gridline.ShapeProperties);
                                gridlineShape.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                                gridlineShape.Geometry3DPositions = new List<Point3D>();
                                for (int n = 0; n < axesGridline.GridLineMajors.Length; n++)
                                {
                                    gridlineShape.Geometry3DPositions.Add(axesGridline.GridLineMajors[n].StartPoint);
                                    gridlineShape.Geometry3DPositions.Add(axesGridline.GridLineMajors[n].EndPoint);
                                }

                                gridline.AddChild(gridlineShape);
                            }

                        }

                        if (axesGridline.GridLineMinors != null)
                        {
                            var linePrpt = gridline.ShapeProperties._lineProperties;
                            if (!IsTransparentPen(linePrpt))
                            {
                                var gridlineShape = new GridlineGeometryShape(gridline.ShapeProperties);
                                gridlineShape.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                                gridlineShape.Geometry3DPositions = new List<Point3D>();
                                for (int n = 0; n < axesGridline.GridLineMinors.Length; n++)
                                {
                                    gridlineShape.Geometry3DPositions.Add(axesGridline.GridLineMinors[n].StartPoint);
                                    gridlineShape.Geometry3DPositions.Add(axesGridline.GridLineMinors[n].EndPoint);
                                }

                                gridline.AddChild(gridlineShape);
                            }
                        }

                        // Gridlines stay selectable in the scene but can be neither resized nor
                        // moved.
                        gridline.Selectable = true;
                        gridline.CanSize = Sizing.None;
                        gridline.CanMove = Moving.None;
                        threeDWorldShape.AddChild(gridline);
                    }
                }

                #endregion
            }
            #endregion

            #region add side wall            
            // For vertical layouts the side wall takes floor geometry, for horizontal ones side
            // wall geometry, with the side and floor thicknesses swapped to match; frontIndicator
            // goes in as the signed back thickness.
            if (cobj._sideWall != null && (yRotation >= 0 || isHorizontalDataPoints))
            {
                var sideWallProperty = cobj._sideWall.ShapeProperties;
                if (sideWallProperty != null && !sideWallProperty.Mutable)
                {
                    sideWallProperty = sideWallProperty.Clone(true);
                }

                var sideWall = new WallShape(this, null, AutoShapeType.Unspecified, ChartElement.SideWall);
                sideWall.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                var sideWallGeometry = new ThreeDGeometryShape(sideWallProperty);
                sideWallGeometry.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;

                List<Point3D> points;
                int[] indices;
                if (!isHorizontalDataPoints)
                {
                    (points, indices) = GetFloorPoints(plotAreaRect, isRight, frontIndicator, floorThickness, sideThickness);
                }
                else
                {
                    (points, indices) = GetSideWallPoints(plotAreaRect, frontWall, isRight, frontIndicator, sideThickness);
                }

                sideWallGeometry.Geometry3DPositions = points;
                sideWallGeometry.TriangleIndices = indices;

                threeDWorldShape.AddChild(sideWall);
                sideWall.AddChild(sideWallGeometry);

                // wall border
                if (sideWallProperty != null && !IsTransparentPen(sideWallProperty._lineProperties))
                {
                    var borderShape = new GridlineGeometryShape(sideWallProperty);
                    if (isHorizontalDataPoints)
                    {
                        GenerateSideWallPoints(borderShape, plotAreaRect, false, isRight, frontIndicator, sideThickness, floorThickness);
                    }
                    else
                    {
                        GenerateSideWallPoints(borderShape, plotAreaRect, true, isRight, frontIndicator, floorThickness, sideThickness);
                    }

                    sideWallGeometry.AddChild(borderShape);
                }

                plotAreaShape.SideWall = sideWall;
            }


            if (cobj._floor != null)
            {
                // Mirror of the side wall: side wall geometry for vertical layouts and floor
                // geometry for horizontal ones, skipped when the rotation is negative in a
                // horizontal layout.
                if (yRotation >= 0 || !isHorizontalDataPoints)
                {
                    var floorPrpt = cobj._floor.ShapeProperties;
                    if (floorPrpt != null)
                    {
                        if(!floorPrpt.Mutable)
                            floorPrpt = floorPrpt.Clone(true);
                        // The result of ApplyChartStyleColor replaces the properties used for the
                        // floor geometry and border; only the floor goes through this step here.
                        floorPrpt = floorPrpt.ApplyChartStyleColor(cobj.ColorStyle, 0, 1);
                    }
                    var floor = new WallShape(this, null, AutoShapeType.Unspecified, ChartElement.Floor);
                    floor.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                    var floorGeometry = new ThreeDGeometryShape(floorPrpt);
                    floorGeometry.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                    List<Point3D> points;
                    int[] indices;
                    if (!isHorizontalDataPoints)
                    {
                        (points, indices) = GetSideWallPoints(plotAreaRect, frontWall, isRight, frontIndicator, floorThickness);
                    }
                    else
                    {
                        (points, indices) = GetFloorPoints(plotAreaRect, isRight, frontIndicator, sideThickness, floorThickness);
                    }

                    floorGeometry.Geometry3DPositions = points;
                    floorGeometry.TriangleIndices = indices;
                    floor.AddChild(floorGeometry);
                    threeDWorldShape.AddChild(floor);
                    if (floorPrpt != null && !IsTransparentPen(floorPrpt._lineProperties))
                    {
                        var borderShape = new GridlineGeometryShape(floorPrpt);
                        if (isHorizontalDataPoints)
                        {
                            GenerateSideWallPoints(borderShape, plotAreaRect, true, isRight, frontIndicator, sideThickness, floorThickness);
                        }
                        else
                        {
                            GenerateSideWallPoints(borderShape, plotAreaRect, false, isRight, frontIndicator, floorThickness, sideThickness);
                        }

                        floorGeometry.AddChild(borderShape);
                    }

                    plotAreaShape.Floor = floor;
                }
            }
            #endregion

            #region draw axes
            // Every axis shape in the axis layer gets unit-square bounds, builds its 3D lines for
            // depthValue and is added to the world. The first ValueAxis3DShape found supplies the
            // axis whose crossing axes are handled afterwards.
            int axesLayerChildCount = plotAreaShape.AxisLayer.ChildCount;
            GridLine[] borderArray = null;
            Axis anAxis = null;
            if (axesLayerChildCount > 0)
            {
                for (int n = 0; n < axesLayerChildCount; n++)
                {
                    var axis = plotAreaShape.AxisLayer.GetChildShape(n) as AxisShape;
                    if (axis is ValueAxis3DShape && anAxis == null)
                        anAxis = axis.Axis;

                    axis.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                    var axis3d = axis as IAxis3D;
                    axis3d.BuildGridLines(context, depthValue);
                    // When the axis has border lines, a segment shape using a Clone(false) of its
                    // properties is always attached, though it stays empty with a transparent pen.
                    // Visible borders are also appended one by one to borderArray, each given the
                    // pen width as its Thickness.
                    if (axis3d.Borders != null)
                    {
                        GridlineGeometryShape axisDelete = new GridlineGeometryShape(axis.ShapeProperties.Clone(false));
                        axisDelete.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                        axisDelete.Geometry3DPositions = new List<Point3D>();
                        var prpt = axisDelete.ShapeProperties;
                        bool isTransparent = IsTransparentPen(prpt._lineProperties);
                        if (!isTransparent)
                        {
                            for (int v = 0; v < axis3d.Borders.Length; v++)
                            {
                                int count;
                                // borderArray stays null until the first line and grows by one
                                // element per added line through Array.Resize.
                                if (borderArray == null)
                                {
                                    borderArray = new GridLine[1];
                                    count = 0;
                                }
                                else
                                {
                                    count = borderArray.Length;
                                    Array.Resize(ref borderArray, count + 1);
                                }
                                borderArray[count] = axis3d.Borders[v];
                                borderArray[count].Thickness = prpt._lineProperties.Width;

                                axisDelete.Geometry3DPositions.Add(axis3d.Borders[v].StartPoint);
                                axisDelete.Geometry3DPositions.Add(axis3d.Borders[v].EndPoint);
                            }
                        }
                        axis.AddChild(axisDelete);
                    }

                    threeDWorldShape.AddChild(axis);
                }
            }

            #region draw axes gridlines

            // Only deleted cross axes whose cross position is neither 0 nor 1 get a line, drawn
            // where that axis would have been.
            if (anAxis != null)
            {
                var crossAxes = cobj.PlotArea.GetCrossAxes(anAxis.Id);
                if (crossAxes != null)
                {
                    foreach (var crossAxis in crossAxes)
                    {
                        var crossPos = crossAxis.GetCrossPosition(context);
                        if (crossAxis.Deleted && crossPos != 0 && crossPos != 1)
                        {
                            var points = crossAxis.GetAxes3DAnchorPoints(context, plotAreaRect);

                            // A Bottom or Top axis becomes a line at y = Height * crossPos, any
                            // other at x = Width * crossPos; crossPos 0.25 on a 300-pixel-high
                            // plot puts both anchor points at y = 75.
                            if (crossAxis.Position == Position.Bottom || crossAxis.Position == Position.Top)
                            {
                                (points[0].Y, points[1].Y) = (plotAreaRect.Height * crossPos, plotAreaRect.Height * crossPos);
                            }
                            else
                            {
                                (points[0].X, points[1].X) = (plotAreaRect.Width * crossPos, plotAreaRect.Width * crossPos);
                            }

                            var firstCrossChart = cobj.PlotArea.GetChartFromAxis(crossAxis);
                            // The line takes the axis style when the crossing chart is shown in
                            // the category axis and the major gridline style otherwise; a missing
                            // style or pen yields thickness 0.
                            bool shownInCategory = firstCrossChart.IsShownInCategoryAxis(cobj.PlotArea, crossAxis);
                            // gridline with axis color
                            var elemet = shownInCategory ? ChartElement.Axis :
                                ChartElement.GridlineMajor;
                            ShapeProperties clrPrpt = context.GetShapeStyle(elemet, null);
                            GridlineGeometryShape crossIntersecShape = new GridlineGeometryShape(clrPrpt);
                            crossIntersecShape.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                            // ToList starts the segment list from the anchor pair; the moved pair
                            // appended further down forms a further segment.
                            crossIntersecShape.Geometry3DPositions = points.ToList();

                            // Unlike gridlines, this line cannot be selected.
                            crossIntersecShape.Selectable = false;

                            double thickness = clrPrpt?._lineProperties?.Width ?? 0;
                            if (borderArray == null)
                            {
                                borderArray = new GridLine[1];
                                borderArray[0] = new GridLine(points[0], points[1]);
                                borderArray[0].Thickness = thickness;
                            }
                            else
                            {
                                var idx = borderArray.Length;
                                Array.Resize(ref borderArray, idx + 1);
                                borderArray[idx] = new GridLine(points[0], points[1]);
                                borderArray[idx].Thickness = thickness;
                            }

                            if (shownInCategory)
                            {
                                // In the category case the second line moves to the other end of
                                // z: depthValue - 1 when the points sit at z = 0, else 0;
                                // depthValue 100 gives z = 99.
                                var depthClr = points[0].Z == 0 ? depthValue - 1 : 0;
                                (points[0].Z, points[1].Z) = (depthClr, depthClr);

                                var idx = borderArray.Length;
                                Array.Resize(ref borderArray, idx + 1);
                                borderArray[idx] = new GridLine(points[0], points[1]);
                                borderArray[idx].Thickness = thickness;
                            }
                            else
                            {
                                // Otherwise it moves along x to Width - 1 when at x = 0 and to x =
                                // 1 in every other case; with Width 400 that is 399.
                                var xClr = points[0].X == 0 ? plotAreaRect.Width - 1 : 1;
                                (points[0].X, points[1].X) = (xClr, xClr);

                                var idx = borderArray.Length;
                                Array.Resize(ref borderArray, idx + 1);
                                borderArray[idx] = new GridLine(points[0], points[1]);
                                borderArray[idx].Thickness = thickness;
                            }
                            crossIntersecShape.Geometry3DPositions.Add(points[0]);
                            crossIntersecShape.Geometry3DPositions.Add(points[1]);

                            threeDWorldShape.AddChild(crossIntersecShape);
                        }
                    }
                }
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Looks in gridlineArray for a line equal to gridLine in either direction, comparing
        /// coordinates rounded to four decimals; (0, 0, 0)-(10, 0, 0) matches a stored (10, 0,
        /// 0.00001)-(0, 0, 0). On a match border holds the stored line and the result is true;
        /// otherwise, a null array included, border is new GridLine() and the result is false.
        /// </summary>
        private bool ContainsGridline(GridLine[] gridlineArray, GridLine gridLine, out GridLine border)
        {
            border = new GridLine();
            var gridStart = gridLine.StartPoint;
            var gridStartX = Math.Round(gridStart.X, 4);
            var gridStartY = Math.Round(gridStart.Y, 4);
            var gridStartZ = Math.Round(gridStart.Z, 4);
            var gridEnd = gridLine.EndPoint;
            var gridEndX = Math.Round(gridEnd.X, 4);
            var gridEndY = Math.Round(gridEnd.Y, 4);
            var gridEndZ = Math.Round(gridEnd.Z, 4);

            if (gridlineArray != null)
            {

                for (int i = 0; i < gridlineArray.Length; i++)
                {
                    var start = gridlineArray[i].StartPoint;
                    var end = gridlineArray[i].EndPoint;

                    var startX = Math.Round(start.X, 4);
                    var startY = Math.Round(start.Y, 4);
                    var startZ = Math.Round(start.Z, 4);
                    var endX = Math.Round(end.X, 4);
                    var endY = Math.Round(end.Y, 4);
                    var endZ = Math.Round(end.Z, 4);

                    if (gridStartX == startX && gridStartY == startY && gridStartZ == startZ
                        && gridEndX == endX && gridEndY == endY && gridEndZ == endZ
                        || gridStartX == endX && gridStartY == endY && gridStartZ == endZ
                        && gridEndX == startX && gridEndY == startY && gridEndZ == startZ)
                    {
                        border = gridlineArray[i];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A null pen counts as transparent, so callers drop segments both for missing and for
        /// invisible lines.
        /// </summary>
        private bool IsTransparentPen(GrapeCity.Drawing.Pen pen)
        {
            return pen == null || pen.IsTransparent();
        }

        /// <summary>
        /// Fills borderShape with edge segments as start/end pairs, replacing any previous list.
        /// With isFloor the rectangle lies at y = Height and reaches sideThickness past the plot on
        /// the given side; otherwise it lies in the plane x = 0 or x = Width and spans y 0 to
        /// Height. backThickness is the signed value from BuildBackground.
        /// </summary>
        private void GenerateSideWallPoints(GridlineGeometryShape borderShape, GrapeCity.Drawing.Rectangle plotAreaRect,
            bool isFloor, bool isRight, int backThickness, int sideThickness, int floorThickness)
        {
            borderShape.Geometry3DPositions = new List<Point3D>();
            // The sign picks the z edge that moves: -10 gives frontIndicator 10 and backThickness
            // 0, so z runs from -10 to _depth; 10 gives 0 and 10, so z runs from 0 to _depth + 10.
            int frontIndicator = backThickness < 0 ? -backThickness : 0;
            backThickness = backThickness < 0 ? 0 : backThickness;

            if (isFloor)
            {
                double height = plotAreaRect.Height;
                double thicknessX = isRight ? 0 : -sideThickness;
                double thicknessWidth = isRight ? plotAreaRect.Width + sideThickness : plotAreaRect.Width;

                borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, -frontIndicator));
                // A floor thickness adds a parallel rectangle at y = Height + floorThickness and
                // four edges joining the corners, 24 points in all instead of 8.
                if (floorThickness > 0)
                {
                    var height2 = height + floorThickness;
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, -frontIndicator));

                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, -frontIndicator));

                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, -frontIndicator));

                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessX, height2, _depth + backThickness));

                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(thicknessWidth, height2, _depth + backThickness));
                }

            }
            else
            {
                double width = isRight ? plotAreaRect.Width : 0;
                double thicknessY = 0;
                double thicknessHeight = plotAreaRect.Height;

                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, _depth + backThickness));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, -frontIndicator));
                borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, -frontIndicator));
                // A side thickness adds the outer rectangle at Width + sideThickness on the right
                // or -sideThickness on the left, again joined by four edges.
                if (sideThickness > 0)
                {
                    double width2 = isRight ? width + sideThickness : -sideThickness;
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessHeight, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessHeight, -frontIndicator));
                    borderShape.Geometry3DPositions.Add(new Point3D(width, thicknessY, _depth + backThickness));
                    borderShape.Geometry3DPositions.Add(new Point3D(width2, thicknessY, _depth + backThickness));
                }
            }
        }

        /// <summary>
        /// A thick back wall becomes a box: the face corners at z = 0 (front wall painted) or
        /// _depth, plus clones shifted by the signed thickness, returned as a triangle list with
        /// null indices, three points per triangle. A thin wall is one quad at that z from x 0 to
        /// Width with six indices whose winding flips with frontWall.
        /// </summary>
        private (List<Point3D>, int[]) GetBackWallPoints(GrapeCity.Drawing.Rectangle plotAreaRect, bool frontWall, bool isRightSide, int backThickness, int sideThickness, bool isHorizontalDataPoints)
        {
            double maxHight = plotAreaRect.Height;
            double maxWidth = plotAreaRect.Width;
            double depth = frontWall ? 0 : _depth;
            if (backThickness != 0)
            {
                var frontIndicator = frontWall ? -backThickness : backThickness;
                double thicknessZ = frontWall ? 0 : _depth;
                double thicknessX = isRightSide ? 0 : -sideThickness;
                // The face reaches sideThickness past the plot on the side wall's side, so the
                // slab meets the side wall; e.g. Width 400 and side 15 give x 0..415 on the right
                // or -15..400 on the left.
                double thicknessWidth = isRightSide ? plotAreaRect.Width + sideThickness : plotAreaRect.Width;

                var v1 = new Point3D(thicknessX, 0, thicknessZ);
                var v2 = new Point3D(thicknessWidth, 0, thicknessZ);
                var v3 = new Point3D(thicknessWidth, maxHight, thicknessZ);
                var v4 = new Point3D(thicknessX, maxHight, thicknessZ);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };

                depth += frontIndicator;
                int count = vertex.Count;
                var clones = new List<Point3D>(count);

                for (int j = 0; j < count; j++)
                {
                    var v = vertex[j];
                    v.Z = v.Z + frontIndicator;
                    clones.Add(v);
                }

                // Each of the four edges yields two triangles of the slab's rim; frontWall swaps
                // the last two points of each triangle, so the winding reverses when the slab
                // extends the other way.
                var frontPoints = new List<Point3D>();

                for (int j = 0; j < count; j++)

                {
                    frontPoints.Add(vertex[j]);
                    if (!frontWall)
                    {
                        frontPoints.Add(vertex[(j + 1) % count]);
                        frontPoints.Add(clones[j]);
                    }
                    else
                    {
                        frontPoints.Add(clones[j]);
                        frontPoints.Add(vertex[(j + 1) % count]);
                    }

                    frontPoints.Add(clones[j]);

                    if (!frontWall)
                    {
                        frontPoints.Add(vertex[(j + 1) % count]);
                        frontPoints.Add(clones[(j + 1) % count]);
                    }
                    else
                    {
                        frontPoints.Add(clones[(j + 1) % count]);
                        frontPoints.Add(vertex[(j + 1) % count]);
                    }
                }

                // Then come the two caps, the original face and the shifted one, built with the
                // same index pattern but opposite winding to each other; halfCount is 2 for four
                // corners, for 48 points in all.
                int halfCount = count / 2;
                for (int j = 0; j < halfCount; j++)
                {
                    frontPoints.Add(vertex[j]);
                    if (!frontWall)
                    {
                        frontPoints.Add(vertex[count - j - 1]);
                        frontPoints.Add(vertex[j + 1]);
                    }
                    else
                    {
                        frontPoints.Add(vertex[j + 1]);
                        frontPoints.Add(vertex[count - j - 1]);
                    }

                    frontPoints.Add(vertex[j + 1]);

                    if (!frontWall)
                    {
                        frontPoints.Add(vertex[count - j - 1]);
                        frontPoints.Add(vertex[count - j - 2]);
                    }
                    else
                    {
                        frontPoints.Add(vertex[count - j - 2]);
                        frontPoints.Add(vertex[count - j - 1]);
                    }
                }
                for (int j = 0; j < halfCount; j++)
                {
                    frontPoints.Add(clones[j]);
                    if (!frontWall)
                    {
                        frontPoints.Add(clones[j + 1]);
                        frontPoints.Add(clones[count - j - 1]);
                    }
                    else
                    {
                        frontPoints.Add(clones[count - j - 1]);
                        frontPoints.Add(clones[j + 1]);
                    }

                    frontPoints.Add(clones[j + 1]);

                    if (!frontWall)
                    {
                        frontPoints.Add(clones[count - j - 2]);
                        frontPoints.Add(clones[count - j - 1]);
                    }
                    else
                    {
                        frontPoints.Add(clones[count - j - 1]);
                        frontPoints.Add(clones[count - j - 2]);
                    }

                }
                return (frontPoints, null);
            }
            else
            {
                var v1 = new Point3D(0, 0, depth);
                var v2 = new Point3D(maxWidth, 0, depth);
                var v3 = new Point3D(maxWidth, maxHight, depth);
                var v4 = new Point3D(0, maxHight, depth);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };
                int[] indices;
                if (frontWall)
                {
                    indices = new int[] { 0, 1, 2, 0, 2, 3 };
                }
                else
                {
                    indices = new int[] { 0, 3, 1, 1, 3, 2 };
                }
                return (vertex, indices);
            }
        }

        /// <summary>
        /// Builds a wall in the plane x = 0 (left) or x = Width (right), spanning y 0 to Height.
        /// With thickness it returns a triangle-list box whose z range honours the signed back
        /// thickness as in GenerateSideWallPoints; without it, a quad from z 0 to _depth whose
        /// index winding depends on the side.
        /// </summary>
        private (List<Point3D>, int[]) GetSideWallPoints(GrapeCity.Drawing.Rectangle plotAreaRect, bool frontWall, bool isRightSide, int backThickness, int sideThickness)
        {
            double max = plotAreaRect.Height;
            double width = isRightSide ? plotAreaRect.Width : 0;
            int frontIndicator = backThickness < 0 ? -backThickness : 0;
            backThickness = backThickness < 0 ? 0 : backThickness;
            if (sideThickness > 0)
            {
                double depth = _depth + backThickness;
                var v1 = new Point3D(width, 0, -frontIndicator);
                var v2 = new Point3D(width, 0, depth);
                var v3 = new Point3D(width, max, depth);
                var v4 = new Point3D(width, max, -frontIndicator);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };
                // The clone face is pushed outward: +sideThickness on the right, -sideThickness on
                // the left, so 15 moves x = 400 to 415 or x = 0 to -15.
                double widthExt = isRightSide ? sideThickness : -sideThickness;

                int count = vertex.Count;
                var clones = new List<Point3D>(count);

                for (int j = 0; j < count; j++)
                {
                    var v = vertex[j];
                    v.X += widthExt;
                    clones.Add(v);
                }

                var frontPoints = new List<Point3D>();

                // Rim and cap triangles follow the same scheme as GetBackWallPoints, with
                // isRightSide choosing the winding in place of frontWall.
                for (int j = 0; j < count; j++)

                {
                    frontPoints.Add(vertex[j]);
                    if (!isRightSide)
                    {
                        frontPoints.Add(vertex[(j + 1) % count]);
                        frontPoints.Add(clones[j]);
                    }
                    else
                    {
                        frontPoints.Add(clones[j]);
                        frontPoints.Add(vertex[(j + 1) % count]);
                    }

                    frontPoints.Add(clones[j]);

                    if (!isRightSide)
                    {
                        frontPoints.Add(vertex[(j + 1) % count]);
                        frontPoints.Add(clones[(j + 1) % count]);
                    }
                    else
                    {
                        frontPoints.Add(clones[(j + 1) % count]);
                        frontPoints.Add(vertex[(j + 1) % count]);
                    }
                }

                int halfCount = count / 2;
                for (int j = 0; j < halfCount; j++)
                {
                    frontPoints.Add(vertex[j]);
                    if (!isRightSide)
                    {
                        frontPoints.Add(vertex[count - j - 1]);
                        frontPoints.Add(vertex[j + 1]);
                    }
                    else
                    {
                        frontPoints.Add(vertex[j + 1]);
                        frontPoints.Add(vertex[count - j - 1]);
                    }

                    frontPoints.Add(vertex[j + 1]);

                    if (!isRightSide)
                    {
                        frontPoints.Add(vertex[count - j - 1]);
                        frontPoints.Add(vertex[count - j - 2]);
                    }
                    else
                    {
                        frontPoints.Add(vertex[count - j - 2]);
                        frontPoints.Add(vertex[count - j - 1]);
                    }
                }
                for (int j = 0; j < halfCount; j++)
                {
                    frontPoints.Add(clones[j]);
                    if (!isRightSide)
                    {
                        frontPoints.Add(clones[j + 1]);
                        frontPoints.Add(clones[count - j - 1]);
                    }
                    else
                    {
                        frontPoints.Add(clones[count - j - 1]);
                        frontPoints.Add(clones[j + 1]);
                    }

                    frontPoints.Add(clones[j + 1]);

                    if (!isRightSide)
                    {
                        frontPoints.Add(clones[count - j - 2]);
                        frontPoints.Add(clones[count - j - 1]);
                    }
                    else
                    {
                        frontPoints.Add(clones[count - j - 1]);
                        frontPoints.Add(clones[count - j - 2]);
                    }

                }
                return (frontPoints, null);
            }
            else
            {
                var v1 = new Point3D(width, 0, 0);
                var v2 = new Point3D(width, 0, _depth);
                var v3 = new Point3D(width, max, _depth);
                var v4 = new Point3D(width, max, 0);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };
                int[] indices;
                if (isRightSide)
                {
                    indices = new int[] { 0, 1, 2, 0, 2, 3 };
                }
                else
                {
                    indices = new int[] { 0, 3, 1, 1, 3, 2 };
                }

                return (vertex, indices);
            }
        }

        /// <summary>
        /// Builds the plane at y = Height, reaching in z from 0, or -|value| for a negative back
        /// thickness, to _depth plus any positive back thickness; the local named width holds this
        /// z extent. On the right the side thickness moves into widthExt, so the floor runs from 0
        /// to Width + sideThickness; on the left it runs from -sideThickness to Width. Width 400
        /// with side 12 gives x 0..412 or -12..400.
        /// </summary>
        private (List<Point3D>, int[]) GetFloorPoints(GrapeCity.Drawing.Rectangle plotAreaRect, bool isRightSide, int backThickness, int sideThickness, int floorThickness)
        {
            int frontIndicator = backThickness < 0 ? -backThickness : 0;
            backThickness = backThickness < 0 ? 0 : backThickness;
            double width = _depth + backThickness;
            double widthExt = 0;
            if (isRightSide)
            {
                widthExt = sideThickness;
                sideThickness = 0;
            }
            if (floorThickness > 0)
            {
                double height = plotAreaRect.Height;
                double thicknessX = isRightSide ? 0 : -sideThickness;
                double thicknessWidth = isRightSide ? plotAreaRect.Width + sideThickness : plotAreaRect.Width;


                var v1 = new Point3D(thicknessX, height, -frontIndicator);
                var v2 = new Point3D(thicknessX, height, width);
                var v3 = new Point3D(thicknessWidth + widthExt, height, width);
                var v4 = new Point3D(thicknessWidth + widthExt, height, -frontIndicator);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };

                int count = vertex.Count;
                var clones = new List<Point3D>(count);

                for (int j = 0; j < count; j++)
                {
                    var v = vertex[j];
                    // The second face lies floorThickness further along +y; the triangle winding
                    // below is fixed and does not depend on the side.
                    v.Y += floorThickness;
                    clones.Add(v);
                }

                var indexs = new List<Point3D>();

                for (int j = 0; j < count; j++)
                {
                    indexs.Add(vertex[j]);
                    indexs.Add(vertex[(j + 1) % count]);
                    indexs.Add(clones[j]);

                    indexs.Add(clones[j]);
                    indexs.Add(vertex[(j + 1) % count]);
                    indexs.Add(clones[(j + 1) % count]);
                }

                int halfCount = count / 2;
                for (int j = 0; j < halfCount; j++)
                {
                    indexs.Add(vertex[j]);
                    indexs.Add(vertex[count - j - 1]);
                    indexs.Add(vertex[j + 1]);

                    indexs.Add(vertex[j + 1]);
                    indexs.Add(vertex[count - j - 1]);
                    indexs.Add(vertex[count - j - 2]);
                }
                for (int j = 0; j < halfCount; j++)
                {
                    indexs.Add(clones[j]);
                    indexs.Add(clones[j + 1]);
                    indexs.Add(clones[count - j - 1]);

                    indexs.Add(clones[j + 1]);
                    indexs.Add(clones[count - j - 2]);
                    indexs.Add(clones[count - j - 1]);
                }
                return (indexs, null);
            }
            else
            {
                // Without floor thickness the quad ignores side thickness and the negative front
                // extension, spanning x 0 to Width and z 0 to _depth plus any positive back
                // thickness.
                double height = plotAreaRect.Height;

                var v1 = new Point3D(0, height, 0);
                var v2 = new Point3D(plotAreaRect.Width, height, 0);
                var v3 = new Point3D(plotAreaRect.Width, height, width);
                var v4 = new Point3D(0, height, width);

                var vertex = new List<Point3D>() { v1, v2, v3, v4 };

                var indices = new int[] { 0, 1, 2, 0, 2, 3 };
                return (vertex, indices);
            }
        }

        /// <summary>
        /// Clears what a build pass added so it can run again: the children of each data point
        /// under each series, the children and major and minor lines of each gridlines shape, the
        /// children and Borders of each tick mark layer shape, and the children of each axis shape.
        /// BuildBackground appends segment shapes to gridlines and axes, so without this a rebuild
        /// would stack duplicate lines. The Chart3DGeometryShape cache is untouched.
        /// </summary>
        internal virtual void Reset(PlotAreaShape plotAreaShape)
        {
            // Walks the child list directly through its size and inner array rather than through
            // GetChildShape.
            int count = _childShapes._size;
            for (int i = 0; i < count; i++)
            {
                var subShape = _childShapes._innerArray[i];
                for (int z = subShape.ChildCount, j = 0; j < z; j++)
                    subShape.GetChildShape(j)._childShapes.Clear();
            }

            int gridlinesShapeCount = plotAreaShape.GridlinesShapes?.Count ?? 0;
            for (int i = 0; i < gridlinesShapeCount; i++)
            {
                var gridlinesShape = plotAreaShape.GridlinesShapes[i];
                gridlinesShape._childShapes.Clear();
                // Every gridlines and tick mark layer shape is cast to IAxis3D and used without a
                // check, so each must implement it.
                IAxis3D iAxis3D = gridlinesShape as IAxis3D;
                iAxis3D.GridLineMajors = null;
                iAxis3D.GridLineMinors = null;
            }

            int axesTickMarkLayerChildCount = plotAreaShape.AxisTickMarksLayer.ChildCount;
            for (int t = 0; t < axesTickMarkLayerChildCount; t++)
            {
                var axesMarkLayer = plotAreaShape.AxisTickMarksLayer.GetChildShape(t);
                axesMarkLayer._childShapes.Clear();
                IAxis3D iAxis3D = axesMarkLayer as IAxis3D;
                iAxis3D.Borders = null;
            }

            int axesLayerChildCount = plotAreaShape.AxisLayer.ChildCount;
            for (int t = 0; t < axesLayerChildCount; t++)
            {
                // Each axis-layer child is cast to AxisShape and used without a check, the same
                // assumption BuildBackground makes.
                var axis = plotAreaShape.AxisLayer.GetChildShape(t) as AxisShape;
                axis._childShapes.Clear();
            }
        }
    }
}
