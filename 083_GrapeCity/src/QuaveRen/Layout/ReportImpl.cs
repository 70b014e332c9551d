/*
 * Builds the layout functions that report bodies, page sections, subreports and single report
 * items use to produce fragments. ReportItemImpl.ComposeLayout is the central entry point. It
 * measures an item, gives hidden items an empty layout, picks a type-specific layout in
 * SelectLayout, and wraps the result with arranging, keep-together and page-break steps. Container
 * items go through ReportCanvasLayout.Canvas, which calls ComposeLayout again for each child at
 * its bounds, so layout recurses down the item tree. Subreports reuse BodyLayout on the inner
 * report and send bookmark page lookups to the parent report. Static items and shapes yield
 * StaticFragment, which records which slice of the whole item a fragment shows when the item is
 * split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Events;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.QuaveRen.ReportsCore.Document;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Extenstions;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Processing;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Utility;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Diagnostic;
using GrapeCity.QuaveRen.Rendering.Formatters;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Layout
{
	using static L;
	using static L2;
	internal static class ReportImpl
	{
		/// <summary>
		/// Lays out a report body as one canvas in body context. When the body has more than one
		/// column and a size is known, the column width is derived from the column count, spacing
		/// and available width. The canvas is then built in a column context and Mcl.Cols spreads
		/// it across the columns.
		/// </summary>
		public static LFunc<LFunc<IFragment>> BodyLayout(this LayoutScope context,
			IBody body, object item, Size<int> contentSize, Size<int>? size, bool consumeWhiteSpace)
		{
			// A null size forces the single-column path even when Columns is greater than one.
			if (body.Columns > 1 && size != null)
			{
				var columns = body.Columns;
				var columnSpacing = body.ColumnSpacing.ToLayoutUnits();
				var columnSize = Mcl.CalculateColumnSize(columns, columnSpacing, size.Value.Width);

				var columnContext = context.EnterColumnContext(columnSize);

				var bodyContext = columnContext.EnterBodyContext();

				var layout = ReportCanvasLayout.Canvas(body.ReportItems,
					bodyContext, item, contentSize.Width, contentSize.Height);

				return Mcl.Cols(layout, columns, columnSpacing, columnSize, item);
			}
			else
			{
				var bodyContext = context.EnterBodyContext();

				return ReportCanvasLayout.Canvas(body.ReportItems, bodyContext,
					item, contentSize.Width, contentSize.Height, consumeWhiteSpace: consumeWhiteSpace);
			}
		}
		/// <summary>
		/// The section canvas has a fixed height and can neither shrink nor grow. A successful
		/// result is reported as complete, with its height clipped to the offered space: a 100-unit
		/// section offered 80 completes at 80. Failed results pass through unchanged.
		/// </summary>
		public static LFunc<LFunc<IFragment>> PageSectionLayout(this LayoutScope context,
			IPageSection section, int pageWidth)
		{
			var height = section.Height.ToLayoutUnits();
			var canvas = ReportCanvasLayout.Canvas(section, context, pageWidth,
				height, canShrink: false, canGrow: false);
			LFunc<LFunc<IFragment>> layout = space =>
			{
				var result = canvas(space);
				if (!result.IsFailed)
					return LResult.Complete(Math.Min(space, height), result.Body);
				return result;
			};
			return Arrange(layout, context.IsFpl);
		}

		/// <summary>
		/// Checks run in order: the error text box when processing failed, then the no-rows text
		/// box when it has text and there are no rows, and only then the inner report body.
		/// </summary>
		public static LFunc<LFunc<IFragment>> SubreportLayout(this LayoutScope context,
			ISubreport subreport, int width, int height)
		{
			if (subreport.ProcessedWithError)
				return ReportItemImpl.ComposeLayout(context, subreport.ErrorTextBox, width, height);

			if (subreport.NoRowsTextBox != null &&
				!string.IsNullOrEmpty(subreport.NoRowsTextBox.ContentValue) &&
				subreport.NoRows)
				return ReportItemImpl.ComposeLayout(context, subreport.NoRowsTextBox, width, height);

			var report = subreport.Report;

			// When the subreport has its own service container, its bookmark service is replaced
			// so that bookmark page numbers resolve against the parent report.
			var bookmarkService = report.GetService<IServiceContainer>();
			var parentBookmarkService = context.Report.GetService<IServiceContainer>();
			if (bookmarkService != parentBookmarkService)
				bookmarkService.ReplaceService<IBookmarkService>(new SubreportBookmarkService(context.Report));

			var bodyWidth = report.Width.ToLayoutUnits();
			var bodyHeight = report.Body.Height.ToLayoutUnits();

			var minimalSize = LayoutScope.GetMinimalBodySize(report.Body);

			// In a fixed-page context, a subreport smaller than the minimal body size stops layout
			// with a ReportException that carries the InvalidReport code and the subreport name.
			if (context.IsFpl && ((width < minimalSize.Width) || (height < minimalSize.Height)))
			{
				var resourceManager = new System.Resources.ResourceManager(typeof(DdrResources));
				var ex = new ReportException(string.Format(resourceManager.GetString("FPLSubreportHasTooSmallSize"), subreport.Name, report.Name))
				{
					ErrorCode = ReportProcessingError.InvalidReport,
					ErrorData = new [] { subreport.Name}
				};
				throw ex;
			}

			// The subreport area is never narrower than the inner report or shorter than its
			// minimal body: offered 300 wide with a 500-wide report, it becomes 500.
			var subreportWidth = Math.Max(bodyWidth, width);
			var subreportHeight = Math.Max(minimalSize.Height, height);

			var subreportSize = new Size<int>(subreportWidth, subreportHeight);

			// A multi-column body gets the inner report's own body size as content size, while
			// subreportSize is passed as the area to divide into columns.
			var bodySize = report.Body.Columns > 1
				? new Size<int>(bodyWidth, bodyHeight)
				: subreportSize;

			// When both the outer and inner reports are fixed-page, the inner body minus its
			// margins must fit the given space. If it does not, a covering text box with the size
			// message is laid out instead of the body.
			if (context.IsFpl && report.IsFpl())
			{
				var reportBodyWidth = report.Width - (report.LeftMargin + report.RightMargin);
				var reportBodyHeight = report.Body.Height - (report.TopMargin + report.BottomMargin);

				var subreportWidthInLU = reportBodyWidth.ToLayoutUnits();
				var subreportHeightInLU = reportBodyHeight.ToLayoutUnits();

				if (subreportWidthInLU > width || subreportHeightInLU > height)
				{
					var message = string.Format(DdrResources.GetString(DdrResources.ResourceKey.FplSubreportInvalidSize), reportBodyWidth, reportBodyHeight);
					var errorTextBox = (subreport as IReportItemInternal).CreateCoveringTextBox(message);
					return ReportItemImpl.ComposeLayout(context, errorTextBox, width, height);
				}
			}

			var reportContainer = new ReportBodyContainer(report.Body);
			var reportBodyLayout = BodyLayout(context, report.Body, reportContainer,
				bodySize, subreportSize, report.ConsumeContainerWhitespace);

			// Wraps the single body layout in a vertical stack owned by the subreport item.
			return VerticalStack(new[] { reportBodyLayout }.ToLazyList(), subreport);
		}

		/// <summary>
		/// Resolves bookmarks through the parent report's IBookmarkService, looked up on first use
		/// and then cached. A null lookup is not cached, so it is tried again on each call, and the
		/// result is null while no parent service exists.
		/// </summary>
		private sealed class SubreportBookmarkService : IBookmarkService
		{
			private readonly IReport _parentReport;

			public SubreportBookmarkService(IReport parentReport)
			{
				if (parentReport == null) throw new ArgumentException("parentReport");
				_parentReport = parentReport;
			}

			private IBookmarkService _bookmarkService;
			private IBookmarkService BookmarkService
			{
				get { return _bookmarkService ?? (_bookmarkService = _parentReport.GetService<IBookmarkService>()); }
			}

			public int? ResolvePageNumber(string bookmark)
			{
				if (BookmarkService == null)
					return null;
				return BookmarkService.ResolvePageNumber(bookmark);
			}
		}

	}

	internal static class ReportCanvasLayout
	{
		/// <summary>
		/// Lays out the container's own items, with the container as the owning item of the canvas.
		/// </summary>
		public static LFunc<LFunc<IFragment>> Canvas(this IReportItemContainer container,
			LayoutScope context, int width, int height, bool canShrink = true, bool canGrow = true,
			bool consumeWhiteSpace = false)
		{
			return Canvas(container.ReportItems, context, container, width, height, canShrink,
				canGrow, consumeWhiteSpace);
		}

		public static LFunc<LFunc<IFragment>> Canvas(this IEnumerable<IReportItem> items, LayoutScope context,
			object item, int width, int height, bool canShrink = true, bool canGrow = true,
			bool consumeWhiteSpace = false)
		{
			// A null item sequence gives an empty canvas rather than an exception.
			items = items ?? Enumerable.Empty<IReportItem>();

			// Select is deferred, so each child's ComposeLayout runs only when L2.Canvas
			// enumerates children, and again on every further enumeration.
			var children = items.Select(child =>
				Item(GetBounds(context, child), context.ComposeLayout(child, null, null), false));

			return L2.Canvas(children, context.GalleyMode, item, width, height,
				canShrink, canGrow, consumeWhiteSpace);
		}

		/// <summary>
		/// Fixed-page items take their location from the item and their size from the layout scope.
		/// All other items use their own design bounds.
		/// </summary>
		private static Rect<int> GetBounds(LayoutScope context, IReportItem reportItem)
		{
			var reportItemFpl = reportItem as IFixedPage;
			if (reportItemFpl != null)
			{
				var reportItemPoint = reportItemFpl.Location();
				var reportItemSize = context.GetSize(reportItemFpl);
				return new Rect<int>(reportItemPoint, reportItemSize);
			}
			return reportItem.GetBounds();
		}
	}

	internal static class ReportItemImpl
	{
		public static LFunc<LFunc<IFragment>> ComposeLayout(this LayoutScope context, IReportItem reportItem,
			int? width, int? height)
		{
			// The item is measured before the hidden check, so hidden items can still reserve
			// their measured width and height.
			var size = reportItem.MeasureItem(width, height, true);

			bool isToggledItem = false;
			if (reportItem is IToggleReceiver)
				isToggledItem =  !string.IsNullOrEmpty((( IToggleReceiver )reportItem).ToggleItem);

			var itemInternal = reportItem as IReportItemInternal;
			// True only when the item's program marks it as delayed-hidden. Such a hidden item
			// without a toggle item skips the empty branch below and is laid out normally.
			var reportItemProcessed = itemInternal != null && itemInternal.Program.IsDelayedHidden;

			if (reportItem.Hidden && (!reportItemProcessed || isToggledItem))
			{
				// A statically hidden item keeps its full measured size as empty space. A toggled
				// or dynamically hidden item keeps its width but collapses to zero height.
				if (!isToggledItem && !reportItem.IsDynamicallyHidden)
					return
						Divisible(size.Width, size.Height,
							(w, h) => new EmptyFragment(reportItem));
				else
					return
						Divisible(size.Width, 0,
							(w, h) => new EmptyFragment(reportItem));
			}

			var layout = context.SelectLayout(reportItem, size);
			return WrapLayout(context, reportItem, layout);
		}

		/// <summary>
		/// Applies wrappers from inside out: arranging first, then keep-together, then the page
		/// break as the outermost layer.
		/// </summary>
		private static LFunc<LFunc<IFragment>> WrapLayout(LayoutScope context, IReportItem reportItem, LFunc<LFunc<IFragment>> layout)
		{
			// Items inside a cell are never wrapped with arranging here.
			if (!context.InsideCell && reportItem.RequireArranging(context))
				layout = Arrange(layout, context.IsFpl);

			// Keep-together applies only in the page body outside galley mode. It uses the section
			// size, or an empty size when none is set.
			if (reportItem.KeepTogether && context.PageSection == LayoutPageSectionType.PageBody && !context.GalleyMode)
				layout = KeepTogether(layout, context.SectionSize ?? Size<int>.Empty);

			var pageBreak = reportItem.GetPageBreak();
			if (pageBreak != GrapeCity.QuaveRen.PageReportModel.BreakLocation.None)
				layout = PageBreak(layout, pageBreak);

			return layout;
		}

		/// <summary>
		/// Type tests run in sequence and the first match wins. The TOC list is tested before
		/// IList, and specific containers before the generic IReportItemContainer. Anything
		/// unmatched falls back to a Fixed layout of the measured size.
		/// </summary>
		public static LFunc<LFunc<IFragment>> SelectLayout(this LayoutScope context, IReportItem reportItem,
			Size<int> size)
		{
			var textItem = reportItem as ITextItem;
			if (textItem != null)
			{
				var internalItem = textItem as IReportItemInternal;
				// A text box layout is memoized and stored on its TextBoxProgram when the program
				// has a static instance. Later calls return that stored layout whatever size they
				// pass.
				var program = internalItem == null ? null : internalItem.Program as TextBoxProgram;

				ITextBox staticInstance = program == null ? null : program.StaticInstance;

				if (program != null && program.LayoutProgram != null)
					return (LFunc<LFunc<IFragment>>)program.LayoutProgram;

				var layout = L2.TextBox(context, textItem, size.Width, size.Height);

				if (staticInstance != null && program.LayoutProgram == null)
					program.LayoutProgram = layout = Memoize(layout);

				return layout;
			}

			var dataRegion = reportItem as IDataRegion;
			// A data region with a no-rows message and no rows is laid out as its no-rows text box
			// through ComposeLayout, so the hidden and wrapping rules apply to that text box.
			if (dataRegion != null && !string.IsNullOrEmpty(dataRegion.NoRowsMessage) && dataRegion.NoRows)
				return ComposeLayout(context, dataRegion.NoRowsTextBox, size.Width, size.Height);

			var staticItem = reportItem as IStaticItem;
			if (staticItem != null)
				return StaticItemImpl.StaticItemLayout(reportItem, size, context.SectionSize);

			// TOC List items
			var tocItem = reportItem as ITocList;
			// TOC lists and lists are laid out in a data-region scope entered from the current
			// one.
			if (tocItem != null)
				return ListImpl.TocListLayout(context.EnterDataRegionContext(), tocItem);

			var listItem = reportItem as IList;
			if (listItem != null)
				return ListImpl.ListLayout(context.EnterDataRegionContext(), listItem, size);

			var tableItem = reportItem as GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable;
			if (tableItem != null)
				return context.TableLayout(tableItem);

			var matrixItem = reportItem as GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix;
			if (matrixItem != null)
				return context.MatrixLayout(matrixItem);

			var tablixItem = reportItem as GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix;
			if (tablixItem != null)
				return context.TablixLayout(tablixItem);

			var bandedListItem = reportItem as IBandedList;
			if (bandedListItem != null)
				return context.BandedListLayout(bandedListItem);

			var subreportItem = reportItem as ISubreport;
			if (subreportItem != null)
				return context.SubreportLayout(subreportItem, size.Width, size.Height);

			var fixedPage = reportItem as IFixedPage;
			if (fixedPage != null)
				return context.FixedPageLayout(fixedPage);

			var customItem = reportItem as ICustomReportItem;
			if (customItem != null)
			{
				return customItem.CustomReportItemLayout(size, context.SectionSize, context.IsFpl);
			}

			var rectangularItem = reportItem as IRectangle;
			if (rectangularItem != null)
				return ReportCanvasLayout.Canvas(rectangularItem, context, size.Width, size.Height,
					consumeWhiteSpace: rectangularItem.ConsumeWhiteSpace);

			var placeholder = reportItem as IContentPlaceHolder;
			if (placeholder != null)
				return ReportCanvasLayout.Canvas(placeholder, context, size.Width, size.Height,
					consumeWhiteSpace: placeholder.ConsumeWhiteSpace);

			var listContent = reportItem as IListContent;
			if (listContent != null)
				return ReportCanvasLayout.Canvas(listContent, context, size.Width, size.Height,
				consumeWhiteSpace: listContent.ConsumeWhiteSpace);

			var reportItemContainer = reportItem as IReportItemContainer;
			if (reportItemContainer != null)
				return ReportCanvasLayout.Canvas(reportItemContainer, context, size.Width, size.Height);

			var shape = reportItem as IShape;
			if (shape != null)
				return StaticItemImpl.StaticItemLayout(reportItem, size, context.SectionSize);

			return Fixed(reportItem, size.Width, size.Height);
		}
	}

	internal static class StaticItemImpl
	{
		/// <summary>
		/// _range is stored only when the fragment is smaller than the full item or starts at a
		/// nonzero offset. It holds the full width, full height, horizontal offset and vertical
		/// offset, in that order.
		/// </summary>
		private sealed class StaticFragment : Fragment, IStaticContentRange
		{
			private readonly int[] _range;

			public StaticFragment(IReportItem item,
				Size<int> fullSize, Arrangement2 arrangement, int offsetX, int offsetY, int width, int height)
				: base(item, width, height, arrangement)
			{
				if (!Equals(fullSize, Size) || offsetX != 0 || offsetY != 0)
					_range = new[] { fullSize.Width, fullSize.Height, offsetX, offsetY };
			}

			public IReportItem Owner { get { return (IReportItem) Item; } }
			private int ItemWidth { get { return _range != null ? _range[0] : Width; } }
			private int ItemHeight { get { return _range != null ? _range[1] : Height; } }

			public float StartHorzRange
			{
				get { return _range != null ? _range[2] : 0; }
			}

			public float StartVertRange
			{
				get { return _range != null ? _range[3] : 0; }
			}

			/// <summary>
			/// Returns -1 when the fragment reaches the item's far edge. An item 500 high split at
			/// 300 with a 200-high fragment gives 300 + 200 = 500 ≥ 500, so -1. The first 300-high
			/// slice gives 300.
			/// </summary>
			public float EndHorzRange
			{
				get
				{
					var value = StartHorzRange + Width;
					return value >= ItemWidth ? -1 : value;
				}
			}

			public float EndVertRange
			{
				get
				{
					var value = StartVertRange + Height;
					return value >= ItemHeight ? -1 : value;
				}
			}

			/// <summary>
			/// An item is complete on an axis only when its fragment starts at 0 and its end range
			/// is -1.
			/// </summary>
			public bool CompleteItemHorizontally
			{
				get { return StartHorzRange == 0 && EndHorzRange == -1; }
			}

			public bool CompleteItemVertically
			{
				get { return StartVertRange == 0 && EndVertRange == -1; }
			}
		}

		/// <summary>
		/// Splits a static item first vertically and then horizontally, both starting at offset 0.
		/// Each split is bounded by the page size when one is given. Every fragment records both
		/// offsets, its own size and the combined arrangement of the two splits.
		/// </summary>
		public static LFunc<LFunc<IFragment>> StaticItemLayout(this IReportItem item, Size<int> size,
			Size<int>? pageSize)
		{
			if (item == null) throw new ArgumentNullException("item");

			var pageWidth = pageSize.HasValue ? pageSize.Value.Width : (int?)null;
			var pageHeight = pageSize.HasValue ? pageSize.Value.Height : (int?)null;

			return Static(size.Height, pageHeight, 0, (vArrangement, vspace, voffset) =>
				Static(size.Width, pageWidth, 0, (hArrangement, hspace, hoffset) =>
					new StaticFragment(item, size, U.CombineArrangements(vArrangement, hArrangement),
						hoffset, voffset, hspace, vspace)));
		}
	}

	/// <summary>
	/// A fragment of fixed size and arrangement for an owning item. ToString renders the size as
	/// {WxH}, for example {100x40}.
	/// </summary>
	internal class Fragment : IFragment
	{
		private readonly Arrangement2 _arrangement;
		private readonly Size<int> _size;

		public Fragment(object item, int width, int height,
			Arrangement2 arrangement = Arrangement2.None)
		{
			Item = item;
			_size = new Size<int>(width, height);
			_arrangement = arrangement;
		}

		public object Item { get; private set; }
		public int Width { get { return _size.Width; } }
		public int Height { get { return _size.Height; } }
		public Size<int> Size { get { return _size; } }
		public Arrangement2 Arrangement { get { return _arrangement; } }

		public override string ToString()
		{
			return $"{{{Width}x{Height}}}";
		}
	}

	/// <summary>
	/// Presents another static range under a different owner. Each range value is read from the
	/// wrapped range on every access, not copied.
	/// </summary>
	internal sealed class StaticContentRange : IStaticContentRange
	{
		public StaticContentRange(IReportItem owner, IStaticContentRange original)
		{
			Owner = owner;
			Original = original;
		}

		private IStaticContentRange Original { get; set; }

		public IReportItem Owner { get; private set; }
		public float StartVertRange { get { return Original.StartVertRange; } }
		public float EndVertRange { get { return Original.EndVertRange; } }
		public float StartHorzRange { get { return Original.StartHorzRange; } }
		public float EndHorzRange { get { return Original.EndHorzRange; } }
		public bool CompleteItemHorizontally { get { return Original.CompleteItemHorizontally; } }
		public bool CompleteItemVertically { get { return Original.CompleteItemVertically; } }
	}
}
