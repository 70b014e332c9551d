/*
 * Builds the 3-D geometry of a pie chart and places its data labels, callouts and leader lines on
 * the projected result. Build3DShape drives the work: Build3DGeometry collects each slice's
 * triangle list, building it on a data point the first time, and GetMeasuringGeometries adds a
 * full rim ellipse; the combined shape is passed to Chart3DHelper.ConvertFrom3DTo2D to project 3-D
 * anchor points to the screen. Label anchors come from GetLabelAnchorPoint, and callout and
 * leader-line ends come from GetCalloutAdjustHandlePoint, which asks the matching slice for its
 * top-middle point. Disk thickness is HEIGHT_RATIO times _hScale times the diameter, clamped to
 * the plot height, computed the same way in each method here.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class Pie3DChartShape : Base3DChartShape
    {
        /// <summary>
        /// Thickness of the pie disk as a fraction of its diameter, about one sixth, so a 240-wide
        /// disk is 40 thick before _hScale is applied.
        /// </summary>
        internal const double HEIGHT_RATIO = 0.1666666667;
        /// <summary>
        /// Multiplier on the disk thickness; starts at 1 and is divided back out when the thickness
        /// is clamped to the plot height.
        /// </summary>
        internal double _hScale;
        internal Pie3DChartShape(ChartObject chartObject, ShapeProperties shapeProperties, AutoShapeType type) : base(chartObject, shapeProperties, type)
        {
            _hScale = 1;
        }
        /// <summary>
        /// Returns false because a pie chart draws no axes or walls.
        /// </summary>
        protected internal override bool ContainsAxisAndWalls
        {
            get
            {
                return false;
            }
        }
        internal override LightRigType PreferLightRigType
        {
            get
            {
                return LightRigType.Chilly;
            }
        }
        internal override LightRigDirection PreferLightRigDirection
        {
            get
            {
                return LightRigDirection.Bottom;
            }
        }
        protected internal override ThreeDGeometryShape Build3DGeometry(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            // Keeps the absolute plot rectangle in PlotRect and shifts a copy to the origin; the
            // original location is kept in point and used only as the corner of each slice's
            // square.
            PlotRect = plotAreaRect;
            Point point = plotAreaRect.Location;
            plotAreaRect.Location = new Point();
            var plotRect = plotAreaRect;
            ThreeDGeometryShape parent = new ThreeDGeometryShape();
            // Walks each series and then its data points; children that are not
            // Pie3DDataPointShape are skipped.
            for (int i = ChildCount, a = 0; a < i; a++)
            {
                ChartElementShape seriesShape = _childShapes._innerArray[a] as ChartElementShape;
                for (int j = seriesShape.ChildCount, b = 0; b < j; b++)
                {
                    Pie3DDataPointShape dataPointShape = seriesShape.GetChildShape(b) as Pie3DDataPointShape;
                    if (dataPointShape is not null)
                    {
                        // A data point builds its 3-D child only once; later calls reuse that
                        // child, so these scales are read only on the first build.
                        if (dataPointShape.ChildCount == 0)
                        {
                            // The slice square takes the smaller side of the slice's bounds, so
                            // 300 by 200 gives a 200 by 200 square at the original plot corner.
                            var bounds = plotRect.ApplyRelative(dataPointShape.BoundsCore);
                            var cSize = Math.Min(bounds.Width, bounds.Height);
                            var shapeRect = new Rectangle(point, new Size(cSize, cSize));
                            // The field of view comes from the view's perspective and drives both
                            // the top-radius scale and the height scale given to the slice.
                            double FOV = Chart3DHelper.GetFieldOfView(context.ChartObject.View3D._perspective);
                            double topScale = Chart3DHelper.GetTopRadiusScale(FOV);
                            double heightScale = Chart3DHelper.GetHeightScale(FOV);
                            dataPointShape.Build3DShape(shapeRect, plotAreaRect, topScale, heightScale);
                        }
                        // Only the positions are copied into a new shape, so the returned tree
                        // holds none of the slice's own children such as its border shape.
                        var childShape = dataPointShape.GetChildShape(0) as ThreeDGeometryShape;
                        var childGeometry = new ThreeDGeometryShape();
                        childGeometry.Geometry3DPositions = new List<Spreadsheet.Drawing.Point3D>(childShape.Geometry3DPositions);
                        parent.AddChild(childGeometry);
                    }
                }
            }
            return parent;
        }
        /// <summary>
        /// Returns a closed 100-point rim ellipse sized for the whole pie, widened when some
        /// slice's _center lies far from the middle of the unit square.
        /// </summary>
        internal override ThreeDGeometryShape GetMeasuringGeometries(Rectangle shapeRect, Rectangle plotAreaRect)
        {
            var seriesShape = _childShapes._innerArray[0] as Pie3DSeriesShape;
            var dataPointCount = seriesShape.ChildCount;
            double ellipseRatio = 0.5d;
            for (int i = 0; i < dataPointCount; i++)
            {
                var point = seriesShape.GetChildShape(i) as Pie3DDataPointShape;
                // ellipseRatio becomes 0.5 plus the largest distance of any _center from (0.5,
                // 0.5), and never falls below 0.5.
                var dis = GeometryHelper.Distance(0.5, 0.5, point._center.X, point._center.Y);
                ellipseRatio = Math.Max(ellipseRatio, 0.5 + dis);
            }

            var point3D = shapeRect.Location;
            shapeRect.Location = new Point();
            var minLength = Math.Min(shapeRect.Width, shapeRect.Height);
            // The ratio enlarges the diameter only once it passes 1: a _center at (0.5, 1.2) gives
            // a distance of 0.7 and a ratio of 1.2, so a 100 side becomes 120; any smaller ratio
            // leaves it at 100.
            minLength = Math.Max(ellipseRatio * minLength, minLength);
            var height = minLength * HEIGHT_RATIO * _hScale;
            // When the thickness would overrun the rectangle, it is set to the rectangle height
            // and the diameter is worked back from it so the ratio still holds.
            if (height > shapeRect.Height)
            {
                height = shapeRect.Height;
                minLength = height / _hScale / HEIGHT_RATIO;
            }
            // Centers the disk vertically: for a 300 by 200 rectangle the diameter is 200, the
            // thickness is about 33.3, and topY is about 83.3 below the rectangle's top.
            var topY = (minLength - height) / 2 + point3D.Y;
            var r = minLength / 2;
            var threeDShape = new ThreeDGeometryShape();

            // The rim center sits r to the right of the rectangle's left edge at depth 0.
            var center = new Spreadsheet.Drawing.Point3D(point3D.X + r, topY, 0);
            threeDShape.Geometry3DPositions = Bar3DDataPointShape.GenerateEllipsePoints(center.X, center.Z, r, r, 100, topY, 0, 360) as List<Spreadsheet.Drawing.Point3D>;

            return threeDShape;
        }
        internal override bool ApplyRightAngleAxes
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the 3-D point a data label hangs from. X is the label's center, Z is its height
        /// above the plot square's middle row, and Y is the disk's top face. Y is the bottom face
        /// instead when the label's angle lies between 90 and 270 degrees and no corner of the
        /// label falls inside the slice's circle.
        /// </summary>
        private Spreadsheet.Drawing.Point3D GetLabelAnchorPoint(Rectangle plotAreaRect, Rectangle labelBound, int seriesIndex, int dataPointIndex, double firstAngle)
        {
            var seriesShape = GetChildShape(seriesIndex) as Pie3DSeriesShape;
            var dataPointShape = seriesShape.FindDataPointShape(dataPointIndex) as Pie3DDataPointShape;
            // The bounds take their size from BoundsCore but their position from _offset, because
            // SetBoundsCore moved the location into _offset.
            var bounds = plotAreaRect.ApplyRelative(dataPointShape.BoundsCore);
            bounds.X = dataPointShape._offset.X * plotAreaRect.Width + plotAreaRect.X;
            bounds.Y = dataPointShape._offset.Y * plotAreaRect.Height + plotAreaRect.Y;
            var cSize = Math.Min(bounds.Width, bounds.Height);
            var r = cSize / 2;
            var center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            // A label counts as inside the slice when any of its four corners is nearer the slice
            // center than the radius.
            var distance = GeometryHelper.Distance(center, labelBound.Location);
            var distance2 = GeometryHelper.Distance(center, new Point(labelBound.Right, labelBound.Y));
            var distance3 = GeometryHelper.Distance(center, new Point(labelBound.Right, labelBound.Bottom));
            var distance4 = GeometryHelper.Distance(center, new Point(labelBound.X, labelBound.Bottom));
            double minDistance = Math.Min(Math.Min(distance, distance2), Math.Min(distance3, distance4));
            bool isInEllipse = minDistance < r;
            cSize = Math.Min(plotAreaRect.Width, plotAreaRect.Height);
            var cPoint = new Point(labelBound.X + labelBound.Width / 2, labelBound.Y + labelBound.Height / 2);
            // This is the angle of the label center around the plot square's middle, shifted by 90
            // degrees and the Y rotation. With firstAngle 0, a label straight below the middle
            // gives 90 + 90 = 180, and one straight above gives 0.
            double cAngle = Math.Atan2(cPoint.Y - cSize / 2, cPoint.X - cSize / 2) * 180 / Math.PI + 90 + firstAngle;
            cAngle = GeometryHelper.ToPositiveDegree(cAngle);
            double x = cPoint.X;
            // Z grows upward on screen, so a label centered on row cSize / 2 gets Z 0.
            double z = cSize / 2 - cPoint.Y;
            double height = cSize * HEIGHT_RATIO * _hScale;
            if (height > plotAreaRect.Height)
            {
                height = plotAreaRect.Height;
                cSize = height / _hScale / HEIGHT_RATIO;
            }
            // startY is the disk's top face, using the same vertical centering as
            // Pie3DDataPointShape.GetSettings.
            double startY = (cSize - height) / 2;
            // Between 90 and 270 degrees, outside labels drop by the slice's own thickness, which
            // is taken from the slice bounds width rather than from the plot.
            if (cAngle > 90 && cAngle < 270 && !isInEllipse)
            {
                cSize = bounds.Width;
                height = cSize * HEIGHT_RATIO * _hScale;
                startY += height;
            }
            startY += plotAreaRect.Y;
            return new Spreadsheet.Drawing.Point3D(x, startY, z);
        }
        protected internal override void Build3DShape(ChartPaintingContext context, IDrawingContext drawingContext, Shape threeDWorldShape, double depth, Rectangle plotAreaRect)
        {
            // rect is the chart's plot area relative to plotAreaRect; its location is added back
            // to each label anchor after the anchor is found in origin-based coordinates.
            var rect = context.PlotAreaRect;
            rect.Offset(-plotAreaRect.X, -plotAreaRect.Y);
            var point = rect.Location;
            var shape3DArray = Build3DGeometry(context, rect);
            var parent = new ThreeDGeometryShape();
            parent.AddChild(shape3DArray);
            // The measuring ellipse goes into the same parent as the slices, so ConvertFrom3DTo2D
            // receives both together.
            var measuringGeometry = GetMeasuringGeometries(rect, rect);
            if (measuringGeometry is not null)
            {
                parent.AddChild(measuringGeometry);
            }
            if (DataLabelLayerShape is not null)
            {
                var view3D = context.ChartObject.View3D;
                for (int i = 0; i < this.DataLabelLayerShape.Count; i++)
                {
                    var dataLayerShape = DataLabelLayerShape[i];
                    // The layer spans the whole plot, so each label's BoundsCore maps directly
                    // onto the plot area.
                    dataLayerShape.BoundsCore = Rectangle.UnitSquare;
                    for (int j = dataLayerShape.ChildCount, b = 0; b < j; b++)
                    {
                        var child = (ChartElementShape)dataLayerShape.GetChildShape(b);
                        if (child.ChartElement == ChartElement.DataLabel)
                        {
                            var dataLabelShape = (DataLabelShape)child;
                            // Labels are laid out in an origin-based rectangle of the plot's size
                            // and are shifted by rect's location only afterwards.
                            var tempRect = new Rectangle(new Point(), rect.Size);
                            var labelRect = tempRect.ApplyRelative(dataLabelShape.BoundsCore);
                            var anchorPoint = GetLabelAnchorPoint(tempRect, labelRect, dataLabelShape.SeriesIndex, dataLabelShape.DataPointIndex, view3D._rotY);
                            anchorPoint.Offset(point.X, point.Y);
                            var screenPointLT = Chart3DHelper.ConvertFrom3DTo2D(parent, view3D, plotAreaRect, depth / 2, anchorPoint, ApplyRightAngleAxes);
                            var textShape = dataLabelShape.TextShape;
                            // The projected anchor becomes the middle of the label's bottom edge.
                            screenPointLT.X -= labelRect.Width / 2;
                            screenPointLT.Y -= labelRect.Height;
                            labelRect.Location = screenPointLT;
                            // Stored relative to plotAreaRect's size, the unit BoundsCore uses.
                            dataLabelShape.BoundsCore = labelRect.RelativeToSize(plotAreaRect.Size);
                            if (PaintableDataLabel.IsCallout(textShape.ShapeProperties))
                            {
                                // set callout's adjustment value
                                var beCalloutRect = labelRect.ApplyRelative(textShape.BoundsCore);
                                // if use cSize for z coordinate, the callout gap is weird
                                var calloutAdjustHandlePoint = GetCalloutAdjustHandlePoint(context, rect, dataLabelShape, beCalloutRect, anchorPoint.Z);
                                var adjustHandlePoint2D = Chart3DHelper.ConvertFrom3DTo2D(parent, view3D, plotAreaRect, depth / 2, calloutAdjustHandlePoint, ApplyRightAngleAxes);
                                // A handle inside the label gets the fixed values in the else
                                // branch. Otherwise the handle is measured from the callout center
                                // in units of the callout's size, so a handle 30 left of a 60-wide
                                // callout's center gives -0.5 times SHAPE_GUIDE_ADJUSTMENT.
                                if (!labelRect.ContainsPoint(adjustHandlePoint2D))
                                {
                                    double beCalloutRectLeft = beCalloutRect.CenterX, beCalloutRectTop = beCalloutRect.CenterY;
                                    // Rotating the handle by minus the text rotation about the
                                    // callout center puts it into the callout's unrotated frame.
                                    // This is done only when the visual shape supports rotated
                                    // text for this workbook.
                                    if (textShape.Rotation != 0)
                                    {
                                        // rotate(back) the point
                                        var dummyCalloutShape = drawingContext.CreateVisualShape(textShape, beCalloutRect.Size);
                                        if (dummyCalloutShape.IsSupportRotatedText(context.Worksheet.Workbook))
                                        {
                                            adjustHandlePoint2D = GeometryHelper.Rotate(new Point(beCalloutRectLeft, beCalloutRectTop), adjustHandlePoint2D, GeometryHelper.ToRadians(-textShape.Rotation));
                                        }
                                    }
                                    textShape.SetAdjustmentValue(0, (adjustHandlePoint2D.X - beCalloutRectLeft) / beCalloutRect.Width * SHAPE_GUIDE_ADJUSTMENT);
                                    textShape.SetAdjustmentValue(1, (adjustHandlePoint2D.Y - beCalloutRectTop) / beCalloutRect.Height * SHAPE_GUIDE_ADJUSTMENT);
                                }
                                else
                                {
                                    // means center
                                    textShape.SetAdjustmentValue(0, -50000);
                                    textShape.SetAdjustmentValue(1, 0);
                                }
                            }
                            // leader line
                            if (dataLabelShape.LeaderLineShape is not null)
                            {
                                var leaderLineShape = dataLabelShape.LeaderLineShape;
                                leaderLineShape.LabelRect = labelRect;
                                // tempRect2 does not change the result, because
                                // GetCalloutAdjustHandlePoint here never reads its rectangle; the
                                // leader line ends at the slice's top-middle point.
                                var tempRect2 = new Rectangle(anchorPoint.X, anchorPoint.Y, anchorPoint.X + labelRect.Width, anchorPoint.Y + labelRect.Height);
                                var anchorPoint3D = GetCalloutAdjustHandlePoint(context, rect, dataLabelShape, tempRect2, anchorPoint.Z);
                                var anchorPoint2D = Chart3DHelper.ConvertFrom3DTo2D(parent, view3D, plotAreaRect, depth / 2, anchorPoint3D, ApplyRightAngleAxes);
                                leaderLineShape.AnchorPoint = anchorPoint2D;
                                leaderLineShape.BoundsCore = Rectangle.UnitSquare;
                            }
                        }
                    }
                    context.ChartShape.PlotAreaShape.AddChartElementShape(dataLayerShape, false);
                }
            }
            // BoundsCore becomes the chart's plot area relative to plotAreaRect.
            BoundsCore = context.PlotAreaRect.RelativeTo(plotAreaRect);
        }
        /// <summary>
        /// Searches only the first series for the slice with the label's series and point index,
        /// and returns that slice's top-rim point at its middle angle. calloutRect and z are not
        /// read, and Point3D.Invalid comes back when no slice matches.
        /// </summary>
        protected internal override Spreadsheet.Drawing.Point3D GetCalloutAdjustHandlePoint(ChartPaintingContext context, Rectangle plotRect, DataLabelShape dataLabelShape, Rectangle calloutRect, double z)
        {
            int seriesIndex = dataLabelShape.SeriesIndex;
            int dataPointIndex = dataLabelShape.DataPointIndex;
            var seriesShape = _childShapes._innerArray[0] as ChartElementShape;
            int dataPointCount = seriesShape.ChildCount;
            double fov = Chart3DHelper.GetFieldOfView(context.ChartObject.View3D._perspective);
            double topScale = Chart3DHelper.GetTopRadiusScale(fov);
            double heightScale = Chart3DHelper.GetHeightScale(fov);
            for (int i = 0; i < dataPointCount; i++)
            {
                var d = seriesShape.GetChildShape(i) as Pie3DDataPointShape;
                if (d is not null && d.SeriesIndex == seriesIndex && d.DataPointIndex == dataPointIndex)
                {
                    var bounds = plotRect.ApplyRelative(d.BoundsCore);
                    var cSize = Math.Min(bounds.Width, bounds.Height);
                    // The square is anchored at plotRect's corner with the smaller side of the
                    // slice bounds, the same square Build3DGeometry builds from when given the
                    // same rectangle.
                    var shapeRect = new Rectangle(plotRect.Location, new Size(cSize, cSize));
                    var point = d.GetMiddleTopPoint(shapeRect, plotRect, topScale, heightScale);
                    return point;
                }
            }

            return Spreadsheet.Drawing.Point3D.Invalid;
        }
        /// <summary>
        /// Maps a 2-D start point onto the disk's top face: X is kept, Z is the height above the
        /// plot square's middle row, and Y is the top face.
        /// </summary>
        protected override Spreadsheet.Drawing.Point3D GetLeaderLinePoints(Rectangle plotAreaRect, Point startPoint, int seriesIndex, int dataPointIndex)
        {
            var seriesShape = (GetChildShape(seriesIndex) as Pie3DSeriesShape);
            var dataPointShape = seriesShape.FindDataPointShape(dataPointIndex) as Pie3DDataPointShape;
            double cSize = Math.Min(plotAreaRect.Width, plotAreaRect.Height);
            double z = cSize / 2 - startPoint.Y;
            double height = plotAreaRect.Width * HEIGHT_RATIO * _hScale;
            double startY = (cSize - height) / 2;
            return new Spreadsheet.Drawing.Point3D(startPoint.X, startY, z);
        }
    }
}
