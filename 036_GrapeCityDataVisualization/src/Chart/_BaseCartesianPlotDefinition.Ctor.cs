using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Builds the cartesian definition: the cartesian data and encodings builders unless others
    /// are given, then the value and detail encodings and the z order of the series views.
    /// </summary>
    public abstract partial class _BaseCartesianPlotDefinition<TLayoutDefinition>
    {
        protected _BaseCartesianPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, IPlotOption option,
            IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder,
            IEncodingsDefinitionBuilder<ICartesianEncodingsDefinition> encodingsDefinitionBuilder,
            ILegendSymbolViewBuilder legendSymbolViewBuilder = null, ILegendAdopter legendAdopter = null)
            : base(layoutDefinition, schema, option, plotViewBuilder, plotDataBuilder ?? new _CartesianPlotDataBuilder(),
                  encodingsDefinitionBuilder ?? new _CartesianEncodingsDefinitionBuilder(null, null), legendSymbolViewBuilder, legendAdopter)
        {
            this._buildEncodings();
            this._visualViewOrderComparer = new _SeriesViewZOrderComparer(this);
        }
    }
}
