namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Checks whether the chart that holds an item allows interactive customization or hit testing
	/// </summary>
	internal static class ItemHitTestHelper
	{
		public static bool IsCustomizable(Item item)
		{
			// Walks to the root parent; customization depends only on the top holder.
			IGraphItem chartData = item;
			while (chartData.Parent != null)
				chartData = chartData.Parent;

			var holder = chartData as SharpGraphPropertyHolder;
			// Items not rooted in a property holder are never customizable.
			return holder != null && ((holder.UIOptions & UIOptions.ContextCustomize) != 0 || holder.ChartOptions.IsDesignMode || (holder.UIOptions & UIOptions.ForceHitTesting) != 0);
		}
	}
}
