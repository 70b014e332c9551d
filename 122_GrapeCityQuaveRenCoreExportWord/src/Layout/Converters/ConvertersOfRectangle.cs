/*
 * Turns a rectangle into a Grid and a generic report-item container into a flow layout, both built
 * by LayoutManager from their child items. The rectangle path lays out its visible children as a
 * grid, or makes an empty one-cell grid, then copies the rectangle's style, page breaks and
 * position onto it. The container path flows its children and shifts each one by the container's
 * own position.
 */
using System;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using Line = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Line;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
    internal static class RectangleConverter
    {
        public static Grid Convert(IRectangle rectangle) => Convert(rectangle, CancellationToken.None);

        public static Grid Convert(IRectangle rectangle, CancellationToken cancel)
        {
            // Border width is subtracted only from a defined, valid width, e.g. a width of 100
            // with a side border width of 2 gives 98; otherwise the width passes through
            // unchanged.
            var width = rectangle.Width;
            if (!width.IsUndefined && width.IsValid)
                width = width - rectangle.Style.GetActualSideBorderWidth();
            Grid grid;
            // One visible child is enough to trigger a full layout; with no children, or only
            // hidden ones, the grid is a single cell sized to the rectangle.
            if (rectangle.ReportItems.Any(x => !x.Hidden))
                grid = LayoutManager.LayoutAsGrid(rectangle.ReportItems, width, rectangle.Height, cancel);
            else
                grid = new Grid(new Length[] { width }, new Length[] { rectangle.Height });
            grid.Style = rectangle.Style;
            grid.PageBreakAfter = rectangle.PageBreakAtEnd;
            grid.PageBreakBefore = rectangle.PageBreakAtStart;
            grid.Left = rectangle.Left;
            grid.Top = rectangle.Top;
            grid.ReportItem = rectangle;
            grid.InheritReportItemSize = true;
            return grid;
        }
    }

    internal class ReportItemContainerConverter
    {
        public static ILayoutItem Convert(IReportItemContainer reportItemContainer)
            => Convert(reportItemContainer, CancellationToken.None);

        public static ILayoutItem Convert(IReportItemContainer reportItemContainer, CancellationToken cancel)
        {
            // The container must also be an IReportItem, or this cast throws InvalidCastException.
            var reportItem = (IReportItem)reportItemContainer;
            var flowLayout = LayoutManager.LayoutAsFlow(reportItemContainer.ReportItems, cancel);
            // Shifts each item by the container's position, e.g. an item at Top 1 in a container
            // at Top 3 ends at Top 4.
            foreach (var item in flowLayout.Items)
            {
                item.Left += reportItem.Left;
                item.Top += reportItem.Top;
            }

            flowLayout.Left = reportItem.Left;
            flowLayout.Top = reportItem.Top;
            flowLayout.Height = reportItem.Height;
            flowLayout.Width = reportItem.Width;
            return flowLayout;
        }
    }
}
