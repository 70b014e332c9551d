/*
 * Holds report tables placed in a text flow and finds each one by the character position where it
 * sits. LayoutTables prepares every table for a width. VerifyTableWidths flags tables wider than
 * the available width, and ReLayoutTables recomputes cell widths for the flagged ones and clears
 * the flag. UpdateTablePositions shifts stored positions after text changes. The render methods
 * look a table up by position and draw it to a Graphics or a page canvas.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal sealed class TableList : List<ReportTable>, ICloneable
	{
		/// <summary>
		/// LayoutTables copies this onto the isDesignTime field of every table that has at least
		/// one row.
		/// </summary>
		internal bool IsDesignTime;

		public TableList()
		{
		}

		private TableList(IEnumerable<ReportTable> tables)
			: base(tables)
		{
		}

		public object Clone()
		{
			IList<ReportTable> list = new List<ReportTable>();
			foreach (ReportTable table in this)
			{
				list.Add((ReportTable)table.Clone());
			}
			return new TableList(list);
		}

		/// <summary>
		/// Matches CharPosition, not list index; returns the first table at that position, or null.
		/// </summary>
		internal ReportTable GetTableAtPos(int tablePositon)
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				ReportTable table = this[i];
				if (tablePositon == table.CharPosition)
				{
					return table;
				}
			}
			return null;
		}

		internal void RenderToGraphics(Graphics g, int tableIndex, PointF tableOffset, float startPos, float endPos)
		{
			// tableIndex is used as a character position; a position with no table draws nothing.
			ReportTable tableAtPos = GetTableAtPos(tableIndex);
			if (tableAtPos == null)
			{
				return;
			}
			GraphicsRenderContext2 canvas = new GraphicsRenderContext2(g, tableOffset);
			tableAtPos.Render(canvas);
		}

		public void RenderToPage(DrawCanvas page, int tableIndex, PointF pageOffSet, PointF tableOffSet, float docWidth, float startPos, float endPos)
		{
			ReportTable tableAtPos = GetTableAtPos(tableIndex);
			if (tableAtPos == null)
			{
				return;
			}
			// The bounds origin is the table location plus tableOffSet, e.g. location (10, 20)
			// with offset (5, 5) gives (15, 25); width is docWidth and height is endPos.
			float x = tableAtPos.Location.X + tableOffSet.X;
			float y = tableAtPos.Location.Y + tableOffSet.Y;
			float width = docWidth;
			float height = endPos;
			tableAtPos.Render(new TableRenderContext
			{
				pageOffset = tableOffSet,
				startPos = startPos,
				endPos = endPos,
				page = page,
				bounds = new RectangleF(x, y, width, height),
				backColor = Color.Transparent,
				tag = null
			});
		}

		internal void LayoutTables(float availableWidth)
		{
			foreach (ReportTable table in this)
			{
				// Only the first visible row sizes and places the table; a table with no visible
				// rows gets no SetWidthAndLocation call, yet still runs the passes below.
				foreach (SplitTableRow row in table.Rows)
				{
					table.isDesignTime = IsDesignTime;
					if (!row.Visible)
					{
						continue;
					}
					table.SetWidthAndLocation(row, availableWidth);
					break;
				}
				table.ComputeRowColSpans();
				table.ComputePadding();
				table.UpdateBordersForCell();
				table.UpdateRowsForHTMLTables();
			}
		}

		internal void ReLayoutTables(float availableWidth)
		{
			foreach (ReportTable table in this)
			{
				foreach (SplitTableRow row in table.Rows)
				{
					if (row.Visible)
					{
						// Only the first visible row is looked at, and only tables flagged by
						// VerifyTableWidths go on; the layout is set to Fixed before widths are
						// computed.
						if (!table.NeedsReLayout)
						{
							break;
						}
						table.TableLayout = TableLayoutType.Fixed;
						// Borders and cell spacing come off first, e.g. 600 with borders 1+1 and
						// spacing 2+2 leaves 594 for the cells.
						availableWidth -= table.BorderWidth.Left + table.BorderWidth.Right;
						availableWidth -= table.CellSpacingLeft + table.CellSpacingRight;
						if (table.IsHTMLTable)
						{
							table.ComputeCellWidthsForHtmlTables(availableWidth);
						}
						else
						{
							table.ComputeCellWidthsForRTFTables(availableWidth);
						}
						table.NeedsReLayout = false;
						break;
					}
				}
			}
		}

		internal bool VerifyTableWidths(float availableWidth)
		{
			bool result = false;
			foreach (ReportTable table in this)
			{
				// Strict comparison: a table exactly as wide as availableWidth is not flagged.
				if (table.Bounds.Width > availableWidth)
				{
					table.NeedsReLayout = true;
					result = true;
				}
			}
			return result;
		}

		internal void UpdateTablePositions(long curPos, int offset)
		{
			int count = Count;
			if (count <= 0)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				ReportTable table = this[i];
				// For a table that straddles curPos, cells before curPos stay put, a cell
				// containing curPos grows at its end, and cells after it move by offset; a cell
				// ending exactly at curPos matches none of these tests.
				if (table.CharPosition < curPos && table.endPos > curPos)
				{
					int count2 = table.Rows.Count;
					for (int j = 0; j < count2; j++)
					{
						SplitTableRow row = (SplitTableRow)table.Rows[j];
						int count3 = row.Cells.Count;
						for (int k = 0; k < count3; k++)
						{
							ReportTableCell cell = (ReportTableCell)row.Cells[k];
							int currentPosition = cell.CurrentPosition;
							int endPosition = cell.EndPosition;
							if (currentPosition <= curPos && endPosition < curPos)
							{
								continue;
							}
							if (currentPosition <= curPos && endPosition > curPos)
							{
								cell.EndPosition += offset;
								table.endPos += offset;
								continue;
							}
							if (currentPosition >= curPos && endPosition > curPos)
							{
								cell.CurrentPosition += offset;
								cell.EndPosition += offset;
								table.endPos += offset;
							}
						}
					}
					continue;
				}
				// Tables that lie before curPos or start exactly at it stay put; later ones shift
				// together with their cells, e.g. curPos 100 and offset 5 move a table at 120 to
				// 125.
				if (table.CharPosition <= curPos)
				{
					continue;
				}
				table.CharPosition += offset;
				int count4 = table.Rows.Count;
				for (int l = 0; l < count4; l++)
				{
					SplitTableRow row2 = (SplitTableRow)table.Rows[l];
					int count5 = row2.Cells.Count;
					for (int m = 0; m < count5; m++)
					{
						ReportTableCell cell2 = (ReportTableCell)row2.Cells[m];
						cell2.CurrentPosition += offset;
						cell2.EndPosition += offset;
					}
				}
				table.endPos += offset;
			}
		}

		public override string ToString()
		{
			// Returns only the first table's text, or an empty string for an empty list.
			foreach (ReportTable item in this)
			{
				return item.ToString();
			}
			return string.Empty;
		}
	}
}
