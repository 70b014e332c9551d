/*
 * Supplies coordinate system views for Xy definitions. Each call returns a new
 * _XyCoordinateSystemView over the given layout view and definition.
 */
namespace GrapeCity.DataVisualization.Chart {
    internal class _XyCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder{
        public static readonly _XyCoordinateSystemViewBuilder _defaultBuilder = new _XyCoordinateSystemViewBuilder();
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView view, ICoordinateSystemDefinition definition){
            return  new _XyCoordinateSystemView(view, definition);
        }
    }
}
