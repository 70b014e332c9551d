/*
 * Picks the fill color for a legend symbol: the legend's icon color replaces the item's own data
 * color, and the default style color is used when both are null. One shared instance is created
 * lazily behind a synchronized accessor.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultLegendSymbolColorBuilder : ILegendSymbolColorBuilder
    {
        private static ILegendSymbolColorBuilder _DefaultLegendSymbolColorBuilder_;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static ILegendSymbolColorBuilder _defaultLegendSymbolColorBuilder()
        {
            if (_DefaultLegendSymbolColorBuilder_ == null)
            {
                _DefaultLegendSymbolColorBuilder_ = new _DefaultLegendSymbolColorBuilder();
            }
            return _DefaultLegendSymbolColorBuilder_;
        }

        public IColor _buildLegendSymbolColor(ILegendSymbolView legendSymbolView)
        {
            // The icon color is set on the whole legend, so when it is present every item of that
            // legend gets the same color.
            ILegendItemView li = legendSymbolView._legendItemView();

            IColor color = li._data._color();
            if (li._getLegendView()._iconColor() != null)
                color = li._getLegendView()._iconColor();

            if (color == null)
                color = _CssColor._defaultStyleColor();

            return color;
        }
    }
}
