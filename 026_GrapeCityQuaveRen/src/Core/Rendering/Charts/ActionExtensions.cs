/*
 * Reports whether a report action does nothing: null counts as empty, a bookmark or hyperlink
 * makes it non-empty, and otherwise only a drillthrough with a non-empty report name counts.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ActionExtensions
	{
		public static bool IsEmpty(this GrapeCity.QuaveRen.PageReportModel.Action action)
		{
			if (action == null)
			{
				return true;
			}
			if (!action.BookmarkLink.IsNullOrEmpty())
			{
				return false;
			}
			if (!action.Hyperlink.IsNullOrEmpty())
			{
				return false;
			}
			if (action.Drillthrough != null)
			{
				return action.Drillthrough.ReportName.IsNullOrEmpty();
			}
			return true;
		}
	}
}
