/*
 * Provides the shared base for views owned by a legend. Subclasses supply measuring and layout,
 * while the base gives access to the owning legend view, a text style built from layered options,
 * and an icon color with a fallback. The text style is built fresh on each call by applying five
 * text style options in turn, from the declaration-wide option down to this legend's own option.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GT = GrapeCity;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseLegendAxisView : _BaseView<ILegendView>
    {
        public abstract IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);

        public abstract void _layout(IRectangle rectangle);

        public _BaseLegendAxisView(ILegendView ownerView): base(ownerView) { }

        protected ILegendView _getLegendView() {
            return this._ownerView;
        }

        protected IStyle _getTextStyle() {
            var textStyle = _StyleUtility._buildStyle();
            _OptionUtility._applyTextStyleOption(textStyle, this._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, this._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, this._getLegendView()._getPlotAreaView()._getDefinition()._dvConfigOption.legend.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, this._getLegendView()._getPlotAreaView()._getDefinition()._plotAreaOption.legend.textStyle);
            _OptionUtility._applyTextStyleOption(textStyle, this._getLegendView()._option.textStyle);
            return textStyle;
        }

        /// <summary>
        /// Returns the legend's icon color when it yields one, otherwise the default style color;
        /// _iconColor is called twice when it is non-null.
        /// </summary>
        protected IColor _getColor () {
            if (this._getLegendView()._iconColor() != null) {
                var color = this._getLegendView()._iconColor();
                if (color != null) {
                    return color;
                }
            }
            return _CssColor._defaultStyleColor();
        }
    }

}
