/*
 * Builds the axis definition for plots drawn in a parallel coordinate system, and offers an axis
 * view builder; both answer to string-keyed interface queries. _buildAxisDefinition returns a
 * vertical _RadialParallelAxisDefinition only when the plot reports the "parallel" coordinate type
 * and also implements IParallelPlotDefinition; otherwise it returns null. The view builder's
 * buildAxisView returns null.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialParallelAxisDefinitionBuilder : IAxisDefinitionBuilder, IQueryInterface, IPlugin
    {
        public _RadialParallelAxisDefinitionBuilder()
        {
            name = "";
            priority = 1;
            type = "";
        }

        public IAxisDefinition _buildAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IAxisOption axisOption, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // Both checks must pass; a plot with the "parallel" type that doesn't implement
            // IParallelPlotDefinition also gets null.
            if (plotDefinition._getCoordinateSystemType() == "parallel")
            {
                if (plotDefinition is IParallelPlotDefinition)
                {
                    return new _RadialParallelAxisDefinition(coordinateSystemDefinition, axisOption, Orientation.Vertical, null);
                }
            }
            return null;
        }

        public string name { get; private set; }
        public string type { get; private set; }
        public double priority { get; private set; }
        public IQueryInterface queryInterface(string name)
        {
            // Names are matched by exact string comparison; any other name returns null.
            if (name == "_IAxisDefinitionBuilder" || name == "_IPlgin")
            {
                return this;
            }
            return null;
        }
        /// <summary>
        /// Shared instance from the parameterless constructor, so its name and type are empty and
        /// its priority is 1.
        /// </summary>
        public static readonly _RadialParallelAxisDefinitionBuilder _defaultParallelRadialAxisDefinitionBuilder = new _RadialParallelAxisDefinitionBuilder();
    }

    public class _RadialParallelAxisViewBuilder : IAxisViewBuilder, IQueryInterface
    {
        public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
        {
            return null;
        }
        public IQueryInterface queryInterface(string name)
        {
            if (name == "_IAxisViewBuilder")
            {
                return this;
            }
            return null;
        }
    }
}
