/*
 * Wraps a list of coordinate system definitions and hands it to plot-definition builders as their
 * build context. The list reference is stored as given.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    class _PlotDefinitionBuildContext : IPlotDefinitionBuildContext
    {
        public List<ICoordinateSystemDefinition> _coordinateSystemDefinitions { get; private set; }
        public _PlotDefinitionBuildContext(List<ICoordinateSystemDefinition> coordinateSystemDefinitions)
        {
            _coordinateSystemDefinitions = coordinateSystemDefinitions;
        }
    }
}
