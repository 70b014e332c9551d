/*
 * Builds the data-engine Report definition for a PageReport. When no ReportStore is passed, one is
 * created from the report and its resource locator. A SubreportService over the document's
 * subreport data is also created, and both go to ReportBuilder.Build through a Context.
 */
using GrapeCity.QuaveRen.Core.Grf;
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	static class ReportDef
	{
		public static Report Of(PageReport report, ReportStore reportStore = null)
		{
			SubreportsInfo subInfo = report?.Document?.Data?.Subreports;

			reportStore = reportStore ?? new ReportStore(report.Report, report.ResourceLocator);

			var subreportService = new SubreportService(report.Report, reportStore, subInfo);
			var context = new ReportBuilder.Context(report.Report, report.ResourceLocator, reportStore, subreportService);
			return ReportBuilder.Build(context, report.Report, true);
		}
	}
}
