/*
 * Places a data label beside the rectangle of a point in an x-y cartesian plot. Layout first turns
 * the configured text position and placement into a side of that rectangle: Top, Bottom, Left or
 * Right, or BestFit for a centred label. When the text position is Auto, it tests whether an
 * outside label on that side would cross the plot rectangle, and if so switches to BestFit, which
 * keeps the label inside the rectangle against the same edge. The text is then measured and laid
 * out, clamped to the data-labels rectangle, and the connector's start and end points are
 * recorded.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Base for point views that are both cartesian and rectangular; the symbol subclass in this
    /// document overrides both _calculatePosition and _layoutContent.
    /// </summary>
    public abstract class _XyCartesianPointDataLabelView<TPointView> : _BaseCartesianPointDataLabelView<TPointView> where TPointView : ICartesianPointView, IRectangleView
    {

        public _XyCartesianPointDataLabelView(TPointView pointView, IDataLabelContent content, Options.IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }

        /// <summary>
        /// Maps the options to a side. Center text always yields BestFit, whatever the placement.
        /// With Auto placement the label goes where the value grows: on unswapped axes a positive,
        /// unreversed point gets Top, and a negative value or a reversed axis flips it to Bottom,
        /// both together give Top again. Swapped axes use Right and Left the same way. Explicit
        /// placements map one to one, and any other placement gives BestFit.
        /// </summary>
        protected virtual Options.Position _calculatePosition(Options.TextPosition textPosition, Options.Placement textPlacement)
        {
            if (textPosition == Options.TextPosition.Center) return Options.Position.BestFit;

            if (textPlacement == Options.Placement.Auto)
            {
                // The plot view is read as a cartesian plot view so that the swap state of the
                // axes is available.
                var plotView = _pointView._getPlotView() as ICartesianPlotView;

                var isPositive = _pointView._isPositive();
                var reversed = _pointView._reversed();

                if (plotView._isSwapedAxes())
                {
                    if (isPositive)
                    {
                        if (!reversed)
                        {
                            return Options.Position.Right;
                        }
                        return Options.Position.Left;
                    }
                    if (!reversed)
                    {
                        return Options.Position.Left;
                    }
                    return Options.Position.Right;
                }
                if (isPositive)
                {
                    if (!reversed)
                    {
                        return Options.Position.Top;
                    }
                    return Options.Position.Bottom;
                }
                if (!reversed)
                {
                    return Options.Position.Bottom;
                }
                return Options.Position.Top;
            }
            switch (textPlacement)
            {
                case Options.Placement.Top:
                    return Options.Position.Top;
                case Options.Placement.Left:
                    return Options.Position.Left;
                case Options.Placement.Right:
                    return Options.Position.Right;
                case Options.Placement.Bottom:
                    return Options.Position.Bottom;
                default:
                    return Options.Position.BestFit;
            }
        }

        /// <summary>
        /// Chooses between Outside and BestFit for Auto text. It adds the offset and the label's
        /// extent beyond the point rectangle's edge on the chosen side, and returns BestFit when
        /// that passes the matching edge of layoutRectangle; in every other case it returns
        /// Outside. Example: top 100, offset 5, label height 20 and layout top 80 give 100 - 5 - 20
        /// = 75 &lt; 80, so BestFit.
        /// </summary>
        protected Options.TextPosition _calculateAutoTextPosition(Options.Position position, ISize labelSize, IRectangle layoutRectangle, double offset)
        {
            var _pointViewRect = _pointView._getRectangle();
            switch (position)
            {
                case Options.Position.Top:
                    if (_pointViewRect.top - offset - labelSize.height < layoutRectangle.top)
                        return Options.TextPosition.BestFit;
                    break;
                case Options.Position.Bottom:
                    if (_pointViewRect.bottom + offset + labelSize.height > layoutRectangle.bottom)
                        return Options.TextPosition.BestFit;
                    break;
                case Options.Position.Left:
                    if (_pointViewRect.left - offset - labelSize.width < layoutRectangle.left)
                        return Options.TextPosition.BestFit;
                    break;
                case Options.Position.Right:
                    if (_pointViewRect.right + offset + labelSize.width > layoutRectangle.right)
                        return Options.TextPosition.BestFit;
                    break;
                default:
                    break;
            }
            return Options.TextPosition.Outside;
        }
        /// <summary>
        /// The incoming rectangle is replaced by the point's own rectangle. Throughout, labelCenter
        /// is the middle of the label edge that faces the point, not the middle of the label, and
        /// it becomes the connector's end point.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var plotView = _pointView._getPlotView();
            var textPosition = _position();
            var position = _calculatePosition(textPosition, __option.placement);
            // Clamping below uses the data-labels rectangle, while the Auto fit test uses the plot
            // view's rectangle.
            var layoutRectangle = plotView._getLayoutView()._dataLabelsRectangle();
            rectangle = _pointView._getRectangle();
            var center = rectangle.center.clone();
            // Text is measured within maxWidth and a height limit of 19 * 2.
            var size = _measure(render, new _Size(maxWidth, 19 * 2))._size;
            var offset = __option.offset;
            IPoint labelCenter = null;
            // Only Auto is resolved here; an explicit text position is kept as given.
            if (textPosition == Options.TextPosition.Auto)
            {
                textPosition = _calculateAutoTextPosition(position, size, plotView._rectangle(), offset);
            }



            // In each side below, any text position other than BestFit takes the outside branch.
            if (position == Options.Position.Top)
            {
                center.y = rectangle.top;
                labelCenter = center.clone();
                // BestFit hangs the label inside the rectangle, offset down from the top edge; if
                // its bottom would pass the layout bottom it is pulled up to end there.
                if (textPosition == Options.TextPosition.BestFit)
                {
                    labelCenter.y += offset;
                    if (labelCenter.y + size.height > layoutRectangle.bottom)
                    {
                        labelCenter.y = layoutRectangle.bottom - size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y, size.width, size.height), context);
                }
                else
                {
                    // Outside puts the label's bottom edge offset above the rectangle top.
                    // Example: top 100, offset 5, height 20 give 95 and a label from 75 to 95;
                    // with layout top 80, 75 < 80 moves the edge to 100, so the label spans 80 to
                    // 100 and loses the offset gap.
                    labelCenter.y -= offset;
                    if (labelCenter.y - size.height < layoutRectangle.top)
                    {
                        labelCenter.y = layoutRectangle.top + size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height, size.width, size.height), context);
                }


            }
            else if (position == Options.Position.Bottom)
            {
                // Bottom mirrors Top: BestFit rises inside from the bottom edge and outside hangs
                // below it, each clamped to the layout's top or bottom.
                center.y = rectangle.bottom;
                labelCenter = center.clone();
                if (textPosition == Options.TextPosition.BestFit)
                {
                    labelCenter.y -= offset;
                    if (labelCenter.y - size.height < layoutRectangle.top)
                    {
                        labelCenter.y = layoutRectangle.top + size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height, size.width, size.height), context);
                }
                else
                {
                    labelCenter.y += offset;
                    if (labelCenter.y + size.height > layoutRectangle.bottom)
                    {
                        labelCenter.y = layoutRectangle.bottom - size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y, size.width, size.height), context);
                }
            }
            else if (position == Options.Position.Left)
            {
                // Left and Right work the same way horizontally, with the label centred vertically
                // on the rectangle's middle and clamped to the layout's left or right.
                center.x = rectangle.left;
                labelCenter = center.clone();
                if (textPosition == Options.TextPosition.BestFit)
                {
                    labelCenter.x += offset;
                    if (labelCenter.x + size.width > layoutRectangle.right)
                    {
                        labelCenter.x = layoutRectangle.right - size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else
                {
                    labelCenter.x -= offset;
                    if (labelCenter.x - size.width < layoutRectangle.left)
                    {
                        labelCenter.x = layoutRectangle.left + size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
            }
            else if (position == Options.Position.Right)
            {
                center.x = rectangle.right;
                labelCenter = center.clone();
                if (textPosition == Options.TextPosition.BestFit)
                {
                    labelCenter.x -= offset;
                    if (labelCenter.x - size.width < layoutRectangle.left)
                    {
                        labelCenter.x = layoutRectangle.left + size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else
                {
                    labelCenter.x += offset;
                    if (labelCenter.x + size.width > layoutRectangle.right)
                    {
                        labelCenter.x = layoutRectangle.right - size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
            }
            else 
            {
                // BestFit position, from Center text or an unlisted placement. The label is
                // centred on the rectangle and only shifted sideways to stay in the layout, with
                // the right edge checked first; nothing is clamped vertically.
                labelCenter = center.clone();
                if (labelCenter.x + size.width / 2 > layoutRectangle.right)
                {
                    _textView()._layout(render, new _Rectangle(layoutRectangle.right - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else if (labelCenter.x - size.width / 2 < layoutRectangle.left)
                {
                    _textView()._layout(render, new _Rectangle(layoutRectangle.left, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else
                {
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
            }

            // A connector line starts from the side edge the label is attached to, or from the
            // rectangle's centre when its position is Center.
            if (_linePosition() == Options.LinePosition.Center)
            {
                _startPoint = rectangle.center;
            }
            else
            {
                _startPoint = center;
            }

            // The end point is the anchor after clamping, so the connector still reaches a label
            // that was pushed back into the layout.
            _endPoint = labelCenter;
        }
    }
}
