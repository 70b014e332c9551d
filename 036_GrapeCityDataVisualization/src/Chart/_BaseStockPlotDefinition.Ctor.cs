using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stock plots read their data through the stock data builder and show stock legend symbols.
    /// </summary>
    public abstract partial class _BaseStockPlotDefinition<TLayoutDefinition>
    {
        protected _BaseStockPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option, IPlotViewBuilder plotViewBuilder)
            : base(layoutDefinition, schema, option, plotViewBuilder, new _StockPlotDataBuilder(), null, new _StockLegendSymbolViewBuilder())
        {
        }
    }
}
