/*
 * Turns one paginated page fragment into a layout page made of header, body and footer section
 * areas, each filled with a tree of layout areas built from the fragment's layout items. BuildPage
 * works out section sizes and positions, builds the body first, and then builds the header and
 * footer under the context of the first report section found in the body. CreateAreas walks each
 * layout item recursively. It unwraps arrangement boxes, applies section context, forks text and
 * expression content that needs rendering services, and then dispatches to leaf, grid, stack,
 * canvas or clip handling. After the sections are attached, the page goes to the context for
 * processing, and on the last page the report state is marked completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Layout.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Layout;
using ILayoutArea = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea;
using ILayoutPage = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutPage;
using ILayoutSection = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutSection;
using LayoutPageSectionType = GrapeCity.QuaveRen.Extensibility.Layout.Areas.LayoutPageSectionType;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Holds per-page state in two fields, so a new instance is made for each page build and the
	/// fields do not carry over from one page to the next.
	/// </summary>
	internal sealed class PageLayouter
	{
		/// <summary>
		/// Set by ApplySection to the first new-section region met while building areas. If that
		/// region is a report item, a later non-report-item section replaces it. BuildPage reads it
		/// after the body is built to choose the context for the header and footer.
		/// </summary>
		private ISectionRegion reportSection;
		/// <summary>
		/// When false, ApplySection still switches the context to a new section but does not update
		/// that section's page range in context.ReportSections.
		/// </summary>
		private bool updatePageNumber;

		/// <summary>
		/// A limit of 0 means there is no limit, so every page is processed as included (see the
		/// ProcessPage call in BuildPage).
		/// </summary>
		public static ILayoutPage CreatePage(RenderContext3 context, Point<int> loc, PaginatedPage pageFragment, bool isLastPage, int limit = 0, bool isUpdatePageNumber = true)
		{
			return new PageLayouter().BuildPage(context, loc, pageFragment, isLastPage, limit, isUpdatePageNumber);
		}

		/// <summary>
		/// Converts page fragment to layout page.
		/// </summary>
		/// <param name="context">Rendering context.</param>
		/// <param name="loc">Page location.</param>
		/// <param name="pageFragment">Page fragment.</param>
		/// <param name="isLastPage"><c>true</c> if fragment representing the last page in document.</param>
		/// <param name="isUpdatePageNumber">if false do not update actual page number in document.</param>
		private ILayoutPage BuildPage(RenderContext3 context, Point<int> loc, PaginatedPage pageFragment, bool isLastPage, int limit = 0, bool isUpdatePageNumber = true)
		{
			// Must be set before any area is built, because ApplySection reads it while the body
			// is being traversed.
			updatePageNumber = isUpdatePageNumber;

			// get page > (header|footer) sizes
			var pageIndex = pageFragment.PageIndex;
			var page = pageFragment.PageResult;
			var report = context.Report;
			bool galleyMode = context.GalleyMode;
			bool isFirstPage = pageIndex == 0;
			// Whether the page header and footer print here depends on the first-page and
			// last-page flags, as decided by SectionExtensions.PrintOnPage.
			bool printHeaderOnPage = SectionExtensions.PrintOnPage(report.PageHeader, isFirstPage, isLastPage);
			bool printFooterOnPage = SectionExtensions.PrintOnPage(report.PageFooter, isFirstPage, isLastPage);
			Size<int> headerSection = Size<int>.Empty;
			// A runtime size on the context takes precedence over the measured section. In galley
			// mode the header keeps its own height but takes the body's width.
			if (context.RuntimeHeaderSize != null)
			{
				headerSection = context.RuntimeHeaderSize.Value;
			}
			else if (page.Header != null)
			{
				headerSection = galleyMode ? new Size<int>(page.Body.Body.Size.Width, page.Header.Body.Size.Height) : page.Header.Body.Size;
			}
			
			Size<int> footerSection = Size<int>.Empty;
			if (context.RuntimeFooterSize != null)
			{
				footerSection = context.RuntimeFooterSize.Value;
			}
			else if (page.Footer != null)
			{
				footerSection = galleyMode ? new Size<int>(page.Body.Body.Size.Width, page.Footer.Body.Size.Height) : page.Footer.Body.Size;
			}

			var bodySize = context.RuntimeBodySize ?? page.Body.Body.Size;

			// In paginated mode, a header or footer that exists but is not printed on this page
			// gives its height to the body. For example, a body of 9000 with a hidden 720 header
			// becomes 9720 high.
			if (page.Header != null && !printHeaderOnPage && !galleyMode)
				bodySize = new Size<int>(bodySize.Width, bodySize.Height + headerSection.Height);
			if (page.Footer != null && !printFooterOnPage && !galleyMode)
				bodySize = new Size<int>(bodySize.Width, bodySize.Height + footerSection.Height);

			var fullPageSize = context.FullPageSize ?? new Size<int>(pageFragment.PageResult.Width, pageFragment.PageResult.Height);

			// In galley mode the body keeps its size, and the full page height shrinks by the
			// heights of any hidden header or footer instead.
			if (galleyMode)
			{
				if (page.Header != null && !printHeaderOnPage)
					fullPageSize = new Size<int>(fullPageSize.Width, fullPageSize.Height - headerSection.Height);
				if (page.Footer != null && !printFooterOnPage)
					fullPageSize = new Size<int>(fullPageSize.Width, fullPageSize.Height - footerSection.Height);
			}

			// Margins are 0 in galley mode; otherwise each margin is converted to twips and
			// truncated to int.
			var pageInfo = new RenderedPage(fullPageSize, pageFragment.OriginalPageIndex, pageIndex, pageFragment.GroupIndex, pageFragment.ThemeIndex, galleyMode ? 0 : (int)report.LeftMargin.ToTwips(), galleyMode ? 0 : (int)report.TopMargin.ToTwips(), galleyMode ? 0 : (int)report.RightMargin.ToTwips(), galleyMode ? 0 : (int)report.BottomMargin.ToTwips(), isLastPage);

			// From here on, the context's current page is pageInfo, which CreateSection and the
			// page-number lookups rely on.
			context = context.CreatePageContext(pageInfo);

			var bodyLoc = loc;

			// The content location of the body moves down by the measured header height even when
			// a paginated header is hidden. This happens before headerSection is zeroed below.
			if (printHeaderOnPage || (page.Header != null && !galleyMode))
			{
				bodyLoc = bodyLoc.Offset(0, headerSection.Height);
			}

			// Zeroing after bodyLoc is computed means bodyRect and footerRect leave no gap for a
			// header or footer that does not print.
			if (!printHeaderOnPage)
				headerSection = Size<int>.Empty;
			if (!printFooterOnPage)
				footerSection = Size<int>.Empty;

			// The footer sits below the header and the body. For example, with a header of 720 and
			// a body of 9000, the footer starts at loc.Y + 9720.
			Point<int> headerLoc = loc,
			bodyRect = loc.Offset(0, headerSection.Height),
			footerRect = loc.Offset(0, bodySize.Height + headerSection.Height);

			// The body is built before the header and footer so that reportSection can be set
			// while its areas are traversed.
			ILayoutSection body = CreateSection(context.InPageSection(LayoutPageSectionType.SectionBody),
				new Rect<int>(bodyRect, bodySize), bodyLoc, page.Body.Body);

			// The header and footer are built under the context of the report section found in the
			// body, if one was found.
			if (reportSection != null)
				context = context.CreateReportSectionContext(reportSection);

			ILayoutSection header = null, footer = null;

			if (printHeaderOnPage && page.Header != null)
			{
				header = CreateSection(context.InPageSection(LayoutPageSectionType.SectionHeader),
					new Rect<int>(headerLoc, headerSection),
					headerLoc, page.Header.Body);
			}

			if (printFooterOnPage && page.Footer != null)
			{
				footer = CreateSection(context.InPageSection(LayoutPageSectionType.SectionFooter),
					new Rect<int>(footerRect, footerSection),
					footerRect, page.Footer.Body);
			}

			// Sections are stored in header, body, footer order; a header or footer that is not
			// built stays null.
			pageInfo.SetSections(new[] { header, body, footer });

			if (context.DeviceCaps.SupportsInteractivity)
				BookmarkBuilder.Build(context.ReportState.Metadata, pageInfo);

			// The second argument is true when there is no limit or the page number is within it.
			// For example, with limit 5, page 6 gets false.
			context.ProcessPage(pageInfo, limit == 0 || limit >= pageInfo.PageNumber);

			// On the last page, the document map is built for interactive output, and the report
			// state is then marked completed before OnFinished is raised.
			if (isLastPage)
			{
				if (context.IsInteractive)
					DocumentMapBuilder.Build(context.Report, context.ReportState.Metadata);

				context.ReportState.IsCompleted = true;
				context.OnFinished();
			}

			return pageInfo;
		}

		/// <summary>
		/// The section area is created first, so that it can be the parent of its children, which
		/// get no fixed size and so are clipped against this section's bounds.
		/// </summary>
		private ILayoutSection CreateSection(RenderContext3 context, Rect<int> bounds, Point<int> contentLocation, LayoutItem content)
		{
			var result = new LayoutSectionArea(context.CurrentPage, bounds, context.Report, context.PageSection);
			result.SetChildren(CreateAreas(context, contentLocation, null, result, content));
			return result;
		}

		private IEnumerable<ILayoutArea> CreateAreas(RenderContext3 context, Point<int> location, Size<int>? areaSize, ILayoutArea parent, LayoutItem content)
		{
			// An EmptyBox yields one placeholder area with a default rectangle when its item is a
			// report item; otherwise it yields no area.
			if (content is EmptyBox)
			{
				if (!(content.Item is IReportItem item))
					return Enumerable.Empty<ILayoutArea>();

				return new[] { LayoutArea2.New(default, new EmptyContentRange(item), parent, Arrangement2.None) };
			}

			// In body and footer sections, content with no given size is clipped to the space left
			// in its parent. For example, with parent Top 0 and Height 1000, location Y 800 and
			// content height 500, the height becomes 200. Header content keeps its own size.
			if (context.PageSection == LayoutPageSectionType.SectionFooter ||
				context.PageSection == LayoutPageSectionType.SectionBody)
			{
				if (areaSize == null)
				{
					var width = Math.Min(parent.Left + parent.Width - location.X, content.Size.Width);
					var height = Math.Min(parent.Top + parent.Height - location.Y, content.Size.Height);
					areaSize = new Size<int>((int)width, (int)height);
				}
			}

			// Unwrap arranged content
			Arrangement2 arr = content.Arrangement;

			// With nested ArrangedBox wrappers, the arrangement of the innermost one wins.
			while (content is ArrangedBox wrapper)
			{
				arr = wrapper.Arrangement;
				content = wrapper.Content;
			}

			// Update region
			context = ApplySectionContext(context, content);

			// Fork text ranges
			if (content is TextRange temp)
				content = ForkTextRange(context, temp, parent);

			// Inline content
			if (content is LayoutArea2 leaf)
			{
				// A content item that is already a layout area is reused in place: it is
				// positioned here, sized from areaSize or its own size, and attached to the
				// parent.
				leaf.Location = location;
				leaf.Size = areaSize ?? content.Size;
				leaf.Arrangement = arr;
				leaf.Parent = parent;

				if (context.DeviceCaps.SupportsInteractivity)
					InteractivityMapBuilder.FillInteractivityMap(context.TextMetricsProvider, leaf, context.DeviceCaps.SupportsInteractiveSorting);

				return new[] { leaf };
			}

			// Return composite areas
			if (content is GridLayout2 container)
				return CreateGridArea(context, parent, location, areaSize, container, arr);

			// Return laers with area
			var size = areaSize ?? content.Size;
			// When a size was passed in, it takes precedence over the content's own size.
			var rect = new Rect<int>(location, size);
			var range = GetContentRange(context, content, parent);
			// A line's rectangle is narrowed to the part of its diagonal that falls inside this
			// range.
			if (range?.Owner is ILine line)
				rect = GetLineBounds(line, rect, ReportItemExtensions2.Size(line), (IStaticContentRange)range);

			// A wrapper area is kept only when it resolves to a report item. That area gets its
			// own children when the item needs them enumerated.
			if ((leaf = LayoutArea2.New(rect, range, parent, arr)).ReportItem != null)
			{
				if (context.DeviceCaps.SupportsInteractivity)
					InteractivityMapBuilder.FillInteractivityMap(context.TextMetricsProvider, leaf, context.DeviceCaps.SupportsInteractiveSorting);

				if (ReportItemExtensions3.RequireChildrenEnumeration(leaf.ReportItem))
					leaf.SetChildren(CreateChildAreas(context, leaf, location, content));
				return new[] { leaf };
			}
			// Content without a report item adds no area level of its own; its children attach
			// directly to the current parent.
			return CreateChildAreas(context, parent, location, content);
		}

		/// <summary>
		/// For a fixed-page range, the section is the owner's content at the range's GroupIndex;
		/// otherwise the item itself is used when it is a section region.
		/// </summary>
		private RenderContext3 ApplySectionContext(RenderContext3 context, LayoutItem fragment)
		{
			ISectionRegion section = null;
			if (fragment.Item is IFixedPageLayoutRange range)
				section = ((IFixedPage)range.Owner).Contents[range.GroupIndex];
			else if (fragment.Item is ISectionRegion)
				section = (ISectionRegion)fragment.Item;
			return ApplySection(context, section);
		}

		private RenderContext3 ApplySection(RenderContext3 context, ISectionRegion section)
		{
			// The loop always breaks after one pass, so it acts as a null check on section.
			while (section != null)
			{
				// Only a region that starts a new section changes the context and the page range.
				if (section.NewSection)
				{
					if (updatePageNumber)
					{
						context.ReportSections.UpdatePageRange(section, context.CurrentPage.PageNumber);
					}

					context = context.CreateReportSectionContext(section);
					if (reportSection == null)
						reportSection = section;
					// A section that is not a report item takes precedence over one that is.
					if (reportSection is IReportItem)
					{
						if (!(section is IReportItem))
							reportSection = section;
					}
				}

				break;
			}
			return context;
		}

		/// <summary>
		/// For a TOC item whose fragment belongs to a different TOC list than the parent area's
		/// list, the text is replaced by a fork of the first report item of the entry at toc.Index
		/// in the parent's list. An expression item is forked with a rendering context only when it
		/// is a text box with characteristics or its program needs rendering services.
		/// </summary>
		private static TextRange ForkTextRange(RenderContext3 context, TextRange fragment, ILayoutArea parentArea)
		{
			var owner = fragment?.Owner as ITextItem;
			if (owner == null)
				return fragment;

			if (owner is ITocItem toc)
			{
				var listOwner = parentArea.Parent.ReportItem as ITocList;
				if (fragment.Parent != null)
				{
					var fragmentOwner = (ITocList)fragment.Parent.Parent.ReportItem;
					if (listOwner != fragmentOwner)
					{
						var content = listOwner.Contents.Skip(toc.Index).First().ReportItems.First();
						return fragment.Fork((ITextItem)content);
					}
				}

				return fragment;
			}

			if (!(owner is ExpressionItem expression))
				return fragment;

			if (!(owner is ITextBox textBox && textBox.Characteristics != Characteristics.None) && !expression.Program.RequiresRenderingServices)
				return fragment;

			return fragment.Fork((ITextItem)ReportItemExtensions4.Fork(expression, CreateRenderingContext(context, parentArea)));
		}

		private static RenderingContext CreateRenderingContext(RenderContext3 context, ILayoutArea parentArea)
		{
			var page = (RenderedPage)context.CurrentPage;
			return new RenderingContext(context.PageInfo, page.ThemeIndex, parentArea);
		}

		/// <summary>
		/// Looks for the range on the content first, then on its item, and then falls back to an
		/// empty range around a report item. It also sets the current page number on an item that
		/// implements IItemOffset.
		/// </summary>
		private static IContentRange GetContentRange(RenderContext3 context, LayoutItem content, ILayoutArea parentArea)
		{
			IContentRange item = content as IContentRange;
			if (item == null)
				item = content.Item as IContentRange;
			if (item == null)
				item = content.Item is IReportItem reportItem ? new EmptyContentRange(reportItem) : null;

			if (content.Item is IItemOffset dbi && parentArea.Page != null)
				dbi.CurrentPageNumber = parentArea.Page.PageNumber;

			// Text ranges are returned unchanged here, since text forking is done in
			// ForkTextRange.
			if (item == null || item is ITextContentRange)
				return item;

			if (!(item.Owner is ExpressionItem expression))
				return item;

			// A fork is needed only for expressions that need rendering services or for custom
			// report item adapters.
			if (!expression.RequiresRenderingServices && !(item.Owner is CustomReportItemAdapter))
				return item;

			var node = ReportItemExtensions4.Fork(expression, CreateRenderingContext(context, parentArea));
			return ForkContentRange(item, node);
		}

		/// <summary>
		/// Rebuilds the range around the forked item according to the kind of the source range,
		/// keeping the group and page indexes for fixed-page ranges.
		/// </summary>
		private static IContentRange ForkContentRange(IContentRange source, IReportItem item)
		{
			switch (source)
			{
				case ICustomContentRange range:
					return range.Fork((ICustomReportItem)item);
				case IStaticContentRange staticRange:
					return new StaticContentRangeWrapper(item, staticRange);
				case IFixedPageLayoutRange pageRange:
					return new FixedPageLayouts.ContentRange(item, pageRange.GroupIndex, pageRange.PageIndex);
			}

			return item as IContentRange ?? new EmptyContentRange(item);
		}

		/// <summary>
		/// Children start at the parent's location. FullyArrangedBox passes its own width and
		/// height down as a fixed size, while the other cases leave the size to be derived.
		/// </summary>
		private IEnumerable<ILayoutArea> CreateChildAreas(RenderContext3 context, ILayoutArea parent, Point<int> location, LayoutItem fragment)
		{
			switch (fragment)
			{
				case FlowContainer canvas:
					return CreateCanvasAreas(context, parent, location, canvas);
				case CompositeBox stack:
					return CreateStackAreas(context, parent, location, stack);
				case FullyArrangedBox expanding:
					return CreateAreas(context, location, new Size<int>(expanding.Width, expanding.Height), parent, expanding.Content);
				case ContainerFragment clip:
					return clip.Content
						.SelectMany(c => CreateAreas(context, location, null, parent, c));
				default:
					return Enumerable.Empty<ILayoutArea>();
			}
		}

		/// <summary>
		/// Each child is placed after the previous one along the stack direction. For example,
		/// vertical children 300 and 200 high, starting at Y 100, are placed at Y 100 and Y 400.
		/// </summary>
		private IEnumerable<ILayoutArea> CreateStackAreas(RenderContext3 context, ILayoutArea parent, Point<int> location, CompositeBox stack)
		{
			var result = new List<ILayoutArea>();

			// Calculate starting position of the stack children
			var current = location;

			foreach (var child in stack.Content)
			{
				result.AddRange(CreateAreas(context, current, null, parent, child));
				current = stack.Direction == Direction.Vertical
					? current.Offset(0, child.Height)
					: current.Offset(child.Width, 0);
			}

			return result;
		}

		/// <summary>
		/// Canvas item positions are relative, so each one is offset by the canvas location.
		/// </summary>
		private IEnumerable<ILayoutArea> CreateCanvasAreas(RenderContext3 context, ILayoutArea parent, Point<int> location, FlowContainer canvas)
		{
			return canvas.Items
				.Select(canvasItem => new
				{
					canvasItem,
					loc = canvasItem.Position.Offset(location.ToSize())
				})
				.SelectMany(b => CreateAreas(context, b.loc, null, parent, b.canvasItem.Content));
		}

		/// <summary>
		/// Builds one GridArea whose cells are sized from prefix sums of row heights and column
		/// widths, with one CellListArea per row.
		/// </summary>
		private IEnumerable<ILayoutArea> CreateGridArea(RenderContext3 context, ILayoutArea parent, Point<int> location, Size<int>? areaSize, GridLayout2 grid, Arrangement2 arrangement)
		{
			var columns = grid.Columns;
			if (columns.Count <= 0)
			{
				return Enumerable.Empty<ILayoutArea>();
			}

			var columnCount = columns.Count;
			var rowCount = grid.RowCount;
			var size = areaSize ?? grid.Size;
			var gridBounds = new Rect<int>(location, size);

			context = ApplySectionContext(context, grid);
			var gridRange = GetContentRange(context, grid, parent);
			var areGrid = new GridArea(gridBounds, parent, rowCount, columnCount, arrangement)
			{
				ContentRange = gridRange,
			};

			// Cells are stored row-major at colNo + rowNo × columnCount; slots for empty cells
			// stay null.
			var cells = new ISpannedCell[rowCount * columnCount];
			// The prefix sums have one extra slot so that spans can be measured by subtraction.
			// For example, row heights 200, 300, 100 give 0, 200, 500, 600, so a cell in row 1
			// with RowSpan 2 is 600 − 200 = 400 high.
			var heights = new int[rowCount + 1];
			var columnSizes = new int[columnCount + 1];
			for (var i = 1; i <= rowCount; i++) heights[i] = heights[i - 1] + grid.Heights[i - 1];
			for (var j = 1; j <= columnCount; j++) columnSizes[j] = columnSizes[j - 1] + columns[j - 1].Size;

			for (var rowNo = 0; rowNo < rowCount; rowNo++)
			{
				// Unpack the section.
				var rowSection = grid.GetRowSection(rowNo);
				// Reassigning the context means a row's section context also applies to every
				// later row.
				context = ApplySection(context, rowSection);

				// Make the row area for the grid.
				var rowArea = new CellListArea(gridBounds, areGrid, arrangement);

				var thisRowAreas = new List<ISpannedCell>(columnCount);
				for (var colNo = 0; colNo < columnCount; colNo++)
				{
					// Output the specific cell, if it's not empty.
					var cell = grid.GetCell(rowNo, colNo);
					if (cell == null || cell.IsEmpty)
					{
						continue;
					}

					var cellLocation = new Point<int>(location.X + columnSizes[colNo], location.Y + heights[rowNo]);
					var width = columnSizes[colNo + cell.ColSpan] - columnSizes[colNo];
					var height = heights[rowNo + cell.RowSpan] - heights[rowNo];
					var cellSize = new Size<int>(width, height);

					// Only the first area created for a cell's content is used.
					var content = CreateAreas(context, cellLocation, cellSize, rowArea, cell.CellContent).FirstOrDefault();
					if (content != null)
					{
						cells[colNo + rowNo * columnCount] = GridArea.NewCell(content, cell.RowSpan, cell.ColSpan);
						thisRowAreas.Add(cells[colNo + rowNo * columnCount]);
					}
					else
					{
						// When the content produces no area, a placeholder cell keeps the cell's
						// geometry and span.
						var nullCell = new GridCell3(new Rect<int>(cellLocation, cellSize), rowArea, cell.ColSpan, cell.RowSpan);
						cells[colNo + rowNo * columnCount] = nullCell;
						thisRowAreas.Add(nullCell);
					}
				}
				rowArea.SetCells(thisRowAreas.ToArray());
			}
			areGrid.SetCells(cells);
			return new[] { areGrid };
		}

		/// <summary>
		/// The line is modelled as a diagonal across its measured size and clipped against the
		/// range's rectangle. The bounding box of the crossing points is then shifted back into
		/// area coordinates.
		/// </summary>
		private static Rect<int> GetLineBounds(ILine line, Rect<int> areaBounds, Size<int> measuredSize, IStaticContentRange range)
		{
			var contentRect = new Rect<int>((int)range.StartHorzRange, (int)range.StartVertRange,
				Math.Max(1, areaBounds.Width), Math.Max(1, areaBounds.Height));

			// A negative width or height makes the diagonal run from the far side, so the correct
			// corners are joined.
			var x1 = ReportItemExtensions2.ToLayoutUnits(line.Width) >= 0;
			var y1 = ReportItemExtensions2.ToLayoutUnits(line.Height) >= 0;

			var searchLine = new Line<int>(
				new Point<int>(x1 ? 0 : measuredSize.Width, y1 ? 0 : measuredSize.Height),
				new Point<int>(x1 ? measuredSize.Width : 0, y1 ? measuredSize.Height : 0));

			// find actual intersections
			List<int> xIntersectionCoords = new List<int>();
			List<int> yIntersectionCoords = new List<int>();
			void AddIntersectionCoord(Line<int> l1, Line<int> l2)
			{
				if (!l1.Intersects(l2, out var intersectionPoint))
				{
					return;
				}
				xIntersectionCoords.Add(intersectionPoint.X);
				yIntersectionCoords.Add(intersectionPoint.Y);
			}

			AddIntersectionCoord(new Line<int>(new Point<int>(contentRect.Left, contentRect.Top + contentRect.Height), new Point<int>(contentRect.Left, contentRect.Top)), searchLine);
			AddIntersectionCoord(new Line<int>(new Point<int>(contentRect.Left, contentRect.Top), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top)), searchLine);
			AddIntersectionCoord(new Line<int>(new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top + contentRect.Height)), searchLine);
			AddIntersectionCoord(new Line<int>(new Point<int>(contentRect.Left, contentRect.Top + contentRect.Height), new Point<int>(contentRect.Left + contentRect.Width, contentRect.Top + contentRect.Height)), searchLine);

			// Fewer than two crossings means the line does not pass through this range, so an
			// empty rectangle is returned.
			if (xIntersectionCoords.Count < 2)
			{
				return new Rect<int>(0, 0, 0, 0);
			}

			Point<int> minPoint = new Point<int>(xIntersectionCoords.Min(), yIntersectionCoords.Min());
			Point<int> maxPoint = new Point<int>(xIntersectionCoords.Max(), yIntersectionCoords.Max());

			// These helpers translate range coordinates to area coordinates by the offset between
			// the area's origin and the range's start.
			int GetXCoordFullArea(int rangeCoord) => rangeCoord + (areaBounds.Left - contentRect.Left);
			int GetYCoordFullArea(int rangeCoord) => rangeCoord + (areaBounds.Top - contentRect.Top);

			return new Rect<int>(GetXCoordFullArea(minPoint.X), GetYCoordFullArea(minPoint.Y), maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);
		}
	}
}
