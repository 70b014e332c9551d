using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a candlestick plot.
    /// </summary>
    public class _CandlestickPlotDefinition<TLayoutDefinition> : _BaseStockPlotDefinition<TLayoutDefinition>, ICandlestickPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _CandlestickPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder ?? new _CandlestickPlotViewBuilder())
        {
        }
    }
}
