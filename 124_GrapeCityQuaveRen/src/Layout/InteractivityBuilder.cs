/*
 * Builds the clickable regions for one layout area: a toggle image, a sort image, and the report
 * item's action over the area's whole bounds. The toggle and sort regions are built only when
 * interactive sorting is requested. The regions are added to the area's interactivity list only if
 * the area is interactive and has such a list.
 */
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Layout;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class InteractivityBuilder
	{
		public static void FillInteractivityMap(ITextMetricsProvider metricsProvider, ILayoutAreaInternal area, bool withInteractiveSorting)
		{
			var reportItem = area.ReportItem;
			if (reportItem is null)
				return;

			// Each factory returns null when its feature does not apply, and nulls are filtered
			// out before anything is added.
			var areas = new[]
				{
					withInteractiveSorting ? CreateToggleButton(area) : null,
					withInteractiveSorting ? CreateSortButton(metricsProvider, area) : null,
					reportItem.Action.IsActionEmpty() ? null : InteractiveArea.CreateAction(((RectangleF)area.Bounds.ToRect()).CreateRegion(), reportItem.Action, null),
				}
				.Where(x => x != null)
				.ToArray();
			if (areas.Length == 0) return;

			var interactiveAreas = area.InteractivityAreas;
			// This check runs after the regions are built, so a non-interactive area or a missing
			// list discards them.
			if (interactiveAreas is null || !area.IsInteractive) return;
			foreach (var interactiveArea in areas)
			{
				interactiveAreas.Add(interactiveArea);
			}
		}

		private static InteractiveArea CreateToggleButton(ILayoutArea area)
		{
			var reportItemArea = area.ReportItem;
			if (reportItemArea is not IToggleController toggleController || !toggleController.IsToggle)
				return null;

			var style = reportItemArea.Style;
			var imageWidth = GraphicalUtils.ToggleImageWidth;
			var imageHeight = GraphicalUtils.ToggleImageHeight;
			// The toggle image sits at the area's top-left corner, inset by the style padding
			// converted to twips plus fixed offsets, and has a fixed size.
			var xLeft = area.Left + style.PaddingLeft.ToTwips() + GraphicalUtils.ToggleImageLeftOffset;
			var yTop = area.Top + style.PaddingTop.ToTwips() + GraphicalUtils.ToggleImageTopOffset;
			return InteractiveArea.CreateToggle(toggleController.IsExpanded, new RectangleF(xLeft, yTop, imageWidth, imageHeight).CreateRegion(), (ActionKey)toggleController.ActionKey);
		}

		private static InteractiveArea CreateSortButton(ITextMetricsProvider metricsProvider, ILayoutArea area)
		{
			if (area.ReportItem is not ISortingController sortingController || !sortingController.CanSort)
				return null;

			var imageWidth = GraphicalUtils.SortingImageWidth;
			var imageHeight = GraphicalUtils.SortingImageHeight;

			// Only the sort image's position needs measuring through the text metrics; its width
			// and height are fixed.
			var imageLocation = GraphicalUtils.GetSortingImageLocation(metricsProvider, area);
			return InteractiveArea.CreateSorting(sortingController.SortTargetState, new RectangleF(imageLocation.X, imageLocation.Y, imageWidth, imageHeight).CreateRegion(), (ActionKey)sortingController.ActionKey);
		}
	}
}
