
namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>, ILineParallelPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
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
