/*
 * Extension helpers over the page report model. One tells whether a page holds a table of contents
 * anywhere inside its nested containers; another tells whether a section's body holds a fixed
 * page.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using FplPage = GrapeCity.QuaveRen.PageReportModel.Page;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class FplExtensions
    {
        private static IEnumerable<PageReportModel.ReportItem> AllReportItems(this FplPage page)
        {
            // Flatten is handed each Container's children as sub-items; containers themselves are
            // then filtered out, leaving only non-container items.
            return page.ReportItems.Flatten(x => x is PageReportModel.Container container ? container.ReportItems : Enumerable.Empty<PageReportModel.ReportItem>())
                .Where(x => !(x is PageReportModel.Container));
        }

        public static bool HasToc(this FplPage? page)
        {
            // A null page makes the chain null, which is not equal to true, so the result is
            // false.
            return page?.AllReportItems().Any(x => x is PageReportModel.TableOfContents) == true;
        }

        public static bool IsFixedPage(this ReportSectionBase section)
        {
            return section.Body.ReportItems.Any(x => x is IFixedPage);
        }
    }
}
