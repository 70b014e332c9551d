/*
 * Lays out the axis that runs through the depth of a 3D chart. That axis is a segment from z = 0
 * to z = Depth at one edge of the plot area, projected to 2D through the chart's View3D. Position
 * turns the axis side and the Y rotation into a painting side, and the label, anchor and tick
 * helpers all read it. After layout, OnAfterLayout computes the depth and calls BuildGridLines,
 * which either delegates grid lines to ValueAxis3DShape or builds the axis line and extra edge
 * lines into Borders. A second instance made by PaintTickMarksCore also attaches projected tick
 * points to those lines through BuildTickMarks.
 */
using System;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Drawing;
    using ShapeProperties = GrapeCity.Spreadsheet.Drawing.ShapeProperties;
    using Point = GrapeCity.Drawing.Point;
    using Rectangle = GrapeCity.Drawing.Rectangle;
    using Size = GrapeCity.Drawing.Size;

    /// <summary>
    /// Implements IAxis3D so the shared 3D helpers can read Depth and the 3D anchor points. Whether
    /// an instance builds grid lines, borders or tick marks depends on IsGridLine and on the
    /// ChartElement it was created with.
    /// </summary>
    internal class SeriesAxisShape : AxisShape, IAxis3D
    {
        #region props

        public GridLine[] GridLineMajors { get; set; }

        public GridLine[] GridLineMinors { get; set; }

        /// <summary>
        /// Far z of the axis segment. BuildTickMarks and GetAxesLabelAnchorPoints read this
        /// property rather than any depth argument.
        /// </summary>
        public double Depth { get; set; }

        public double ZScale { get; set; }

        /// <summary>
        /// Rebuilt by each BuildGridLines call on shapes that are not grid-line shapes. It holds
        /// the main axis line first, then any extra edge lines. For the tick-mark instance, these
        /// lines also carry the projected tick points.
        /// </summary>
        public GridLine[] Borders { get; set; }

        /// <summary>
        /// Projects the depth segment at the axis anchor, z from 0 to depth, into 2D. Unlike
        /// BuildTickMarks, it passes no geometry shape to the projection.
        /// </summary>
        internal Point[] Get2DAnchorPoints(Rectangle plotAreaRect, double depth)
        {
            var axis = (SeriesAxis)Axis;
            var plotRect = plotAreaRect;
            var startPoint = this.GetAxesAnchorPoints(plotRect,
                this.Position, false);
            var labelPoint = new[]
            {
                new Point3D(startPoint.X, startPoint.Y, 0),
                new Point3D(startPoint.X, startPoint.Y, depth),
            };

            ChartObject chartObject = _chartObject;
            View3D view3D = chartObject.View3D;
            return Chart3DHelper.ConvertFrom3DTo2D(null, view3D, plotAreaRect, depth, labelPoint, true, true);
        }

        /// <summary>
        /// Evaluates to true for any cross position other than 1 (for example 0 or 0.5) and to
        /// false when the cross position is exactly 1.
        /// </summary>
        public bool HaveExtraBorder
        {
            get
            {
                var passed = AxisLayout.CrossPosition != 1;
                if (!passed)
                {
                    passed = AxisLayout.CrossPosition == 0 && (Position == Position.Bottom || Position == Position.Right);
                }

                return passed;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds this shape's lines for the given depth. Grid-line shapes delegate to
        /// ValueAxis3DShape.BuildGridLinesInternal once for each tick-mark setting that is not
        /// None. Other shapes compute the axis segment along the depth and write Borders; the
        /// tick-mark path returns early.
        /// </summary>
        public void BuildGridLines(ChartPaintingContext context, double depth)
        {
            var plotAreaRect = context.PlotAreaRect;

            var chartObject = _chartObject;
            var axisLayout = AxisLayout;

            var axis = Axis;
            var revertOrder = axis.ReverseOrder;
            var workbook = context.Worksheet.Workbook;
            var crossPosition = axisLayout.CrossPosition;
            // OnTickMark is true only for the line, area, column and surface 3D types. For all
            // other types values fall between tick marks, which adds one interval to the tick
            // spacing in BuildTickMarks.
            var betweenTickMarks = !OnTickMark;
            if (IsGridLine)
            {
                if (MajorTickMarkPosition != TickMark.None)
                {
                    // The major and minor calls differ only in their last argument, paired with
                    // the major and minor tick-mark settings.
                    ValueAxis3DShape.BuildGridLinesInternal(axis, workbook, axisLayout, betweenTickMarks,
                        true, this, plotAreaRect, revertOrder, true);
                }

                if (MinorTickMarkPosition != TickMark.None)
                {
                    ValueAxis3DShape.BuildGridLinesInternal(axis, workbook, axisLayout, betweenTickMarks,
                        true, this, plotAreaRect, revertOrder, false);
                }
            }
            else
            {
                var pos = this.Position;
                // Start point in plot-area coordinates. x is 0 for a Left or Top side and the plot
                // width otherwise, and y is the plot height times the cross position; for example,
                // height 200 and cross 0.5 give y = 100.
                var startPoint = this.GetAxesAnchorPoints(plotAreaRect,
                    pos, false);
                //adjust start point
                if (crossPosition == 0 || crossPosition == 1)
                {
                    Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out int x, out int y, out int z);
                    var axPos = Axis.Position;
                    var thickness = axPos == Position.Left || axPos == Position.Top
                        ? y
                        : z;
                    if (thickness > 0)
                    {
                        var orgPoint = startPoint;
                        ValueAxis3DShape.AdjustThickness(this, ref startPoint, ref orgPoint, thickness, axPos);
                    }
                }

                // The axis segment runs along the depth from z = 0 to z = depth at a fixed x and
                // y. Later steps mutate these two points in place to derive the other lines.
                var pointsArr = new[]
                {
                    new Point3D(startPoint.X, startPoint.Y, 0),
                    new Point3D(startPoint.X, startPoint.Y, depth)
                };
                GridLine axisLine = new GridLine(pointsArr[0], pointsArr[1]);

                // Whether the right side wall is painted decides which way the lines move by the y
                // thickness below.
                var paintingOppsite = Chart3DHelper.ShouldPaintRightSideWall(chartObject.View3D, true);
                // The tick-mark instance stores its lines and returns here, so the border branch
                // further down runs only for the other elements.
                if (_chartElement == ChartElement.TickMarks)
                {
                    Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out int x, out int y, out int z);

                    var isTopOrLeft = pos == Position.Top || pos == Position.Left;
                    // With a y thickness, the line moves left for a top or left side when the
                    // opposite wall is not painted, and right for the other sides when it is. An
                    // axis that crosses inside the plot on a top or left side is also moved to y =
                    // 0.
                    if (y > 0)
                    {
                        if (isTopOrLeft && !paintingOppsite)
                        {
                            pointsArr[0].X -= y;
                            pointsArr[1].X -= y;
                        }
                        else if (!isTopOrLeft & paintingOppsite)
                        {
                            pointsArr[0].X += y;
                            pointsArr[1].X += y;
                        }

                        if (crossPosition != 0 && crossPosition != 1 && isTopOrLeft && !paintingOppsite)
                        {
                            pointsArr[0].Y = 0d;
                            pointsArr[1].Y = 0d;
                        }

                        // The line is rebuilt from the shifted points. BuildTickMarks takes it by
                        // ref and stores the projected ticks on it.
                        axisLine = new GridLine(pointsArr[0], pointsArr[1]);
                    }

                    if (MajorTickMarkPosition != TickMark.None)
                    {
                        BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, this,
                            plotAreaRect, revertOrder, ref axisLine,
                            true);
                    }

                    if (MinorTickMarkPosition != TickMark.None)
                    {
                        BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, this, plotAreaRect,
                            revertOrder, ref axisLine,
                            false);
                    }

                    // Borders starts with the main line. A second line for the opposite edge is
                    // appended only when the axis crosses inside the plot and does not sit on the
                    // top or left.
                    var array = new[] {axisLine};
                    if (HaveExtraBorder && crossPosition != 0 && crossPosition != 1 && !isTopOrLeft)
                    {
                        // With High labels, the extra line goes to the top edge (y = 0), or to the
                        // bottom edge at height plus the z thickness when CrossAxReverse is set.
                        // In the unreversed case x is mirrored as width minus x; for example,
                        // width 300 and x 300 give 0. Other label positions take the mirror image
                        // of this choice.
                        if (axis.TickLabelPosition == TickLabelPosition.High)
                        {
                            pointsArr[0].Y = pointsArr[1].Y =
                                CrossAxReverse ? plotAreaRect.Height + z : 0;
                            pointsArr[0].X = pointsArr[1].X =
                                CrossAxReverse ? pointsArr[0].X : plotAreaRect.Width - pointsArr[0].X;
                        }
                        else
                        {
                            pointsArr[0].Y = pointsArr[1].Y =
                                CrossAxReverse ? 0 : plotAreaRect.Height + z;
                            pointsArr[0].X = pointsArr[1].X =
                                CrossAxReverse ? plotAreaRect.Width - pointsArr[0].X : pointsArr[0].X;
                        }

                        axisLine = new GridLine(pointsArr[0], pointsArr[1]);
                        if (MajorTickMarkPosition != TickMark.None)
                        {
                            // isLeft marks an extra line on the left edge. When the z thickness is
                            // set, the bottom-left or bottom-right depth edge is projected to test
                            // whether its projected x grows on the left edge, or shrinks on the
                            // right edge, between the two projected points.
                            bool isAdjusted = false;
                            bool isLeft = pointsArr[0].X == 0d;
                            if (z > 0)
                            {
                                var pts2 = isLeft
                                    ? new[]
                                    {
                                        new Point3D(0d, plotAreaRect.Height, 0d),
                                        new Point3D(0d, plotAreaRect.Height, depth)
                                    }
                                    : new[]
                                    {
                                        new Point3D(plotAreaRect.Width, plotAreaRect.Height, 0d),
                                        new Point3D(plotAreaRect.Width, plotAreaRect.Height, depth)
                                    };
                                var pts = Chart3DHelper.ConvertFrom3DTo2D(context.ThreeDGeometryShape,
                                    chartObject.View3D,
                                    plotAreaRect, depth, pts2,
                                    true,
                                    true);
                                isAdjusted = isLeft
                                    ? pts[0].X < pts[1].X
                                    : pts[0].X > pts[1].X;
                            }

                            // If that test holds, a line lying lower than the z thickness is
                            // raised by z. Otherwise, a left line at the top edge moves left by
                            // the y thickness. Only major ticks are built on the extra line.
                            if (isAdjusted && pointsArr[0].Y > z)
                            {
                                pointsArr[0].Y = pointsArr[0].Y - z;
                                pointsArr[1].Y = pointsArr[1].Y - z;
                                axisLine = new GridLine(pointsArr[0], pointsArr[1]);
                            }
                            else if (isLeft && pointsArr[0].Y == 0d && y > 0)
                            {
                                pointsArr[0].X -= y;
                                pointsArr[1].X -= y;
                                axisLine = new GridLine(pointsArr[0], pointsArr[1]);
                            }

                            BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, this,
                                plotAreaRect, revertOrder, ref axisLine, true);
                        }

                        // Grows the array from one element to two, so Borders holds the main line
                        // followed by the extra line.
                        Array.Resize(ref array, 2);
                        array[1] = axisLine;
                    }

                    Borders = array;
                    return;
                }

                // Looks up the axis that this one crosses. If that axis is deleted and the
                // crossing lies inside the plot, no main line is drawn at all.
                var crossAxis = chartObject.PlotArea.GetAxis(axis.CrossAx);
                var isDelete = crossAxis.Deleted;
                var gridLines = crossPosition != 0 && crossPosition != 1 && isDelete
                    ? new GridLine[0]
                    : new[] {axisLine};
                // Extra edge lines are added when HaveExtraBorder holds or the axis crosses at the
                // maximum. Each append grows gridLines by one, so the order is the main line (if
                // any), then the far-side line, then the extra border.
                if (this.HaveExtraBorder || axis.Crosses == Crosses.Maximum)
                {
                    Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out int x, out int y,
                        out int z);
                    var revert = CrossAxReverse;
                    switch (pos)
                    {
                        case Position.Top:
                        case Position.Left:
                            if (!isDelete)
                            {
                                // A top or left axis gets a line at the right edge (x = width) at
                                // the current y, unless the crossed axis is deleted.
                                pointsArr[0].X = pointsArr[1].X = plotAreaRect.Width;
                                var line = new GridLine(pointsArr[0], pointsArr[1]);
                                var offset = gridLines.Length;
                                Array.Resize(ref gridLines, offset + 1);
                                gridLines[offset] = line;
                            }

                            if (HaveExtraBorder)
                            {
                                // The extra border sits at x = 0, on the top edge when
                                // CrossAxReverse is set or on the bottom edge at height plus the z
                                // thickness otherwise. At the top edge with a y thickness it moves
                                // past the wall: to width + y when the right wall is painted, or
                                // to -y when it is not.
                                pointsArr[0].X = pointsArr[1].X = 0;
                                pointsArr[0].Y = pointsArr[1].Y = revert ? 0 : plotAreaRect.Height + z;

                                if (pointsArr[0].Y == 0d && y > 0)
                                {
                                    if (paintingOppsite)
                                    {
                                        pointsArr[0].X = pointsArr[1].X = plotAreaRect.Width + y;
                                    }
                                    else
                                    {
                                        pointsArr[0].X = pointsArr[1].X = -y;
                                    }
                                }

                                axisLine = new GridLine(pointsArr[0], pointsArr[1]);

                                var offset1 = gridLines.Length;
                                Array.Resize(ref gridLines, offset1 + 1);
                                gridLines[offset1] = axisLine;
                            }

                            break;
                        case Position.Bottom:
                        case Position.Right:
                            if (!isDelete)
                            {
                                // Mirrors the top/left case: a line at the left edge (x = 0), then
                                // an extra border at x = width with the same choice of y but no
                                // thickness shift.
                                pointsArr[0].X = pointsArr[1].X = 0;
                                var line = new GridLine(pointsArr[0], pointsArr[1]);
                                var offset = gridLines.Length;
                                Array.Resize(ref gridLines, offset + 1);
                                gridLines[offset] = line;
                            }

                            if (HaveExtraBorder)
                            {
                                pointsArr[0].X = pointsArr[1].X = plotAreaRect.Width;
                                pointsArr[0].Y = pointsArr[1].Y = revert ? 0 : plotAreaRect.Height + z;

                                axisLine = new GridLine(pointsArr[0], pointsArr[1]);

                                var offset1 = gridLines.Length;
                                Array.Resize(ref gridLines, offset1 + 1);
                                gridLines[offset1] = axisLine;
                            }

                            break;
                    }
                }

                Borders = gridLines;
            }
        }

        /// <summary>
        /// Computes one 3D point per tick along the depth, all at the base line's end-point x and
        /// y, then projects them to 2D and stores them as the line's major or minor ticks. The
        /// depth comes from the shape's IAxis3D.Depth, not from the depth argument of
        /// BuildGridLines.
        /// </summary>
        static void BuildTickMarks(ChartPaintingContext context, Axis axis, Workbook workbook,
            ChartAxisLayout axisLayout,
            bool betweenTickMarks, AxisShape axisShape, Rectangle plotAreaRect, bool revertOrder,
            ref GridLine baseLine, bool isMajor)
        {
            var axis3D = axisShape as IAxis3D;
            double depth = axis3D.Depth;
            // A TickMarkSkip below 1 counts as 1, so the loop always advances.
            int skip = Math.Max(1, axis.TickMarkSkip);
            var delta = axisLayout.Delta(workbook);
            // Placing values between tick marks adds one interval to the span. For example, delta
            // 3 gives iDelta 4, so with min 0 the tick values 0 through 4 map to scales 0, 0.25,
            // 0.5, 0.75 and 1.
            var iDelta = betweenTickMarks ? delta + 1 : delta;
            var isDateAxis = axisLayout.IsDateAxis;
            // Date axes work with date indexes instead of scale values, both for the range ends
            // and for each tick value.
            double max = isDateAxis
                ? axisLayout.GetDateAxisIndex(workbook, axisLayout.Max, false)
                : axis.GetScaleValue(axisLayout.Max);
            double min = isDateAxis
                ? axisLayout.GetDateAxisIndex(workbook, axisLayout.Min, false)
                : axis.GetScaleValue(axisLayout.Min);
            int imin = 0;
            // The loop runs from index 0 through endPaint inclusive, stepping by skip.
            int endPaint = isMajor
                ? axis.GetMajorPaintMax(workbook, axisLayout, betweenTickMarks)
                : axis.GetMinorPaintMax(workbook, axisLayout, betweenTickMarks);
            var arr = new DynamicArray<Point3D>(0);
            for (int i = imin; i <= endPaint; i += skip)
            {
                double value = isMajor
                    ? axis.GetMajorScaleValue(workbook, axisLayout, i)
                    : axis.GetMinorScaleValue(workbook, axisLayout, i);
                value = isDateAxis
                    ? axisLayout.GetDateAxisIndex(workbook, value, false)
                    : axis.GetScaleValue(value);
                // The fraction of the span is rounded to 7 places. z is depth times that fraction,
                // or depth times its complement when the order is reversed; for example, scale
                // 0.25 and depth 80 give z = 20, or 60 when reversed.
                double scale = Math.Round((value - min) / iDelta, 7);
                // Every tick shares the base line's end-point x and y, so the ticks differ only in
                // z.
                double y = baseLine.EndPoint.Y;
                double z = revertOrder ? depth * (1 - scale) : depth * scale;
                double x = baseLine.EndPoint.X;
                var endPoint = new Point3D(x, y, z);
                arr.Add(endPoint);
            }

            var chartObject = axisShape._chartObject;
            var tickArr = arr.ToArray(); // we should draw point in the plotAreaRect

            var view3D = chartObject.View3D;
            var gs = context.ThreeDGeometryShape;
            // The projection uses the painting context's 3D geometry shape with the same view and
            // depth as the lines.
            if (isMajor)
            {
                baseLine.MajorTickMarks =
                    Chart3DHelper.ConvertFrom3DTo2D(gs, view3D, plotAreaRect, depth, tickArr, true, true);
            }
            else
            {
                baseLine.MinorTickMarks =
                    Chart3DHelper.ConvertFrom3DTo2D(gs, view3D, plotAreaRect, depth, tickArr, true, true);
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// The lines are rebuilt after every layout, using a depth value computed from the current
        /// plot-area rectangle.
        /// </summary>
        internal override void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var depth = context.ChartObject.GetDepthValue(context, context.PlotAreaRect);
            this.BuildGridLines(context, depth);
        }

        /// <summary>
        /// True for Line3D, Area3D, Column3D, Surface and SurfaceWireframe charts and false for
        /// every other chart type on this axis. BuildGridLines passes its negation as the
        /// between-tick-marks flag.
        /// </summary>
        internal override bool OnTickMark
        {
            get
            {
                var chart = _chartObject.PlotArea.GetChartFromAxis(Axis);
                var type = chart.GetChartType(_chartObject);
                switch (type)
                {
                    case ChartType.Line3D:
                    case ChartType.Area3D:
                    case ChartType.Column3D:
                    case ChartType.Surface:
                    case ChartType.SurfaceWireframe:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal SeriesAxisShape(ChartPaintingContext context, Axis axis, ChartAxisLayout axisLayout,
            ShapeProperties spPr, ChartElement chartElement)
            : base(context, axis, axisLayout, spPr, chartElement)
        {
        }

        /// <summary>
        /// Returns null when the context has no layout for the axis id, so any caller, including
        /// PaintTickMarksCore, may receive null.
        /// </summary>
        public static SeriesAxisShape Create(ChartPaintingContext context, Axis axis, ShapeProperties spPr,
            ChartElement chartElement = ChartElement.SeriesAxis)
        {
            ChartAxisLayout axisLayout = context.GetAxisLayout(axis.Id);
            if (axisLayout != null)
            {
                var shape = new SeriesAxisShape(context, axis, axisLayout, spPr, chartElement);
                return shape;
            }

            return null;
        }

        /// <summary>
        /// The axis position is the same rotation-adjusted side that is used for label anchoring.
        /// </summary>
        protected override Position GetAxisPosition()
        {
            return GetAxesLabelAnchorPosition(_chartObject);
        }

        /// <summary>
        /// Adjusts the painting side from the Y rotation in degrees, using different bands when the
        /// axes are at right angles (_rAngAx). For example, a Top side with right-angle axes gives
        /// Right at rotY 10, Left at 190 and Bottom at 90.
        /// </summary>
        internal override Position GetAxesLabelAnchorPosition(ChartObject chartObject)
        {
            View3D view3D = chartObject.View3D;
            Position position = Position;
            switch (position)
            {
                case Position.Top:
                    if (view3D._rAngAx)
                    {
                        if (view3D._rotY <= 20 || view3D._rotY >= 160 && view3D._rotY < 180)
                        {
                            position = Position.Right;
                        }
                        else if (view3D._rotY >= 180 && view3D._rotY <= 200 || view3D._rotY >= 340)
                        {
                            position = Position.Left;
                        }
                        else
                        {
                            position = Position.Bottom;
                        }
                    }
                    else
                    {
                        if (view3D._rotY >= 220 && view3D._rotY <= 320)
                        {
                            position = Position.Bottom;
                        }
                        else if (view3D._rotY >= 338)
                        {
                            position = Position.Left;
                        }
                    }

                    break;
                // Left becomes Top for a reversed crossing axis beyond 20 degrees; otherwise it
                // becomes Bottom in 220 to 320, or Right from 180 up to 220.
                case Position.Left:
                    if (CrossAxReverse && view3D._rotY > 20)
                    {
                        position = Position.Top;
                    }
                    else if (view3D._rotY >= 220 && view3D._rotY <= 320)
                    {
                        position = Position.Bottom;
                    }
                    else if (view3D._rotY >= 180 && view3D._rotY < 220)
                    {
                        position = Position.Right;
                    }

                    break;
                // Without right-angle axes, Bottom becomes Right below 40 or from 180 on, becomes
                // Left above 140, and stays Bottom from 40 to 140; for example, 150 gives Left.
                case Position.Bottom:
                    if (view3D._rAngAx)
                    {
                        if (view3D._rotY <= 20 || view3D._rotY >= 160 && view3D._rotY < 180)
                        {
                            position = Position.Right;
                        }
                        else if (view3D._rotY >= 180 && view3D._rotY <= 200 || view3D._rotY >= 340)
                        {
                            position = Position.Left;
                        }
                    }
                    else
                    {
                        if (view3D._rotY < 40 || view3D._rotY >= 180)
                        {
                            position = Position.Right;
                        }
                        else if (view3D._rotY > 140 || view3D._rotY >= 330)
                        {
                            position = Position.Left;
                        }
                    }

                    break;
                // Right changes only for High labels on a non-reversed crossing axis: to Top
                // without right-angle axes, otherwise to Bottom from 180 degrees and Left below
                // that.
                case Position.Right:
                    if (!CrossAxReverse)
                    {
                        TickLabelPosition tickLabelPosition = Axis.TickLabelPosition;
                        if (tickLabelPosition == TickLabelPosition.High)
                        {
                            position = (!view3D._rAngAx ? Position.Top : (view3D._rotY >= 180 ? Position.Bottom : Position.Left));
                        }
                    }

                    break;
            }

            return position;
        }

        /// <summary>
        /// Label anchors are taken without wall thickness and in plot-area coordinates, so both
        /// points are offset by the plot-area location before the label positions are computed.
        /// Nothing happens when there is no label layer.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext,
            Rectangle axisRect)
        {
            if (LabelShapeLayer != null)
            {
                var (startPoint, endPoint) = GetAxesLabelAnchorPoints(context, false);
                startPoint.Offset(context.PlotAreaRect.Location);
                endPoint.Offset(context.PlotAreaRect.Location);
                var points = ValueAxis3DShape.GetLabelPositions(context, this, startPoint, endPoint);
                LayoutLabels(LabelShapeLayer, context, points);
            }
        }

        /// <summary>
        /// Both align offsets are the label width plus its AlignOffset, ignoring the axis position
        /// and the rotation.
        /// </summary>
        private protected override double CalculateAlignOffsetBegin(LabelShape beginLabelShape, Position axisPosition)
        {
            return beginLabelShape.Width + beginLabelShape.AlignOffset;
        }

        private protected override double CalculateAlignOffsetEnd(LabelShape endLabelShape, Position axisPosition, double rotation)
        {
            return endLabelShape.Width + endLabelShape.AlignOffset;
        }

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext,
            Rectangle shapeRect, out double indicatorSize)
        {
            return ValueAxis3DShape.GetSelectionGeometries3D(this, drawingContext, shapeRect, out indicatorSize);
        }

        #endregion

        #region tick mark

        private protected override bool PaintHorizontalTickMark()
        {
            return true;
        }

        /// <summary>
        /// The major tick is the start point raised by the padding. The reverse flag comes from the
        /// axis layout.
        /// </summary>
        private protected override Point GetMajorTickLocation(Point startPoint, Point endPoint, double padding, out bool bottomUpOrRTL)
        {
            bottomUpOrRTL = _axisLayout.ReverseOrder;
            return new Point(startPoint.X, startPoint.Y - padding);
        }

        /// <summary>
        /// Places label index along the full start-to-end vector scaled by dx. It then hands off to
        /// the overload below, passing one count-th of that vector as the spacing between labels.
        /// </summary>
        private protected override Rectangle GetLabelRect(LabelShape labelShape, Point startPoint, Point endPoint,
            Point majorTick, double dx, double dy, int index, double tickBoundWidth,
            double tickBoundHeight, double offsetNextLabel, bool bottomUpOrRTL,
            double tickDistance, double betweenOffset, int count, bool vertical)
        {
            var vector = new Vector2D(startPoint, endPoint);
            var betweenVector = vector / count;
            Point locaiton = majorTick + dx * index * vector;
            return GetLabelRect(labelShape, vertical, locaiton.X, dx, locaiton.Y, dy, betweenOffset,
                tickDistance, betweenVector);
        }

        /// <summary>
        /// A Left side puts the label left of the tick by Padding plus the label width; any other
        /// side puts it right of the tick by Padding. Adding half the spacing vector then moves the
        /// label halfway to the next tick; for example, spacing (10, -5) shifts it by (5, -2.5).
        /// </summary>
        Rectangle GetLabelRect(LabelShape labelShape, bool vertical, double majorTickX, double dx, double majorTickY, double dy,
            double betweenOffset, double tickDistance, Vector2D betweenVector)
        {
            Size size = labelShape.Bounds.Size;
            Point majorTick;
            switch (this.Position)
            {
                case Position.Left:
                    majorTick = new Point(majorTickX - Padding - size.Width, majorTickY);
                    break;
                default:
                    majorTick = new Point(majorTickX + Padding, majorTickY);
                    break;
            }
            majorTick += betweenVector / 2;
            return new Rectangle(majorTick, size);
        }
        #endregion
        #region ITitleControl

        /// <summary>
        /// Maps the axis side and the Y rotation to a painting side. A Left or Top axis gives Top
        /// from 215 degrees on and Left below that. Any other side gives Right below 35 and Bottom
        /// from 35 up to 180, and from 180 on uses the same rule as Left or Top, so 200 gives Left
        /// and 250 gives Top.
        /// </summary>
        internal override Position Position {
            get {
                var pos = Axis.Position;
                var rotY = _chartObject.View3D._rotY;
                switch (pos)
                {
                    case Position.Left:
                    case Position.Top:
                        break;
                    default:
                        if (rotY >= 35d)
                        {
                            if (rotY < 180d)
                            {
                                return Position.Bottom;
                            }
                        }
                        else
                        {
                            return Position.Right;
                        }

                        break;
                }

                if (rotY >= 215d)
                {
                    return Position.Top;
                }

                return Position.Left;
            }
        }

        /// <summary>
        /// With High tick labels, the side flips to its opposite; any other setting keeps Position.
        /// </summary>
        internal override Position GetLabelPaintingPosition()
        {
            var position = Position;
            TickLabelPosition tickLabelPosition = Axis.TickLabelPosition;
            if (tickLabelPosition == TickLabelPosition.High)
            {
                switch (position)
                {
                    case Position.Left:
                        position = Position.Right;
                        break;
                    case Position.Right:
                        position = Position.Left;
                        break;
                    case Position.Top:
                        position = Position.Bottom;
                        break;
                    case Position.Bottom:
                        position = Position.Top;
                        break;
                }
            }

            return position;
        }

        /// <summary>
        /// This override includes the wall thickness in the label anchors.
        /// </summary>
        internal override (Point3D, Point3D) GetAxesLabelAnchorPoints(ChartPaintingContext context)
        {
            return GetAxesLabelAnchorPoints(context, true);
        }

        /// <summary>
        /// Returns the depth segment used to place labels, with start and end swapped when the axis
        /// order is reversed.
        /// </summary>
        internal (Point3D, Point3D) GetAxesLabelAnchorPoints(ChartPaintingContext context, bool includeThickness)
        {
            var plotRect = context.PlotAreaRect;
            var pos = Position;
            // Bottom and Top fold into Right and Left, so the anchor is computed for a right or
            // left side.
            if (pos == Position.Bottom)
            {
                pos = Position.Right;
            }
            else if (pos == Position.Top)
            {
                pos = Position.Left;
            }

            var startPoint = GetAxesAnchorPoints(plotRect, pos, true);
            //adjust start point
            var crossPosition = AxisLayout.CrossPosition;
            var tickLabelPosition = Axis.TickLabelPosition;
            if (includeThickness)
            {
                // Thickness applies at the plot edges or when labels are High or Low. A top or
                // left axis with Low labels, or any other axis without High labels, is adjusted as
                // Bottom by the z thickness; the rest are adjusted as Left by the y thickness.
                if (crossPosition == 0 || crossPosition == 1 || tickLabelPosition == TickLabelPosition.High ||
                    tickLabelPosition == TickLabelPosition.Low)
                {
                    Base3DChartShape.GetThickness(_chartObject, plotRect, out int x, out int y,
                        out int z);
                    var axPos = Axis.Position;
                    int thickness;
                    switch (axPos)
                    {
                        case Position.Top:
                        case Position.Left:
                            if (tickLabelPosition == TickLabelPosition.Low)
                            {
                                axPos = Position.Bottom;
                                thickness = z;
                            }
                            else
                            {
                                axPos = Position.Left;
                                thickness = y;
                            }

                            break;
                        default:
                            if (tickLabelPosition == TickLabelPosition.High)
                            {
                                axPos = Position.Left;
                                thickness = y;
                            }
                            else
                            {
                                axPos = Position.Bottom;
                                thickness = z;
                            }

                            break;
                    }

                    if (thickness > 0)
                    {
                        var orgPoint = startPoint;
                        ValueAxis3DShape.AdjustThickness(this, ref startPoint, ref orgPoint, thickness, axPos);
                    }
                }
            }

            var startPoint3D = new Point3D(startPoint.X, startPoint.Y, 0);
            var endPoint3D = new Point3D(startPoint.X, startPoint.Y, Depth);
            if (Axis.ReverseOrder)
            {
                Utils.Swap(ref startPoint3D, ref endPoint3D);
            }

            return (startPoint3D, endPoint3D);
        }

        /// <summary>
        /// Returns a 2D point in plot-area coordinates whose y is the plot height times the cross
        /// position. For label anchors, High labels move a Bottom side to the origin and a Left
        /// side to (width, height); Low labels do the reverse.
        /// </summary>
        internal Point GetAxesAnchorPoints(Rectangle plotRect, Position paintingPosition, bool isLabelAnchor)
        {
            var crossPosition = _axisLayout.CrossPosition;
            var seriesAxis = (SeriesAxis)Axis;
            var x1 = plotRect.Height * crossPosition;
            var x2 = paintingPosition == Position.Left || paintingPosition == Position.Top
                ? 0
                : plotRect.Width;
            if (isLabelAnchor)
            {
                var tickLabelPosition = Axis.TickLabelPosition;
                switch (tickLabelPosition)
                {
                    case TickLabelPosition.High:
                        switch (paintingPosition)
                        {
                            case Position.Bottom:
                                x2 = x1 = 0;
                                break;
                            case Position.Left:
                                x2 = plotRect.Width;
                                x1 = plotRect.Height;
                                break;
                        }

                        break;
                    case TickLabelPosition.Low:
                        switch (paintingPosition)
                        {
                            case Position.Bottom:
                                x2 = plotRect.Width;
                                x1 = plotRect.Height;
                                break;
                            case Position.Left:
                                x2 = x1 = 0;
                                break;
                        }

                        break;
                }
            }

            Point startPoint = new Point(x2, x1);
            return startPoint;
        }

        /// <summary>
        /// For an axis on the bottom or right, the segment starts at (width, height times the cross
        /// position); otherwise it starts at the origin. Both points share x and y and differ only
        /// in z, from 0 to Depth.
        /// </summary>
        Point3D[] IAxis3D.GetAxes3DAnchorPoints(Rectangle axisRect, Rectangle plotAreaRect)
        {
            var crossPosition = _axisLayout.CrossPosition;
            var seriesAxis = (SeriesAxis)Axis;
            var isBottomRight = seriesAxis.IsBottomRight();
            var x1 = isBottomRight ? plotAreaRect.Height * crossPosition : 0;
            var x2 = isBottomRight ? plotAreaRect.Width : 0;
            return new[]
            {
                new Point3D(x2, x1, 0), // startPoint 
                new Point3D(x2, x1, Depth) // endPoint
            };
        }

        #endregion

        internal override Rectangle GetPaintingBoundary(ChartPaintingContext context, Rectangle initRect,
            Rectangle plotAreaRect)
        {
            return ValueAxis3DShape.GetPaintingBoundary3D(context, this, initRect, plotAreaRect);
        }

        /// <summary>
        /// Creates a separate shape with the tick-mark shape properties. That instance takes the
        /// tick-mark path in BuildGridLines and draws its ticks in DrawShape.
        /// </summary>
        internal override AxisShape PaintTickMarksCore(ChartPaintingContext context)
        {
            return Create(context, Axis, GetTickMarkSpPr(), ChartElement.TickMarks);
        }

        /// <summary>
        /// Tick marks are drawn onto the geometry only for the tick-mark instance, placed by the
        /// rotation-adjusted label anchor side.
        /// </summary>
        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            IVisualShape visualShape = this.DrawShapeCore(workbook, drawingContext, shapeSize);
            if (ChartElement == ChartElement.TickMarks)
            {
                var geometry = visualShape.CreateGeometry(true);
                Position position = GetAxesLabelAnchorPosition(_chartObject);
                ValueAxis3DShape.DrawTickMarks(this, geometry, position);
            }
            return visualShape;
        }
    }
}
