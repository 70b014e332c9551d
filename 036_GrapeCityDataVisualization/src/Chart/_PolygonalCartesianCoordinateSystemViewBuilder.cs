/*
 * Creates polygonal cartesian coordinate system views: the shared, field-free _viewBuilder wraps
 * each layout view and definition in a new _PolygonalCartesianCoordinateSystemView.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _PolygonalCartesianCoordinateSystemViewBuilder _viewBuilder = new _PolygonalCartesianCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _PolygonalCartesianCoordinateSystemView(layoutView, definition);
        }
    }
}
