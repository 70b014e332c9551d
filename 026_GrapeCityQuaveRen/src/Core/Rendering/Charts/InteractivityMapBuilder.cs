/*
 * Collects clickable regions for a report item's layout area and adds them to the area's
 * interactivity list. Up to three regions are built: a toggle image box and a sort image box, both
 * only when interactive sorting is on, and an action region over the whole bounds. Each creator
 * returns null when its controller is missing or disabled, and those nulls are dropped. Nothing is
 * added when the list is null or the area is not interactive.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class InteractivityMapBuilder
    {
        public static void FillInteractivityMap(ITextMetricsProvider metricsProvider, InteractiveLayoutArea area, bool withInteractiveSorting)
        {
            IReportItem reportItem = area.ReportItem;
            if (reportItem == null)
                return;
            // The order here sets the order in the list: toggle, then sorting, then action.
            var areas = new[]
            {
                withInteractiveSorting ? CreateToggleArea(area) : null, withInteractiveSorting ? CreateSortingArea(metricsProvider, area) : null,
                reportItem.Action.IsActionEmpty() ? null : new InteractiveArea(".action", RegionEx.CreateRegion(GeometryExtensions.ToRect(area.Bounds)), reportItem.Action)
            }.Where(x => x != null).ToArray();
            if (areas.Length == 0)
                return;

            IList<InteractiveArea> list = area.InteractivityAreas;
            if (list == null || !area.IsInteractive)
                return;
            foreach (var i in areas)
                list.Add(i);
        }

        /// <summary>
        /// Returns null unless the report item is a toggle controller with IsToggle set.
        /// </summary>
        private static InteractiveArea CreateToggleArea(ILayoutArea area)
        {
            if (!(area.ReportItem is IToggleController toggle) || !toggle.IsToggle)
                return null;

            IStyle reportItemStyle = area.ReportItem.Style;
            float toggleImageWidth = FrameRenderer.ToggleImageWidth;
            float toggleImageHeight = FrameRenderer.ToggleImageHeight;
            // The image sits inside the padding, at FrameRenderer's fixed offset from the area's
            // top-left corner, and padding is converted to twips to match area coordinates.
            float toggleLeft = area.Left + reportItemStyle.PaddingLeft.ToTwips() + FrameRenderer.ToggleImageLeftOffset;
            float toggleTop = area.Top + reportItemStyle.PaddingTop.ToTwips() + FrameRenderer.ToggleImageTopOffset;
            // The current expand state is stored as the region's value.
            string value = toggle.IsExpanded ? "Expanded" : "Collapsed";
            return new InteractiveArea(".toggle", value, RegionEx.CreateRegion(
                new RectangleF(toggleLeft, toggleTop, toggleImageWidth, toggleImageHeight)), null);
        }

        /// <summary>
        /// Returns null unless the report item is a sorting controller that can sort. Its image box
        /// is placed at the text location from FrameRenderer, and SortTargetState is stored as the
        /// value.
        /// </summary>
        private static InteractiveArea CreateSortingArea(ITextMetricsProvider metricsProvider, ILayoutArea area)
        {
            if (!(area.ReportItem is ISortingController sortContoller) || !sortContoller.CanSort)
                return null;
            var width = FrameRenderer.SortingImageWidth;
            var height = FrameRenderer.SortingImageHeight;
            PointF loc = FrameRenderer.GetSortingTextLocation(metricsProvider, area);
            return new InteractiveArea(".sorting", sortContoller.SortTargetState.ToString(), RegionEx.CreateRegion(
                new RectangleF(loc.X, loc.Y, width, height)), null);
        }
    }
}
