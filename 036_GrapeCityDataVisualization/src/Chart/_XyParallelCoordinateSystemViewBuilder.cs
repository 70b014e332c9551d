/*
 * Maps a parallel coordinate system definition to a view by its type string. The vertical type
 * yields the vertical XY view and the horizontal type yields the horizontal one. Any other type,
 * or a definition that is not parallel, yields null. A shared instance is kept in _viewBuilder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _XyParallelCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder
    {
        public static readonly _XyParallelCoordinateSystemViewBuilder _viewBuilder = new _XyParallelCoordinateSystemViewBuilder();
        public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition)
        {
            if(definition is IParallelCoordinateSystemDefinition parallelDefinition)
            {
                // Exact string comparison against the constants in
                // _XyParallelCoordinateSystemTypes.
                if (parallelDefinition._getType() == _XyParallelCoordinateSystemTypes._verticalType)
                {
                    return new _VerticalXyParallelCoordinateSystemView(layoutView, parallelDefinition);
                }
                else if (parallelDefinition._getType() == _XyParallelCoordinateSystemTypes._horizontalType)
                {
                    return new _HorizontalXyParallelCoordinateSystemView(layoutView, parallelDefinition);
                }
                else
                    return null;
            }
            return null;
        }
    }
}
