/*
 * Carries layout context down the layout tree. The report-wide values come from the target device
 * in the public constructor. They are held in a ReportLayoutScope that every derived scope shares
 * by reference. Per-section geometry (body, header and footer sizes, full page size and margins)
 * is computed in a ReportSectionScope when EnterSection is called. The Enter*, Create*, In*
 * methods never change the current scope. Each returns a new scope built by the copy constructor
 * with one aspect replaced. Changing the page or the section also forks the page information
 * service so that page-dependent values follow the new position.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC;
using GrapeCity.QuaveRen.ReportsCore.Rendering;
using GrapeCity.QuaveRen.Expressions;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Layout
{
  internal sealed class LayoutScope
  {
    /// <summary>
    /// Report-wide holder created once by the public constructor. PageInfo stays null and
    /// GalleyMode stays true unless the device supports pagination.
    /// </summary>
    private sealed class ReportLayoutScope
    {
      public IReport Report;
      public ITextMetricsProvider TextMetricsProvider;
      public DeviceCaps DeviceCaps;
      public bool IsCollated;
      public bool GalleyMode;
      public Action OnLayouted;
      public ReportLayoutState ReportState;
      public SupportedPageInfo PageInfo;
    }

    /// <summary>
    /// Section geometry built by CreateReportSectionContext and shared by every scope inside that
    /// section until EnterSection or a themed page installs a new one.
    /// </summary>
    private class ReportSectionScope
    {
      public ReportSectionBase ReportSection { get; set; }
      public Size<int>? FullPageSize;
      public Size<int> DesigntimeBodySize;
      public Size<int>? RuntimeHeaderSize;
      public Size<int>? RuntimeFooterSize;
      public Size<int>? RuntimeBodySize;
      public int TopMargin;
      public int LeftMargin;
      public int BottomMargin;
      public int RightMargin;
      public bool IsFixedPage;
      public bool AutoHeight;
    }

    private readonly ReportLayoutScope _reportScope;
    private readonly ReportSectionScope _sectionScope;

    public readonly Size<int>? SectionSize;
    public readonly bool IsFpl;
    public readonly bool IsFillerLayout;
    public readonly bool InsideDataRegion;
    /// <summary>
    /// The default treats every index as the last place. EnterFplContext is the only way to supply
    /// another predicate.
    /// </summary>
    public readonly Func<int, bool> IsLastPlace = _ => true;

    /// <summary>
    /// Mutable and copied into each derived scope. EnterSection resets it from the section scope,
    /// and EnterColumnContext narrows its width.
    /// </summary>
    public Size<int>? RuntimeBodySize;
    public bool IncludeCollapsibleRows;
    public readonly ILayoutPage CurrentPage;
    public readonly ISectionRegion CurrentSection;
    public readonly IPageInformationService PageInfo;
    public readonly LayoutPageSectionType PageSection = LayoutPageSectionType.SectionBody;

    /// <summary>
    /// The two holders are copied by reference, so assignments to their fields are seen by every
    /// scope derived from the same root or section.
    /// </summary>
    private LayoutScope(LayoutScope other)
    {
      _reportScope = other._reportScope;
      _sectionScope = other._sectionScope;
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
    }

    /// <summary>
    /// SectionSize is overwritten only when a size is given. Otherwise the parent's value is kept.
    /// </summary>
    private LayoutScope(LayoutScope other, bool isFpl, bool isFillerLayout, Func<int, bool> isLastPlace, Size<int>? size)
      : this(other)
    {
      IsFpl = isFpl;
      IsFillerLayout = isFillerLayout;
      IsLastPlace = isLastPlace;
      if (size.HasValue)
        SectionSize = size.Value;
    }

    private LayoutScope(LayoutScope other, bool isDataRegion)
      : this(other) => InsideDataRegion = isDataRegion;

    /// <summary>
    /// Only the width is replaced. For example, 800x1000 with columnWidth 250 becomes 250x1000. A
    /// null RuntimeBodySize stays null.
    /// </summary>
    private LayoutScope(LayoutScope other, int columnWidth)
      : this(other) =>
      RuntimeBodySize = other.RuntimeBodySize.HasValue
        ? new Size<int>(columnWidth, other.RuntimeBodySize.Value.Height)
        : default(Size<int>?);

    /// <summary>
    /// SectionSize is replaced even when sectionSize is null. IsFpl keeps the parent's value unless
    /// isFpl is given.
    /// </summary>
    private LayoutScope(LayoutScope other, Size<int>? sectionSize, LayoutPageSectionType pageSection, bool? isFpl = default)
      : this(other)
    {
      PageSection = pageSection;
      SectionSize = sectionSize;
      if (isFpl.HasValue)
        IsFpl = isFpl.Value;
    }

    /// <summary>
    /// PageInfo is forked only when the page actually changes. The cast requires a LayoutPage. A
    /// theme index above 0 forks the report section with a rendering context for that theme and
    /// rebuilds the section geometry from it.
    /// </summary>
    private LayoutScope(LayoutScope other, ILayoutPage page)
      : this(other)
    {
      CurrentPage = page;
      if (page != other.CurrentPage)
        PageInfo = NewLayoutContext(page, CurrentSection);
      var layoutPage = (LayoutPage)page;
      if (layoutPage.ThemeIndex > 0)
      {
        var renderingContext = new RenderingContext(PageInfo, layoutPage.ThemeIndex);
        var section = ReportSection.Fork(renderingContext);
        // Uses this scope's RuntimeBodySize, copied from the parent. If that is set, the
        // nested-section branch of CreateReportSectionContext applies.
        _sectionScope = CreateReportSectionContext(section);
      }
    }

    /// <summary>
    /// Forks PageInfo only for a different section, pairing it with the current page.
    /// </summary>
    private LayoutScope(LayoutScope other, ISectionRegion section)
      : this(other)
    {
      CurrentSection = section;
      if (section != other.CurrentSection)
        PageInfo = NewLayoutContext(CurrentPage, CurrentSection);
    }

    /// <summary>
    /// Combines the scope's page information, the current page's theme index and the given parent
    /// area. The current page must be a LayoutPage.
    /// </summary>
    private static RenderingContext MakeRenderingContext(LayoutScope context, ILayoutArea parentArea)
    {
      var page = (LayoutPage)context.CurrentPage;
      return new RenderingContext(context.PageInfo, page.ThemeIndex, parentArea);
    }
    /// <summary>
    /// If the report does not expose PageInformationServiceImpl, the current PageInfo is returned
    /// unchanged. In the constructors this is still the parent's value at that point.
    /// </summary>
    private IPageInformationService NewLayoutContext(ILayoutPage page, ISectionRegion section)
    {
      var service = Report.GetService(typeof(IPageInformationService)) as PageInformationServiceImpl;
      if (service == null)
        return PageInfo;
      var forkedService = service.Fork(page, section);
      return forkedService;
    }
    public IReport Report => _reportScope.Report;
    public ITextMetricsProvider TextMetricsProvider => _reportScope.TextMetricsProvider;
    public DeviceCaps DeviceCaps => _reportScope.DeviceCaps;
    public Size<int> DesigntimeBodySize => _sectionScope.DesigntimeBodySize;
    public Size<int>? RuntimeHeaderSize => _sectionScope.RuntimeHeaderSize;
    public Size<int>? RuntimeFooterSize => _sectionScope.RuntimeFooterSize;
    public Size<int>? FullPageSize => _sectionScope.FullPageSize;
    public bool IsCollated => _reportScope.IsCollated;
    public bool GalleyMode => _reportScope.GalleyMode;
    public bool AutoHeight => _sectionScope.AutoHeight;
    public ReportSectionBase ReportSection => _sectionScope.ReportSection;
    public ReportLayoutState ReportState => _reportScope.ReportState;
    public ReportSections ReportSections => _reportScope.ReportState.Sections;
    /// <summary>
    /// Falls back to the height of Size&lt;int&gt;.Empty when no section size is set.
    /// </summary>
    public int SectionHeight => (SectionSize ?? Size<int>.Empty).Height;
    public bool IsInteractive => _reportScope.ReportState.TargetDevice[Features.FeatureInteractivity].Supported;

    /// <summary>
    /// Creates the root scope. _sectionScope is null until EnterSection is called, so properties
    /// that read section geometry fail before that.
    /// </summary>
    public LayoutScope(
      IReport report,
      ITargetDevice targetDevice,
      ITextMetricsProvider textMetricsProvider,
      Action onLayouted = null)
    {
      var reportState = new ReportLayoutState(report, targetDevice);

      SectionSize = default;
      // Collation is on when the report state has more than one theme.
      _reportScope = new ReportLayoutScope
      {
        Report = report,
        DeviceCaps = new DeviceCaps(
          targetDevice[Features.FeatureInteractivity].Supported,
          targetDevice[Features.FeatureInteractiveSortingToggling].Supported),
        TextMetricsProvider = textMetricsProvider,
        GalleyMode = true,
        IsCollated = reportState.ThemeCount > 1,
        OnLayouted = onLayouted,
        ReportState = reportState,
        PageInfo = default
      };

      // Only a paginating device supplies page info and turns galley mode off. Without it,
      // CreateReportSectionContext computes design-time sizes only.
      var fplSupport = targetDevice[Features.FeaturePagination];
      if (fplSupport.Supported)
      {
        _reportScope.PageInfo = (SupportedPageInfo)fplSupport.Descriptor;
        _reportScope.GalleyMode = false;
      }

      IncludeCollapsibleRows = targetDevice[Features.CollapsibleRows].Supported;
    }
    private LayoutScope(LayoutScope other, LayoutPageSectionType pageSection)
       : this(other) => PageSection = pageSection;

    public LayoutScope InPageSection(LayoutPageSectionType pageSection)
      => new LayoutScope(this, pageSection);

    public LayoutScope EnterFplContext(Func<int, bool> isLastPlace, Size<int> size, bool isFillerLayout = false)
      => new LayoutScope(this, true, isFillerLayout, isLastPlace, size);

    public LayoutScope EnterDataRegionContext()
      => new LayoutScope(this, true);

    public LayoutScope EnterColumnContext(int columnWidth)
      => new LayoutScope(this, columnWidth);

    /// <summary>
    /// The header, footer and body contexts use the section's runtime sizes as SectionSize. These
    /// sizes are null when there is no page info.
    /// </summary>
    public LayoutScope EnterHeaderContext()
      => new LayoutScope(this, RuntimeHeaderSize, LayoutPageSectionType.SectionHeader);

    public LayoutScope EnterBodyContext(bool? isFpl = default)
      => new LayoutScope(this, RuntimeBodySize, LayoutPageSectionType.SectionBody, isFpl);

    public LayoutScope EnterFooterContext()
      => new LayoutScope(this, RuntimeFooterSize, LayoutPageSectionType.SectionFooter);

    public LayoutScope CreatePageContext(ILayoutPage page)
      => new LayoutScope(this, page);

    /// <summary>
    /// A null section returns this same scope instead of a copy.
    /// </summary>
    public LayoutScope CreateReportSectionContext(ISectionRegion section)
    {
      return section == null ? this : new LayoutScope(this, section);
    }

    public LayoutScope InCell()
    {
      // InsideCell is set by the initializer after the copy constructor runs.
      return new LayoutScope(this)
      {
        InsideCell = true,
      };
    }

    public bool InsideCell { get; private set; }

    public bool IsFplSection => _sectionScope.IsFixedPage;

    public int TopMargin => _sectionScope.TopMargin;
    public int LeftMargin => _sectionScope.LeftMargin;
    public int BottomMargin => _sectionScope.BottomMargin;
    public int RightMargin => _sectionScope.RightMargin;

    public void RegisterBookmark(IDocumentMapItem item)
    {
      // No render tree item is passed for document map entries. The matrix overload resolves one
      // from the member's position.
      AnchorTrackingService.RegisterBookmark(item, Report, null);
    }

    public void RegisterBookmark(IMatrixMember member, IMatrix matrix, bool isColumn)
    {
      AnchorTrackingService.RegisterBookmark(member, Report,
        Traversal.ToRenderTreeItem(member, matrix, isColumn));
    }

    /// <summary>
    /// Width is the page's content width, falling back to the full page width when the margins
    /// consume it. The height computed here only gates whether the header or footer's own design
    /// height is used. For example, width 8500 with margins 500/500 gives 7500.
    /// </summary>
    private Size<int> CalcRuntimeHeaderFooterSize(IPageSection headerOrFooter, SupportedPageInfo pageInfo, bool autoHeight)
    {
      int w = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
      // With autoHeight, h starts at 0 and is then replaced by the page height in the next check.
      int h = autoHeight ? 0 : pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
      if (w <= 0) w = pageInfo.Width;
      if (h <= 0) h = pageInfo.Height;

      int sectionH = 0;
      if ((h > 0 || autoHeight) && headerOrFooter != null)
        sectionH = headerOrFooter.Height.ToLayoutUnits();

      return new Size<int>(w, sectionH);
    }

    /// <summary>
    /// Subtracts the header and footer heights from the content height. For example, height 11000
    /// with margins 500/500 gives 10000. A 1000 header and a 500 footer then leave 8500. If nothing
    /// positive remains, the body's design height is used. A non-positive h without autoHeight
    /// skips all of this and is returned as is.
    /// </summary>
    private Size<int> CalcRuntimeBodySize(ReportSectionBase section, SupportedPageInfo pageInfo, bool autoHeight)
    {
      int w = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
      int h = autoHeight ? 0 : pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
      if (w <= 0) w = pageInfo.Width;
      if (h <= 0) h = pageInfo.Height;
      if (h > 0 || autoHeight)
      {
        if ((section.Page.PageHeader != null))
          h -= section.Page.PageHeader.Height.ToLayoutUnits();
        if ((section.Page.PageFooter != null))
          h -= section.Page.PageFooter.Height.ToLayoutUnits();
        if (h <= 0)
          h = section.Body.Height.ToLayoutUnits();
      }

      return new Size<int>(w, h);
    }

    /// <summary>
    /// A null pageInfo means design time. Fixed pages use the content area, taken from the report
    /// definition at design time or from the device page at runtime. Other pages use the extent of
    /// the body's items. The section's design width or body height replace that extent at design
    /// time, and the body height also replaces it under autoHeight.
    /// </summary>
    private Size<int> CalcDesigntimeBodySize(ReportSectionBase section, SupportedPageInfo pageInfo, bool autoHeight)
    {
      int w, h;
      bool isDesigntime = pageInfo == null;
      if (section.IsFixedPage())
      {
        if (isDesigntime)
        {
          w = (section.Width - section.Page.LeftMargin - section.Page.RightMargin).ToLayoutUnits();
          h = (section.Body.Height - section.Page.TopMargin - section.Page.BottomMargin).ToLayoutUnits();
        }
        else
        {
          w = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
          h = pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
        }
      }
      else
      {
        Size<int> size = GetMinimalBodySize(section.Body);
        w = isDesigntime ? section.Width.ToLayoutUnits() : size.Width;
        h = isDesigntime || autoHeight ? section.Body.Height.ToLayoutUnits() : size.Height;
      }

      return new Size<int>(w, h);
    }

    /// <summary>
    /// A rendering Body is unwrapped to its model definition. The result is the largest right and
    /// bottom edge over all items. An item with negative width or height contributes only its left
    /// or top edge. For example, items at left 100 width 200 and left 400 width -50 give X =
    /// max(300, 400) = 400. An empty body gives Size&lt;int&gt;.Empty.
    /// </summary>
    internal static Size<int> GetMinimalBodySize(IReportItemContainer body)
    {
      if (body is GrapeCity.QuaveRen.Rendering.Components.Body bodyModel)
        return GetMinimalBodySize(bodyModel.Definition);

      if (!body.ReportItems.Any())
        return Size<int>.Empty;
      var minSize = body.ReportItems.Select(
                item => new
                {
                    X = (item.Width.ToLayoutUnits() >= 0 ? item.Left + item.Width : item.Left).ToLayoutUnits(),
                    Y = (item.Height.ToLayoutUnits() >= 0 ? item.Top + item.Height : item.Top).ToLayoutUnits()
                })
                .Aggregate((current, next) => new { X = Math.Max(next.X, current.X), Y = Math.Max(next.Y, current.Y) });
      return new Size<int>(minSize.X, minSize.Y);
    }

    private static Size<int> GetMinimalBodySize(GrapeCity.QuaveRen.PageReportModel.Body body)
    {
        if (!body.ReportItems.Any())
            return Size<int>.Empty;
        var minSize = body.ReportItems.Select(
                item => new
                {
                    X = (item.Width.ToLayoutUnits() >= 0 ? item.Left + item.Width : item.Left).ToLayoutUnits(),
                    Y = (item.Height.ToLayoutUnits() >= 0 ? item.Top + item.Height : item.Top).ToLayoutUnits()
                })
                .Aggregate((current, next) => new { X = Math.Max(next.X, current.X), Y = Math.Max(next.Y, current.Y) });
        return new Size<int>(minSize.X, minSize.Y);
    }

        /// <summary>
        /// Header and footer heights are added only when the body height is positive. For example,
        /// 8500 + 1000 + 500 gives 10000.
        /// </summary>
        private Size<int> CalcFullPageSize(PageBase page, Size<int> bodySize)
    {
      int h = bodySize.Height;
      if (bodySize.Height > 0)
      {
        if (page.PageHeader != null)
          h += page.PageHeader.Height.ToLayoutUnits();
        if (page.PageFooter != null)
          h += page.PageFooter.Height.ToLayoutUnits();
      }
      return new Size<int>(bodySize.Width, h);
    }

    public void OnFinished()
    {
      if (_reportScope.OnLayouted != null)
        _reportScope.OnLayouted();
    }

    /// <summary>
    /// The page processor runs only for visible pages, but cumulative states are accumulated for
    /// every page.
    /// </summary>
    public void ProcessPage(LayoutPage page, bool isVisible)
    {
      var layoutProcessor = Report.GetService(typeof(ILayoutPageProcessor)) as ILayoutPageProcessor;
      if (layoutProcessor != null && isVisible)
        layoutProcessor.ProcessPage(Report, ReportState.Metadata, page);
      _reportScope.ReportState.CumulativeStates.Accumulate(page);
    }

    /// <summary>
    /// Geometry is computed from this scope's RuntimeBodySize. The new scope then takes
    /// RuntimeBodySize from the section scope.
    /// </summary>
    public LayoutScope EnterSection(ReportSectionBase reportSection)
      => new LayoutScope(this, CreateReportSectionContext(reportSection));

    /// <summary>
    /// Without page info, only the design-time body size is set, and margins stay 0. In a nested
    /// section (RuntimeBodySize already set), that size is treated as a page with zero margins and
    /// DesigntimeBodySize stays default. Otherwise the device page info is resolved against the
    /// report's page settings.
    /// </summary>
    private ReportSectionScope CreateReportSectionContext(ReportSectionBase reportSection)
    {
       var scope = new ReportSectionScope {
         IsFixedPage = reportSection.IsFixedPage(),
         ReportSection = reportSection,
         AutoHeight = reportSection.Page.Pagination == Pagination.AutoHeight
       };
      if (_reportScope.PageInfo != null)
      {
        SupportedPageInfo pageInfo;
        if (RuntimeBodySize != null)
        {
          pageInfo = new SupportedPageInfo(RuntimeBodySize.Value.Width, RuntimeBodySize.Value.Height, 0, 0, 0, 0);
          scope.RuntimeHeaderSize = CalcRuntimeHeaderFooterSize(reportSection.Page.PageHeader, pageInfo, scope.AutoHeight);
          scope.RuntimeFooterSize = CalcRuntimeHeaderFooterSize(reportSection.Page.PageFooter, pageInfo, scope.AutoHeight);
          scope.RuntimeBodySize = RuntimeBodySize;
        }
        else
        {
          pageInfo = GetActualPageInfo(reportSection, _reportScope.PageInfo);
          scope.DesigntimeBodySize = CalcDesigntimeBodySize(reportSection, pageInfo, scope.AutoHeight);
          scope.RuntimeHeaderSize = CalcRuntimeHeaderFooterSize(reportSection.Page.PageHeader, pageInfo, scope.AutoHeight);
          scope.RuntimeFooterSize = CalcRuntimeHeaderFooterSize(reportSection.Page.PageFooter, pageInfo, scope.AutoHeight);
          scope.RuntimeBodySize = CalcRuntimeBodySize(reportSection, pageInfo, scope.AutoHeight);
        }

        if (!scope.IsFixedPage)
        {
          // Both branches above set RuntimeBodySize, so .Value is available here.
          scope.FullPageSize = CalcFullPageSize(reportSection.Page, scope.RuntimeBodySize.Value);

          // Horizontal margins are kept when either one is undefined or the page is wider than
          // both together. Otherwise they are zeroed.
          bool includeHorzMargins =
            pageInfo.LeftMargin == SupportedPageInfo.UndefinedMargin ||
            pageInfo.RightMargin == SupportedPageInfo.UndefinedMargin ||
            pageInfo.Width > pageInfo.LeftMargin + pageInfo.RightMargin;
          // && binds tighter than ||, so the last two tests form one alternative. For example,
          // height 11000 with margins 500/500 leaves 10000. A full page height of 10000 keeps the
          // margins, but 10500 zeroes them.
          bool includeVertMargins =
            scope.AutoHeight ||
            pageInfo.TopMargin == SupportedPageInfo.UndefinedMargin ||
            pageInfo.BottomMargin == SupportedPageInfo.UndefinedMargin ||
            pageInfo.Height > pageInfo.TopMargin + pageInfo.BottomMargin
              && pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin >= (scope.FullPageSize?.Height ?? 0);

          scope.TopMargin = includeVertMargins ? pageInfo.TopMargin : 0;
          scope.BottomMargin = includeVertMargins ? pageInfo.BottomMargin : 0;
          scope.LeftMargin = includeHorzMargins ? pageInfo.LeftMargin : 0;
          scope.RightMargin = includeHorzMargins ? pageInfo.RightMargin : 0;
        }
        else
        {
          // On fixed pages, Body apply mode marks every margin as undefined. Otherwise the
          // resolved page margins are used.
          scope.TopMargin = pageInfo.MarginsApplyMode == MarginsApplyMode.Body
            ? SupportedPageInfo.UndefinedMargin
            : pageInfo.TopMargin;
          scope.BottomMargin = pageInfo.MarginsApplyMode == MarginsApplyMode.Body
            ? SupportedPageInfo.UndefinedMargin
            : pageInfo.BottomMargin;
          scope.LeftMargin = pageInfo.MarginsApplyMode == MarginsApplyMode.Body
            ? SupportedPageInfo.UndefinedMargin
            : pageInfo.LeftMargin;
          scope.RightMargin = pageInfo.MarginsApplyMode == MarginsApplyMode.Body
            ? SupportedPageInfo.UndefinedMargin
            : pageInfo.RightMargin;
        }
      }
      else
        scope.DesigntimeBodySize = CalcDesigntimeBodySize(reportSection, null, scope.AutoHeight);
      return scope;
    }

    private static SupportedPageInfo GetActualPageInfo(ReportSectionBase reportSection, SupportedPageInfo pageInfo)
    {
      // We can set margin to 0 but page dimensions will be calculated based on report page size.
      // That's why undefined margins are replaced with default margins.
      int leftMargin = GetMargin(pageInfo.LeftMargin, reportSection.Page.LeftMargin);
      // Each undefined device margin is replaced by the report page's margin, converted to layout
      // units.
      int topMargin = GetMargin(pageInfo.TopMargin, reportSection.Page.TopMargin);
      int rightMargin = GetMargin(pageInfo.RightMargin, reportSection.Page.RightMargin);
      int bottomMargin = GetMargin(pageInfo.BottomMargin, reportSection.Page.BottomMargin);

      // In Body mode with no positive page dimensions, the page is rebuilt from the report's
      // content size plus the resolved margins. For example, PageWidth 8500 with report margins
      // 1000/1000 gives 6500. An undefined left margin resolves to 1000 and a right margin of 0
      // stays 0, giving 7500.
      if (pageInfo.MarginsApplyMode == MarginsApplyMode.Body && pageInfo.Width <= 0 && pageInfo.Height <= 0)
      {
        // to make own layout in case of zero sizes
        int w = reportSection.Page.PageWidth.ToLayoutUnits() - reportSection.Page.LeftMargin.ToLayoutUnits() -
                reportSection.Page.RightMargin.ToLayoutUnits();
        // If the report's margins exceed the page, the full page size is used before the margins
        // are added.
        if (w < 0) w = reportSection.Page.PageWidth.ToLayoutUnits();
        w += leftMargin + rightMargin;

        int h = reportSection.Page.PageHeight.ToLayoutUnits() - reportSection.Page.TopMargin.ToLayoutUnits() -
                reportSection.Page.BottomMargin.ToLayoutUnits();
        if (h < 0) h = reportSection.Page.PageHeight.ToLayoutUnits();
        h += topMargin + bottomMargin;

        return new SupportedPageInfo(w, h, leftMargin, topMargin, rightMargin, bottomMargin)
        {
          MarginsApplyMode = pageInfo.MarginsApplyMode
        };
      }
      else
      {
        // Each non-positive device dimension falls back to the report's page size on its own.
        // MarginsApplyMode is carried over in both branches.
        int w = pageInfo.Width > 0 ? pageInfo.Width : reportSection.Page.PageWidth.ToLayoutUnits();
        int h = pageInfo.Height > 0 ? pageInfo.Height : reportSection.Page.PageHeight.ToLayoutUnits();

        return new SupportedPageInfo(w, h, leftMargin, topMargin, rightMargin, bottomMargin)
        {
          MarginsApplyMode = pageInfo.MarginsApplyMode
        };
      }
    }

    private static int GetMargin(int margin, Length defMargin)
    {
      return margin == SupportedPageInfo.UndefinedMargin ? defMargin.ToLayoutUnits() : margin;
    }

    /// <summary>
    /// Installs the section geometry and takes RuntimeBodySize from it, replacing the value the
    /// copy constructor copied.
    /// </summary>
    private LayoutScope(LayoutScope parent, ReportSectionScope sectionScope)
      : this(parent)
    {
      _sectionScope = sectionScope;
      RuntimeBodySize = sectionScope.RuntimeBodySize;
    }
  }
}
