/*
 * Overrides label placement for symbol points only when the placement is outside; any other
 * placement goes to the base XY logic unchanged. In the outside path the label is measured and
 * positioned as in the base class, but the starting edge follows the text position. A label
 * flipped to outside starts at the opposite edge of the shape and extends away from it, instead of
 * into the shape. The connector ends are stored in _startPoint and _endPoint the same way.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _XySymbolPointDataLabelView<TPointView> : _XyPointDataLabelView<TPointView> where TPointView : IPointView, ISymbolView, IRectangleView
    {
        public _XySymbolPointDataLabelView(TPointView ownerView, IDataLabelContent content, Options.IPlotConfigTextOption option) : base(ownerView, content, option)
        {
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var placement = __option.placement;
            // Returning right after the base call keeps the two layout paths exclusive.
            if (placement != Options.Placement.outside)
            {
                base._layoutContent(render, rectangle, context);
                return;
            }

            IPlotView plotView = this._pointView._getPlotView();
            Options.TextPosition textPosition = this._position();
            // With the base _calculatePosition, Placement.outside matches no side and yields
            // Position.auto, so the centred branch at the end runs unless a subclass maps outside
            // to a side.
            Options.Position position = this._calculatePosition(textPosition, placement);
            double offset = this.__option.offset;//位置偏移量
            IRectangle layoutRectangle = plotView._getLayoutView()._dataLabelsRectangle();

            // Positions are relative to the point's own rectangle; the rectangle argument is
            // discarded.
            rectangle = this._pointView._getRectangle();
            IPoint startPoint = rectangle.center.clone();
            IPoint endPoint = null;

            ISize textSize = this._measure(render, new _Size(maxWidth, 38))._size;//get textView width and height
            if (textPosition == Options.TextPosition.auto)
            {
                // As in the base class, the fit check uses the plot view rectangle, while clamping
                // below uses the data-labels rectangle.
                textPosition = this._calculateAutoTextPosition(position, textSize, plotView._rectangle(), offset);
            }

            if (position == Options.Position.top)  // 上
            {
                // Outside on the top side: the connector starts at the shape's bottom edge, and
                // the label's top edge sits offset below it. Example: bottom 120, offset 5, height
                // 20 gives a label from 125 to 145; with a layout bottom of 140 it is pulled up to
                // span 120 to 140.
                if (textPosition == Options.TextPosition.outside)
                {
                    startPoint.y = rectangle.bottom;
                    endPoint = startPoint.clone();
                    endPoint.y += offset;   //text上边缘点
                    if (endPoint.y + textSize.height > layoutRectangle.bottom)
                    {
                        endPoint.y = layoutRectangle.bottom - textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y, textSize.width, textSize.height), context);
                }
                else
                {
                    // Inside on the top side matches the base default: the label's bottom is
                    // offset above the shape top, clamped to layoutRectangle.top.
                    startPoint.y = rectangle.top;
                    endPoint = startPoint.clone();
                    endPoint.y -= offset;
                    if (endPoint.y - textSize.height < layoutRectangle.top)
                    {
                        endPoint.y = layoutRectangle.top + textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y - textSize.height, textSize.width, textSize.height), context);
                }
            }
            else if (position == Options.Position.bottom)  // 下
            {
                // Bottom mirrors top: outside starts at the shape top and puts the label above it;
                // otherwise the label hangs offset below the shape bottom.
                if (textPosition == Options.TextPosition.outside)
                {
                    startPoint.y = rectangle.top;
                    endPoint = startPoint.clone();
                    endPoint.y -= offset;
                    if (endPoint.y - textSize.height < layoutRectangle.top)
                    {
                        endPoint.y = layoutRectangle.top + textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y - textSize.height, textSize.width, textSize.height), context);
                }
                else
                {
                    startPoint.y = rectangle.bottom;
                    endPoint = startPoint.clone();
                    endPoint.y += offset;
                    if (endPoint.y + textSize.height > layoutRectangle.bottom)
                    {
                        endPoint.y = layoutRectangle.bottom - textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y, textSize.width, textSize.height), context);
                }
            }
            else if (position == Options.Position.left)  // 左
            {
                // Outside on the left side puts the label offset to the right of the shape's right
                // edge, clamped so its right edge stays within layoutRectangle.right.
                if (textPosition == Options.TextPosition.outside)
                {

                    startPoint.x = rectangle.right;
                    endPoint = startPoint.clone();
                    endPoint.x += offset;
                    if (endPoint.x + textSize.width > layoutRectangle.right)
                    {
                        endPoint.x = layoutRectangle.right - textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else
                {
                    // Otherwise the label's right edge is offset left of the shape's left edge,
                    // clamped at layoutRectangle.left.
                    startPoint.x = rectangle.left;
                    endPoint = startPoint.clone();
                    endPoint.x -= offset;
                    if (endPoint.x - textSize.width < layoutRectangle.left)
                    {
                        endPoint.x = layoutRectangle.left + textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
            }
            else if (position == Options.Position.right)  // 右
            {
                // Right mirrors left: outside starts at the shape's left edge and places the label
                // to its left.
                if (textPosition == Options.TextPosition.outside)
                {
                    startPoint.x = rectangle.left;
                    endPoint = startPoint.clone();
                    endPoint.x -= offset;
                    if (endPoint.x - textSize.width < layoutRectangle.left)
                    {
                        endPoint.x = layoutRectangle.left + textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else
                {
                    startPoint.x = rectangle.right;
                    endPoint = startPoint.clone();
                    endPoint.x += offset;
                    if (endPoint.x + textSize.width > layoutRectangle.right)
                    {
                        endPoint.x = layoutRectangle.right - textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
            }
            else  // 中
            {
                // The label is centred and shifted horizontally only to stay within the layout
                // rectangle; both connector ends stay at the centre.
                endPoint = startPoint.clone();
                if (endPoint.x + textSize.width / 2 > layoutRectangle.right)
                {
                    this._textView()._layout(render, new _Rectangle(layoutRectangle.right - textSize.width, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else if (endPoint.x - textSize.width / 2 < layoutRectangle.left)
                {
                    this._textView()._layout(render, new _Rectangle(layoutRectangle.left, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else
                {
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
            }
            // Center uses the shape centre as the connector start; otherwise the edge chosen above
            // is used.
            if (this._linePosition() == Options.LinePosition.center)
            {
                this._startPoint = rectangle.center;
            }
            else
            {
                this._startPoint = startPoint;
            }

            // _endPoint is the clamped anchor on the label's near edge.
            this._endPoint = endPoint;
        }
    }
}
