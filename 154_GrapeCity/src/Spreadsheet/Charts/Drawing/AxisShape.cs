/*
 * Builds the drawable shape for a chart axis, and the gridline and tick-mark shapes derived from
 * it, in three stages that share state. GetAutoSize measures the tick labels, may rotate them or
 * thin them by a label interval, and stores the result in _textSize, TickSize and the align
 * offsets. Layout and LayoutInternal then turn that measurement into a start and end point along
 * the plot area, compute one point per label with GetLabelPositions, and place the labels with
 * LayoutLabels. DrawShape finally paints either the axis line or the tick marks and gridlines
 * through PaintTickMarks, and GetSelectionGeometries builds the hit-test outline. AddLabel must
 * run before measuring or laying out, because most label code reads LabelShapeLayer's children
 * directly.
 */
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using Size = GrapeCity.Drawing.Size;
using IDrawingContext = GrapeCity.Drawing.IDrawingContext;
using IVisualShape = GrapeCity.Drawing.IVisualShape;
using Pen = GrapeCity.Drawing.Pen;
using TextFormat = GrapeCity.Drawing.TextFormat;
using TextDocument = GrapeCity.Drawing.TextDocument;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// Axis shape shared by the axis itself and by its gridline and tick-mark shapes; _chartElement
    /// decides which of the three roles an instance plays in Layout, DrawShape and PaintTickMarks.
    /// </summary>
    internal class AxisShape : ChartElementShape
    {
        /// <summary>
        /// Fraction of the measured width of a "0" glyph used as the major tick length;
        /// GetAutoTickSize multiplies by it, so a "0" 8 units wide yields TickSize 4.
        /// </summary>
        private const double MAJOR_TICK_LENGTH = 0.5;
        /// <summary>
        /// Minor tick marks are drawn at this fraction of TickSize in PaintTickMarks; with TickSize
        /// 4 a minor tick is 3 units long.
        /// </summary>
        internal const double MINOR_TICK_LENGTH = 0.75; 

        /// <summary>
        /// Multiplier turning TickSize into the label Padding; with TickSize 4 the gap between tick
        /// and label is 12.
        /// </summary>
        private const double PADDING = 3;

        /// <summary>
        /// Tick mark kinds painted by PaintTickMarks; the constructor overrides them for gridline
        /// shapes so a gridline shape paints only its own kind.
        /// </summary>
        protected TickMark _majorTickMark;
        protected TickMark _minorTickMark;

        /// <summary>
        /// Source of Min, Max, the major and minor units and Delta; every position fraction along
        /// the axis is computed from these values.
        /// </summary>
        protected ChartAxisLayout _axisLayout;

        /// <summary>
        /// Value where the crossing axis meets this one; PaintTickMarks skips a gridline at exactly
        /// this value in 2D charts when _hasCrossAxLine is set.
        /// </summary>
        private double _crossesAxValue;
        private bool _hasCrossAxLine;
        /// <summary>
        /// Filled by GetCrossAxisSettings in the constructor; LayoutInternal compares it with a
        /// High or Low tick label position to decide which side the labels go to.
        /// </summary>
        private bool _crossAxReverse;
        /// <summary>
        /// Measured label band size written at the end of GetAutoSize and read by LayoutInternal,
        /// so GetAutoSize must run first or the band is treated as empty.
        /// </summary>
        private Size _textSize;

        /// <summary>
        /// Axis side reported by the painting context; unlike Position, which may come from an
        /// overridden GetDisplayPosition, this value drives tick direction in PaintTickMarks.
        /// </summary>
        private Position _axisPosition;

        internal ChartObject _chartObject;


        /// <summary>
        /// Exposes the tick mark kinds so callers can read or replace them after construction.
        /// </summary>
        internal TickMark MajorTickMarkPosition { get => _majorTickMark; set => _majorTickMark = value; }
        internal TickMark MinorTickMarkPosition { get => _minorTickMark; set => _minorTickMark = value; }


        /// <summary>
        /// These accessors forward to the axis layout and read it on every call, so they follow any
        /// later change to that layout object.
        /// </summary>
        private protected double MajorUnit { get { return _axisLayout.MajorUnit; } }

        private protected double MinorUnit { get { return _axisLayout.MinorUnit; } }

        private protected double Max { get { return _axisLayout.Max; } }

        private protected double Min { get { return _axisLayout.Min; } }

        protected internal ChartAxisLayout AxisLayout { get { return _axisLayout; } }

        /// <summary>
        /// Layer holding the label shapes, set by AddLabel; GetLabelPositions, the auto-rotation
        /// methods and SetLabelInterval dereference it without a null check, so they need AddLabel
        /// to have run.
        /// </summary>
        internal ChartElementShape LabelShapeLayer { get; private protected set; }

        /// <summary>
        /// Base axes report false; subclasses may return true.
        /// </summary>
        internal virtual bool SupportAutoDetectPlotAreaRect
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Axis lines are drawn without anti-aliasing.
        /// </summary>
        internal override bool AntiAlias
        {
            get
            {
                return false;
            }
        }

        internal bool CrossAxReverse => _crossAxReverse;

        /// <summary>
        /// Initializes tick kinds, flip state, display position, label interval and cross-axis
        /// settings from the axis model, in an order where the axis position must be known before
        /// the flip is chosen.
        /// </summary>
        private protected AxisShape(ChartPaintingContext context, Axis axis, ChartAxisLayout axisLayout, ShapeProperties spPr, ChartElement chartElement) :
            base(spPr, IsCustomShape(chartElement, spPr) ? AutoShapeType.Custom : AutoShapeType.Unspecified, chartElement)
        {
            // Axis shapes never paint a fill: any fill from the shape properties is replaced by a
            // no-color brush, leaving only the line properties to draw.
            if (_shapeProperties != null)
                _shapeProperties = _shapeProperties.ReplaceFill(GrapeCity.Drawing.SolidColorBrush.NoColorBrush);
            _axisLayout = axisLayout;

            // Gridline shapes reuse the tick painting path: a major gridline paints only major
            // marks and a minor gridline only minor marks, while axis and tick shapes take both
            // kinds from the axis model.
            switch (chartElement)
            {
                case ChartElement.GridlineMajor:
                    _majorTickMark = TickMark.Inside;
                    _minorTickMark = TickMark.None;
                    break;
                case ChartElement.GridlineMinor:
                    _majorTickMark = TickMark.None;
                    _minorTickMark = TickMark.Inside;
                    break;
                default:
                    _majorTickMark = axis.MajorTickMark;
                    _minorTickMark = axis.MinorTickMark;
                    break;
            }

            // Must be read before the flip test below, which uses it to choose the flip direction.
            _axisPosition = context.GetAxisPosition(axis);

            // A reversed axis that is neither a gridline nor a 3D axis is mirrored: horizontally
            // for top or bottom axes, vertically for left or right ones.
            if (ShouldFlipAxis(axis))
            {
                switch (_axisPosition)
                {
                    case Position.Bottom:
                    case Position.Top:
                        HorizontalFlip = true;
                        break;
                    default:
                        VerticalFlip = true;
                        break;
                }
            }

            _chartObject = context.ChartObject;

            // Display position may differ from _axisPosition when a subclass overrides
            // GetDisplayPosition.
            Position = GetDisplayPosition(context, axis);
            // A negative skip taken from the axis later triggers automatic label thinning in
            // GetAutoSize.
            LabelInterval = axis.TickLabelSkip;
            LabelOverlayPlotArea = axis.IsLabelOverlayPlotAreaAxis(context);

            // Fills the three cross-axis fields from the layout's Min and Max; they are not
            // touched again after construction.
            axis.GetCrossAxisSettings(context, axisLayout.Min, axisLayout.Max, out _hasCrossAxLine, out _crossAxReverse, out _crossesAxValue);
        }

        /// <summary>
        /// Creates an empty selectable label container owned by this axis, for use as a background
        /// layer in AddLabel.
        /// </summary>
        internal virtual LabelShape CreateBackgroundLabelLayer()
        {
            return new LabelShape(null, null, ChartElement.Label) { Selectable = true, Owner = this, };
        }

        /// <summary>
        /// Returns true for gridline and tick-mark shapes, and for any shape whose line is visible
        /// with a non-empty brush; the result picks the Custom shape type in the constructor.
        /// </summary>
        private static bool IsCustomShape(ChartElement chartElement, ShapeProperties shapeProperties)
        {
            switch (chartElement)
            {
                case ChartElement.GridlineMajor:
                case ChartElement.GridlineMinor:
                case ChartElement.TickMarks:
                    return true;
            }

            if (shapeProperties != null && shapeProperties._lineProperties != null && shapeProperties._lineProperties.Visible && shapeProperties._lineProperties.Brush != GrapeCity.Drawing.Brush.Empty)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Virtual hook so subclasses can place the axis on a different side than the chart object
        /// reports.
        /// </summary>
        private protected virtual Position GetDisplayPosition(ChartPaintingContext context, Axis axis)
        {
            return context.ChartObject.GetDisplayPosition(context, axis);
        }

        /// <summary>
        /// Offsets by which the first and last labels stick out past the axis ends; set in
        /// GetAutoSizeCore when labels sit on tick marks, and used by DrawShape to shorten or
        /// lengthen the painted line range.
        /// </summary>
        internal double AlignOffsetBegin { get; private set; }
        internal double AlignOffsetEnd { get; private set; }

        internal virtual Position Position { get; private set; }

        internal Axis Axis { get { return _axisLayout.Axis; } }

        /// <summary>
        /// Number of categories per shown label; GetLabelPositions multiplies label spacing by it
        /// for single-level axes, and a negative value asks GetAutoSize to compute one.
        /// </summary>
        internal int LabelInterval { get; set; }

        internal virtual bool LabelOverlayPlotArea { get; private set; }

        internal virtual bool HasExtraShape { get { return false; } }

        /// <summary>
        /// Number of label rows; several methods divide label counts by it with integer division,
        /// so it has to be at least 1 before they run.
        /// </summary>
        internal virtual int LabelLevelCount { get; set; }

        /// <summary>
        /// Gridlines and 3D axes are never flipped; other axes flip only when the axis order is
        /// reversed.
        /// </summary>
        internal virtual bool ShouldFlipAxis(Axis axis)
        {
            return !IsGridLine && !(this is IAxis3D) && axis.ReverseOrder;
        }


        /// <summary>
        /// Adds an optional background layer first so it is drawn beneath the label layer, and
        /// records the background layer, when given, as LabelShapeLayer instead of the label layer.
        /// </summary>
        internal void AddLabel(ChartElementShape labelLayer, ChartElementShape backLayer = null)
        {
            if (backLayer != null)
            {
                AddChild(backLayer);
            }

            AddChild(labelLayer);

            // From here on every label routine reads its children from this layer, so the children
            // to be measured and placed must be in it.
            LabelShapeLayer = backLayer ?? labelLayer;

            // Lets the label layer find its owning axis.
            if (LabelShapeLayer is LabelShape ls)
            {
                ls.AxisShape = this;
            }
        }

        /// <summary>
        /// True when labels are centered on tick marks; false makes GetLabelPositions add half a
        /// step so labels sit between ticks, and makes paint counts include one extra interval.
        /// </summary>
        internal virtual bool OnTickMark { get { return true; } }

        private protected int LabelCount { get; private set; }

        protected internal double TickSize { get; set; }

        /// <summary>
        /// Gap between tick marks and labels, three tick lengths; with TickSize 4 it is 12.
        /// </summary>
        internal virtual double Padding { get { return TickSize * PADDING; } }

        /// <summary>
        /// Gridline shapes skip label layout and paint full-length lines instead of ticks.
        /// </summary>
        internal bool IsGridLine => _chartElement == ChartElement.GridlineMajor || _chartElement == ChartElement.GridlineMinor;

        internal bool IsTickMark => _chartElement == ChartElement.TickMarks;

        internal virtual int PreferredLabelLevelText { get { return -2; } }

        /// <summary>
        /// Base axes cannot paint multi-level tick separators; DrawShape only calls
        /// PaintTickMarksMultiLevel when a subclass returns true.
        /// </summary>
        internal virtual bool CanPaintMultiLevel { get { return false; } }

        /// <summary>
        /// Computes the line along which labels are placed, running across the plot area on the
        /// plot-facing edge of axisRect, then hands it to LayoutInternal.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle axisRect)
        {
            // Gridline and tick-mark shapes have no labels, and an axis without a label layer has
            // nothing to place.
            if (IsGridLine || IsTickMark) return;
            if (LabelShapeLayer == null) return;

            ChartAxisLayout axisLayout = _axisLayout;
            Axis axis = axisLayout.Axis;
            Chart chart = context.ChartObject.PlotArea.GetChartFromAxis(axis);
            // Plot rectangle for this axis' chart; its X or Y range sets the length of the label
            // line.
            GrapeCity.Drawing.Rectangle plotAreaRect = chart.GetPlotAreaAnchorRect(context.PlotAreaRect, axis);

            Position position = Position;
            Position axisPos = context.GetAxisPosition(axis);

            GrapeCity.Drawing.Point startPoint;
            GrapeCity.Drawing.Point endPoint;
            bool bottomUpOrRTL;

            // Top uses the bottom edge of axisRect, Bottom its top edge, Left its right edge and
            // the default case (Right) its left edge, each spanning the plot area.
            switch (position)
            {
                case Position.Top:
                    startPoint = new GrapeCity.Drawing.Point(plotAreaRect.X, axisRect.Bottom);
                    endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Right, axisRect.Bottom);
                    bottomUpOrRTL = _axisLayout.ReverseOrder;
                    break;

                case Position.Left:
                    startPoint = new GrapeCity.Drawing.Point(axisRect.Right, plotAreaRect.Y);
                    endPoint = new GrapeCity.Drawing.Point(axisRect.Right, plotAreaRect.Bottom);
                    // Vertical axes are swapped unless reversed, because screen Y grows downward
                    // while values grow upward; for a plot from Y 10 to 110 the line then starts
                    // at 110.
                    bottomUpOrRTL = !_axisLayout.ReverseOrder;
                    break;

                case Position.Bottom:
                    startPoint = new GrapeCity.Drawing.Point(plotAreaRect.X, axisRect.Y);
                    endPoint = new GrapeCity.Drawing.Point(plotAreaRect.Right, axisRect.Y);
                    bottomUpOrRTL = _axisLayout.ReverseOrder;
                    break;

                default:
                    startPoint = new GrapeCity.Drawing.Point(axisRect.X, plotAreaRect.Y);
                    endPoint = new GrapeCity.Drawing.Point(axisRect.X, plotAreaRect.Bottom);
                    bottomUpOrRTL = !_axisLayout.ReverseOrder;
                    break;
            }

            if (bottomUpOrRTL)
            {
                // After the swap startPoint is where the first category or minimum value lies.
                GrapeCity.CalcEngine.Utils.Swap(ref endPoint, ref startPoint);
            }

            LayoutInternal(context, drawingContext, axisRect, startPoint, endPoint, position);
        }

        /// <summary>
        /// Adjusts the label line for High or Low label positions and for value axes whose painted
        /// range falls short of Delta, then computes and applies all label positions.
        /// </summary>
        protected internal void LayoutInternal(ChartPaintingContext context, IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle axisRect, GrapeCity.Drawing.Point startPoint, GrapeCity.Drawing.Point endPoint, Position position)
        {
            ChartAxisLayout axisLayout = _axisLayout;
            Workbook book = context.Worksheet.Workbook;
            Axis axis = axisLayout.Axis;
            Chart chart = context.ChartObject.PlotArea.GetChartFromAxis(axis);

            bool onTickMark = OnTickMark;
            // Number of major intervals that will be painted; with labels between tick marks one
            // more interval is counted.
            int index = axis.GetMajorPaintMax(book, axisLayout, !onTickMark);
            bool isVertical = position == Position.Left || position == Position.Right;

            double labelWidthOrHeight = 0;
            TickLabelPosition tickLabelPosition = axis.TickLabelPosition;
            // High and Low place labels away from the axis line, at a distance equal to the axis
            // rectangle's span minus the measured text size, for either side.
            if (tickLabelPosition == TickLabelPosition.High || tickLabelPosition == TickLabelPosition.Low)
            {
                // The label side flips when the crossing axis is reversed.
                bool lowSide = (tickLabelPosition == TickLabelPosition.High) == _crossAxReverse;
                if (lowSide)
                {
                    if (position == Position.Top || position == Position.Left)
                    {
                        // For Top or Left the width is used: an axis rectangle 60 wide with text
                        // 40 wide gives a distance of 20.
                        labelWidthOrHeight += axisRect.Right - (axisRect.Left + _textSize.Width);
                    }
                    else
                    {
                        labelWidthOrHeight += axisRect.Bottom - _textSize.Height - axisRect.Top;
                    }
                }
                else
                {
                    if (position == Position.Top || position == Position.Left)
                    {
                        labelWidthOrHeight += axisRect.Right - _textSize.Width - axisRect.Left;
                    }
                    else
                    {
                        labelWidthOrHeight += axisRect.Bottom - (axisRect.Top + _textSize.Height);
                    }
                }
            }

            // Only value axes are rescaled, and only when at least one major interval is painted.
            if (index > 0)
            {
                double unit = axisLayout.Delta(book);

                if (axis is IValueAxis)
                {
                    double scaleStart = axis.GetScaleValue(axis.GetMajorScaleValue(book, axisLayout, 0));
                    double scaleEnd = axis.GetScaleValue(axis.GetMajorScaleValue(book, axisLayout, index));
                    // Ratio of the painted scale span to Delta; a value other than 1 means the
                    // last painted tick is not at the layout's end.
                    double unitValue = (scaleEnd - scaleStart) / axisLayout.Delta(book);

                    if (unitValue != 1)
                    {
                        // Horizontal lines are scaled along X: a line from X 0 to 200 with ratio
                        // 0.9 ends at 180; vertical lines, whose X span is zero, are scaled along
                        // Y instead.
                        double pos = endPoint.X - startPoint.X;
                        if (pos != 0)
                        {
                            pos *= unitValue;
                            endPoint.X = startPoint.X + pos;
                        }
                        else
                        {
                            double pos2 = (endPoint.Y - startPoint.Y) * unitValue;
                            endPoint.Y = startPoint.Y + pos2;
                        }
                    }
                }
            }

            var labelShapeLayer = LabelShapeLayer;

            int offsetCount = 0;
            if (labelShapeLayer != null)
            {
                offsetCount = labelShapeLayer._childShapes._size;
                // The label layer takes the axis rectangle as its bounds before its children are
                // positioned.
                labelShapeLayer.BoundsCore = axisRect;
            }

            GrapeCity.Drawing.Point[] labelsPosition = GetLabelPositions(context, startPoint, labelWidthOrHeight, endPoint);

            // Positions are computed before any label is removed, so LayoutLabels receives one
            // point per current child.
            LayoutLabels(LabelShapeLayer, context, labelsPosition);
        }

        /// <summary>
        /// Returns the first major tick point moved outward by padding on the axis side, and
        /// reports whether the axis runs bottom-up or right-to-left; vertical axes report true
        /// unless reversed.
        /// </summary>
        private protected virtual GrapeCity.Drawing.Point GetMajorTickLocation(GrapeCity.Drawing.Point startPoint, GrapeCity.Drawing.Point endPoint, double padding, out bool bottomUpOrRTL)
        {
            double x, y;
            switch (Position)
            {
                case Position.Left:
                    x = endPoint.X - padding;
                    y = startPoint.Y;
                    bottomUpOrRTL = !_axisLayout.ReverseOrder;
                    break;
                case Position.Right:
                    x = startPoint.X + padding;
                    y = startPoint.Y;
                    bottomUpOrRTL = !_axisLayout.ReverseOrder;
                    break;
                case Position.Top:
                    x = startPoint.X;
                    y = endPoint.Y - padding;
                    bottomUpOrRTL = _axisLayout.ReverseOrder;
                    break;
                default:
                    x = startPoint.X;
                    y = startPoint.Y + padding;
                    bottomUpOrRTL = _axisLayout.ReverseOrder;
                    break;
            }
            return new GrapeCity.Drawing.Point(x, y);
        }

        /// <summary>
        /// Turns label anchor points into label rectangles, pushes each label outward by its level,
        /// straightens rotated labels on horizontal axes, and returns the union of all placed
        /// rectangles, or Invalid when none is placed.
        /// </summary>
        internal GrapeCity.Drawing.Rectangle LayoutLabels(ChartElementShape labelShapeLayer, ChartPaintingContext context, GrapeCity.Drawing.Point[] labelPositions)
        {
            int offsetCount = labelShapeLayer._childShapes._size;

            double cumulatedOffset = Padding;
            GrapeCity.Drawing.Rectangle bounds = GrapeCity.Drawing.Rectangle.Invalid;
            Position labelPosition = GetAxesLabelAnchorPosition(_chartObject);

            // Walks backwards so that removing a child whose position is NaN does not shift the
            // indices of children not yet visited, keeping labelPositions aligned with the
            // children.
            for (int ls = offsetCount - 1; ls >= 0; ls--)
            {
                LabelShape labelShape = (LabelShape)labelShapeLayer._childShapes._innerArray[ls];
                if (ReferenceEquals(labelShape, LabelShape.Empty))
                    continue;
                // Each level is pushed further out: with Padding 12, a level-0 label moves 12 and
                // a level-1 label 24.
                double offset = cumulatedOffset * (labelShape.Level + 1);
                double x = labelPositions[ls].X, y = labelPositions[ls].Y;
                // A label without a valid position is dropped from the layer instead of being
                // drawn.
                if (double.IsNaN(x) || double.IsNaN(y))
                {
                    labelShapeLayer._childShapes.RemoveAt(ls);
                    continue;
                }
                // Moves the anchor outward on the side where labels are painted; the default case
                // is Bottom.
                switch (labelPosition)
                {
                    case Position.Left:
                        x -= offset;
                        break;
                    case Position.Right:
                        x += offset;
                        break;
                    case Position.Top:
                        y -= offset;
                        break;
                    default:
                        y += offset;
                        break;
                }

                GrapeCity.Drawing.Rectangle bound = GetLabelRect(labelPosition, labelShape, x, y);

                double rotation = labelShape.Rotation;
                double rotationRad = GrapeCity.Drawing.GeometryHelper.ToRadians(labelShape.Rotation);
                // Rotated labels on top or bottom axes are recomputed so the rotated text ends at
                // the tick instead of being centered on it.
                if (rotation != 0 &&
                    (labelPosition == Position.Top || labelPosition == Position.Bottom))
                {
                    Size unrotatedRect = bound.Size;
                    GrapeCity.Drawing.Rectangle rotatedRect = labelShape.GetRotatedRectangle(bound, rotation);
                    GrapeCity.Drawing.Point pointToRotate = bound.Center;
                    GrapeCity.Drawing.Point anchorPoint;
                    //Unrotate skip size
                    if (rotation < 0)
                    {
                        anchorPoint = (labelPosition == Position.Bottom) ? new GrapeCity.Drawing.Point(bound.Right, bound.CenterY) : new GrapeCity.Drawing.Point(bound.Left, bound.CenterY);
                    }
                    else
                    {
                        anchorPoint = (labelPosition == Position.Bottom) ? new GrapeCity.Drawing.Point(bound.Left, bound.CenterY) : new GrapeCity.Drawing.Point(bound.Right, bound.CenterY);
                    }
                    // Rotating the rectangle center around that anchor gives where the center
                    // lands once the text is turned.
                    pointToRotate = GrapeCity.Drawing.GeometryHelper.Rotate(anchorPoint, pointToRotate, rotationRad);

                    // Distances between the tick point and the anchor, used to slide the rotated
                    // center back so the anchor meets the tick.
                    double yDiff = Math.Abs(y - anchorPoint.Y);
                    double xDiff = Math.Abs(x - anchorPoint.X);

                    //Align point to major tick mark
                    if (rotation < 0)
                    {
                        if (labelPosition == Position.Bottom)
                        {
                            pointToRotate.Offset(-xDiff, -yDiff);
                        }
                        else
                        {
                            pointToRotate.Offset(xDiff, yDiff);
                        }
                    }
                    else
                    {
                        if (labelPosition == Position.Bottom)
                        {
                            pointToRotate.Offset(xDiff, -yDiff);
                        }
                        else
                        {
                            pointToRotate.Offset(-xDiff, -yDiff);
                        }
                    }

                    // Rebuilds the rectangle around the moved center with its unrotated size,
                    // since the stored bounds are unrotated and rotation is applied when drawing.
                    bound = new GrapeCity.Drawing.Rectangle(pointToRotate.X - unrotatedRect.Width / 2,
                        pointToRotate.Y - unrotatedRect.Height / 2,
                        pointToRotate.X + unrotatedRect.Width / 2,
                        pointToRotate.Y + unrotatedRect.Height / 2);

                    // The rebuilt rectangle is then moved outward by the level offset.
                    switch (labelPosition)
                    {
                        case Position.Left:
                            bound.X -= offset;
                            break;
                        case Position.Right:
                            bound.X += offset;
                            break;
                        case Position.Top:
                            bound.Y -= offset;
                            break;
                        default:
                            bound.Y += offset;
                            break;
                    }
                }

                labelShape.SetBoundsCore(bound);

                // Starts the union with the first placed rectangle because Invalid cannot be
                // united.
                if (bounds.IsInvalid)
                    bounds = bound;
                else
                    bounds.Union(bound);
            }
            return bounds;
        }

        /// <summary>
        /// Side used for label painting; subclasses may differ from Position.
        /// </summary>
        internal virtual Position GetLabelPaintingPosition()
        {
            return Position;
        }

        /// <summary>
        /// Computes one anchor point per label child: along the axis from the label's index, its
        /// spacing and its level, and across the axis from the padding plus the extent of lower
        /// levels; Empty children keep a default point that LayoutLabels ignores.
        /// </summary>
        protected internal GrapeCity.Drawing.Point[] GetLabelPositions(ChartPaintingContext context, GrapeCity.Drawing.Point startPoint, double padding, GrapeCity.Drawing.Point endPoint)
        {
            int offsetCount = LabelShapeLayer._childShapes._size;
            ChartAxisLayout axisLayout = _axisLayout;
            Workbook book = context.Worksheet.Workbook;
            Axis axis = this.Axis;
            bool onTickMark = OnTickMark;
            int index = axis.GetMajorPaintMax(book, axisLayout, !onTickMark);

            int skipFactor; double unit;
            // Date axes space labels by the major unit in whole steps; other axes use the label
            // interval only when there is a single label level, never less than 1.
            if (axisLayout.IsDateAxis)
            {
                skipFactor = (int)axisLayout.MajorUnit;
                unit = 1;
            }
            else
            {
                skipFactor = LabelLevelCount == 1 ? Math.Max(1, LabelInterval) : 1;
                unit = axisLayout.MajorUnit;
            }

            // Fraction of the line length per step; the base GetLabelRatio returns 1/index, so six
            // painted intervals give one sixth.
            double labelRatio = GetLabelRatio(axisLayout.Delta(book, axisLayout.MajorTimeUnit), index, onTickMark, unit);
            // Number of steps per repeat, used to place higher-level labels with the modulo below.
            int crossCount = (int)(1 / labelRatio);

            //Multi-Level properties
            int lastLevel = 0;
            double lastOffset = 0;
            double lvlOffset = 0;

            GrapeCity.Drawing.Point[] labelsPosition = new GrapeCity.Drawing.Point[offsetCount];

            var labelPaintingPosition = GetLabelPaintingPosition();

            for (int i = 0; i != offsetCount; i++)
            {
                LabelShape labelShape = (LabelShape)LabelShapeLayer._childShapes._innerArray[i];

                if (ReferenceEquals(labelShape, LabelShape.Empty))
                {
                    continue;
                }

                double x;
                double y;

                switch (labelPaintingPosition)
                {
                    case Position.Left:
                    case Position.Right:
                        {
                            // Must run before lastLevel is read below, because it switches
                            // lastLevel to this label's level.
                            UpdateLabelLevelOffset(labelShape, ref lastLevel, ref lastOffset, ref lvlOffset, true);
                            x = labelPaintingPosition == Position.Left ? startPoint.X - padding - lvlOffset : startPoint.X + padding + lvlOffset;

                            double offset = labelRatio * (endPoint.Y - startPoint.Y);
                            // Labels between tick marks move half a step further: label 2 with
                            // step 50 sits at 100 on ticks and 125 between them.
                            double tickMarkOffset = onTickMark ? 0 : offset / 2;
                            // Level-0 labels advance by index times skipFactor; higher-level
                            // labels use the index within the repeat plus half their ExtendCount
                            // steps, which centers them over the categories they span.
                            double tempOffset = lastLevel == 0 ? offset * i * skipFactor : offset * (i % crossCount) + labelShape.ExtendCount * offset / 2;

                            y = startPoint.Y + tempOffset + tickMarkOffset;
                            break;
                        }
                    default:
                        {
                            UpdateLabelLevelOffset(labelShape, ref lastLevel, ref lastOffset, ref lvlOffset, false);
                            // Horizontal axes mirror the vertical case: the cross-axis offset goes
                            // into Y and the step into X.
                            y = labelPaintingPosition == Position.Top ? startPoint.Y - padding - lvlOffset : startPoint.Y + padding + lvlOffset;

                            double offset = labelRatio * (endPoint.X - startPoint.X);
                            double tickMarkOffset = onTickMark ? 0 : offset / 2;
                            double tempOffset = lastLevel == 0 ? offset * i * skipFactor : offset * (i % crossCount) + labelShape.ExtendCount * offset / 2;

                            x = startPoint.X + tempOffset + tickMarkOffset;
                            break;
                        }
                }

                labelsPosition[i] = new GrapeCity.Drawing.Point(x, y);
            }
            return labelsPosition;
        }

        /// <summary>
        /// Tracks the widest (vertical axes) or tallest (horizontal) rotated label of the current
        /// level, and when the level changes adds the finished level's maximum to the cumulative
        /// offset; this needs children grouped by level.
        /// </summary>
        private void UpdateLabelLevelOffset(LabelShape labelShape, ref int lastLevel, ref double levelOffset, ref double cumulativeLvlOffset, bool vertical)
        {
            GrapeCity.Drawing.Rectangle size = labelShape.GetRotatedRectangle(labelShape.BoundsCore, labelShape.Rotation);

            if (lastLevel == labelShape.Level)
            {
                // Same level: keep the larger extent, so level heights 10 and 14 leave 14.
                levelOffset = Math.Max(levelOffset, vertical ? size.Width : size.Height);
            }
            else
            {
                lastLevel = labelShape.Level;
                // The first label of a new level adds the previous level's maximum, so a level-1
                // label after level-0 heights 10 and 14 sits 14 further out.
                cumulativeLvlOffset += levelOffset;

                levelOffset = vertical ? size.Width : size.Height;
            }
        }

        /// <summary>
        /// Computes a label anchor index steps from majorTick, moving across the axis by dx and
        /// along it by dy plus offsetNextLabel, each scaled by the tick bound size, then builds the
        /// rectangle on the label painting side.
        /// </summary>
        private protected virtual GrapeCity.Drawing.Rectangle GetLabelRect(LabelShape labelShape, GrapeCity.Drawing.Point startPoint, GrapeCity.Drawing.Point endPoint, GrapeCity.Drawing.Point majorTick, double dx, double dy, int index, double tickBoundWidth, double tickBoundHeight, double offsetNextLabel, bool bottomUpOrRTL, double tickDistance, double betweenOffset, int count, bool vertical)
        {
            double x, y;
            if (vertical)
            {
                //movement is horizontal 
                double offsetX = dx * index * tickBoundWidth;
                // The across-axis shift points away from the direction in which X grows between
                // start and end.
                if (startPoint.X < endPoint.X)
                {
                    offsetX = -offsetX;
                }
                x = majorTick.X + offsetX;

                double offset = (dy + offsetNextLabel) * index;
                // Along-axis movement goes backwards when the axis runs bottom-up or
                // right-to-left.
                y = bottomUpOrRTL ? majorTick.Y - offset * tickBoundHeight : majorTick.Y + offset * tickBoundHeight;
            }
            else
            {
                //movement is vertical
                double offsetY = dy * index * tickBoundHeight;
                if (startPoint.Y < endPoint.Y)
                {
                    offsetY = -offsetY;
                }

                y = majorTick.Y + offsetY;

                double offset = (dx + offsetNextLabel) * index;
                x = bottomUpOrRTL ? majorTick.X - offset * tickBoundWidth : majorTick.X + offset * tickBoundWidth;
            }

            return GetLabelRect(GetLabelPaintingPosition(), labelShape, x, y);
        }

        /// <summary>
        /// Base axes have no extra shape; subclasses that report HasExtraShape override these
        /// hooks.
        /// </summary>
        internal virtual void AddExtra(ChartElementShape unitShape)
        {
        }

        internal virtual Size LayoutExtra(ChartPaintingContext context, GrapeCity.Drawing.Rectangle plotAreaRect, ref GrapeCity.Drawing.Rectangle unionRect)
        {
            return Size.Empty;
        }

        /// <summary>
        /// Places a shape (such as a title) just outside unionRect on the given side, aligned to
        /// the plot area, lets a manual layout override its location, keeps it inside the chart,
        /// and returns its unrotated or rotated size.
        /// </summary>
        internal static Size Layout(ChartElementShape shape, Position position, GrapeCity.Drawing.Rectangle plotAreaRect, ref GrapeCity.Drawing.Rectangle unionRect, ManualLayout layout, VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment, ChartPaintingContext context)
        {
            GrapeCity.Drawing.Rectangle baseRect, rotatedBounds = GrapeCity.Drawing.Rectangle.Empty;
            double rotation = shape.Rotation;
            // For rotated shapes placement uses the rotated bounding box, while the stored bounds
            // are moved by the same amount at the end.
            if (rotation != 0)
            {
                rotatedBounds = shape.BoundsCore;
                baseRect = shape.RotatedBoundsImpl;
            }
            else
            {
                baseRect = shape.BoundsCore;
            }

            double x;
            double y;

            switch (position)
            {
                case Position.Top:
                    // Top stacks the shape above everything placed so far: unionRect.Y 50 and
                    // height 20 give y 30.
                    y = unionRect.Y - baseRect.Height;
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Center:
                            x = plotAreaRect.X + (plotAreaRect.Width - baseRect.Width) / 2;
                            break;
                        case HorizontalAlignment.Right:
                            x = plotAreaRect.Right - baseRect.Width;
                            break;
                        default:
                            x = plotAreaRect.X;
                            break;
                    }
                    break;

                case Position.Left:
                    x = unionRect.X - baseRect.Width;
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Center:
                            y = plotAreaRect.Y + (plotAreaRect.Height - baseRect.Height) / 2;
                            break;
                        case VerticalAlignment.Bottom:
                            y = plotAreaRect.Bottom - baseRect.Height;
                            break;
                        default:
                            y = plotAreaRect.Y;
                            break;
                    }
                    break;

                case Position.Right:
                    x = unionRect.Right;
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Center:
                            y = plotAreaRect.Y + (plotAreaRect.Height - baseRect.Height) / 2;
                            break;
                        case VerticalAlignment.Bottom:
                            y = plotAreaRect.Bottom - baseRect.Height;
                            break;
                        default:
                            y = plotAreaRect.Y;
                            break;
                    }
                    break;

                default:
                    y = unionRect.Bottom;
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Center:
                            x = plotAreaRect.X + (plotAreaRect.Width - baseRect.Width) / 2;
                            break;
                        case HorizontalAlignment.Right:
                            x = plotAreaRect.Right - baseRect.Width;
                            break;
                        default:
                            x = plotAreaRect.Left;
                            break;
                    }
                    break;
            }

            GrapeCity.Drawing.Rectangle newBounds = new GrapeCity.Drawing.Rectangle(x, y, x + baseRect.Width, y + baseRect.Height);

            // unionRect grows with the automatic position, before any manual layout or clamping
            // below.
            unionRect.Union(newBounds);

            Size chartSize = context.ChartSize;

            if (layout != null)
            {
                // Manual layout replaces only the coordinates it resolves; a NaN coordinate keeps
                // the automatic value.
                GrapeCity.Drawing.Rectangle newRect = layout.Calculate(new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), chartSize));
                if (!double.IsNaN(newRect.X))
                    newBounds.X = newRect.X;
                if (!double.IsNaN(newRect.Y))
                    newBounds.Y = newRect.Y;
            }

            // The four checks shift the shape back inside the chart: with chart width 500 and
            // right edge 510 it moves 10 left; when it is larger than the chart the later checks
            // win.
            if (newBounds.Top < 0)
                newBounds.Offset(0, -newBounds.Top);

            if (newBounds.Bottom > chartSize.Height)
                newBounds.Offset(0, chartSize.Height - newBounds.Bottom);

            if (newBounds.Left < 0)
                newBounds.Offset(-newBounds.Left, 0);

            if (newBounds.Right > chartSize.Width)
                newBounds.Offset(chartSize.Width - newBounds.Right, 0);

            if (rotation != 0)
            {
                // Moves the rotated bounds by the same delta that moved the bounding box, so both
                // stay aligned.
                rotatedBounds.Offset(newBounds.X - baseRect.X, newBounds.Y - baseRect.Y);
                newBounds = rotatedBounds;
            }

            shape.BoundsCore = newBounds;

            return baseRect.Size;
        }

        internal virtual Size MeasureExtraShape(ChartPaintingContext context, IDrawingContext drawingContext, Size limitSize)
        {
            return Size.Empty;
        }

        /// <summary>
        /// Measures a possibly rotated shape within limitSize, stores its unrotated bounds at the
        /// origin, and returns the size of its rotated bounding box.
        /// </summary>
        internal static Size MeasureElement(ChartElementShape titleShape, IDrawingContext drawingContext, WorksheetDrawing drawing, Size limitSize)
        {
            double rotation = titleShape.Rotation;
            if (rotation != 0)
            {
                // A quarter turn swaps the limits, since the text's width runs along the available
                // height.
                if (rotation == 90 || rotation == -90)
                {
                    limitSize = new Size(limitSize.Height, limitSize.Width);
                }
                else
                {
                    double rad = GrapeCity.Drawing.GeometryHelper.ToRadians(rotation);
                    // Other angles limit text length by both directions: at 45 degrees with height
                    // 100 and width 200 the width limit becomes min(141.4, 282.8), that is 141.4.
                    limitSize = new Size(Math.Min(limitSize.Height / Math.Abs(Math.Sin(rad)), limitSize.Width / Math.Abs(Math.Cos(rad))), limitSize.Height);
                }
            }

            var titleSize = titleShape.GetAutoSize(drawingContext, drawing, limitSize);

            GrapeCity.Drawing.Rectangle titleShapeRect = new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), titleSize);

            // Height is clipped to the limit; the width from GetAutoSize is kept.
            if (titleShapeRect.Height > limitSize.Height)
            {
                titleShapeRect.Height = limitSize.Height;
            }

            titleShape.BoundsCore = titleShapeRect;

            if (rotation != 0)
            {
                // Rotates about the rectangle's center, then takes the bounding box of the corners
                // as the returned size.
                var points = GrapeCity.Drawing.GeometryHelper.Rotate(titleShapeRect, GrapeCity.Drawing.GeometryHelper.ToRadians(rotation), titleShapeRect.Width / 2, titleShapeRect.Height / 2);

                double x1; double x2; double y1; double y2;
                GrapeCity.Drawing.GeometryHelper.MinMax(points, out x1, out x2, out y1, out y2);
                titleShapeRect = new GrapeCity.Drawing.Rectangle(x1, y1, x2, y2);
            }

            return titleShapeRect.Size;
        }

        /// <summary>
        /// Builds a label rectangle from its anchor on the given side: Top ends at the anchor's Y,
        /// Bottom (default) starts there, Left ends at the anchor's X and Right starts there, with
        /// AlignOffset centering along the axis.
        /// </summary>
        private protected virtual GrapeCity.Drawing.Rectangle GetLabelRect(Position labelAnchorPosition, LabelShape labelShape, double majorTickX, double majorTickY)
        {
            var boundsCore = labelShape.BoundsCore;
            switch (labelAnchorPosition)
            {
                case Position.Top:
                    {
                        double x = majorTickX - labelShape.AlignOffset;
                        return new GrapeCity.Drawing.Rectangle(
                            x, majorTickY - boundsCore.Height,
                            x + boundsCore.Width, majorTickY);
                    }

                case Position.Left:
                    {
                        double y = majorTickY - labelShape.AlignOffset;
                        // For rotated labels on vertical axes the left edge of the rotated box,
                        // measured from an unrotated box at the origin, shifts the anchor so the
                        // rotated text lines up with the tick.
                        if (labelShape.Rotation != 0)
                        {
                            GrapeCity.Drawing.Rectangle r = labelShape.GetRotatedRectangle(new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), boundsCore.Size), labelShape.Rotation);
                            majorTickX += r.Left;
                        }
                        return new GrapeCity.Drawing.Rectangle(
                                majorTickX - boundsCore.Width, y,
                                majorTickX, y + boundsCore.Height);
                    }

                case Position.Right:
                    {
                        double y = majorTickY - labelShape.AlignOffset;
                        if (labelShape.Rotation != 0)
                        {
                            GrapeCity.Drawing.Rectangle r = labelShape.GetRotatedRectangle(new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), boundsCore.Size), labelShape.Rotation);
                            majorTickX -= r.Left;
                        }
                        return new GrapeCity.Drawing.Rectangle(
                            majorTickX, y,
                            majorTickX + boundsCore.Width, y + boundsCore.Height);
                    }

                default:
                    {
                        double x = majorTickX - labelShape.AlignOffset;
                        return new GrapeCity.Drawing.Rectangle(
                            x, majorTickY,
                            x + boundsCore.Width, majorTickY + boundsCore.Height);
                    }
            }
        }

        /// <summary>
        /// Sets TickSize from the measured "0" glyph and returns the line height; callers need it
        /// before Padding is meaningful.
        /// </summary>
        internal void EnsureTickSize(IDrawingContext context, out double lineHeight)
        {
            Size tickSize = this.GetAutoTickSize(context);
            TickSize = tickSize.Width;
            lineHeight = tickSize.Height;
        }

        /// <summary>
        /// Measures the label band: sets tick size, applies auto rotation or equal per-label space
        /// for category axes, measures each label level, records align offsets and returns the band
        /// size that is also stored in _textSize.
        /// </summary>
        internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize)
        {
            EnsureTickSize(context, out double lineHeight);

            var labelLayer = LabelShapeLayer;
            if (labelLayer != null && labelLayer._childShapes._size > 0)
            {
                var firstValueShape = GetFirstNonEmptyLabel(labelLayer);
                if (firstValueShape != null)
                {
                    if (firstValueShape._txBody != null && firstValueShape._txBody.BodyProperties != null)
                    {
                        var bp = firstValueShape._txBody.BodyProperties;
                        // The first non-empty label's top and bottom insets are added so line
                        // height matches a real label.
                        lineHeight += bp.InsetTop + bp.InsetBottom;
                    }
                }
            }

            if (PickUpChartElementShape(ChartElement.TickMarks) is AxisShape tickMarks)
            {
                // The tick-mark child shape paints with this axis' tick length.
                tickMarks.TickSize = TickSize;
            }

            Size autoSize = Size.Empty;

            int offsetCount = labelLayer?._childShapes._size ?? 0;
            Size limitAxisSize = initialSize;

            var pos = GetAxisPosition();

            if (offsetCount > 0)
            {
                // A negative interval means the interval is chosen automatically.
                bool showTickSkip = LabelInterval < 0;
                if (Axis is ICategoryAxis)
                {
                    // Auto rotation and thinning need at least two level-0 labels to compare.
                    if ((Axis.AutoLabelRotation || showTickSkip) && ShouldProcessAutoRotation())
                    {
                        ProcessAutoRotationAndLabelInterval(ref initialSize, lineHeight, context, drawing);
                    }
                    else if (pos == Position.Top || pos == Position.Left)
                    {
                        // Otherwise each label gets an equal share of the extent: 10 labels per
                        // level over 200 units gives 20 each; the per-level count uses integer
                        // division by LabelLevelCount.
                        initialSize = new Size(limitAxisSize.Width, limitAxisSize.Height / (offsetCount / LabelLevelCount));
                    }
                    else
                    {
                        double width = limitAxisSize.Width / (offsetCount / LabelLevelCount);
                        if (labelLayer != null && labelLayer._childShapes._size > 0)
                        {
                            var firstValueShape = GetFirstNonEmptyLabel(labelLayer);
                            if (firstValueShape != null)
                            {
                                double textRotation = (firstValueShape.RotatedLabelShape ?? firstValueShape).Rotation;
                                // Labels turned by an angle that is not a multiple of 90 may use
                                // the full width rather than one share.
                                if (textRotation % 90 != 0)
                                {
                                    width = limitAxisSize.Width;
                                }
                            }
                        }
                        initialSize = new Size(width, limitAxisSize.Height);
                    }
                }
                else if (showTickSkip)
                {
                    // Non-category axes do not thin labels, so an automatic interval becomes 1.
                    LabelInterval = 1;
                }

                // Gap between label levels, 2 units scaled by zoom and DPI.
                double levelPadding = 2 * context.ZoomScaleIncludeDpi();

                Size limitLabelSize = initialSize;
                if (LabelLevelCount > 1)
                {
                    if (pos == Position.Top || pos == Position.Left)
                    {
                        limitLabelSize.Height -= levelPadding;
                    }
                    else
                    {
                        limitLabelSize.Width -= levelPadding;
                    }
                }

                // Measures level 0 first; its size limits the space left for outer levels.
                autoSize = GetAutoSizeCore(context, drawing, limitLabelSize, 0, lineHeight);

                if (LabelLevelCount > 1)
                {
                    if (pos == Position.Top || pos == Position.Left)
                    {
                        double width = Math.Min(limitAxisSize.Height / (offsetCount / LabelLevelCount), initialSize.Height);
                        for (int level = 1; level < LabelLevelCount; level ++)
                        {
                            // Each outer level gets one category share minus the level gap across,
                            // and the room not used by previous levels the other way; its measured
                            // width is added to the total.
                            Size size = GetAutoSizeCore(context, drawing, new Size(width - levelPadding, limitAxisSize.Width - autoSize.Width), level, lineHeight);
                            autoSize.Width += size.Width;
                        }
                    }
                    else
                    {
                        double width = Math.Min(limitAxisSize.Width / (offsetCount / LabelLevelCount), initialSize.Width);
                        for (int level = 1; level < LabelLevelCount; level ++)
                        {
                            Size size = GetAutoSizeCore(context, drawing, new Size(width - levelPadding, limitAxisSize.Height - autoSize.Height), level, lineHeight);
                            autoSize.Height += size.Height;
                        }
                    }
                }
            }

            // The band adds one Padding per level to the measured extent: one level 14 high with
            // Padding 12 gives 26; a zero measurement leaves the band empty.
            if (pos == Position.Top || pos == Position.Left)
                _textSize = new Size(autoSize.Width == 0 ? 0 : autoSize.Width + LabelLevelCount * Padding, initialSize.Height);
            else
                _textSize = new Size(initialSize.Width, autoSize.Height == 0 ? 0 : autoSize.Height + LabelLevelCount * Padding);

            return _textSize;
        }

        /// <summary>
        /// Returns true as soon as a second non-empty level-0 label is found.
        /// </summary>
        internal bool ShouldProcessAutoRotation()
        {
            bool firstLabel = false;
            var labelLayer = LabelShapeLayer;
            if (labelLayer != null)
            {
                for (int i = 0, n = labelLayer.ChildCount; i < n; i++)
                {
                    var shape = (LabelShape)labelLayer.GetChildShape(i);
                    if (!ReferenceEquals(shape, LabelShape.Empty) && shape.Level == 0)
                    {
                        if (firstLabel)
                        {
                            return true;
                        }

                        firstLabel = true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For auto-rotated top or bottom axes, chooses between no rotation, -45 and -90 degrees,
        /// may thin labels, sets label sizes and stacks label levels; returns true when labels were
        /// laid out, and false when rotation was already decided or nothing was done.
        /// </summary>
        internal bool ProcessAutoRotationOrWrap(ChartPaintingContext context, IDrawingContext drawingContext, WorksheetDrawing drawing, ref Size axisSize)
        {
            Axis axis = this.Axis;
            EnsureTickSize(drawingContext, out double lineHeight);
            Chart ownerChart = _chartObject.PlotArea.GetChartFromAxis(axis);
            bool autoLabelRotation = axis.AutoLabelRotation && ownerChart.IsSupportedAutoLabelRotation(axis);
            bool showTickSkip = axis.TickLabelSkip <= 0;
            double rotation = autoLabelRotation ? 0 : axis.LabelRotation;
            int skip = 1;

            var labelLayer = LabelShapeLayer._childShapes;
            // Number of labels per level, assuming children are grouped in equal blocks per level.
            int count = labelLayer._size / LabelLevelCount;

            // Bounds of the label layer in absolute coordinates; only its X is used, as the left
            // of stacked level rows.
            GrapeCity.Drawing.Rectangle oldBoundsCore = context.PlotAreaRect.ApplyRelative(LabelShapeLayer.BoundsCore);
            oldBoundsCore.Location = default(GrapeCity.Drawing.Point);

            // Level gap rounded to whole units, 2 at normal zoom.
            int padding = (int)Math.Round(2 * drawingContext.ZoomScaleIncludeDpi(), MidpointRounding.AwayFromZero); //level padding
            int offsetCount = OnTickMark ? count : count + 1;
            if (autoLabelRotation)
            {
                Position position = Position;
                if (position == Position.Bottom || position == Position.Top)
                {
                    double width = axisSize.Width;
                    double height = axisSize.Height;

                    // Horizontal room per label; 300 wide with 60 labels and padding 2 leaves 3.
                    double labelWidth = width / count - padding;
                    double maxHeight = 0;

                    bool restart;
                    do
                    {
                        restart = false;
                        for (int t = 0; t < count; t++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[t];

                            if (ReferenceEquals(shape, LabelShape.Empty) || shape.Level != 0)
                                continue;

                            ChartElementShape rotatedLabelShape = shape.RotatedLabelShape;
                            // Labels that already carry a rotated copy keep that rotation; for
                            // quarter turns the interval is recomputed from how many lines fit,
                            // and no new layout is done.
                            if (rotatedLabelShape != null)
                            {
                                rotation = rotatedLabelShape.Rotation;
                                if (showTickSkip && rotation % 90 == 0)
                                {
                                    skip = (int)Math.Ceiling(offsetCount / Math.Floor(axisSize.Width / lineHeight));

                                    SetLabelInterval(skip);
                                }
                                return false;
                            }

                            double actualWidth = labelWidth;

                            if (LabelLevelCount > 1)
                            {
                                actualWidth -= padding;
                            }

                            // Measures the label unrotated in its slot to see whether it fits.
                            shape.AutoSizeText(true, new Size(-actualWidth, height + lineHeight), out Size labelSize, false, drawing);

                            if (labelSize.Width > labelWidth)
                            {
                                // Thickness of one rotated line plus gap; 45 degrees is used only
                                // for single-level labels whose diagonal thickness, xDiff times
                                // the square root of 2, still fits the slot.
                                double xDiff = lineHeight + padding;

                                bool useTropic = LabelLevelCount == 1 && xDiff * 1.41421356237 < labelWidth;

                                // When even a vertical line does not fit, labels are thinned: with
                                // width 300, count 60 and xDiff 14, 300/14 is about 21.4 and
                                // 60/21.4 rounds up to 3, keeping every third label and tripling
                                // the slot width.
                                if (!useTropic && showTickSkip && labelWidth < xDiff)
                                {
                                    skip = (int)Math.Ceiling(count / (width / xDiff));

                                    SetLabelInterval(skip);

                                    labelWidth *= skip;

                                    // Thinning is done once; the measuring pass restarts with the
                                    // wider slot unless only one label exists.
                                    showTickSkip = false;
                                    if (count != 1)
                                    {
                                        restart = true;
                                        break;
                                    }
                                    return false;
                                }

                                rotation = useTropic ? -45 : -90;

                                // A -45 degree label may grow to the larger of slot or band height
                                // times the square root of 2; a -90 degree label is limited by the
                                // band height.
                                actualWidth = useTropic ? Math.Max(labelWidth * Math.Sqrt(2), height * Math.Sqrt(2)) : height;

                                // Measures this label and every following level-0 label at the new
                                // rotation and keeps the largest size.
                                for (int s = t; s < count; s++)
                                {
                                    LabelShape shape2 = (LabelShape)labelLayer._innerArray[s];

                                    if (ReferenceEquals(shape2, LabelShape.Empty) || shape2.Level != 0)
                                    {
                                        continue;
                                    }

                                    shape2._shapeProperties = shape2._shapeProperties.Clone(false);
                                    shape2._shapeProperties._transform2D.Rotation = rotation;
                                    shape2.AutoSizeText(true, new Size(-actualWidth, height + lineHeight), out Size labelSize2, false, drawing);

                                    if (LabelLevelCount > 1) labelSize2.Width += padding;

                                    labelSize.Width = Math.Max(labelSize.Width, labelSize2.Width);
                                    labelSize.Height = Math.Max(labelSize.Height, labelSize2.Height);
                                }

                                if (!useTropic)
                                {
                                    // A -90 degree label cannot be thicker than its slot.
                                    if (labelSize.Height > labelWidth)
                                    {
                                        labelSize.Height = labelWidth;
                                    }
                                }


                                // The axis band becomes the rotated box of the largest label.
                                GrapeCity.Drawing.Rectangle rotatedRect = GetRotatedRectangle(new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), labelSize), rotation);
                                axisSize.Width = rotatedRect.Width;
                                axisSize.Height = rotatedRect.Height;
                                maxHeight = Math.Max(maxHeight, rotatedRect.Height);
                            }
                            else
                            {
                                // Unrotated labels only raise the band height to the tallest
                                // label.
                                maxHeight = Math.Max(maxHeight, labelSize.Height);
                                axisSize.Height = maxHeight;
                            }
                        }
                    } while (restart);

                    int startIndex = 0;
                    bool success = false;

                    // With a rotation chosen, every level-0 label is measured again, gets the
                    // rotation and unrotated bounds at the origin, and level 0 is then skipped in
                    // the stacking loop below.
                    if (rotation != 0)
                    {
                        double actualWidth = labelWidth;
                        if (rotation % 90 != 0)
                        {
                            actualWidth = Math.Max(labelWidth * Math.Sqrt(2), height * Math.Sqrt(2));
                        }
                        else
                        {
                            actualWidth = height;
                        }

                        for (int u = 0; u < count; u++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[u];
                            if (ReferenceEquals(shape, LabelShape.Empty) || shape.Level != 0)
                            {
                                continue;
                            }

                            shape.AutoSizeText(true, new Size(actualWidth, height + lineHeight), out Size labelSize, false, drawing);
                            shape._shapeProperties = shape._shapeProperties.Clone(false);
                            shape._shapeProperties._transform2D.Rotation = rotation;
                            shape.BoundsCore = new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), labelSize);
                            GrapeCity.Drawing.Rectangle rotatedRect = GetRotatedRectangle(new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), labelSize), rotation);
                            maxHeight = Math.Max(maxHeight, rotatedRect.Height);
                        }
                        success = true;
                        startIndex = 1;
                    }
                    else
                    {
                        maxHeight = 0;
                    }

                    // Stacks each remaining level below the previous one: a gap, then the row at
                    // maxHeight, then the row's tallest label; the child index t*count+u needs
                    // levels stored in blocks of count.
                    for (int t = startIndex; t < LabelLevelCount; t++)
                    {
                        maxHeight += padding;
                        double maxLabelSize = 0;
                        for (int u = 0; u < count; u++)
                        {
                            LabelShape shape = LabelShapeLayer.GetChildShape(t * count + u) as LabelShape;
                            if (ReferenceEquals(shape, LabelShape.Empty) || shape.Level != t)
                                continue;
                            shape.AutoSizeText(true, new Size(labelWidth, height + lineHeight), out Size labelSize2, false, drawing);
                            shape.BoundsCore = new GrapeCity.Drawing.Rectangle(oldBoundsCore.X, maxHeight, labelSize2.Width, labelSize2.Height + maxHeight);
                            // Centers the label on its anchor.
                            shape.AlignOffset = labelSize2.Width / 2;
                            maxLabelSize = Math.Max(labelSize2.Height, maxLabelSize);
                        }
                        success = true;
                        maxHeight += maxLabelSize;
                    }
                    return success;
                }
            }

            return false;
        }

        /// <summary>
        /// Measuring-time counterpart of ProcessAutoRotationOrWrap: picks a rotation or label
        /// interval, adjusts initSize to the size a label needs, and for rotated labels builds a
        /// layer of rotated copies added to this axis.
        /// </summary>
        private void ProcessAutoRotationAndLabelInterval(ref Size initSize, double lineHeight, IDrawingContext context, WorksheetDrawing drawing)
        {
            Axis axis = this.Axis;
            Chart ownerChart = _chartObject.PlotArea.GetChartFromAxis(axis);
            bool autoLabelRotation = axis.AutoLabelRotation && ownerChart.IsSupportedAutoLabelRotation(axis);
            bool showTickSkip = axis.TickLabelSkip <= 0;
            double rotation = autoLabelRotation ? 0 : axis.LabelRotation;
            int skip = 1;

            var labelLayer = LabelShapeLayer._childShapes;
            int count = labelLayer._size / LabelLevelCount;

            int padding = (int)Math.Round(2 * context.ZoomScaleIncludeDpi(), MidpointRounding.AwayFromZero); //level padding
            int offsetCount = OnTickMark ? count : count + 1;
            if (autoLabelRotation)
            {
                Position position = Position;
                if (position == Position.Bottom || position == Position.Top)
                {
                    double width = initSize.Width;
                    double height = initSize.Height;

                    double labelWidth = width / count - padding;
                    // With no room at all, every label is replaced by Empty and rotated copies are
                    // detached, so the axis shows no labels.
                    if (labelWidth < 0)
                    {
                        for (int ss = 0; ss < labelLayer._size; ss++)
                        {
                            LabelShape label = (LabelShape)labelLayer._innerArray[ss];
                            labelLayer._innerArray[ss] = LabelShape.Empty;
                            ChartElementShape rotatedShape = label.RotatedLabelShape;
                            if (rotatedShape != null)
                            {
                                rotatedShape.Parent.Remove(rotatedShape);
                            }
                        }
                        return;
                    }

                    bool restart;
                    do
                    {
                        restart = false;
                        for (int t = 0; t < count; t++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[t];

                            if (ReferenceEquals(shape, LabelShape.Empty) || shape.Level != 0)
                                continue;

                            double actualWidth = labelWidth;

                            if (LabelLevelCount > 1)
                            {
                                actualWidth -= padding;
                            }

                            // Keeps the measuring width at least 1.
                            actualWidth = Math.Max(1, actualWidth);

                            shape.AutoSizeText(true, new Size(-actualWidth, height + lineHeight), out Size labelSize, false, drawing);

                            if (labelSize.Width > labelWidth)
                            {
                                double xDiff = lineHeight + padding;

                                bool useTropic = LabelLevelCount == 1 && xDiff * 1.41421356237 < labelWidth;

                                if (!useTropic && showTickSkip && labelWidth < xDiff)
                                {
                                    skip = (int)Math.Ceiling(count / (width / xDiff));

                                    SetLabelInterval(skip);

                                    labelWidth *= skip;

                                    showTickSkip = false;
                                    // After thinning, count becomes the whole layer size before
                                    // the pass restarts.
                                    count = labelLayer._size;
                                    if (count != 1)
                                    {
                                        restart = true;
                                        break;
                                    }
                                    return;
                                }

                                rotation = useTropic ? -45 : -90;

                                actualWidth = useTropic ? Math.Max(labelWidth * Math.Sqrt(2), height * Math.Sqrt(2)) : height;

                                for (int s = t; s < count; s++)
                                {
                                    LabelShape shape2 = (LabelShape)labelLayer._innerArray[s];

                                    if (ReferenceEquals(shape2, LabelShape.Empty) || shape2.Level != 0)
                                    {
                                        continue;
                                    }

                                    shape2.AutoSizeText(true, new Size(-actualWidth, height + lineHeight), out Size labelSize2, false, drawing);

                                    if (LabelLevelCount > 1) labelSize2.Width += padding;

                                    labelSize.Width = Math.Max(labelSize.Width, labelSize2.Width);
                                    labelSize.Height = Math.Max(labelSize.Height, labelSize2.Height);
                                }
                                if (!useTropic)
                                {
                                    if (labelSize.Height > labelWidth)
                                    {
                                        labelSize.Height = labelWidth;
                                    }
                                }

                                // initSize takes the size of the largest rotated label; the width
                                // is kept above zero so later divisions by it stay finite.
                                initSize.Width = Math.Max(0.00001, labelSize.Width);

                                initSize.Height = labelSize.Height;
                                // The first label that overflows decides the rotation, so the scan
                                // stops here.
                                break;
                            }
                        }
                    } while (restart);

                    // Labels that fit unrotated get exactly one slot width.
                    if (rotation == 0)
                    {
                        initSize.Width = labelWidth;
                        return;
                    }

                    // Container for rotated copies of level-0 labels; the scan stops at the first
                    // label of a higher level, relying on level 0 coming first.
                    LabelShape parentShape = new LabelShape(null, null, ChartElement.Label);

                    offsetCount = labelLayer._size;
                    for (int s = 0; s < offsetCount; s++)
                    {
                        LabelShape shape = (LabelShape)labelLayer._innerArray[s];
                        if (shape.Level != 0)
                            break;

                        if (ReferenceEquals(shape, LabelShape.Empty)) continue;

                        shape.Owner = this;
                        shape.AddRotateShape(rotation, this);
                        parentShape.AddChild(shape.RotatedLabelShape);
                    }
                    parentShape.Owner = this;
                    parentShape.Selectable = true;
                    // Adding the container as a child makes the rotated copies part of this axis'
                    // drawing.
                    AddChild(parentShape);
                    return;
                }
                else
                {
                    double height = lineHeight + padding;

                    if (showTickSkip)
                    {
                        skip = initSize.Height < height ? 1 : (int)Math.Ceiling(offsetCount / (Math.Floor(initSize.Height / height)));

                        SetLabelInterval(skip);

                        offsetCount /= skip;
                    }

                    // Each label then gets the height divided among the shown labels minus the
                    // gap, at least one line: 200/10 - 2 is 18.
                    initSize.Height = Math.Max(initSize.Height / offsetCount - padding, height);
                     
                    return;
                }
            }

            int numOffsetElement = labelLayer._size;

            double sizeW, calcMaxSize;

            switch (Position)
            {
                case Position.Top:
                case Position.Bottom:
                    sizeW = 0;
                    // Manual rotation on horizontal axes: slot width minus gap, so 400 wide with
                    // 10 labels gives 38.
                    calcMaxSize = initSize.Width / count - padding;
                    if (rotation == 0)
                    {

                        for (int r = 0; r < numOffsetElement; r++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[r];

                            if (ReferenceEquals(shape, LabelShape.Empty))
                                continue;

                            // Unrotated labels are measured with an effectively unlimited height,
                            // and the widest one becomes the needed width.
                            shape.AutoSizeText(true, new Size(calcMaxSize, 10000), out Size labelSize2, false, drawing, true);

                            sizeW = Math.Max(sizeW, labelSize2.Width);
                        }

                        initSize.Width = sizeW;
                    }
                    else if (rotation == 90 || rotation == -90)
                    {
                        for (int r = 0; r < numOffsetElement; r++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[r];

                            if (ReferenceEquals(shape, LabelShape.Empty))
                                continue;

                            ChartElementShape rotatedLabelShape = shape.RotatedLabelShape;

                            if (rotatedLabelShape == null || ReferenceEquals(rotatedLabelShape, LabelShape.Empty))
                                continue;

                            // Quarter-turned labels are measured against the band height, and
                            // their height becomes the band's cross size, swapping width and
                            // height of initSize.
                            rotatedLabelShape.AutoSizeText(true, new Size(-initSize.Height, 10000), out Size labelSize2, false, drawing, true);

                            sizeW = Math.Max(sizeW, labelSize2.Height);
                        }
                        initSize.Width = initSize.Height;
                        initSize.Height = sizeW;
                    }
                    else
                    {
                        // At other angles only the slot's share perpendicular to the text counts,
                        // and each label is taken as one line.
                        calcMaxSize *= Math.Abs(Math.Sin(GrapeCity.Drawing.GeometryHelper.ToRadians(rotation)));

                        sizeW = lineHeight;
                        initSize.Height = lineHeight;
                    }

                    if (showTickSkip && sizeW > calcMaxSize)
                    {
                        // Interval is how many slots one label needs: a widest label of 90 in
                        // slots of 38 gives 3.
                        skip = (int)Math.Ceiling(sizeW / calcMaxSize);

                        SetLabelInterval(skip);
                    }

                    break;

                case Position.Right:
                case Position.Left:
                    // Vertical axes split the height among labels, minus the gap when there are
                    // several levels.
                    double sizeH = initSize.Height / count;
                    if (LabelLevelCount > 1)
                    {
                        sizeH -= padding;
                    }

                    double sizeT = 0;
                    if (rotation == 0)
                    {
                        double height = lineHeight;
                        if (LabelLevelCount > 1)
                        {
                            height += padding;
                        }
                        if (showTickSkip)
                        {
                            // Unrotated labels: interval from how many lines fit, a line being one
                            // line height plus a gap on multi-level axes; a band shorter than one
                            // line keeps interval 1.
                            skip = initSize.Height < height ? 1 : (int)Math.Ceiling(count / (Math.Floor(initSize.Height / height)));

                            SetLabelInterval(skip);
                        }

                        initSize.Height = Math.Max(sizeH, height);
                        return;
                    }
                    else if (rotation == 90 || rotation == -90)
                    {
                        for (int r = 0; r < numOffsetElement; r++)
                        {
                            LabelShape shape = (LabelShape)labelLayer._innerArray[r];

                            ChartElementShape rotatedLabelShape = shape.RotatedLabelShape;

                            if (rotatedLabelShape == null || ReferenceEquals(rotatedLabelShape, LabelShape.Empty))
                                continue;

                            // Quarter-turned labels are measured against one label's share of the
                            // height, and the widest becomes the band width.
                            rotatedLabelShape.AutoSizeText(true, new Size(-sizeH, 10000), out Size labelSize2, false, drawing, true);

                            sizeT = Math.Max(sizeT, labelSize2.Width);
                        }

                        initSize.Height = initSize.Width;
                        initSize.Width = sizeT;
                    }
                    else
                    {
                        // At other angles the per-label height is scaled by the cosine, at least
                        // one line; sizeT stays 0 here, so no interval is set.
                        sizeH *= Math.Abs(Math.Cos(GrapeCity.Drawing.GeometryHelper.ToRadians(rotation)));
                        initSize.Height = Math.Max(sizeH, lineHeight);
                    }

                    if (showTickSkip && sizeH < sizeT)
                    {
                        skip = (int)Math.Ceiling((sizeT) / sizeH);

                        SetLabelInterval(skip);
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps index 0 and every interval-th level-0 label, replacing the rest with Empty and
        /// detaching their rotated copies; interval 3 keeps 0, 3, 6 and so on, and intervals up to
        /// 1 change nothing.
        /// </summary>
        private void SetLabelInterval(int interval)
        {
            if (interval > 1)
            {
                var labelLayer = LabelShapeLayer._childShapes;
                var innerArray = labelLayer._innerArray;
                for (int i = 1, n = labelLayer._size; i < n; i++)
                {
                    LabelShape shape = (LabelShape)innerArray[i];
                    // Stops at the first label of a higher level, so only the leading block of
                    // level-0 labels is thinned.
                    if (shape.Level != 0)
                    {
                        break;
                    }
                    if (i % interval != 0)
                    {
                        innerArray[i] = LabelShape.Empty;
                        var rotateShape = shape.RotatedLabelShape;
                        if (rotateShape != null)
                        {
                            rotateShape.Parent.Remove(rotateShape);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can report another side for measuring.
        /// </summary>
        protected virtual Position GetAxisPosition()
        {
            return _axisPosition;
        }

        /// <summary>
        /// Measures every label of one level within limitLabelSize, storing each label's bounds and
        /// align offset, and returns the largest width and height used; it also sets the begin and
        /// end align offsets when labels sit on tick marks.
        /// </summary>
        private protected Size GetAutoSizeCore(IDrawingContext context, WorksheetDrawing drawing, Size limitLabelSize, int level, double lineHeight)
        {
            double outUsedW = 0;
            double outUsedH = 0;

            var labelLayer = LabelShapeLayer;
            int offsetCount = labelLayer._childShapes._size;

            if (offsetCount > 0)
            {
                bool onTickMarkLabel = OnTickMark;
                int lastOffsetElement = offsetCount - 1;
                Position position = GetAxisPosition();
                double rotation = 0;

                // Vertical axes center labels using the height instead of the width.
                bool needSwap = position == Position.Left || position == Position.Right;

                for (int i = 0; i <= lastOffsetElement; i++)
                {
                    LabelShape labelShape = (LabelShape)labelLayer._childShapes._innerArray[i];

                    if (!ReferenceEquals(labelShape, LabelShape.Empty) && labelShape.Level == level)
                    {
                        bool firstLevel = labelShape.Level == 0;

                        // Level-0 labels use their text rotation, higher levels the shape
                        // rotation.
                        rotation = firstLevel ? labelShape.TextRotation : labelShape.Rotation;

                        // A higher-level label spans ExtendCount + 1 categories, so its width
                        // limit grows by that factor.
                        Size limitSize = firstLevel ? limitLabelSize : new Size(limitLabelSize.Width * (labelShape.ExtendCount + 1), limitLabelSize.Height);
                        ChartElementShape textShape = labelShape.RotatedLabelShape ?? labelShape;
                        GrapeCity.Drawing.TextBodyProperties bodyProperties = textShape._txBody?.BodyProperties;

                        textShape.AutoSizeText(context, true, new Size(limitSize.Width, limitSize.Height), out Size outRect, false, drawing, bodyProperties != null && bodyProperties.WrapText);
                        outRect.Width = Math.Min(limitSize.Width, outRect.Width);

                        // Text taller than allowed is cut to whole lines: with 30 units and line
                        // height 12 it keeps 2 lines, 24 high.
                        if (outRect.Height > limitSize.Height)
                        {
                            int lineCount = Math.Max(1, (int)(limitSize.Height / lineHeight));
                            // When only one line fits, the label is switched to an unwrapped,
                            // left-aligned, clipped line with ellipses and measured again; these
                            // settings stay on the label's body properties.
                            if (lineCount == 1)
                            {
                                if (bodyProperties != null)
                                {
                                    bodyProperties.HorizontalOverflow = GrapeCity.Drawing.TextOverflowType.Ellipsis;
                                    bodyProperties.VerticalOverflow = GrapeCity.Drawing.TextOverflowType.Ellipsis;
                                    bodyProperties.VerticalAnchor = VerticalAnchor.Middle;
                                    bodyProperties.HorizontalCenter = false;
                                    bodyProperties.WrapText = false;
                                }
                                textShape._txBody?.SetAlignment(GrapeCity.Drawing.TextAlign.Left, VerticalAlignment.Center);
                                textShape.ClipToBounds = true;
                                textShape.AutoSizeText(context, true, new Size(limitSize.Width, limitSize.Height), out outRect, false, drawing, false);
                                outRect.Width = Math.Min(limitSize.Width, outRect.Width);
                            }
                            else
                            {
                                textShape._txBody.BodyProperties.VerticalAnchor = VerticalAnchor.Top;
                            }
                            outRect.Height = lineCount * lineHeight;
                        }

                        GrapeCity.Drawing.Rectangle ret = new GrapeCity.Drawing.Rectangle(0, 0, outRect.Width, outRect.Height);
                        if (rotation != 0)
                        {
                            // Rotated labels take the bounding box of their turned corners as
                            // their used size.
                            GrapeCity.Drawing.Point[] points = GrapeCity.Drawing.GeometryHelper.Rotate(ret, GrapeCity.Drawing.GeometryHelper.ToRadians(rotation));
                            double minX, maxX, minY, maxY;
                            GrapeCity.Drawing.GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);
                            if (firstLevel)
                            {
                                labelShape.SetRotatedRect(outRect, minX, minY, maxX, maxY);
                            }
                            else
                            {
                                labelShape.BoundsCore = ret;
                            }
                            outUsedW = Math.Max(outUsedW, maxX - minX);
                            outUsedH = Math.Max(outUsedH, maxY - minY);
                            int dir;
                            bool verticalAxis;
                            switch (Position)
                            {
                                case Position.Left:
                                    dir = -1;
                                    verticalAxis = true;
                                    break;
                                case Position.Right:
                                    dir = 1;
                                    verticalAxis = true;
                                    break;
                                case Position.Top:
                                    dir = 1;
                                    verticalAxis = false;
                                    break;
                                default:
                                    dir = -1;
                                    verticalAxis = false;
                                    break;
                            }
                            // On vertical axes a quarter-turned label is centered by half its
                            // extent.
                            if (verticalAxis && (rotation == 90 || rotation == -90))
                            {
                                labelShape.AlignOffset = firstLevel ? (maxY - minY) / 2 : (maxX - minX) / 2;
                            }
                            else if (!verticalAxis)
                            {
                                // On horizontal axes the offset is the distance from the midpoint
                                // of the corners at indices 3 and 0 to the box's right or left
                                // edge, depending on the sign of rotation times the side
                                // direction.
                                GrapeCity.Drawing.Point pt1 = points[3];
                                GrapeCity.Drawing.Point pt2 = points[0];
                                labelShape.AlignOffset = rotation * dir > 0 ? maxX - (pt2.X + pt1.X) / 2 : (pt2.X + pt1.X) / 2 - minX;
                            }
                            else
                            {
                                GrapeCity.Drawing.Point pt1 = points[1];
                                GrapeCity.Drawing.Point pt2 = points[2];
                                labelShape.AlignOffset = dir == 1 ? maxY - (pt2.Y + pt1.Y) / 2 : (pt2.Y + pt1.Y) / 2 - minY;
                            }
                        }
                        else
                        {
                            labelShape.BoundsCore = ret;
                            // Unrotated labels are centered: half the height on vertical axes,
                            // half the width on horizontal ones.
                            labelShape.AlignOffset = needSwap ? ret.Height / 2 : ret.Width / 2;
                            outUsedW = Math.Max(outUsedW, outRect.Width);
                            outUsedH = Math.Max(outUsedH, outRect.Height);
                        }
                    }
                }
                int startLabelShape;
                int endLabelShape;
                // For a vertical axis that is not reversed, or a reversed horizontal one, the
                // first label along the axis is the last child.
                if (Axis.ReverseOrder ^ (Position == Position.Left || Position == Position.Right))
                {
                    startLabelShape = lastOffsetElement;
                    endLabelShape = 0;
                }
                else
                {
                    startLabelShape = 0;
                    endLabelShape = lastOffsetElement;
                }
                // Align offsets only matter when labels sit on tick marks; they are copied to the
                // tick-mark shape so it paints over the same range.
                if (onTickMarkLabel)
                {
                    AlignOffsetBegin = CalculateAlignOffsetBegin((LabelShape)labelLayer._childShapes._innerArray[startLabelShape], position);
                    AlignOffsetEnd = CalculateAlignOffsetEnd((LabelShape)labelLayer._childShapes._innerArray[endLabelShape], position, rotation);

                    var tickMark = PickUpChartElementShape(ChartElement.TickMarks) as AxisShape;
                    if (tickMark != null)
                    {
                        tickMark.AlignOffsetBegin = AlignOffsetBegin;
                        tickMark.AlignOffsetEnd = AlignOffsetEnd;
                    }
                }
            }

            return new Size(outUsedW, outUsedH);
        }

        /// <summary>
        /// Start overhang of the first label: for Top the label width minus its offset, otherwise
        /// minus its offset, so an offset of 20 gives -20.
        /// </summary>
        private protected virtual double CalculateAlignOffsetBegin(LabelShape beginLabelShape, Position axisPosition)
        {
            if (axisPosition == Position.Top)
            {
                return -beginLabelShape.Width + beginLabelShape.AlignOffset;
            }
            return -beginLabelShape.AlignOffset;
        }

        /// <summary>
        /// End overhang of the last label: remaining height on Left, remaining width on Bottom and
        /// on rotated Right labels, otherwise the offset itself.
        /// </summary>
        private protected virtual double CalculateAlignOffsetEnd(LabelShape endLabelShape, Position axisPosition, double rotation)
        {
            switch (axisPosition)
            {
                case Position.Left:
                    return endLabelShape.BoundsCore.Height - endLabelShape.AlignOffset;
                case Position.Right when rotation != 0:
                case Position.Bottom:
                    return endLabelShape.BoundsCore.Width - endLabelShape.AlignOffset;
            }
            return endLabelShape.AlignOffset;
        }


        /// <summary>
        /// Returns the first child that is not the shared Empty label, or null when all are Empty.
        /// </summary>
        private static LabelShape GetFirstNonEmptyLabel(GrapeCity.Spreadsheet.Drawing.Shape labelShapeLayer)
        {
            var shapes = labelShapeLayer._childShapes._innerArray;
            for (int i = 0, n = labelShapeLayer._childShapes._size; i < n; i++)
            {
                var labelShape = shapes[i];
                if (!ReferenceEquals(labelShape, LabelShape.Empty))
                    return (LabelShape)(object)labelShape;
            }
            return null;
        }

        /// <summary>
        /// Picks the font used to measure tick size: the first non-empty label's format, else the
        /// axis text format's first paragraph merged with its end-paragraph format, else the
        /// workbook default font.
        /// </summary>
        private Size GetAutoTickSize(IDrawingContext context)
        {
            GrapeCity.Drawing.TextDocument document = Axis.TextFormat;

            GrapeCity.Drawing.TextFormat defaultFormat;
            var labelLayer = LabelShapeLayer;
            if (labelLayer != null && labelLayer._childShapes._size > 0)
            {
                var firstValueShape = GetFirstNonEmptyLabel(labelLayer);
                if (firstValueShape != null)
                {
                    defaultFormat = firstValueShape.DefaultFormat;
                    return GetAutoTickSize(context, defaultFormat);
                }
            }

            if (document != null)
            {
                var p = document[0];
                defaultFormat = p.DefaultFormat;
                if (p.DefaultFormat == null)
                {
                    defaultFormat = p.EndParagraphFormat;
                }
                else
                {
                    var endFormat = p.EndParagraphFormat;
                    if (endFormat != null)
                    {
                        // Works on a clone so updating it with the end-paragraph format leaves the
                        // axis document's format unchanged.
                        defaultFormat = defaultFormat.Clone(true);
                        defaultFormat.Update(endFormat);
                    }
                }
            }
            else
            {
                defaultFormat = ShapeProperties.GetDefaultFont(context.Workbook, _shapeProperties);
            }

            return GetAutoTickSize(context, defaultFormat);
        }

        /// <summary>
        /// Measures a single "0" with zero insets; half its width is the tick length and its height
        /// the line height, so a glyph 7 by 15 gives 3.5 and 15.
        /// </summary>
        internal static Size GetAutoTickSize(IDrawingContext context, TextFormat txFormat)
        {
            var tmp = new TextDocument("", false);

            var p = tmp.CreateParagraph(false);
            p.DefaultFormat = txFormat;
            tmp.AddParagraph(p);
            tmp.Text = "0";
            tmp.BodyProperties = new GrapeCity.Drawing.TextBodyProperties() { InsetLeft = 0, InsetTop = 0, InsetRight = 0, InsetBottom = 0 };

            var outSize = context.MeasureText(tmp, txFormat, new Size(-10000, -10000), true);
            return new Size(outSize.Width * MAJOR_TICK_LENGTH, outSize.Height);
        }

        /// <summary>
        /// Lets subclasses reach the base drawing without the axis line and tick painting added by
        /// the override below.
        /// </summary>
        private protected IVisualShape DrawShapeCore(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            return base.DrawShape(workbook, drawingContext, shapeSize);
        }

        /// <summary>
        /// Draws the base shape, then adds the axis line, or for tick-mark and gridline shapes the
        /// tick or gridline lines, to its geometry when there is something visible to paint.
        /// </summary>
        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            var shape = DrawShapeCore(workbook, drawingContext, shapeSize);

            if (shape == null)
                return null;

            if (_shapeProperties == null)
                return shape;

            bool gridLine = IsGridLine;

            // Gridlines draw regardless of the line properties; other shapes need a visible line
            // with a non-empty brush.
            Pen line = gridLine ? null : _shapeProperties._lineProperties;
            if (gridLine || (line != null && line.Visible && line.Brush != GrapeCity.Drawing.Brush.Empty))
            {
                var geometry = shape.CreateGeometry(true);
                bool tickMark = IsTickMark;
                double[] offsets = null;
                int LabelLevelCount = this.LabelLevelCount;
                // Multi-level separators are drawn only by tick-mark shapes of subclasses that
                // support them, with more than one level.
                bool multi = tickMark && CanPaintMultiLevel && LabelLevelCount > 1;
                if (multi)
                {
                    offsets = GetMultiLevelLabelOffsets(shapeSize);
                }

                switch (Position)
                {
                    case Position.Left:
                        {
                            // Gridlines span the full width from 0; an axis line or tick mark base
                            // sits at the right edge.
                            double x = gridLine ? 0 : shapeSize.Width;
                            double x2 = shapeSize.Width;
                            // Vertical range is trimmed by the align offsets, so labels
                            // overhanging the axis ends are covered.
                            double y = -AlignOffsetBegin;
                            double y2 = shapeSize.Height - AlignOffsetEnd;
                            var clipRect = new GrapeCity.Drawing.Rectangle(x, y, x2, y2);
                            if (gridLine || tickMark)
                            {
                                if (_majorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, true, gridLine, !OnTickMark, _majorTickMark);
                                if (_minorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, false, gridLine, !OnTickMark, _minorTickMark);
                                if (multi) PaintTickMarksMultiLevel(workbook, geometry, offsets, shapeSize);
                            }
                            else
                            {
                                DrawLineOverTickMark(geometry, x, y, x2, y2, clipRect);
                            }
                        }
                        break;

                    case Position.Right:
                        {
                            // On the right side the base is at X 0; gridlines reach across to the
                            // full width.
                            double x = 0, x2 = gridLine ? shapeSize.Width : 0;
                            double y = -AlignOffsetBegin;
                            double y2 = shapeSize.Height - AlignOffsetEnd;
                            GrapeCity.Drawing.Rectangle clipRect = new GrapeCity.Drawing.Rectangle(x, y, x2, y2);
                            if (gridLine || tickMark)
                            {
                                if (_majorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, true, gridLine, !OnTickMark, _majorTickMark);
                                if (_minorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, false, gridLine, !OnTickMark, _minorTickMark);
                                if (multi) PaintTickMarksMultiLevel(workbook, geometry, offsets, shapeSize);
                            }
                            else
                            {
                                DrawLineOverTickMark(geometry, x, y, x2, y2, clipRect);
                            }
                        }
                        break;

                    default:
                        {
                            double y, y2;
                            if (Position == Position.Bottom)
                            {
                                y = 0;
                                y2 = gridLine ? shapeSize.Height : 0;
                            }
                            else
                            {
                                y = gridLine ? 0 : shapeSize.Height;
                                y2 = shapeSize.Height;
                            }
                            double x, x2;
                            // A horizontally flipped axis swaps which end each align offset trims;
                            // without flip, a begin offset of -20 and an end offset of 20 give the
                            // range 20 to width - 20.
                            if (HorizontalFlip)
                            {
                                x = AlignOffsetEnd;
                                x2 = shapeSize.Width + AlignOffsetBegin;
                            }
                            else
                            {
                                x = -AlignOffsetBegin;
                                x2 = shapeSize.Width - AlignOffsetEnd;
                            }
                            var clipRect = new GrapeCity.Drawing.Rectangle(x, y, x2, y2);
                            if (gridLine || tickMark)
                            {
                                if (_majorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, true, gridLine, !OnTickMark, _majorTickMark);
                                if (_minorTickMark != TickMark.None)
                                    PaintTickMarks(workbook, geometry, x, y, x2, y2, false, gridLine, !OnTickMark, _minorTickMark);
                                if (multi)
                                    PaintTickMarksMultiLevel(workbook, geometry, offsets, shapeSize);
                            }
                            else
                            {
                                DrawLineOverTickMark(geometry, x, y, x2, y2, clipRect);
                            }
                        }
                        break;
                }
            }
            return shape;
        }

        /// <summary>
        /// Returns, per label level, the cumulative distance from the axis to the outer edge of
        /// that level: the largest label extent plus Padding, added to all inner levels; extents 14
        /// and 20 with Padding 12 give 26 and 58.
        /// </summary>
        internal double[] GetMultiLevelLabelOffsets(Size shapeSize)
        {
            int levelCount = LabelLevelCount;
            double[] levelsOffset = new double[levelCount];
            var position = GetLabelPaintingPosition();
            bool vertical = (position == Position.Left || position == Position.Right);
            var labelLayer = LabelShapeLayer;
            GrapeCity.Drawing.Rectangle plotRect = new GrapeCity.Drawing.Rectangle(default(GrapeCity.Drawing.Point), shapeSize);

            for (int i = 0, n = labelLayer.ChildCount; i < n; i++)
            {
                var label = (LabelShape)labelLayer.GetChildShape(i);
                if (ReferenceEquals(label, LabelShape.Empty))
                    continue;
                var size = label.GetRotatedRectangle(plotRect.ApplyRelative(label.BoundsCore), label.Rotation);
                levelsOffset[label.Level] = Math.Max(levelsOffset[label.Level], vertical ? size.Width : size.Height);
            }

            for (int i = 0; i < levelCount; i++)
            {
                levelsOffset[i] += Padding;
                if (i > 0)
                    levelsOffset[i] += levelsOffset[i - 1];
            }
            return levelsOffset;
        }

        /// <summary>
        /// Computes the separator segment for a category boundary: its fraction along the axis,
        /// flipped when reversed and rounded to 7 digits, then the part spanning levels level1 to
        /// level2.
        /// </summary>
        private TupleCore<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point> GetLineMultiLevel(Position pos, double[] levelsOffset, int level1, int level2, int index,
              int start, int end, double delta, bool reverseOrder, double x, double y, double x2, double y2)
        {
            double dVal = Math.Round(reverseOrder ? 1 - (((index) - start) / (double)delta) : ((index) - start) / (double)delta, 7);

            if (pos == Position.Top || pos == Position.Left)
            {
                // Top and Left positions place the boundary along Y counted from the bottom, the
                // others along X.
                double yTemp = y + ((y2 - y) * (1 - dVal));
                GetLabelBoundMultiLevel(pos, levelsOffset, level1, level2, x, yTemp, x2, yTemp, out double x1Label, out double y1Label, out double x2Label, out double y2Label);
                return new TupleCore<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>(new GrapeCity.Drawing.Point(x1Label, y1Label), new GrapeCity.Drawing.Point(x2Label, y2Label));
            }
            else
            {
                double xTemp = x + ((x2 - x) * dVal);
                GetLabelBoundMultiLevel(pos, levelsOffset, level1, level2, xTemp, y, xTemp, y2, out double x1Label, out double y1Label, out double x2Label, out double y2Label);
                return new TupleCore<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>(new GrapeCity.Drawing.Point(x1Label, y1Label), new GrapeCity.Drawing.Point(x2Label, y2Label));
            }
        }

        /// <summary>
        /// Returns the segment crossing the label bands between level1's outer edge (or the axis
        /// when level1 is negative) and level2's outer edge, anchored on the outermost band; with
        /// offsets 26 and 58 on the left starting at X 0, levels 0 to 1 give X 26 to 58.
        /// </summary>
        private void GetLabelBoundMultiLevel(Position pos, double[] levelsOffset, int level1, int level2, double x, double y, double x2, double y2, out double labelX, out double labelY, out double labelX2, out double labelY2)
        {
            switch (pos)
            {
                case Position.Left:
                    {
                        x2 = x + levelsOffset[levelsOffset.Length - 1];
                        labelX = x2 - levelsOffset[level2];
                        labelX2 = level1 < 0 ? x2 : x2 - levelsOffset[level1];
                        labelY = y;
                        labelY2 = y2;
                        break;
                    }

                case Position.Right:
                    {
                        x = x2 - levelsOffset[levelsOffset.Length - 1];
                        labelX = level1 < 0 ? x : x + levelsOffset[level1];
                        labelX2 = x + levelsOffset[level2];
                        labelY = y;
                        labelY2 = y2;

                        break;
                    }

                case Position.Top:
                    {
                        y2 = y + levelsOffset[levelsOffset.Length - 1];
                        labelY = y2 - levelsOffset[level2];
                        labelY2 = level1 < 0 ? y2 : y2 - levelsOffset[level1];

                        labelX = x;
                        labelX2 = x2;
                        break;
                    }
                default:
                    {
                        y = y2 - levelsOffset[levelsOffset.Length - 1];
                        labelY = level1 < 0 ? y : y + levelsOffset[level1];
                        labelY2 = y + levelsOffset[level2];

                        labelX = x;
                        labelX2 = x2;
                        break;
                    }
            }
        }

        /// <summary>
        /// Paints level-0 tick marks into the first label band, in the opposite direction to the
        /// axis' major marks, then each group separator line.
        /// </summary>
        private void PaintTickMarksMultiLevel(Workbook workbook, IGeometry geometry, double[] levelsOffset, Size shapeSize)
        {
            double x = 0, y = 0;
            double x2 = shapeSize.Width;
            double y2 = shapeSize.Height;

            if (_majorTickMark != TickMark.None)
            {
                GetLabelBoundMultiLevel(GetLabelPaintingPosition(), levelsOffset, -1, 0, x, y, x2, y2, out double x1, out double y1, out double x2Outside, out double y2Outside);
                // Passing betweenTickMarks true puts these marks at category boundaries.
                PaintTickMarks(workbook, geometry, x1, y1, x2Outside, y2Outside, true, false, true, (_majorTickMark == TickMark.Inside) ? TickMark.Outside : TickMark.Inside);
            }

            foreach (var line in GetMultiLevelTickMarkLines(workbook, levelsOffset, x, y, x2, y2, Axis.ReverseOrder))
            {
                GrapeCity.Spreadsheet.Helpers.DrawingHelper.DrawLine(geometry, line.Item1, line.Item2);
            }
        }

        /// <summary>
        /// Lazily yields separator lines for every category group of each label level above 0, from
        /// the outermost level inward.
        /// </summary>
        internal IEnumerable<TupleCore<GrapeCity.Drawing.Point, GrapeCity.Drawing.Point>> GetMultiLevelTickMarkLines(Workbook workbook, double[] levelsOffset, double x, double y, double x2, double y2, bool reverseOrder)
        {
            var axisLayout = _axisLayout;
            Axis axis = this.Axis;
            int end = axis.GetMajorPaintMax(workbook, axisLayout, true);

            int tickSkip = Math.Max(1, this.Axis.TickMarkSkip);
            int start = 0;
            // One more than Delta, since separators sit on boundaries between categories.
            double delta = _axisLayout.Delta(workbook) + 1;
            AdjustDisplayTickMarks(start, ref end, ref delta);
            Chart ownerChart = _chartObject.PlotArea.GetChartFromAxis(axis);
            var series = ownerChart[0];
            // Category values come from the first series of the owning chart.
            var axisDataSource = series.GetCategoryAxisSource(ownerChart, false, false, true);
            int dataCount = axisDataSource.Count;
            Position pos = GetLabelPaintingPosition();
            if (tickSkip == 1)
            {
                // Sorted positions where groups start, seeded with the category count as an end
                // sentinel; it persists across levels, so outer-level boundaries also split inner
                // levels.
                GrapeCity.CalcEngine.DynamicArray<int> splitPos = new GrapeCity.CalcEngine.DynamicArray<int>(new int[] { dataCount });

                for (int level = axisLayout.LabelLevelCount - 1; level > 0; level--)
                {
                    // With no major marks, the innermost separators reach all the way to the axis.
                    int startLevel = (_majorTickMark == TickMark.None && level == 1) ? -1 : level - 1;
                    // Scans categories from the end; a non-empty value begins a group and is
                    // inserted, and a line is drawn at the next split, which is where that group
                    // ends.
                    for (int i = end; i >= start; i--)
                    {
                        int offset = i;

                        if (i < dataCount)
                        {
                            var value = axisDataSource.GetValue(i, level);
                            int pos2 = splitPos.BinarySearch(i);
                            bool isEmptyCategory = (value == null || (value is string strValue && string.IsNullOrEmpty(strValue)));
                            if (pos2 < 0)
                            {
                                // Empty categories that are not yet a split continue the previous
                                // group, except category 0.
                                if (isEmptyCategory && i != 0)
                                    continue;

                                pos2 = ~pos2;

                                splitPos.Insert(pos2, i);
                            }

                            offset = splitPos._innerArray[pos2 + 1];

                            // Boundaries at or beyond the last category are left out here.
                            if (offset >= dataCount)
                                continue;
                        }

                        yield return GetLineMultiLevel(pos, levelsOffset, startLevel, level, offset, start, end, delta, reverseOrder, x, y, x2, y2);
                    }

                    // Every level also gets a line at the axis start.
                    yield return GetLineMultiLevel(pos, levelsOffset, startLevel, level, start, start, end, delta, reverseOrder, x, y, x2, y2);
                }
            }
            else//tickSkip > 1
            {
                // Marks each category that has text on any level above 0, to decide where inner
                // levels may end a group when skipping.
                System.Collections.BitArray containTexts = new System.Collections.BitArray(dataCount);

                for (int i = 0; i < dataCount; i++)
                {
                    for (int level = axisLayout.LabelLevelCount - 1; level > 0; level--)
                    {
                        if ((axisDataSource.GetValue(i, level) is string strValue) && !String.IsNullOrEmpty(strValue))
                        {
                            containTexts.Set(i, true);
                            break;
                        }
                    }
                }
                for (int level = axisLayout.LabelLevelCount - 1; level > 0; level--)
                {
                    int startLevel = (_majorTickMark == TickMark.None && level == 1) ? -1 : level - 1;
                    int skipCount = 0;
                    yield return GetLineMultiLevel(pos, levelsOffset, startLevel, level, start, start, end, delta, reverseOrder, x, y, x2, y2);
                    // Counts boundaries and draws one every tickSkip boundaries; a boundary whose
                    // category holds no text is passed over without advancing the counter.
                    for (int i = start + 1, lastSkip = tickSkip - 1; i <= end; i++)
                    {
                        int index = i - 1;
                        if (index < dataCount)
                        {
                            if (skipCount == 1)
                            {
                                if (level == axisLayout.LabelLevelCount - 1)
                                {
                                    var value = axisDataSource.GetValue(index, level);
                                    if (value == null || (value is string strValue && string.IsNullOrEmpty(strValue)))
                                        continue;
                                }
                                else
                                {
                                    if (!containTexts.Get(index))
                                        continue;
                                }
                            }
                        }
                        if (skipCount == lastSkip)
                            skipCount = 0;
                        else
                        {
                            skipCount++;
                            continue;
                        }

                        yield return GetLineMultiLevel(pos, levelsOffset, startLevel, level, i, start, end, delta, reverseOrder, x, y, x2, y2);
                    }
                }
            }
            yield break;
        }
        /// <summary>
        /// Draws major or minor tick marks or gridlines between the given corner points, one per
        /// scale value, positioned by its fraction of the axis range and dropped when outside
        /// clipRect.
        /// </summary>
        internal void PaintTickMarks(Workbook workbook, IGeometry geometry, GrapeCity.Drawing.Point xy, GrapeCity.Drawing.Point xy2, GrapeCity.Drawing.Point x2y2, GrapeCity.Drawing.Point x2y, bool major, bool isGridline, bool betweenTickMarks, GrapeCity.Drawing.Rectangle clipRect, TickMark tickMark)
        {
            double length;
            bool gridLine = IsGridLine;
            Axis axis = this.Axis;
            Position axisPos = _axisPosition;

            // Gridlines run the full span of the plot; ticks use TickSize, or 0.75 of it for minor
            // marks.
            if (gridLine)
            {
                switch (axisPos)
                {
                    case Position.Top:
                    case Position.Left:
                        length = Math.Abs(x2y.X - xy.X);
                        break;
                    default:
                        length = Math.Abs(x2y.Y - x2y2.Y);
                        break;
                }
            }
            else
            {
                length = major ? TickSize : TickSize * MINOR_TICK_LENGTH;
            }

            double startX, startY, endX, endY;
            if (gridLine)
            {
                startX = endX = startY = endY = 0.0f;
            }
            else
            {
                switch (tickMark)
                {
                    // Inside points toward the plot: down for Top, right for Left, up for Bottom
                    // and left for the default Right; Outside reverses each, and Cross spans both
                    // sides.
                    case TickMark.Inside:
                        switch (axisPos)
                        {
                            case Position.Top:
                                endY = length;
                                startX = startY = endX = 0;
                                break;

                            case Position.Left:
                                endX = length;
                                startX = startY = endY = 0;
                                break;

                            case Position.Bottom:
                                startY = -length;
                                startX = endX = endY = 0;
                                break;

                            default:
                                startX = -length;
                                startY = endX = endY = 0;
                                break;
                        }
                        break;

                    case TickMark.Outside:
                        switch (axisPos)
                        {
                            case Position.Top:
                                startY = -length;
                                startX = endX = endY = 0;
                                break;

                            case Position.Left:
                                startX = -length;
                                startY = endX = endY = 0;
                                break;

                            case Position.Bottom:
                                endY = length;
                                startY = endX = startX = 0;
                                break;

                            default:
                                endX = length;
                                startX = startY = endY = 0;
                                break;
                        }
                        break;

                    case TickMark.Cross:
                        if (axisPos == Position.Bottom || axisPos == Position.Top)
                        {
                            startX = endX = 0;
                            startY = -length;
                            endY = length;
                        }
                        else
                        {
                            startY = endY = 0;
                            startX = -length;
                            endX = length;
                        }
                        break;

                    default:
                        startX = endX = startY = endY = 0f;
                        break;
                }
            }

            //Adjust axis line painting range 
            double startDX, startDY, endDX, endDY;

            // Gridlines vary along the edges of the rectangle; ticks share one delta from the
            // first to the opposite corner.
            if (gridLine)
            {
                switch (axisPos)
                {
                    case Position.Top:
                    case Position.Left:
                        startDX = xy2.X - xy.X;
                        endDX = x2y2.X - x2y.X;
                        startDY = xy2.Y - xy.Y;
                        endDY = x2y2.Y - x2y.Y;
                        break;
                    default:
                        startDX = x2y.X - xy.X;
                        startDY = x2y.Y - xy.Y;
                        endDX = x2y2.X - xy2.X;
                        endDY = x2y2.Y - xy2.Y;
                        break;
                }
            }
            else
            {
                startDX = endDX = x2y2.X - xy.X;
                startDY = endDY = x2y2.Y - xy.Y;
            }

            bool isDateAxis = _axisLayout.IsDateAxis;
            // Date axes measure positions in date indices, other axes in scale values.
            double maxValue = isDateAxis ? _axisLayout.GetDateAxisIndex(workbook, Max) : axis.GetScaleValue(Max);
            double startValue = isDateAxis ? _axisLayout.GetDateAxisIndex(workbook, Min) : axis.GetScaleValue(Min);

            View3D view3D = _chartObject.View3D;
            bool reverseOrder = axis.ReverseOrder;
            int end = major ? axis.GetMajorPaintMax(workbook, _axisLayout, betweenTickMarks) : axis.GetMinorPaintMax(workbook, _axisLayout, betweenTickMarks);

            int tickSkip = Math.Max(1, axis.TickMarkSkip);
            int start = 0;
            // Minor ticks on such layouts start one skip later and use a doubled skip, so they
            // fall between major ticks.
            if (_axisLayout.DoubleMinorTickSkip && !major && !isGridline)
            {
                start += tickSkip;
                end += tickSkip;
                tickSkip *= 2;
            }

            double delta = _axisLayout.Delta(workbook);
            // Between-tick axes count one extra interval when converting values to fractions.
            double size = betweenTickMarks ? delta + 1 : delta;
            AdjustDisplayTickMarks(start, ref end, ref size);
            Func<Workbook, ChartAxisLayout, int, double> ValueFunc = major ? new Func<Workbook, ChartAxisLayout, int, double>(axis.GetMajorScaleValue) : new Func<Workbook, ChartAxisLayout, int, double>(axis.GetMinorScaleValue);

            bool paintHorizontalTickMark = PaintHorizontalTickMark();

            for (int i = start; i <= end; i += tickSkip)
            {
                double rawPosition = ValueFunc(workbook, _axisLayout, i);

                //Check for Cross axes
                if (isGridline && view3D == null &&
                    ((_hasCrossAxLine && rawPosition == _crossesAxValue) ||
                    (!major && !axis.MinorOverlapsMajorGridline && _axisLayout.IsMajorValue(workbook, rawPosition))))
                {
                    continue;
                }

                rawPosition = isDateAxis ? _axisLayout.GetDateAxisIndex(workbook, rawPosition) : axis.GetScaleValue(rawPosition);

                // Fraction along the axis, flipped when reversed: range 0 to 100 and value 25 give
                // 0.25, or 0.75 reversed; rounding to 7 digits removes floating-point noise.
                double position = Math.Round(reverseOrder ? 1 - (rawPosition - startValue) / size : (rawPosition - startValue) / size, 7);

                double x, y;
                double x2, y2;

                if (isGridline)
                {
                    // Y uses 1 - position because screen Y grows downward: start 0, height 200 and
                    // fraction 0.25 give Y 150.
                    x = xy.X + startDX * position + startX; y = xy.Y + startDY * (1 - position) + startY;
                    if (paintHorizontalTickMark)
                    {
                        x2 = x2y.X + endDX * position + endX; y2 = x2y.Y + endDY * (1 - position) + endY;
                    }
                    else
                    {
                        x2 = xy2.X + endDX * position + endX; y2 = xy2.Y + endDY * (1 - position) + endY;
                    }
                }
                else
                {
                    if (paintHorizontalTickMark)
                    {
                        x = xy.X + startX; x2 = x2y.X + endX; y = xy.Y + startDY * (1 - position) + startY; y2 = x2y.Y + endDY * (1 - position) + endY;
                    }
                    else
                    {
                        x = xy.X + startDX * position + startX; x2 = xy2.X + endDX * position + endX;
                        y = xy.Y + startY; y2 = xy2.Y + endY;
                    }
                }

                // Lines outside the clip range by more than 1e-10 along the varying direction are
                // skipped, which drops rounding strays at the ends.
                if (paintHorizontalTickMark)
                {
                    if (y < clipRect.Y && (clipRect.Y - y) > 0.0000000001 || y2 < clipRect.Y && (clipRect.Y - y2) > 0.0000000001
                        || y > clipRect.Bottom && (y - clipRect.Bottom) > 0.0000000001 || y2 > clipRect.Bottom && (y2 - clipRect.Bottom) > 0.0000000001)
                        continue;
                }
                else
                {
                    if (x < clipRect.X && (clipRect.X - x) > 0.0000000001 || x2 < clipRect.X && (clipRect.X - x2) > 0.0000000001
                        || x > clipRect.Right && (x - clipRect.Right) > 0.0000000001 || x2 > clipRect.Right && (x2 - clipRect.Right) > 0.0000000001)
                        continue;
                }
                GrapeCity.Spreadsheet.Helpers.DrawingHelper.DrawLine(geometry, x, y, x2, y2);
            }
        }

        /// <summary>
        /// Hook letting subclasses change the last tick index and the range size before painting;
        /// the base changes nothing.
        /// </summary>
        internal virtual void AdjustDisplayTickMarks(int start, ref int end, ref double size)
        {
        }

        /// <summary>
        /// Vertical axes paint horizontal tick marks.
        /// </summary>
        private protected virtual bool PaintHorizontalTickMark()
        {
            return _axisPosition == Position.Left || _axisPosition == Position.Right;
        }

        /// <summary>
        /// Builds the four corners and a normalized clip rectangle from two coordinates and
        /// forwards to the point-based overload.
        /// </summary>
        internal virtual void PaintTickMarks(Workbook workbook, IGeometry geometry, double x, double y, double x2, double y2, bool major, bool isGridline, bool betweenTickMarks, TickMark tickMark)
        {
            GrapeCity.Drawing.Point xy = new GrapeCity.Drawing.Point(x, y);
            GrapeCity.Drawing.Point x2y = new GrapeCity.Drawing.Point(x2, y);
            GrapeCity.Drawing.Point xy2 = new GrapeCity.Drawing.Point(x, y2);
            GrapeCity.Drawing.Point x2y2 = new GrapeCity.Drawing.Point(x2, y2);
            GrapeCity.Drawing.Rectangle clipRect = new GrapeCity.Drawing.Rectangle(Math.Min(x, x2), Math.Min(y, y2), Math.Max(x, x2), Math.Max(y, y2));
            PaintTickMarks(workbook, geometry,
                   xy, xy2, x2y2, x2y,
                    major, isGridline, betweenTickMarks, clipRect, tickMark);
        }

        /// <summary>
        /// Draws the axis line along the plot-facing edge of the painting rectangle, reversed for
        /// Left and Top.
        /// </summary>
        protected virtual void DrawLineOverTickMark(IGeometry geometry,
            double x, double y, double x2, double y2, GrapeCity.Drawing.Rectangle tickMarksPaintingRect)
        {
            var anchorPoints = GetAxesAnchorPoints(tickMarksPaintingRect, GrapeCity.Drawing.Rectangle.Empty);
            var startPoint = anchorPoints.Item1;
            var endpoint = anchorPoints.Item2;

            if ((Position == Position.Left) || (Position == Position.Top))
                Utils.Swap(ref startPoint, ref endpoint);

            GrapeCity.Spreadsheet.Helpers.DrawingHelper.DrawLine(geometry, startPoint.X, startPoint.Y, endpoint.X, endpoint.Y);
        }



        /// <summary>
        /// Returns the edge facing the plot: bottom edge for Top, top edge for Bottom, right edge
        /// for Left and left edge for Right.
        /// </summary>
        internal virtual (GrapeCity.Drawing.Point, GrapeCity.Drawing.Point) GetAxesAnchorPoints(GrapeCity.Drawing.Rectangle tickMarksPaintingRect, GrapeCity.Drawing.Rectangle plotRect)
        {
            switch (Position)
            {
                case Position.Top:
                    return (new GrapeCity.Drawing.Point(tickMarksPaintingRect.X, tickMarksPaintingRect.Y + tickMarksPaintingRect.Height), new GrapeCity.Drawing.Point(tickMarksPaintingRect.X + tickMarksPaintingRect.Width, tickMarksPaintingRect.Y + tickMarksPaintingRect.Height));
                case Position.Bottom:
                    return (tickMarksPaintingRect.Location, new GrapeCity.Drawing.Point(tickMarksPaintingRect.X + tickMarksPaintingRect.Width, tickMarksPaintingRect.Y));
                case Position.Left:
                    return (new GrapeCity.Drawing.Point(tickMarksPaintingRect.X + tickMarksPaintingRect.Width, tickMarksPaintingRect.Y), new GrapeCity.Drawing.Point(tickMarksPaintingRect.X + tickMarksPaintingRect.Width, tickMarksPaintingRect.Y + tickMarksPaintingRect.Height));
                default:
                    return (tickMarksPaintingRect.Location, new GrapeCity.Drawing.Point(tickMarksPaintingRect.X, tickMarksPaintingRect.Y + tickMarksPaintingRect.Height));
            }
        }

        /// <summary>
        /// 3D hook; 2D axes return default points.
        /// </summary>
        internal virtual (Point3D start, Point3D end) GetAxesLabelAnchorPoints(ChartPaintingContext context)
        {
            return (default(Point3D), default(Point3D));
        }

        internal virtual Position GetAxesLabelAnchorPosition(ChartObject chartObject)
        {
            return GetLabelPaintingPosition();
        }

        internal virtual (GrapeCity.Drawing.Point, GrapeCity.Drawing.Point) GetAxesLabelAnchorPoints(GrapeCity.Drawing.Rectangle tickMarksPaintingRect, GrapeCity.Drawing.Rectangle plotRect, bool includeThickness = true)
        {
            return GetAxesAnchorPoints(tickMarksPaintingRect, plotRect);
        }

        internal virtual GrapeCity.Drawing.Rectangle GetPaintingBoundary(ChartPaintingContext context, GrapeCity.Drawing.Rectangle initRect, GrapeCity.Drawing.Rectangle plotAreaRect)
        {
            return initRect;
        }

        /// <summary>
        /// Fraction of the axis per label step: 5 intervals give 0.2, and 0 intervals give 1 to
        /// avoid dividing by zero.
        /// </summary>
        internal virtual double GetLabelRatio(double delta, int endTickIndex, bool onTickMark, double labelUnit)
        {
            return (endTickIndex == 0) ? 1 : 1 / (double)endTickIndex;
        }

        /// <summary>
        /// Builds hit-test geometry: one segment per gridline for gridline shapes, or the shape's
        /// outline otherwise; indicatorSize is 3.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;

            GrapeCity.Drawing.IVisualShape shape = drawingContext.CreateVisualShape(null, shapeRect.Size);

            if (IsGridLine)
            {
                Axis axis = this.Axis;
                Workbook workbook = (Workbook)drawingContext.Workbook;
                // A minor-gridline shape had its major mark set to None in the constructor, so its
                // lines follow minor values.
                bool hasMajorTicks = _majorTickMark != TickMark.None;

                var axisLayout = _axisLayout;
                int index = axis.GetMajorPaintMax(workbook, axisLayout, !OnTickMark);
                // Iterates major positions when major marks exist, otherwise minor positions.
                int lastIndex = hasMajorTicks ? index : axis.GetMinorPaintMax(workbook, axisLayout, !OnTickMark);
                int tickSkip = Math.Max(1, axis.TickMarkSkip);

                int start = 0;
                int lastPos = 0;
                double delta = axisLayout.Delta(workbook);
                double size = !OnTickMark ? delta + 1 : delta;

                bool isDateAxis = axisLayout.IsDateAxis;
                double maxValue = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, axisLayout.Max) : axis.GetScaleValue(axisLayout.Max);
                double startValue = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, axisLayout.Min) : axis.GetScaleValue(axisLayout.Min);

                ChartObject chart = _chartObject;

                bool verticalGridlines = Position == Position.Bottom || Position == Position.Top;

                IGeometry geometry = shape.CreateGeometry(true);
                for (int i = start; i <= lastIndex; i += tickSkip)
                {
                    double minor = axis.GetMinorScaleValue(workbook, axisLayout, i);
                    double major = axis.GetMajorScaleValue(workbook, axisLayout, hasMajorTicks ? i : lastPos);

                    double cacheValue = (hasMajorTicks ? major : minor);

                    cacheValue = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, cacheValue) : axis.GetScaleValue(cacheValue);
                    major = isDateAxis ? axisLayout.GetDateAxisIndex(workbook, major) : axis.GetScaleValue(major);

                    double currentPos = Math.Round((cacheValue - startValue) / size, 7);
                    double otherPos = Math.Round((major - startValue) / size, 7);

                    GrapeCity.Drawing.Point a, b;

                    if (verticalGridlines)
                    {
                        double y = Position == Position.Top ? 0 : shapeRect.Height, y2 = Position == Position.Top ? shapeRect.Height : 0;
                        double xx = axis.ReverseOrder ? shapeRect.Width * (1 - currentPos) : shapeRect.Width * currentPos;
                        // When the axis also has major gridlines, minor lines that coincide with
                        // the current major line are skipped, and lastPos moves to the next major
                        // value once it falls behind.
                        if (axis.HasMajorGridlines && !hasMajorTicks)
                        {
                            double xx2 = axis.ReverseOrder ? shapeRect.Width * (1 - otherPos) : shapeRect.Width * otherPos;
                            if (xx2 == xx)
                                continue;
                            else
                            {
                                if (xx2 < xx)
                                {
                                    lastPos += tickSkip;
                                }
                            }
                        }

                        a = new GrapeCity.Drawing.Point(xx, y);
                        b = new GrapeCity.Drawing.Point(xx, y2);
                    }
                    else//Horizontal lines
                    {
                        double x = Position == Position.Left ? 0 : shapeRect.Width, x2 = Position == Position.Left ? shapeRect.Width : 0;
                        // Horizontal lines use 1 - fraction unless reversed, since screen Y grows
                        // downward.
                        double yy = axis.ReverseOrder ? shapeRect.Height * currentPos : shapeRect.Height * (1 - currentPos);
                        if (axis.HasMajorGridlines && !hasMajorTicks)
                        {
                            double yy2 = axis.ReverseOrder ? shapeRect.Height * otherPos : shapeRect.Height * (1 - otherPos);
                            if (yy2 == yy)
                                continue;
                            else
                            {
                                if (yy2 > yy)
                                {
                                    lastPos += tickSkip;
                                }
                            }
                        }

                        a = new GrapeCity.Drawing.Point(x, yy);
                        b = new GrapeCity.Drawing.Point(x2, yy);
                    }

                    // Points are computed relative to the shape and then moved into shapeRect's
                    // coordinates.
                    a.Offset(shapeRect.X, shapeRect.Y);
                    b.Offset(shapeRect.X, shapeRect.Y);

                    geometry.MoveTo(a);
                    // Each gridline adds one line segment from a to b.
                    geometry.LineTo(b);
                }

                return shape.GetGeometries();
            }
            else
            {
                IGeometry geometry = shape.CreateGeometry(true);
                geometry.MoveTo(shapeRect.Location);
                geometry.LineTo(new GrapeCity.Drawing.Point(shapeRect.Right, shapeRect.Y));
                geometry.LineTo(new GrapeCity.Drawing.Point(shapeRect.Right, shapeRect.Bottom));
                geometry.LineTo(new GrapeCity.Drawing.Point(shapeRect.X, shapeRect.Bottom));
                geometry.Close();

                return shape.GetGeometries();
            }
        }

        /// <summary>
        /// Asks a subclass to create a tick-mark shape only when the line is visible and there are
        /// major or minor marks or several label levels; the base core returns null.
        /// </summary>
        internal AxisShape PaintTickMarks(ChartPaintingContext context)
        {
            Pen line = _shapeProperties._lineProperties;
            if (line != null && line.Visible && line.Brush != GrapeCity.Drawing.Brush.Empty && (_majorTickMark != TickMark.None || _minorTickMark != TickMark.None || LabelLevelCount > 1))
            {
                return PaintTickMarksCore(context);
            }
            return null;
        }

        internal virtual AxisShape PaintTickMarksCore(ChartPaintingContext context)
        {
            return null;
        }

        /// <summary>
        /// Returns the line style for tick marks: when the axis line has an arrowhead at either
        /// end, a clone is made and those ends are replaced by new default line ends, leaving the
        /// axis' own properties object unchanged.
        /// </summary>
        private protected ShapeProperties GetTickMarkSpPr()
        {
            ShapeProperties spPr = _shapeProperties;
            if (spPr._lineProperties != null)
            {
                bool needHeadClone = spPr._lineProperties.LineEndHead.Type != GrapeCity.Drawing.ArrowheadStyle.None;
                bool needTailClone = spPr._lineProperties.LineEndTail.Type != GrapeCity.Drawing.ArrowheadStyle.None;
                if (needHeadClone || needTailClone)
                {
                    spPr = spPr.Clone(false);
                    if (needHeadClone)
                    {
                        spPr._lineProperties.LineEndHead = new GrapeCity.Drawing.CustomLineEnd();
                    }
                    if (needTailClone)
                    {
                        spPr._lineProperties.LineEndTail = new GrapeCity.Drawing.CustomLineEnd();
                    }
                }
            }
            return spPr;
        }

        /// <summary>
        /// In 3D the tick-mark shape takes unit-square bounds and is added to the plot area shape;
        /// in 2D it takes this axis' bounds.
        /// </summary>
        internal virtual void LayoutTickMarks(PlotAreaShape plotAreaShape, bool layout3D)
        {
            ChartElementShape majorTickShape = PickUpChartElementShape(ChartElement.TickMarks, layout3D);
            if (majorTickShape != null)
            {
                if (layout3D)
                {
                    majorTickShape.BoundsCore = GrapeCity.Drawing.Rectangle.UnitSquare;
                    plotAreaShape.AddChartElementShape(majorTickShape, false);
                }
                else
                {
                    majorTickShape.BoundsCore = BoundsCore;
                }
            }
        }
    }
}
