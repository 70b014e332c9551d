using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    /// <summary>
    /// Strategy helps to build EMF-pages and pages for printing.
    /// </summary>
    /// <remarks>
    /// In printing case <see cref="IPageLayoutStrategy"/>
    /// can be used to split an oversized page on printable pages.
    /// </remarks>
    internal interface IPageLayoutStrategy
    {
        /// <summary>
        /// calculate count of full oversized document pages.
        /// </summary>
        /// <param name="pageCount">count of source document full pages.</param>
        /// <returns></returns>
        int GetFullPageCount(int pageCount);

        /// <summary>
        /// calculate expected count of pages.
        /// </summary>
        /// <param name="pageCount">count of source document pages.</param>
        /// <returns></returns>
        int GetRequiredPageCount(int pageCount);

        /// <summary>
        /// Returns the size of the page with the oversized page.
        /// </summary>
        /// <param name="pageIndex">Index of page in string.</param>
        /// <returns></returns>
        Size GetPageSize(int pageIndex);

        /// <summary>
        /// Orientation of page.
        /// </summary>
        /// <param name="pageIndex">Index of page in string.</param>
        /// <returns></returns>
        Orientation GetPageOrientation(int pageIndex);

        /// <summary>
        /// Returns a generator pages of portions of an oversized page.
        /// </summary>
        /// <param name="pageIndex">Index of page in string.</param>
        /// <returns></returns>
        IEnumerable<PageLayoutItem> GetPageLayout(int pageIndex);

        /// <summary>
        /// Index of first page in range of oversized page.
        /// </summary>
        /// <param name="sourcePageIndex">Index of page in document.</param>
        /// <returns></returns>
        int GetTargetPageIndex(int sourcePageIndex);

        /// <summary>
        /// Transformation
        /// </summary>
        /// <param name="sourcePageIndex">Index of page in document.</param>
        /// <returns></returns>
        ITransform GetTransform(int sourcePageIndex);
    }
}
