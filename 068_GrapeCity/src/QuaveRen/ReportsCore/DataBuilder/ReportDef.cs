/*
 * Builds the data definition for a page report by passing its report, resource locator, a report
 * store and a subreport service to ReportBuilder.Build.
 */
using Report = DataDefinitions.Report;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;

#nullable enable
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal static class ReportDef
    {
        /// <summary>
        /// Creates report definition for current report.
        /// </summary>
        /// <param name="report">PageReport</param>
        public static Report Of(PageReport report, ReportStore? reportStore = null)
        {
            var subreports = report?.Document?.Data?.Subreports;
            // A store passed by the caller is reused; otherwise a new one is created from the
            // report and its resource locator.
            reportStore = reportStore ?? new ReportStore(report.Report, report.ResourceLocator);
            var subreportService = new SubreportService(report.Report, reportStore, subreports);
            return ReportBuilder.Build(new ReportBuilder.Context(
                report.Report, report.ResourceLocator, reportStore, subreportService), report.Report, true);
        }
    }
}
