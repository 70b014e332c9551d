using System;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// Value-axis shape for 3D charts. It builds gridlines, wall-edge borders and tick marks as 3D
    /// points in plot-area space, with x across, y down and z into the depth, then projects them to
    /// 2D for drawing.
    /// </summary>
    internal class ValueAxis3DShape : ValueAxisShape, IAxis3D
    {
        internal ValueAxis3DShape(ChartPaintingContext context, IValueAxis axis, ChartAxisLayout axisLayout, GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr, ChartElement chartElement)
            : this(context, axis, axisLayout, spPr, chartElement, false)
        {
        }

        /// <summary>
        /// isBack selects the back plane. ZScale is 1 on the back plane and is otherwise left at
        /// its default, so the axis lies on the front plane at z = 0.
        /// </summary>
        internal ValueAxis3DShape(ChartPaintingContext context, IValueAxis axis, ChartAxisLayout axisLayout, GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr, ChartElement chartElement, bool isBack)
            : base(context, axis, axisLayout, spPr, chartElement)
        {
            if (isBack)
            {
                ZScale = 1;
            }
        }

        #region IAxis3D Members

        public GridLine[] GridLineMajors { get; set; }

        public GridLine[] GridLineMinors { get; set; }

        public GridLine[] Borders { get; set; }

        public double Depth { get; set; }

        public double ZScale { get; set; }

        /// <summary>
        /// Always false for this shape, so BuildGridLines never adds the extra wall borders that
        /// this flag guards.
        /// </summary>
        public bool HaveExtraBorder
        {
            get { return false; }
        }

        public void BuildGridLines(ChartPaintingContext context, double depth)
        {
            BuildGridLines(this, context, depth);
        }
        #endregion

        #region ChartShape Members

        /// <summary>
        /// The depth comes from the plot area only after base layout has run, so gridlines have to
        /// be rebuilt at this point rather than in the constructor.
        /// </summary>
        internal override void OnAfterLayout(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext)
        {
            base.OnAfterLayout(context, drawingContext);
            var depth = context.ChartObject.GetDepthValue(context, context.PlotAreaRect);
            BuildGridLines(this, context, depth);
        }
        /// <summary>
        /// Shared by the 3D axis shapes. Gridline shapes fill GridLineMajors and GridLineMinors.
        /// Axis-line shapes fill Borders, plus tick marks when the element is TickMarks.
        /// </summary>
        internal static void BuildGridLines(AxisShape axisShape, ChartPaintingContext context, double depth)
        {
            GrapeCity.Drawing.Rectangle plotAreaRect = context.PlotAreaRect;
            var axis3D = axisShape as IAxis3D;
            var chartObject = axisShape._chartObject;
            var horizontalAxis = axisShape.Position == Position.Bottom || axisShape.Position == Position.Top;
            bool revertOrder = axisShape.Axis.ReverseOrder;
            var axis = axisShape.Axis;
            var workbook = context.Worksheet.Workbook;
            var axisLayout = axisShape.AxisLayout;
            var betweenTickMarks = !axisShape.OnTickMark;
            var isGridLine = axisShape.IsGridLine;
            var view = chartObject.View3D;
            // "Back wall" here comes from the right-side-wall test. The same pairing is used
            // throughout this file.
            var paintBackWall = Chart3DHelper.ShouldPaintRightSideWall(view, true);
            var paintFrontWall = Chart3DHelper.ShouldPaintFrontWall(view);
            if (isGridLine)
            {
                // A gridline set is built only when its tick mark kind is not None, so turning off
                // the tick marks also hides the matching gridlines.
                if (axisShape.MajorTickMarkPosition != TickMark.None)
                {
                    BuildGridLinesInternal(axis, workbook, axisLayout, betweenTickMarks, horizontalAxis, axisShape, plotAreaRect, revertOrder, true);
                }
                if (axisShape.MinorTickMarkPosition != TickMark.None)
                {
                    BuildGridLinesInternal(axis, workbook, axisLayout, betweenTickMarks, horizontalAxis, axisShape, plotAreaRect, revertOrder, false);
                }
            }
            else
            {
                double depthScale = axis3D.ZScale;
                var anchorPoints = GetAxesAnchorPoints(axisShape, GrapeCity.Drawing.Rectangle.Empty, plotAreaRect);
                GrapeCity.Drawing.Point startPoint = anchorPoints.Item1;
                GrapeCity.Drawing.Point endPoint = anchorPoints.Item2;

                int horThickness, verThickness, floorThickness;
                Base3DChartShape.GetThickness(axisShape._chartObject, context.PlotAreaRect, out horThickness, out verThickness, out floorThickness);
                if (horizontalAxis)
                {
                    // Only a crossing at an edge, 0 or 1, is pushed out by the wall thickness. A
                    // crossing partway across the plot stays on the plot face.
                    if (axisLayout.CrossPosition == 0 || axisLayout.CrossPosition == 1
                       )
                    {
                        var position = axisLayout.CrossPosition == 0 ? Position.Bottom : Position.Top;
                        // A value axis uses the vertical wall thickness. Other axes use the floor
                        // thickness.
                        int thickness = axis is IValueAxis ? verThickness : floorThickness;
                        if (axis.GetCrosses() == Crosses.Maximum)
                        {
                            AdjustThickness(axisShape, ref startPoint, ref endPoint, thickness, position);
                        }
                    }
                }
                else
                {
                    int thickness = axis is IValueAxis ? verThickness : floorThickness;
                    if (thickness > 0)
                    {
                        if (!view._rAngAx)
                        {
                            // Without right-angle axes, a left-edge axis is moved outward past the
                            // front-side wall. This happens only when that wall is painted and the
                            // back wall is not.
                            if (startPoint.X == 0 && !paintBackWall && paintFrontWall)
                            {
                                startPoint.X -= thickness;
                                endPoint.X -= thickness;
                            }
                        }
                        else
                        {
                            if ((axisShape.CrossAxReverse && axis.Position == Position.Right && paintBackWall)
                                 || (!axisShape.CrossAxReverse && axis.GetCrosses() == Crosses.Maximum && paintBackWall))
                            {
                                AdjustThickness(axisShape, ref startPoint, ref endPoint, thickness, axis.Position);
                            }
                        }
                    }
                }

                // z is 0 on the front plane and the full depth on the back plane. For example,
                // ZScale 1 and depth 40 give z = 40, and then 40 + horThickness when the back wall
                // is painted with right-angle axes.
                double z = depthScale == 0 ? 0 : depthScale * depth;
                if (view._rAngAx && depthScale == 1 && paintBackWall)
                {
                    z += horThickness;
                }
                else if (paintFrontWall && depthScale == 0)
                {
                    // When the front wall is painted, the front-plane line sits in front of it at
                    // a negative z.
                    z = -horThickness;
                }
                var line = new Point3D[] { 
                    new Point3D(
                        startPoint.X, 
                        startPoint.Y, 
                        z), 
                    new Point3D(endPoint.X, endPoint.Y, z) 
                };

                var mainGridLine = new GridLine(line[0], line[1]);
                var isValuesAxisDelete = chartObject.PlotArea.GetAxis(axis.CrossAx).Deleted;
                // If the axis crosses partway across the plot and the crossing axis is deleted, no
                // border line is drawn.
                var borders = axisLayout.CrossPosition != 0 && axisLayout.CrossPosition != 1 && isValuesAxisDelete ?
                    new GridLine[] { } : new GridLine[] { mainGridLine };
                // Tick-mark shapes store only the main line with its tick points, and they return
                // before the extra-border logic below.
                if (axisShape.ChartElement == ChartElement.TickMarks)
                {
                    if (axisShape.MajorTickMarkPosition != TickMark.None)
                    {
                        BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, horizontalAxis, axisShape, plotAreaRect, revertOrder, ref mainGridLine, true);
                    }
                    if (axisShape.MinorTickMarkPosition != TickMark.None)
                    {
                        BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, horizontalAxis, axisShape, plotAreaRect, revertOrder, ref mainGridLine, false);
                    }
                    // Multi-level labels need separator ticks between the levels, built from the
                    // label layer bounds.
                    if (axisShape.CanPaintMultiLevel && axisShape.LabelLevelCount > 1)
                    {
                        GrapeCity.Drawing.Rectangle tickRect = plotAreaRect.ApplyRelative(axisShape.LabelShapeLayer.BoundsCore);
                        var deltas = axisShape.GetMultiLevelLabelOffsets(tickRect.Size);
                        GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point> multLevelTickMarks = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point>(0);
                        GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point> multiLevelLines = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point>(0);

                        var positions = axisShape.GetAxesLabelAnchorPoints(context);
                        var startPT = positions.Item1;
                        var endPT = positions.Item2;
                        Position labelPosition = axisShape.GetLabelPaintingPosition();
                        if (axisShape.MajorTickMarkPosition != TickMark.None)
                        {
                            // deltas[0] is the first label level offset. Each major tick gets a
                            // pair of points, the tick itself and the tick pushed outward by that
                            // offset toward the label side.
                            var delta = deltas[0];
                            GrapeCity.Drawing.Point[] majorTickMarks;
                            // If the label anchor line differs from the axis line, for example
                            // when labels are placed High or Low, tick marks are rebuilt on the
                            // label line so the separators line up with the labels.
                            if (!mainGridLine.StartPoint.Equals(startPT) || !mainGridLine.EndPoint.Equals(endPT))
                            {
                                var borderline = new GridLine(
                                                    startPT,
                                                    endPT);
                                BuildTickMarks(context, axis, workbook, axisLayout, betweenTickMarks, horizontalAxis,
                                               axisShape, plotAreaRect, revertOrder, ref borderline, true,
                                               startPT.Z == 0);
                                majorTickMarks = borderline.MajorTickMarks;
                            }
                            else
                            {
                                majorTickMarks = mainGridLine.MajorTickMarks;
                            }

                            for (int i = 0; i < majorTickMarks.Length; i++)
                            {
                                var point = majorTickMarks[i];
                                multLevelTickMarks.Add(point);
                                if (horizontalAxis)
                                {
                                    point.Y = labelPosition == Position.Top ? point.Y - delta : point.Y + delta;
                                }
                                else
                                {
                                    point.X = labelPosition == Position.Left ? point.X - delta : point.X + delta;
                                }
                                multLevelTickMarks.Add(point);
                            }
                        }

                        // 绘制多级标签
                        GrapeCity.CalcEngine.DynamicArray<double> offsets = new GrapeCity.CalcEngine.DynamicArray<double>(0);
                        if (horizontalAxis)
                        {
                            var pt1PosY = startPT.Y;
                            var tickMarkPos = startPT.X;
                            var tickmarkPosDest = endPT.X;
                            var pt2PosY = startPT.Y;
                            if (labelPosition == Position.Top)
                            {
                                // The last delta is the outermost level, so min..max covers the
                                // whole label band above the axis.
                                double min = startPT.Y - deltas[deltas.Length - 1];
                                double max = startPT.Y;
                                var lines = axisShape.GetMultiLevelTickMarkLines(workbook, deltas, tickMarkPos, min, tickmarkPosDest, max, false);
                                foreach (var item in lines)
                                {
                                    multiLevelLines.Add(new GrapeCity.Drawing.Point(item.Item1.X, pt1PosY));
                                    // Offsets are stored in pairs, start and end, per line. They
                                    // are added after projection so the separator lengths stay in
                                    // screen units and are not foreshortened.
                                    offsets.Add(item.Item1.Y - pt1PosY);
                                    offsets.Add(item.Item2.Y - pt1PosY);
                                }
                            }
                            else
                            {
                                var min = startPT.Y;
                                var max = startPT.Y + deltas[deltas.Length - 1];
                                var lines = axisShape.GetMultiLevelTickMarkLines(workbook, deltas, tickMarkPos, min, tickmarkPosDest, max, false);
                                foreach (var item in lines)
                                {
                                    multiLevelLines.Add(new GrapeCity.Drawing.Point(item.Item1.X, pt2PosY));
                                    offsets.Add(item.Item1.Y - pt2PosY);
                                    offsets.Add(item.Item2.Y - pt2PosY);
                                }
                            }
                            // Only the base points are projected. Index i of the projected points
                            // matches offsets 2i and 2i+1.
                            var multilines = Convert2TickMark3DPoint(context, axisShape, multiLevelLines, plotAreaRect, startPT.Z == 0);
                            for (int i = 0; i < multilines.Length; i++)
                            {
                                var point = multilines[i];
                                multLevelTickMarks.Add(new GrapeCity.Drawing.Point(point.X, point.Y + offsets._innerArray[i * 2]));
                                multLevelTickMarks.Add(new GrapeCity.Drawing.Point(point.X, point.Y + offsets._innerArray[i * 2 + 1]));
                            }
                        }
                        else
                        {
                            var tickMarkPos = startPT.Y;
                            var tickmarkPosDest = endPT.Y;
                            var pt1PosX = startPT.X;
                            if (labelPosition == Position.Left)
                            {
                                // Vertical case. The band lies to the left of the anchor, from
                                // startPT.X minus the outermost delta.
                                double min = startPT.X - deltas[deltas.Length - 1];
                                double max = startPT.X;
                                var lines = axisShape.GetMultiLevelTickMarkLines(workbook, deltas, min, tickMarkPos, max, tickmarkPosDest, true);
                                foreach (var item in lines)
                                {
                                    multiLevelLines.Add(new GrapeCity.Drawing.Point(pt1PosX, item.Item1.Y));
                                    offsets.Add(item.Item1.X - pt1PosX);
                                    offsets.Add(item.Item2.X - pt1PosX);
                                }
                            }
                            else
                            {
                                var min = startPT.X;
                                var max = startPT.X + deltas[deltas.Length - 1];
                                var lines = axisShape.GetMultiLevelTickMarkLines(
                                    workbook,
                                    deltas,
                                    min, 
                                    tickMarkPos, 
                                    max, 
                                    tickmarkPosDest, 
                                    true);
                                foreach (var item in lines)
                                {
                                    var point = new GrapeCity.Drawing.Point(pt1PosX, item.Item1.Y);
                                    multiLevelLines.Add(point);
                                    offsets.Add(item.Item1.X - pt1PosX);
                                    offsets.Add(item.Item2.X - pt1PosX);
                                }
                            }
                            var multilines = Convert2TickMark3DPoint(context, axisShape, multiLevelLines, plotAreaRect, startPT.Z == 0);
                            for (int i = 0; i < multilines.Length; i++)
                            {
                                var point = multilines[i];
                                multLevelTickMarks.Add(new GrapeCity.Drawing.Point(point.X + offsets._innerArray[i * 2], point.Y));
                                multLevelTickMarks.Add(new GrapeCity.Drawing.Point(point.X + offsets._innerArray[i * 2 + 1], point.Y));
                            }
                        }
                        mainGridLine.MultiLevelTickMarks = multLevelTickMarks.ToArray();
                    }
                    axis3D.Borders = new GridLine[] { mainGridLine };
                    return;
                }
                // crossPosition is 0 when the crossing axis is reversed and 1 otherwise. It picks
                // the plot edge used for the extra border.
                var crossPosition = axisShape.CrossAxReverse ? 0 : 1;
                if ((axis3D).HaveExtraBorder)
                {
                    var count = borders.Length;
                    if (horizontalAxis)
                    {
                        // 参考坐标轴对应竖直方向
                        var bottomY = plotAreaRect.Height * crossPosition;
                        if (depthScale == 1 && paintFrontWall) // 反向
                        {
                            z = -horThickness;
                        }
                        else
                        {
                            z = depthScale * depth;
                        }
                        if (crossPosition == 1)
                        {
                            //y轴放到底部了  bottomY 为底部
                            bottomY += floorThickness;
                        }

                        // The extra border is added only when it does not match the main border in
                        // position and depth, to avoid drawing a duplicate line.
                        if (borders.Length == 0 || borders[0].StartPoint.Y != bottomY || borders[0].StartPoint.Z != z)
                        {
                            line = new Point3D[] { 
                                new Point3D(0, bottomY, z), // left
                                new Point3D(plotAreaRect.Width, bottomY, z) };// right
                            var gridline = new GridLine(line[0], line[1]);
                            System.Array.Resize(ref borders, count + 1);
                            borders[count++] = gridline;
                        }
                    }
                    else
                    {
                        // 参考坐标轴对应水平方向
                        var leftX = crossPosition == 1 ? 0 : plotAreaRect.Width * (1 - crossPosition);
                        // An axis on the right edge is moved out past the back wall. On the left
                        // edge it is moved outward when the back wall is not painted.
                        if (paintBackWall && leftX == plotAreaRect.Width)
                        {
                            leftX += floorThickness;
                        }
                        else if (leftX == 0 && !paintBackWall)
                        {
                            leftX -= floorThickness;
                        }

                        z = depthScale * depth;
                        if (borders.Length == 0 || borders[0].StartPoint.X != leftX || borders[0].StartPoint.Z != z)
                        {
                            line = new Point3D[] { new Point3D(leftX, 0, z), new Point3D(leftX, plotAreaRect.Height, z) };
                            var gridline = new GridLine(line[0], line[1]);
                            System.Array.Resize(ref borders, count + 1);
                            borders[count++] = gridline;
                        }
                    }
                    if (!isValuesAxisDelete)
                    {
                        // Both branches compute the same value, depth × (1 − ZScale), which puts
                        // the line on the plane opposite the main border.
                        if (depthScale == 0)
                        {
                            z = depth * (1 - depthScale);
                        }
                        else
                        {
                            z = depth * (1 - depthScale);
                        }

                        var startPoint1 = new Point3D(mainGridLine.StartPoint.X, mainGridLine.StartPoint.Y, z);
                        var endPoint1 = new Point3D(mainGridLine.EndPoint.X, mainGridLine.EndPoint.Y, z);
                        var backHorWall = new GridLine(startPoint1, endPoint1);
                        System.Array.Resize(ref borders, count + 1);
                        borders[count++] = backHorWall;
                    }
                }
                (axis3D).Borders = borders;
            }
        }

        /// <summary>
        /// Builds one gridline set, major or minor, on the back wall, the side walls and the floor.
        /// It also builds short ticks along the wall thickness edges. Series axes use the depth as
        /// their length.
        /// </summary>
        internal static void BuildGridLinesInternal(
            Axis axis,
            Workbook workbook,
            ChartAxisLayout axisLayout,
            bool betweenTickMarks,
            bool horizontalAxis,
            AxisShape axisShape,
            GrapeCity.Drawing.Rectangle plotAreaRect,
            bool revertOrder,
            bool isMajor)
        {
            var isSeriesaxis = axisShape is SeriesAxisShape;
            int paintMax = axis.GetMajorPaintMax(workbook, axisLayout, betweenTickMarks);
            int nMax;
            if (isMajor)
            {
                nMax = paintMax;
            }
            else
            {
                var majorMax = axis.GetMajorScaleValue(workbook, axisLayout, paintMax);
                // When two scales show up in the same tick mark, major scale should be shown.
                var minorPaintMax = axis.GetMinorPaintMax(workbook, axisLayout, betweenTickMarks);
                var minorMax = axis.GetMinorScaleValue(workbook, axisLayout, minorPaintMax);
                // One extra minor index is allowed when the last minor value falls short of the
                // last major value, so the minor lines reach the end of the axis.
                nMax = minorMax < majorMax ? minorPaintMax + 1 : minorPaintMax;
            }

            // A TickMarkSkip of 0 or less is clamped to 1, which prevents an infinite loop.
            int tickSkip = System.Math.Max(1, axis.TickMarkSkip);
            int n = 0;
            double delta = axisLayout.Delta(workbook);
            // With between-tick-marks placement, categories sit between ticks, so the span grows
            // by one slot. For example, delta 4 becomes bdelta 5, and a tick at index 2 maps to
            // 0.4 of the axis.
            double bdelta = betweenTickMarks ? delta + 1 : delta;
            bool isDateAxis = axisLayout.IsDateAxis;
            double max = isDateAxis ? axisLayout.GetDateAxisIndex(
                workbook,
                axisLayout.Max,
                false
                ) : axis.GetScaleValue(axisLayout.Max);
            double min = isDateAxis ? axisLayout.GetDateAxisIndex(
                workbook,
                axisLayout.Min,
                false
                ) : axis.GetScaleValue(axisLayout.Min);
            var chartObject = axisShape._chartObject;
            var view = chartObject.View3D;
            GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point> lines = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point>(0);
            var backWall = !Chart3DHelper.ShouldPaintRightSideWall(view, true);
            IAxis3D axis3D = axisShape as IAxis3D;
            var depthScale = axis3D.Depth;
            var depth = isSeriesaxis ? depthScale : plotAreaRect.Height;
            for (int i = n; i <= nMax; i += tickSkip)
            {
                double pos;
                if (isMajor)
                {
                    pos = axis.GetMajorScaleValue(workbook, axisLayout, i);
                }
                else
                {
                    pos = axis.GetMinorScaleValue(workbook, axisLayout, i);
                    // 如果是minor刻度线且有主刻度线，paint时需要删除
                    if (!isMajor && axis.HasMajorGridlines)
                    {
                        var skip = false;
                        for (int j = 0; j <= paintMax; j++)
                        {
                            var tmp = axis.GetMajorScaleValue(workbook, axisLayout, j);
                            if (tmp == pos || (j == paintMax && tmp < pos))
                            {
                                skip = true;
                                break;
                            }
                        }
                        if (skip)
                        {
                            continue;
                        }
                    }
                }
                pos = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, pos, false) : axis.GetScaleValue(pos);
                // The position is normalised to 0..1. Rounding to 7 decimals absorbs
                // floating-point error so that 1.0000000001 still lands on the edge.
                var posD = System.Math.Round((pos - min) / bdelta, 7);
                if (horizontalAxis)
                {
                    var top = plotAreaRect.Height;
                    var bottom = 0d;
                    var width = isSeriesaxis ? depthScale : plotAreaRect.Width;
                    // Screen y grows downward, so the vertical axis uses 1 − posD unless it is
                    // reversed. The horizontal axis uses posD.
                    var posX = revertOrder ? width * (1 - posD) : width * posD;
                    var point1 = new GrapeCity.Drawing.Point(posX, top);
                    var point2 = new GrapeCity.Drawing.Point(posX, bottom);
                    lines.Add(point1);
                    lines.Add(point2);
                }
                else
                {
                    // For vertical gridlines, the endpoint order follows which side wall is
                    // painted. The first endpoint is used later as the wall-edge point.
                    var left = backWall ? 0 : plotAreaRect.Width;
                    var right = backWall ? plotAreaRect.Width : 0;
                    var posY = revertOrder ? depth * posD : depth * (1 - posD);
                    var point1 = new GrapeCity.Drawing.Point(left, posY);
                    var point2 = new GrapeCity.Drawing.Point(right, posY);
                    lines.Add(point1);
                    lines.Add(point2);
                }
            }

            var gridLines = new GrapeCity.CalcEngine.DynamicArray<GridLine>(0);
            var pts = new GrapeCity.CalcEngine.DynamicArray<Point3D>(0);
            var paintFrontWall = Chart3DHelper.ShouldPaintFrontWall(view);
            int horThickness, verThickness, floorThickness;
            Base3DChartShape.GetThickness(chartObject, plotAreaRect, out horThickness, out verThickness, out floorThickness);

            // 优先绘制主背影线
            if (chartObject._backWall != null && !isSeriesaxis)
            {
                for (int i = 0; i < lines._size; i++)
                {
                    var x = lines._innerArray[i].X;
                    var y = lines._innerArray[i].Y;
                    // Back-wall lines go at z = 0 when the front wall is painted, which flips the
                    // view, and otherwise at the full depth.
                    var z = paintFrontWall ? 0 : depthScale;
                    pts.Add(new Point3D(x, y, z));
                }
                // The points are pairs, start and end, so stepping by 2 turns each pair into one
                // gridline.
                for (int i = 0; i < pts.Length; i += 2)
                {
                    gridLines.Add(new GridLine(pts._innerArray[i], pts._innerArray[i + 1]));
                }

                // 绘制背影边框上的坐标刻度
                if (chartObject._backWall != null && horThickness > 0)
                {
                    for (int i = 0; i < pts.Length; i += 2)
                    {
                        double x, y;
                        if (horizontalAxis)
                        {
                            x = pts._innerArray[i].X;
                            y = System.Math.Min(pts._innerArray[i].Y, pts._innerArray[i + 1].Y);
                        }
                        else
                        {
                            // For each gridline, this picks the end touching the wall edge. The
                            // short tick then runs across the wall thickness in z.
                            x = backWall ? System.Math.Max(pts._innerArray[i].X, pts._innerArray[i + 1].X) : System.Math.Min(pts._innerArray[i].X, pts._innerArray[i + 1].X);
                            y = pts._innerArray[i].Y;
                        }
                        var start = new Point3D(x, y, pts._innerArray[i].Z);

                        var end = start;
                        if (paintFrontWall)
                        {
                            end.Z -= horThickness;
                        }
                        else
                        {
                            end.Z += horThickness;
                        }
                        gridLines.Add(new GridLine(start, end));
                    }
                }
            }

            if (chartObject._sideWall != null || chartObject._floor != null)
            {
                pts = new GrapeCity.CalcEngine.DynamicArray<Point3D>(0);
                for (int i = 0; i < lines._size; i += 2)
                {
                    var refP = lines._innerArray[i];
                    double x, y;
                    if (horizontalAxis)
                    {
                        x = lines._innerArray[i].X;
                        // Floor and side-wall lines start from the bottom edge of the gridline, or
                        // from the side nearest the wall, and run in z from the front to the back.
                        y = System.Math.Max(lines._innerArray[i].Y, lines._innerArray[i + 1].Y);
                    }
                    else
                    {
                        x = backWall ? System.Math.Min(lines._innerArray[i].X, lines._innerArray[i + 1].X) : System.Math.Max(lines._innerArray[i].X, lines._innerArray[i + 1].X);
                        y = lines._innerArray[i].Y;
                    }
                    refP.X = x;
                    refP.Y = y;

                    if (isSeriesaxis)
                    {
                        x = backWall ? 0 : plotAreaRect.Width;
                        var backX = backWall ? plotAreaRect.Width : 0;
                        if (chartObject._sideWall != null)
                        {
                            // For a series axis, the position along the axis is the z coordinate,
                            // so the lines run across the side wall and the floor at that depth.
                            pts.Add(new Point3D(x, 0, refP.X));
                            pts.Add(new Point3D(x, plotAreaRect.Height, refP.X));
                        }

                        if (chartObject._floor != null)
                        {
                            pts.Add(new Point3D(x, plotAreaRect.Height, refP.X));
                            pts.Add(new Point3D(backX, plotAreaRect.Height, refP.X));

                            // 绘制标签所占空间
                            if (floorThickness > 0)
                            {
                                pts.Add(new Point3D(backX, plotAreaRect.Height, refP.X));
                                pts.Add(new Point3D(backX, plotAreaRect.Height + floorThickness, refP.X));
                            }
                        }
                    }
                    else
                    {
                        pts.Add(new Point3D(refP.X, refP.Y, 0));
                        pts.Add(new Point3D(refP.X, refP.Y, depthScale));
                    }
                }
                for (int i = 0; i < pts.Length; i += 2)
                {
                    gridLines.Add(new GridLine(pts._innerArray[i], pts._innerArray[i + 1]));
                }

                // Category axes use the floor thickness and others use the vertical wall
                // thickness. This is the inverse of the value-axis test used in BuildGridLines.
                var thicknessd = ((axis is ICategoryAxis) ? floorThickness : verThickness);
                if (chartObject._sideWall != null && thicknessd > 0)
                {
                    if (!isSeriesaxis)
                    {
                        for (int i = 0; i < pts.Length; i += 2)
                        {
                            // 绘制两侧边框上的刻度
                            var end = pts._innerArray[i + 1];
                            // The tick is placed at the front-most or back-most end of each wall
                            // line, whichever faces the viewer.
                            end.Z = paintFrontWall ? System.Math.Max(pts._innerArray[i].Z, pts._innerArray[i + 1].Z) : System.Math.Min(pts._innerArray[i].Z, pts._innerArray[i + 1].Z);

                            var start = end;
                            if (horizontalAxis)
                            {
                                start.Y += thicknessd;
                            }
                            else
                            {
                                start.X = backWall ? start.X - thicknessd : start.X + thicknessd;
                            }
                            gridLines.Add(new GridLine(end, start));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < lines._size; i += 2)
                        {
                            // 绘制两侧边框上的刻度
                            var posX = backWall ? 0 : plotAreaRect.Width;
                            var ptY = lines._innerArray[i];
                            var p1X = backWall ? -thicknessd : plotAreaRect.Width + thicknessd;
                            var z = 0d;
                            gridLines.Add(new GridLine(new Point3D(posX, z, ptY.X), new Point3D(p1X, z, ptY.X)));
                        }
                    }
                }
            }

            if (isMajor)
            {
                axis3D.GridLineMajors = gridLines.ToArray();
            }
            else
            {
                axis3D.GridLineMinors = gridLines.ToArray();
            }
        }

        // JIRA #21528, for display 2 category names which are too long,
        // So only baseline and tick mark line are painted for now.
        // Base line means "borders" field in IAxis3D or Line2D. 
        static void BuildTickMarks(
            ChartPaintingContext context,
            Axis axis, 
            Workbook workbook, 
            ChartAxisLayout axisLayout, 
            bool betweenTickMarks, 
            bool horizontalAxis, 
            AxisShape axisShape, 
            GrapeCity.Drawing.Rectangle plotAreaRect, 
            bool revertOrder,
            ref GridLine baseLine,
            bool isMajor, bool? frontLine = null)
        {
            double delta = axisLayout.Delta(workbook);
            double bdelta = betweenTickMarks ? delta + 1 : delta;
            bool isDateAxis = axisLayout.IsDateAxis;
            double max = isDateAxis ? axisLayout.GetDateAxisIndex(
                workbook,
                axisLayout.Max,
                false
                ) : axis.GetScaleValue(axisLayout.Max);
            double min = isDateAxis ? axisLayout.GetDateAxisIndex(
                workbook,
                axisLayout.Min,
                false
                ) : axis.GetScaleValue(axisLayout.Min);
            int tickSkip =System.Math.Max(1, axis.TickMarkSkip);
            int n = 0;
            int nMax = isMajor ? 
                axis.GetMajorPaintMax(workbook, axisLayout, betweenTickMarks) :
                axis.GetMinorPaintMax(workbook, axisLayout, betweenTickMarks);
            // May shrink nMax and change bdelta so only the displayed ticks remain, which keeps
            // the tick positions consistent with the gridlines.
            axisShape.AdjustDisplayTickMarks(n, ref nMax, ref bdelta);

            GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point> tickMarkPoints = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point>(0);
            // When minor ticks skip double steps, they start one step in and skip every other
            // slot, which avoids the slots used by major ticks.
            if (axisLayout.DoubleMinorTickSkip && (!isMajor) && (!axisShape.IsGridLine))
            {
                n += tickSkip;
                nMax += tickSkip;
                tickSkip *= 2;
            }
            for (int i = n; i <= nMax; i += tickSkip)
            {
                double pos;
                if (isMajor)
                {
                    pos = axis.GetMajorScaleValue(workbook, axisLayout, i);
                }
                else
                {
                    pos = axis.GetMinorScaleValue(workbook, axisLayout, i);
                }
                pos = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, pos, false) : axis.GetScaleValue(pos);
                var posD = System.Math.Round((pos - min) / bdelta, 7);
                // Anything beyond the axis end is dropped. Later indices only go further, so the
                // loop stops here.
                if (posD > 1)
                {
                    break;
                }
                double x, y;
                if (horizontalAxis)
                {
                    y = baseLine.StartPoint.Y;
                    x = revertOrder ? plotAreaRect.Width * (1 - posD) : plotAreaRect.Width * posD;
                }
                else
                {
                    x = baseLine.StartPoint.X;
                    y = revertOrder ? plotAreaRect.Height * posD : plotAreaRect.Height * (1 - posD);
                }
                tickMarkPoints.Add(new GrapeCity.Drawing.Point(x, y));
            }
            if (isMajor)
            {
                baseLine.MajorTickMarks = Convert2TickMark3DPoint(context, axisShape, tickMarkPoints, plotAreaRect, frontLine);
            }
            else
            {
                baseLine.MinorTickMarks = Convert2TickMark3DPoint(context, axisShape, tickMarkPoints, plotAreaRect, frontLine);
            }
        }

        /// <summary>
        /// Lifts 2D plot points onto one z plane and projects them. On the front plane z is 0, or
        /// −horThickness in front of a painted front wall. On the back plane z is the depth plus
        /// horThickness.
        /// </summary>
        private static GrapeCity.Drawing.Point[] Convert2TickMark3DPoint(
            ChartPaintingContext context,
            AxisShape axisShape, 
            GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Point> tickMarks, 
            GrapeCity.Drawing.Rectangle plotAreaRect, 
            bool? frontLine = null)
        {
            IAxis3D axis3D = axisShape as IAxis3D;
            var back = frontLine == null ? axis3D.ZScale == 0 : frontLine.Value;
            int horThickness , verThickness , floorThickness ;
            Base3DChartShape.GetThickness(axisShape._chartObject, context.PlotAreaRect, out horThickness, out verThickness, out floorThickness);

            var chartObject = axisShape._chartObject;
            var view = chartObject.View3D;
            var depthDvalue = axis3D.Depth;
            var paintFrontWall = Chart3DHelper.ShouldPaintFrontWall(view);
            var z = back ? (paintFrontWall ? -horThickness : 0) : depthDvalue + (paintFrontWall ? 0 : horThickness);
            Point3D[] points = new Point3D[tickMarks._size];
            for (int i = 0; i < tickMarks._size; i++)
            {
                points[i] = new Point3D(tickMarks._innerArray[i].X, tickMarks._innerArray[i].Y, z);
            }
            ThreeDGeometryShape threeDShape = context.ThreeDGeometryShape;
            return Chart3DHelper.ConvertFrom3DTo2D(threeDShape, view, plotAreaRect, depthDvalue, points, true, true);
        }

        internal override Position Position
        {
            get { return Axis.Position; }
        }

        protected override Position GetAxisPosition()
        {
            return GetAxesLabelAnchorPosition(_chartObject);
        }

        private protected override Position GetDisplayPosition(ChartPaintingContext context, Axis axis)
        {
            return GetLabelPaintingPosition();
        }

        internal override Position GetLabelPaintingPosition()
        {
            return GetLabelPaintingPosition(_chartObject, Axis, Position);
        }

        /// <summary>
        /// When the label position is Low or High, labels move to the opposite side if they would
        /// otherwise sit on the crossing side. NextTo and other values keep the axis side. If the
        /// crossing axis is absent, the axis side is always kept.
        /// </summary>
        internal static Position GetLabelPaintingPosition(
            ChartObject chartObject, 
            Axis axis, 
            Position axisPosition)
        {
            TickLabelPosition labelPosition = axis.TickLabelPosition;

            Axis crosAx = chartObject.GetAxis(axis.CrossAx);
            if (crosAx != null)
            {
                var crosses = axis.GetCrosses() == Crosses.Maximum;
                switch (labelPosition)
                {
                    case TickLabelPosition.NextTo:
                        return axisPosition;
                    case TickLabelPosition.Low:
                        if (!crosses)
                        {
                            return axisPosition;
                        }
                        break;
                    case TickLabelPosition.High:
                        if (crosses)
                        {
                            return axisPosition;
                        }
                        break;
                    default:
                        return axisPosition;
                }

                switch (axisPosition)
                {
                    case Position.Left:
                        return Position.Right;
                    case Position.Right:
                        return Position.Left;
                    case Position.Top:
                        return Position.Bottom;
                    default:
                        return Position.Top;
                }
            }
            return axisPosition;
        }

        /// <summary>
        /// Multi-level ticks are stored as start and end pairs. An odd last point is ignored.
        /// </summary>
        internal static void DrawTickMarks(IAxis3D axis3D, IGeometry geometry, Position labelAnchorPosition)
        {
            var borders = axis3D.Borders;
            if (borders != null)
            {
                AxisShape axisShape = axis3D as AxisShape;
                var tickSize = axisShape.TickSize;
                var axis = axisShape.Axis;
               
                for (int i = 0; i < borders.Length; i++)
                {
                    var tickMarks = borders[i].MajorTickMarks;
                    if (tickMarks != null)
                    {
                        DrawTickMarks(geometry, tickMarks, tickSize, axis.MajorTickMark, labelAnchorPosition, axis3D.Depth);
                    }
                    tickMarks = borders[i].MinorTickMarks;
                    if (tickMarks != null)
                    {
                        DrawTickMarks(geometry, tickMarks, tickSize, axis.MinorTickMark, labelAnchorPosition, axis3D.Depth);
                    }
                    tickMarks = borders[i].MultiLevelTickMarks;
                    if(tickMarks != null)
                    {
                        var count = tickMarks.Length/2;
                        for(int j=0; j<count; j++)
                        {
                            DrawingHelper.DrawLine(geometry, tickMarks[j * 2], tickMarks[j * 2 + 1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tick direction comes from the label side. Outside ticks point away from the plot toward
        /// the labels, and inside ticks point the other way. Cross spans both sides. Any value
        /// other than Cross or Inside, None included, is drawn as Outside.
        /// </summary>
        internal static void DrawTickMarks(
            IGeometry geometry, 
            GrapeCity.Drawing.Point[] tickMarkPoints, 
            double tickSize, 
            TickMark position, 
            Position labelAnchorPosition,
            double zScale)
        {
            var horizontalAxis = labelAnchorPosition == Position.Bottom || labelAnchorPosition == Position.Top; 

            double startDelta, endDelta;
            switch (position)
            {
                case TickMark.Cross:
                    startDelta = -tickSize;
                    endDelta = tickSize;
                    break;
                case TickMark.Inside:
                    if (labelAnchorPosition == Position.Left || labelAnchorPosition == Position.Top)
                    {
                        startDelta = 0;
                        endDelta = tickSize;
                    }
                    else
                    {
                        startDelta = -tickSize;
                        endDelta = 0;
                    }
                    break;
                default: // Outside
                    if (labelAnchorPosition == Position.Left || labelAnchorPosition == Position.Top)
                    {
                        startDelta = -tickSize;
                        endDelta = 0;
                    }
                    else
                    {
                        startDelta = 0;
                        endDelta = tickSize;
                    }
                    break;
            }

            if (!horizontalAxis)
            {
                for (int i = 0; i < tickMarkPoints.Length; i++)
                {
                    var p = tickMarkPoints[i];
                    DrawingHelper.DrawLine(geometry, p.X + startDelta, p.Y, p.X + endDelta, p.Y);
                } 
            }
            else
            {
                for (int i = 0; i < tickMarkPoints.Length; i++)
                {
                    var p = tickMarkPoints[i];
                    DrawingHelper.DrawLine(geometry, p.X, p.Y + startDelta, p.X, p.Y + endDelta);
                }
            }
        }

        internal override System.ValueTuple<Point3D, Point3D> GetAxesLabelAnchorPoints(ChartPaintingContext context)
        {
            return GetLabelAnchorPoints(this, context, null, GrapeCity.Drawing.Rectangle.Empty);
        }

        /// <summary>
        /// Returns the 3D line on which labels are laid out. High and Low move the labels to the
        /// far or near edge and depth plane. With includeThickness, the line is pushed out past the
        /// walls.
        /// </summary>
        internal static System.ValueTuple<Point3D, Point3D> GetLabelAnchorPoints(
            AxisShape axisShape, 
            ChartPaintingContext context, 
            GrapeCity.Drawing.IDrawingContext drawingContext,
            GrapeCity.Drawing.Rectangle axisRect,
            bool includeThickness = true)
        {
            var axis3D = axisShape as IAxis3D;
            double depth3D = axis3D.Depth;
            var anchorPoints = axisShape.GetAxesLabelAnchorPoints(axisRect, context.PlotAreaRect, includeThickness);

            var startPoint = anchorPoints.Item1;
            var endPoint = anchorPoints.Item2;

            var axis = axisShape.Axis;
            var position = axis.Position;
            var crosses = axisShape.Axis.Crosses == Crosses.Maximum;
            double depthScale;
            var tickLabelPosition = axis.TickLabelPosition;
            switch (tickLabelPosition)
            {
                case TickLabelPosition.High:
                    // High labels go to the plane away from the crossing. When the crossing is at
                    // the maximum, the current plane is kept, otherwise the opposite one is used.
                    depthScale = crosses ? axis3D.ZScale : 1 - axis3D.ZScale;
                    if (!axisShape.CrossAxReverse)
                    {
                        switch (position)
                        {
                            case Position.Bottom:
                                position = Position.Top;
                                break;
                            case Position.Left:
                                position = Position.Right;
                                break;
                        }
                    }
                    else
                    {
                        switch (position)
                        {
                            case Position.Top:
                                position = Position.Bottom;
                                break;
                            case Position.Right:
                                position = Position.Left;
                                break;
                        }
                    }
                    break;
                case TickLabelPosition.Low:
                    depthScale = crosses ? 1 - axis3D.ZScale : axis3D.ZScale;
                    if (!axisShape.CrossAxReverse)
                    {
                        switch (position)
                        {
                            case Position.Top:
                                position = Position.Bottom;
                                break;
                            case Position.Right:
                                position = Position.Left;
                                break;
                        }
                    }
                    else
                    {
                        switch (position)
                        {
                            case Position.Bottom:
                                position = Position.Top;
                                break;
                            case Position.Left:
                                position = Position.Right;
                                break;
                        } 
                    }
                    break;
                default:
                    depthScale = axis3D.ZScale;
                    break;
            }

            var thickness = depth3D * depthScale;
            if (includeThickness)
            {
                var view = axisShape._chartObject.View3D;
                var plotAreaRect = context.PlotAreaRect;

                int horThickness, verThickness, floorThickness;
                Base3DChartShape.GetThickness(axisShape._chartObject, plotAreaRect, out horThickness, out verThickness,
                                              out floorThickness);

                var paintFrontWall = Chart3DHelper.ShouldPaintFrontWall(view);
                var paintBackWall = Chart3DHelper.ShouldPaintRightSideWall(view, true);
                // Labels on the back plane, with no front wall, must clear the wall thickness.
                // This applies when a side wall is painted, or when the projected wall edge would
                // overlap the labels.
                if (depthScale == 1 && horThickness > 0 && !paintFrontWall)
                {
                    if (paintBackWall) // paint on right side wall
                    {
                        thickness += horThickness;
                    }
                    else
                    {
                        switch (position)
                        {
                            case Position.Bottom:
                                break;
                            case Position.Top:
                                if (view._rAngAx)
                                {
                                    thickness += horThickness;
                                }
                                else
                                {
                                    var pt3Ds = new Point3D[] { 
                                    new Point3D(0, 0, thickness), 
                                    new Point3D(plotAreaRect.Width, 0, thickness) };
                                    var pt3Ds1 = new Point3D[] { 
                                    new Point3D(0, 0, thickness + horThickness), 
                                    new Point3D(plotAreaRect.Width, 0, thickness + horThickness) };
                                    var pts = Chart3DHelper.ConvertFrom3DTo2D(null, view, context.PlotAreaRect, depth3D, pt3Ds, false, true);
                                    var pts1 = Chart3DHelper.ConvertFrom3DTo2D(null, view, context.PlotAreaRect, depth3D, pt3Ds1, false, true);
                                    // The thickness is added only if the projected thick edge
                                    // reaches below the thin edge, that is, only if the wall would
                                    // cover the labels.
                                    if (System.Math.Max(pts1[0].Y, pts1[1].Y) > System.Math.Min(pts[0].Y, pts[1].Y))
                                    {
                                        thickness += horThickness;
                                    }
                                }
                                break;
                            case Position.Right:
                                if (view._rAngAx)
                                {
                                    thickness += horThickness;
                                }
                                else
                                {
                                    var pt3Ds = new Point3D[]
                                {
                                    new Point3D(plotAreaRect.Width, 0, thickness),
                                    new Point3D(plotAreaRect.Width, plotAreaRect.Height, thickness)
                                };
                                    var pt3Ds1 = new Point3D[]
                                {
                                    new Point3D(plotAreaRect.Width, 0, thickness + horThickness),
                                    new Point3D(plotAreaRect.Width, plotAreaRect.Height, thickness + horThickness)
                                };
                                    var pts = Chart3DHelper.ConvertFrom3DTo2D(null, view, context.PlotAreaRect,
                                                                              depth3D, pt3Ds, false, true);
                                    var pts1 = Chart3DHelper.ConvertFrom3DTo2D(null, view, context.PlotAreaRect,
                                                                              depth3D, pt3Ds1, false, true);
                                    if (System.Math.Min(pts1[0].X, pts1[1].X) > System.Math.Max(pts[0].X, pts[1].X))
                                    {
                                        thickness += horThickness;
                                    }
                                }
                                break;
                        }
                    }
                }
                else if (depthScale == 0 && position == Position.Top)
                {
                    if (paintFrontWall)
                    {
                        thickness = -horThickness;
                    }
                    else if (endPoint.Y == startPoint.Y && startPoint.Y == 0)
                    {
                        // A top-edge axis at y = 0 on the front plane moves its labels behind the
                        // back wall, since the front edge lies where the back wall meets the top.
                        thickness = depth3D + horThickness;
                    }
                }

            }
            var startPoint3D = new Point3D(startPoint.X, startPoint.Y, thickness);
            var endPoint3D = new Point3D(endPoint.X, endPoint.Y, thickness);
            return new System.ValueTuple<Point3D, Point3D>(startPoint3D, endPoint3D);
        }

        /// <summary>
        /// Label layout uses points without the wall thickness. The thickness is handled only in
        /// the drawn axis line.
        /// </summary>
        internal static void Layout3D(AxisShape axisShape, ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext,
            GrapeCity.Drawing.Rectangle axisRect)
        {
            var axis3D = axisShape as IAxis3D;
            double depth3D = axis3D.Depth;
            if (axisShape.LabelShapeLayer != null)
            {
                var anchorPoints = GetLabelAnchorPoints(axisShape, context, drawingContext, axisRect, false);
                var startPoint3D = anchorPoints.Item1;
                var endPoint3D = anchorPoints.Item2;
                GrapeCity.Drawing.Point[] pos = GetLabelPositions(context, axisShape, startPoint3D, endPoint3D);
                axisShape.LayoutLabels(axisShape.LabelShapeLayer, context, pos);
            }
        }

        internal override Position GetAxesLabelAnchorPosition(ChartObject chartObject)
        {
            return GetAxesLabelAnchorPosition(this, chartObject);
        }

        internal static Position GetAxesLabelAnchorPosition(AxisShape axisShape, ChartObject chartObject)
        {
            var position = axisShape.GetLabelPaintingPosition();
            var view = chartObject.View3D;
            if (!view._rAngAx)
            {
                // Without right-angle axes, a Y rotation in [90, 270) mirrors the view, so left
                // labels switch to the right.
                if (position == Position.Left && view._rotY >= 90 && view._rotY < 270)
                {
                    position = Position.Right;
                }
            }
            return position;
        }

        internal static Point3D[] GetLabelPosition3Ds(ChartPaintingContext context, AxisShape axisShape, Point3D startPoint, Point3D endPoint)
        {
            var startPointD = new GrapeCity.Drawing.Point(startPoint.X, startPoint.Y);
            var endPointD = new GrapeCity.Drawing.Point(endPoint.X, endPoint.Y);
            // For a SeriesAxis, the positions along the axis lie in z. The z values are swapped
            // into the 2D axis so the labels can be laid out, then swapped back.
            bool righAxis = axisShape.Axis is SeriesAxis;
            if (righAxis)
            {
                switch (axisShape.Position)
                {
                    case Position.Bottom:
                    case Position.Top:
                        startPointD.X = startPoint.Z;
                        endPointD.X = endPoint.Z;
                        break;
                    default:
                        startPointD.Y = startPoint.Z;
                        endPointD.Y = endPoint.Z;
                        break;
                }
            }
            var labelPoints = axisShape.GetLabelPositions(context, startPointD, 0, endPointD);
            var points = new Point3D[labelPoints.Length];
            for (int i = 0; i < labelPoints.Length; i++)
            {
                if (righAxis)
                {
                    switch (axisShape.Position)
                    {
                        case Position.Bottom:
                        case Position.Top:
                            points[i] = new Point3D(startPoint.X, startPoint.Y, labelPoints[i].X);
                            break;
                        default:
                            points[i] = new Point3D(startPoint.X, startPoint.Y, labelPoints[i].Y);
                            break;
                    }
                }
                else
                {
                    points[i] = new Point3D(labelPoints[i].X, labelPoints[i].Y, startPoint.Z);
                }
            }
            return points;
        }

        internal static GrapeCity.Drawing.Point[] GetLabelPositions(ChartPaintingContext context, AxisShape axisShape, Point3D startPoint, Point3D endPoint)
        {
            var points = GetLabelPosition3Ds(context, axisShape, startPoint, endPoint);
            View3D view = context.ChartObject.View3D;
            var pts = Chart3DHelper.ConvertFrom3DTo2D(null, view, context.PlotAreaRect, (axisShape as IAxis3D).Depth, points, false, true);
            return pts;
        }

        internal override void Layout(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle axisRect)
        {
            Layout3D(this, context, drawingContext, axisRect);
        }

        internal override System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point> GetAxesAnchorPoints(GrapeCity.Drawing.Rectangle tickMarksPaintingRect, GrapeCity.Drawing.Rectangle plotRect)
        {
            return GetAxesAnchorPoints(this, tickMarksPaintingRect, plotRect);
        }

        internal override System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point> GetAxesLabelAnchorPoints(GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Rectangle plotAreaRect, bool includeThickness = true)
        {
            var vals = GetAxesLabelAnchorPoints(this, axisRect, plotAreaRect);
            var startPoint = vals.Item1;
            var endPoint = vals.Item2;
            var crosPosition = AxisLayout.CrossPosition;
            var labelPosition = this.Axis.TickLabelPosition;
            if (includeThickness)
            {
                // The wall thickness applies only when the axis sits on an edge or when labels are
                // forced to High or Low.
                if (crosPosition == 0 || crosPosition == 1 ||
                    labelPosition == TickLabelPosition.High ||
                    labelPosition == TickLabelPosition.Low)
                {
                    int horThickness, verThickness, floorThickness;
                    Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out horThickness, out verThickness, out floorThickness);

                    if (_chartObject._sideWall != null && verThickness > 0)
                    {
                        var tickLabelPosition = Axis.TickLabelPosition;
                        var position = Axis.Position;
                        switch (tickLabelPosition)
                        {
                            case TickLabelPosition.High:
                                switch (position)
                                {
                                    case Position.Bottom:
                                    case Position.Top:
                                        position = Position.Top; break;
                                    case Position.Left:
                                    case Position.Right:
                                        position = Position.Right; break;
                                }
                                break;
                            case TickLabelPosition.Low:
                                switch (position)
                                {
                                    case Position.Bottom:
                                    case Position.Top:
                                        position = Position.Bottom; break;
                                    case Position.Left:
                                    case Position.Right:
                                        position = Position.Left; break;
                                }
                                break;
                        }

                        // The side is taken from the anchor line. A vertical line at x = 0 is
                        // Left. A horizontal line at y = 0 is Bottom.
                        var axisPosition = position == Position.Left || position == Position.Right ?
                            startPoint.X == 0 ? Position.Left : Position.Right : startPoint.Y == 0 ? Position.Bottom : Position.Top;
                        AdjustThickness(this, ref startPoint, ref endPoint, verThickness, axisPosition);
                    }
                }
            }
            return new System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>(startPoint, endPoint);
        }

        /// <summary>
        /// Horizontal moves depend on which side wall is painted. Bottom moves by the full
        /// thickness, and Top is never moved.
        /// </summary>
        internal static void AdjustThickness(AxisShape axisShape, ref GrapeCity.Drawing.Point startPoint, ref GrapeCity.Drawing.Point endPoint, int thickness, Position position)
        {
            if (position == Position.Left || position == Position.Right)
            {
                double delta = 0;
                var paintBackWall = Chart3DHelper.ShouldPaintRightSideWall(axisShape._chartObject.View3D, true);
                if (paintBackWall && position == Position.Right)
                {
                    delta = thickness;
                }
                else if (!paintBackWall && position == Position.Left)
                {
                    delta = -thickness;
                }
                startPoint.X += delta;
                endPoint.X += delta;
            }
            else if (position == Position.Bottom)
            {
                startPoint.Y += thickness;
                endPoint.Y += thickness;
            }
        }

        internal static System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point> GetAxesLabelAnchorPoints(AxisShape axisShape, GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            // The plot-area location is zeroed, so all points are relative to the plot area. The
            // rectangle is a copy passed by value.
            plotAreaRect.Location = new GrapeCity.Drawing.Point();
            var startPosition = axisShape.AxisLayout.CrossPosition;
            GrapeCity.Drawing.Point startPoint, endPoint;
            bool reverseOrder;
            var tickLabelPosition=axisShape.Axis.TickLabelPosition;
            switch (tickLabelPosition)
            {
                case TickLabelPosition.High:
                    Position position = axisShape.Position;
                    switch (position)
                    {
                        case Position.Right:
                        case Position.Left:
                            // Vertical axes are reversed by default, because screen y grows
                            // downward while values grow upward.
                            reverseOrder = !axisShape.AxisLayout.ReverseOrder;
                            var crossAx = axisShape._chartObject.PlotArea.GetAxis(axisShape.Axis.CrossAx);
                            // High labels go to the far side of the crossing axis, which is the
                            // opposite edge when that axis is reversed.
                            var right = crossAx.ReverseOrder ? 0 : plotAreaRect.Width;
                            startPoint = new GrapeCity.Drawing.Point(right, 0);
                            endPoint = new GrapeCity.Drawing.Point(right, plotAreaRect.Height);
                            break;
                        default:
                            reverseOrder = axisShape.AxisLayout.ReverseOrder;
                            crossAx = axisShape._chartObject.PlotArea.GetAxis(axisShape.Axis.CrossAx);
                            var top = crossAx.ReverseOrder ? plotAreaRect.Height : 0;
                            startPoint = new GrapeCity.Drawing.Point(0, top);
                            endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width, top);
                            break;
                    }
                    break;
                case TickLabelPosition.Low:
                    position = axisShape.Position;
                    switch (position)
                    {
                        case Position.Right:
                        case Position.Left:
                            reverseOrder = !axisShape.AxisLayout.ReverseOrder;
                            var crossAx = axisShape._chartObject.PlotArea.GetAxis(axisShape.Axis.CrossAx);
                            var left = crossAx.ReverseOrder ? plotAreaRect.Width : 0;
                            startPoint = new GrapeCity.Drawing.Point(left, 0);
                            endPoint = new GrapeCity.Drawing.Point(left, plotAreaRect.Height);
                            break;
                        default:
                            reverseOrder = axisShape.AxisLayout.ReverseOrder;
                            crossAx = axisShape._chartObject.PlotArea.GetAxis(axisShape.Axis.CrossAx);
                            var bottom = crossAx.ReverseOrder ? 0 : plotAreaRect.Height;
                            startPoint = new GrapeCity.Drawing.Point(0, bottom);
                            endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width, bottom);
                            break;
                    }
                    break;
                default:
                    position = axisShape.Position;
                    switch (position)
                    {
                        case Position.Right:
                        case Position.Left:
                            reverseOrder = !axisShape.AxisLayout.ReverseOrder;
                            startPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width * startPosition, 0);
                            endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width * startPosition, plotAreaRect.Height);
                            break;
                        default:
                            reverseOrder = axisShape.AxisLayout.ReverseOrder;
                            startPoint = new GrapeCity.Drawing.Point(0, plotAreaRect.Height * startPosition);
                            endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width, plotAreaRect.Height * startPosition);
                            break;
                    }
                    break;
            }

            if (reverseOrder)
            {
                var tmp = endPoint;
                endPoint = startPoint;
                startPoint = tmp;
            }

            return new System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>(startPoint, endPoint);
        }



        internal static System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point> GetAxesAnchorPoints(AxisShape axisShape, GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            plotAreaRect.Location = new GrapeCity.Drawing.Point();
            var startPosition = axisShape.AxisLayout.CrossPosition;
            GrapeCity.Drawing.Point startPoint, endPoint;
            bool reverseOrder;
            switch (axisShape.Axis.Position)
            {
                case Position.Right:
                case Position.Left:
                    reverseOrder = !axisShape.AxisLayout.ReverseOrder;
                    startPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width * startPosition, 0);
                    endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width * startPosition, plotAreaRect.Height);
                    break;
                default:
                    startPoint = new GrapeCity.Drawing.Point(0, plotAreaRect.Height * startPosition);
                    endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Width, plotAreaRect.Height * startPosition);
                    reverseOrder = axisShape.AxisLayout.ReverseOrder;
                    break;
            }
            if (reverseOrder)
            {
                var tmp = endPoint;
                endPoint = startPoint;
                startPoint = tmp;
            }
            return new System.ValueTuple<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>(startPoint, endPoint);
        }

        internal override GrapeCity.Drawing.Size LayoutExtra(ChartPaintingContext context, GrapeCity.Drawing.Rectangle plotAreaRect, ref GrapeCity.Drawing.Rectangle unionRect)
        {
            if (LabelUnitShape != null)
            {
                var axis = this as IAxis3D;
                // On the back plane the unit label uses the back face, moved out by the wall
                // thickness, as its anchor rectangle.
                var depth = axis.Depth * axis.ZScale;
                if (axis.ZScale == 1)
                {
                    int horThickness, verThickness, floorThickness;
                    Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out horThickness, out verThickness,
                                                  out floorThickness);
                    depth += horThickness;
                }

                var planePoints = new Point3D[]
                {
                    new Point3D(0, 0, depth),
                    new Point3D(plotAreaRect.Width, 0, depth),
                    new Point3D(plotAreaRect.Width, plotAreaRect.Height, depth),
                    new Point3D(0, plotAreaRect.Height, depth)
                };
                var view = _chartObject.View3D;

                var points = Chart3DHelper.ConvertFrom3DTo2D(context.ThreeDGeometryShape, view, plotAreaRect, axis.Depth, planePoints, false, true);
                // The corners 0 and 2 are used as the rectangle's X, Y and Width, Height. The
                // projected positions are passed straight in as width and height.
                plotAreaRect = new GrapeCity.Drawing.Rectangle(points[0].X, points[0].Y, points[2].X, points[2].Y);
                if (LabelOverlayPlotArea)
                {
                    unionRect = plotAreaRect;
                }
                return Layout(LabelUnitShape, Position, plotAreaRect, ref unionRect, LabelUnitShape.CustomLayout, VerticalAlignment.Middle, HorizontalAlignment.Center, context);
            }
            return GrapeCity.Drawing.Size.Empty;
        }

        internal override GrapeCity.Drawing.Rectangle GetPaintingBoundary(ChartPaintingContext context, GrapeCity.Drawing.Rectangle initRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            return GetPaintingBoundary3D(context, this, initRect, plotAreaRect);
        }

        internal static GrapeCity.Drawing.Rectangle GetPaintingBoundary3D(ChartPaintingContext context, AxisShape axisShape, GrapeCity.Drawing.Rectangle initRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            var rect = initRect;
            var axis = axisShape as IAxis3D;
            var depth = axis.Depth;
            var axes = axis.GetAxes3DAnchorPoints(initRect, plotAreaRect);
            var view = axisShape._chartObject.View3D;
            var points = Chart3DHelper.ConvertFrom3DTo2D(null, view, plotAreaRect, depth, axes, false, true);
            var start = points[0];
            var end = points[1];
            var position = axisShape.Position;
            switch (position)
            {
                case Position.Bottom:
                case Position.Top:
                    // Each side is at least 1E-05, so a line seen edge-on still yields a non-empty
                    // bounds rectangle.
                    rect.Height = System.Math.Max(System.Math.Abs(start.Y - end.Y), 1E-05);
                    rect.Y = System.Math.Min(start.Y, end.Y);
                    rect.X = System.Math.Min(start.X, end.X);
                    rect.Width = System.Math.Max(System.Math.Abs(start.X - end.X), 1E-05);
                    break;
                default:
                    rect.Width = System.Math.Max(System.Math.Abs(start.X - end.X), 1E-05);
                    rect.X = System.Math.Min(start.X, end.X);
                    rect.Y = System.Math.Min(start.Y, end.Y);
                    rect.Height = System.Math.Max(System.Math.Abs(start.Y - end.Y), 1E-05);
                    break;
            }
            return rect;
        }

        #region IAxis3D Members

        Point3D[] IAxis3D.GetAxes3DAnchorPoints(GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {

            return GetAxes3DAnchorPoints(this, axisRect, plotAreaRect);
        }

        internal static Point3D[] GetAxes3DAnchorPoints(AxisShape axisShape, GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            var axis = axisShape as IAxis3D;
            var depth = axis.Depth * axis.ZScale;
            var axes = axisShape.GetAxesAnchorPoints(axisRect, plotAreaRect);
            var axisStart = axes.Item1;
            var axisEnd = axes.Item2;
            return new Point3D[] { new Point3D(axisStart.X, axisStart.Y, depth), new Point3D(axisEnd.X, axisEnd.Y, depth) };
        }

        #endregion

        private protected override GrapeCity.Drawing.IVisualShape DrawShape(Workbook workbook, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Size shapeSize)
        {
            var shape = DrawShapeCore(workbook, drawingContext, shapeSize);
            if (this.ChartElement == ChartElement.TickMarks)
            {
                var position = this.GetAxesLabelAnchorPosition(_chartObject);
                DrawTickMarks(this, shape.CreateGeometry(true), position);
            }
            return shape;
        }

        public override IGeometry[] GetSelectionGeometries(GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle shapeRect, out double indicatorSize)
        {
            return GetSelectionGeometries3D(this, drawingContext, shapeRect, out indicatorSize);
        }

        /// <summary>
        /// The selection outline is the union rectangle of the labels. There is none for gridlines
        /// or when no label layer exists. The indicator size is fixed at 3.
        /// </summary>
        internal static IGeometry[] GetSelectionGeometries3D(AxisShape axisShape, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            if (axisShape.IsGridLine)
            {
                return null;
            }

            var drawing = drawingContext.CreateVisualShape(null, shapeRect.Size);
            var geo = drawing.CreateGeometry(true);
            GrapeCity.Drawing.Rectangle rect = GrapeCity.Drawing.Rectangle.Empty;
            var unionshape = axisShape.LabelShapeLayer;
            if (unionshape != null)
            {
                var sshapeRect = shapeRect.ApplyRelative(unionshape.BoundsCore);
                for (int i = 0; i < unionshape.ChildCount; i++)
                {
                    var bshape = unionshape.GetChildShape(i) as ChartElementShape;
                    var boundsCore = sshapeRect.ApplyRelative(bshape.BoundsCore);
                    if (rect.IsEmpty)
                    {
                        rect = boundsCore;
                    }
                    else
                    {
                        rect.Union(boundsCore);
                    }
                }
            }
            else
            {
                return null;
            }
            geo.MoveTo(rect.Location);
            geo.LineTo(new GrapeCity.Drawing.Point(rect.Right, rect.Y));
            geo.LineTo(new GrapeCity.Drawing.Point(rect.Right, rect.Bottom));
            geo.LineTo(new GrapeCity.Drawing.Point(rect.X, rect.Bottom));
            geo.Close();
            return drawing.GetGeometries();
        }

        /// <summary>
        /// Sets the same tick size on every tick-mark child and on the axis itself, so the drawn
        /// ticks match.
        /// </summary>
        internal static void SetTickSize3D(AxisShape axisShape, double tickSize)
        {
            for (int i = 0, count = axisShape.ChildCount; i < count; i++)
            {
                var childShape = axisShape.GetChildShape(i) as AxisShape;
                if (childShape != null && childShape.ChartElement == ChartElement.TickMarks)
                {
                    childShape.TickSize = tickSize;
                }
            }
            axisShape.TickSize = tickSize;
        }

        #endregion
    }
}
