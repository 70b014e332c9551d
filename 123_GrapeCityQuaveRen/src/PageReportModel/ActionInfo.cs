/*
 * Keeps the list of actions for an item, which starts with one default action, and yields every
 * expression those actions hold so other code can walk them.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents action information.
	/// </summary>
	[System.Serializable]
	public sealed class ActionInfo
	{
		readonly List<Action> _actions = new List<Action> { new Action() };

		/// <summary>
		/// Actions to be used when action event occurs.
		/// </summary>
		public IList<Action> Actions => _actions;

		/// <summary>
		/// For each action in list order, yields its bookmark link, hyperlink and drillthrough
		/// report name, then each slicer value only when a slice is set.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach (var action in _actions)
			{
				yield return action.BookmarkLink;
				yield return action.Hyperlink;
				yield return action.Drillthrough.ReportName;
				if (action.Slice != null)
				{
					foreach (var slicer in action.Slice.Slicers)
					{
						yield return slicer.Value;
					}
				}
			}
		}
	}
}
