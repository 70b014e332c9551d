/*
 * Computes a page's usable content area by subtracting the margins from the page size.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class PageExtensions
    {
        /// <summary>
        /// Example: a width of 210 with left margin 20 and right margin 15 gives 175.
        /// </summary>
        public static Length GetContentWidth(this IPageInternal page) => page.Width - page.LeftMargin - page.RightMargin;

        public static Length GetContentHeight(this IPageInternal page) => page.Height - page.TopMargin - page.BottomMargin;
    }
}
