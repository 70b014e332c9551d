/*
 * Builds the legend data model for hierarchical color legends. It acts only when the definition is
 * a _HierarchicalLegendEncodingDefinition whose plot definition is hierarchical: it then picks a
 * legend option by the plot option's name and the legend type, and wraps both in a
 * _HierarchicalDataPointItemizedLegendDataModel. Any other input yields null.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalColorLegendBuilder : ILegendDataModelBuilder
    {
        public ILegendDataModel _buildLegendDataModel(ILegendDefinition legendEncodingDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
        {
            if (legendEncodingDefinition is _HierarchicalLegendEncodingDefinition)
            {
                if ((legendEncodingDefinition as _HierarchicalLegendEncodingDefinition)._plotDefinition is IHierarchicalPlotDefinition)
                {
                    var legendOption = legendOptionPickPolicy._getOption((legendEncodingDefinition as _HierarchicalLegendEncodingDefinition)._plotDefinition._plotOption.name, (legendEncodingDefinition as _HierarchicalLegendEncodingDefinition)._legendType);
                    return new _HierarchicalDataPointItemizedLegendDataModel(legendEncodingDefinition as _HierarchicalLegendEncodingDefinition, legendOption);
                }
            }
            return null;
        }
    }
}
