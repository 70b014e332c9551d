/*
 * Turns a table into output for one of two targets, chosen by the type of the render context. With
 * a PagesRenderContext, TableRender builds a PageTable on the page and adds one section row per
 * table row, storing that row in the context's tag, where RowRender expects to find it. RowRender
 * then adds a PageCell for each visible cell and hands each cell its page through the tag. With an
 * ARGraphicsRenderContext, rows and cells render onto the surface and TableRender then draws the
 * border lines. Any other context makes each method return false.
 */
using GrapeCity.QuaveRen.Document.Section;
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls.Table
{
	/// <summary>
	/// Renders tables and rows to pages or to a graphics surface.
	/// </summary>
	internal class CustomTableRenders : ITableRender
	{
		public bool TableRender(BaseTable table, IRenderContext context)
		{
			if (context is PagesRenderContext)
			{
				PagesRenderContext ctx = (PagesRenderContext)context;
				RectangleF rcBounds = ctx.bounds;
				// The clip is saved here and restored once the table is built, so narrowing it to
				// the border-inflated bounds affects only this table.
				ctx.page.SaveClip();
				RectangleF rc = table.Border.InflateInches(ctx.cache.Graphics, rcBounds);
				ctx.page.IntersectClip(rc);

				// The background is painted across the uninflated bounds before the table is
				// added, and only for a real color and a nonzero height.
				if (ctx.backColor != Color.Transparent && ctx.backColor != Color.Empty && rcBounds.Height != 0)
				{
					ctx.page.BackColor = ctx.backColor;
					ctx.page.FillRect(rcBounds);
				}

				PageTable pt = ctx.page.DrawTable(rcBounds);
				// Layout stays suspended while attributes, rows and columns are added, and is
				// resumed only once they are all in place.
				pt.SuspendLayout();

				pt.Attributes.Width.Type = table.Attributes.Width.Type;
				pt.Attributes.Width.Value = table.Attributes.Width.Value;
				pt.Attributes.Height.Type = table.Attributes.Height.Type;
				pt.Attributes.Height.Value = table.Attributes.Height.Value;

				pt.CellPadding = table.CellPadding;
				pt.CellSpacing = table.CellSpacing;
				pt.Summary = table.Summary;
				pt.Border = table.Border;
				pt.Rules = table.Rules;


				GrapeCity.QuaveRen.Document.Section.Row prt;
				Row r;
				RowCollection rows;

				rows = table.Rows;
				int rowsCount = rows.Count;

				for (int i = 0; i < rowsCount; i++)
				{
					r = rows[i];
					prt = new GrapeCity.QuaveRen.Document.Section.Row();
					prt.Height = r.Height;
					pt.Rows.Add(prt);

					// The tag is reset for every row so the row's rendering gets the section row
					// just added, to which RowRender adds the cells.
					ctx.tag = prt;

					r.Render(ctx);

					// Stops after a row marked as the last to render, so later rows get no section
					// row, while all columns are still added below.
					if (r.LastRowToRender)
						break;
				}

				GrapeCity.QuaveRen.Document.Section.Column pc;
				Column c;

				for (int i = 0; i < table.Columns.Count; i++)
				{
					c = table.Columns[i];

					pc = new GrapeCity.QuaveRen.Document.Section.Column();
					pc.Attributes.Width.Type = c.Attributes.Width.Type;
					pc.Attributes.Width.Value = c.Attributes.Width.Value;

					pt.Columns.Add(pc);
				}

				pt.ResumeLayout();
				ctx.page.RestoreClip();

				return true;
			}
			else if (context is ARGraphicsRenderContext)
			{
				RowCollection rows;
				Row r;

				rows = table.Rows;

				// Here every row is rendered with no last-row check, and the borders are drawn
				// afterward on top of them.
				for (int i = 0; i < table.Rows.Count; i++)
				{
					r = table.Rows[i];

					r.Render(context);
				}

				PointF start = PointF.Empty;
				PointF end = PointF.Empty;
				Pen pen = new Pen(Color.Black);
				// Square caps extend each line past its end points by half the pen width.
				pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
				ARGraphicsRenderContext graphicsContext = context as ARGraphicsRenderContext;

				Graphics graphics = graphicsContext.Graphics.Graphics;

				float dpiX = graphics.DpiX;
				float dpiY = graphics.DpiY;

				// High-quality smoothing is used only for the border lines, and the previous mode
				// is put back afterward.
				var oldSmoothing = graphics.SmoothingMode;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

				int count = table.BorderLines.Count;
				for (int i = 0; i < count; i++)
				{
					BorderLine line = table.BorderLines[i] as BorderLine;

					// Line points are scaled by the surface DPI, then shifted by the offset; for
					// example, X 0.5 at 96 DPI with offset X 10 gives 58.
					start.X = (line.StartPoint.X * dpiX);
					start.Y = (line.StartPoint.Y * dpiY);
					start.X += graphicsContext.Offset.X;
					start.Y += graphicsContext.Offset.Y;
					end.X = (line.EndPoint.X * dpiX);
					end.Y = (line.EndPoint.Y * dpiY);
					end.X += graphicsContext.Offset.X;
					end.Y += graphicsContext.Offset.Y;

					// One pen is reused for all lines, with its color, width and dash style taken
					// from each line.
					pen.Color = line.Color;
					pen.Width = line.Thickness;
					pen.DashStyle = line.Style;

					graphics.DrawLine(pen, start, end);
				}

				pen.Dispose();

				graphics.SmoothingMode = oldSmoothing;

				return true;
			}
			else return false;
		}

		public bool RowRender(Row row, IRenderContext context)
		{
			if (context is PagesRenderContext)
			{
				GrapeCity.QuaveRen.Document.Section.Row prt;
				GrapeCity.QuaveRen.Document.Section.PageCell pc;

				PagesRenderContext ctx = (PagesRenderContext)context;

				// Expects the tag to hold the section row that TableRender stored before rendering
				// this row.
				prt = (GrapeCity.QuaveRen.Document.Section.Row)ctx.tag;

				IInternalTableCell c;
				ITableCell c1;
				CellCollection cells = row.Cells;

				for (int i = 0; i < cells.Count; i++)
				{
					c = cells[i] as IInternalTableCell;
					c1 = c as ITableCell;

					// Hidden cells get no PageCell, so the section row holds only the visible
					// cells.
					if (!c1.Visible)
						continue;

					pc = new GrapeCity.QuaveRen.Document.Section.PageCell();

					prt.Cells.Add(pc);

					pc.Attributes.Align = c1.Attributes.Align;
					pc.Attributes.VAlign = c1.Attributes.VAlign;
					pc.Attributes.ColSpan = c1.Attributes.ColSpan;
					pc.Attributes.RowSpan = c1.Attributes.RowSpan;
					pc.Attributes.Width.Type = c1.Attributes.Width.Type;
					pc.Attributes.Width.Value = c1.Attributes.Width.Value;
					pc.Attributes.Height.Type = c1.Attributes.Height.Type;
					pc.Attributes.Height.Value = c1.Attributes.Height.Value;
					pc.Attributes.Border = c1.Attributes.Border;
					pc.Bounds = c1.Bounds;

					// The tag now carries the new cell's page, so the cell receives its own page
					// through the context.
					ctx.tag = pc.Page;
					c.Render(ctx);
				}

				return true;
			}
			else if (context is ARGraphicsRenderContext)
			{
				IInternalTableCell cell;

				CellCollection cells = row.Cells;

				// This branch renders every cell, visible or not, with the given context.
				for (int i = 0; i < cells.Count; i++)
				{
					cell = cells[i] as IInternalTableCell;
					cell.Render(context);
				}

				return true;
			}
			else return false;
		}

		/// <summary>
		/// Returns false for every context, so no single cell is rendered here.
		/// </summary>
		public bool CellRender(ITableCell cell, IRenderContext context)
		{
			return false;
		}
	}
}
