/*
 * Builds one laid-out page from a paginated fragment. It works out header, body and footer sizes
 * and the margins, creates the page object, and turns each fragment tree into a nested tree of
 * layout areas. It then hands the page to the scope for processing and, on the last page, marks
 * the report state completed. Control enters through the static CreatePage, which makes a fresh
 * instance per page, so the two instance fields live for one page only. CreateLayoutArea is the
 * recursive core: it unwraps arrangement wrappers, enters report sections, binds items to a
 * rendering context when needed, and dispatches to the grid, canvas, stack, clip or composite
 * handlers.
 */
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
using GrapeCity.QuaveRen.Expressions;
namespace GrapeCity.QuaveRen.Layout
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Layout.Internal;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
	using GrapeCity.QuaveRen.FormattedText;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Layout;
	using L2;

	internal sealed class PageGenerator
	{
		/// <summary>
		/// First region flagged as a new section that is met while laying out this page's body;
		/// once it is set, the header and footer are built under its report-section context.
		/// </summary>
		private ISectionRegion _firstBodySection;
		/// <summary>
		/// Copied from Create's argument; when false, entering a new section leaves the section
		/// page ranges untouched.
		/// </summary>
		private bool IsUpdatePageNumber;

		public static ILayoutPage CreatePage(LayoutScope context, Point<int> loc, PaginateResult pageFragment, bool isLastPage, bool isFirstInReportSection, bool isLastInReportSection, int limit = 0, bool isUpdatePageNumber = true)
		{
			// A new instance per call keeps the first-section and page-number state from carrying
			// over between pages.
			return new PageGenerator().Create(context, loc, pageFragment, isLastPage, isFirstInReportSection, isLastInReportSection, limit, isUpdatePageNumber);
		}

		public PageGenerator()
		{
		}

		private ILayoutPage Create(LayoutScope context, Point<int> loc, PaginateResult pageFragment, bool isLastPage, bool isFirstInReportSection, bool isLastInReportSection, int limit = 0, bool isUpdatePageNumber = true)
		{
			IsUpdatePageNumber = isUpdatePageNumber;
			var pageIndex = pageFragment.PageIndex;
			var page = pageFragment.PageResult;
			var reportSection = context.ReportSection;
			var galleyMode = context.GalleyMode;
			// Each band decides for itself whether it appears, from the page's position in the
			// report section.
			var printHeader = reportSection.Page.PageHeader.PrintOnPage(isFirstInReportSection, isLastInReportSection);
			var printFooter = reportSection.Page.PageFooter.PrintOnPage(isFirstInReportSection, isLastInReportSection);

			var headerSize = Size<int>.Empty;
			var footerSize = Size<int>.Empty;
			// FPL sections always use the fragment's own body size; other sections prefer a
			// runtime size held by the scope.
			var bodySize = context.IsFplSection
				? page.Body.Body.Size
				: context.RuntimeBodySize ?? page.Body.Body.Size;

			if (context.RuntimeHeaderSize.HasValue)
			{
				headerSize = context.RuntimeHeaderSize.Value;
			}
			else if (page.Header != null)
			{
				// In galley mode the header takes the body's width but keeps its own height.
				headerSize =
						galleyMode ? new Size<int>(page.Body.Body.Size.Width, page.Header.Body.Size.Height) :
						page.Header.Body.Size;
			}
			if (context.RuntimeFooterSize.HasValue)
			{
				footerSize = context.RuntimeFooterSize.Value;
			}
			else if (page.Footer != null)
			{
				footerSize =
						galleyMode ? new Size<int>(page.Body.Body.Size.Width, page.Footer.Body.Size.Height) :
						page.Footer.Body.Size;
			}

			// Outside galley mode, a header that exists but is suppressed gives its height to the
			// body; for example, body 10000 plus header 1000 gives 11000.
			if (page.Header != null && !printHeader && !galleyMode)
			{
				bodySize = new Size<int>(bodySize.Width, bodySize.Height + headerSize.Height);
			}
			if (page.Footer != null && !printFooter && !galleyMode)
			{
				bodySize = new Size<int>(bodySize.Width, bodySize.Height + footerSize.Height);
			}

			// A negative scope margin counts as unset, so the FPL margins are converted to twips,
			// or 0 is used when there are none.
			var leftMargin = context.LeftMargin >= 0 ? context.LeftMargin : (int)(pageFragment.FplMargins?.Left.ToTwips() ?? 0f);
			var topMargin = context.TopMargin >= 0 ? context.TopMargin : (int)(pageFragment.FplMargins?.Top.ToTwips() ?? 0f);
			var rightMargin = context.RightMargin >= 0 ? context.RightMargin : (int)(pageFragment.FplMargins?.Right.ToTwips() ?? 0f);
			var bottomMargin = context.BottomMargin >= 0 ? context.BottomMargin : (int)(pageFragment.FplMargins?.Bottom.ToTwips() ?? 0f);

			var fullPageSize = context.FullPageSize ?? new Size<int>(pageFragment.PageResult.Width, pageFragment.PageResult.Height);

			if (galleyMode)
			{
				// Galley mode shrinks the page height by a suppressed band instead of growing the
				// body.
				if (page.Header != null && !printHeader)
					fullPageSize = new Size<int>(fullPageSize.Width, fullPageSize.Height - headerSize.Height);
				if (page.Footer != null && !printFooter)
					fullPageSize = new Size<int>(fullPageSize.Width, fullPageSize.Height - footerSize.Height);
			}
			else if (context.AutoHeight && !context.IsFplSection)
			{
				// restore height because it's reused for all pages
				bodySize.Height = page.Body.Body.Size.Height; 
				fullPageSize.Height = pageFragment.PageResult.Height;
			}

			// The page size is the content size with all four margins added around it.
			var layoutPage = new LayoutPage(
			new SizeF(fullPageSize.Width + leftMargin + rightMargin, fullPageSize.Height + topMargin + bottomMargin),
			pageFragment.OriginalPageIndex,
			pageIndex,
			pageFragment.GroupIndex,
			pageFragment.ThemeIndex,
			leftMargin,
			topMargin,
			rightMargin,
			bottomMargin,
			isLastPage);

			// The scope is switched to this page before any section is built, because
			// CreatePageSection reads CurrentPage from it.
			context = context.CreatePageContext(layoutPage);

			var contentOffset = loc;
			// Outside galley mode, an existing header still pushes the body content down even when
			// it is suppressed. The body area itself starts at loc because the header size is
			// zeroed below.
			if (printHeader || (page.Header != null && !galleyMode))
				contentOffset = loc.Offset(0, headerSize.Height);
			// Suppressed bands are zeroed only after the content offset is taken, so the body and
			// footer positions ignore them.
			if (!printHeader)
			{
				headerSize = Size<int>.Empty;
			}
			if (!printFooter)
			{
				footerSize = Size<int>.Empty;
			}

			var headerLocation = loc;
			var bodyAreaBounds = loc.Offset(0, headerSize.Height);
			// The footer sits below the header and body; with a header of 1000 and a body of 11000
			// it starts at loc.Y + 12000.
			var footerLocation = loc.Offset(0, bodySize.Height + headerSize.Height);

			// The body is built before the header and footer so that ProcessSection can record
			// _firstBodySection during the body traversal.
			var bodySection = CreatePageSection(
				context.InPageSection(LayoutPageSectionType.SectionBody),
				new Rect<int>(bodyAreaBounds, bodySize),
				contentOffset,
				page.Body.Body);

			if (this._firstBodySection != null)
				context = context.CreateReportSectionContext(this._firstBodySection);

			ILayoutSection headerSection = null;
			ILayoutSection footerSection = null;
			if (printHeader && page.Header != null)
			{
				headerSection = CreatePageSection(
				context.InPageSection(LayoutPageSectionType.SectionHeader),
				new Rect<int>(headerLocation, headerSize),
				headerLocation,
				page.Header.Body);
			}
			if (printFooter && page.Footer != null)
			{
				footerSection = CreatePageSection(
				context.InPageSection(LayoutPageSectionType.SectionFooter),
				new Rect<int>(footerLocation, footerSize),
				footerLocation,
				page.Footer.Body);
			}

			// The array always holds three entries, in header, body, footer order; a band that is
			// not printed is null.
			layoutPage.SetSections(new[] { headerSection, bodySection, footerSection });

			if (context.DeviceCaps.SupportsInteractivity)
			{
				BookmarkMapBuilder.Build(context.ReportState.Metadata, layoutPage);
			}

			// The flag is true when limit is 0 or the page number does not exceed it; for example,
			// limit 5 on page 6 gives false.
			context.ProcessPage(layoutPage, limit == 0 || !(limit < layoutPage.PageNumber));

			// Only the last page builds the TOC in interactive mode, sets IsCompleted and raises
			// the finish notification.
			if (isLastPage)
			{
				if (context.IsInteractive)
				{
					TocBuilder.Build(context.Report, context.ReportState.Metadata);
				}
				context.ReportState.IsCompleted = true;
				context.OnFinished();
			}

			return layoutPage;
		}

		private ILayoutSection CreatePageSection(
			LayoutScope context,
			Rect<int> bounds,
			Point<int> contentLocation,
			IFragment content)
		{
			var section = new LayoutSection(context.CurrentPage, bounds, context.Report, context.PageSection, context.ReportSection);

			// The section is the parent of its top-level areas and no size is passed, so their
			// sizes come from the fragments.
			var areas = CreateLayoutArea(context, contentLocation, null, section, content);
			section.SetChildren(areas);

			return section;
		}

		/// <summary>
		/// Recursively converts a fragment into layout areas placed at location, with areaSize
		/// overriding the fragment's own size when it is given.
		/// </summary>
		private IEnumerable<ILayoutArea> CreateLayoutArea(
			LayoutScope context,
			Point<int> location,
			Size<int>? areaSize,
			ILayoutArea parent,
			IFragment content,
			IEnumerable<ILayoutArea> columnItems = null)
		{
			// A skipped fragment yields a zero-size area only when its item is a report item, so
			// that item still appears in the tree.
			if (content is EmptyFragment) // skipped
			{
				if (content.Item is IReportItem reportItem)
                {
					return new[] { LayoutArea.New(new Rect<int>(), new SimpleContentRange(reportItem), parent, Arrangement2.None) };
				}

				return Enumerable.Empty<ILayoutArea>();
			}

			if(context.PageSection == LayoutPageSectionType.SectionFooter || context.PageSection == LayoutPageSectionType.SectionBody) // Areas overlap footer
			{
			// Control exceeds footer height
				if (areaSize == null)
				{
					// With no explicit size, the area is cut to what remains of the parent; a
					// parent spanning 0–5000 with X at 4000 and content 2000 wide gives a width of
					// 1000.
					float width = (parent.Left + parent.Width) - location.X;
					float minWidth = Math.Min(width, content.Size.Width);
					float height = (parent.Top + parent.Height) - location.Y;
					float minHeight = Math.Min(height, content.Size.Height);
					areaSize = new Size<int>((int)minWidth, (int)minHeight);
				}
			}

			var arrangement = content.Arrangement;
			var innerFragment = content;
			// Nested arrangement wrappers are peeled off and the innermost arrangement wins.
			while (innerFragment is ArrangedFragment af)
			{
				arrangement = af.Arrangement;
				innerFragment = af.Content;
			}

			// The section is entered before binding, so any rendering context created below uses
			// that section's scope.
			context = ProcessSection(context, innerFragment);

			if (innerFragment is TextFragment text)                // Text
				innerFragment = BindToLayoutContext(context, text, parent, columnItems);

			// A fragment that is already a LayoutArea is reused and changed in place rather than
			// copied.
			if (innerFragment is LayoutArea area)
			{
				area.Location = location;
				area.Size = areaSize ?? innerFragment.Size;
				area.Arrangement = arrangement;
				area.Parent = parent;
				if (context.DeviceCaps.SupportsInteractivity)
				{
					InteractivityBuilder.FillInteractivityMap(context.TextMetricsProvider, area, context.DeviceCaps.SupportsInteractiveSorting);
				}
				return new[] { area };
			}
			else if (innerFragment is GridFragment grid)
			{
				return CreateGrid(context, parent, location, areaSize, grid, arrangement);
			}
			else
			{
				var size = areaSize ?? innerFragment.Size;
				var areaBounds = new Rect<int>(location, size);
				var contents = CreateContentRange(context, innerFragment, parent);

				// Line items get their bounds narrowed to the visible part of the drawn line.
				if (contents?.Owner is ILine line) //Fix clipping/scaling
				{
					areaBounds = FitToLineBounds(line, areaBounds, line.Size(), (IStaticContentRange)contents);
				}

				area = LayoutArea.New(areaBounds, contents, parent, arrangement);

				if (area.ReportItem != null)
				{
					if (context.DeviceCaps.SupportsInteractivity)
					{
						InteractivityBuilder.FillInteractivityMap(context.TextMetricsProvider, area, context.DeviceCaps.SupportsInteractiveSorting);
					}

					// Child fragments are laid out under a report item's area only when the item
					// asks for them.
					if (area.ReportItem.RequireChildrenEnumeration())
					{
						var areas = CreateChildAreas(context, area, location, innerFragment);
						area.SetChildren(areas);
					}

					return new[] { area };
				}

				// Fragments without a report item add no level of their own; their children attach
				// directly to the outer parent.
				return CreateChildAreas(context, parent, location, innerFragment);
			}
		}

		private LayoutScope ProcessSection(LayoutScope context, IFragment fragment)
		{
			var layout = fragment.Item as IFixedPageLayoutRange;
			// For an FPL range the region is the owner page's content at the range's group index;
			// otherwise it is the fragment's item, if that item is a region.
			var section = layout == null ? fragment.Item as ISectionRegion : ((IFixedPage) layout.Owner).Contents[layout.GroupIndex];
			return ProcessSection(context, section);
		}

		private LayoutScope ProcessSection(LayoutScope context, ISectionRegion section)
		{
			// Only regions flagged NewSection change the scope; others return it unchanged.
			if (section != null && section.NewSection)
			{
				if (this.IsUpdatePageNumber)
					context.ReportSections.UpdatePageRange(section, context.CurrentPage.PageNumber);

				context = context.CreateReportSectionContext(section);

				if (this._firstBodySection == null)
					this._firstBodySection = section;

				// A recorded region that is a report item is replaced by the first later region
				// that is not one.
				if (this._firstBodySection is IReportItem && !(section is IReportItem)) // Situation where isolated by FPL report items
					this._firstBodySection = section;
			}

			return context;
		}

		private static TextFragment BindToLayoutContext(LayoutScope context, TextFragment fragment, ILayoutArea parentArea, IEnumerable<ILayoutArea> columnItems = null)
		{
			if (fragment?.Owner is ITextItem textItem)
			{
				switch (textItem)
				{
					// When the TOC list above the parent area differs from the one above the
					// fragment, the text is re-bound to the entry at the TOC item's index in the
					// current list.
					case ITocItem toc:
						var tocList = parentArea.Parent.ReportItem as ITocList;

						if (fragment.Parent != null)
						{
							ITocList refactorList = (ITocList)fragment.Parent.Parent.ReportItem;
							if (tocList != refactorList)
							{
								var item = tocList.Contents.Skip(toc.Index).First().ReportItems.First();
								return fragment.Fork((ITextItem)item);
							}
						}
						return fragment;

				}

				// Items without the internal interface cannot be forked and are returned
				// unchanged.
				var internalItem = textItem as IReportItemInternal;
				if (internalItem == null)
					return fragment;
				// text boxes with special characteristics are always bound to the rendering context
				if ((!(textItem is ITextBox textBox) || textBox.Characteristics == ItemCharacteristics.None) && internalItem.Program.RequiresRenderingServices == false)
					return fragment;

				// Forking gives the item a rendering context that holds the parent area and any
				// grid column items.
				var context2 = MakeRenderingContext(context, parentArea, columnItems);
				return fragment.Fork((ITextItem)internalItem.Fork(context2));
			}

			return fragment;
		}

		private static RenderingContext MakeRenderingContext(LayoutScope context, ILayoutArea parentArea, IEnumerable<ILayoutArea> columnItems = null)
        {
			// The cast requires CurrentPage to be a LayoutPage; the theme index is taken from it.
			LayoutPage pageInfo = (LayoutPage)context.CurrentPage;
			return new RenderingContext(context.PageInfo, pageInfo.ThemeIndex, parentArea, columnItems);
        }


		private static IContentRange CreateContentRange(LayoutScope context, IFragment content, ILayoutArea parentArea)
		{
			// The range is looked for on the fragment, then on its item; failing both, a report
			// item is wrapped in a SimpleContentRange.
			IContentRange areaContent = (content as IContentRange) ?? (content.Item as IContentRange);

			if (areaContent == null)
				areaContent = (content.Item as IReportItem) is IReportItem reportItem ? new SimpleContentRange(reportItem) : null;

			// A split range is told which page it is now being placed on.
			if (content.Item is ISplittedContentRange splittedContentRange && parentArea.Page != null)
			{
				splittedContentRange.CurrentPageNumber = parentArea.Page.PageNumber;
			}

			if (areaContent == null || areaContent is ITextContentRange)
				return areaContent;

			if (!(areaContent.Owner is IReportItemInternal ri))
				return areaContent;

			// The owner is forked with a rendering context when it needs rendering services or is
			// a custom item adapter, and the range is then rebuilt around the fork.
			if (ri.RequiresRenderingServices || areaContent.Owner is CustomReportItemAdapter)
			{
				var context2 = MakeRenderingContext(context, parentArea);
				var area = ri.Fork(context2);
				return ForkContentRange(areaContent, area);
			}

			return areaContent;
		}

		private static IContentRange ForkContentRange(IContentRange source, IReportItem item)
		{
			// The first matching type wins, so the checks run from the most specific range kind to
			// the general fallback.
			if (source is ICustomContentRange customRange)
                return customRange.Fork((ICustomReportItem)item);

			if (source is FormattedTextContentRange formattedRange)
				return formattedRange;

			if (source is IStaticContentRange staticRange)
                return new StaticContentRange((IReportItem)item, staticRange);

			if (source is IFixedPageLayoutRangeInternal fragment)
                return new FplImpl.ContentRange((IReportItem)item, fragment.GroupIndex, fragment.Page);

			return (item as IContentRange) ?? new SimpleContentRange((IReportItem)item);
		}

		private IEnumerable<ILayoutArea> CreateChildAreas(LayoutScope context, ILayoutArea parent, Point<int> location, IFragment fragment)
		{
			// Canvas and stack place their children themselves; a composite places all of its
			// children at the same location.
			if (fragment is CanvasFragment canvas)                 // Canvas
			{
				return CreateCanvasAreas(context, parent, location, canvas);
			}
			else if (fragment is StackFragment stack)              // Stack
			{
				return CreateStackAreas(context, parent, location, stack);
			}
			else if (fragment is ClipFragment clip)                // Clip
			{
				// The clip's size is passed explicitly, which skips the parent-based cut in
				// CreateLayoutArea.
				var areaSize = new Size<int>(clip.Width, clip.Height);
				return CreateLayoutArea(context, location, areaSize, parent, clip.Content);
			}
			else if (fragment is ICompositeFragment comp)          // ICompositeFragment left as last
			{
				return comp.Content.SelectMany(c => CreateLayoutArea(context, location, null, parent, c), (c, child) => child);
			}

			return Enumerable.Empty<ILayoutArea>();
		}

		private IEnumerable<ILayoutArea> CreateStackAreas(LayoutScope context, ILayoutArea parent, Point<int> location, StackFragment stack)
		{
			List<ILayoutArea> list = new List<ILayoutArea>();
			var loc = location;
			foreach (var item in stack.Content)
			{
				list.AddRange(CreateLayoutArea(context, loc, null, parent, item));
				// RowWise advances down by each child's height, otherwise right by its width;
				// heights 300 and 500 place children at offsets 0 and 300.
				loc = stack.Direction == StackType.RowWise ? loc.Offset(0, item.Height) : loc.Offset(item.Width, 0);
			}

			return list;
		}

		private IEnumerable<ILayoutArea> CreateCanvasAreas(LayoutScope context, ILayoutArea parent, Point<int> location, CanvasFragment canvas)
		{
			// Canvas item positions are relative to the canvas, so each one is shifted by the
			// canvas location.
			return canvas.Items
			.Select
			(
				canvasItem => new
				{
					canvasItem,
					loc = canvasItem.Position.Offset(location.ToSize())
				}
			)
			.SelectMany(a => CreateLayoutArea(context, a.loc, null, parent, a.canvasItem.Content), (a, child) => child);
		}

		private IEnumerable<ILayoutArea> CreateGrid(LayoutScope context, ILayoutArea parent, Point<int> location, Size<int>? areaSize, GridFragment grid, Arrangement2 arrangement)
		{
			var columns = grid.Columns;
			// A grid with no columns produces no areas at all.
			if (columns.Count == 0)
				return Enumerable.Empty<ILayoutArea>();
			var columnCount = columns.Count;
			var rowCount = grid.RowCount;

			var size = areaSize ?? grid.Size;
			var areaBounds = new Rect<int>(location, size);

			// The grid's own section is entered first, and each row's section is entered again
			// inside the row loop.
			context = ProcessSection(context, grid);
			var columnWidths = grid.Columns.Select(x => x.Size).ToArray();
			var areaContent = CreateContentRange(context, grid, parent);
			var lGrid = new LGrid(areaBounds, parent, rowCount, columnCount, arrangement, columnWidths) { ContentRange = areaContent };

			// Cells are stored row-major at c + r * columnCount; slots for skipped cells stay
			// null.
			var cells = new ICell[rowCount * columnCount];
			// Prefix sums of the row heights and column widths: heights 200 and 300 give offsets
			// 0, 200, 500, so rows[r] is the top of row r and rows[rowCount] is the total height.
			var rows = new int[rowCount + 1];
			var colMap = new int[columnCount + 1];
			for (int r = 1; r <= rowCount; r++)
				rows[r] = rows[r - 1] + grid.Heights[r - 1];

			for (int c = 1; c <= columnCount; c++)
				colMap[c] = colMap[c - 1] + grid.Columns[c - 1].Size;

			var lColumns = new LColumn[columnCount];
			for (int r = 0; r < rowCount; r++)
			{
				ISectionRegion section = grid.GetRowSection(r);
				context = ProcessSection(context, section);

				LRow lr = new LRow(areaBounds, lGrid, arrangement);
				var rowCells = new List<ICell>(columnCount);
				// The column array is created on row 0 and passed back each time, so each column
				// gathers its cells across all rows.
				lColumns = LayoutGridColumn(context, location, parent, arrangement, grid, r, columnCount, colMap, rows, cells, lGrid, areaBounds, lr, lColumns, rowCells);
				lr.SetCells(rowCells.ToArray());
			}

			lGrid.SetCells(cells);

			return new[] { lGrid };
		}

		/// <summary>
		/// Lays out one grid row cell by cell, filling the shared cells array, the row's list and
		/// the per-column collections.
		/// </summary>
		private LColumn[] LayoutGridColumn(LayoutScope context, Point<int> location, ILayoutArea parent, Arrangement2 arrangement, GridFragment grid, int r, int columnCount, int[] colMap, int[] rows, ICell[] cells, LGrid lGrid, Rect<int> areaBounds, LRow lr, LColumn[] lColumns, List<ICell> list)
		{
			for (int c = 0; c < columnCount; c++)
			{
				if (r == 0)
					lColumns[c] = new LColumn();

				var lColumn = lColumns[c];
				var cellInfo = grid.GetCell(r, c);
				// skip empty cell
				if (cellInfo == null || cellInfo.IsEmpty)
					continue;

				var loc = location.Offset(colMap[c], rows[r]);
				// Span sizes come from differences of the offset tables; column widths 100, 200,
				// 300 give colMap 0, 100, 300, 600, so a two-column span at c = 1 covers 600 − 100
				// = 500.
				var rowSpans = colMap[c + cellInfo.ColSpan] - colMap[c];
				var colSpans = rows[r + cellInfo.RowSpan] - rows[r];

				// AddCell
				var childSize = new Size<int>(rowSpans, colSpans);
				// The column is passed as columnItems so that text bound in this cell can see its
				// column's cells.
				var child = CreateLayoutArea(context, loc, childSize, lr, cellInfo.CellContent, lColumn).FirstOrDefault();

				int currentIndex = c + r * columnCount;
				// When no area comes back, a placeholder LCell still fills the grid slot and the
				// column but is not added to the row's list.
				if (child != null)
				{
					cells[currentIndex] = LGrid.NewCell(child, cellInfo.RowSpan, cellInfo.ColSpan);
					list.Add(cells[currentIndex]);
					lColumn.Add(cells[currentIndex]);
				}
				else
				{
					var cell = new LCell(new Rect<int>(loc, childSize), lr, cellInfo.ColSpan, cellInfo.RowSpan);
					cells[currentIndex] = cell;
					lColumn.Add(cell);
				}
			}

			return lColumns;
		}

		private static Rect<int> FitToLineBounds(ILine line, Rect<int> areaBounds, Size<int> measuredSize, IStaticContentRange range)
		{
			// Content coordinates come from the range's start offsets, with the area's size kept
			// at least 1 in each direction.
			Rect<int> contentRect = new Rect<int>((int)range.StartHorzRange, (int)range.StartVertRange, Math.Max(1, areaBounds.Width), Math.Max(1, areaBounds.Height));
			// A negative line width or height reverses that axis, so the drawn line starts from
			// the opposite corner of the measured box.
			bool xProgressing = line.Width.ToLayoutUnits() >= 0;
			bool yProgressing = line.Height.ToLayoutUnits() >= 0;
			Line<int> drawnLayoutLine = new Line<int>(new Point<int>(xProgressing ? 0 : measuredSize.Width, yProgressing ? 0 : measuredSize.Height), new Point<int>(xProgressing ? measuredSize.Width : 0, yProgressing ? measuredSize.Height : 0));

			List<int> xIntersectionCoords = new List<int>();
			List<int> yIntersectionCoords = new List<int>();

			Action<Line<int>, Line<int>> tryIntersect = (l1, l2) =>
			{
				if (l1.Intersects(l2, out Point<int> intersection))
				{
					xIntersectionCoords.Add(intersection.X);
					yIntersectionCoords.Add(intersection.Y);
				}
			};


			// The drawn line is intersected in turn with the left, top, right and bottom edges of
			// the visible content rectangle.
			tryIntersect.Invoke(
				new Line<int>(new Point<int>(contentRect.Left, contentRect.Top + contentRect.Height), new Point<int>(contentRect.Left, contentRect.Top)),
				drawnLayoutLine);

			tryIntersect.Invoke(
				new Line<int>(new Point<int>(contentRect.Left, contentRect.Top), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top)),
				drawnLayoutLine);

			tryIntersect.Invoke(
				new Line<int>(new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top + contentRect.Height)),
				drawnLayoutLine);

			tryIntersect.Invoke(
				new Line<int>(new Point<int>(contentRect.Left, contentRect.Top + contentRect.Height), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top + contentRect.Height)),
				drawnLayoutLine);


			if (xIntersectionCoords.Count < 2) //Entire drawn line is outside visibile range OR line is vertical
				return new Rect<int>(0, 0, 0, 0);

			// The result is the bounding box of all intersection points, built from the minimum
			// and maximum coordinates.
			Point<int> relativePoint1 = new Point<int>(xIntersectionCoords.Min(), yIntersectionCoords.Min());
			Point<int> relativePoint2 = new Point<int>(xIntersectionCoords.Max(), yIntersectionCoords.Max());

			// These shift content coordinates back to area coordinates; with areaBounds.Left 500
			// and contentRect.Left 200, an X of 300 becomes 600.
			Func<int, int> offsetX = (rangeCoord) => rangeCoord + (areaBounds.Left - contentRect.Left);
			Func<int, int> offsetY = (rangeCoord) => rangeCoord + (areaBounds.Top - contentRect.Top);

			return new Rect<int>(offsetX(relativePoint1.X), offsetY(relativePoint1.Y), relativePoint2.X - relativePoint1.X, relativePoint2.Y - relativePoint1.Y);
		}
	}

}
