using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a waterfall plot, drawn by the waterfall plot view builder unless another
    /// builder is given.
    /// </summary>
    public partial class _WaterfallPlotDefinition<TLayoutDefinition>
    {
        public _WaterfallPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _WaterfallPlotViewBuilder(), plotDataBuilder)
        {
        }
    }
}
