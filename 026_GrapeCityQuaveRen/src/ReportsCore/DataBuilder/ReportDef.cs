/*
 * Builds the data engine's Report definition for a PageReport from a report store, a subreport
 * service and a builder context, then calls ReportBuilder.Build.
 */
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using Report = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	internal static class ReportDef
	{
		public static Report Of(PageReport report, ReportStore reportStore = null)
		{
			// Any null link gives null, and the null-conditional ToTuple call below then passes
			// null on.
			var reportSubreports = report.
			IfNotNull(x => x.Document).
			IfNotNull(x => x.Data).
			IfNotNull(x => x.Subreports);

			// A caller-supplied store is reused; otherwise one is built from the report and its
			// resource locator.
			reportStore = reportStore ?? new ReportStore(report.Report, report.ResourceLocator);
			var subreportService = new SubreportService(report.Report, reportStore, reportSubreports?.ToTuple());
			var context = new ReportBuilder.Context(report.Report, report.ResourceLocator, reportStore, subreportService);
			return ReportBuilder.Build(context, report.Report, true);
		}
	}
}
