using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a scatter plot, drawn by the scatter plot view builder with scatter
    /// legend symbols unless other builders are given.
    /// </summary>
    public class _ScatterCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>, IScatterCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _ScatterCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, IEncodingsDefinitionBuilder<ICartesianEncodingsDefinition> encodingsDefinitionBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _ScatterCartesianPlotViewBuilder(), plotDataBuilder, encodingsDefinitionBuilder, new _ScatterCartesianLegendSymbolViewBuilder())
        {
        }
    }
}
