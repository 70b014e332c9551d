/*
 * Turns a page report into an engine Report by building a subreport service over the report's
 * subreports, then passing it to ReportBuilder.Build with a report store and the resource locator.
 */
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.Enterprise.Data.DataEngine.Def;
namespace GrapeCity.QuaveRen.Internal
{
    internal static class PageReportConverter
    {
        public static Report ToEngineReport(PageReport report, ReportStore? reportStore = null)
        {
            var subriportsInfo = report?.Document?.Data?.Subreports;
            // When the caller passes no store, one is built from the report's own definition and
            // locator.
            reportStore ??= new ReportStore(report.Report, report.ResourceLocator);
            var subreportService =  new SubreportService(report.Report, reportStore, subriportsInfo);
            return GrapeCity.QuaveRen.ReportsCore.DataBuilder.ReportBuilder.Build(new GrapeCity.QuaveRen.ReportsCore.DataBuilder.ReportBuilder.Context(report.Report, report.ResourceLocator, reportStore, subreportService), report.Report, true);
        }
    }
}
