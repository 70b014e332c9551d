/*
 * Turns report items into layout items for Word export and arranges them as a vertical flow.
 * ConvertToRenderItems maps each visible report item to a layout item through type-specific
 * converters. Layout first merges canvases. It then joins items whose vertical extents overlap
 * into linked groups, using GetLinkedGroups and GetLinkedItems. A group of one item passes through
 * unchanged, and larger groups become a Grid built by TableLayoutManager. Fixed pages are laid out
 * page by page and joined into one flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters;
using GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers;
using DV = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal static class LayoutManager
    {
        /// <summary>
        /// Unit used for layout measurements; Point matches the point-based positions
        /// TableLayoutManager computes.
        /// </summary>
        public const Length.Unit LayoutUnits = Length.Unit.Point;

        public static FlowLayout LayoutAsFlow(IEnumerable<IReportItem> reportItems, CancellationToken cancel)
        {
            return new FlowLayout(Layout(ConvertToRenderItems(reportItems, cancel)));
        }

        /// <summary>
        /// Skips hidden pages. It lays out each remaining page of each content on its own, so items
        /// from different pages are never merged into one grid, and then concatenates the per-page
        /// flows in order.
        /// </summary>
        public static FlowLayout LayoutAsFlow(IFixedPage fixedPage, CancellationToken cancel)
        {
            return new FlowLayout(
                fixedPage.Contents.SelectMany(content => content.Pages.Where(p => !p.Hidden))
                    .Select(page => LayoutAsFlow(page.ReportItems, cancel)));
        }

        /// <summary>
        /// Converts the items to a flow with the given size and merges its canvases. It then places
        /// everything in one grid, which TableLayoutManager pads with margin rows and columns so
        /// the grid fills the given width and height.
        /// </summary>
        internal static Grid LayoutAsGrid(IEnumerable<IReportItem> reportItems, Length width, Length height, CancellationToken cancel)
        {
            return TableLayoutManager.CreateGrid(CanvasLayoutManager.MergeCanvases(new FlowLayout(ConvertToRenderItems(reportItems, cancel)){Width = width, Height = height}.Items), width, height);
        }

        internal static IEnumerable<ILayoutItem> Layout(IEnumerable<ILayoutItem> items)
        {
            // Two items are linked when either one's top falls inside the other's vertical span.
            // Linking is transitive: if A overlaps B and B overlaps C, all three share one group
            // even when A and C do not overlap.
            return CanvasLayoutManager.MergeCanvases(items)
                .GetLinkedGroups((i1, i2) =>
                    i2.Top.InROpenInterval(i1.Top, i1.Bottom()) || i1.Top.InROpenInterval(i2.Top, i2.Bottom()))
                .GroupBy(i => i.Value)
                .Select(g =>
                {
                    var list = g.Select(x => x.Key).ToList();
                    // A lone item keeps its own position; only items that share vertical space
                    // need a grid to sit side by side.
                    return list.Count == 1 ? list[0] : TableLayoutManager.CreateGrid(list);
                });
        }

        /// <summary>
        /// Maps every item to a group number. Each dequeued item starts a new number, but an
        /// already-grouped item returns at once, so numbers can skip. They serve only as GroupBy
        /// keys.
        /// </summary>
        private static Dictionary<ILayoutItem, int> GetLinkedGroups(this IList<ILayoutItem> reportItems, Func<ILayoutItem, ILayoutItem, bool> isLinked)
        {
            var result = new Dictionary<ILayoutItem, int>();
            var itemIndex = 1;
            var queue = new Queue<ILayoutItem>(reportItems);
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                GetLinkedItems(itemIndex, reportItems, item, result, isLinked);
                itemIndex++;
            }
            return result;
        }

        private static void GetLinkedItems(
            int itemIndex,
            IList<ILayoutItem> allItems,
            ILayoutItem item,
            Dictionary<ILayoutItem, int> groupedItems,
            Func<ILayoutItem, ILayoutItem, bool> isLinked)
        {
            if (groupedItems.ContainsKey(item)) return;
            // Item is not yet in groupedItems here, so the first test reduces to the item itself;
            // the list holds the item plus every item isLinked reports.
            var linkedList = allItems.Where(i => !groupedItems.ContainsKey(item) && ReferenceEquals(item, i) || isLinked(item, i)).ToList();
            // The item is recorded before recursing, so the recursion returns at once when it
            // reaches this item again and cannot loop on mutual links.
            groupedItems.Add(item, itemIndex);
            linkedList.ForEach(i => GetLinkedItems(itemIndex, allItems, i, groupedItems, isLinked));
        }

        internal static IEnumerable<ILayoutItem> ConvertToRenderItems(IEnumerable<IReportItem> reportItems)
        {
            return ConvertToRenderItems(reportItems, CancellationToken.None);
        }

        internal static IEnumerable<ILayoutItem> ConvertToRenderItems(IEnumerable<IReportItem> reportItems, CancellationToken cancel)
        {
            foreach (var reportItem in reportItems.WithCancellation(cancel))
            {
                // Also reports whether data-visualizer wrapping must be skipped, which is true for
                // lines and plain shapes.
                var item = ConvertReportItem(reportItem, cancel, out var ignoreDataVisualizer);
                // Hidden or non-exported items come back null and are dropped.
                if (item == null)
                    continue;
                // For a data-visualizer style, the output is a picture of the report item. When
                // that picture is a Picture, the converted item is kept as its FrontItem.
                if (DataVisualizerRenderer.IsDataVisualizer(reportItem.Style) && !ignoreDataVisualizer)
                {
                    var picture = PictureItemConverter.Convert(reportItem);
                    if (picture is Picture p)
                        p.FrontItem = item;
                    yield return picture;
                    continue;
                }
                yield return item;
            }
        }

        private static ILayoutItem ConvertReportItem(IReportItem reportItem, CancellationToken cancel, out bool ignoreDataVisualizer)
        {
            ignoreDataVisualizer = false;
            // Items hidden or not visible for the Export target device produce nothing.
            if (reportItem.Hidden || !LayersUtils.IsVisible(reportItem.TargetDevice, TargetDeviceKind.Export))
                return null;

            if (reportItem is ILine || reportItem is IShape && !(reportItem is IRectangle))
            {
                ignoreDataVisualizer = true;
                return new Canvas(reportItem);
            }

            // Cases are tried in order and the first match wins. ITocList must precede IList, and
            // IRectangle must precede IReportItemContainer, or those items would take the more
            // general converter.
            switch (reportItem)
            {
                case ITable ti: return TableConverter.Convert(ti, cancel);
                case ITablix t: return TablixConverter.Convert(t, cancel);
                case IMatrix m: return MatrixConverter.Convert(m, cancel);
                case ISubreport s: return SubReportConverter.Convert(s, cancel);
                case IBandedList bs: return BandedListConverter.Convert(bs, cancel);
                case ITocList ts: return TableOfContentsRenderer.Convert(ts);
                case IList l: return ListConverter.Convert(l, cancel);
                case IRectangle r: return RectangleConverter.Convert(r, cancel);
                case IFixedPage p: return LayoutAsFlow(p, cancel);
                case ICustomReportItemAdapter ca:
                    // Unwraps the adapter and converts the wrapped item; the inner data-visualizer
                    // flag is discarded.
                    return ConvertReportItem(ca.OriginalReportItem, cancel, out var _);
                // A chart with no data rows exports its no-rows text box as ordinary content
                // instead of an image.
                case IChart c when c.NoRows:
                    ILayoutItem noDataItem = new LayoutItem(c.NoRowsTextBox);
                    return noDataItem;
                case IChart c:
                    return PictureItemConverter.Convert(reportItem);
                case DV.IChart dataVisual when dataVisual.NoRows:
                    ILayoutItem noDataItemDV = new LayoutItem(dataVisual.NoRowsTextBox);
                    return noDataItemDV;
                case DV.IChart dataVisual:
                    return PictureItemConverter.Convert(reportItem);
                case IContentPlaceHolder cp:
                    return ContentPlaceHolderConverter.Convert(cp, cancel);
                case IImage i:
                    return PictureItemConverter.Convert(i);
                case IMap m:
                    return PictureItemConverter.Convert(m);
                // Custom items that are also IFormattedText skip this case and reach the container
                // case or the default.
                case ICustomReportItem cr when !(reportItem is IFormattedText):
                    return PictureItemConverter.Convert(cr);
                case IReportItemContainer rc:
                    return ContainerConverter.Convert(reportItem, rc.ReportItems, cancel);
                default: return new LayoutItem(reportItem);
            }
        }
    }
}
