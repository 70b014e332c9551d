/*
 * Builds legend symbols for scatter plots. Both flags go unchanged to the base builder, and each
 * legend symbol is a scatter symbol view created with a null argument and then bound to the plot
 * definition it draws from.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ScatterCartesianLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _ScatterCartesianLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {

        }
        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            ILegendSymbolView view = new _CartesianScatterLegendSymbolView(null);
            view._setPlotDefinition(plotDefinition);
            return view;
        }
    }
}
