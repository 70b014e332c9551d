/*
 * Lays out the data label of one HLOC point. _layoutContent first checks that the point has both
 * high-low ends. It then measures the text and resolves the configured text position into a
 * concrete one with _calculateTextPosition. Last, _applyPlacement computes the anchor and end
 * points, clamps the text to the data-label area and lays out the text view. _isVisible hides the
 * label whenever either high-low end is missing.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HlocPointDataLabelView : _XyCartesianPointDataLabelView<IHlocPointView>
    {
        public _HlocPointDataLabelView(IHlocPointView pointView, IDataLabelContent model, IPlotConfigTextOption option)
            : base(pointView, model, option)
        {
        }

        /// <summary>
        /// Horizontal positions use the point rectangle's edges. Vertical anchors use the high or
        /// low end of the high-low line, or the open or close tick.
        /// </summary>
        private void _applyPlacement(IRender render, IRenderContext context, TextPosition textPositon, Placement placement, double offset, ISize size, IRectangle totalRectangle)
        {
            IPoint start = default(IPoint), end = default(IPoint), position = default(IPoint);
            IRectangle pointRectangle = _pointView._getRectangle();
            IPoint high = _pointView._highLowStart(), low = _pointView._highLowEnd();

            switch (textPositon)
            {
                // Center ignores placement and offset. Start, end and text all sit at the
                // rectangle centre.
                case TextPosition.Center:
                    start = pointRectangle.center;
                    end = pointRectangle.center;
                    position = pointRectangle.center;

                    // Only x is clamped here, so the text stays inside the area horizontally.
                    // Example: right=100, width=40, center.x=90 gives 90+20>100, so x becomes 80.
                    if (position.x + size.width / 2 > totalRectangle.right)
                        position.x = totalRectangle.right - size.width / 2;
                    else if (position.x - size.width / 2 < totalRectangle.left)
                        position.x = totalRectangle.left + size.width / 2;
                    break;
                default:
                    // Outside and an unresolved Auto both count as not inside here.
                    bool inside = textPositon == TextPosition.Inside;
                    // The offset's sign was already used in _calculateTextPosition to flip inside
                    // and outside, so only its magnitude matters here.
                    if (offset < 0)
                        offset = -offset;

                    switch (placement)
                    {
                        case Placement.Auto:
                        case Placement.Top:
                        case Placement.Bottom:
                            // Auto placement anchors at the top, the same as Top.
                            bool isUp = placement == Placement.Auto || placement == Placement.Top;

                            if (isUp)
                            {
                                start.y = high.y;
                                end.y = high.y;
                            }
                            else
                            {
                                start.y = low.y;
                                end.y = low.y;
                            }

                            // The label moves downward (y grows) when it is above and inside, or
                            // below and outside. Example: high.y=50, offset=10, height=20,
                            // bottom=70 gives end 60; 60+20>70 clamps end to 50, so the text
                            // centre is at 60.
                            if (isUp == inside)
                            {
                                end.y += offset;
                                if (end.y + size.height > totalRectangle.bottom)
                                    end.y = totalRectangle.bottom - size.height;

                                position.y = end.y + size.height / 2;
                            }
                            else
                            {
                                // Mirror case: the label moves upward and is clamped so that its
                                // full height stays below the area's top.
                                end.y -= offset;
                                if (end.y - size.height < totalRectangle.top)
                                    end.y = totalRectangle.top + size.height;

                                position.y = end.y - size.height / 2;
                            }
                            break;
                        case Placement.Left:
                        case Placement.Right:
                            bool isLeft = placement == Placement.Left;

                            // Left anchors at the rectangle's left edge, at the open tick's y when
                            // that tick exists. Right anchors at the right edge, at the close
                            // tick's y. Without the tick, y is not set.
                            if (isLeft)
                            {
                                start.x = pointRectangle.left;
                                end.x = start.x;
                                if (_pointView._openStart() != null)
                                {
                                    start.y = _pointView._openStart().y;
                                    end.y = start.y;
                                    position.y = start.y;
                                }
                            }
                            else
                            {
                                start.x = pointRectangle.right;
                                end.x = start.x;
                                if (_pointView._closeStart() != null)
                                {
                                    start.y = _pointView._closeStart().y;
                                    end.y = start.y;
                                    position.y = start.y;
                                }
                            }

                            // Left-inside and right-outside both move the label rightward.
                            // Example: left=30, offset=5, width=40, right bound=60 gives end 35;
                            // 35+40>60 clamps end to 20, so the text centre is at x=40.
                            if (inside == isLeft)
                            {
                                end.x += offset;
                                if (end.x + size.width > totalRectangle.right)
                                    end.x = totalRectangle.right - size.width;

                                position.x = end.x + size.width / 2;
                            }
                            else
                            {
                                end.x -= offset;
                                if (end.x - size.width < totalRectangle.left)
                                    end.x = totalRectangle.left + size.width;

                                position.x = end.x - size.width / 2;
                            }
                            break;
                    }
                    break;
            }

            _startPoint = start;
            _endPoint = end;

            // The text rectangle is centred on the computed position and has the measured size.
            _textView()._layout(render, new _Rectangle(position.x - size.width / 2, position.y - size.height / 2, size.width, size.height), context);
        }

        /// <summary>
        /// Resolves the requested position. Center passes through unchanged. Auto picks Inside or
        /// Outside depending on whether the label fits in the usable rectangle. For explicit
        /// positions, a negative offset swaps Inside and Outside.
        /// </summary>
        private TextPosition _calculateTextPosition(TextPosition textPosition, Placement placement, IRectangle pointRectangle, IRectangle usableRectangle, double offset, ISize size)
        {
            if (textPosition == TextPosition.Center)
                return TextPosition.Center;
            if (textPosition == TextPosition.Auto)
            {
                // A negative offset reverses the direction the label moves, so the fit test checks
                // the opposite side.
                bool negative = offset < 0;
                if (offset < 0)
                    offset = -offset;

                // The vertical tests use the high-low start point for both Top and Bottom
                // placements.
                IPoint point = _pointView._highLowStart();
                IPoint center = pointRectangle.center;
                switch (placement)
                {
                    case Placement.Auto:
                    case Placement.Top:
                        if (negative)
                        {
                            if (point.y + offset + size.height > usableRectangle.bottom)
                                return TextPosition.Outside;

                            return TextPosition.Inside;
                        }

                        // Outside above the bar must clear the top. Example: point.y=25,
                        // offset=10, height=20, top=0 gives 25-10-20=-5<0, so the label goes
                        // Inside.
                        if (point.y - offset - size.height < usableRectangle.top)
                            return TextPosition.Inside;

                        return TextPosition.Outside;
                    case Placement.Bottom:
                        if (negative)
                        {
                            if (point.y - offset - size.height < usableRectangle.top)
                                return TextPosition.Outside;

                            return TextPosition.Inside;
                        }

                        if (point.y + offset + size.height > usableRectangle.bottom)
                            return TextPosition.Inside;

                        return TextPosition.Outside;
                    // The horizontal tests measure from the rectangle centre, while
                    // _applyPlacement anchors at the edges.
                    case Placement.Left:
                        if (negative)
                        {
                            if (center.x + offset + size.width > usableRectangle.right)
                                return TextPosition.Outside;

                            return TextPosition.Inside;
                        }

                        if (center.x - offset - size.width < usableRectangle.left)
                            return TextPosition.Inside;

                        return TextPosition.Outside;
                    case Placement.Right:
                        if (negative)
                        {
                            if (center.x - offset - size.width < usableRectangle.left)
                                return TextPosition.Outside;

                            return TextPosition.Inside;
                        }

                        if (center.x + offset + size.width > usableRectangle.right)
                            return TextPosition.Inside;

                        return TextPosition.Outside;
                }

                // A placement outside the four cases leaves the position as Auto.
                return TextPosition.Auto;
            }

            if (textPosition == TextPosition.Inside)
            {
                if (offset < 0)
                    return TextPosition.Outside;

                return TextPosition.Inside;
            }

            // Outside, and any other value reaching this point, becomes Outside, or Inside when
            // the offset is negative.
            if (offset < 0)
                return TextPosition.Inside;

            return TextPosition.Outside;
        }

        /// <summary>
        /// A label can be laid out only when both ends of the high-low line exist.
        /// </summary>
        private bool _layoutable()
        {
            IHlocPointView pointView = _pointView;
            IPoint start = pointView._highLowStart(), end = pointView._highLowEnd();

            return start != null && end != null;
        }

        /// <summary>
        /// When the label cannot be laid out it is hidden and the base check is skipped.
        /// </summary>
        public override bool _isVisible()
        {
            if (_layoutable())
                return base._isVisible();

            return false;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (!_layoutable())
                return;

            ICartesianPlotView plot = _pointView._getPlotView() as ICartesianPlotView;

            // The rectangle passed in is replaced by the point's own rectangle, so all placement
            // is relative to the point.
            rectangle = _pointView._getRectangle();

            // Clamping uses the layout view's data-label area. The Auto decision below uses the
            // plot rectangle instead.
            IRectangle totalRectangle = plot._getLayoutView()._dataLabelsRectangle();

            double offset = __option.offset;

            Placement placement = __option.placement;

            ISize size = _measure(render, new _Size(maxWidth, 38))._size;

            TextPosition textPosition = _position();
            // The size must be measured first because the Auto fit tests depend on the label's
            // width and height.
            TextPosition finalPosition = _calculateTextPosition(textPosition, placement, rectangle, plot._rectangle(), offset, size);

            _applyPlacement(render, context, finalPosition, placement, offset, size, totalRectangle);
        }
    }
}
