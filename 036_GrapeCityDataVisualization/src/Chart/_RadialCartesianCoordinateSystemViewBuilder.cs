/*
 * Builds radial cartesian coordinate system views through one shared instance that holds no state.
 * Each call returns a new view for the given layout view and definition.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _RadialCartesianCoordinateSystemViewBuilder _viewBuilder = new _RadialCartesianCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            #region
            return new _RadialCartesianCoordinateSystemView(layoutView, definition);
            #endregion
        }
    }
}
