/*
 * Places the data label of one candlestick point. A point without both a top and a bottom line
 * start has no candle, so its label is hidden and layout is skipped. Otherwise _layoutContent
 * measures the text and resolves the configured position into Middle, Inside or Outside through
 * _honorPosition. _arrangeContent then sets the leader line ends (_startPoint, _endPoint) and lays
 * out the text box, clamped to the data-labels rectangle. The resolution must come first, because
 * _arrangeContent treats every non-Middle position other than Inside as outside.
 */
using System;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CandlestickPointDataLabelView : _XyCartesianPointDataLabelView<ICandlestickPointView>
    {
        public _CandlestickPointDataLabelView(ICandlestickPointView pointView, IDataLabelContent model, IPlotConfigTextOption option) : base(pointView, model, option)
        {
        }
        /// <summary>
        /// Derives three points from the candle center. point is the anchor on the candle edge,
        /// startPoint is that anchor moved by the offset toward the label, and textAnchor is the
        /// centre of the text box.
        /// </summary>
        private void _arrangeContent(IRender render, IRenderContext context, TextPosition textPosition, Placement placement, double offset, ISize size, IRectangle bounds)
        {
            IPoint center = null, startPoint = null, point = null, textAnchor = null;
            var _barView = this._pointView;
            var _rectangle = _barView._getRectangle();
            var _topLineStart = _barView._getTopLineStart();
            var _bottomLineStart = _barView._getBottomLineStart();
            var _topLineEnd = _barView._getTopLineEnd();
            var _bottomLineEnd = _barView._getBottomLineEnd();
            // The center is the midpoint of the top and bottom line ends, not the center of the
            // body rectangle.
            center = new _Point((_topLineEnd.x + _bottomLineEnd.x) / 2, (_topLineEnd.y + _bottomLineEnd.y) / 2);
            // Each point is cloned so it can be moved without changing the others.
            startPoint = center.clone();
            point = center.clone();
            textAnchor = center.clone();
            switch (textPosition)
            {
                case TextPosition.Middle:
                    // Middle keeps the text on the center and only shifts it sideways to stay in
                    // bounds: center x 95, width 20, bounds.right 100 gives 95 + 10 > 100, so the
                    // anchor x becomes 90.
                    if (textAnchor.x + (size.width / 2) > bounds.right)
                    {
                        textAnchor.x = bounds.right - size.width / 2;
                    }
                    else if (textAnchor.x - (size.width / 2) < bounds.left)
                    {
                        textAnchor.x = bounds.left + size.width / 2;
                    }
                    break;
                default:
                    // The offset sign is dropped here because _honorPosition has already folded a
                    // negative offset into the Inside or Outside choice.
                    var falling = textPosition == TextPosition.Inside;
                    if (offset < 0)
                    {
                        offset = -offset;
                    }
                    switch (placement)
                    {
                        case Placement.Auto:
                        case Placement.Top:
                        case Placement.Bottom:
                            {
                                var top = placement == Placement.Auto || placement == Placement.Top;
                                // Auto is handled as Top: 1 selects the top line start and 0 the
                                // bottom one.
                                var _placementStack = top ? 1 : 0;
                                if (_placementStack != 0)
                                {
                                    point.y = _topLineStart.y;
                                    startPoint.y = _topLineStart.y;
                                }
                                else
                                {
                                    point.y = _bottomLineStart.y;
                                    startPoint.y = _bottomLineStart.y;
                                }
                                // Top with Inside, or Bottom with Outside, moves the label toward
                                // bounds.bottom. The other two pairs move it toward bounds.top:
                                // top line y 50, offset 5, height 12 gives startPoint.y 45 and
                                // anchor y 39.
                                if (_placementStack == Convert.ToInt32(falling))
                                {
                                    startPoint.y += offset;
                                    // startPoint is the near edge of the text box, so the clamp
                                    // keeps its far edge inside bounds.
                                    if (startPoint.y + size.height > bounds.bottom)
                                    {
                                        startPoint.y = bounds.bottom - size.height;
                                    }
                                    textAnchor.y = startPoint.y + size.height / 2;
                                }
                                else
                                {
                                    startPoint.y -= offset;
                                    if (startPoint.y - size.height < bounds.top)
                                    {
                                        startPoint.y = bounds.top + size.height;
                                    }
                                    textAnchor.y = startPoint.y - size.height / 2;
                                }
                                break;
                            }
                        case Placement.Left:
                        case Placement.Right:
                            {
                                var left = placement == Placement.Left;
                                if (left)
                                {
                                    // Left and Right anchor on the body rectangle's side edges,
                                    // half its width from the center.
                                    point.x = center.x - _rectangle.width / 2;
                                    startPoint.x = point.x;
                                }
                                else
                                {
                                    point.x = center.x + _rectangle.width / 2;
                                    startPoint.x = point.x;
                                }
                                // Left with Inside, or Right with Outside, moves the label toward
                                // increasing x; the other pairs move it the other way.
                                if (falling == left)
                                {
                                    startPoint.x += offset;
                                    if (startPoint.x + size.width > bounds.right)
                                    {
                                        startPoint.x = bounds.right - size.width;
                                    }
                                    textAnchor.x = startPoint.x + size.width / 2;
                                }
                                else
                                {
                                    startPoint.x -= offset;
                                    if (startPoint.x - size.width < bounds.left)
                                    {
                                        startPoint.x = bounds.left + size.width;
                                    }
                                    textAnchor.x = startPoint.x - size.width / 2;
                                }
                                break;
                            }
                    }
                    break;
            }
            // The leader line runs from the candle edge to the offset point next to the text.
            _startPoint = point;
            _endPoint = startPoint;
            // The text box is size-sized and centred on textAnchor.
            this._textView()._layout(render, new _Rectangle(textAnchor.x - size.width / 2, textAnchor.y - size.height / 2, size.width, size.height), context);
        }
        /// <summary>
        /// Turns the requested position into Middle, Inside or Outside, where a negative offset
        /// swaps Inside and Outside.
        /// </summary>
        private TextPosition _honorPosition(TextPosition position, Placement placement, IRectangle rectangle, IRectangle plotRectangle, double offset, ISize size)
        {
            if (position == TextPosition.Middle)
            {
                return TextPosition.Middle;
            }
            // For Auto with a positive offset, Outside is preferred unless the text would cross
            // the plot rectangle. With a negative offset, Inside is preferred under the same test.
            if (position == TextPosition.Auto)
            {
                var negative = offset < 0;
                if (offset < 0)
                {
                    offset = -offset;
                }
                // Top and Bottom both test against the top line start. Left and Right test against
                // the rectangle's center x.
                var _topLineStart = this._pointView._getTopLineStart();
                var center = rectangle.center;
                switch (placement)
                {
                    case Placement.Auto:
                    case Placement.Top:
                        if (negative)
                        {
                            if (_topLineStart.y + offset + size.height > plotRectangle.bottom)
                            {
                                return TextPosition.Outside;
                            }
                            return TextPosition.Inside;
                        }
                        // Example: top line y 20, offset 5, height 12 and plot top 10 give 20 - 5
                        // - 12 = 3 < 10, so Inside.
                        if (_topLineStart.y - offset - size.height < plotRectangle.top)
                        {
                            return TextPosition.Inside;
                        }
                        return TextPosition.Outside;
                    case Placement.Bottom:
                        if (negative)
                        {
                            if (_topLineStart.y - offset - size.height < plotRectangle.top)
                            {
                                return TextPosition.Outside;
                            }
                            return TextPosition.Inside;
                        }
                        if (_topLineStart.y + offset + size.height > plotRectangle.bottom)
                        {
                            return TextPosition.Inside;
                        }
                        return TextPosition.Outside;
                    case Placement.Left:
                        if (negative)
                        {
                            if (center.x + offset + size.width > plotRectangle.right)
                            {
                                return TextPosition.Outside;
                            }
                            return TextPosition.Inside;
                        }
                        if (center.x - offset - size.width < plotRectangle.left)
                        {
                            return TextPosition.Inside;
                        }
                        return TextPosition.Outside;
                    case Placement.Right:
                        if (negative)
                        {
                            if (center.x - offset - size.width < plotRectangle.left)
                            {
                                return TextPosition.Outside;
                            }
                            return TextPosition.Inside;
                        }
                        if (center.x + offset + size.width > plotRectangle.right)
                        {
                            return TextPosition.Inside;
                        }
                        return TextPosition.Outside;
                }
                // Auto survives only for a placement outside the four listed cases.
                return TextPosition.Auto;
            }
            // A negative offset turns Inside into Outside.
            if (position == TextPosition.Inside)
            {
                if (offset < 0)
                {
                    return TextPosition.Outside;
                }
                return TextPosition.Inside;
            }
            // Any other position, such as Outside, turns into Inside on a negative offset.
            if (offset < 0)
            {
                return TextPosition.Inside;
            }
            return TextPosition.Outside;
        }
        private bool _hasCandle()
        {
            // A candle exists only when both line starts are non-null.
            return this._pointView._getTopLineStart() != null && this._pointView._getBottomLineStart() != null;
        }
        public override bool _isVisible()
        {
            // Without a candle the label is hidden before the base visibility rules are consulted.
            if (!this._hasCandle())
                return false;
            return base._isVisible();
        }
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            if (!this._hasCandle())
            {
                return;
            }
            var _cpv = this._pointView._getPlotView() as ICartesianPlotView;
            // The incoming rectangle is replaced by the point's own rectangle.
            rectangle = this._pointView._getRectangle();
            // The Auto choice tests against the plot rectangle, but the final placement is clamped
            // to the layout's data-labels rectangle.
            var textBounds = _cpv._getLayoutView()._dataLabelsRectangle();
            // The text is measured at most maxWidth wide, with a fixed height limit.
            var size = this._measure(render, new _Size(maxWidth, 38))._size;
            var offset = this.__option.offset;
            var position = this._position();
            var placement = this.__option.placement;
            // The position must be resolved here, since _arrangeContent only tells Middle and
            // Inside apart from everything else.
            var textPosition = this._honorPosition(position, placement, rectangle, _cpv._rectangle(), offset, size);
            this._arrangeContent(render, context, textPosition, placement, offset, size, textBounds);
            return;
        }
    }
}
