/*
 * Turns a report and a target device into a sequence of layout pages. MakeContext registers
 * document-map services on the report's service container and wraps the report, device and text
 * metrics into a LayoutScope. BuildPages lays out each visible section as header, body and footer.
 * It slices that layout into pages with the Paginate extension, which uses SliceIterator
 * underneath, and wraps each PaginateResult into a page through PageGenerator. With more than one
 * theme, pages are also collated. ReportLayout rebuilds pages from the same scope each time Pages
 * is read, and disposes the shared report state.
 */
#nullable disable

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Action = System.Action;
using Color = System.Drawing.Color;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Core.Rendering.Tools;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Generate report pages from report
	/// </summary>
	internal sealed class LayoutEngine : ILayoutEngine
	{
		#region ILayoutEngine Implementation

		public IReportLayout BuildReportLayout(LayoutInfo layoutInfo)
		{
			var context = MakeContext(layoutInfo);
			return new ReportLayout(context, layoutInfo);
		}

		/// <summary>
		/// Unlike BuildReportLayout, this calls BuildPages at once and hands the page sequence,
		/// with the evaluation message, to a LayoutTree.
		/// </summary>
		public ILayoutTree BuildLayout(LayoutInfo layoutInfo)
		{
			var context = MakeContext(layoutInfo);
			var pages = BuildPages(context);
			var layout = new LayoutTree(context.ReportState, GetEvalMessage(layoutInfo));
			layout.SetPages(layoutInfo.TargetDevice, pages, layoutInfo.NotificationCallback);
			return layout;
		}

		#endregion

		#region Support Methods

		/// <summary>
		/// A message comes from GetEvaluationMessage for no license, for either trial, or when
		/// professional features are required without the Professional level. Otherwise a
		/// Professional Report component yields its custom message, and anything else yields null.
		/// For example, a Standard report with a shared data set gets GetEvaluationMessage(true).
		/// </summary>
		private static string GetEvalMessage(LayoutInfo layoutInfo)
		{
			var targetDevice = layoutInfo.TargetDevice;
			var report       = layoutInfo.Report;

			// && binds before ||, so the shared data set only counts when the level is not
			// Professional.
			var profEditionRequired = targetDevice[Features.ProfessionalEditionRequired].Supported || 
				report.LicenseLevel != LicenseLevel.Professional && report.HasSharedDataSet;

			return 
				report.LicenseLevel == LicenseLevel.None || 
				report.LicenseLevel == LicenseLevel.StandardTrial ||
				report.LicenseLevel == LicenseLevel.ProfessionalTrial ||
				profEditionRequired && report.LicenseLevel != LicenseLevel.Professional ?
					report.GetEvaluationMessage(profEditionRequired) :
					report.LicenseLevel == LicenseLevel.Professional ? 
						(report as QuaveRen.Rendering.Components.Report)?.CustomEvaluationMessage : 
						null;
		}

		private static LayoutScope MakeContext(LayoutInfo layoutInfo)
		{
			var report       = layoutInfo.Report;
			var targetDevice = layoutInfo.TargetDevice;

			if (report == null)
				throw new System.NullReferenceException(nameof(report));
			if (targetDevice == null)
				throw new System.NullReferenceException(nameof(targetDevice));

			// Stays null unless the report offers a ReportSnapshot, in which case LayoutScope
			// receives the snapshot data's ReleaseDataSource.
			Action releaseData = null;
			var serviceContainer = report.GetService<IServiceContainer>();
			if (serviceContainer != null)
			{
                // Registration is skipped when a provider is already reachable through the report.
                // The same anchors object serves as both the page processor and the anchor
                // tracking service.
                if(report.GetService(typeof(IDocumentMapProvider)) == null)
                {
                    var docMapCtx = new DocumentMapContext(report);

                    serviceContainer.AddService(typeof(ILayoutPageProcessor), docMapCtx.Anchors);
                    serviceContainer.AddService(typeof(AnchorTrackingService), docMapCtx.Anchors);
                    serviceContainer.AddService(typeof(IDocumentMapProvider), docMapCtx);
                }

                var snapshot = report.GetService<ReportSnapshot>();
                if (snapshot != null)
                    releaseData = snapshot.Data.ReleaseDataSource;
            }

            return new LayoutScope(report, targetDevice, layoutInfo.TextMetricsProvider, releaseData);
        }

		/// <summary>
		/// A limit of 0 means no limit. A positive limit drops every page whose one-based
		/// PageNumber exceeds it.
		/// </summary>
		public static IEnumerable<ILayoutPage> BuildPages(LayoutScope context, int limit = 0)
		{
			var report = (ReportBase) context.Report;
			var sections = report.ReportSections.Where(x => !x.Hidden).ToList();

            // When every section is hidden, a single empty page is built from the first section
            // and flagged as last in the document and as first and last in its section.
            if (sections.Count == 0)
			{
				var sectionCtx = context.EnterSection(report.ReportSections.First());
				var pr = new PaginateResult(L2.EmptyPage, 0, 0) {Context = sectionCtx};
				return new[]
				{
					PageGenerator.CreatePage(pr.Context, Point<int>.Origin, pr, true, true, true, 0, true)
				};
			}

			// SelectManyWithPrev supplies the previous section's last page, so page indices
			// continue across sections.
			var pages = sections.Where(x => !x.Hidden).SelectManyWithPrev((lastPage, reportSection) =>
			{
				var sectionCtx = context.EnterSection(reportSection);
				var sectionWidth = reportSection.Width.ToLayoutUnits();
                // Header and footer stay null when the section has none, and L2.Page receives them
                // that way.
                var pageHeader = reportSection.Page.PageHeader == null ? null : ReportImpl.PageSectionLayout(sectionCtx.EnterHeaderContext(), reportSection.Page.PageHeader, sectionWidth);
                LFunc<LFunc<IFragment>> pageFooter =
					reportSection.Page.PageFooter == null ? 
					null : ReportImpl.PageSectionLayout(sectionCtx.EnterFooterContext(), reportSection.Page.PageFooter, sectionWidth);
				var body = ReportImpl.BodyLayout(sectionCtx, reportSection.Body, reportSection.Body, sectionCtx.DesigntimeBodySize, sectionCtx.RuntimeBodySize, sectionCtx.Report.ConsumeContainerWhitespace);

				LFunc<LFunc<L2.PageResult<IFragment>>> content = L2.Page(
					pageHeader,
					body,
					pageFooter,
                    res => res
                );

				var layoutState = sectionCtx.ReportState;
				// The first section starts at 0. If the previous section ended with PageIndex 4,
				// this one starts at 5.
				var baseIndex = lastPage?.PageIndex + 1 ?? 0;
				// pageWidth is only assigned for fixed page - we don't need to slice pages in this case
				bool eraseHorSpacing = sectionCtx.FullPageSize.HasValue || sectionCtx.IsFplSection;
				// Null here reaches SliceAll as int.MaxValue, so the content is never cut
				// horizontally.
				int? pageSizeWidth = eraseHorSpacing ? (int?)sectionCtx.FullPageSize?.Width : null;
				//  only for fixed page AND AutoHeight==false we prepare it for slicing
				int? pageSizeHeight = (sectionCtx.AutoHeight && eraseHorSpacing) ? null : (int?)sectionCtx.FullPageSize?.Height;
				// Page order follows the Across layout setting, which selects PaginateN instead of
				// PaginateZ. This only applies when the report is a Report component.
				return content.Paginate(pageSizeWidth, pageSizeHeight, (pageIndex, sliceIndex, res) =>
				{
					// The count rises once per produced page, as the lazy sequence is enumerated,
					// not when Paginate is called.
					layoutState.IncrementPageCount();
					return new PaginateResult(L2.IsEmpty(res) ? L2.EmptyPage : res, pageIndex, sliceIndex) { Context = sectionCtx };
				}, sectionCtx.Report is QuaveRen.Rendering.Components.Report arReport && arReport.Definition.LayoutOrder == QuaveRen.PageReportModel.PagesLayoutOrder.Across, baseIndex);
			});

			// Collation only happens with more than one theme. ToList makes both the collated and
			// the plain pass share one set of PaginateResult objects, so sections are laid out
			// once.
			var isDocumentMapSupported = context.ReportState.ThemeCount > 1;
			IEnumerable<ILayoutPage> collated = null;
			if (isDocumentMapSupported)
			{
				pages = pages.ToList();
				collated = Collator.Collate(pages, context.ReportState.CollateBy, context.ReportState.ThemeCount)
					.SelectWithPrevNext((prev, page, next) =>
					{
						// A page is first or last in its section when its neighbour in the
						// sequence belongs to a different report section, or when there is no
						// neighbour.
						var first = ((prev?.Context.ReportSection) != page.Context.ReportSection);
						var last = (next == null || page.Context.ReportSection != next.Context.ReportSection);
						return PageGenerator.CreatePage(
							page.Context, 
							GetPageOffset(page), 
							page, 
							next == null, 
							first, 
							last, 
							limit,
							false);
					});

				if(limit > 0)
					collated = collated.TakeWhile(p => p.PageNumber <= limit);
            }


			var paginated = pages.SelectWithPrevNext((prev, page, next) =>
			{
				var first = ((prev?.Context.ReportSection) != page.Context.ReportSection);
				var last = (next == null || page.Context.ReportSection != next.Context.ReportSection);
				return PageGenerator.CreatePage(page.Context,
					GetPageOffset(page),
					page, 
					next == null, 
					first, 
					last, 
					limit,
					true);
			});

			// TakeWhile stops at the first page beyond the limit. For example, a limit of 3 yields
			// pages 1 to 3.
			if(limit > 0)
				paginated = paginated.TakeWhile(p => p.PageNumber <= limit);

			// if collated is not null - use it, but force generation of the plain pages first (document map needs generated pages)
			if (collated != null)
				paginated.ToList();

			// When collated pages exist, the plain sequence was enumerated above only for its side
			// effects, and the collated sequence is returned.
			return collated ?? paginated;
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Pages that are neither fixed-size nor in a fixed-page-layout section sit at the origin.
		/// Otherwise the context margins are used, and a negative coordinate is replaced by the
		/// matching FplMargins value in twips when that exists. For example, LeftMargin -1,
		/// TopMargin 360 and a left FplMargin of 0.5 inch give (720, 360). If both margins are 0 or
		/// less outside a fixed-page-layout section, the origin is returned.
		/// </summary>
		internal static Point<int> GetPageOffset(PaginateResult page)
		{
			var ctx = page.Context;
			bool fpl = ctx.FullPageSize != null || ctx.IsFplSection;
			if (!fpl)
				return Point<int>.Origin;

			var offset = new Point<int>(ctx.LeftMargin, ctx.TopMargin);
			if ((offset.X > 0 || offset.Y > 0 || ctx.IsFplSection) && fpl)
				return new Point<int>(page.FplMargins != null && offset.X < 0 ? (int)page.FplMargins.Left.ToTwips() : (int)offset.X, page.FplMargins != null && offset.Y < 0 ? (int)page.FplMargins.Top.ToTwips() : (int)offset.Y);

			return Point<int>.Origin;
		}

		/// <summary>
		/// The font and color keep their defaults unless the report is a Professional Report
		/// component.
		/// </summary>
		private sealed class ReportLayout : IReportLayoutExt
		{
			private readonly LayoutScope _context;

			public ReportLayout(LayoutScope context, LayoutInfo layoutInfo)
			{
				_context = context;
				MetadataDictionary = _context.ReportState.Metadata;
				EvaluationMessage = GetEvalMessage(layoutInfo);

				var report = layoutInfo.Report;
				if (report.LicenseLevel == LicenseLevel.Professional
					&& (report is QuaveRen.Rendering.Components.Report arReport))
				{
					EvaluationMessageFont = arReport.CustomEvaluationMessageFont;
					EvaluationMessageColor = arReport.CustomEvaluationMessageColor;
				}
			}

			public void Dispose()
			{
				// The report state belongs to the scope shared by every Pages enumeration, so no
				// page should be read after this.
				_context.ReportState.Dispose();
			}

			public IEnumerable<ILayoutPage> Pages => LayoutEngine.BuildPages(_context);

			public IEnumerable<ILayoutPage> PagesLimited(int limit) => LayoutEngine.BuildPages(_context, limit);

			public IMetadataDictionary MetadataDictionary { get; private set; }
			public string EvaluationMessage { get; private set; }
			public FontInfo EvaluationMessageFont { get; private set; }
			public Color EvaluationMessageColor { get; private set; }
		}

		#endregion
	}

	/// <summary>
	/// Holds the page margins of a fixed-page-layout range. GetPageOffset reads them, converted to
	/// twips, in place of negative context margins.
	/// </summary>
	internal sealed class Margins
	{
		public Length Left;
		public Length Top;
		public Length Right;
		public Length Bottom;
	}

	internal sealed class PaginateResult
	{
        public readonly L2.PageResult<IFragment> PageResult;
        public readonly int PageIndex;
        public readonly int PageSliceIndex;
		/// <summary>
		/// Equals PageIndex unless the instance was made by WithTheme.
		/// </summary>
		public int OriginalPageIndex { get; private set; }
		public int ThemeIndex { get; private set; }
		public Margins FplMargins { get; }
        public LayoutScope Context;

        public PaginateResult(L2.PageResult<IFragment> pageResult, int pageIndex, int pageSliceIndex)
		{
			PageResult = pageResult;
			PageIndex = pageIndex;
			OriginalPageIndex = pageIndex;
			PageSliceIndex = pageSliceIndex;

			// GroupIndex comes from the first fixed-page-layout range found in the body, and is 0
			// when there is none.
			var ranges = ResolveFplRange(PageResult.Body.Body);
			GroupIndex = ranges == null ? 0 : ranges.GroupIndex;

			// FplMargins stays null unless the range also implements the internal interface and
			// has a page.
			var page = (ranges as IFixedPageLayoutRangeInternal)?.Page;
			if(page != null)
			{
				FplMargins = new Margins
				{
					Left = page.LeftMargin,
					Top = page.TopMargin,
					Right = page.RightMargin,
					Bottom = page.BottomMargin
				};
			}
		}

		/// <summary>
		/// Keeps the page result and slice but renumbers it. The current PageIndex is recorded as
		/// the original index, and the context is carried over.
		/// </summary>
		public PaginateResult WithTheme(int pageIndex, int themeIndex)
		{
			return new PaginateResult(PageResult, pageIndex, PageSliceIndex) { ThemeIndex = themeIndex, OriginalPageIndex = PageIndex, Context = Context };
		}

		public int GroupIndex { get; private set; }
		public int PageNumber { get { return PageIndex + 1; } }

		/// <summary>
		/// Searches depth-first: first the fragment's own item, then composite children in order
		/// (returning the first match), then a wrapper's content.
		/// </summary>
		private static IFixedPageLayoutRange ResolveFplRange(IFragment fragment)
		{
			if (fragment.Item is IFixedPageLayoutRange fpl)
				return fpl;

			if (fragment is ICompositeFragment composite)
				return composite.Content.Select<IFragment, IFixedPageLayoutRange>(ResolveFplRange).FirstOrDefault(t => t != null);

			if (fragment is IFragmentWrapper wrapper)
				return ResolveFplRange(wrapper.Content);

			return null;
		}
	}

	internal static class LayoutExtensions
	{
		/// <summary>
		/// The outer layout is cut by height into bands, and each band is cut by width into pages.
		/// nOrder decides how that grid is flattened.
		/// </summary>
		public static IEnumerable<TR> Paginate<TI, TR>(this LFunc<LFunc<TI>> layout, int? pageWidth, int? pageHeight, Func<int, int, TI, TR> makeResult, bool nOrder = false, int startPageIndex = 0)
		{
			// make 2-dimensional mapping of pages, and project it to linear form
			return nOrder ?
				PaginateN(layout, pageWidth, pageHeight, startPageIndex, makeResult) :
				PaginateZ(layout, pageWidth, pageHeight, startPageIndex, makeResult);
		}

		private static IEnumerable<TR> PaginateZ<TI, TR>(this LFunc<LFunc<TI>> layout, int? pageWidth, int? pageHeight, int startPageIndex, Func<int, int, TI, TR> makeResult)
		{
			// pageIndex is captured and incremented across all bands, while sliceIndex restarts in
			// each band. For example, 2 bands of 3 slices starting at 5 give indices 5 to 10 and
			// slices 0,1,2,0,1,2.
			var pageIndex = startPageIndex;
			return layout.SliceAll(pageHeight ?? int.MaxValue, startPageIndex)
				.SelectMany(band => band.SliceAll(pageWidth ?? int.MaxValue, startPageIndex)
					.Select((page, sliceIndex) => makeResult(pageIndex++, sliceIndex, page)));
		}

		private static IEnumerable<TR> PaginateN<TI, TR>(this LFunc<LFunc<TI>> layout, int? pageWidth, int? pageHeight, int startPageIndex, Func<int, int, TI, TR> makeResult)
		{
			// Each band's slices are combined through SelectManyTransposed, and every result gets
			// slice index 0 and consecutive page indices from startPageIndex.
			return layout.SliceAll(pageHeight ?? int.MaxValue, startPageIndex)
				.Select(band => band.SliceAll(pageWidth ?? int.MaxValue, startPageIndex))
				.SelectManyTransposed()
				.Select((item, idx) => makeResult(startPageIndex + idx, 0, item));
		}

        public static IEnumerable<TI> SliceAll<TI>(this LFunc<TI> content, int pageSize, int startPageIndex = 0)
		{
            // Null content still yields one default element, so absent content produces a single
            // empty item instead of none.
            if (content == null)
                return new List<TI> { default(TI) };
            return new SliceIterator<TI>(content, pageSize, startPageIndex);
        }

        /// <summary>
        /// The iterator is its own enumerable, so it can be enumerated only once. Reset throws, and
        /// Dispose clears the content so MoveNext then returns false.
        /// </summary>
        private class SliceIterator<TI> : IEnumerator<TI>, IEnumerable<TI>
        {
            public SliceIterator(LFunc<TI> content, int pageSize, int startPageIndex)
            {
                _content = content;
                _pageSize = pageSize;
                _pageIndex = startPageIndex;
            }

            public void Dispose()
            {
                _content = null;
            }

            public bool MoveNext()
            {
                if (_content == null)
                    return false;


				// After a section ending in PageBreakEven or PageBreakOdd, a default item pads the
				// page number to the required parity. For example, with _pageIndex 4 after
				// PageBreakEven, page 5 is blank and page 6 gets the content.
				if((_endSection == EndSection.PageBreakEven && (_pageIndex + 1)%2 == 1) ||
					(_endSection == EndSection.PageBreakOdd && (_pageIndex + 1)%2 == 0))
				{
					Current = default(TI);
					_pageIndex++;
					return true;

				}

				// Each call lays out one page of the given size. The returned Tail holds the rest,
				// and a null Tail ends the iteration on the next call.
				var res = _content(_pageSize);
                if (res.IsFailed)
                    throw new Exception("Failed to complete layout on page " + (_pageIndex + 1));

                Current = res.Body;
                _content = res.Tail;
                _endSection = res.EndSection;
                _pageIndex++;
                return true;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public TI Current { get; private set; }

            object System.Collections.IEnumerator.Current { get { return Current; } }

            public IEnumerator<TI> GetEnumerator()
            {
                return this;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            private LFunc<TI> _content;
            private readonly int _pageSize;
            private int _pageIndex;
			private EndSection _endSection;
        }
    }
}
