/*
 * Translates a subreport between the page report model and the JSON design model. Each direction
 * first copies the subreport-specific properties, parameters included, and only then calls
 * ReportConverter2.ConvertReportItem for the common report-item properties, so anything that call
 * sets is applied last.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ReportItemTypes = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class SubReportConverter
    {
        public static ReportItemTypes.SubReport Convert(Subreport subReport)
        {
            var jsonSubReport = new ReportItemTypes.SubReport
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions,
                NoRowsMessage = subReport.NoRows,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
                Parameters = ReportConverter2.ConvertParameter(subReport.Parameters),
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName,
            };
            ReportConverter2.ConvertReportItem(jsonSubReport, subReport);
            return jsonSubReport;
        }

        public static Subreport Convert(ReportItemTypes.SubReport subReport)
        {
            // Nullable JSON flags fall back to DefaultValues3, and a missing page name becomes the
            // empty expression. Report name, no-rows message and overflow name are copied as they
            // are, null included.
            var subR = new Subreport
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet ?? DefaultValues3.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions ?? DefaultValues3.MergeTransactions,
                NoRows = subReport.NoRowsMessage,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport ?? DefaultValues3.SubstituteThemeOnSubreport,
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName ?? ExpressionInfo.EmptyString,
            };
            // Parameters are appended to the new Subreport's existing collection instead of being
            // assigned in the initializer.
            subR.Parameters.AddRange(ReportConverter2.ConvertParameter(subReport.Parameters));
            ReportConverter2.ConvertReportItem(subR, subReport);
            return subR;
        }
    }
}
