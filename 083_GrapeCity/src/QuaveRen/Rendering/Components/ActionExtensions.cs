/*
 * Tells whether a report action has any target to follow, and treats a null action as empty.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class ActionExtensions
    {
        public static bool IsEmpty(this GrapeCity.QuaveRen.PageReportModel.Action action)
        {
            if (action == null)
                return true;

            // A single non-empty bookmark link, hyperlink or drillthrough report name is enough to
            // make the action non-empty.
            if (action.BookmarkLink.IsNullOrEmpty() && action.Hyperlink.IsNullOrEmpty() && (action.Drillthrough == null || action.Drillthrough.ReportName.IsNullOrEmpty()))
                return true;
            return false;
        }
    }
}
