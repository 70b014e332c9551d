using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of an area plot, drawn by the area plot view builder with area legend
    /// symbols unless other builders are given.
    /// </summary>
    public class _AreaCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>, IAreaCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _AreaCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, IEncodingsDefinitionBuilder<ICartesianEncodingsDefinition> encodingsDefinitionBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _AreaCartesianPlotViewBuilder(), plotDataBuilder, encodingsDefinitionBuilder, new _AreaCartesianLegendSymbolViewBuilder())
        {
        }
    }
}
