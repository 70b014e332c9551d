/*
 * Draws a table by walking its visible rows and their visible cells, letting the table's
 * ITableRender hook take over at each level. If the hook's TableRender or RowRender returns true,
 * the default walk below it is skipped. Cells have no default drawing: they are drawn only through
 * the hook's CellRender, and only for PageCell instances. After the rows, a GraphicsRenderContext
 * also gets the table's border lines drawn with GDI+ in device pixels.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Document.Internal
{
	internal static class TableRenderExtensions
	{
		// Methods
		public static void Render(this BaseTable baseTable, IRenderContext context)
		{
			ITableRender tableRender = baseTable.TableRender;
			if (tableRender != null)
			{
				// A true result means the hook drew the whole table itself, so both the row walk
				// and the border lines are skipped.
				if (baseTable.TableRender.TableRender(baseTable, context))
				{
					return;
				}
			}
			foreach (Row row in baseTable.Rows)
			{
				if (!(!row.Visible))
				{
					Render(row, context);
				}
			}
			// Border lines are drawn only for a GraphicsRenderContext; any other context gets the
			// rows alone.
			GraphicsRenderContext graphicsRenderContext = context as GraphicsRenderContext;
			if (graphicsRenderContext != null)
			{
				RenderBorderLines(baseTable.BorderLines, graphicsRenderContext.Graphics, graphicsRenderContext.Offset);
			}
		}

		/// <summary>
		/// Line points and the offset are scaled by the DPI to get pixels: at 96 DPI, a start X of
		/// 1.5 with an offset X of 0.5 is drawn at (1.5 + 0.5) * 96 = 192.
		/// </summary>
		public static void RenderBorderLines(ArrayList borderLines, Graphics graphics, PointF offset)
		{
			float dpiX = graphics.DpiX;
			float dpiY = graphics.DpiY;
			PointF aPointF_ = PointF.Empty;
			PointF aPointF_2 = PointF.Empty;
			Pen pen = new Pen(Color.Black);
			// Square caps extend each end by half the pen width, so lines that meet at a corner
			// overlap instead of leaving a notch.
			pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
			// The caller's smoothing mode is saved here and restored after the loop.
			SmoothingMode smoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			int num = borderLines.Count;
			for (int i = 0; i < num; i++)
			{
				BorderLine borderLine = borderLines[i] as BorderLine;
				aPointF_.X = borderLine.StartPoint.X * dpiX;
				aPointF_.Y = borderLine.StartPoint.Y * dpiY;
				aPointF_.X += offset.X * dpiX;
				aPointF_.Y += offset.Y * dpiY;
				aPointF_2.X = borderLine.EndPoint.X * dpiX;
				aPointF_2.Y = borderLine.EndPoint.Y * dpiY;
				aPointF_2.X += offset.X * dpiX;
				aPointF_2.Y += offset.Y * dpiY;
				pen.Color = borderLine.Color;
				// Thickness is scaled by the horizontal DPI only, so vertical and horizontal lines
				// get the same width.
				pen.Width = borderLine.Thickness * dpiX;
				pen.DashStyle = borderLine.Style;
				graphics.DrawLine(pen, aPointF_, aPointF_2);
			}
			pen.Dispose();
			graphics.SmoothingMode = smoothingMode;
		}

		public static void Render(this Row row, IRenderContext context)
		{
			BaseTable table = row.Table;
			if (table != null)
			{
				ITableRender tableRender = row.Table.TableRender;
				if (tableRender != null)
				{
					// A true result means the hook drew the row, so its cells are not visited.
					if (row.Table.TableRender.RowRender(row, context))
					{
						return;
					}
				}
			}
			CellCollection cells = row.Cells;
			int count = cells.Count;
			for (int i = 0; i < count; i++)
			{
				IInternalTableCell internalTableCell = cells[i] as IInternalTableCell;
				if ((internalTableCell as ITableCell).Visible)
				{
					Render(internalTableCell, context);
				}
			}
		}

		public static void Render(this IInternalTableCell cell, IRenderContext context)
		{
			// Any cell that is not a PageCell, or that lacks a site, table or hook, is silently
			// not drawn.
			PageCell pageCell = cell as PageCell;
			if (pageCell != null)
			{
				if (pageCell.Site != null)
				{
					if (pageCell.Site.Table != null)
					{
						if (pageCell.Site.Table.TableRender != null)
						{
							pageCell.Site.Table.TableRender.CellRender(pageCell, context);
							return;
						}
					}
				}
			}
		}
	}
}
