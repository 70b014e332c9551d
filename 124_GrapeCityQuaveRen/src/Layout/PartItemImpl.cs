/*
 * Builds the layout for a PartItem, either fitting its single report item to the content or
 * placing all its report items on a canvas of the given size.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class PartItemImpl
    {
		public static LFunc<LFunc<IFragment>> PartItemLayout(this PartItem partItem, LayoutScope scope, Size<int> size)
		{
			if (partItem.FitContent)
			{
				var itemLayout = scope.SelectLayout(partItem.ReportItem, size);
				return L2.Fit(itemLayout, partItem);
			}

			return ReportCanvasLayout.Canvas(
				partItem.ReportItems,
				scope,
				new ReportCanvasLayout.CanvasConfig(partItem)
				{
					Width = size.Width,
					Height = size.Height,
					CanGrow = partItem.CanGrow,
					CanShrink = partItem.CanShrink,
					ConsumeWhiteSpace = true,
					AutoSize = scope.AutoHeight || scope.GalleyMode
				});
		}
	}
}
