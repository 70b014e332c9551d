/*
 * Creates a fresh mirror polygonal view for each layout view and definition it is given; the
 * single _viewBuilder instance is the one the mirror polygonal definition passes to its base.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorPolygonalCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _MirrorPolygonalCartesianCoordinateSystemView(layoutView, definition);
        }

        public static readonly _MirrorPolygonalCartesianCoordinateSystemViewBuilder _viewBuilder = new _MirrorPolygonalCartesianCoordinateSystemViewBuilder();
    }
}
