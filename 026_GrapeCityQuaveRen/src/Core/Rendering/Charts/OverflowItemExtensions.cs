/*
 * Returns a report item's overflow-item view, first looking through a custom report item adapter
 * to the item it wraps. The result is null when the underlying item is not an IOverflowItem.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class OverflowItemExtensions
	{
		public static IOverflowItem AsOverflowItem(this IReportItem item)
		{
			var adapter = item as ICustomReportItemAdapter;
			return adapter != null
				? adapter.OriginalReportItem as IOverflowItem
				: item as IOverflowItem;
		}
	}
}
