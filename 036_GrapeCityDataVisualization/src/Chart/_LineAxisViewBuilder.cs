
/*
 * Turns an axis definition into a line axis view for Cartesian coordinate systems. buildAxisView
 * picks the horizontal or vertical view class from the definition's orientation. It returns null
 * for a non-Cartesian coordinate system or any other orientation, and queryInterface hands back
 * the builder for one matching name only.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _LineAxisViewBuilder : IAxisViewBuilder, IQueryInterface
	{
		public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
		{
			if (coordinateSystemView is ICartesianCoordinateSystemView cartesianCoordinateSystemView)
			{
				if (axisDefinition._orientation == Orientation.Horizontal)
				{
					// The view keeps the Cartesian coordinate system it is given, while its
					// generic argument stays the base ICoordinateSystemView type.
					return new _HorizontalLineAxisView<ICoordinateSystemView>(cartesianCoordinateSystemView,axisDefinition);
				}
				else if (axisDefinition._orientation == Orientation.Vertical)
				{
					return new _VerticalLineAxisView<ICoordinateSystemView>(cartesianCoordinateSystemView,axisDefinition);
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
