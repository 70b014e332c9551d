
namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotDefinition<TLayoutDefinition> : _BaseParallelPlotDefinition<TLayoutDefinition, IParallelEncodingsDefinition>, ILineParallelPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        protected override IParallelEncodingsDefinition _createEmptyEncodingsDefinition()
        {
            return new _ParallelEncodingsDefinition(
                _parallelDimension: null,
                _groups: new System.Collections.Generic.List<IDetailEncodingDefinition>(),
                _parallelValues: new System.Collections.Generic.List<IValueEncodingDefinition>(),
                _label: null,
                _expression: null,
                _filters: null,
                _sorting: null,
                _parallelDataFilters: null,
                _parallelDataAggregation: new System.Collections.Generic.List<IAggregateFieldEncodingDefinition>(),
                _parallelDataSorting: new System.Collections.Generic.List<IAggregateFieldEncodingDefinition>()
                );
        }
    }
}
