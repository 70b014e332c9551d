/*
 * Queryable builder that creates an axis definition from the coordinate system definition, the
 * plot definition, the axis option and a plugin option.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisDefinitionBuilder : IQueryInterface
    {
        IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, IAxisOption axisOption, IConfigPluginOption pluginOption);
    }
}
