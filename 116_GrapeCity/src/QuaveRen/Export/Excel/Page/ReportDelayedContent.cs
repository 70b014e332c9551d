using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Whether a report's items have visibility, style or page name expressions that need the whole
	/// document laid out first (page numbers, totals): written from ExcelExport's calls, over the
	/// report definition the rendered report carries.
	/// </summary>
	internal static class ReportDelayedContent
	{
		public static bool HasDelayedVisibility(this IReport report)
			=> Items(report).Any(i => i.Visibility?.Hidden?.IsDelayedContentExpression() ?? false);

		public static bool HasDelayedStyle(this IReport report)
			=> Items(report).Any(i => i.Style?.GetExpressions()?.Any(e => e != null && e.IsDelayedContentExpression()) ?? false);

		/// <summary>Page names stand on several item kinds (data regions, lists, rectangles, maps).</summary>
		public static bool HasDelayedPageName(this IReport report)
			=> Items(report).Any(i => (i.GetType().GetProperty("PageName")?.GetValue(i) as ExpressionInfo)?.IsDelayedContentExpression() ?? false);

		private static IEnumerable<ReportItem> Items(IReport report)
			=> (report as ReportRenderer)?.Definition?.AllReportItems() ?? Enumerable.Empty<ReportItem>();
	}
}
