using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Extension class for <see cref="ILayoutArea"/>.
	/// </summary>
	public static class LayoutAreaExtension
	{
		/// <summary>
		/// Gets the style for a layout area.
		/// </summary>
		/// <param name="area">The layout area for which to retrieve the style.</param>
		/// <returns>The style for the specified layout area.</returns>
		public static IStyle GetStyle(this ILayoutArea area)
		{
			// Returns null when the area or its report item is null.
			return area?.ReportItem?.Style;
		}

		/// <summary>
		/// Gets a value indicating whether the report item in the layout area is hidden.
		/// </summary>
		/// <param name="area">The layout area for which to check visibility.</param>
		/// <returns>true if the report item is hidden; otherwise, false.</returns>
		public static bool IsHidden(this ILayoutArea area)
		{
			// A null area counts as visible.
			if (area == null)
				return false;
			// Items outside the internal interface read Hidden directly, treating a missing item
			// as visible.
			var item = area.ReportItem as IReportItemInternal;
			if (item == null)
				return area.ReportItem?.Hidden ?? false;
			return ((IReportItem)item).Hidden;
		}
	}
}
