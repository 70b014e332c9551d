using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a line plot, drawn by the line plot view builder with line legend
    /// symbols unless other builders are given.
    /// </summary>
    public class _LineCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>, ILineCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _LineCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, IEncodingsDefinitionBuilder<ICartesianEncodingsDefinition> encodingsDefinitionBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _LineCartesianPlotViewBuilder(), plotDataBuilder, encodingsDefinitionBuilder, new _LineCartesianLegendSymbolViewBuilder())
        {
        }
    }
}
