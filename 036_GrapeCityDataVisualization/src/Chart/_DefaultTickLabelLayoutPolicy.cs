/*
 * Measures and places the tick labels of a chart axis. `_measure` applies the label text style
 * inside a render transform and calls `_calculateMaxLabelSize`, which asks `_labelsOverflowSize`
 * for a wrap constraint for each label. `_measure` then turns the largest label box into the band
 * size needed at the axis label angle. `_layout` measures each label again, maps its tick through
 * the axis scale and anchors it with the connecting-point helpers. Every public entry pairs
 * `beginTransform` with `restoreTransform`, so style changes stay inside the call. Each label
 * keeps its overflow flag and measure info between the two passes of `_layout`.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultTickLabelLayoutPolicy : ITickLabelLayoutPolicy
    {
        /// <summary>
        /// Returns the largest width and the largest height found across the labels, and these may
        /// come from different labels. An empty list gives 0x0. This method opens no transform of
        /// its own, so the caller must already have applied the text style.
        /// </summary>
        public virtual ISize _calculateMaxLabelSize(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
        {
            ISize labelOverflowSize;
            IMargin labelPadding = _getPadding(axis);
            // Padding is taken across the axis: top plus bottom on a horizontal axis, left plus
            // right otherwise.
            double expandSizeWithPadding = _isHorizontal(axis) ? labelPadding.top + labelPadding.bottom : labelPadding.left + labelPadding.right;
            double? angle = axis._getCorrectAngle();
            // A null angle is treated as unrotated.
            double labelAngle = angle != null ? (double)angle : 0;
            _Size labelMaxSize = new _Size(0, 0);
            foreach (IAxisTickLabelView label in labels)
            {
                // The axis overflow flag is copied onto each label before its overflow mode is
                // read and before it is measured.
                label._setAutoOverflow(axis._autoOverflow);
                labelOverflowSize = null;
                if (label._textOverflow() != TextOverflow.None)
                {
                    labelOverflowSize = _labelsOverflowSize(axis, axisLabelLayoutPolicy, render, suggestedSize, label, labels.Count, labelAngle);
                    // Null comes back when the mode is not Wrap or the label cannot wrap. In that
                    // case the whole suggested size is the limit, with padding taken off its
                    // height: 300x40 with padding 4 and 4 becomes 300x32.
                    if (labelOverflowSize == null)
                    {
                        labelOverflowSize = suggestedSize.clone();
                        labelOverflowSize.height -= expandSizeWithPadding;
                    }
                }
                // A null overflow size measures the label without a limit, which is what happens
                // when overflow is None.
                ISize labelSize = label._measure(render, labelOverflowSize)._size;
                if (labelMaxSize.width < labelSize.width)
                {
                    labelMaxSize.width = labelSize.width;
                }
                if (labelMaxSize.height < labelSize.height)
                {
                    labelMaxSize.height = labelSize.height;
                }
            }
            return labelMaxSize;
        }
        /// <summary>
        /// Measures one label the same way as the max-size pass. A label that is not among the axis
        /// major tick labels gets 0x0. Here textStyle is applied after labelStyle, so it wins
        /// wherever both set a value. The count of major tick labels is the divisor for the
        /// per-label slot.
        /// </summary>
        public ISize _calculateLabelSize(IAxisView axis, IAxisTickLabelView label, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
        {
            var labels = axis._majorTickLabelViews();
            if (labels.indexOf(label) == -1)
            {
                return new _Size(0, 0);
            }
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, axis._getDefinition()._option.labelStyle);
            _OptionUtility._applyTextStyleOption(render, axis._getDefinition()._option.textStyle);
            double? angle = axis._getCorrectAngle();
            double labelAngle = angle == null ? 0 : (double)angle;
            ISize labelOverflowSize = null;
            label._setAutoOverflow(axis._autoOverflow);
            if (label._textOverflow() != TextOverflow.None)
            {
                // Unlike `_calculateMaxLabelSize`, a null result here gets no fallback, so the
                // label is measured without a limit.
                labelOverflowSize = _labelsOverflowSize(axis, axisLabelLayoutPolicy, render, suggestedSize, label, labels.Count, labelAngle);
            }
            ISize labelSize = label._measure(render, labelOverflowSize)._size;
            render.restoreTransform();
            return labelSize;
        }
        /// <summary>
        /// Returns the axis-aligned bounding box of the largest label box rotated by the axis label
        /// angle. Example: 100x20 at 30 degrees gives height 100·0.5+20·0.866≈67.3 and width
        /// 100·0.866+20·0.5≈96.6.
        /// </summary>
        public virtual ISize _measure(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize suggestedSize)
        {
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, axis._getDefinition()._option.labelStyle);
            ISize size = _calculateMaxLabelSize(axis, labels, axisLabelLayoutPolicy, render, suggestedSize);
            double width = size.width;
            double height = size.height;
            double? angle = axis._getCorrectAngle();
            // `_getCorrectAngle` must return a value here, because `.Value` on a null nullable
            // throws `InvalidOperationException`.
            double labelAngle = angle.Value;
            if (labelAngle != 0)
            {
                double labelAngleRadian = labelAngle * Math.PI / 180;
                height = size.width * Math.abs(Math.sin(labelAngleRadian)) + size.height * Math.abs(Math.cos(labelAngleRadian));
                width = size.width * Math.abs(Math.cos(labelAngleRadian)) + size.height * Math.abs(Math.sin(labelAngleRadian));
            }
            var result = new _Size(width, height);
            render.restoreTransform();
            return result;
        }
        /// <summary>
        /// Works in two passes. The first measures every label and records the largest text size.
        /// The second places each label at its scaled tick position inside the rectangle. Labels
        /// whose tick does not map to a number are marked invisible and are not laid out.
        /// </summary>
        public virtual void _layout(IAxisView axis, List<IAxisTickLabelView> labels, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, axis._getDefinition()._option.textStyle);
            _OptionUtility._applyTextStyleOption(render, axis._getDefinition()._option.labelStyle);
            double? angle = axis._getCorrectAngle();
            double labelAngle = angle == null ? 0 : (double)angle;
            bool isHorizontal = _isHorizontal(axis);
            IMargin labelPadding = _getPadding(axis);
            bool isNear = _isNear(axis);
            double maxWidth = 0;
            double maxHeight = 0;
            foreach (IAxisTickLabelView label in labels)
            {
                // When the axis hides its labels, nothing is measured, and the second pass treats
                // every label as 0x0.
                if (axis._labels() != AxisPosition.None)
                {
                    label._setAutoOverflow(axis._autoOverflow);
                    // The helper itself returns null for labels that are not in Wrap mode, so each
                    // label is measured here either with a wrap limit or without any limit.
                    ISize labelOverflowSize = _labelsOverflowSize(axis, axisLabelLayoutPolicy, render, rectangle.size, label, labels.Count, labelAngle);
                    label._measure(render, labelOverflowSize);
                    ISize size = label._textView()._getMeasureInfo()._size;
                    maxWidth = Math.max(size.width, maxWidth);
                    maxHeight = Math.max(size.height, maxHeight);
                }
            }
            double labelAngleRadian = _Utility._degreeToRadian(labelAngle);
            // This is the width of the label column on a vertical axis: the horizontal extent of
            // the largest rotated text, capped by the rectangle width minus padding. Example:
            // width 80, right padding 5, largest 100x20 at 0 degrees, near side → min(75, 100) =
            // 75.
            double labelMaxHeightRect = Math.min(isNear ? rectangle.width - labelPadding.right : rectangle.width - labelPadding.left, maxWidth * Math.cos(Math.abs(labelAngleRadian)) + maxHeight * Math.sin(Math.abs(labelAngleRadian)));
            foreach (IAxisTickLabelView label in labels)
            {
                // Reads the measure info that the first pass stored on each label.
                ISize labelSize = axis._labels() == AxisPosition.None ? new _Size(0, 0) : label._textView()._getMeasureInfo()._size;
                var labelTick = label.tick;
                if (isHorizontal)
                {
                    var x = axis._scaleModel._value(labelTick);
                    // A tick that maps to null or NaN gets no position, so the label is hidden and
                    // skipped.
                    if (x == null || Functions.isNaN(x))
                    {
                        label._visible = false;
                        continue;
                    }

                    _Point connectingPoint = new _Point(x.Value, 0);
                    // On the near side labels hang from the top edge plus padding. Otherwise they
                    // sit on the bottom edge minus padding. The rotated shape is built with
                    // radians and the layout rectangle with degrees.
                    if (isNear)
                    {
                        connectingPoint.y = rectangle.top + labelPadding.top;
                        label._setRotatedRectangle(_RectangleShape._fromTopConnectingPoint(connectingPoint, labelSize, labelAngleRadian));
                        label._setTextLocation(connectingPoint);
                        label._setTextAngle(labelAngle);
                        label._layout(render, _fromTopConnectingPoint(connectingPoint, labelSize, labelAngle), context);
                    }
                    else
                    {
                        connectingPoint.y = rectangle.bottom - labelPadding.bottom;
                        label._setRotatedRectangle(_RectangleShape._fromBottomConnectingPoint(connectingPoint, labelSize, labelAngleRadian));
                        label._setTextLocation(connectingPoint);
                        label._setTextAngle(labelAngle);
                        label._layout(render, _fromBottomConnectingPoint(connectingPoint, labelSize, labelAngle), context);
                    }
                }
                else
                {
                    double? y = axis._scaleModel._value(labelTick);
                    if (y == null || Functions.isNaN(y))
                    {
                        label._visible = false;
                        continue;
                    }

                    // A column of width `labelMaxHeightRect` and the full rectangle height. It
                    // sits against the right edge, inside padding, on the near side and against
                    // the left edge otherwise.
                    _Rectangle labelArea = isNear ?
                        new _Rectangle(rectangle.right - labelPadding.right - labelMaxHeightRect, rectangle.top, labelMaxHeightRect, rectangle.height)
                        : new _Rectangle(rectangle.left + labelPadding.left, rectangle.top, labelMaxHeightRect, rectangle.height);

                    HAlign? labelHAlign = axis._getDefinition()._option.labelAlignment;
                    _Point connectingPoint = new _Point(0, y.Value);
                    // An explicit label alignment overrides the default of aligning to the near or
                    // far side of the column.
                    if (labelHAlign != null)
                    {
                        if (labelHAlign == HAlign.Left)
                        {
                            connectingPoint.x = labelArea.left;
                            label._setRotatedRectangle(_RectangleShape._fromLeftConnectingPoint(connectingPoint.clone(), labelSize, labelAngleRadian));
                            label._setTextLocation(connectingPoint.clone());
                            label._setTextAngle(labelAngle);
                            label._layout(render, _fromLeftConnectingPoint(connectingPoint.clone(), labelSize, labelAngle), context);
                        }
                        else if (labelHAlign == HAlign.Center)
                        {
                            connectingPoint.x = labelArea.center.x;
                            // For center alignment, both the rotated shape and the layout
                            // rectangle are centered on the connecting point.
                            label._setRotatedRectangle(new _RectangleShape(connectingPoint.x, connectingPoint.y, labelSize.width, labelSize.height, labelAngleRadian));
                            label._setTextLocation(connectingPoint.clone());
                            label._setTextAngle(labelAngle);
                            label._layout(render, new _Rectangle(connectingPoint.x - labelSize.width / 2, connectingPoint.y - labelSize.height / 2, labelSize.width, labelSize.height), context);
                        }
                        else if (labelHAlign == HAlign.Right)
                        {
                            connectingPoint.x = labelArea.right;
                            label._setRotatedRectangle(_RectangleShape._fromRightConnectingPoint(connectingPoint.clone(), labelSize, labelAngleRadian));
                            label._setTextLocation(connectingPoint.clone());
                            label._setTextAngle(labelAngle);
                            label._layout(render, _fromRightConnectingPoint(connectingPoint.clone(), labelSize, labelAngle), context);
                        }

                        // Clipping is reset first so that no clip from an earlier layout remains.
                        // A line label with no overflow handling is then clipped to the axis
                        // rectangle width when its rotated bounds are wider.
                        if (label is ILineAxisLabelView)
                        {
                            var lineLabel = label as ILineAxisLabelView;
                            lineLabel._setClipping(null);
                            if (label._textOverflow() == TextOverflow.None)
                            {
                                var bound = label._getRotatedRectangle().getBoundRectangle();
                                if (bound.width > rectangle.width)
                                {
                                    var clipping = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rectangle.left, bound.top, rectangle.width, bound.height);
                                    lineLabel._setClipping(clipping);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no alignment set, near-side labels end at the column's right edge
                        // and far-side labels start at its left edge.
                        if (isNear)
                        {
                            connectingPoint.x = labelArea.right;
                            label._setRotatedRectangle(_RectangleShape._fromRightConnectingPoint(connectingPoint.clone(), labelSize, labelAngleRadian));
                            label._setTextLocation(connectingPoint.clone());
                            label._setTextAngle(labelAngle);
                            label._layout(render, _fromRightConnectingPoint(connectingPoint.clone(), labelSize, labelAngle), context);
                        }
                        else
                        {
                            connectingPoint.x = labelArea.left;
                            label._setRotatedRectangle(_RectangleShape._fromLeftConnectingPoint(connectingPoint.clone(), labelSize, labelAngleRadian));
                            label._setTextLocation(connectingPoint.clone());
                            label._setTextAngle(labelAngle);
                            label._layout(render, _fromLeftConnectingPoint(connectingPoint.clone(), labelSize, labelAngle), context);
                        }
                    }
                }
            }
            render.restoreTransform();
        }
        /// <summary>
        /// A label position of Near decides this alone; otherwise the axis position decides.
        /// </summary>
        protected bool _isNear(IAxisView axis)
        {
            if (axis._labels() == AxisPosition.Near)
            {
                return true;
            }
            return axis._position() == AxisPosition.Near;
        }
        protected bool _isHorizontal(IAxisView axis)
        {
            return axis._getDefinition()._orientation == global::GrapeCity.DataVisualization.Chart.Orientation.Horizontal;
        }
        /// <summary>
        /// With no padding in labelStyle, the axis default value is used on all four sides.
        /// Otherwise any side left unset is 0, so padding with only left 6 gives (6, 0, 0, 0).
        /// </summary>
        protected IMargin _getPadding(IAxisView axis)
        {
            double left = 0, top = 0, right = 0, bottom = 0;
            var padding = axis._getDefinition()._option.labelStyle.padding;
            if (padding == null)
            {
                var value = axis._getDefinition()._getDefaultLabelPadding();
                return new _Margin(value, value, value, value);
            }

            if (padding.left != null)
            {
                left = padding.left.value;
            }

            if (padding.top != null)
            {
                top = padding.top.value;
            }

            if (padding.right != null)
            {
                right = padding.right.value;
            }

            if (padding.bottom != null)
            {
                bottom = padding.bottom.value;
            }

            return new _Margin(left, top, right, bottom);
        }
        /// <summary>
        /// Splits the suggested size into one slot per label along the axis. For a vertical axis
        /// the two dimensions are swapped. Example: horizontal 300x40 with 5 labels gives 60x40. A
        /// count of 0 divides a double by zero and so gives an infinite slot.
        /// </summary>
        private ISize _calculateOverflowSize(IAxisView axis, ISize suggestedSize, ISize labelSize, double labelViewsCount, double labelAngle)
        {
            ISize size;
            size = suggestedSize.clone();
            if (this._isHorizontal(axis))
            {
                size = new _Size(suggestedSize.width / labelViewsCount, suggestedSize.height);
            }
            else
            {
                size = new _Size(suggestedSize.height, suggestedSize.width / labelViewsCount);
            }
            double num = Math.acos(labelSize.height / size.width) * 180.0 / Math.PI;
            // For any nonzero angle, every branch swaps width and height, so 60x40 becomes 40x60.
            if (labelAngle != 0.0)
            {
                if (labelAngle >= 18.0 || labelAngle <= 91.0)
                {
                    size = new _Size(size.height, size.width);
                }
                else if (double.IsNaN(num) || Math.abs(num) >= Math.abs(labelAngle))
                {
                    size = new _Size(size.height, size.width);
                }
                else
                {
                    size = new _Size(size.height, size.width);
                }
            }
            return size;
        }
        /// <summary>
        /// Returns the unrotated layout rectangle for a label anchored by its left side. Below 52
        /// degrees absolute, the rectangle starts at the point and is centered vertically. Steeper
        /// positive angles defer to the bottom helper and steeper negative angles to the top
        /// helper. The deferred call passes angle 0, so it returns on its first branch and the
        /// helpers do not recurse further.
        /// </summary>
        protected IRectangle _fromLeftConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            if (Math.abs(angle) < 52.0)
            {
                return new _Rectangle(connectingPoint.x, connectingPoint.y - size.height / 2, size.width, size.height);
            }
            if (angle > 0)
            {
                if (angle >= 18)
                {
                    return this._fromBottomConnectingPoint(connectingPoint, size, 0);
                }
                return new _Rectangle(connectingPoint.x, connectingPoint.y - size.height, size.width, size.height);
            }
            if (angle <= 91)
            {
                return this._fromTopConnectingPoint(connectingPoint, size, 0);
            }
            return new _Rectangle(connectingPoint.x, connectingPoint.y, size.width, size.height);
        }
        /// <summary>
        /// Mirrors the left helper: the rectangle ends at the point and is centered vertically.
        /// Steep positive angles defer to the top helper and steep negative angles to the bottom
        /// helper, each with angle 0.
        /// </summary>
        protected IRectangle _fromRightConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            if (Math.abs(angle) < 52.0)
            {
                return new _Rectangle(connectingPoint.x - size.width, connectingPoint.y - size.height / 2, size.width, size.height);
            }
            if (angle > 0)
            {
                if (angle >= 18)
                {
                    return this._fromTopConnectingPoint(connectingPoint, size, 0);
                }
                return new _Rectangle(connectingPoint.x - size.width, connectingPoint.y, size.width, size.height);
            }
            if (angle <= 91)
            {
                return this._fromBottomConnectingPoint(connectingPoint, size, 0);
            }
            return new _Rectangle(connectingPoint.x - size.width, connectingPoint.y - size.height, size.width, size.height);
        }
        /// <summary>
        /// The rectangle is centered horizontally below the point. Steep positive angles defer to
        /// the left helper and steep negative angles to the right helper, each with angle 0.
        /// </summary>
        protected IRectangle _fromTopConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            if (Math.abs(angle) < 52.0)
            {
                return new _Rectangle(connectingPoint.x - size.width / 2, connectingPoint.y, size.width, size.height);
            }
            if (angle > 0)
            {
                if (angle >= 18)
                {
                    return this._fromLeftConnectingPoint(connectingPoint, size, 0);
                }
                return new _Rectangle(connectingPoint.x, connectingPoint.y, size.width, size.height);
            }
            if (angle <= 91)
            {
                return this._fromRightConnectingPoint(connectingPoint, size, 0);
            }
            return new _Rectangle(connectingPoint.x - size.width, connectingPoint.y, size.width, size.height);
        }
        /// <summary>
        /// The rectangle is centered horizontally above the point. Steep positive angles defer to
        /// the right helper and steep negative angles to the left helper, each with angle 0.
        /// </summary>
        protected IRectangle _fromBottomConnectingPoint(IPoint connectingPoint, ISize size, double angle)
        {
            if (Math.abs(angle) < 52.0)
            {
                return new _Rectangle(connectingPoint.x - size.width / 2, connectingPoint.y - size.height, size.width, size.height);
            }
            if (angle > 0)
            {
                if (angle >= 18)
                {
                    return this._fromRightConnectingPoint(connectingPoint, size, 0);
                }
                return new _Rectangle(connectingPoint.x - size.width, connectingPoint.y - size.height, size.width, size.height);
            }
            if (angle <= 91)
            {
                return this._fromLeftConnectingPoint(connectingPoint, size, 0);
            }
            return new _Rectangle(connectingPoint.x, connectingPoint.y - size.height, size.width, size.height);
        }
        /// <summary>
        /// Returns a wrap limit only for labels in Wrap mode that can wrap into it; otherwise it
        /// returns null. For a vertical axis the base size is swapped first and swapped back in
        /// `_calculateOverflowSize`. Example: base 80x400, side padding 5 and 5, 4 labels gives
        /// 400x70, then a 70x100 limit.
        /// </summary>
        protected ISize _labelsOverflowSize(IAxisView axis, IAxisLabelLayoutPolicy axisLabelLayoutPolicy, IRender render, ISize baseSize, IAxisLabelView labelView, double labelViewsCount, double labelAngle)
        {
            IMargin labelPadding = _getPadding(axis);
            bool isHorizontal = _isHorizontal(axis);
            double expandSizeWithPadding = isHorizontal ? labelPadding.top + labelPadding.bottom : labelPadding.left + labelPadding.right;
            ISize labelOverflowSize = null;
            if (labelView._textOverflow() != TextOverflow.None)
            {
                // The unconstrained measure runs even when the method goes on to return null, so
                // the label's measure info is refreshed either way.
                ISize labelSize = labelView._measure(render, null)._size;
                ISize suggestedSize = !isHorizontal ? new _Size(baseSize.height, baseSize.width) : baseSize.clone();
                if (labelView._textOverflow() != TextOverflow.Wrap)
                {
                    return null;
                }
                suggestedSize.height -= expandSizeWithPadding;
                labelOverflowSize = this._calculateOverflowSize(axis, suggestedSize, labelSize, labelViewsCount, labelAngle);
                // If the label cannot wrap within the computed slot, the caller gets null and
                // falls back to its own handling.
                if (!labelView._canLabelWrap(axisLabelLayoutPolicy, render, labelOverflowSize))
                {
                    labelOverflowSize = null;
                }
            }
            return labelOverflowSize;
        }
    }
}
