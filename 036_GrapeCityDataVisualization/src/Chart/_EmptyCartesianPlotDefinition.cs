/*
 * Builds a cartesian plot definition from the given layout definition, schema and options, with an
 * empty-plot view builder, the standard cartesian data builder, an encodings builder made with two
 * null arguments and null as the last base argument.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _EmptyCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>,
    IEmptyCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _EmptyCartesianPlotDefinition(
            TLayoutDefinition layoutDefinition,
            IDataSchema schema,
            IPlotOption option) : base(
            layoutDefinition,
            schema,
            option,
            new _EmptyCartesianPlotViewBuilder(),
            new _CartesianPlotDataBuilder(),
            new _CartesianEncodingsDefinitionBuilder(null, null),
            null)
        {
        }
    }
}
