/*
 * Places a data label for a symbol point in an x-y cartesian plot. Explicit placements reuse the
 * inherited rectangle layout unchanged. With Auto placement the side is chosen the same way, but
 * when the fit test turns Auto text into BestFit, the label moves to the opposite side of the
 * symbol instead of inside it. Outside labels, centred labels and connector points follow the
 * inherited rules. Drawing re-runs layout each time and skips a label when a clip rectangle is set
 * and the label is not visible.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
    public class _SymbolXyCartesianPointDataLabelView : _XyCartesianPointDataLabelView<ISymbolCartesianPointView>
    {
        public _SymbolXyCartesianPointDataLabelView(ISymbolCartesianPointView pointView, IDataLabelContent content, Options.IPlotConfigTextOption option) : base(pointView, content, option)
        {
        }

        /// <summary>
        /// Gives the same side as the base for Center text and Auto placement, and delegates every
        /// explicit placement to the base mapping.
        /// </summary>
        protected override Options.Position _calculatePosition(Options.TextPosition textPosition, Options.Placement textPlacement)
        {
            if (textPosition == Options.TextPosition.Center) return Options.Position.BestFit;

            if (textPlacement == Options.Placement.Auto)
            {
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
            return base._calculatePosition(textPosition, textPlacement);
        }

        /// <summary>
        /// Only Auto placement gets the symbol-specific flip below; an explicit placement uses the
        /// base layout, where BestFit sits inside the rectangle.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var placement = __option.placement;

            if (placement != Options.Placement.Auto)
            {
                base._layoutContent(render, rectangle, context);
                return;
            }
            var textPosition = _position();
            var plotView = _pointView._getPlotView();
            var position = _calculatePosition(textPosition, placement);
            var layoutRectangle = plotView._getLayoutView()._dataLabelsRectangle();
            // The incoming rectangle is replaced by the symbol's own rectangle, so _drawView can
            // pass null.
            rectangle = _pointView._getRectangle();
            var center = rectangle.center.clone();
            // Measured within maxWidth and a height limit of 19 * 2, like the base.
            var size = _measure(render, new _Size(maxWidth, 19 * 2))._size;
            var offset = __option.offset;
            IPoint labelCenter = null;
            // Auto text becomes BestFit when an outside label would leave the plot rectangle, and
            // Outside otherwise.
            if (textPosition == Options.TextPosition.Auto)
            {
                textPosition = _calculateAutoTextPosition(position, size, plotView._rectangle(), offset);
            }

            if (position == Options.Position.Top)
            {
                // For a symbol, BestFit on Top anchors at the bottom edge and hangs the label
                // offset below it, clamped to the layout bottom. Example: symbol top 100, bottom
                // 110, offset 4, label height 20, plot top 80. Since 100 - 4 - 20 = 76 < 80, this
                // is BestFit, and the label spans 114 to 134.
                if (textPosition == Options.TextPosition.BestFit)
                {
                    center.y = rectangle.bottom;
                    labelCenter = center.clone();
                    labelCenter.y += offset;
                    if (labelCenter.y + size.height > layoutRectangle.bottom)
                    {
                        labelCenter.y = layoutRectangle.bottom - size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y, size.width, size.height), context);
                }
                else
                {
                    // Outside keeps the base placement: above the top edge, clamped so that it
                    // starts no higher than the layout top.
                    center.y = rectangle.top;
                    labelCenter = center.clone();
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
                // Bottom mirrors Top: BestFit flips the label above the symbol's top edge.
                if (textPosition == Options.TextPosition.BestFit)
                {
                    center.y = rectangle.top;
                    labelCenter = center.clone();
                    labelCenter.y -= offset;
                    if (labelCenter.y - size.height < layoutRectangle.top)
                    {
                        labelCenter.y = layoutRectangle.top + size.height;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width / 2, labelCenter.y - size.height, size.width, size.height), context);
                }
                else
                {
                    center.y = rectangle.bottom;
                    labelCenter = center.clone();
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
                // Left BestFit flips the label to the right of the symbol's right edge, centred
                // vertically.
                if (textPosition == Options.TextPosition.BestFit)
                {
                    center.x = rectangle.right;
                    labelCenter = center.clone();
                    labelCenter.x += offset;
                    if (labelCenter.x + size.width > layoutRectangle.right)
                    {
                        labelCenter.x = layoutRectangle.right - size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else
                {
                    center.x = rectangle.left;
                    labelCenter = center.clone();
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
                // Right BestFit flips the label to the left of the symbol's left edge.
                if (textPosition == Options.TextPosition.BestFit)
                {
                    center.x = rectangle.left;
                    labelCenter = center.clone();
                    labelCenter.x -= offset;
                    if (labelCenter.x - size.width < layoutRectangle.left)
                    {
                        labelCenter.x = layoutRectangle.left + size.width;
                    }
                    _textView()._layout(render, new _Rectangle(labelCenter.x - size.width, labelCenter.y - size.height / 2, size.width, size.height), context);
                }
                else
                {
                    center.x = rectangle.right;
                    labelCenter = center.clone();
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
                // BestFit position, which under Auto placement comes only from Center text. The
                // label is centred on the symbol and only shifted sideways to stay within the
                // layout.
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

            // center was moved to the symbol edge the label attaches to, so a connector starts on
            // that edge, or at the symbol's middle when its position is Center.
            if (_linePosition() == Options.LinePosition.Center)
            {
                _startPoint = rectangle.center;
            }
            else
            {
                _startPoint = center;
            }

            // On a flipped label, both the start edge and this anchor lie on the side opposite the
            // chosen position.
            _endPoint = labelCenter;
        }

        /// <summary>
        /// Lays the label out again on every draw, with a null rectangle and a new render context,
        /// so the passed context is used only for the clip check and the draw. The label is then
        /// drawn when the context has no data-label clip rectangle, or when _isVisible reports
        /// true.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            _layout(render, null, new _RenderContext());
            if (context._dataLabelClipRectangle == null || _isVisible())
                base._drawView(render, context);
        }
    }
}
