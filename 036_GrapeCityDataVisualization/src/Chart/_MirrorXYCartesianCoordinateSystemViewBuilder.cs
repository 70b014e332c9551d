/*
 * Creates mirror XY cartesian coordinate system views: the shared, field-free _viewBuilder wraps
 * each layout view and definition pair in a new _MirrorXyCartesianCoordinateSystemView.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _MirrorXyCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _MirrorXyCartesianCoordinateSystemViewBuilder _viewBuilder = new _MirrorXyCartesianCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _MirrorXyCartesianCoordinateSystemView(layoutView, definition);
        }
    }
}
