/*
 * Places a Sankey node's label relative to the node's rectangle. It reads position, placement,
 * offset and maximum width from the text option and measures the label text. It then computes the
 * label's top-left corner and lays out the text view in a rectangle of the measured size.
 * Afterwards it records the laid-out center as the text location and sets the angle from the
 * option.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SankeyXyNodeLabelView : _SankeyNodeLabelView<ISankeyXyNodeView>
    {
        public _SankeyXyNodeLabelView(ISankeyXyNodeView nodeView, string text, IPlotConfigTextOption option) :
            base(nodeView, text, option)
        {
        }

        protected override ISankeyXyNodeView _getNodeView()
        {
            return this._ownerView;
        }

        public override void _layout(IRender render, IRenderContext context)
        {
            var rect = this._getNodeView()._getRectangle();

            var textPosition = _getTextPosition(this._textOption);
            var placement = this._textOption.placement;
            var position = _getPosition(placement);
            var offset = this._textOption.offset;
            var maxWidth = _getMaxWidth(this._textOption);
            // The label is measured against the option's maximum width, and the measured size is
            // what the placement below uses.
            var size = this._measureLabelSize(render, new _Size(maxWidth, 8));

            var textSize = size._size;
            // These defaults remain if the placement maps to none of the four positions handled
            // below, leaving the label's top-left at the node's top-left.
            var x = rect.left;
            var y = rect.top;
            // Center text position ignores placement and offset and centers the label on the node
            // rectangle.
            if (textPosition == TextPosition.center)
            {
                var center = rect.center.clone();
                x = center.x - textSize.width / 2;
                y = center.y - textSize.height / 2;
            }
            else
            {
                // In every branch, the start text position puts the label outside the node, offset
                // away from the chosen edge. Any other value puts it inside the node, offset
                // inward from that edge. The label is centered along the edge.
                if (position == Position.top)
                {
                    var start = new _Point(rect.left + rect.width / 2, rect.top);
                    x = start.x - textSize.width / 2;
                    if (textPosition == TextPosition.start)
                    {
                        y = start.y - textSize.height - offset;
                    }
                    else
                    {
                        y = start.y + offset;
                    }
                }
                else if (position == Position.left)
                {
                    var start = new _Point(rect.left, rect.top + rect.height / 2);
                    if (textPosition == TextPosition.start)
                    {
                        x = start.x - textSize.width - offset;
                    }
                    else
                    {
                        x = start.x + offset;
                    }
                    y = start.y - textSize.height / 2;
                }
                else if (position == Position.right)
                {
                    // Example: rect left 50, top 20, width 30, height 100, text 40 by 12, offset
                    // 5. The right edge midpoint is (80,70), so y = 64; start gives x = 85
                    // (outside), otherwise x = 80 - 40 - 5 = 35 (inside).
                    var start = new _Point(rect.right, rect.top + rect.height / 2);
                    y = start.y - textSize.height / 2;
                    if (textPosition == TextPosition.start)
                    {
                        x = start.x + offset;
                    }
                    else
                    {
                        x = start.x - textSize.width - offset;
                    }
                }
                else if (position == Position.bottom)
                {
                    var start = new _Point(rect.left + rect.width / 2, rect.bottom);
                    x = start.x - textSize.width / 2;
                    if (textPosition == TextPosition.start)
                    {
                        y = start.y + offset;
                    }
                    else
                    {
                        y = start.y - textSize.height - offset;
                    }
                }
            }

            this._getTextView()._layout(render, new _Rectangle(x, y, textSize.width, textSize.height), context);
            // The text location is read back from the text view's laid-out rectangle rather than
            // computed from x and y.
            this._setTextLocation(this._getTextView()._getRectangle().center);
            this._setTextAngle(_getTextAngleFromOption(this._textOption));
        }
    }
}
