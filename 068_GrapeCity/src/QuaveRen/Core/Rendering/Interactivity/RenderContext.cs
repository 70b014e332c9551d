/*
 * Carries the page, section and device settings that layout and rendering pass down the render
 * tree, as a chain of contexts derived from one root. The public constructor reads the target
 * device and report once, computing page, header, footer and body sizes and margins into a
 * ContextData instance. Every Enter/Create/In method copies the current context through the copy
 * constructor, changes one setting and returns the copy, leaving the original untouched. All
 * contexts derived from one root share that ContextData, so its report state, cumulative page
 * states and layout callback are common to the whole chain.
 */
using GrapeCity.QuaveRen.ChartModel;
using GrapeCity.QuaveRen.DataSources;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Layout.Chart;
using GrapeCity.QuaveRen.MetadataSerializer;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.QuaveRen.Rendering.Core.Context;
using GrapeCity.QuaveRen.Rendering.Usages;
using GrapeCity.QuaveRen.Styling;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal sealed class RenderContext
    {

        /// <summary>
        /// Shared by reference with every context derived from this one; only the public
        /// constructor fills it.
        /// </summary>
        private readonly ContextData data;

        public readonly Size<int>? SectionSize;

        public readonly bool IsFpl;

        /// <summary>
        /// Defaults to treating every place as the last one until EnterFplContext supplies a
        /// predicate.
        /// </summary>
        public readonly Func<int, bool> IsLastPlace = place => true;

        public readonly bool InsideDataRegion;

        public readonly Size<int>? RuntimeBodySize;

        /// <summary>
        /// Mutable, but each derived context copies it when created, so a later change on one
        /// context does not reach contexts already derived from it.
        /// </summary>
        public bool IncludeCollapsibleRows;

        public readonly LayoutPageSectionType PageSection = LayoutPageSectionType.Body;

        public readonly ILayoutPage CurrentPage;

        public readonly ISectionRegion CurrentSection;

        public readonly IPageInformationService PageInfo;

        public IReport Report => data.Report;

        public ITextMetricsProvider TextMetricsProvider => data.TextMetricsProvider;

        public DeviceCapabilityFlags DeviceCaps => data.DeviceCaps;

        public Size<int> DesigntimeBodySize => data.DesigntimeBodySize;

        public Size<int>? RuntimeHeaderSize => data.RuntimeHeaderSize;

        public Size<int>? RuntimeFooterSize => data.RuntimeFooterSize;

        public Size<int>? FullPageSize => data.FullPageSize;

        public bool IsCollated => data.IsCollated;

        public bool GalleyMode => data.GalleyMode;

        public bool AutoHeight => data.AutoHeight;

        public RenderState2 ReportState => data.ReportState;

        public SectionCollection2 ReportSections => data.ReportState.Sections;

        /// <summary>
        /// A context with no section size reports a height of 0.
        /// </summary>
        public int SectionHeight => (SectionSize ?? Size<int>.Empty).Height;

        /// <summary>
        /// Read from the target device on each call, unlike DeviceCaps, which is captured once in
        /// the constructor.
        /// </summary>
        public bool IsInteractive => data.ReportState.TargetDevice[Features.FeatureInteractivity].Supported;

        /// <summary>
        /// Copies every per-context setting; each other private constructor runs this first and
        /// then overrides just the values it changes.
        /// </summary>
        private RenderContext(RenderContext other)
        {
            data = other.data;
            RuntimeBodySize = other.RuntimeBodySize;
            SectionSize = other.SectionSize;
            IsFpl = other.IsFpl;
            IsLastPlace = other.IsLastPlace;
            InsideDataRegion = other.InsideDataRegion;
            CurrentPage = other.CurrentPage;
            CurrentSection = other.CurrentSection;
            PageInfo = other.PageInfo;
            PageSection = other.PageSection;
            IncludeCollapsibleRows = other.IncludeCollapsibleRows;
            TopMargin = other.TopMargin;
            LeftMargin = other.LeftMargin;
        }

        private RenderContext(RenderContext other, bool isFpl, Func<int, bool> isLastPlace, Size<int>? size)
            : this(other)
        {
            IsFpl = isFpl;
            IsLastPlace = isLastPlace;
            // A null size keeps the section size inherited from the source context.
            if (size != null)
                SectionSize = size.Value;
        }

        private RenderContext(RenderContext other, bool isDataRegion)
            : this(other)
        {
            InsideDataRegion = isDataRegion;
        }

        private RenderContext(RenderContext other, int columnWidth)
            : this(other)
        {
            // Galley contexts have no runtime body size, and a column keeps it null rather than
            // inventing a height.
            if (other.RuntimeBodySize == null)
            {
                RuntimeBodySize = null;
                return;
            }

            RuntimeBodySize = new Size<int>(columnWidth, other.RuntimeBodySize.Value.Height);
        }

        private RenderContext(RenderContext other, Size<int>? sectionSize, LayoutPageSectionType pageSection, bool? isFpl = null)
            : this(other)
        {
            PageSection = pageSection;
            // Assigned even when null, so entering a header, body or footer in galley mode clears
            // any inherited section size.
            SectionSize = sectionSize;
            if (isFpl != null)
                IsFpl = isFpl.Value;
        }

        private RenderContext(RenderContext other, ILayoutPage page)
            : this(other)
        {
            CurrentPage = page;
            // CurrentSection is still the inherited one here, so the forked page info pairs the
            // new page with the current section; the same page reuses the existing service.
            if (page != other.CurrentPage)
                PageInfo = ForkPageInfo(page, CurrentSection);
        }

        private RenderContext(RenderContext other, ISectionRegion section)
            : this(other)
        {
            CurrentSection = section;
            if (section != other.CurrentSection)
                PageInfo = ForkPageInfo(CurrentPage, CurrentSection);
        }

        private IPageInformationService ForkPageInfo(ILayoutPage page, ISectionRegion section)
        {
            var factory = Report.GetService(typeof(IPageInformationService)) as PageInfoService;
            // Without a registered PageInfoService the existing page info is kept, so page and
            // section changes do not fork it.
            return factory != null ? factory.Fork(page, section) : PageInfo;
        }

        public RenderContext(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetricsProvider, Action onLayouted = null)
        {
            var reportState = new RenderState2(report, targetDevice);
            RuntimeBodySize = null;
            SectionSize = null;
            // Starts in galley mode with no header, footer or page sizes; these are replaced only
            // when the device supports pagination.
            data = new ContextData()
            {
                Report = report,
                DeviceCaps = new DeviceCapabilityFlags(
                    targetDevice[Features.FeatureInteractivity].Supported,
                    targetDevice[Features.FeatureInteractiveSortingToggling].Supported),
                TextMetricsProvider = textMetricsProvider,
                RuntimeHeaderSize = null,
                RuntimeFooterSize = null,
                FullPageSize = null,
                GalleyMode = true,
                IsCollated = reportState.ThemeCount > 1,
                OnLayouted = onLayouted,
                ReportState = reportState,
                AutoHeight = report.Pagination == Pagination.AutoHeight
            };
            var pageInfoFeature = targetDevice[Features.FeaturePagination];
            if (pageInfoFeature.Supported)
            {
                var pageInfo = (SupportedPageInfo)pageInfoFeature.Descriptor;
                // The sizes are computed in this order because ComputeHeaderSize and the others
                // read AutoHeight, which comes from data assigned above.
                data.DesigntimeBodySize = ComputeDesigntimeBodySize(report, pageInfo);
                data.RuntimeHeaderSize = ComputeHeaderSize(report, pageInfo);
                data.RuntimeFooterSize = ComputeFooterSize(report, pageInfo);
                Size<int> bodySize;
                data.FullPageSize = ComputeFullPageSize(report, pageInfo, out bodySize);
                RuntimeBodySize = bodySize;
                data.GalleyMode = false;
                // The top margin is kept only when the printable height can hold the full page.
                // With height 1100 and margins 100/100, the printable height is 900; the full page
                // is normally body + header + footer = 900 and passes. If the body falls back to
                // the report body height, the full height can exceed 900, and the top margin
                // becomes 0.
                TopMargin = AutoHeight || (pageInfo.Height > pageInfo.TopMargin + pageInfo.BottomMargin && pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin >= data.FullPageSize?.Height)
                    ? pageInfo.TopMargin
                    : 0;
                LeftMargin = pageInfo.Width > pageInfo.LeftMargin + pageInfo.RightMargin
                    ? pageInfo.LeftMargin
                    : 0;
            }
            else
            {
                data.DesigntimeBodySize = ComputeDesigntimeBodySize(report, null);
            }
            // Read for every device, whether it paginates or not.
            IncludeCollapsibleRows = targetDevice[Features.CollapsibleRows].Supported;
        }

        private RenderContext(RenderContext other, LayoutPageSectionType pageSection)
            : this(other)
        {
            PageSection = pageSection;
        }

        #region Context creation methods

        public RenderContext InPageSection(LayoutPageSectionType pageSection) => new RenderContext(this, pageSection);

        public RenderContext EnterFplContext(Func<int, bool> isLastPlace, Size<int> size) => new RenderContext(this, true, isLastPlace, size);

        public RenderContext EnterDataRegionContext() => new RenderContext(this, true);

        public RenderContext EnterColumnContext(int columnWidth) => new RenderContext(this, columnWidth);

        /// <summary>
        /// The header and footer sizes are null in galley mode, so these contexts then have no
        /// section size.
        /// </summary>
        public RenderContext EnterHeaderContext() => new RenderContext(this, RuntimeHeaderSize, LayoutPageSectionType.Header);

        public RenderContext EnterBodyContext(bool? isFpl = null) => new RenderContext(this, RuntimeBodySize, LayoutPageSectionType.Body, isFpl);

        public RenderContext EnterFooterContext() => new RenderContext(this, RuntimeFooterSize, LayoutPageSectionType.Footer);

        public RenderContext CreatePageContext(ILayoutPage page) => new RenderContext(this, page);

        /// <summary>
        /// A null section returns this same instance instead of a copy.
        /// </summary>
        public RenderContext CreateReportSectionContext(ISectionRegion section) => section != null ? new RenderContext(this, section) : this;

        #endregion Context creation methods

        #region Page metrics

        public int TopMargin { get; private set; }

        public int LeftMargin { get; private set; }

        #endregion

        #region DocumentMap and bookmarks

        public bool InsideCell { get; private set; }

        /// <summary>
        /// Copies this context and marks it as inside a cell.
        /// </summary>
        public RenderContext InCell() => new RenderContext(this) { InsideCell = true };

        public void RegisterBookmark(IDocumentMapItem item) => BookmarkRegistrar.RegisterBookmark(item, Report);

        public void RegisterBookmark(IMatrixMember member, IMatrix matrix, bool isColumn) => BookmarkRegistrar.RegisterBookmark(member, Report, RenderTreeExtensions.ToRenderTreeItem(member, matrix, isColumn));

        #endregion

        /// <summary>
        /// The width is the page width less the side margins, or the full page width when the
        /// margins use it all up. The returned height is the report's page header height, not the
        /// printable height.
        /// </summary>
        private Size<int> ComputeHeaderSize(IReport report, SupportedPageInfo pageInfo)
        {
            var runtimeWidth = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
            // In auto-height mode this 0 is replaced below by the full page height.
            var runtimeHeight = AutoHeight
                ? 0
                : pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;

            if (runtimeWidth <= 0)
                runtimeWidth = pageInfo.Width;
            if (runtimeHeight <= 0)
                runtimeHeight = pageInfo.Height;

            int reportPageHeaderHeight = 0;
            // The header height is dropped only when the page height itself is not positive
            // outside auto-height mode.
            if (runtimeHeight > 0 || AutoHeight)
            {
                if (report?.PageHeader != null)
                    reportPageHeaderHeight = report.PageHeader.Height.ToLayoutUnits();
            }
            return new Size<int>(runtimeWidth, reportPageHeaderHeight);
        }

        /// <summary>
        /// Gives the body the printable height minus the header and footer. For example, page 1100
        /// with margins 50/50 leaves 1000; a 100 header and 50 footer leave 850.
        /// </summary>
        private Size<int> ComputePageBodySize(IReport report, SupportedPageInfo pageInfo)
        {
            var runtimeWidth = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
            var runtimeHeight = AutoHeight
                ? 0
                : pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;

            if (runtimeWidth <= 0)
                runtimeWidth = pageInfo.Width;
            if (runtimeHeight <= 0)
                runtimeHeight = pageInfo.Height;
            // A page with no usable height, or no report, returns the unadjusted size.
            if ((runtimeHeight <= 0 && !AutoHeight) || report == null)
                return new Size<int>(runtimeWidth, runtimeHeight);
            if (report.PageHeader != null)
                runtimeHeight -= report.PageHeader.Height.ToLayoutUnits();
            if (report.PageFooter != null)
                runtimeHeight -= report.PageFooter.Height.ToLayoutUnits();
            // When the header and footer use up the page, the body falls back to the report body's
            // own height.
            if (runtimeHeight <= 0)
                runtimeHeight = report.Body.Height.ToLayoutUnits();
            return new Size<int>(runtimeWidth, runtimeHeight);
        }

        /// <summary>
        /// Same width rule as the header; the height is the report's page footer height.
        /// </summary>
        private Size<int> ComputeFooterSize(IReport report, SupportedPageInfo pageInfo)
        {
            var runtimeWidth = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
            var runtimeHeight = AutoHeight
                ? 0
                : pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;

            if (runtimeWidth <= 0)
                runtimeWidth = pageInfo.Width;
            if (runtimeHeight <= 0)
                runtimeHeight = pageInfo.Height;
            int reportPageFooterHeight = 0;
            if (runtimeHeight > 0 || AutoHeight)
            {
                if (report != null && report.PageFooter != null)
                    reportPageFooterHeight = report.PageFooter.Height.ToLayoutUnits();
            }
            return new Size<int>(runtimeWidth, reportPageFooterHeight);
        }

        /// <summary>
        /// Fixed-page reports take page dimensions minus margins, from the device page when known
        /// or else from the report. Other reports measure the body's item extents when a device
        /// page is known, and use the report width and body height otherwise; auto-height always
        /// uses the body height.
        /// </summary>
        private Size<int> ComputeDesigntimeBodySize(IReport report, SupportedPageInfo pageInfo)
        {
            int runtimeWidth;
            int runtimeHeight;

            if (report.IsFixedPage())
            {
                if (pageInfo == null)
                {
                    runtimeWidth = (report.Width - report.LeftMargin - report.RightMargin).ToLayoutUnits();
                    runtimeHeight = (report.Body.Height - report.TopMargin - report.BottomMargin).ToLayoutUnits();
                }
                else
                {
                    runtimeWidth = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
                    runtimeHeight = pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
                }
            }
            else
            {
                Size<int> size = ComputeContainerSize(report.Body);
                runtimeWidth = pageInfo == null ? report.Width.ToLayoutUnits() : size.Width;
                runtimeHeight = pageInfo != null && !AutoHeight ? size.Height : report.Body.Height.ToLayoutUnits();
            }

            return new Size<int>(runtimeWidth, runtimeHeight);
        }

        /// <summary>
        /// A ReportBodyContainer is measured from its definition; any other container is measured
        /// from its own items.
        /// </summary>
        internal static Size<int> ComputeContainerSize(IReportItemContainer body)
        {
            if ((body as ReportBodyContainer) is var section && section != null)
                return ComputeDefinitionSize(section.Definition);
            // The empty check is required because Aggregate without a seed throws on an empty
            // sequence.
            if (!body.ReportItems.Any())
                return Size<int>.Empty;
            // Takes the furthest right and bottom edge over all items, ignoring negative sizes.
            // For example, items at (10,20) sized 30x40 and at (50,0) sized 10x100 give a corner
            // of (60,100).
            Extent<int, int> corner = body.ReportItems.Select(item =>
            {
                var right = item.Width.ToLayoutUnits() >= 0 ? item.Left + item.Width : item.Left;
                var bottom = item.Height.ToLayoutUnits() >= 0 ? item.Top + item.Height : item.Top;
                return new Extent<int, int>(right.ToLayoutUnits(), bottom.ToLayoutUnits());
            }).Aggregate((current, next) => new Extent<int, int>(Math.Max(next.Right, current.Right), Math.Max(next.Bottom, current.Bottom)));
            return new Size<int>(corner.Right, corner.Bottom);
        }

        /// <summary>
        /// Same extent calculation as ComputeContainerSize, applied to a report model body
        /// definition.
        /// </summary>
        private static Size<int> ComputeDefinitionSize(GrapeCity.QuaveRen.PageReportModel.Body body)
        {
            if (!body.ReportItems.Any())
                return Size<int>.Empty;
            Extent<int, int> corner = body.ReportItems.Select(item =>
            {
                var right = item.Width.ToLayoutUnits() >= 0 ? item.Left + item.Width : item.Left;
                var bottom = item.Height.ToLayoutUnits() >= 0 ? item.Top + item.Height : item.Top;
                return new Extent<int, int>(right.ToLayoutUnits(), bottom.ToLayoutUnits());
            }).Aggregate((current, next) => new Extent<int, int>(Math.Max(next.Right, current.Right), Math.Max(next.Bottom, current.Bottom)));
            return new Size<int>(corner.Right, corner.Bottom);
        }

        /// <summary>
        /// Returns body plus header and footer heights, and passes the body size out for
        /// RuntimeBodySize. A non-positive body height or a null report leaves the full height
        /// equal to the body height.
        /// </summary>
        private Size<int> ComputeFullPageSize(IReport report, SupportedPageInfo pageInfo, out Size<int> bodySize)
        {
            bodySize = ComputePageBodySize(report, pageInfo);
            int fullHeight = bodySize.Height;
            if (bodySize.Height > 0 && report != null)
            {
                if (report.PageHeader != null)
                    fullHeight += report.PageHeader.Height.ToLayoutUnits();
                if (report.PageFooter != null)
                    fullHeight += report.PageFooter.Height.ToLayoutUnits();
            }
            return new Size<int>(bodySize.Width, fullHeight);
        }

        public void OnFinished()
        {
            // The callback is held in the shared data, so calling this on any derived context runs
            // the callback set on the root.
            data.OnLayouted?.Invoke();
        }

        public void ProcessPage(RenderedPage page, bool isVisible)
        {
            // Only visible pages go to the page processor, and only when one is registered as a
            // report service.
            var processor = Report.GetService(typeof(PageProcessor2)) as PageProcessor2;
            if (processor != null && isVisible)
                processor.ProcessPage(Report, ReportState.Metadata, page);
            // Cumulative state is accumulated for every page, visible or not.
            data.ReportState.CumulativeStates.Accumulate(page);
        }

        /// <summary>
        /// Report-wide values computed once in the public constructor and shared by reference
        /// across all derived contexts.
        /// </summary>
        private sealed class ContextData
        {
            public IReport Report;
            public ITextMetricsProvider TextMetricsProvider;
            public DeviceCapabilityFlags DeviceCaps;
            public Size<int> DesigntimeBodySize;
            public Size<int>? RuntimeHeaderSize;
            public Size<int>? RuntimeFooterSize;
            public Size<int>? FullPageSize;
            public bool IsCollated;
            public bool GalleyMode;
            public Action OnLayouted;
            public RenderState2 ReportState;
            public bool AutoHeight;
        }
    }
}
