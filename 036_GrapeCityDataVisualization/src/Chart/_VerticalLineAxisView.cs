/*
 * Lays out a vertical line axis of a chart and builds its category value views. Each layout
 * override lets the base class place its element (line, ticks, labels, group labels, unit label),
 * then takes that element's width out of the shared rectangle it was given, so the next element
 * gets only the space that is left. When the axis or its labels sit on the right, the left edge
 * also moves right, so space is used from the left edge outward; otherwise only the width shrinks,
 * which uses space from the right edge. _setMargin stores how far the margin overflows the axis
 * vertically, and _getClipRectangle adds those stored margins back onto the clip area.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _VerticalLineAxisView<TCoordinateSystemView> : _BaseLineAxisView<TCoordinateSystemView> where TCoordinateSystemView : ICoordinateSystemView
    {
        public _VerticalLineAxisView(TCoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) : base(coordinateSystemView, axisDefinition)
        {
        }

        /// <summary>
        /// Inside a cartesian coordinate system the identity is made unique by this axis's index in
        /// the owner's vertical axis list; any other owner falls back to the base identity.
        /// </summary>
        protected override string _createIdentityContent()
        {
            ICartesianCoordinateSystemView _;
            if ((object)(_ = _ownerView as ICartesianCoordinateSystemView) != null)
                return "CartesianCoordinateSystemView-VerticalCategoryAxis-" + _._getVerticalAxisViews().indexOf(this);
            else
                return base._createIdentityContent();
        }

        /// <summary>
        /// A vertical axis marks values along y, so its grid lines run horizontally across the
        /// plot.
        /// </summary>
        protected override IGridLineView _createGridLineView(double tick, bool isMajor, IPoint startPoint, IPoint endPoint)
        {
            return new _HorizontalLineGridLineView(this, tick, isMajor, startPoint, endPoint);
        }

        /// <summary>
        /// Builds the shape from the centre of the axis rectangle plus its width and height.
        /// </summary>
        public override IShape _shape()
        {
            var r = _rectangle();
            return new _RectangleShape(r.center.x, r.center.y, r.width, r.height, 0);
        }

        /// <summary>
        /// The line's stroke width is taken out of the rectangle only for a right-hand axis; for
        /// other positions the rectangle is left as the base layout returned it.
        /// </summary>
        protected override void _layoutLineView(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutLineView(render, rectangle, context);

            if (_lineView != null)
            {
                var thickness = _lineView._getWidth();

                if (_position() == Options.AxisPosition.Right)
                {
                    rectangle.width -= thickness;
                    rectangle.left += thickness;
                }
            }
        }

        /// <summary>
        /// Tick thickness is measured again against the current rectangle size, and just as for the
        /// line, the rectangle is only changed when the axis is on the right.
        /// </summary>
        protected override void _layoutTickViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutTickViews(render, rectangle, context);

            var thickness = _measureTicks(render, rectangle.size);

            if (_position() == Options.AxisPosition.Right)
            {
                rectangle.width -= thickness;
                rectangle.left += thickness;
            }
        }

        /// <summary>
        /// Label sides follow the axis position unless labels are forced to the right. The width
        /// always shrinks by the last entry of _axisLabelHeightList, but the left edge moves only
        /// on the right side. Example: left 0, width 100, thickness 20 gives left 20, width 80 on
        /// the right, and left 0, width 80 on the left.
        /// </summary>
        protected override void _layoutLabelViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutLabelViews(render, rectangle, context);

            bool isLeft = _position() == Options.AxisPosition.Left;
            if (_labels() == Options.AxisPosition.Right)
                isLeft = false;

            var thickness = _axisLabelHeightList.get(_axisLabelHeightList.Count - 1);
            rectangle.width -= thickness;
            if (!isLeft)
            {
                rectangle.left += thickness;
            }
        }

        /// <summary>
        /// Group labels use every entry of _axisLabelHeightList except the last, which belongs to
        /// the plain labels. Example: heights [12, 15, 20] give a group thickness of 27.
        /// </summary>
        protected override void _layoutGroupLabelViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutGroupLabelViews(render, rectangle, context);

            bool isLeft = _position() == Options.AxisPosition.Left;
            if (_labels() == Options.AxisPosition.Right)
                isLeft = false;

            double thickness = 0;
            for (int i = 0; i < _axisLabelHeightList.Count - 1; i++)
            {
                thickness += _axisLabelHeightList.get(i);
            }
            rectangle.width -= thickness;
            if (!isLeft)
            {
                rectangle.left += thickness;
            }
        }

        /// <summary>
        /// The unit label gets a strip as wide as its measured text. On the left side that strip
        /// sits against the right edge of the remaining rectangle. Otherwise it keeps the
        /// rectangle's left edge, and the left edge then moves past it.
        /// </summary>
        protected override void _layoutUnitLabelView(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var unitLabelView = _unitLabelView();
            if (unitLabelView == null)
                return;

            bool isLeft = _position() == Options.AxisPosition.Left;
            Options.AxisPosition? labelPosition = _labels();
            if (labelPosition == Options.AxisPosition.Right)
                isLeft = false;

            // The rectangle is cloned so the label can be placed without moving the shared
            // rectangle before the width is taken out.
            var layoutRectangle = rectangle.clone();
            var size = unitLabelView._measure(render, layoutRectangle.size)._size;
            if (isLeft)
            {
                layoutRectangle.left = layoutRectangle.right - size.width;
            }
            layoutRectangle.width = size.width;

            rectangle.width -= size.width;
            unitLabelView._layout(render, layoutRectangle, context);

            if (!isLeft)
            {
                rectangle.left += size.width;
            }
        }

        /// <summary>
        /// The base margin is returned unchanged. The parts that reach above the axis rectangle's
        /// top or below its bottom are stored as top and bottom margins, which _getClipRectangle
        /// later adds to the clip area.
        /// </summary>
        protected override IRectangle _setMargin()
        {
            var margin = base._setMargin();

            if (margin.top < this._rectangle().top)
            {
                this._setTopMargin(this._rectangle().top - margin.top);
            }

            if (margin.bottom > this._rectangle().bottom)
            {
                this._setBottomMargin(margin.bottom - this._rectangle().bottom);
            }

            return margin;
        }

        /// <summary>
        /// Builds one category value view per tick with a usable value. Returns an empty list when
        /// there is no plot rectangle, or when the nice range is empty and there are no data ticks.
        /// </summary>
        protected override List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            var categoryValueViews = new List<ICategoryValueView>();

            var plotRect = _plotRect();
            if (plotRect == null)
                return categoryValueViews;

            // When niceMax does not exceed niceMin, the number of data ticks is used as the span
            // instead, so the division below stays positive.
            double span = scale.niceMax() - scale.niceMin();
            if (span <= 0)
            {
                if (scale._dataTicks().Count > 0)
                {
                    span = (double)scale._dataTicks().Count;
                }
                else return categoryValueViews;
            }

            var left = plotRect.left;
            var width = plotRect.width;
            foreach (var tick in scale._dataTicks())
            {
                var tickValue = scale.value(tick);
                if (tickValue == null)
                    continue;

                if (!Functions.isNaN(tickValue))
                {
                    // Band height is the plot height split over the span. Example: height 400 and
                    // span 4 give 100. A tick value of 250 gives top 250 - 6.25 = 243.75, and the
                    // rectangle's y argument, top + height/16, comes back to 250 when no clamping
                    // happens.
                    var height = plotRect.height / span;
                    double top = (double)tickValue - height / 16.0;

                    var plotViews = _getCoordinateSystemView()._getPlotViews();
                    Options.DataValueType dataValueType = _itemValue(tick);
                    var pointViews = new List<IPointView>();
                    // Gathers the cartesian point views across all plots whose x scale value
                    // equals this tick. Matching uses ==, so it depends on how the two values
                    // compare.
                    if (plotViews != null && plotViews.Length > 0)
                    {
                        foreach (IPlotView plotView in plotViews)
                        {
                            plotView._traversePointView(new ITraverseViewCallBack<IPointView, ITraverseContext>((p, c) =>
                            {
                                if (p is ICartesianPointView pointView)
                                {
                                    var xValue = pointView._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(pointView);
                                    if (xValue == tick)
                                        pointViews.push(p);
                                }
                            }), null);
                        }
                    }

                    // Clamps the band to the axis rectangle. Example: top -4.25 with height 100
                    // and axis top 0 becomes top 0 with height 95.75. A band running past the
                    // bottom is cut down to end at the bottom.
                    if (top < _rectangle().top)
                    {
                        height -= _rectangle().top - top;
                        top = _rectangle().top;
                    }

                    var max = _rectangle().top + _rectangle().height;
                    if (top + height > max)
                    {
                        height = max - top;
                    }

                    var labelRectangle = new _RectangleShape(left + width / 16.0, top + height / 16.0, width, height, 0);
                    var categoryValueView = new _VerticalCartesianCategoryValueView(dataValueType, this, pointViews, labelRectangle, (double)tickValue);

                    categoryValueView._setTick(tick);
                    categoryValueViews.push(categoryValueView);
                }
            }

            return categoryValueViews;
        }

        /// <summary>
        /// Repositions existing views without rebuilding them. Band height here is the plot height
        /// divided by the number of views, not by the scale span, and no clamping to the axis
        /// rectangle is done.
        /// </summary>
        protected override void _layoutCategoryValueView()
        {
            if (___categoryValueViews == null || ___categoryValueViews.Count <= 0)
                return;

            var scaleModel = this._scaleModel;
            var left = _plotRect().left;
            var width = _plotRect().width;
            var height = _plotRect().height / ___categoryValueViews.Count;
            foreach (var categoryValueView in ___categoryValueViews)
            {
                var tickValue = scaleModel._value(categoryValueView._getTick());
                if (tickValue != null)
                {
                    if (!Functions.isNaN(tickValue))
                    {
                        var top = (double)tickValue - height / 16.0;
                        var labelRectangle = new _RectangleShape(left + width / 16.0, top + height / 16.0, width, height, 0);
                        categoryValueView._layout(labelRectangle);
                    }
                }
            }
        }

        protected override IRectangle _getClipRectangle()
        {
            var clipRectangle = base._getClipRectangle();

            var origin = _getAcutalOrigin();
            var viewPosition = this.getViewPosition();
            var labelPosition = this.getLabelPosition();
            // Label bounds are added when an origin exists and labels are not OneOfZeroPositional,
            // or when the view and label positions differ. The inner check is still needed because
            // the second condition alone can reach the loop.
            if ((origin != null && this._labels() != Options.AxisPosition.OneOfZeroPositional) || viewPosition != labelPosition)
            {
                foreach (var labelView in _labelViews())
                {
                    if (labelView._isVisible())
                    {
                        if (this._labels() != Options.AxisPosition.OneOfZeroPositional)
                        {
                            // The axis-aligned bounding box of a rotated label is the min and max
                            // of its four corners' x and y values.
                            var rectangle = labelView._getRotatedRectangle();
                            var left = Math.min(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                            var right = Math.max(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                            var bottom = Math.max(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);
                            var top = Math.min(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);
                            clipRectangle = _RectangleUtility._unionOfRectangles(clipRectangle, new _Rectangle(left, top, right - left, bottom - top));
                        }
                    }
                }

                var unitLabelView = this._unitLabelView();
                if (unitLabelView != null)
                {
                    if (unitLabelView._isVisible())
                    {
                        var padding = unitLabelView._getOption().textStyle.padding;
                        var rectangle = unitLabelView._getRotatedRectangle();
                        var left = Math.min(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                        var right = Math.max(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                        var bottom = Math.max(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);
                        var top = Math.min(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);
                        var labelRectangle = new _Rectangle(left, top, right - left, bottom - top);
                        // Padding widens the unit label box only across the orientation's axis:
                        // left and right padding when vertical, top and bottom padding when
                        // horizontal.
                        if (this._orientation() == Orientation.Vertical)
                        {
                            labelRectangle.left -= padding != null ? padding.left.value : 0;
                            labelRectangle.width += padding != null ? padding.left.value + padding.right.value : 0;
                        }
                        else if (this._orientation() == Orientation.Horizontal)
                        {
                            labelRectangle.top -= padding != null ? padding.top.value : 0;
                            labelRectangle.height += padding != null ? padding.top.value + padding.bottom.value : 0;
                        }
                        clipRectangle = _RectangleUtility._unionOfRectangles(clipRectangle, labelRectangle);
                    }
                }
            }

            // Extends the clip area up and down by the margins stored in _setMargin, so content
            // that overflows vertically is not clipped.
            clipRectangle.top -= _getTopMargin();
            clipRectangle.height += _getTopMargin() + _getBottomMargin();

            return clipRectangle;
        }
    }
}
