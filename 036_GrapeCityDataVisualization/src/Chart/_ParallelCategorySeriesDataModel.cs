/*
 * Binds the shared parallel series logic to aggregate value definitions, so the style lookup reads
 * its identifier from an IAggregateValueEncodingDefinition. It adds no state or behavior of its
 * own.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelCategorySeriesDataModel : _BaseParallelSeriesDataModel<IAggregateValueEncodingDefinition>
    {
        public _ParallelCategorySeriesDataModel(IParallelPlotDataModel plot, IDataSlices dataSlices, IAggregateValueEncodingDefinition valueDefinition, IDetailValue detailValue) :
            base(plot, dataSlices, valueDefinition, detailValue)
        {
        }
    }
}
