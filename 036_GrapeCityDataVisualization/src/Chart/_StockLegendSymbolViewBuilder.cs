/*
 * Supplies legend symbols for stock plots: each call creates a new stock legend symbol view bound
 * to the given plot definition, while the two flags go only to the base builder.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StockLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _StockLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true)
            : base(showSymbols, useSymbolStyle)
        {
        }

        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            var legendSymbol = new _StockLegendSymbolView();
            ((ILegendSymbolView)legendSymbol)._setPlotDefinition(plotDefinition);
            return legendSymbol;
        }
    }
}
