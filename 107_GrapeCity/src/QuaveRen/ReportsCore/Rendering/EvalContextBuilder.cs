/*
 * Builds an expression-evaluation context for a page report, passing its report, theme service and
 * resource locator along with an adapter that exposes the report's name, folder and language.
 */
using System;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal class EvalContextBuilder
    {
        public static global::GrapeCity.QuaveRen.Core.Rendering.IEvaluationContext MakeContext(PageReport pageReport)
        {
            return global::GrapeCity.QuaveRen.Core.Rendering.ReportEval.MakeContext(report: pageReport.Report, pageReport.ThemeService,
                new PageReportInfo(pageReport), pageReport.ResourceLocator);
        }

        private class PageReportInfo : IReportInformationService
        {
            private PageReport _pageReport;

            public PageReportInfo(PageReport pageReport)
            {
                _pageReport = pageReport;
                // Set once per adapter, so every expression evaluated through one context sees the
                // same execution time.
                ExecutionTime = DateTime.Now;
            }

            public DateTime ExecutionTime { get; set; }
            public string UserID => "";
            public string Language => (string) _pageReport.Report.Language;
            public string ReportFolder => _pageReport.ReportFolder;
            public string ReportName => _pageReport.ReportName;
        }
    }
}
