
/*
 * Builds the axis view for text-category coordinate systems. Only a horizontal definition on such
 * a system yields a _TextCategoriesLineAxisView; any other system or orientation returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _TextAxisViewBuilder : IAxisViewBuilder, IQueryInterface
	{
		public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition)
		{
			if (coordinateSystemView is ITextCategoriesCoordinateSystemView)
			{
				ITextCategoriesCoordinateSystemView textCategoriesCoordinateSystemView = coordinateSystemView as ITextCategoriesCoordinateSystemView;
				if (axisDefinition._orientation == Orientation.Horizontal)
				{
					return new _TextCategoriesLineAxisView(textCategoriesCoordinateSystemView,axisDefinition);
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
