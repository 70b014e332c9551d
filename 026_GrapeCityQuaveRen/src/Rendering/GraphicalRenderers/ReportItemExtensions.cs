using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;
namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// Provides common helper functions for graphical rendering extension.
	/// </summary>
	public static class ReportItemExtensions
	{
		/// <summary>
		/// Returns true if the item's Hidden expression reads content known only after the whole report
		/// (such as page numbers), so its visibility is set once the report is done.
		/// </summary>
		internal static bool IsDelayedHidded(this IReportItem item)
		{
			return item is GrapeCity.QuaveRen.Core.Rendering.Charts.ExpressionItem expressionItem && expressionItem.Program.IsDelayedHidden;
		}

		/// <summary>
		/// Returns true if Angle property is Vertical or VerticalBottomUp, false otherwise
		/// </summary>
		public static bool IsVerticalAngled(this ITextBox tb)
		{
			if (tb == null)
				return false;
			// C# remainder keeps the sign of the dividend, so -90 % 360 is -90; adding 360 below
			// maps it to 270 so negative angles match too.
			float textBoxAngle = tb.Style.Angle % 360;
			if (textBoxAngle < 0.0)
				textBoxAngle += 360f;
			return IsVerticalAngled(textBoxAngle);
		}

		/// <summary>
		/// Returns true if angle is Vertical or VerticalBottomUp, false otherwise
		/// </summary>
		/// <param name="textBoxAngle">Angle in degrees</param>
		public static bool IsVerticalAngled(float textBoxAngle)
		{
			// Exact comparison only: 89.9 or 450 after normalization would not count as vertical.
			return textBoxAngle == 90.0 || textBoxAngle == 270.0;
		}

		internal static bool IsActionEmpty(this IAction action)
		{
			if (action == null)
				return true;
			// An action counts as empty unless its type has the target it needs; a drill-through
			// with no report name is empty.
			switch (action.ActionType)
			{
				case ActionType.BookmarkLink:
					return string.IsNullOrEmpty(action.BookmarkLink);
				case ActionType.HyperLink:
					return string.IsNullOrEmpty(action.HyperLink);
				case ActionType.DrillThrough:
					return action.Drillthrough == null || string.IsNullOrEmpty(action.Drillthrough.ReportName);
				default:
					return true;
			}
		}

		/// <summary>
		/// Checks if report item object is interactive.
		/// </summary>
		/// <param name="item">Report item object.</param>
		/// <returns>True if object is interactive, otherwise - false.</returns>
		public static bool IsInteractive(this IReportItem item)
		{
			if (item == null)
				return false;
			// Any action type other than None makes the item interactive, even if its target is
			// empty.
			if (item.Action != null && item.Action.ActionType != ActionType.None)
				return true;
			if (item is IToggleController toggleController && toggleController.IsToggle)
				return true;
			if (item is ISortingController sortingController && sortingController.CanSort)
				return true;
			// Custom report items, maps and charts are always treated as interactive, whatever
			// their settings.
			if (item is ICustomReportItem)
				return true;
			if (item is IMap)
				return true;
			return item is IChart;
		}
	}
}
