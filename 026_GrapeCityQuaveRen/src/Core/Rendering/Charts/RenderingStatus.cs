/*
 * Holds the state shared by one report rendering: the page count and completion flag, theme count,
 * collation, section page ranges, cumulative-total state and the root PageInformationProvider. The
 * constructor builds these from the report's services and registers the provider on the report.
 * Dispose clears the section ranges and unregisters the provider. Providers read PageCount,
 * TotalPageCount and IsCompleted to mark results as Valid or Incomplete. SectionPageRanges keeps
 * the first and highest page recorded for each section, and PageRange holds that pair, with (-1,
 * -1) meaning none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ReportRenderState : IDisposable
    {
        //State for consumption by other classes
        public readonly CumulativeTotals.CumulativeStateStore CumulativeStates;

        //Internal state
        private bool _isCompleted;
        private int _pageCount;
        private IMetadataDictionary _metadata;
        private IReport _report;
        private ITargetDevice _targetDevice;
        private PageInformationProvider _pageInformationService;
        private int _themeCount;
        private CollateBy _collateBy;
        private SectionPageRanges _sectionRangeMap;

        public ReportRenderState(IReport report, ITargetDevice targetDevice)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }
            if (targetDevice == null)
            {
                throw new ArgumentNullException(nameof(targetDevice));
            }
            Report = report;
            TargetDevice = targetDevice;
            Sections = new SectionPageRanges();
            Metadata = new GrapeCity.QuaveRen.Rendering.Components.MetadataDictionary(".Root", (ILayoutArea)null);
            // The provider reads this state only when it is queried, so creating and injecting it
            // before the remaining properties are set is harmless; injection replaces any
            // IPageInformationService the report already had.
            PageInformationService = new PageInformationProvider(this);
            PageInformationService.Inject(report);
            // Zero when the report exposes no PageReportModel.Report service; TotalPageCount
            // treats zero as one.
            ThemeCount = (report.GetService(typeof(GrapeCity.QuaveRen.PageReportModel.Report)) as GrapeCity.QuaveRen.PageReportModel.Report)?.Themes.Count ?? 0;
            CollateBy = CollationExtensions.GetCollation(report);
            // A missing service gives null, which the next line handles; a service of another type
            // makes this cast throw InvalidCastException.
            var store = (ReportStore)report.GetService(typeof(ReportStore));
            CumulativeStates = new CumulativeTotals.CumulativeStateStore(store?.GetCumulativeExpressions() ?? Enumerable.Empty<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>());
        }

        public IMetadataDictionary Metadata
        {
            get { return _metadata; }
            private set { _metadata = value; }
        }

        public IReport Report
        {
            get { return _report; }
            private set { _report = value; }
        }

        public ITargetDevice TargetDevice
        {
            get { return _targetDevice; }
            set { _targetDevice = value; }
        }

        public PageInformationProvider PageInformationService
        {
            get { return _pageInformationService; }
            private set { _pageInformationService = value; }
        }

        public int ThemeCount
        {
            get { return _themeCount; }
            private set { _themeCount = value; }
        }

        public CollateBy CollateBy
        {
            get { return _collateBy; }
            private set { _collateBy = value; }
        }

        /// <summary>
        /// Whether the report has finished rendering.
        /// </summary>
        /// <remarks>
        /// Used to determine the validity of PageInfoResults.  If not completed, IPageInformationService methods 
        /// will have a status of incomplete.
        /// </remarks>
        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
            // The assigned value is ignored: any assignment sets the flag to true, and nothing
            // here sets it back.
            set
            {
                lock (_completeLock)
                {
                    _isCompleted = true;
                }
            }
        }

        /// <summary>
        /// The number of pages that have completed rendering.
        /// </summary>
        /// <remarks>
        /// Used to determine the validity of PageInfoResults.  If not completed, IPageInformationService methods 
        /// will have a status of incomplete.
        /// </remarks>
        public int PageCount => _pageCount;

        /// <summary>
        /// The total number of pages that will be rendered, taking into account the themes specified.
        /// </summary>
        public int TotalPageCount => _pageCount * Math.Max(1, ThemeCount);

        /// <summary>
        /// Interlocked keeps increments from being lost when pages are counted concurrently.
        /// </summary>
        public void IncrementPageCount()
        {
            Interlocked.Increment(ref _pageCount);
        }

        private readonly object _completeLock = new object();

        public SectionPageRanges Sections
        {
            get => _sectionRangeMap; private set => _sectionRangeMap = value;
        }

        public void Dispose()
        {
            // Clears the section ranges and then removes the provider from the report only if it
            // is still the registered one.
            Sections.Clear();
            PageInformationService.Eject(Report);
        }
    }

    internal sealed class SectionPageRanges
    {
        /// <summary>
        /// Keys are section region objects, compared by their own equality.
        /// </summary>
        private readonly IDictionary<ISectionRegion, PageRange> _pageRangeMap = new Dictionary<ISectionRegion, PageRange>();

        public void Clear()
        {
            _pageRangeMap.Clear();
        }

        /// <summary>
        /// The first call for a region sets both ends to the page, and later calls can only raise
        /// End; pages 4, 6 and 5 give (4, 6).
        /// </summary>
        public void UpdatePageRange(ISectionRegion region, int pageNumber)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            if (!_pageRangeMap.TryGetValue(region, out var currentValue))
            {
                currentValue = new PageRange(pageNumber, pageNumber);
            }
            else
            {
                currentValue = new PageRange(currentValue.Start, Math.Max(currentValue.End, pageNumber));
            }
            _pageRangeMap[region] = currentValue;
        }

        public bool GetPageRange(ISectionRegion region, out PageRange range)
        {
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            // On a miss, range is the default (0, 0), not PageRange.Invalid.
            return _pageRangeMap.TryGetValue(region, out range);
        }
    }

    internal struct PageRange
    {
        public readonly int Start;
        public readonly int End;

        public PageRange(int start, int end)
        {
            Start = start;
            End = end;
        }

#pragma warning disable S2223
        /// <summary>
        /// Sentinel for no range; callers detect it by testing Start &lt; 0.
        /// </summary>
        public static readonly PageRange Invalid = new PageRange(-1, -1);
#pragma warning restore S2223
    }
}
