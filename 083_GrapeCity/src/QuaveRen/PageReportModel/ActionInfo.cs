/*
 * Holds a report item's list of actions, which starts with one default Action, and yields each
 * action's expressions so they can be checked.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// ActionInfo class.
	/// </summary>
	[System.Serializable]
	public sealed class ActionInfo
	{
		/// <summary>
		/// ActionInfo ctor.
		/// </summary>
		public ActionInfo()
		{
		}

		/// <summary>
		/// Actions.
		/// </summary>
		public IList<Action> Actions
		{
			get { return _actions; }
		}

		/// <summary>
		/// Yields three expressions for each action, in this order: bookmark link, hyperlink,
		/// drillthrough report name.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach (Action action in _actions)
			{
				yield return action.BookmarkLink;
				yield return action.Hyperlink;
				yield return action.Drillthrough.ReportName;
			}
		}

		readonly List<Action> _actions = new List<Action>() { new Action() };
	}
}
