/*
 * Places a data label beside the rectangle of a point in an XY plot and records both ends of its
 * connector line. The configured placement is mapped to a side of the point, and the label is
 * measured. An auto text position is resolved by checking whether the label fits on that side. The
 * label rectangle is then laid out at the offset from the shape edge, clamped to the data-labels
 * rectangle, and the connector ends are left in _startPoint and _endPoint.
 */
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _XyPointDataLabelView<TPointView> : _BasePointDataLabelView<TPointView> where TPointView : IPointView, IRectangleView
    {
        public _XyPointDataLabelView(TPointView ownerView, IDataLabelContent content, Options.IPlotConfigTextOption option) : base(ownerView, content, option)
        {
        }

        //定位点到坐标点的直线位置
        protected virtual Options.Position _calculatePosition(Options.TextPosition textPosition, Options.Placement textPlacement)
        {
            // Example: TextPosition.center with Placement.top still gives Position.auto;
            // placements other than the four sides, such as outside, also fall to auto.
            if (textPosition == Options.TextPosition.center)
            {
                return Options.Position.auto;
            }

            switch (textPlacement)
            {
                case Options.Placement.right:
                    return Options.Position.right;
                case Options.Placement.left:
                    return Options.Position.left;
                case Options.Placement.bottom:
                    return Options.Position.bottom;
                case Options.Placement.top:
                    return Options.Position.top;
                default:
                    return Options.Position.auto;
            }
        }

        /// <summary>
        /// Returns outside when a label placed offset away from the shape edge on the given side
        /// would cross that edge of layoutRectangle, otherwise inside; Position.auto always gives
        /// inside. Example: shape left 50, offset 5, label width 60 gives 50 - 5 - 60 = -15, below
        /// a layout left of 0, so outside.
        /// </summary>
        protected Options.TextPosition _calculateAutoTextPosition(Options.Position position, ISize labelSize, IRectangle layoutRectangle, double offset)
        {
            TPointView pointView = this._pointView;
            IRectangle shapeRectangle = pointView._getRectangle();

            if (position == Options.Position.left)
            {
                if (shapeRectangle.left - offset - labelSize.width < layoutRectangle.left)
                {
                    return Options.TextPosition.outside;
                }
            }
            else if (position == Options.Position.right)
            {
                if (shapeRectangle.right + offset + labelSize.width > layoutRectangle.right)
                {
                    return Options.TextPosition.outside;
                }
            }
            else if (position == Options.Position.top)
            {
                if (shapeRectangle.top - offset - labelSize.height < layoutRectangle.top)
                {
                    return Options.TextPosition.outside;
                }
            }
            else if (position == Options.Position.bottom)
            {
                if (shapeRectangle.bottom + offset + labelSize.height > layoutRectangle.bottom)
                {
                    return Options.TextPosition.outside;
                }
            }

            return Options.TextPosition.inside;
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            IPlotView plotView = this._pointView._getPlotView();
            Options.TextPosition textPosition = this._position();
            Options.Placement textPlacement = this.__option.placement;
            // Position picks the side of the point; textPosition then decides whether the label
            // sits beyond that edge or is flipped toward the opposite direction.
            Options.Position position = this._calculatePosition(textPosition, textPlacement);
            // Labels are clamped to this rectangle, while the auto decision below is tested
            // against plotView._rectangle(), so the two checks use separate rectangles.
            IRectangle layoutRectangle = plotView._getLayoutView()._dataLabelsRectangle();
            double offset = this.__option.offset;//位置偏移量

            // The incoming rectangle is replaced by the point's own rectangle, so all placement is
            // relative to the shape and not to the rectangle passed in.
            rectangle = this._pointView._getRectangle();
            IPoint startPosition = rectangle.center.clone();
            IPoint endPoint = null;


            // The size is measured within maxWidth by 38, and the result drives every offset and
            // clamp below.
            ISize textSize = this._measure(render, new _Size(maxWidth, 38))._size;//get textView width and height
            if (textPosition == Options.TextPosition.auto)
            {
                textPosition = this._calculateAutoTextPosition(position, textSize, plotView._rectangle(), offset);
            }

            // Top, not outside: the label's bottom edge sits offset above the shape top. Example:
            // top 100, offset 5, height 20 gives endPoint.y 95 and a label from 75 to 95; with a
            // layout top of 80, 75 < 80 moves endPoint.y to 100, so the label spans 80 to 100.
            if (position == Options.Position.top)  // 上
            {
                startPosition.y = rectangle.top;
                endPoint = startPosition.clone();
                if (textPosition != Options.TextPosition.outside)
                {
                    endPoint.y -= offset;   //text下边缘点
                    if (endPoint.y - textSize.height < layoutRectangle.top)
                    {
                        endPoint.y = layoutRectangle.top + textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y - textSize.height, textSize.width, textSize.height), context);
                }
                else
                {
                    // Outside flips the label: its top edge sits offset below the shape's top
                    // edge, clamped so its bottom stays inside the layout rectangle.
                    endPoint.y += offset;
                    if (endPoint.y + textSize.height > layoutRectangle.bottom)
                    {
                        endPoint.y = layoutRectangle.bottom - textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y, textSize.width, textSize.height), context);
                }
            }
            else if (position == Options.Position.bottom)  // 下
            {
                // Mirror of the top case: by default the label's top edge is offset below the
                // shape bottom, and outside moves it offset above that edge instead.
                startPosition.y = rectangle.bottom;
                endPoint = startPosition.clone();
                if (textPosition != Options.TextPosition.outside)
                {
                    endPoint.y += offset;
                    if (endPoint.y + textSize.height > layoutRectangle.bottom)
                    {
                        endPoint.y = layoutRectangle.bottom - textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y, textSize.width, textSize.height), context);
                }
                else
                {
                    endPoint.y -= offset;
                    if (endPoint.y - textSize.height < layoutRectangle.top)
                    {
                        endPoint.y = layoutRectangle.top + textSize.height;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width / 2, endPoint.y - textSize.height, textSize.width, textSize.height), context);
                }
            }
            else if (position == Options.Position.left)  // 左
            {
                startPosition.x = rectangle.left;
                endPoint = startPosition.clone();
                // Written as == outside, but the effect matches top and bottom: outside starts the
                // label offset inward from the left edge and extends it toward the right.
                if (textPosition == Options.TextPosition.outside)
                {
                    endPoint.x += offset;
                    if (endPoint.x + textSize.width > layoutRectangle.right)
                    {
                        endPoint.x = layoutRectangle.right - textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else
                {
                    // Default left: the label's right edge is offset left of the shape, clamped so
                    // its left edge does not go past layoutRectangle.left.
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
                // Mirror of left: by default the label starts offset right of the shape's right
                // edge, and outside ends it offset left of that edge.
                startPosition.x = rectangle.right;
                endPoint = startPosition.clone();
                if (textPosition == Options.TextPosition.outside)
                {
                    endPoint.x -= offset;
                    if (endPoint.x - textSize.width < layoutRectangle.left)
                    {
                        endPoint.x = layoutRectangle.left + textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x - textSize.width, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
                else
                {
                    endPoint.x += offset;
                    if (endPoint.x + textSize.width > layoutRectangle.right)
                    {
                        endPoint.x = layoutRectangle.right - textSize.width;
                    }
                    this._textView()._layout(render, new _Rectangle(endPoint.x, endPoint.y - textSize.height / 2, textSize.width, textSize.height), context);
                }
            }
            else  // auto
            {
                // The label is centred on the shape's centre and shifted horizontally only as far
                // as needed to stay inside the layout rectangle; no vertical clamp is applied, and
                // endPoint stays at the centre.
                endPoint = startPosition.clone();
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

            // In the auto case startPosition was never moved, so both choices give the centre and
            // the connector's two ends coincide.
            if (this._linePosition() == Options.LinePosition.center) // connectorLine的起点是point的中心
            {
                this._startPoint = rectangle.center;
            }
            else // connectorLine的起点是point的边缘
            {
                this._startPoint = startPosition;
            }
            // _endPoint is the clamped anchor on the label's near edge, so the connector still
            // reaches the label after clamping.
            this._endPoint = endPoint;
        }
    }
}
