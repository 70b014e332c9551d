/*
 * Lays out section or body report items as one flow and renders it to Word elements sized to the
 * printable width. Sections take their margins from the report page, while the body takes its
 * margins from the page size. For a multi-column body, the width is narrowed to a single column.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Core.Export.Word.PartWriters;
using GrapeCity.QuaveRen.Core.Rendering.SpreadsheetGenerator;
using GrapeCity.QuaveRen.Core.Shared.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Export;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	static class ReportRenderer
	{
		public static IEnumerable<OpenXmlElement> RenderSection(IEnumerable<IReportItem> items, DocxContext context, ReportSectionBase report, PageSize pageSize)
		{
			FlowLayout layout = LayoutManager.LayoutAsFlow(items, context.Cancel);
			layout.Width = pageSize.Width - report.Page.LeftMargin - report.Page.RightMargin;
			return FlowLayoutRenderer.Render(layout, context);
		}

		public static IEnumerable<OpenXmlElement> RenderBody(IBody body, DocxContext context, PageSize pageSize)
		{
			Length layoutWidth = pageSize.Width - pageSize.LeftMargin - pageSize.RightMargin;
			if (body.Columns > 1)
			{
				// Width of one column in points. Example: 468pt with 2 columns and 36pt spacing
				// gives (468 - 1*36)/2 = 216pt.
				layoutWidth = new Length((layoutWidth.ToPoints() - (body.Columns - 1) * body.ColumnSpacing.ToPoints()) / body.Columns, Length.Unit.Point);
			}
			FlowLayout layout = LayoutManager.LayoutAsFlow(body.ReportItems, context.Cancel);
			layout.Width = layoutWidth;
			// A last element whose first run contains a page break is dropped, so the body does
			// not end on a blank page. If nothing remains, one empty paragraph is returned so the
			// body still has content.
			return FlowLayoutRenderer.Render(layout, context)
				.SkipLastIf(x =>
				{
					W.Break pageBreak = x.GetFirstChild<W.Run>()?.GetFirstChild<W.Break>();
					return pageBreak != null && pageBreak.Type != null && pageBreak.Type.Value == W.BreakValues.Page;
				})
				.Or(OXml.EmptyParagraph("1"));
		}
	}
}
