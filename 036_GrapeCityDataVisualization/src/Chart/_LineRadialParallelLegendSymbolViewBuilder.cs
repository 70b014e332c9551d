/*
 * Builds the legend symbol for radial parallel line plots as a line symbol view tied to the plot
 * definition; the constructor flags go only to the base builder, and this build method does not
 * read them.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineRadialParallelLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _LineRadialParallelLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {
        }
        public override ILegendSymbolView _buildLegendSymbolView(IPlotDefinition plotDefinition)
        {
            var symbolView = new _LineLegendSymbolView(false, null, null);
            symbolView._setPlotDefinition(plotDefinition);
            return symbolView;
        }
    }
}
