/*
 * Lays out and sizes a horizontal line axis in a chart coordinate system. The layout overrides
 * each take a strip from a shared rectangle for the axis line, ticks, labels, group labels and
 * unit label. Each one cuts the rectangle's height and, when the strip belongs at the top, also
 * moves its top down, so the next step only sees the space that is left. It also builds one
 * category value view per data tick of an ordinal scale, links each to the point views sharing
 * that tick, and grows the clip rectangle to cover rotated labels and the margins recorded by
 * _setMargin.
 */
using Extensions = GrapeCity.DataVisualization.TypeScript.Extensions;
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using GrapeCity.DataVisualization.Options;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Horizontal specialisation of the line axis view; its methods reduce the rectangle's height
    /// and top rather than its width and left.
    /// </summary>
    public class _HorizontalLineAxisView<TCoordinateSystemView> : _BaseLineAxisView<TCoordinateSystemView> where TCoordinateSystemView : ICoordinateSystemView
    {
        public _HorizontalLineAxisView(TCoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) : base(coordinateSystemView, axisDefinition)
        {

        }


        /// <summary>
        /// In a cartesian owner the identity is "HorizontalAxis" plus this view's index in the
        /// owner's horizontal axis list, so the second horizontal axis yields "HorizontalAxis1";
        /// any other owner uses the base identity.
        /// </summary>
        protected override string _createIdentityContent()
        {
            if (!(this._ownerView is ICartesianCoordinateSystemView))
            {
                return base._createIdentityContent();
            }
            else
            {
                var index = ArrayExtension.indexOf<IAxisView>((this._ownerView as ICartesianCoordinateSystemView)._getHorizontalAxisViews(), this);
                return "HorizontalAxis" + GrapeCity.DataVisualization.TypeScript.Extensions.toString(index);
            }
        }

        /// <summary>
        /// A horizontal axis spreads ticks along x, so each tick's grid line is a vertical line
        /// between the given points.
        /// </summary>
        protected override IGridLineView _createGridLineView(double tick, bool isMajor, IPoint startPoint, IPoint endPoint)
        {
            return new _VerticalLineGridLineView(this, tick, isMajor, startPoint, endPoint);
        }

        /// <summary>
        /// The hit shape is the axis rectangle rebuilt from its center and size, with no rotation.
        /// </summary>
        public override IShape _shape()
        {
            var c = this._rectangle();
            return new _RectangleShape(c.center.x, c.center.y, c.width, c.height, 0);
        }

        /// <summary>
        /// After the base lays out the line, its width is removed from the rectangle. At End the
        /// strip comes off the top: top 100, height 50 and line width 2 become top 102, height 48.
        /// Otherwise only the height shrinks, so the strip comes off the bottom.
        /// </summary>
        protected override void _layoutLineView(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutLineView(render, rectangle, context);
            if (this._lineView != null)
            {
                var size = this._lineView._getWidth();
                rectangle.height -= size;
                if (this._position() == AxisPosition.End)
                {
                    rectangle.top += size;
                }
            }
        }

        /// <summary>
        /// Tick size is measured against the rectangle that remains after the line, then taken from
        /// the top at End or from the bottom otherwise, the same way as the line.
        /// </summary>
        protected override void _layoutTickViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutTickViews(render, rectangle, context);
            double size = 0;
            size = this._measureTicks(render, rectangle.size);
            rectangle.height -= size;
            if (this._position() == AxisPosition.End)
            {
                rectangle.top += size;
            }
        }

        /// <summary>
        /// Labels go on the top side only when the axis is at End and labels are not forced to
        /// Start.
        /// </summary>
        protected override void _layoutLabelViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutLabelViews(render, rectangle, context);

            var labelPosition = this._labels();
            var reverseDirection = this._position() == AxisPosition.End;
            if (labelPosition == AxisPosition.Start)
            {
                reverseDirection = false;
            }


            // The last entry of _axisLabelHeightList is the ordinary label row; the entries before
            // it belong to group labels, laid out in _layoutGroupLabelViews.
            var labelHeight = ArrayExtension.get<double>(this._axisLabelHeightList, this._axisLabelHeightList.Count - 1);
            rectangle.height -= labelHeight;

            if (reverseDirection)
            {
                rectangle.top += labelHeight;
            }

        }


        protected override void _layoutGroupLabelViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutGroupLabelViews(render, rectangle, context);

            var labelPosition = this._labels();
            var reverseDirection = this._position() == AxisPosition.End;
            if (labelPosition == AxisPosition.Start)
            {
                reverseDirection = false;
            }

            // Sums every label height except the last, so [12, 14, 20] reserves 26 for group
            // labels, while 20 goes to the ordinary labels.
            var group_property_heigth = 0.0;

            for (var i = 0; i < this._axisLabelHeightList.Count - 1; i++)
            {
                group_property_heigth += ArrayExtension.get<double>(this._axisLabelHeightList, i);
            }

            rectangle.height -= group_property_heigth;
            if (reverseDirection)
            {
                rectangle.top += group_property_heigth;
            }
        }

        /// <summary>
        /// With no unit label view nothing is laid out and the rectangle is left unchanged.
        /// </summary>
        protected override void _layoutUnitLabelView(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var unitLabelView = this._unitLabelView();
            if (unitLabelView == null)
            {
                return;
            }
            var unitLabelPosition = this._labels();
            var reverseDirection = this._position() == AxisPosition.End;
            if (unitLabelPosition == AxisPosition.Start)
                reverseDirection = false;

            var measure = unitLabelView._measure(render, rectangle.size);
            var size = measure._size;
            // If not reversed, the unit label is placed at the bottom edge of the remaining
            // rectangle (top = bottom - height). If reversed, it keeps the rectangle's top, and
            // the rectangle's top then moves down by the label height.
            var labelRect = rectangle.clone();
            if (!reverseDirection)
                labelRect.top = rectangle.bottom - size.height;
            labelRect.height = size.height;
            unitLabelView._layout(render, labelRect, context);
            rectangle.height -= size.height;
            if (reverseDirection)
                rectangle.top += size.height;
        }

        /// <summary>
        /// Returns an empty list when there is no plot rectangle, or when the scale range is not
        /// positive and there are no data ticks.
        /// </summary>
        protected override List<ICategoryValueView> _createCategoryValueViews(IOrdinalAxisScale scale)
        {
            var result = new List<ICategoryValueView>();

            var plotRect = this._plotRect();
            if (plotRect == null)
            {
                return result;
            }

            // A zero or negative nice range falls back to the count of data ticks, so each tick
            // still gets a slot width of plot width divided by that count.
            var range = scale.niceMax() - scale.niceMin();
            if (range <= 0)
            {
                if (scale._dataTicks().Count > 0)
                    range = scale._dataTicks().Count;
                else
                    return result;
            }
            var top = plotRect.top;
            var height = plotRect.height;
            foreach (var tick in scale._dataTicks())
            {
                // Ticks whose scale value is null or NaN get no category view.
                var value = scale.value(tick);
                if (value == null)
                    continue;
                if (Functions.isNaN(value))
                    continue;
                // Slot width is plot width over range: a width of 400 and a range of 4 give 100,
                // so left starts at value minus 6.25.
                var width = plotRect.width / range;
                var left = value.Value - width / 16;


                // Collects, across all plot views, the cartesian point views whose group reports
                // an x scale value equal to this tick; non-cartesian point views are ignored.
                var plotViews = this._getCoordinateSystemView()._getPlotViews();
                var value_ = this._itemValue(tick);
                var groups = new List<IPointView>();
                if (plotViews != null)
                {
                    if (plotViews.Length != 0)
                    {
                        foreach (var plotView in plotViews)
                        {
                            plotView._traversePointView<ITraverseContext>((c, d) =>
                            {
                                if (c is ICartesianPointView)
                                {
                                    var pointView = c as ICartesianPointView;
                                    var value2 = pointView._getCartesianSeriesView()._getCartesianGroupView()._getXScaleValue(pointView);
                                    if (value2 == tick)
                                    {
                                        groups.push(c);
                                    }
                                }
                            }, null);
                        }
                    }
                }

                // Clamps the slot to the axis rectangle. With left 90 and an axis left of 100, the
                // width loses 10 and left becomes 100; the right edge is then cut back to the
                // axis's right edge.
                if (left < this._rectangle().left)
                {
                    width -= this._rectangle().left - left;
                    left = this._rectangle().left;
                }
                var right = this._rectangle().left + this._rectangle().width;

                if (left + width > right)
                {
                    width = right - left;
                }

                // The rectangle is offset by a sixteenth of the width and height, so its x is the
                // clamped left plus width/16 and its y is the plot top plus height/16.
                var rect = new _RectangleShape(left + width / 16, top + height / 16, width, height, 0);
                var categoryValueView = new _HorizontalCartesianCategoryValueView(value_, this, groups, rect, value.Value);
                categoryValueView._setTick(tick);
                result.push(categoryValueView);
            }
            return result;
        }


        /// <summary>
        /// Re-lays out existing category views. Each gets an equal share of the plot width by view
        /// count, not by scale range.
        /// </summary>
        protected override void _layoutCategoryValueView()
        {
            if (this.___categoryValueViews == null || this.___categoryValueViews.Count <= 0)
            {
                return;
            }
            var scale = this._scaleModel;
            var top = this._plotRect().top;
            var width = this._plotRect().width / this.___categoryValueViews.Count;
            var height = this._plotRect().height;
            foreach (var item in this.___categoryValueViews)
            {
                var tick = item._getTick();
                // Views whose tick now maps to null or NaN keep their earlier layout.
                var value = scale._value(tick);
                if (value == null)
                    continue;
                if (Functions.isNaN(value))
                    continue;
                // The two width/16 terms cancel, so the rectangle's left edge is the scale value
                // itself.
                var left = value.Value - width / 16 + width / 16;


                var shape = new _RectangleShape(left, top + height / 16, width, height, 0);
                item._layout(shape);
            }
        }

        /// <summary>
        /// Records how far the base margin rectangle extends past the axis rectangle on either
        /// side. A margin left of 90 against an axis left of 100 stores a left margin of 10; no
        /// overflow leaves the stored margins unchanged.
        /// </summary>
        protected override IRectangle _setMargin()
        {
            var margin = base._setMargin();
            if (margin.left < this._rectangle().left)
            {
                this._setLeftMargin(this._rectangle().left - margin.left);
            }
            if (margin.right > this._rectangle().right)
            {
                this._setRightMargin(margin.right - this._rectangle().right);
            }
            return margin;
        }

        /// <summary>
        /// Grows the base clip rectangle to include label bounds, either when an origin is set and
        /// labels are not Middle, or when the view position differs from the label position.
        /// </summary>
        protected override IRectangle _getClipRectangle()
        {
            var rect = base._getClipRectangle();

            var origin = this._getAcutalOrigin();
            var position = this.getViewPosition();
            var labelPosition = this.getLabelPosition();
            if ((origin != null && this._labels() != AxisPosition.Middle) || position != labelPosition)
            {
                foreach (var labelView in this._labelViews())
                {
                    if (labelView._isVisible())
                    {
                        // Middle labels are left out of the union, so in that case only the unit
                        // label can widen the clip.
                        if (!(this._labels() == AxisPosition.Middle))
                        {
                            // Each label's clip contribution is the axis-aligned box around the
                            // four corners of its rotated rectangle.
                            var rectangle = labelView._getRotatedRectangle();
                            var left = TypeScript.Math.min(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                            var right = TypeScript.Math.max(rectangle.leftTop.x, rectangle.rightTop.x, rectangle.rightBottom.x, rectangle.leftBottom.x);
                            var top = TypeScript.Math.min(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);
                            var bottom = TypeScript.Math.max(rectangle.leftTop.y, rectangle.rightTop.y, rectangle.rightBottom.y, rectangle.leftBottom.y);

                            rect = _RectangleUtility._unionOfRectangles(rect, new _Rectangle(left, top, right - left, bottom - top));
                        }
                    }
                }

                var unitLabelView = this._unitLabelView();
                if (unitLabelView != null)
                {
                    if (unitLabelView._isVisible())
                    {
                        var textPadding = unitLabelView._getOption().textStyle.padding;
                        var labelRect = unitLabelView._getRotatedRectangle();
                        var left = TypeScript.Math.min(labelRect.leftTop.x, labelRect.rightTop.x, labelRect.rightBottom.x, labelRect.leftBottom.x);
                        var right = TypeScript.Math.max(labelRect.leftTop.x, labelRect.rightTop.x, labelRect.rightBottom.x, labelRect.leftBottom.x);
                        var top = TypeScript.Math.min(labelRect.leftTop.y, labelRect.rightTop.y, labelRect.rightBottom.y, labelRect.leftBottom.y);
                        var bottom = TypeScript.Math.max(labelRect.leftTop.y, labelRect.rightTop.y, labelRect.rightBottom.y, labelRect.leftBottom.y);
                        var resultRect = new _Rectangle(left, top, right - left, bottom - top);
                        // Unit label padding is added across the axis's orientation: left and
                        // right padding for Vertical, top and bottom padding for Horizontal. A
                        // null padding adds nothing.
                        if (this._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Vertical)
                        {
                            resultRect.left = resultRect.left - (textPadding == null ? 0 : textPadding.left.value);
                            resultRect.width = resultRect.width + (textPadding == null ? 0 : textPadding.left.value + textPadding.right.value);
                        }
                        else
                        {
                            if (this._orientation() == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
                            {
                                resultRect.top = resultRect.top - (textPadding == null ? 0 : textPadding.top.value);
                                resultRect.height = resultRect.height + (textPadding == null ? 0 : textPadding.top.value + textPadding.bottom.value);
                            }
                        }
                        rect = _RectangleUtility._unionOfRectangles(rect, resultRect);
                    }
                }
            }

            // The margins from _setMargin widen the clip horizontally, so label overflow past the
            // axis ends is not clipped.
            rect.left -= this._getLeftMargin();
            rect.width += this._getLeftMargin() + this._getRightMargin();
            return rect;
        }
    }
}
