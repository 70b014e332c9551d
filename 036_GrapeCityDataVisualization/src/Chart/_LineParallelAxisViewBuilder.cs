/*
 * Turns an axis definition into a parallel axis view. It returns null unless the coordinate system
 * view is a parallel one. It then creates a vertical or horizontal line parallel axis view
 * according to the definition's orientation, which _LineParallelAxisDefinitionBuilder derives from
 * the coordinate system type.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 平行坐标系下普通坐标轴默认构造器
    /// </summary>
    public class _LineParallelAxisViewBuilder : IAxisViewBuilder, IQueryInterface
    {
        public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
        {
            IParallelCoordinateSystemView parallelCoordsView;

            if (!(coordinateSystemView is IParallelCoordinateSystemView)) return null;
            parallelCoordsView = (IParallelCoordinateSystemView)coordinateSystemView;

            if (axisDefinition._orientation == Orientation.vertical)
            {
                return new _VerticalLineParallelAxisView(parallelCoordsView, axisDefinition);
            }
            if (axisDefinition._orientation == Orientation.horizontal)
            {
                return new _HorizontalLineParallelAxisView(parallelCoordsView, axisDefinition);
            }

            // Definitions with any other orientation get no view.
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only "_axisViewBuilder" resolves to this builder.
            if (name == "_axisViewBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
