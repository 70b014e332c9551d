/*
 * Collects the clickable regions of one rendered area: a toggle icon, a sort icon and an action
 * covering the whole bounds. The first two are built only when withInteractiveSorting is set. The
 * action region is built only when the item has an action. The regions are added to the area's
 * list only when that list exists and the area is interactive.
 */
using System;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Responsible for `toggle`, `sorting` and action behaviors during rendering process.
	/// </summary>
	static class InteractivityMapBuilder
	{
		public static void FillInteractivityMap(ITextMetricsProvider metricsProvider, RenderArea area, bool withInteractiveSorting)
		{
			var reportItem = area.ReportItem;
			if (reportItem == null)
				return;

			// Each slot is null when its behavior does not apply; the nulls are filtered out
			// before anything is added.
			var areas = new[]
				{
					withInteractiveSorting ? GetToggleInteractiveArea(area) : null,
					withInteractiveSorting ? GetSortingInteractiveArea(metricsProvider, area) : null,
					reportItem.Action.IsActionEmpty() ? null :
						new InteractiveArea(".action", RegionEx.CreateRegion(RectangleUtilities.ToRect(area.Bounds)),
							reportItem.Action, null),
				};

			areas = Array.FindAll(areas, x => x != null);
			if (areas.Length == 0)
				return;

			var interactivityAreas = area.InteractivityAreas;
			// This check comes after the regions are built, so nothing is added to an area that is
			// not interactive, even when regions apply.
			if (interactivityAreas == null || !area.IsInteractive)
				return;

			foreach (var interactiveArea in areas)
				interactivityAreas.Add(interactiveArea);
		}

		private static InteractiveArea GetToggleInteractiveArea(ILayoutArea area)
		{
			var reportItem = area.ReportItem;
			var toggleController = reportItem as IToggleController;

			if (toggleController == null || !toggleController.IsToggle)
				return null;

			var style = reportItem.Style;
			var toggleImageWidth = InteractivityMetrics.ToggleImageWidth;
			var toggleImageHeight = InteractivityMetrics.ToggleImageHeight;

			// The toggle icon sits inside the item's padding: area origin plus padding converted
			// to twips plus a fixed icon offset, with a fixed icon size.
			var left = area.Left + style.PaddingLeft.ToTwips() + InteractivityMetrics.ToggleImageLeftOffset;
			var top = area.Top + style.PaddingTop.ToTwips() + InteractivityMetrics.ToggleImageTopOffset;

			return InteractiveArea.CreateToggle(
				toggleController.IsExpanded,
				RegionEx.CreateRegion(new System.Drawing.RectangleF(left, top, toggleImageWidth, toggleImageHeight)),
				(ActionKey)toggleController.ActionKey);
		}

		private static InteractiveArea GetSortingInteractiveArea(ITextMetricsProvider metricsProvider, ILayoutArea area)
		{
			var sortController = area.ReportItem as ISortingController;

			if (sortController == null || !sortController.CanSort)
				return null;

			var imageWidth = InteractivityMetrics.SortingImageWidth;
			var imageHeight = InteractivityMetrics.SortingImageHeight;
			// The sort icon position comes from the metrics helper, which is given the text
			// metrics and the area, unlike the toggle icon's fixed-offset position.
			var imageOffset = InteractivityMetrics.SortingImageOffset(metricsProvider, area);

			return InteractiveArea.CreateSorting(
				sortController.SortTargetState,
				RegionEx.CreateRegion(new System.Drawing.RectangleF(imageOffset.X, imageOffset.Y, imageWidth, imageHeight)),
				(ActionKey)sortController.ActionKey);
		}
	}
}
