/*
 * Tells whether a report action is null or has nothing to act on: no bookmark link, no hyperlink,
 * and no drillthrough that names a report.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class ActionExtensions
    {
        public static bool IsEmpty(this Action action)
        {
            // Because && binds tighter than ||, this means null, or all three targets empty at the
            // same time.
            return action == null
              || action.BookmarkLink.IsNullOrEmpty()
              && action.Hyperlink.IsNullOrEmpty()
              && ((object)action.Drillthrough == null
              || action.Drillthrough.ReportName.IsNullOrEmpty());
        }
    }
}
