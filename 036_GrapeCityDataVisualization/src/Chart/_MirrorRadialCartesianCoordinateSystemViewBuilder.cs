/*
 * Creates a new mirror radial Cartesian view for each layout view and definition it receives, and
 * exposes one shared instance as _viewBuilder.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorRadialCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _MirrorRadialCartesianCoordinateSystemView(layoutView, definition);
        }

        public static readonly _MirrorRadialCartesianCoordinateSystemViewBuilder _viewBuilder = new _MirrorRadialCartesianCoordinateSystemViewBuilder();
    }
}
