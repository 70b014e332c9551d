/*
 * Area legend symbol builder that passes its two flags to the base, defaulting to symbols hidden
 * and symbol style on.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaCartesianLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _AreaCartesianLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {
        }
    }
}
