/*
 * Measures, styles and lays out the title label of one flow in a rankflow chart. The width is
 * capped by the text option's maxWidth before the base measure. The style is built in layers:
 * first a cached default with dark grey text, then the owner flow's colour, then the text option's
 * own settings, so each later layer overrides the ones before it.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Defines the rankflow flow title Chart object.
    /// </summary>
    public class _RankflowFlowTitleView : _BaseRankflowLabelView<IRankflowFlowView>
    {
        public _RankflowFlowTitleView(IRankflowFlowView ownerView, string flowTitle, IRankflowPlotConfigTextOption flowTitleOption)
            : base(ownerView, flowTitle, flowTitleOption)
        {
        }

        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            ISize modifiedSuggestedSize = suggestedSize.clone();
            var maxWidth = _textOption == null ? null : _textOption.maxWidth;
            if (maxWidth != null)
            {
                // Only a maxWidth narrower than the suggested width takes effect; a null maxWidth
                // leaves the suggested width as it is.
                modifiedSuggestedSize.width = Math.min(modifiedSuggestedSize.width, maxWidth.Value);
            }
            return base._measure(render, modifiedSuggestedSize);
        }

        protected override IStyle _buildStyle(IRankflowPlotConfigTextOption textOption)
        {
            double? rotation = null;
            IStyle style = _StyleUtility._buildStyle(rotation, null, null, null, null, null, null);

            _StyleUtility._applyAllStyle(style, this._getDefaultStyle());
            _StyleUtility._applyAllStyle(style, this._getDefaultStyleFromOwner(_ownerView));
            // Without a text option, only the default and owner layers apply.
            if (textOption != null)
            {
                _OptionUtility._applyTextStyleOption(style, textOption.textStyle);
                _OptionUtility._applyDataLabelStyleFromStyleOption(style, _textOption.style);
            }

            return style;
        }

        private IStyle _getDefaultStyleFromOwner(IRankflowFlowView ownerView)
        {
            double? rotation = null;
            IStyle style = _StyleUtility._buildStyle(rotation, null, null, null, null, null, null);

            // Stroke and fill start from the plot palette's default colour. A non-null colour on
            // the owner flow then replaces both, so a flow's own colour wins over the palette.
            IColor fill = ownerView._getPlotView()._getDefinition()._paletteColorProvider._defaultColor();
            if (fill != null)
            {
                style.stroke = fill;
                style.fill = fill;
            }

            IColor color = ownerView.color;
            if (color != null)
            {
                style.stroke = color;
                style.fill = color;
            }

            return style;
        }

        protected override IStyle _getDefaultStyle()
        {
            if (_style == null)
            {
                _style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                // The default style is built once and reused; only the text colour is set here.
                _style.textFill = "#404040";
            }
            return _style;
        }

        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var suggestedSize = this._measure(render, new _Size(rectangle.width, rectangle.height));
            var rankViewSize = new _Size(rectangle.width, rectangle.height);
            // Layout uses the full rectangle size rather than the measured metrics.
            _DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(render, rectangle, context, this, rankViewSize);
        }

        private IStyle _style;
    }
}
