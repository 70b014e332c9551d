/*
 * Lays out report bodies, page sections and subreports. A subreport becomes a lazily built
 * vertical stack of its report sections with page breaks between them, each section laid out
 * through BodyLayout in its own section scope. BodyLayout either spreads the body over columns or
 * puts its items on a single canvas. A private bookmark service forwards a subreport's bookmark
 * lookups to the parent report.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Layout;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class ReportImpl
	{
		public static LFunc<LFunc<IFragment>> BodyLayout(this LayoutScope context, IBody body, object item, Size<int> contentSize, Size<int>? size, bool consumeWhiteSpace, bool? isInFpl = null)
		{
			// Columns apply only when Columns exceeds one and an outer size is given; the column
			// size comes from the outer width, count and spacing, and is used both for the column
			// scope and by Mcl.Cols.
			if ((body.Columns > 1) && (size.HasValue))
			{
				var columnsCount = body.Columns;
				var columnsSpacing = body.ColumnSpacing.ToLayoutUnits();
				var columnSize = Mcl.CalculateColumnSize(columnsCount, columnsSpacing, size.Value.Width);
				var columnContext = context.EnterColumnContext(columnSize).EnterBodyContext(isInFpl);
				var columnsLayout = body.ReportItems.Canvas(columnContext, item, contentSize.Width, contentSize.Height);
				return Mcl.Cols(columnsLayout, columnsCount, columnsSpacing, columnSize, item);
			}
			var bodyContext = context.EnterBodyContext(isInFpl);
			// A body whose first item is a FixedPage always auto-sizes, even without automatic
			// height or galley mode.
			var fpl = body.ReportItems.FirstOrDefault() is FixedPage;
			return body.ReportItems.Canvas(
					bodyContext,
					new ReportCanvasLayout.CanvasConfig(item)
					{
						AutoSize = bodyContext.AutoHeight || bodyContext.GalleyMode || fpl,
						CanGrow = true,
						CanShrink = true,
						Width = contentSize.Width,
						Height = contentSize.Height,
						ConsumeWhiteSpace = consumeWhiteSpace,
					});
		}

		public static LFunc<LFunc<IFragment>> PageSectionLayout(this LayoutScope context, IPageSection section, int pageWidth)
		{
			int height = section.Height.ToLayoutUnits();
			// The canvas may neither shrink nor grow, so it keeps the section's set height.
			var canvasHeight = section.Canvas(context, pageWidth, height, false, false, false);

			return L2.Arrange(
				(space) =>
				{
					var sectionResult = canvasHeight(space);
					if (sectionResult.IsFailed)
					{
						return sectionResult;
					}

					// A failed result passes through unchanged; otherwise the height is capped by
					// the space, so a 100-unit section offered 80 units reports 80.
					return LResult.Complete(Math.Min(space, height), sectionResult.Body, EndSection.None);
				}, context.IsFpl);
		}

		public static LFunc<LFunc<IFragment>> SubreportLayout(this LayoutScope context, ISubreport subreport, int width, int height)
		{
			// A processing error, or no rows with a non-empty no-rows text, replaces the whole
			// subreport with that text box at the given size.
			if (subreport.ProcessedWithError)
			{
				return context.ComposeLayout(subreport.ErrorTextBox, width, height);
			}
			else if(!string.IsNullOrEmpty(subreport.NoRowsTextBox?.ContentValue) && subreport.NoRows)
			{
				return context.ComposeLayout(subreport.NoRowsTextBox, width, height);
			}

			var report = subreport.Report;
			var childBookmarkService = report.GetService<IServiceContainer>();
			var currentBookmarkService = context.Report.GetService<IServiceContainer>();
			// A subreport with its own service container gets a bookmark service that forwards to
			// the parent report.
			if (!ReferenceEquals(childBookmarkService, currentBookmarkService))
			{
				childBookmarkService.ReplaceService<IBookmarkService>(new SubreportBookmarkService(context.Report));
			}

			return L2.VerticalStack((
					((ReportBase)subreport.Report).ReportSections.Select(
						(ReportSectionBase section) =>
						{
							var sectionWidth = section.Width.ToLayoutUnits();
							var sectionHeight = section.Body.Height.ToLayoutUnits();
							var minBodySize = LayoutScope.GetMinimalBodySize(section.Body);
							// When IsFpl is set, a subreport smaller than the section's minimal
							// body size in either direction throws.
							if (context.IsFpl)
							{
								if (width < minBodySize.Width || height < minBodySize.Height)
								{
									throw LayoutException.SubreportTooSmall(subreport.Name, report.Name);
								}
							}

							Size<int> reportSectionBodySize;
							bool containsFixedPage = section.IsFixedPage();
							IFixedPage fixedPage;
							// A fixed page takes its size from the scope; otherwise the size is at
							// least the section width and minimal body height, e.g. section width
							// 500 and subreport width 600 give 600.
							if (containsFixedPage)
							{
								var fixedPageItem = section.Body?.ReportItems?.FirstOrDefault(x => x is IFixedPage);
								fixedPage = fixedPageItem as IFixedPage;
								if (fixedPage != null)
								{
									reportSectionBodySize = context.GetSize(fixedPage);
								}
								else
								{
									// NOTE: Should be never happen. But if so, let's make something with this section.
									reportSectionBodySize = new Size<int>(Math.Max(sectionWidth, width), Math.Max(minBodySize.Height, height));
								}
							}
							else
							{
								// NOTE: reportSectionBodySize will apply to a main container (body container) of report section.
								// We have to ensure that width  and height of a report section is at least as big as size of body,
								// but they could be bigger as well.
								reportSectionBodySize = new Size<int>(Math.Max(sectionWidth, width), Math.Max(minBodySize.Height, height));
							}

							// NOTE: bodySize will be applied to a real body. It uses in lists and tables.
							Size<int> bodySize = section.Body.Columns > 1
									? new Size<int>(sectionWidth, sectionHeight)
									: reportSectionBodySize;

							// When IsFpl is set and the section has a fixed page, a page area
							// (section size minus margins) larger than the subreport replaces the
							// section with a covering text box holding a localized message, or the
							// built-in resource text if no localization service gives one.
							if (context.IsFpl && containsFixedPage)
							{
								var marginsHorizontal = section.Width - (section.Page.LeftMargin + section.Page.RightMargin);
								var marginsVertical = section.Body.Height - (section.Page.TopMargin + section.Page.BottomMargin);
								if (marginsHorizontal.ToLayoutUnits() > width || marginsVertical.ToLayoutUnits() > height)
								{
									string messageValue = string.Format(context.Report.GetService<ILocalizedTextService>()?.GetLocalizedText("FplSubreportInvalidSize")
											?? Resources.FplSubreportInvalidSize
											, marginsHorizontal
											, marginsVertical);
									var errorTextbox = (subreport as IReportItemInternal).CreateCoveringTextBox(messageValue);
									return context.ComposeLayout(errorTextbox, width, height);
								}
							}

							var body = new ReportBodyContainer(section.Body);
							return context.EnterSection(section)
								.BodyLayout(section.Body, body, bodySize, reportSectionBodySize, report.ConsumeContainerWhitespace, containsFixedPage);
						}).ToLazyList()).ApplyPageBreak(PageBreakLocation.Between, EndSection.PageBreak),
						subreport);
		}
		/// <summary>
		/// The parent's bookmark service is fetched on first use and cached; without one, lookups
		/// return null.
		/// </summary>
		private sealed class SubreportBookmarkService : IBookmarkService
		{
			private readonly IReport _parentReport;
			private IBookmarkService _bookmarkService;
			private IBookmarkService BookmarkService => _bookmarkService ?? (_bookmarkService = _parentReport.GetService<IBookmarkService>());

			public SubreportBookmarkService(IReport parentReport)
			{
				if (parentReport == null)
				{
					throw new ArgumentException(nameof(parentReport));
				}

				_parentReport = parentReport;
			}

			public int? ResolvePageNumber(String bookmark)
			{
				return BookmarkService?.ResolvePageNumber(bookmark);
			}
		}
	}
}
