/*
 * Converts a subreport into a layout table placed at the subreport's position, with its style,
 * bookmark and height. When there are no rows and the no-rows text is not empty, a one-cell table
 * holds that text box. Otherwise the body items of every section in the inner report are laid out
 * together at the widest section's width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class SubreportConverter
	{
		public static LayoutTable Convert(ISubreport subReport)
		{
			return Convert(subReport, CancellationToken.None);
		}

		public static LayoutTable Convert(ISubreport subReport, CancellationToken cancel)
		{
			// A subreport without a report yields null, so callers must handle a missing table.
			if (subReport.Report == null)
			{
				return null;
			}
			LayoutTable table;
			if (subReport.NoRows && !string.IsNullOrEmpty(((ITextItem)subReport.NoRowsTextBox).ContentValue))
			{
				table = LayoutTable.OneCell(subReport.NoRowsTextBox, subReport.Left, subReport.Top, subReport.Report.Width, subReport.Height);
				CellExtensions.SetReportItem(table[0, 0], subReport.NoRowsTextBox, cancel);
			}
			else
			{
				ReportBase reportBase = (ReportBase)subReport.Report;
				IEnumerable<IReportItem> items = reportBase.ReportSections.SelectMany((ReportSectionBase i) => ((IReportItemContainer)i.Body).ReportItems);
				Length width = reportBase.ReportSections.Max((ReportSectionBase i) => i.Width);
				// If no section holds any items, a single empty cell is used, sized by the widest
				// section and the subreport's height.
				table = (items.Any() ? PageLayout.LayoutFixedSize(items, width, subReport.Height, cancel) : LayoutTable.OneCell(subReport, subReport.Left, subReport.Top, width, subReport.Height));
			}
			table.Style = subReport.Style;
			table.Left = subReport.Left;
			table.Top = subReport.Top;
			table.Bookmark = subReport.Bookmark;
			// Height is set again after layout, so the table always keeps the subreport's own
			// height.
			table.Height = subReport.Height;
			return table;
		}
	}
}
