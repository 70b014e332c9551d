using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a text plot, drawn by the text plot view builder with text legend
    /// symbols unless other builders are given.
    /// </summary>
    public partial class _TextCartesianPlotDefinition<TLayoutDefinition>
    {
        public _TextCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, IEncodingsDefinitionBuilder<ICartesianEncodingsDefinition> encodingsDefinitionBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _TextCartesianPlotViewBuilder(), plotDataBuilder, encodingsDefinitionBuilder, new _TextLegendSymbolViewBuilder())
        {
        }
    }
}
