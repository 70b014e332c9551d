
/*
 * Defines the plot definition for XY parallel line plots. It has the same shape as the radial line
 * definition and forwards all arguments to the parallel base along with a new parallel encodings
 * builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>, ILineParallelPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public _LineXyParallelPlotDefinition(TLayoutDefinition layoutDefinition, IDataSchema schema, GrapeCity.DataVisualization.Options.IPlotOption option, string coordinateSystemType, IPlotViewBuilder plotViewBuilder, IPlotDataBuilder plotDataBuilder, ILegendSymbolViewBuilder legendSymbolViewBuilder, ILegendAdopter legendAdopter = null)
            : base(layoutDefinition, schema, option, coordinateSystemType, plotViewBuilder, plotDataBuilder, new _ParallelEncodingsDefinitionBuilder(), legendSymbolViewBuilder, legendAdopter)
        {
        }

        /// <summary>
        /// Supplies empty encodings: four empty but non-null lists (detail, value and both
        /// aggregate fields), with the other six slots null.
        /// </summary>
        protected override IParallelEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            return new _ParallelEncodingsDefinition(
                null,
                new System.Collections.Generic.List<IDetailEncodingDefinition>(),
                new System.Collections.Generic.List<IValueEncodingDefinition>(),
                null, null, null, null, null,
                new System.Collections.Generic.List<IAggregateFieldEncodingDefinition>(),
                new System.Collections.Generic.List<IAggregateFieldEncodingDefinition>());
        }
    }
}
