/*
 * Draws a table onto a PDF page, border lines first and then cells row by row. Only page cells
 * produce output. Each page cell's fonts are added to the engine, and its canvas items are
 * rendered at the table's location inside a saved and restored page state.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using DataDynamics.JaldaFen.PdfEngine;
	using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
	using GrapeCity.QuaveRen.Document.Section;
	using Win;
	using Win.Tools;
	using QuaveRen.Core.Document.Utility;

	internal class PdfTableRenderer
	{
		private readonly Table _table;
		private readonly PsPage _page;
		private readonly IDictionary<int, int> _pagesMap;
		private readonly IEnumerable<Bookmark> _bookmarks;
		private PointF _offset;
		private readonly PdfRender _engine;

		/// <summary>
		/// Engine, table and page must be non-null, while bookmarks and pagesMap are passed to
		/// canvas rendering unchecked.
		/// </summary>
		public PdfTableRenderer(PdfRender engine, Table table, PsPage page, PointF offset, IEnumerable<Bookmark> bookmarks, IDictionary<int, int> pagesMap)
		{
			if (table == null)
				throw new ArgumentNullException(nameof(table));
			if (page == null)
				throw new ArgumentNullException(nameof(page));
			if (engine == null)
				throw new ArgumentNullException(nameof(engine));

			_table = table;
			_page = page;
			_pagesMap = pagesMap;
			_bookmarks = bookmarks;
			_offset = offset;
			_engine = engine;
		}

		public Table Table => _table;

		public void Render()
		{
			RenderBorderLines();
			foreach (Row row in _table.Rows)
			{
				RenderRow(row);
			}
		}

		private void RenderRow(Row row)
		{
			foreach (ITableCell cell in row.Cells)
			{
				RenderCell(cell);
			}
		}

		private void RenderCell(ITableCell cell)
		{
			RectangleF adjustedCellBounds = cell.Bounds;
			adjustedCellBounds.Offset(_table.Bounds.Location);
			var pageCell = cell as PageCell;
			if (pageCell != null)
			{
				var pageItems = pageCell.Page.CanvasItems.Cast<CanvasItem>().GetEnumerator();
				try
				{
					// FontOffset records the engine index where this page's fonts start, set
					// before they are added.
					_engine.FontOffset = _engine.NextFontIndex;
					for (int i = 0, n = pageCell.Page.Fonts.Count; i < n; i++)
					{
						var font = pageCell.Page.Fonts[i].ToGdi();
						_engine.Fonts.AddFont(_engine.NextFontIndex, font.Name, font.Style, font.SizeInPoints, false);
					}
					// The state is restored in finally, so changes made while drawing the cell's
					// items do not outlive it, even if drawing throws.
					_page.SaveState();
					PdfExport.RenderCanvasItems(_engine, pageItems, _page, _table.Bounds.Location, _bookmarks, _pagesMap);
				}
				finally
				{
					_page.RestoreState();
				}
			}
		}

		private void RenderBorderLines()
		{
			int count = _table.BorderLines.Count;
			PointF start = PointF.Empty;
			PointF end = PointF.Empty;

			for (int i = 0; i < count; i++)
			{
				// Line points are relative to the table, so a start of (10, 5) in a table at (100,
				// 200) is drawn at (110, 205).
				var borderLine = _table.BorderLines[i] as BorderLine;
				start = borderLine.StartPoint;
				start.X += _table.Bounds.X;
				start.Y += _table.Bounds.Y;
				end = borderLine.EndPoint;
				end.X += _table.Bounds.X;
				end.Y += _table.Bounds.Y;
				_page.DrawLine(
					borderLine.Color,
					start.X, start.Y,
					end.X, end.Y,
					borderLine.Style.ToGdi(), borderLine.Thickness);
			}
		}

		/// <summary>
		/// Calls to this method are removed at compile time unless DEBUGX is defined.
		/// </summary>
		[Conditional("DEBUGX")]
		private void DebugCell(ITableCell cell, RectangleF adjustedCellBounds)
		{
			_page.DrawRect(Color.FromArgb(200,0,0), adjustedCellBounds, System.Drawing.Drawing2D.DashStyle.Dot, 0.015f);
		}
	}
}
