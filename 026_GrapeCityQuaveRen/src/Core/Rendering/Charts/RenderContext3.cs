/*
 * Carries the rendering context that is passed down while a report is laid out. Report-wide values
 * sit in one shared ContextState object, while per-branch values such as section size, page,
 * section and flags are copied into each new context. The public constructor reads the target
 * device's features to work out page geometry and margins, or leaves galley mode on when the
 * device has no pagination. The Enter, In and Create methods each return a new context that
 * overrides one aspect and keeps the rest. LayoutSectionArea is a layout area for one page
 * section, and its children are attached after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class RenderContext3
	{
		public readonly Size<int>? SectionSize;
		public readonly bool IsFpl;
		public readonly bool InsideDataRegion;
		public readonly Size<int>? RuntimeBodySize;
		/// <summary>
		/// The only public field that can be changed after construction. A derived context copies
		/// the value at the moment it is created, so a later change to one context does not reach
		/// the others.
		/// </summary>
		public bool IncludeCollapsibleRows;
		public readonly ILayoutPage CurrentPage;
		public readonly ISectionRegion CurrentSection;
		public readonly IPageInformationService PageInfo;

		/// <summary>
		/// All contexts derived from one public constructor call share this instance by reference,
		/// so every property read through it has the same value across the whole context tree.
		/// </summary>
		private readonly ContextState _origin;
		public IReport Report => _origin.Report;
		public ITextMetricsProvider TextMetricsProvider => _origin.TextMetricsProvider;
		public TextCapabilities DeviceCaps => _origin.DeviceCaps;
		public Size<int> DesigntimeBodySize => _origin.DesigntimeBodySize;
		public Size<int>? RuntimeHeaderSize => _origin.RuntimeHeaderSize;
		public Size<int>? RuntimeFooterSize => _origin.RuntimeFooterSize;
		public Size<int>? FullPageSize => _origin.FullPageSize;
		public bool IsCollated => _origin.IsCollated;
		public bool GalleyMode => _origin.GalleyMode;
		public ReportRenderState ReportState => _origin.ReportState;
		public SectionPageRanges ReportSections => _origin.ReportState.Sections;

		/// <summary>
		/// When no section size is set, this uses the height of Size&lt;int&gt;.Empty.
		/// </summary>
		public int SectionHeight => (SectionSize ?? Size<int>.Empty).Height;

		public bool IsInteractive => _origin.ReportState.TargetDevice[Features.FeatureInteractivity].Supported;

		/// <summary>
		/// By default every place counts as the last one. Only EnterFplContext replaces this
		/// predicate.
		/// </summary>
		public readonly Func<int, bool> IsLastPlace = _ => true;
		public readonly LayoutPageSectionType PageSection = LayoutPageSectionType.SectionBody;

		/// <summary>
		/// Every derived constructor chains here first and then overrides its one field. InsideCell
		/// is not copied, so any context derived from a cell context starts again with InsideCell
		/// false.
		/// </summary>
		private RenderContext3(RenderContext3 other)
		{
			_origin = other._origin;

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

		/// <summary>
		/// A null size keeps the parent's SectionSize. EnterFplContext always passes a value, so
		/// through that path the size is always replaced.
		/// </summary>
		RenderContext3(RenderContext3 other, bool isFpl, Func<int, bool> isLastPlace, Size<int>? size) : this(other)
		{
			IsFpl = isFpl;
			IsLastPlace = isLastPlace;
			if (size != null)
				SectionSize = size.Value;
		}
		RenderContext3(RenderContext3 other, bool isDataRegion) : this(other) => InsideDataRegion = isDataRegion;
		/// <summary>
		/// Only the width is replaced and the height is kept. For example, a parent body of
		/// 6000x9000 with columnWidth 2000 gives 2000x9000. A null body size stays null.
		/// </summary>
		RenderContext3(RenderContext3 other, int columnWidth): this(other) => RuntimeBodySize = !other.RuntimeBodySize.HasValue ? (Size<int>?)null : new Size<int>(columnWidth, other.RuntimeBodySize.Value.Height);
		/// <summary>
		/// Unlike the FPL constructor, this one assigns sectionSize even when it is null. In galley
		/// mode a header or footer context therefore ends up with no section size. A null isFpl
		/// keeps the parent's flag.
		/// </summary>
		RenderContext3(RenderContext3 other, Size<int>? sectionSize, LayoutPageSectionType pageSection, bool? isFpl = null) : this(other)
		{
			PageSection = pageSection;
			SectionSize = sectionSize;
			if (isFpl != null)
				IsFpl = isFpl.Value;
		}

		/// <summary>
		/// PageInfo is re-forked only when the page is a different object. Passing the same page
		/// again keeps the parent's page information.
		/// </summary>
		RenderContext3(RenderContext3 other, ILayoutPage page) : this(other)
		{
			CurrentPage = page;
			if (!ReferenceEquals(page, other.CurrentPage))
				PageInfo = Fork(page, CurrentSection);
		}

		/// <summary>
		/// CurrentSection is assigned before Fork runs, so the fork receives the new section
		/// together with the inherited page.
		/// </summary>
		RenderContext3(RenderContext3 other, ISectionRegion section) : this(other)
		{
			CurrentSection = section;
			if (!ReferenceEquals(section, other.CurrentSection))
				PageInfo = Fork(CurrentPage, CurrentSection);
		}

		/// <summary>
		/// When the report does not expose a PageInformationProvider, this returns the current
		/// PageInfo, which at this point is the copy inherited from the parent.
		/// </summary>
		IPageInformationService Fork(ILayoutPage page, ISectionRegion section)
		{
			if (!(Report.GetService(typeof(IPageInformationService)) is PageInformationProvider pageInformationService))
				return PageInfo;

			return pageInformationService.Fork(page, section);
		}

		/// <summary>
		/// CurrentPage, CurrentSection and PageInfo are never set here, so they keep their default
		/// values until CreatePageContext or CreateReportSectionContext derives a context. Output
		/// counts as collated when the report state has more than one theme.
		/// </summary>
		public RenderContext3(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetricsProvider, Action onLayouted = null)
		{
			var reportState = new ReportRenderState(report, targetDevice);
			RuntimeBodySize = null;
			SectionSize = null;
			_origin = new ContextState
			{
				Report = report,
				DeviceCaps = new TextCapabilities(
					targetDevice[Features.FeatureInteractivity].Supported,
					targetDevice[Features.FeatureInteractiveSortingToggling].Supported),
				TextMetricsProvider = textMetricsProvider,
				RuntimeHeaderSize = null,
				RuntimeFooterSize = null,
				FullPageSize = null,
				GalleyMode = true,
				IsCollated = reportState.ThemeCount > 1,
				OnLayouted = onLayouted,
				ReportState = reportState
			};

			// Header, footer, full-page and body sizes are computed only for paginating devices.
			// Otherwise they stay null and GalleyMode stays true.
			var paginationFeature = targetDevice[Features.FeaturePagination];
			if (paginationFeature.Supported)
			{
				var pageInfo = (SupportedPageInfo)paginationFeature.Descriptor;
				_origin.DesigntimeBodySize = GetDesigntimeCanvasSize(report, pageInfo);
				_origin.RuntimeHeaderSize = GetRuntimeHeaderSize(report, pageInfo);
				_origin.RuntimeFooterSize = GetRuntimeFooterSize(report, pageInfo);
				_origin.FullPageSize = GetFullPageSize(report, pageInfo, out var bodySize);
				RuntimeBodySize = bodySize;
				_origin.GalleyMode = false;

				// The top margin is kept only when the page is taller than both vertical margins
				// and the printable height can hold the full page size. For example, a page of
				// 11000 with margins of 1000 and 1000 leaves 9000. A full page of 9000 keeps
				// TopMargin at 1000, while 9500 sets it to 0.
				TopMargin = pageInfo.Height > (pageInfo.TopMargin + pageInfo.BottomMargin) &&
							pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin >=
							_origin.FullPageSize.Value.Height
					? pageInfo.TopMargin
					: 0;

				// The left margin only needs the page to be wider than both horizontal margins
				// combined.
				LeftMargin = pageInfo.Width > (pageInfo.LeftMargin + pageInfo.RightMargin)
					? pageInfo.LeftMargin
					: 0;
			}
			else
				_origin.DesigntimeBodySize = GetDesigntimeCanvasSize(report, null);

			var collapsibleRowsFeature = targetDevice[Features.CollapsibleRows];
			IncludeCollapsibleRows = collapsibleRowsFeature.Supported;
		}

		RenderContext3(RenderContext3 other, LayoutPageSectionType pageSection) : this(other)
		{
			PageSection = pageSection;
		}

		public RenderContext3 InPageSection(LayoutPageSectionType pageSection)
			=> new RenderContext3(this, pageSection);

		public RenderContext3 EnterFplContext(Func<int, bool> isLastPlace, Size<int> size)
			=> new RenderContext3(this, true, isLastPlace, size);

		public RenderContext3 EnterDataRegionContext() => new RenderContext3(this, true);

		public RenderContext3 EnterColumnContext(int columnWidth) => new RenderContext3(this, columnWidth);
		public RenderContext3 EnterHeaderContext() => new RenderContext3(this, RuntimeHeaderSize, LayoutPageSectionType.SectionHeader);
		public RenderContext3 EnterBodyContext(bool? isFpl = null) => new RenderContext3(this, RuntimeBodySize, LayoutPageSectionType.SectionBody, isFpl);
		public RenderContext3 EnterFooterContext() => new RenderContext3(this, RuntimeFooterSize, LayoutPageSectionType.SectionFooter);

		public RenderContext3 CreatePageContext(ILayoutPage page) => new RenderContext3(this, page);


		/// <summary>
		/// A null section returns this same instance rather than a copy.
		/// </summary>
		public RenderContext3 CreateReportSectionContext(ISectionRegion section) => section == null ? this : new RenderContext3(this, section);

		public RenderContext3 InCell() => new RenderContext3(this) {InsideCell = true};

		public int TopMargin { get; private set; }
		public int LeftMargin { get; private set; }
		public bool InsideCell { get; private set; }

		public void RegisterBookmark(IDocumentMapItem item)
		{
			DocumentMapBookmarker.RegisterBookmark(item, Report);
		}

		public void RegisterBookmark(IMatrixMember member, IMatrix matrix, bool isColumn)
		{
			DocumentMapBookmarker.RegisterBookmark(member, Report, member.ToRenderTreeItem(matrix, isColumn));
		}

		/// <summary>
		/// Width is the printable width, or the whole page width when the margins use it all up.
		/// Height is the page header's height, or 0 when there is no header, no report, or no
		/// positive page height.
		/// </summary>
		private static Size<int> GetRuntimeHeaderSize(IReport report, SupportedPageInfo pageInfo)
		{
			var width = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
			var height = pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
			if (width <= 0)
				width = pageInfo.Width;
			if (height <= 0)
				height = pageInfo.Height;

			return new Size<int>(
				width,
				height <= 0 || report == null
					? 0
					: report.PageHeader?.Height.ToLayoutUnits() ?? 0);
		}

		/// <summary>
		/// Body height is the printable height minus the header and footer. For example, 9000 -
		/// 1000 - 500 = 7500. If the header and footer use up the whole height, as with 6000 + 4000
		/// on 9000, the report body's own height is used instead.
		/// </summary>
		private static Size<int> GetRuntimeBodySize(IReport report, SupportedPageInfo pageInfo)
		{
			var width = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
			var height = pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
			if (width <= 0)
				width = pageInfo.Width;
			if (height <= 0)
				height = pageInfo.Height;

			if (height > 0 && report != null)
			{
				if (report.PageHeader != null)
					height -= report.PageHeader.Height.ToLayoutUnits();
				if (report.PageFooter != null)
					height -= report.PageFooter.Height.ToLayoutUnits();
				if (height <= 0)
					height = report.Body.Height.ToLayoutUnits();
			}

			return new Size<int>(width, height);
		}

		/// <summary>
		/// Fixed-page reports use the printable area: the device page when it is known, otherwise
		/// the report's own width, body height and margins. Other reports use the report size
		/// without a device, or the extent of the body's items with one.
		/// </summary>
		private static Size<int> GetDesigntimeCanvasSize(IReport report, SupportedPageInfo pageInfo)
		{
			var isFixedPage = report.IsFixedPage();
			if (isFixedPage)
				return pageInfo == null
					? new Size<int>(
						(report.Width - report.LeftMargin - report.RightMargin).ToLayoutUnits(),
						(report.Body.Height - report.TopMargin - report.BottomMargin).ToLayoutUnits())
					: new Size<int>(
						pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin,
						pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin);

			var fixedBodySize = GetFixedBodySize(report.Body);
			return pageInfo == null
				? new Size<int>(report.Width.ToLayoutUnits(), report.Body.Height.ToLayoutUnits())
				: new Size<int>(fixedBodySize.Width, fixedBodySize.Height);
		}

		private static Size<int> GetRuntimeFooterSize(IReport report, SupportedPageInfo pageInfo)
		{
			var width = pageInfo.Width - pageInfo.LeftMargin - pageInfo.RightMargin;
			var height = pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin;
			if (width <= 0)
				width = pageInfo.Width;
			if (height <= 0)
				height = pageInfo.Height;

			return new Size<int>(
				width,
				height <= 0 || report == null
					? 0
					: report.PageFooter?.Height.ToLayoutUnits() ?? 0);
		}

		/// <summary>
		/// A RenderedBody is unwrapped to its definition. The result is the largest right edge and
		/// bottom edge over all items. An item with negative width or height adds only its Left or
		/// Top. The Any check is needed because Aggregate without a seed throws on an empty
		/// sequence.
		/// </summary>
		internal static Size<int> GetFixedBodySize(IReportItemContainer body)
		{
			if (body is RenderedBody b)
				return GetFixedBodySize(b.Definition);

			if (!body.ReportItems.Any())
				return Size<int>.Empty;

			var bounds = body.ReportItems
				.Select(item => new
				{
					Right = (item.Width.ToLayoutUnits() >= 0
							? item.Left + item.Width
							: item.Left)
						.ToLayoutUnits(),
					Bottom = (item.Height.ToLayoutUnits() >= 0
							? item.Top + item.Height
							: item.Top)
						.ToLayoutUnits()
				})
				.Aggregate((current, next) => new
				{
					Right = Math.Max(next.Right, current.Right),
					Bottom = Math.Max(next.Bottom, current.Bottom)
				});


			return new Size<int>(bounds.Right, bounds.Bottom);
		}

		/// <summary>
		/// Same extent calculation for a model body: for example, items ending at right edges 3000
		/// and 5000 and bottoms 2000 and 1500 give 5000x2000.
		/// </summary>
		static Size<int> GetFixedBodySize(PageReportModel.Body body)
		{
			if (!body.ReportItems.Any())
				return Size<int>.Empty;

			var bounds = body.ReportItems
				.Select(item => new
				{
					Right = (item.Width.ToLayoutUnits() >= 0
							? item.Left + item.Width
							: item.Left)
						.ToLayoutUnits(),
					Bottom = (item.Height.ToLayoutUnits() >= 0
							? item.Top + item.Height
							: item.Top)
						.ToLayoutUnits()
				})
				.Aggregate((current, next) => new
				{
					Right = Math.Max(next.Right, current.Right),
					Bottom = Math.Max(next.Bottom, current.Bottom)
				});


			return new Size<int>(bounds.Right, bounds.Bottom);
		}

		/// <summary>
		/// The body size is handed back through the out parameter and becomes RuntimeBodySize. The
		/// full height adds the header and footer back on, for example 7500 + 1000 + 500 = 9000. A
		/// non-positive body height is returned as it is.
		/// </summary>
		static Size<int> GetFullPageSize(IReport report, SupportedPageInfo pageInfo, out Size<int> bodySize)
		{
			bodySize = GetRuntimeBodySize(report, pageInfo);
			var height = bodySize.Height;
			if (height > 0 && report != null)
			{
				if (report.PageHeader != null)
					height += report.PageHeader.Height.ToLayoutUnits();

				if (report.PageFooter != null)
					height += report.PageFooter.Height.ToLayoutUnits();
			}

			return new Size<int>(bodySize.Width, height);
		}

		/// <summary>
		/// Runs the layout callback given to the public constructor. Nothing happens when none was
		/// given.
		/// </summary>
		public void OnFinished() => _origin.OnLayouted?.Invoke();

		/// <summary>
		/// Anchors are processed only for visible pages and only when the report provides an
		/// AnchorService. Cumulative states are accumulated for every page, visible or not.
		/// </summary>
		public void ProcessPage(RenderedPage page, bool isVisible)
		{
			if (Report.GetService(typeof(AnchorService)) is AnchorService service && isVisible)
				service.ProcessPage(Report, ReportState.Metadata, page);

			_origin.ReportState.CumulativeStates.Accumulate((ILayoutPage)page);
		}

		/// <summary>
		/// A holder for report-wide values. In the code shown, it is filled only by the public
		/// constructor.
		/// </summary>
		private sealed class ContextState
		{
			public IReport Report;
			public ITextMetricsProvider TextMetricsProvider;
			public TextCapabilities DeviceCaps;
			public Size<int> DesigntimeBodySize;
			public Size<int>? RuntimeHeaderSize;
			public Size<int>? RuntimeFooterSize;
			public Size<int>? FullPageSize;
			public bool IsCollated;
			public bool GalleyMode;
			public Action OnLayouted;
			public ReportRenderState ReportState;
		}
	}
	internal sealed class LayoutSectionArea : LayoutAreaBase, ILayoutSection, ILayoutArea
	{
		private readonly ILayoutPage _page;
		private IReadOnlyList<ILayoutArea> _children;

		/// <summary>
		/// Both the page and the report are required and throw when null. The section type says
		/// whether the area is the header, body or footer.
		/// </summary>
		internal LayoutSectionArea(ILayoutPage page, Rect<int> bounds, IReport report, LayoutPageSectionType sectionType)
			: base(bounds, null) {
			if (page == null)
				throw new ArgumentNullException(nameof(page));
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			_page = page;
			SectionType = sectionType;
			Report = report;
		}

		public IReport Report { get; private set; }
		public LayoutPageSectionType SectionType { get; private set; }

		public override ILayoutPage Page => _page;
		/// <summary>
		/// Stays empty until SetChildren is called.
		/// </summary>
		public override IReadOnlyList<ILayoutArea> Children => _children ?? Array.Empty<ILayoutArea>();

		/// <summary>
		/// Each call replaces the whole child list rather than appending to it.
		/// </summary>
		internal void SetChildren<T>(IEnumerable<T> kids) where T: ILayoutArea
			=> _children =  kids.Cast<ILayoutArea>().ToItemCollection();
	}
}
