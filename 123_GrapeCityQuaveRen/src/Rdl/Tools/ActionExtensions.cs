/*
 * Treats an action as empty when it is null or has no bookmark, hyperlink, drillthrough report
 * name, slicers or applied parameters; a null Drillthrough counts as empty.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	public static class ActionExtensions
	{
		public static bool IsEmpty(this Action? action) =>
			action == null 
			|| ( action.BookmarkLink.IsNullOrEmpty() 
			     && action.Hyperlink.IsNullOrEmpty() 
			     && action.Drillthrough?.ReportName.IsNullOrEmpty() != false
			     && (action.Slice?.Slicers.Count ?? 0) == 0
			     && (action.ApplyParameters?.Parameters.Count ?? 0) == 0
			   );
	}
}
