/*
 * Measures and lays out a rank label for a rankflow flow, using a cached default style of black
 * text on a white fill. _measure narrows the available width to the text option's maxWidth before
 * the base measure, then replaces the measured width. _layout hands the full rectangle size to the
 * shared rankflow label layout policy.
 */
using GrapeCity.DataVisualization;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Defines the rankflow rank Chart object.
    /// </summary>
    public class _RankflowFlowRankView : _BaseRankflowLabelView<IRankflowFlowView>
    {
        public _RankflowFlowRankView(IRankflowFlowView ownerView, string text, IRankflowPlotConfigTextOption textOption)
            : base(ownerView, text, textOption)
        {
            // _style caches the default style; null means _getDefaultStyle has not yet built it
            // for this instance.
            _style = null;
        }

        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            ISize modifiedSuggestedSize = suggestedSize.clone();
            var maxWidth = _textOption == null ? null : _textOption.maxWidth;
            if (maxWidth != null)
            {
                modifiedSuggestedSize.width = Math.min(modifiedSuggestedSize.width, maxWidth.Value);
            }
            IRectangleViewMetricsResult metricsResult = base._measure(render, modifiedSuggestedSize);
            // The width becomes the measured height or 90, whichever is larger, capped by
            // maxWidth: a height of 20 with maxWidth 60 gives max(20, 90) = 90, then 60.
            var rankMaxWidth = Math.max(metricsResult._size.height, 90);
            if (maxWidth != null)
            {
                if (rankMaxWidth > maxWidth.Value)
                {
                    rankMaxWidth = maxWidth.Value;
                }
            }
            metricsResult._size.width = rankMaxWidth;

            return metricsResult;
        }

        protected override IStyle _getDefaultStyle()
        {
            if (_style == null)
            {
                _style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                _style.fill = new _CssColor("white");
                _style.textFill = "black";
            }
            return _style;
        }

        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var suggestedSize = this._measure(render, new _Size(rectangle.width, rectangle.height));
            var rankViewSize = new _Size(rectangle.width, rectangle.height);
            // The policy receives the rectangle's own size, not the measured metrics.
            _DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(render, rectangle, context, this, rankViewSize);
        }

        private IStyle _style;
    }
}
