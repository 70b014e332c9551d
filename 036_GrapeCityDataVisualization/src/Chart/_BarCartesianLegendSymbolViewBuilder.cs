/*
 * Builds the legend symbol for bar plots on Cartesian axes. Each call creates a new
 * _CartesianBarLegendSymbol and binds it to the given plot definition before returning it.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BarCartesianLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _BarCartesianLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {
        }
        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            _CartesianBarLegendSymbol symbol = new _CartesianBarLegendSymbol();
            ((ILegendSymbolView)symbol)._setPlotDefinition(plotDefinition);
            return symbol;
        }
    }
}
