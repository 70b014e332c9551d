/*
 * Holds the shared state of one report layout run: stored pages keyed by number, a page counter,
 * section page ranges, metadata and the page-information service attached to the report. Layout
 * code stores each finished page with StorePage and advances the counter. GetCumulativeTotals then
 * walks the stored pages in order, building running totals per page and per page group and caching
 * them for later calls. The constructor injects the page-information service into the report and
 * Dispose ejects it, so each instance should be disposed once layout is finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class ReportLayoutState : IDisposable
    {
        bool _isCompleted;
        int _pageCount;
        private readonly IDictionary<int, ILayoutPage> _pages = new Dictionary<int, ILayoutPage>();
        /// <summary>
        /// Running totals for each page group, keyed by the page's GroupIndex. Each page's total is
        /// combined into the running total of its group.
        /// </summary>
        private readonly IDictionary<int, CumulativeTotalImpl.Store> _cumulativeGroupTotals = new Dictionary<int, CumulativeTotalImpl.Store>();
        /// <summary>
        /// Cached cumulative totals for each page; the entry at index n-1 belongs to page n.
        /// </summary>
        private readonly IList<CumulativeTotalImpl.Store> _cumulativePageTotals = new List<CumulativeTotalImpl.Store>();     
        private readonly object _syncRoot = new object();

        public ReportLayoutState(IReport report, ITargetDevice targetDevice)
        {
            if (report == null) throw new ArgumentNullException("report");
            if (targetDevice == null) throw new ArgumentNullException("targetDevice");

            Report = report;
            TargetDevice = targetDevice;
            Sections = new ReportSections();
            Metadata = new MetadataDictionary(".Root", (ILayoutArea)null);
            PageInformationService = new PageInformationServiceImpl(this);
            // Injecting attaches this state's page-information service to the report; Dispose
            // ejects it again.
            PageInformationService.Inject(report);
            var pageReport = report.GetService(typeof(PageReport)) as PageReport;
            // With no PageReport service, no themes are counted.
            ThemeCount = pageReport != null ? pageReport.Report.Themes.Count : 0;
            CollateBy = Collator.GetCollation(report);
        }

        public IMetadataDictionary Metadata { get; private set; }

        public IReport Report { get; private set; }

        public ITargetDevice TargetDevice { get; set; }

        public PageInformationServiceImpl PageInformationService { get; private set; }

        public int ThemeCount { get; private set; }

        public CollateBy CollateBy { get; private set; }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set
            {
                lock (_syncRoot)
                    _isCompleted = true;
            }
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        public int TotalPageCount
        {
            // Each theme repeats the whole page set. For example, 5 pages with 3 themes give 15,
            // and with 0 themes Math.Max keeps the result at 5.
            get { return _pageCount*Math.Max(1, ThemeCount); }
        }

        public void IncrementPageCount()
        {
            // Interlocked keeps the count correct when pages are counted from several threads.
            Interlocked.Increment(ref _pageCount);
        }

        public ReportSections Sections { get; private set; }

        public void StorePage(ILayoutPage page)
        {
            // Pages are keyed 0-based, so page 1 is stored under key 0, matching the page-store
            // indexes used in GetCumulativeTotals.
            lock (_pages)
                _pages[page.PageNumber - 1] = page;
        }

        /// <summary>
        /// pageNumber is 1-based. For example, with pages 1 to 3 in one group holding values a, b
        /// and c, asking for page 3 stores a, then a+b, then a+b+c, and returns a+b+c.
        /// </summary>
        public object GetCumulativeTotals(int pageNumber, CumulativeTotalImpl.AggregateInfo info, Func<ILayoutPage, CumulativeTotalImpl.AggregateInfo, Aggregate> accumulate)
        {
            // A cached total for the requested page is returned without walking the earlier pages
            // again.
            if (_cumulativePageTotals.Count >= pageNumber)
            {
                var store = _cumulativePageTotals[pageNumber - 1];
                var aggregate = store.Find(info);
                if (aggregate != null)
                    return aggregate.GetValue();
            }
            // Pages that already hold a total for this aggregate are skipped, so only missing
            // entries are built, in page order.
            for (int i = 0; i < pageNumber; i++)
            {
                CumulativeTotalImpl.Store pageStore;
                if (_cumulativePageTotals.Count > i)
                {
                    pageStore = _cumulativePageTotals[i];
                    if (pageStore.Find(info) != null)
                    {
                        continue;
                    }
                }
                else
                {
                    pageStore = new CumulativeTotalImpl.Store();
                    _cumulativePageTotals.Add(pageStore);
                }
                ILayoutPage page;
                // A page not yet stored leaves its store empty. A later call finds no total there
                // and tries that page again.
                lock (_pages)
                    if (!_pages.TryGetValue(i, out page)) continue;
                CumulativeTotalImpl.Store groupStore;
                if (!_cumulativeGroupTotals.TryGetValue(page.GroupIndex, out groupStore))
                {
                    groupStore = new CumulativeTotalImpl.Store();
                    _cumulativeGroupTotals.Add(page.GroupIndex, groupStore);
                }
                var aggregate = accumulate(page, info);
                if (aggregate != null)
                {
                    // The group's running total so far is combined with this page's value, so both
                    // stores hold the total up to and including this page.
                    var totalAggregate = groupStore.Find(info);
                    if (totalAggregate != null)
                        aggregate = totalAggregate.Combine(aggregate);
                    pageStore.Update(info, aggregate);
                    groupStore.Update(info, aggregate);
                }
            }
            if (_cumulativePageTotals.Count > pageNumber - 1)
            {
                var store = _cumulativePageTotals[pageNumber - 1];
                var aggregate = store.Find(info);
                if (aggregate != null)
                    return aggregate.GetValue();
            }
            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Clears all cached pages, totals and section ranges and detaches the page-information
        /// service from the report.
        /// </summary>
        public void Dispose()
        {
            Sections.Clear();
            _pages.Clear();
            _cumulativeGroupTotals.Clear();
            _cumulativePageTotals.Clear();
            PageInformationService.Eject(Report);
        }

        #endregion
    }
}
