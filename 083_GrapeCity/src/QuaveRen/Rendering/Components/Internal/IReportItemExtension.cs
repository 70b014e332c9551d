using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components.Internal
{
	/// <summary>
	/// Extension for IReportItem.
	/// </summary>
	internal static class IReportItemExtension
	{
		/// <summary>
		/// Returns IOverflowItem interface if supported by the specified object.
		/// </summary>
		/// <param name="item">An IReportItem object.</param>
		/// <returns>Returns IOverflowItem interface if supported by the specified object.</returns>
		public static IOverflowItem AsOverflowItem(this IReportItem item)
		{
			// Custom item adapters are unwrapped so the overflow check applies to the wrapped
			// item, not the adapter.
			var adapter = item as ICustomReportItemAdapter;
			if (adapter != null)
				return adapter.OriginalReportItem as IOverflowItem;
			return item as IOverflowItem;
		}
	}
}
