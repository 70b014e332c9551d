
/*
 * A legend symbol builder for rankflow plots that builds each legend symbol as a new
 * _CartesianBarLegendSymbol bound to the plot definition passed in.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _RankflowLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols,useSymbolStyle)
        {
        }

        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            ILegendSymbolView result = new _CartesianBarLegendSymbol();

            result._setPlotDefinition(plotDefinition);

            return result;
        }
    }
}
