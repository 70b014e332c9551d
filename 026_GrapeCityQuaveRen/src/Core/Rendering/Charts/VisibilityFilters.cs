using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Filters out report items based on visibility state.
	/// </summary>
	internal static class VisibilityFilters
	{
		/// <summary>
		/// Filters out report items based on visibility state.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="seq"></param>
		/// <param name="includeCollapsible">Whether collapsible items should be included.</param>
		/// <returns>The filtered items.</returns>
		public static IEnumerable<T> VisibilityFilter<T>(this IEnumerable<T> seq, bool includeCollapsible = false)
		{
			// Items that are not IToggleReceiver have no hidden state and always pass the filter.
			return seq.Select(item => new { item, receiver = item as IToggleReceiver })
				.Where(item =>
				{
					if (item.receiver == null || !item.receiver.Hidden)
						return true;
					// A hidden item is kept only when collapsible items are requested and a toggle
					// item is named for it, so it can be shown again.
					return includeCollapsible && !string.IsNullOrEmpty(item.receiver.ToggleItem);
				}).Select(item => item.item);
		}
	}
}
