/*
 * A shared stateless instance creates a new Xy cartesian coordinate system view for each layout
 * view and definition it is given.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _XyCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _XyCartesianCoordinateSystemViewBuilder _viewBuilder = new _XyCartesianCoordinateSystemViewBuilder();

        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            return new _XyCartesianCoordinateSystemView(layoutView, definition);
        }
    }
}
