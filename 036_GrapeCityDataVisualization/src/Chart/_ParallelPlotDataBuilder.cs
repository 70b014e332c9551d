/*
 * Turns a plot definition into an initialized parallel plot data model. A definition that is not
 * parallel, a null value-definition array, or any count other than exactly one value definition
 * yields null. A single parallel value definition gives a value plot. A single aggregate value
 * definition gives a category plot only when a category encoding is present.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelPlotDataBuilder : IPlotDataBuilder
    {
        public IPlotDataModel _buildPlotData(IPlotDefinition plotDefinition, IDataSource dataSource)
        {
            if (plotDefinition is IParallelPlotDefinition)
            {
                IPlotDataModel plotData = _createData((IParallelPlotDefinition)(object)plotDefinition, dataSource);
                // _initialize runs only on a built model, since null comes back for every
                // unsupported definition.
                if (plotData != null)
                    plotData._initialize();
                return plotData;
            }
            return null;
        }

        protected IPlotDataModel _createData(IParallelPlotDefinition plotDefinition, IDataSource dataSource)
        {
            IValueEncodingDefinition valueDefinition;
            IValueEncodingDefinition[] valueDefinitions = plotDefinition._getValueDefinitions();
            if (valueDefinitions == null)
                return null;
            if (valueDefinitions.Length == 1)
            {
                valueDefinition = valueDefinitions.get(0);

                // Checked first, so a value definition that is both kinds becomes a value plot.
                if (valueDefinition is IParallelValueEncodingDefinition)
                {
                    return new _ParallelValuePlotDataModel(dataSource, plotDefinition, (IParallelValueEncodingDefinition)(object)valueDefinition);
                }
                if (valueDefinition is IAggregateValueEncodingDefinition && plotDefinition._getCategoryEncodingDefinition() != null)
                {
                    return new _ParallelCategoryPlotDataModel(dataSource, plotDefinition, (IAggregateValueEncodingDefinition)(object)valueDefinition, plotDefinition._getCategoryEncodingDefinition());
                }
            }
            return null;
        }
    }
}
