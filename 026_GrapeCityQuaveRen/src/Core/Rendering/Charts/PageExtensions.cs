/*
 * Tells whether a page definition holds a TableOfContents item, looking inside container items as
 * well as at the page's top level.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class PageExtensions
    {
        /// <summary>
        /// Flatten expands each container through its items, and containers are then filtered out,
        /// so the check sees only non-container items.
        /// </summary>
        private static IEnumerable<ReportItem> GetReportItems(this Page page) =>
            page.ReportItems.Flatten(x => (x as Container)?.ReportItems ?? Enumerable.Empty<ReportItem>()).Where(x => !(x is Container));

        public static bool HasToc(this Page page)
        {
            switch (page)
            {
                case null:
                    return false;
                default:
                    return page.GetReportItems().Any(x => x is TableOfContents);
            }
        }
    }
}
