/*
 * Converts subreports between the page-report model and the Design JSON model; each direction sets
 * the subreport-specific fields, converts parameters through MapHelper.ConvertParameter and then
 * lets MapHelper.ConvertReportItem copy the shared report-item properties.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class SubReportMapper
    {
        /// <summary>
        /// The model's NoRows maps to the Design NoRowsMessage; the other fields keep their names.
        /// </summary>
        public static Design.SubReport Convert(Subreport subReport)
        {
            var converted = new Design.SubReport
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions,
                NoRowsMessage = subReport.NoRows,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
                Parameters = MapHelper.ConvertParameter(subReport.Parameters),
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName
            };
            MapHelper.ConvertReportItem(converted, subReport);
            return converted;
        }

        /// <summary>
        /// Nullable Design flags fall back to values from Defaults and a missing PageName to an
        /// empty expression; ReportName, NoRows and OverflowName are copied even when null.
        /// </summary>
        public static Subreport Convert(Design.SubReport subReport)
        {
            var converted = new Subreport
            {
                ReportName = subReport.ReportName,
                InheritStyleSheet = subReport.InheritStyleSheet ?? Defaults.InheritStyleSheet,
                MergeTransactions = subReport.MergeTransactions ?? Defaults.MergeTransactions,
                NoRows = subReport.NoRowsMessage,
                SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport ?? Defaults.SubstituteThemeOnSubreport,
                OverflowName = subReport.OverflowName,
                PageName = subReport.PageName ?? ExpressionInfo.EmptyString,
            };
            // Parameters is filled with AddRange instead of being assigned, so the converted items
            // go into the model's own collection.
            converted.Parameters.AddRange(MapHelper.ConvertParameter(subReport.Parameters));
            MapHelper.ConvertReportItem(converted, subReport);
            return converted;
        }
    }
}
