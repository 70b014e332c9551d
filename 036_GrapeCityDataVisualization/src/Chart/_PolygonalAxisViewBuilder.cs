
/*
 * Turns an axis definition into a polygonal axis view for Cartesian coordinate systems. The view
 * class is picked by the definition's orientation, horizontal or vertical. A non-Cartesian
 * coordinate system or any other orientation gives null, and queryInterface answers to one name
 * only.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _PolygonalAxisViewBuilder : IAxisViewBuilder, IQueryInterface
	{
		public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
		{
			if (coordinateSystemView is ICartesianCoordinateSystemView cartesianCoordinateSystemView)
			{
				if (axisDefinition._orientation == Orientation.Horizontal)
				{
					return new _HorizontalPolygonalAxisView(cartesianCoordinateSystemView,axisDefinition);
				}
				else if (axisDefinition._orientation == Orientation.Vertical)
				{
					return new _VerticalPolygonalAxisView(cartesianCoordinateSystemView,axisDefinition);
				}
			}

			return null;
		}

		public IQueryInterface queryInterface(string name)
		{
			if (name == "")
			{
				return this;
			}

			return null;
		}
	}
}
