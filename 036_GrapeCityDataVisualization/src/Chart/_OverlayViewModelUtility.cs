/*
 * Converts view models to overlay interfaces only when the model answers the matching
 * queryInterface tag. Null is returned when the model lacks the tag, and also when the cast fails
 * because the model does not implement the interface.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{		
	public class _OverlayViewModelUtility
	{
		public static IOverlayModel _toOverlayModel(IViewModel model)
		{
			if (model.queryInterface("overlay") == null)
			{
				return null;
			}
			return model as IOverlayModel;
		}
		public static IOverlayView _toOverlayView(IViewModel model)
		{
			if (model.queryInterface("overlay") == null)
			{
				return null;
			}
			return model as IOverlayView;
		}

		public static IOverlayItemModel _toOverlayItemModel(IViewModel model)
		{
			if (model.queryInterface("overlayItem") == null)
			{
				return null;
			}
			return model as IOverlayItemModel;
		}
	}
}
