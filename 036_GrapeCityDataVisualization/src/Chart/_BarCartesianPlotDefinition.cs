using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a bar plot, drawn by the bar plot view builder with bar legend symbols
    /// unless other builders are given.
    /// </summary>
    public partial class _BarCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>, IBarCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _BarCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new i(), plotDataBuilder, null, new _BarCartesianLegendSymbolViewBuilder())
        {
        }
    }
}
