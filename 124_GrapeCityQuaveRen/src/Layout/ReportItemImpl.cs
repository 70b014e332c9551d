/*
 * Chooses and wraps the layout for one report item. ComposeLayout measures the item, gives hidden
 * items an empty placeholder, and otherwise asks SelectLayout for a kind-specific layout, then
 * wraps it with arranging, keep-together and page-break handling. SelectLayout tests the item
 * against each known kind in a fixed order, and container kinds call back into ReportCanvasLayout,
 * which runs ComposeLayout for every child.
 */
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Extensions methods required to provide essential measurements on report items during layouting.
    /// It is necessary to employ a messaging approach to support customization on the IReportItem objects types.
	/// </summary>
	internal static class ReportItemImpl
	{
		public static LFunc<LFunc<IFragment>> ComposeLayout(this LayoutScope context, IReportItem reportItem, int? width, int? height, Size<int> headerSize = default(Size<int>))
		{
			var reportItemSize = reportItem.MeasureItem(width, height, true);
			var delayedHidden = false;
			if (reportItem is IToggleReceiver toggler)
				delayedHidden = !string.IsNullOrEmpty(toggler.ToggleItem);

			bool isDelayedHidded = reportItem.IsDelayedHidded();
			// An item with IsDelayedHidded set is laid out normally unless it also has a toggle
			// item; other hidden items become empty fragments.
			if (reportItem.Hidden && (!isDelayedHidded || delayedHidden))
			{
				// A statically hidden item keeps its measured size; a toggled or dynamically
				// hidden one gets zero height and takes no vertical space.
				if (!delayedHidden && !reportItem.IsDynamicallyHidden)
				{
					return L2.Divisible(reportItemSize.Width, reportItemSize.Height, (int w, int h) => new EmptyFragment(reportItem));
				}
				else
				{
					return L2.Divisible(reportItemSize.Width, 0, (int w, int h) => new EmptyFragment(reportItem));
				}
			}

			var layout = context.SelectLayout(reportItem, reportItemSize);
			return WrapLayout(context, reportItem, layout, headerSize);
		}

		private static LFunc<LFunc<IFragment>> WrapLayout(LayoutScope context, IReportItem reportItem, LFunc<LFunc<IFragment>> layout, Size<int> headerSize)
		{
			// Arranging is skipped inside cells and added only when the item asks for it.
			if (!context.InsideCell && reportItem.RequireArranging(context))
			{
				layout = L2.Arrange(layout, context.IsFpl);
			}
			// Keep-together applies only in the section body outside galley mode; its size is the
			// section size minus the header size, e.g. a section 1000 high with a header 50 high
			// gives 950.
			if (reportItem.KeepTogether && context.PageSection == LayoutPageSectionType.SectionBody && !context.GalleyMode)
			{
				var totalSize = context.SectionSize ?? Size<int>.Empty;
				totalSize.Height -= headerSize.Height;
				totalSize.Width -= headerSize.Width;
				layout = L2.KeepTogether(layout, totalSize);
			}

			// A page-break wrapper is added only when the break location is not None, and the
			// new-page setting travels with it.
			var pageBreak = reportItem.GetPageBreak();
			var newPage = reportItem.GetNewPage();
			if (pageBreak != GrapeCity.QuaveRen.PageReportModel.BreakLocation.None)
			{
				layout = L2.PageBreak(layout, pageBreak, newPage);
			}

			return layout;
		}

		public static LFunc<LFunc<IFragment>> SelectLayout(this LayoutScope context, IReportItem reportItem, Size<int> size)
		{
			var textItem = reportItem as ITextItem;
			if (textItem != null)
			{
				var internalItem = textItem as IReportItemInternal;
				var program = internalItem?.Program as ReportsCore.Rendering.Components.TextBoxProgram;
				var staticTextBox = program?.StaticInstance;
				// A text box reuses a layout stored on its program; when none is stored and the
				// program has a static instance, the new layout is memoized and stored so later
				// calls return it directly.
				if (program != null && program.LayoutProgram != null)
				{
					return (LFunc<LFunc<IFragment>>)program.LayoutProgram;
				}
				var result = L2.TextBox(context, textItem, size.Width, size.Height);
				if (staticTextBox != null && program.LayoutProgram == null)
				{
					// note we are trying to memoize the grouping boxes: however due to expression
					// evaluation nuances this type is problematic and the grouping dynamic expression boxes cannot be memoized
					program.LayoutProgram = result = L.Memoize(result);
				}
				return result;
			}

			var dataRegion = reportItem as IDataRegion;
			// A data region with no rows and a non-empty no-rows message is replaced by its
			// no-rows text box at the same size.
			if (dataRegion != null && !string.IsNullOrEmpty(dataRegion.NoRowsMessage) && dataRegion.NoRows)
			{
				return context.ComposeLayout(dataRegion.NoRowsTextBox, size.Width, size.Height);
			}

			// Each check returns on a match, so an item implementing several of these interfaces
			// gets the earliest matching layout; the generic container canvas near the end only
			// catches containers not matched above.
			if (reportItem is IStaticItem)
			{
				return reportItem.StaticItemLayout(size, context.SectionSize);
			}

			// ToC lists and lists are laid out in a data-region scope.
			var tocList = reportItem as ITocList;
			if (tocList != null)
			{
				return context.EnterDataRegionContext().TocListLayout(tocList);
			}

			var list = reportItem as IList;
			if (list != null)
			{
				return context.EnterDataRegionContext().ListLayout(list, size);
			}

			var table = reportItem as Extensibility.Rendering.Components.Table.ITable;
			if (table != null)
			{
				return context.TableLayout(table);
			}

			var matrix = reportItem as Extensibility.Rendering.Components.Matrix.IMatrix;
			if (matrix != null)
			{
				return context.MatrixLayout(matrix);
			}

			var tablix = reportItem as Extensibility.Rendering.Components.Tablix.ITablix;
			if (tablix != null)
			{
				return context.TablixLayout(tablix);
			}

			var bandedList = reportItem as IBandedList;
			if (bandedList != null)
			{
				return context.BandedListLayout(bandedList);
			}

			var subreport = reportItem as ISubreport;
			if (subreport != null)
			{
				return context.SubreportLayout(subreport, size.Width, size.Height);
			}

			var fixedPage = reportItem as IFixedPage;
			if (fixedPage != null)
			{
				return context.FixedPageLayout(fixedPage);
			}

			var customReportItem = reportItem as ICustomReportItem;
			if (customReportItem != null)
			{
				return customReportItem.CustomReportItemLayout(context.TextMetricsProvider, size, context.SectionSize, context.IsFpl);
			}

			//if a given report item is a container, it is assumed that the hidden child items will be explicitly handled within the child canvas alyout.
			var rectangle = reportItem as IRectangle;
			if (rectangle != null)
			{
				var scrollableRectangle = rectangle as IScrollableRectangle;
				// A rectangle can grow, shrink and consume white space unless it is scrollable
				// with an overflow other than Grow, in which case its canvas keeps a fixed size.
				if (scrollableRectangle == null || scrollableRectangle.Overflow == GrapeCity.QuaveRen.PageReportModel.Overflow.Grow)
					return context.Canvas(rectangle, size.Width, size.Height, true, true, rectangle.ConsumeWhiteSpace);
				else
					return context.Canvas(rectangle, size.Width, size.Height, false, false, false);
			}

			var contentPlaceHolder = reportItem as IContentPlaceHolder;
			if (contentPlaceHolder != null)
			{
				return context.Canvas(contentPlaceHolder, size.Width, size.Height, true, true, contentPlaceHolder.ConsumeWhiteSpace);
			}

			var listContent = reportItem as IListContent;
			if (listContent != null)
			{
				return context.Canvas(listContent, size.Width, size.Height, true, true, listContent.ConsumeWhiteSpace);
			}

			var partItem = reportItem as PartItem;
			if (partItem != null)
			{
				return partItem.PartItemLayout(context, size);
			}

			var container = reportItem as IReportItemContainer;
			if (container != null)
			{
				return context.Canvas(container, size.Width, size.Height, true, true, false);
			}

			if (reportItem is IShape)
			{
				return reportItem.StaticItemLayout(size, context.SectionSize);
			}

			// Items matching none of the kinds get a fixed layout at the measured size.
			return L2.Fixed(reportItem, size.Width, size.Height);
		}
	}
}
