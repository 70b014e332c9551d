/*
 * Binds the shared parallel series logic to parallel value definitions.
 * _ParallelValuePlotDataModel creates one for each query item that has data slices; the class adds
 * nothing of its own.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelValueSeriesDataModel : _BaseParallelSeriesDataModel<IParallelValueEncodingDefinition>
    {
        public _ParallelValueSeriesDataModel(IParallelPlotDataModel plot, IDataSlices dataSlices, IParallelValueEncodingDefinition valueDefinition, IDetailValue detailValue) :
            base(plot, dataSlices, valueDefinition, detailValue)
        { 
        }
    }
}
