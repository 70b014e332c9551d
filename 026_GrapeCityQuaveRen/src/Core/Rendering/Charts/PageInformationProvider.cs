/*
 * Answers page-number and page-count queries for streaming rendering. It reads shared counters
 * from a ReportRenderState and uses the page and section this instance was created for. The root
 * instance has no page or section, so its page-specific queries return invalid results. Fork makes
 * a copy bound to one page and section that shares the same render state. Inject registers an
 * instance as the report's IPageInformationService, and Eject removes that registration only while
 * this instance is still the registered one. Section-relative numbers come from
 * ReportState.Sections, with whole-report numbers used when no range is known.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// An IPageInformationService implementation for use with streaming renderers.
    /// </summary>
    /// <remarks>
    /// Some methods of this class require a valid value for CurrentPage or CurrentSection to function correctly.
    /// Therefore, this class should be forked before a new page or section is started and a new instance of
    /// this class created that contains the information for that page and/or section.
    /// </remarks>
    internal sealed class PageInformationProvider : IPageInformationService
    {
        public PageInformationProvider(ReportRenderState reportState)
        {
            ReportState = reportState;
        }

        /// <summary>
        /// Used by Fork: only the render state is carried over, so counters stay shared by every
        /// fork while page and section belong to each instance.
        /// </summary>
        private PageInformationProvider(PageInformationProvider current, ILayoutPage page, ISectionRegion section)
        {
            ReportState = current.ReportState;
            CurrentPage = page;
            CurrentSection = section;
        }

        public ReportRenderState ReportState { get; private set; }
        public ILayoutPage CurrentPage { get; private set; }
        public ISectionRegion CurrentSection { get; private set; }
        public IReport Report => ReportState.Report;

        /// <summary>
        /// Each instance has its own lock object, so the query methods are serialized per instance,
        /// not across forks.
        /// </summary>
        private readonly object _pageLock = new object();

        public IPageInformationService Fork(ILayoutPage page, ISectionRegion section)
        {
            return new PageInformationProvider(this, page, section);
        }

        public void Inject(IReport report)
        {
            // If the report exposes no IServiceContainer, nothing is registered.
            var services = report.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (services != null)
            {
                // ReplaceService drops any existing registration first, so the instance injected
                // last is the one the report returns.
                services.ReplaceService<IPageInformationService>(this);
            }
        }

        public void Eject(IReport report)
        {
            var services = report.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (services != null)
            {
                // The registration is removed only if the registered service is this very
                // instance, so ejecting a provider that has since been replaced leaves the newer
                // one in place.
                if (report.GetService(typeof(IPageInformationService)) is PageInformationProvider current
                    && current == this)
                {
                    Trace.TraceInformation("Removing IPageInformationService for Report");
                    services.RemoveService(typeof(IPageInformationService));
                }
            }
        }

        /// <summary>
        /// StartPageNumber is 1-based, so subtracting one gives an offset: a start of 5 and
        /// original page 1 give 4 + 1 = 5.
        /// </summary>
        private int StartPageIndex => Report.StartPageNumber - 1;
        private bool IsCompleted => ReportState.IsCompleted;
        private int PageCount => ReportState.PageCount;

        public PageInfoResult GetPageNumber()
        {
            lock (_pageLock)
            {
                // Only a RenderedPage carries OriginalPageNumber; any other page, or none, yields
                // PageInfoResult.Invalid.
                if (CurrentPage is RenderedPage pageStamp)
                {
                    return new PageInfoResult(StartPageIndex + pageStamp.OriginalPageNumber, PageInfoStatus.Valid, true);
                }

                return PageInfoResult.Invalid;
            }
        }

        public PageInfoResult GetPageCount()
        {
            lock (_pageLock)
            {
                // The count is returned before rendering ends but marked Incomplete until
                // IsCompleted is set; StartPageNumber 3 with 10 pages counted gives 12.
                return new PageInfoResult(StartPageIndex + PageCount,
                                          IsCompleted ? PageInfoStatus.Valid : PageInfoStatus.Incomplete, true);
            }
        }

        public PageInfoResult GetReportItemsOnCurrentPage(string reportItemName)
        {
            lock (_pageLock)
            {
                // CurrentPage is already typed ILayoutPage, so this pattern acts as a null check.
                if (CurrentPage is ILayoutPage page
                    && page.BodyArea != null)
                {
                    // ToArray runs the lazy recursive search while the lock is held.
                    return new PageInfoResult(
                        GetReportItemByName(page.BodyArea, reportItemName).ToArray(),
                        PageInfoStatus.Valid, true);
                }

                return new PageInfoResult(null, PageInfoStatus.Invalid, false);
            }
        }

        public PageInfoResult GetPageNumberInSection()
        {
            GetValues(out var pageNumber, out var pageRange);
            // A negative start means no page, no section or no recorded range, so the whole-report
            // page number is used instead.
            if (pageRange.Start < 0)
            {
                return GetPageNumber();
            }

            // A section spanning pages 4 to 7, on page 6, gives 6 - 4 + 1 = 3; no StartPageNumber
            // offset is applied here.
            return new PageInfoResult(pageNumber - pageRange.Start + 1, PageInfoStatus.Valid, true);
        }

        public PageInfoResult GetPageCountInSection()
        {
            GetValues(out var _, out var pageRange);
            if (pageRange.Start < 0)
            {
                return GetPageCount();
            }

            // A range of 4 to 7 gives 4 pages; End is the highest page recorded for the section so
            // far.
            return new PageInfoResult(pageRange.End - pageRange.Start + 1, PageInfoStatus.Valid, true);
        }

        public PageInfoResult GetCumulativePageNumber()
        {
            lock (_pageLock)
            {
                if (CurrentPage != null)
                {
                    // Unlike GetPageNumber, this uses PageNumber and accepts any page type.
                    return new PageInfoResult(StartPageIndex + CurrentPage.PageNumber, PageInfoStatus.Valid, true);
                }
                else
                {
                    return PageInfoResult.Invalid;
                }
            }
        }

        public PageInfoResult GetCumulativePageCount()
        {
            lock (_pageLock)
            {
                // TotalPageCount multiplies by the theme count: 10 pages, 3 themes and
                // StartPageNumber 1 give 30.
                return new PageInfoResult(StartPageIndex + ReportState.TotalPageCount,
                                          IsCompleted ? PageInfoStatus.Valid : PageInfoStatus.Incomplete, true);
            }
        }

        /// <summary>
        /// Runs without the lock. It yields -1 and PageRange.Invalid when there is no current page,
        /// and it prefers OriginalPageNumber for rendered pages.
        /// </summary>
        private void GetValues(out int page, out PageRange range)
        {
            page = -1;
            range = PageRange.Invalid;
            if (CurrentPage == null)
            {
                return;
            }

            page = (CurrentPage as RenderedPage)?.OriginalPageNumber ?? CurrentPage.PageNumber;
            // The reset matters because a failed lookup leaves the default range (0, 0), whose
            // Start would pass the Start < 0 test in the callers.
            if (CurrentSection == null
                || !ReportState.Sections.GetPageRange(CurrentSection, out range))
            {
                range = PageRange.Invalid;
            }
        }

        /// <summary>
        /// Recursively searches the given ILayoutArea for elements where the report item has a matching name.
        /// </summary>
        /// <param name="area">The ILayoutArea to search.</param>
        /// <param name="name">The name of the report item to search for.</param>
        /// <returns>An IEnumerable of the specified report item</returns>
        private static IEnumerable<IReportItem> GetReportItemByName(ILayoutArea area, string name)
        {
            // Only text boxes are matched, by exact string comparison; a matching text box is
            // returned without searching its children.
            if (area.ReportItem is ITextBox textBox)
            {
                if (area.ReportItem.Name == name)
                {
                    return new[] { area.ReportItem };
                }
            }

            if (area.Children != null)
            {
                // Null children are skipped, and the matches are flattened in depth-first order.
                return area.Children.Where(child => child != null).SelectMany(child => GetReportItemByName(child, name), (child, item) => item);
            }

            return Enumerable.Empty<IReportItem>();
        }
    }
}
