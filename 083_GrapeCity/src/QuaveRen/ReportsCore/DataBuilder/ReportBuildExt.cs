/*
 * Helpers for the data builder: Uniq drops repeated expressions, and ReportDef.Of builds a
 * data-engine Report from a PageReport through ReportBuilder.Build, optionally sharing a
 * ReportStore.
 */
using System.Collections.Generic;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal static class ReportBuildExt
    {
        /// <summary>
        /// HashSet equality decides what counts as a duplicate, and the array's order is not tied
        /// to the input order.
        /// </summary>
        public static ExpressionInfo[] Uniq(this IEnumerable<ExpressionInfo> fields) =>
            new HashSet<ExpressionInfo>(fields).ToArray();
    }

    internal static class ReportDef
    {
        public static Report Of(PageReport report, ReportStore reportStore = null) => 
            ReportBuilder.Build(new ReportBuilder.Context(report, reportStore, null), report.Report, true);
    }
}
