/*
 * Holds a report item's list of actions, starting with one default action, and yields each
 * action's expressions for serialization.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Represents actions info for report item.</summary>
	[Serializable]
	public sealed class ActionInfo
	{
		private readonly List<Action> _actions = new List<Action> { new Action() };

		/// <summary> Report item actions collection.</summary>
		public IList<Action> Actions
		{
			get { return _actions; }
		}

		#region Serialization support

		/// <summary>
		/// Lazily yields three expressions per action in list order (bookmark link, hyperlink,
		/// drillthrough report name), so two actions give six values.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach(var action in _actions)
			{
				yield return action.BookmarkLink;
				yield return action.Hyperlink;
				yield return action.Drillthrough.ReportName;
			}
		}

		#endregion
	}
}
