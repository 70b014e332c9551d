/*
 * Renders a layout grid as a nested HTML table, with no header, no absolute layout and always with
 * column groups. BeginTable always opens two elements, a cell and a table, and CloseTable closes
 * both, so the two calls must stay paired. Rows get an explicit height, and each grid cell is
 * either handed to the renderer chosen for its content area or written as an empty cell that keeps
 * its spans. Areas this renderer cannot handle go to a TableRenderer2 fallback.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using System.Collections.Specialized;

	using static System.Globalization.CultureInfo;

	internal sealed class GridRenderer : TableRendererBase
	{
		/// <summary>
		/// A single TableRenderer2 instance is created per GridRenderer and reused for every
		/// fallback.
		/// </summary>
		private readonly AreaRendererBase fallbackRenderer = new TableRenderer2();

		protected override AreaRendererBase FallbackRenderer => fallbackRenderer;

		protected override bool ShouldRenderHeader(ILayoutArea area, RenderInfo info)
		{
			return false;
		}

		protected override bool UsesAbsoluteLayout
		{
			get
			{
				return false;
			}
		}

		protected override bool ForceColumnGroups
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The row height is the tallest height in the row, from GetMaxRowHeight, converted into
		/// the report's length units; the attributes argument is not used.
		/// </summary>
		protected override void RenderRowStart(IPageContext context, IGrid grid, int rowIndex, NameValueCollection attributes = null)
		{
			context.BodyWriter.StartElementWithAttribute("tr", "style", "height:" + HtmlStyleHelper.GetTranslatedLength(GetMaxRowHeight(grid, rowIndex), context.MainContext.Units));
		}

		protected override void BeginTable(IPageContext context, ILayoutArea area, RenderInfo info)
		{
			// Outside a table, the grid is wrapped in a new cell that takes the original spans,
			// and the table element is written with span-reset info.
			if ((info.Flags & RenderOptions.InTable) == RenderOptions.None)
			{
				context.BodyWriter.StartElementWithAttributes(HtmlTags.Td, TableRenderer2.CreateCellAttributes(info, true));
				// ResetSpans runs after the wrapping cell has been written, so only the table
				// element sees the reset spans.
				info = TableRenderer2.ResetSpans(info);
				WriteAreaAttributes(context, area, info, HtmlTags.Table, TableRenderer2.CreateTableAttributes(false));
				return;
			}

			// Inside a table, the area attributes go on the cell itself, without positioning or
			// shifting, and a plain table element is opened within it.
			info = info.AddFlags(RenderOptions.NoPositioning | RenderOptions.NotShifted);
			WriteAreaAttributes(context, area, info, HtmlTags.Td, TableRenderer2.CreateCellAttributes(info, false));
			context.BodyWriter.StartElementWithAttributes(HtmlTags.Table, TableRenderer2.CreateTableAttributes(true));
		}

		protected override void RenderCell(IPageContext context, IGridCell cell, ILayoutArea area, ILayoutArea content, RenderOptions options, HtmlStyleHelper.HtmlBorders borders, NameValueCollection attributes = null)
		{
			// Content is delegated only when it exists, has a content range and is not hidden;
			// otherwise an empty placeholder cell is written.
			if (content != null && content.ContentRange != null && !HtmlStyleHelper.IsHidden(content))
			{
				AreaRendererBase renderer = context.MainContext.GetRenderer(content);
				if (renderer != null)
				{
					options |= RenderOptions.NoPositioning | RenderOptions.InTable;
					// The cell's row and column spans travel in RenderInfo, so the content
					// renderer writes the td that holds them.
					renderer.RenderArea(context, content, new RenderInfo(options, cell.RowSpan, cell.ColumnSpan));
				}
			}
			else
			{
				// The empty td keeps the grid shape: for a cell spanning 2 columns and 1 row, only
				// colspan="2" is written, since spans of 1 are left out.
				context.BodyWriter.StartElement(HtmlTags.Td);

				int span = cell.ColumnSpan;
				if (span > 1)
				{
					context.BodyWriter.AddAttribute(HtmlAttributes.Colspan, span.ToString(InvariantCulture));
				}

				span = cell.RowSpan;
				if (span > 1)
				{
					context.BodyWriter.AddAttribute(HtmlAttributes.Rowspan, span.ToString(InvariantCulture));
				}

				context.BodyWriter.EndElement();
			}
		}

		/// <summary>
		/// Closes, in reverse order, the two elements that BeginTable opened in either branch.
		/// </summary>
		protected override void CloseTable(IPageContext context)
		{
			context.BodyWriter.EndElement(); // table
			context.BodyWriter.EndElement(); // cell
		}
	}
}
