/*
 * Builds the shapes that lay out and draw a chart's category axis. Create returns null when the
 * context has no layout for the axis id; otherwise it returns the 3D variant when the chart has a
 * View3D and the flat variant when it does not. The flat shape decides from the cross-between mode
 * and the number of label levels whether labels sit on tick marks, and it turns that choice into a
 * label spacing ratio. The 3D shape hands layout, anchor points, boundaries, selection geometry
 * and tick-mark drawing to static ValueAxis3DShape helpers, passing itself in. Tick marks are
 * painted by a second shape that Create builds with the tick-mark shape properties.
 */
using System;
using System.Linq;

using GrapeCity.Drawing;

using Point = GrapeCity.Drawing.Point;
using Size = GrapeCity.Drawing.Size;
using Rectangle = GrapeCity.Drawing.Rectangle;

using GrapeCity.Spreadsheet.Drawing;
using Point3D = GrapeCity.Spreadsheet.Drawing.Point3D;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class CategoryAxisShape : AxisShape 
    {
        bool _rotated;
        /// <summary>
        /// Set once in the constructor and internal so the 3D subclass can return it from its own
        /// OnTickMark override.
        /// </summary>
        internal bool _onTickMark;
        /// <summary>
        /// Assigned by the object initializer in Create after the constructor has run, so it is
        /// only valid once Create returns; Padding reads it.
        /// </summary>
        private double _lblOffset;
        /// <summary>
        /// Only the flat shape receives this from the axis; the 3D shape keeps the default value.
        /// </summary>
        LabelAlignment _lblAlgn;

        public static AxisShape Create(ChartPaintingContext context, ICategoryAxis axis, ShapeProperties spPr, ChartElement chartElement)
        {
            // With no layout for this axis id no shape is built, and Create returns null.
            var axisLayout = context.GetAxisLayout(axis.Id);
            if (axisLayout != null)
            {
                AxisShape axisShape;
                var view3D = context.ChartObject.View3D;
                if (view3D != null)
                {
                    var category3DShape = new CategoryAxis3DShape(context, axis, axisLayout, spPr, chartElement) { _lblOffset = axis.LabelOffset };
                    axisShape = category3DShape;
                }
                else
                {
                    var categoryAxisShape = new CategoryAxisShape(context, axis, axisLayout, spPr, chartElement) { _lblOffset = axis.LabelOffset, _lblAlgn = axis.LabelAlignment };
                    axisShape = categoryAxisShape;
                }
                return axisShape;
            }
            return null;
        }

        internal CategoryAxisShape(ChartPaintingContext context, ICategoryAxis axis, ChartAxisLayout axisLayout, ShapeProperties spPr, ChartElement chartElement)
            : base(context, (Axis)axis, axisLayout, spPr, chartElement)
        {
            // True only when the cross-between mode is Midpoint and the layout has exactly one
            // label level; multi-level labels never count as on tick marks.
            _onTickMark = context.ChartObject.GetCrossBetween((Axis)axis) == CrossBetween.Midpoint && _axisLayout.LabelLevelCount == 1;
        }

        internal override bool CanPaintMultiLevel => Axis is CategoryAxis categoryAxis ? categoryAxis.MultiLevelLabel : base.CanPaintMultiLevel;
        internal override bool OnTickMark => _onTickMark;
        /// <summary>
        /// Scales the tick size by one plus the label offset, e.g. a tick size of 5 and an offset
        /// of 0.5 give 5 × 1.5 = 7.5.
        /// </summary>
        internal override double Padding => TickSize * (1 + this._lblOffset);

        internal override double GetLabelRatio(double delta, int endTickIndex, bool onTickMark, double labelUnit)
        {
            // Integer truncation counts whole label units in the span, e.g. delta 10 and labelUnit
            // 3 give 3.
            int itemCount = (int)(delta / labelUnit);
            // On tick marks the span splits into itemCount parts, with a minimum of 1; between
            // tick marks it splits into one extra part. With itemCount 5 this gives 1/5 = 0.2 on
            // tick marks and 1/6 otherwise. With itemCount 0 both cases give 1.
            return 1 / (double)(onTickMark ? Math.Max(1, itemCount) : itemCount + 1);
        }

        internal override AxisShape PaintTickMarksCore(ChartPaintingContext context)
        {
            // Create returns one of the two variants, and both derive from CategoryAxisShape, so
            // the cast matches this shape's own type. The label layer and level count are then
            // copied so the tick marks line up with the labels.
            var tickMarkShape = (CategoryAxisShape)Create(context, (ICategoryAxis)Axis, GetTickMarkSpPr(), ChartElement.TickMarks);
            tickMarkShape.LabelShapeLayer = LabelShapeLayer;
            tickMarkShape.LabelLevelCount = LabelLevelCount;
            return tickMarkShape;
        }

        internal override void AdjustDisplayTickMarks(int start, ref int end, ref double size)
        {
            // A single tick index is widened to a one-step range, e.g. start = end = 3 gives end =
            // 4.
            if (start == end)
            {
                end = end + 1;
            }
            // Keeps the tick size at least 1.
            size = Math.Max(1, size);
        }
    }

    /// <summary>
    /// Keeps the category-axis label and tick-mark rules and adds the 3D grid lines, borders, depth
    /// and z-scale that the ValueAxis3DShape helpers read and fill.
    /// </summary>
    internal class CategoryAxis3DShape : CategoryAxisShape, IAxis3D
    {
        internal override bool OnTickMark => _onTickMark;

        internal CategoryAxis3DShape(ChartPaintingContext context, ICategoryAxis axis, 
                               ChartAxisLayout axisLayout, ShapeProperties spPr, ChartElement chartElement)
                               : this(context, axis, axisLayout, spPr, chartElement, false)
        {
        }

        internal CategoryAxis3DShape(ChartPaintingContext context, ICategoryAxis axis, ChartAxisLayout axisLayout, 
                                     ShapeProperties spPr, ChartElement chartElement, bool isBack) 
                                     : base(context, axis, axisLayout, spPr, chartElement)
        {
            // A back-plane axis is pinned to z-scale 1; otherwise ZScale keeps its default of 0.
            if (isBack)
            {
                ZScale = 1d;
            }
        }

        public GridLine[] GridLineMajors { get; set; }
        public GridLine[] GridLineMinors { get; set; }
        public GridLine[] Borders { get; set; }
        public double Depth { get; set; }
        public double ZScale { get; set; }

        /// <summary>
        /// For a bottom axis the border is omitted only when it crosses at 1 and the z-scale is 0.
        /// For a left axis it is omitted only when it crosses at 0 and the z-scale is 0. For any
        /// other position the border is needed whenever the cross position lies off the 0 and 1
        /// edges or the z-scale is non-zero; crossing at 0.5, for example, always needs one.
        /// </summary>
        public bool HaveExtraBorder 
        {
            get
            {
                var pos = AxisLayout.CrossPosition;
                switch (Axis.Position)
                {
                    case Position.Bottom:
                        if (pos == 1 && ((IAxis3D)this).ZScale == 0)
                            return false;
                        return true;
                    case Position.Left:
                        if (pos == 0 && ((IAxis3D)this).ZScale == 0)
                            return false;
                        return true;
                }
                if ((pos != 0d && pos != 1d) || ((IAxis3D)this).ZScale != 0)
                    return true;
                return false;
            }
        }

        public void BuildGridLines(ChartPaintingContext context, double depth) => ValueAxis3DShape.BuildGridLines(this, context, depth);

        internal override void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            // The depth is recomputed from the current plot area after every layout, so the grid
            // lines follow any size change.
            var depth = context.ChartObject.GetDepthValue(context, context.PlotAreaRect);
            ValueAxis3DShape.BuildGridLines(this, context, depth);
        }

        internal override Position Position => Axis.Position;
        /// <summary>
        /// The axis position is taken from the label anchor position rather than from
        /// Axis.Position.
        /// </summary>
        protected override Position GetAxisPosition() => GetAxesLabelAnchorPosition(_chartObject);
        internal override Position GetAxesLabelAnchorPosition(ChartObject chartObject) => ValueAxis3DShape.GetAxesLabelAnchorPosition(this, chartObject);
        internal override Position GetLabelPaintingPosition() => ValueAxis3DShape.GetLabelPaintingPosition(_chartObject, Axis, Position);

        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle axisRect)
            => ValueAxis3DShape.Layout3D(this, context, drawingContext, axisRect);

        internal override (Point3D, Point3D) GetAxesLabelAnchorPoints(ChartPaintingContext context)
            => ValueAxis3DShape.GetLabelAnchorPoints(this, context, null, Rectangle.Empty, true);

        internal override (Point, Point) GetAxesAnchorPoints(Rectangle tickMarksPaintingRect, Rectangle plotAreaRect)
            => ValueAxis3DShape.GetAxesAnchorPoints(this, tickMarksPaintingRect, plotAreaRect);

        internal override (Point, Point) GetAxesLabelAnchorPoints(Rectangle tickMarksPaintingRect, Rectangle plotAreaRect, bool includeThickness = true)
        {
            var (anchorPoint, anchorPoint2) = ValueAxis3DShape.GetAxesLabelAnchorPoints(this, tickMarksPaintingRect, plotAreaRect);
            var pos = AxisLayout.CrossPosition;
            var tickLabelPosition = Axis.TickLabelPosition;
            // The wall thickness is added only when requested and the axis sits on a plot edge
            // (cross position 0 or 1) or its labels are forced High or Low.
            if (includeThickness && (pos == 0d || pos == 1d || tickLabelPosition == TickLabelPosition.High || tickLabelPosition == TickLabelPosition.Low))
            {
                Base3DChartShape.GetThickness(_chartObject, plotAreaRect, out int x, out int y, out int z);
                var position = Axis.Position;
                switch (position)
                {
                    case Position.Left:
                    case Position.Right:
                        // A vertical axis is shifted only when its anchor lies on the side where
                        // the side wall is drawn: x = 0 when the right wall is not painted, or x =
                        // plot width when it is. The shift then uses the matching Left or Right
                        // direction.
                        if (anchorPoint.X == 0 && !Chart3DHelper.ShouldPaintRightSideWall(_chartObject.View3D, true) || anchorPoint.X == plotAreaRect.Width && Chart3DHelper.ShouldPaintRightSideWall(_chartObject.View3D, true))
                        {
                            position = !Chart3DHelper.ShouldPaintRightSideWall(_chartObject.View3D, true) ? Position.Left : Position.Right;
                            ValueAxis3DShape.AdjustThickness(this, ref anchorPoint, ref anchorPoint2, z, position);
                        }
                        break;
                    default:
                        // Other axes are shifted only when their anchor lies on the bottom edge of
                        // the plot area.
                        if (anchorPoint.Y == plotAreaRect.Height)
                        {
                            ValueAxis3DShape.AdjustThickness(this, ref anchorPoint, ref anchorPoint2, z, Position.Bottom);
                        }
                        break;
                }
            }
            return (anchorPoint, anchorPoint2);
        }

        internal override Rectangle GetPaintingBoundary(ChartPaintingContext context, Rectangle initRect, Rectangle plotAreaRect)
            => ValueAxis3DShape.GetPaintingBoundary3D(context, this, initRect, plotAreaRect);

        Point3D[] IAxis3D.GetAxes3DAnchorPoints(Rectangle axisRect, Rectangle plotAreaRect) 
            => ValueAxis3DShape.GetAxes3DAnchorPoints(this, axisRect, plotAreaRect);

        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
            => ValueAxis3DShape.GetSelectionGeometries3D(this, drawingContext, shapeRect, out indicatorSize);

        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            var axesShapes = DrawShapeCore(workbook, drawingContext, shapeSize);
            // Only the tick-mark shape built in PaintTickMarksCore adds tick marks to the drawn
            // geometry; the axis-line shape returns the core drawing unchanged.
            if (ChartElement == ChartElement.TickMarks)
            {
                var position = GetAxesLabelAnchorPosition(_chartObject);
                ValueAxis3DShape.DrawTickMarks(this, axesShapes.CreateGeometry(true), position);
            }
            return axesShapes;
        }
    }
}
