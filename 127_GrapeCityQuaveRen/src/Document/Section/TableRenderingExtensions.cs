/*
 * Draws a table row by row, then cell by cell, letting the table's TableRender hook take over at
 * each level. When the table-level or row-level hook returns true, default drawing at that level
 * is skipped. After the rows, border lines are drawn with GDI+, but only for a
 * GraphicsRenderContext.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Utility;

namespace GrapeCity.QuaveRen.Document.Section
{
	internal static class TableRenderingExtensions
	{
		public static void Render(this BaseTable baseTable, IRenderContext context)
		{
			if (baseTable.TableRender != null)
			{
				if (baseTable.TableRender.TableRender(baseTable, context))
					return;
			}

			// Hidden rows are skipped entirely, including their cells.
			foreach (Row row in baseTable.Rows)
			{
				if (!row.Visible)
					continue;

				Render(row, context);
			}

			var graphicsContext = context as GraphicsRenderContext;
			if (graphicsContext != null)
				RenderBorderLines(baseTable.BorderLines, graphicsContext.Graphics, graphicsContext.Offset);
		}

		/// <summary>
		/// Points and thickness are multiplied by DPI, so they are in inches. For example, a start
		/// X of 1 plus an offset X of 0.5 at 96 DPI lands at pixel 144.
		/// </summary>
		public static void RenderBorderLines(ArrayList borderLines, Graphics graphics, PointF offset)
		{
			var dpiX = graphics.DpiX;
			var dpiY = graphics.DpiY;
			var point1 = PointF.Empty;
			var point2 = PointF.Empty;
			var tablePen = new Pen(Color.Black);
			// Square caps extend each segment by half the pen width, so adjoining borders meet at
			// the corners.
			tablePen.SetLineCap(LineCap.Square,
							LineCap.Square, DashCap.Flat);

			var origSmoothing = graphics.SmoothingMode;
			// Antialiasing is turned on for the border lines, and the caller's smoothing mode is
			// put back after the loop.
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			BorderLine borderLine;
			int count = borderLines.Count;
			for (var i = 0; i < count; i++)
			{
				borderLine = borderLines[i] as BorderLine;
				point1.X = borderLine.StartPoint.X * dpiX;
				point1.Y = borderLine.StartPoint.Y * dpiY;
				point1.X += offset.X * dpiX;
				point1.Y += offset.Y * dpiY;
				point2.X = borderLine.EndPoint.X * dpiX;
				point2.Y = borderLine.EndPoint.Y * dpiY;
				point2.X += offset.X * dpiX;
				point2.Y += offset.Y * dpiY;
				tablePen.Color = borderLine.Color;
				// Width is scaled by DpiX only, whatever the line's direction.
				tablePen.Width = borderLine.Thickness * dpiX;
				tablePen.DashStyle = borderLine.Style;
				graphics.DrawLine(tablePen, point1, point2);
			}

			tablePen.Dispose();

			graphics.SmoothingMode = origSmoothing;
		}

		public static void Render(this Row row, IRenderContext context)
		{
			if (row.Table != null && row.Table.TableRender != null)
			{
				if (row.Table.TableRender.RowRender(row, context))
					return;
			}

			foreach (var cell in row.Cells)
			{
				// A cell is drawn only if it is an IInternalTableCell and visible.
				if (cell is IInternalTableCell internalCell && (internalCell as ITableCell).Visible)
					Render(internalCell, context);
			}
		}

		public static void Render(this IInternalTableCell cell, IRenderContext context)
		{
			// Only PageCell instances whose site leads to a table with a TableRender get drawn.
			// Every other cell draws nothing.
			var customCell = cell as PageCell;
			if (customCell?.Site?.Table?.TableRender != null)
				customCell.Site.Table.TableRender.CellRender(customCell, context);
		}
	}
}
