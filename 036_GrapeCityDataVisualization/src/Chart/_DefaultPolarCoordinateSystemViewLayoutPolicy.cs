/*
 * Accepts any polar coordinate system view and lays it out by returning a clone of the given
 * rectangle, with null as the second result argument.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultPolarCoordinateSystemViewLayoutPolicy : _BaseCoordinateSystemViewLayoutPolicy<IPolarCoordinateSystemView>
	{
		protected override IPolarCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view)
		{
			if (view is IPolarCoordinateSystemView)
			{
				return view as IPolarCoordinateSystemView;
			}
			// Views that are not polar give null.
			return null;
		}

		protected override ICoordinateSystemLayoutResult _layoutCoordinateSystemView(
			IPolarCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context,
			IRectangle rectangle)
		{
			return new _CoordinateSystemLayoutResult(rectangle.clone(), null);
		}
	}
}
