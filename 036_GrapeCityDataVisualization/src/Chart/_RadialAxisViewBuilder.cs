
/*
 * Turns an axis definition into a radial axis view on a Cartesian coordinate system view. A
 * horizontal definition gets _HorizontalRadialAxisView and a vertical one gets
 * _VerticalCircleAxisView. Every other case returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _RadialAxisViewBuilder : IAxisViewBuilder, IQueryInterface
	{
		public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
		{
			// The as cast gives null for a coordinate system that is not Cartesian, and the check
			// below turns that into a null result.
			ICartesianCoordinateSystemView cartesianCoordinateSystemView = coordinateSystemView as ICartesianCoordinateSystemView;
			if (cartesianCoordinateSystemView != null)
			{
				if (axisDefinition._orientation == Orientation.Horizontal)
				{
					return new _HorizontalRadialAxisView(cartesianCoordinateSystemView,axisDefinition);
				}
				else if (axisDefinition._orientation == Orientation.Vertical)
				{
					return new _VerticalCircleAxisView(cartesianCoordinateSystemView,axisDefinition);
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
