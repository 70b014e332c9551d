/*
 * Legend symbol builder for text plots that passes both flags unchanged to the base builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextLegendSymbolViewBuilder : _LegendSymbolViewBuilder
    {
        public _TextLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true) : base(showSymbols, useSymbolStyle)
        {

        }
    }
}
