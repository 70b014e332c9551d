/*
 * Turns configured report types into designer report types one by one. The results are collected
 * in a HashSet, so duplicates collapse and no order is guaranteed. For example, Page, Page,
 * Section yields two entries.
 */
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ReportTypesConverter
    {
        internal static IEnumerable<DesignerReportType> Convert(IEnumerable<ReportTypes> reportTypes)
        {
            var result = new HashSet<DesignerReportType>();
            if (reportTypes == null)
            {
                // A null input gives an empty set rather than an exception.
                return result;
            }
            foreach (var ariReportType in reportTypes)
            {
                result.Add(GetDesignerReportType(ariReportType));
            }
            return result;
        }

        private static DesignerReportType GetDesignerReportType(ReportTypes type)
        {
            switch (type)
            {
                case ReportTypes.Section:
                    return DesignerReportType.Section;
                case ReportTypes.MultiColumn:
                    return DesignerReportType.RdlMultiSection;
                case ReportTypes.Page:
                    return DesignerReportType.Page;
                case ReportTypes.Dashboard:
                    return DesignerReportType.RdlDashboard;
                // Any value not listed here, including unknown ones, maps to Rdl. Several such
                // values therefore collapse into a single Rdl entry.
                default:
                    return DesignerReportType.Rdl;
            }
        }
    }
}
