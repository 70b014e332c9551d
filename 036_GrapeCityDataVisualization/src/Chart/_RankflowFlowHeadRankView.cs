/*
 * The rank label shown at the head of a flow, with a default fill and text color taken from the
 * rankflow constants. Measuring honours the text option's width and maxWidth, and without an
 * explicit width the label width comes from its measured height. Layout measures against the full
 * rectangle, then hands placement to the shared default rankflow label layout policy.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowFlowHeadRankView : _BaseRankflowLabelView<IRankflowFlowView>
    {
        private IStyle _defaultStyle;

        public _RankflowFlowHeadRankView(IRankflowFlowView ownerView, string text, IRankflowPlotConfigTextOption textOption): base(ownerView, text, textOption)
        {
        }

        protected override IStyle _getDefaultStyle()
        {
            // The default style is built on first request and then reused.
            if (_defaultStyle == null)
            {
                _defaultStyle = _StyleUtility._buildStyle();

                _defaultStyle.fill = new _CssColor(_RankflowConstants._FlowHeadRankViewFill);

                _defaultStyle.textFill = _RankflowConstants._FlowLabelViewTextFill;
            }

            return _defaultStyle;
        }

        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            var size = suggestedSize.clone();

            var width = _textOption?.width;

            var maxWidth = _textOption?.maxWidth;

            // An explicit width wins, capped by maxWidth when both are set. For example, width 40
            // with maxWidth 30 gives 30, and that value overwrites the width the base measure
            // returns.
            if (width != null)
            {
                if (maxWidth != null)
                {
                    size.width = Math.min(width.Value, maxWidth.Value);
                }
                else
                {
                    size.width = width.Value;
                }

                var result = base._measure(render, size);

                result._size.width = size.width;

                return result;
            }
            else
            {
                if (maxWidth != null)
                {
                    size.width = Math.min(size.width, maxWidth.Value);
                }

                var metrics = base._measure(render, size);

                // Without a width, the label gets 0.6 times its height, with the height floored at
                // 23. A measured height of 10 gives 13.8, a height of 30 gives 18, and maxWidth
                // then caps the result.
                var mWidth = 0.6d * Math.max(metrics._size.height, 23);

                if (maxWidth != null && mWidth > maxWidth.Value)
                {
                    mWidth = maxWidth.Value;
                }

                metrics._size.width = mWidth;

                return metrics;
            }
        }

        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _measure(render, new _Size(rectangle.width, rectangle.height));

            var size = new _Size(rectangle.width, rectangle.height);

            _DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(render,rectangle, context, this, size);
        }
    }
}
