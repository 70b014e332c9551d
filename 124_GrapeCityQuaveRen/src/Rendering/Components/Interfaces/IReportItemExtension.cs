/*
 * Finds the overflow-capable item behind a report item, looking through a custom report item
 * adapter to the item it wraps; the result is null when the resolved item is not an IOverflowItem.
 */
using GrapeCity.QuaveRen.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using PageBreak = GrapeCity.QuaveRen.PageReportModel.PageBreak;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Interfaces
{
    internal static class IReportItemExtension
    {
        public static IOverflowItem AsOverflowItem(this IReportItem item)
        {
            var customReportItemAdapter = item as ICustomReportItemAdapter;
            return customReportItemAdapter != null
                ? customReportItemAdapter.OriginalReportItem as IOverflowItem
                : item as IOverflowItem;
        }
    }
}
