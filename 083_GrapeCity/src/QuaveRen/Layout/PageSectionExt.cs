/*
 * Decides whether a page section prints on a page, based on whether that page is first, last or
 * both.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class PageSectionExt
    {
        public static bool PrintOnPage(this IPageSection section, bool isFirstPage, bool isLastPage)
        {
            if (section == null)
                return false;
            
            // A single-page document is both first and last, so either flag is enough; middle
            // pages always print.
            if(isFirstPage)
                return isLastPage ? (section.PrintOnFirstPage || section.PrintOnLastPage) : section.PrintOnFirstPage;

            return !isLastPage || section.PrintOnLastPage;
        }
    }
}
