/*
 * Picks the color of a cartesian legend symbol from a fixed order of sources, reached through a
 * lazily created shared instance. The legend's icon color wins over the item's own color, which
 * wins over a shared color for the series. The default style color is used when none of these
 * gives a value.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianLegendSymbolColorBuilder : ILegendSymbolColorBuilder
    {
        private static ILegendSymbolColorBuilder _instance;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ILegendSymbolColorBuilder _cartesianLegendSymbolColorBuilder()
        {
            return _instance ?? (_instance = new _CartesianLegendSymbolColorBuilder());
        }

        /// <summary>
        /// The shared color is considered only for legends that _isType matches against the
        /// combined flags but not against DiscreteColor alone, and only when every item has one;
        /// later non-null sources overwrite it.
        /// </summary>
        public IColor _buildLegendSymbolColor(ILegendSymbolView legendSymbolView)
        {
            var cartesianLegendSymbolView = legendSymbolView as ICartesianLegendSymbolView;
            var legendItemView = legendSymbolView._legendItemView();
            IColor result = null;
            if (_LegendUtility._isType(legendItemView._data._legend, LegendType.Itemized | LegendType.DiscreteColor))
            {
                if (!_LegendUtility._isType(legendItemView._data._legend, LegendType.DiscreteColor))
                {
                    if (!this._hasUnsetSameColor(legendItemView))
                    {
                        result = cartesianLegendSymbolView._sameColor();
                    }
                }
            }

            var color = legendItemView._data._color();
            if (color != null)
            {
                result = color;
            }

            var iconColor = legendItemView._getLegendView()._iconColor();
            if (iconColor != null)
            {
                result = iconColor;
            }

            if (result == null)
            {
                result = _CssColor._defaultStyleColor();
            }

            return result;
        }

        private bool _hasUnsetSameColor(ILegendItemView legendItemView)
        {
            ILegendDataModel legend = legendItemView._data._legend;
            // True for any legend that is not an itemized legend model; for an itemized one, true
            // as soon as one item's symbol has no shared color.
            return !(legend is IItemizedLegendDataModel) || ArrayExtension.some<ICartesianLegendSymbolView>(ArrayExtension.map<ICartesianLegendSymbolView, _ItemizedLegendItemDataModel>((legend as IItemizedLegendDataModel)._items(), (_ItemizedLegendItemDataModel item) => item._getSymbol() as ICartesianLegendSymbolView), (ICartesianLegendSymbolView symbolView) => symbolView._sameColor() == null);
        }
    }
}
