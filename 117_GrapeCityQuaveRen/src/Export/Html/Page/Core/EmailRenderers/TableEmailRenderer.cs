/*
 * Adapts the table renderer to HTML email: no thead, no table of contents, always a colgroup, and
 * each row's height set inline. The table is wrapped in a td and table the same way as in the
 * container email renderer, reusing its attribute helpers. That renderer also draws the no-rows
 * content.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
	internal sealed class TableEmailRenderer : TableRenderer
	{
		private readonly ReportItemRendererBase _noRowsRenderer = new ReportItemContainerEmailRenderer();

		protected override ReportItemRendererBase NoRowsRenderer => _noRowsRenderer;

		protected override bool WithThead(ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			return false;
		}

		protected override bool SupportsTOC => false;

		protected override bool WithColgroup => true;

		/// <summary>
		/// The attributes argument is not written; only the row height from GetRowHeight goes on
		/// the tr.
		/// </summary>
		protected override void RenderBeginTR(IPageRenderingContext context, IGrid grid, int rowIndex, NameValueCollection attributes = null)
		{
			context.BodyWriter.WriteCustomTag(
				"tr",
				"style",
				"height:" + HtmlUtils.GetTranslatedLength(GetRowHeight(grid, rowIndex), context.MainContext.Units)
			);
		}

		/// <summary>
		/// Outside a table, a spanning td wraps the table, which is opened through WriteOpeningTag
		/// with spans reset. Inside a table cell, the td carries the item and a full-width table
		/// follows. In both cases RenderCloseTag ends the two tags.
		/// </summary>
		protected override void RenderOpenTag(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			if ((renderInfo.Flags & RenderOptions.InTable) == 0)
			{
				context.BodyWriter.WriteCustomTag("td", ReportItemContainerEmailRenderer.GetTableCellAttributes(renderInfo, true));
				renderInfo = ReportItemContainerEmailRenderer.PrepareRenderInfo(renderInfo);
				WriteOpeningTag(context, layoutArea, renderInfo, "table", ReportItemContainerEmailRenderer.GetTableAttributes(false));
				return;
			}

			renderInfo = renderInfo.AddFlags(RenderOptions.NoPositioning | RenderOptions.NotShifted);
			WriteOpeningTag(context, layoutArea, renderInfo, "td", ReportItemContainerEmailRenderer.GetTableCellAttributes(renderInfo, false));
			context.BodyWriter.WriteCustomTag("table", ReportItemContainerEmailRenderer.GetTableAttributes(true));
		}

		protected override void RenderCell(IPageRenderingContext context, IGridCell cell, ILayoutArea cellArea, ILayoutArea area, RenderOptions inheritRenderFlags, HtmlUtils.HtmlBorders border, NameValueCollection attributes = null)
		{
			// A missing, contentless or hidden cell still needs a td with the cell's spans, or the
			// cells after it would shift in the HTML table.
			if (area is null || area.ContentRange is null || HtmlUtils.IsHidden(area))
			{
				context.BodyWriter.RenderBeginTag("td");
				var colSpan = cell.ColumnSpan;
				if (colSpan > 1)
				{
					context.BodyWriter.AddAttribute("colspan", colSpan.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				var rowSpan = cell.RowSpan;
				if (rowSpan > 1)
				{
					context.BodyWriter.AddAttribute("rowspan", rowSpan.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				context.BodyWriter.RenderEndTag();
			}
			else
			{
				var renderer = context.MainContext.GetRenderer(area);
				if (renderer != null)
				{
					// With InTable set, a nested container or table opens a td for itself instead
					// of a spanning wrapper. The spans come from the grid cell.
					inheritRenderFlags |= RenderOptions.NoPositioning | RenderOptions.InTable;
					renderer.Render(context, area, new RenderInfo(inheritRenderFlags, cell.RowSpan, cell.ColumnSpan));
				}
			}
		}

		protected override void RenderCloseTag(IPageRenderingContext context)
		{
			context.BodyWriter.RenderEndTag();
			context.BodyWriter.RenderEndTag();
		}
	}
}
