/*
 * Null-tolerant helpers that read tablix member definitions: finding the header's report item,
 * detecting a recursive hierarchy through a group parent expression, and checking whether a
 * member's visibility toggles from its own header item.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel
{
    public static class TablixExtensions
    {
        /// <summary>
        /// Returns null if the member, its header or the header's cell contents are missing.
        /// </summary>
        public static ReportItem GetReportItem(this TablixMember memberDef)
        {
            if (memberDef == null) return null;

            var tablixHeader = memberDef.TablixHeader;
            return tablixHeader?.CellContents?.ReportItem;
        }

        /// <summary>
        /// True only when a grouping has a Parent expression and that expression is not the empty
        /// string. A missing grouping or parent gives null, which does not equal false, so the
        /// result is false.
        /// </summary>
        public static bool IsRecurciveHierarchy(this TablixMember tablixMember)
        {
            if (tablixMember == null) return false;

            var parentExpression = tablixMember.Grouping?.Parent;
            return parentExpression?.IsEmptyString == false;
        }

        public static bool IsSelfToggled(this TablixMember tablixMember)
        {
            if (tablixMember == null) return false;
            var comparer = StringComparer.InvariantCultureIgnoreCase;
            // Missing values become empty strings, so a member with neither a toggle item nor a
            // header report item compares equal and counts as self-toggled.
            string toggleItem = tablixMember.Visibility?.ToggleItem ?? string.Empty;
            string reportItemName = tablixMember.GetReportItem()
                .IfNotNull(x => x.Name) ?? string.Empty;
            // The names are compared without regard to case, so "Group1" and "group1" match.
            return comparer.Equals(toggleItem, reportItemName);
        }
    }
}
