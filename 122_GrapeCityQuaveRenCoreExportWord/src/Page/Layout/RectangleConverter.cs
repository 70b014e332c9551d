/*
 * Converts a rectangle into a layout table that carries the rectangle's style, position,
 * page-break flags and report item. If any child is visible, the children are laid out within the
 * rectangle's inner width and its height. Otherwise a single empty cell of that size is used.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class RectangleConverter
	{
		public static LayoutTable Convert(IRectangle rectangle)
		{
			return Convert(rectangle, CancellationToken.None);
		}

		public static LayoutTable Convert(IRectangle rectangle, CancellationToken cancel)
		{
			Length width = ((IReportItem)rectangle).Width;
			// Side border width is subtracted only from a defined, valid width, so the inner
			// layout fits inside the borders; an undefined width passes through unchanged.
			if (!width.IsUndefined && width.IsValid)
			{
				width -= StyleExtensions2.GetActualSideBorderWidth(((IReportItem)rectangle).Style);
			}
			LayoutTable table = (((IReportItemContainer)rectangle).ReportItems.Any((IReportItem i) => !i.Hidden)) ? PageLayout.LayoutFixedSize(((IReportItemContainer)rectangle).ReportItems, width, ((IReportItem)rectangle).Height, cancel) : new LayoutTable(new Length[1] { width }, new Length[1] { ((IReportItem)rectangle).Height });
			table.Style = ((IReportItem)rectangle).Style;
			table.PageBreakAfter = ((IPageRegion)rectangle).PageBreakAtEnd;
			table.PageBreakBefore = ((IPageRegion)rectangle).PageBreakAtStart;
			table.Left = ((IReportItem)rectangle).Left;
			table.Top = ((IReportItem)rectangle).Top;
			table.ReportItem = rectangle;
			// The table is marked to take its size from the rectangle rather than from its
			// laid-out cells.
			table.InheritReportItemSize = true;
			return table;
		}
	}
}
