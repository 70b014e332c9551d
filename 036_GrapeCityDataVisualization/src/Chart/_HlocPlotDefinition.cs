using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a high-low-open-close plot.
    /// </summary>
    public class _HlocPlotDefinition<TLayoutDefinition> : _BaseStockPlotDefinition<TLayoutDefinition>, IHlocPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _HlocPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _HlocPlotViewBuilder())
        {
        }
    }
}
