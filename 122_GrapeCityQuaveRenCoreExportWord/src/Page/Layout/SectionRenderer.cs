/*
 * Lays out report items as a flow and renders them into Word elements at a given content width. A
 * page section takes its width from the page size minus the report page's margins. The body takes
 * it from the page settings' own margins, divided between columns when there are several.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using D = DocumentFormat.OpenXml.Wordprocessing;
using G = GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using PageSettings = GrapeCity.QuaveRen.Core.Export.Word.PartWriters.PageSize;
	static class SectionRenderer
	{
		public static IEnumerable<OpenXmlElement> RenderSection(
			IEnumerable<G.IReportItem> items,
			PageContext context,
			G.PageBase reportPage,
			PageSettings pageSize)
		{
			// The width is assigned after the flow layout and replaces whatever width the layout
			// produced.
			var pageArea = PageLayout.LayoutAsFlow(items, context.Cancel);
			pageArea.Width = pageSize.Width - reportPage.LeftMargin - reportPage.RightMargin;
			return LayoutRenderer.Render(pageArea, context);
		}

		public static IEnumerable<OpenXmlElement> RenderBody(G.IBody body, PageContext context, PageSettings pageSize)
		{
			// These margins come from the page settings, not from the report page as in
			// RenderSection.
			var reportWidth = pageSize.Width - pageSize.LeftMargin - pageSize.RightMargin;
			// Each column gets an equal share of the width, less the spacing between columns.
			// Example: 600pt, 2 columns, 20pt spacing gives (600 - 1*20)/2 = 290pt.
			if (body.Columns > 1)
			{
				reportWidth = new PageReportModel.Length((reportWidth.ToPoints() - (body.Columns - 1) * body.ColumnSpacing.ToPoints()) / body.Columns, PageReportModel.Length.Unit.Point);
			}
			var layout = PageLayout.LayoutAsFlow(body.ReportItems, context.Cancel);
			layout.Width = reportWidth;
			// A final element is dropped if its first run starts with a page break, so the body
			// does not end with an empty page; if no elements remain, the Or call supplies one
			// empty paragraph instead.
			return LayoutRenderer
				.Render(layout, context)
				.SkipLastIf(i =>
				{
					// Only the first run and its first break are checked; a page break later in
					// the element does not count.
					var b = i.GetFirstChild<D.Run>()?.GetFirstChild<D.Break>();
					return b?.Type != null && b.Type == D.BreakValues.Page;
				})
				.Or(new[] { ParagraphFactory.EmptyParagraph("1") });
		}
	}
}
