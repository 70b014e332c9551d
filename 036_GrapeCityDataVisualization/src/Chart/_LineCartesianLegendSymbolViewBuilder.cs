/*
 * Line legend symbol builder that forwards its defaults, symbols hidden and symbol style used, to
 * the base builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _LineCartesianLegendSymbolViewBuilder : _LegendSymbolViewBuilder
	{
		public _LineCartesianLegendSymbolViewBuilder(bool showSymbols = false, bool useSymbolStyle = true)
			: base(showSymbols, useSymbolStyle)
		{
		}
	}
}
