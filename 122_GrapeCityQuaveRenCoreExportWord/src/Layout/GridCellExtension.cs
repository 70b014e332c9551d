/*
 * Fills a grid cell from one report item. It converts the item with LayoutManager and stores the
 * first layout item the conversion returns. For styled items it moves borders to the cell and
 * keeps padding on the item. Canvas results and empty results keep their own styling, and the
 * cell's style is left as it was.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;
using System.Linq;

using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal static class GridCellExtension
    {
        public static void SetReportItem(this GridCell cell, IReportItem value, CancellationToken cancel)
        {
            // Cancellation is checked before the conversion starts.
            if (cancel.IsCancellationRequested)
                throw new OperationCanceledException();

            ILayoutItem renderItem = value == null ? null :  LayoutManager.ConvertToRenderItems(new IReportItem[] { value }, cancel).FirstOrDefault();
            cell.Item = renderItem;
            cell.IsFirstCell = true;
            if (renderItem == null || renderItem is Canvas)
            {
                return;
            }
			
            // The cell takes a copy of the item's style without padding, and the item's override
            // drops its borders, so borders are drawn once, by the cell.
            if (renderItem is IStyledLayoutItem item)
            {
                var cellStyle = new CellStyle(item.Style);
                cellStyle.RemovePadding();
                cell.Style = cellStyle;
                item.OverrideStyle().RemoveBorders();
            }
        }
    }
}
