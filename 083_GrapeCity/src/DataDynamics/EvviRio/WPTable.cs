/*
 * Holds a table built either from twip-based row data or from HTML attributes, and turns its raw
 * row, cell and merge data into the inch-based widths, spans, padding and position that layout
 * uses. The isHtmlTable flag given to the constructor chooses the branch in most methods. Non-HTML
 * tables take location and width from the row's twip values, column spans from shared cell edge
 * positions and row spans from the merge list. HTML tables take widths from cell attributes and
 * are justified inside the content width. ComputeRowColSpans runs DoRowSpans before DoColSpans
 * because the column pass hides and resets the cells that the row pass marked with RowSpan -1.
 * Both width passes use the visible row with the most cells as a template, resolve one width per
 * column, then write those widths into every visible row.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
	using UnitType = GrapeCity.QuaveRen.UnitType;

    /// <summary>
    /// State shared by the methods is the Rows collection from the base class plus the fields at
    /// the end: the merge list, the justification code jc, the real width and the computed and
    /// update flags.
    /// </summary>
    internal class WPTable : BaseTable, ICloneable
	{
		#region Constants

        /// <summary>
        /// Justification codes for jc. SetWidthAndLocation tests jc against TROWJUST_LEFT by name
        /// and against the literal values 1 and 2 in its other branches.
        /// </summary>
        internal const int TROWJUST_LEFT        = 0;
        internal const int TROWJUST_RIGHT       = 1;
        internal const int TROWJUST_CENTER      = 2;

		internal const int TCELLBORDER_TOP	    = 0;
		internal const int TCELLBORDER_BOTTOM	= 1;
		internal const int TCELLBORDER_LEFT	    = 2;
		internal const int TCELLBORDER_RIGHT	= 3;

		internal const int TROWBORDER_TOP	    = 0;
		internal const int TROWBORDER_BOTTOM	= 1;
		internal const int TROWBORDER_LEFT	    = 2;
		internal const int TROWBORDER_RIGHT	    = 3;
		internal const int TROWBORDER_HORZ	    = 4;
		internal const int TROWBORDER_VERT	    = 5;

		internal const int TCELLPATTERN_HORIZ	    = 0;
		internal const int TCELLPATTERN_VERT	    = 1;
		internal const int TCELLPATTERN_FDIAG	    = 2;
		internal const int TCELLPATTERN_BDIAG	    = 3;
		internal const int TCELLPATTERN_CROSS	    = 4;
		internal const int TCELLPATTERN_DCROSS	    = 5;
		internal const int TCELLPATTERN_DARKHORZ	= 6;
		internal const int TCELLPATTERN_DARKVERT	= 7;
		internal const int TCELLPATTERN_DARKFDIAG	= 8;
		internal const int TCELLPATTERN_DARKBDIAG	= 9;
		internal const int TCELLPATTERN_DARKCROSS   = 10;
		internal const int TCELLPATTERN_DARKDCROSS  = 11;

		internal const int TCELLVERTALIGN_TOP	    = 0;
		internal const int TCELLVERTALIGN_CENTER    = 1;
		internal const int TCELLVERTALIGN_BOTTOM    = 2;
		internal const int TCELLVERTALIGN_LRTB	    = 3;
		internal const int TCELLVERTALIGN_RLTB	    = 4;
		internal const int TCELLVERTALIGN_LRBT	    = 5;
		internal const int TCELLVERTALIGN_LRTBV	    = 6;
		internal const int TCELLVERTALIGN_RLTBV	    = 7;

		internal const int TCELLPAD_TOP	    = 0;
		internal const int TCELLPAD_BOTTOM	= 1;
		internal const int TCELLPAD_LEFT	= 2;
		internal const int TCELLPAD_RIGHT	= 3;

		internal const int TCELLPADU_TOP	= 0;
		internal const int TCELLPADU_BOTTOM	= 1;
		internal const int TCELLPADU_LEFT	= 2;
		internal const int TCELLPADU_RIGHT	= 3;

		internal const int TROWPAD_TOP	    = 0;
		internal const int TROWPAD_BOTTOM	= 1;
		internal const int TROWPAD_LEFT	    = 2;
		internal const int TROWPAD_RIGHT	= 3;

		internal const int TROWPADU_TOP	    = 0;
		internal const int TROWPADU_BOTTOM	= 1;
		internal const int TROWPADU_LEFT	= 2;
		internal const int TROWPADU_RIGHT	= 3;

		internal const int TCELLSPACING_TOP		= 0;
		internal const int TCELLSPACING_BOTTOM	= 1;
		internal const int TCELLSPACING_LEFT	= 2;
		internal const int TCELLSPACING_RIGHT	= 3;

		internal const int TCELLSPACINGU_TOP	= 0;
		internal const int TCELLSPACINGU_BOTTOM	= 1;
		internal const int TCELLSPACINGU_LEFT	= 2;
		internal const int TCELLSPACINGU_RIGHT	= 3;

		internal const int TABLESTART		= 1;
		internal const int TABLEEND			= 6;
		internal const int TABLECELLSTART	= 3;
		internal const int TABLECELLEND		= 4;
		internal const int TABLEROWSTART	= 2;
		internal const int TABLEROWEND		= 5;

		#endregion

		#region Constructors

		/// <summary>
		/// The flag is stored read-only and picks the HTML or non-HTML branch in most methods
		/// below. HTML tables start with a tiny non-zero padding and spacing, other tables with
		/// zero.
		/// </summary>
		internal WPTable(bool isHtmlTable)
		{
			m_isHtmlTable = isHtmlTable;
			FixedWidth = false;
			TableRender = new WPTableRender();
			m_BorderWidth = new WPBorderWidth();
			CalculateOutsideBorder = true;
			Attributes = new TableAttributes();
			realWidth = new NumericUnit();

			#region Determing CellPadding & CellSpacing
			if (m_isHtmlTable)
			{
				// This [0.01f] value is empirical, we need this for better output in IE.
				CellPadding = 0.01f;
				CellSpacing = 0.01f;
			}
			else
			{
				CellSpacing = 0f;
				CellPadding = 0f;
			}
			#endregion

			// Both units are fixed to inches, the unit every width computation in this class
			// returns.
			Attributes.CellPadding.Type = UnitType.Inches;
			Attributes.CellSpacing.Type = UnitType.Inches;
		}

		/// <summary>
		/// The parameterless form builds a non-HTML table.
		/// </summary>
		internal WPTable() : this(false)
		{
		}

		#endregion

		#region Public Methods & Properties

		/// <summary>
		/// Clears the split state of each row after counter and leaves counter and earlier rows as
		/// they are. With 5 rows and counter 2, only rows 3 and 4 are reset. A counter at or beyond
		/// the row count does nothing.
		/// </summary>
		internal void ResetComingRows(int counter)
		{
			int nRowVal = Rows.Count;
			if ( counter >= nRowVal )
				return ;
			
			for ( int i = counter+1 ; i < nRowVal ; i++)
			{
				if ( 1 < nRowVal )
				{
					((WPTableRow) Rows[i]).hasSplit = false;
					((WPTableRow) Rows[i]).splitCounter = 0; 
				}
			}
		}		

		/// <summary>
		/// Sets Location and Attributes.Width in inches, then computes cell widths. Non-HTML tables
		/// read twip values from the row (1440 twips per inch) and always use fixed layout. HTML
		/// tables use their width attribute, switch to auto layout when it is zero or less, and
		/// then shift Location for jc values 1 and 2.
		/// </summary>
		internal void SetWidthAndLocation(WPTableRow row, float totalContentWidth)
		{
			float originalWidth;

			if (!IsHTMLTable)
			{
				Location = new PointF(row.TableRowInfo.m_trowX / 1440f, row.TableRowInfo.m_trowY / 1440f);
				
				// The left offset replaces m_trowX as the X position and only the row's Y is kept.
				// A zero or negative X is clamped to 0 below.
				Location = new PointF(row.TableRowInfo.m_leftOffset / 1440f, Location.Y);

				if (Location.X <= 0)
					Location = new PointF(0, Location.Y);

				// A realWidth of -1 on the row info leaves RealWidth as it was.
				if (row.TableRowInfo.realWidth != -1)
				{
					RealWidth.Type = UnitType.Twips;
					RealWidth.Value = row.TableRowInfo.realWidth;
				}

				// For example, a preferred width of 8640 twips is 6 in. With 6.5 in of content,
				// row borders of 0.02 in on each side and X at 0.5 in, the table width becomes 6 -
				// 0.04 - 0.5 = 5.46 in.
				originalWidth = CalculateValue(null, row.TableRowInfo.m_preferredWidth, UnitType.Twips);

				TableLayout = TableLayoutType.FixedLayout;
				if (originalWidth >= totalContentWidth)
					originalWidth = totalContentWidth;

				originalWidth -= (row.BorderWidth.Left + row.BorderWidth.Right);
				Attributes.Width.Type = UnitType.Inches;
				Attributes.Width.Value = originalWidth - Location.X; 

				// The cell widths get the whole space to the right of the table's X, not the
				// capped preferred width.
				ComputeCellWidthsForRTFTables(totalContentWidth - Location.X);
			}
			else
			{
				originalWidth = CalculateValue(null, Attributes.Width.Value, UnitType.Inches);
				Attributes.Width.Type = UnitType.Inches;

				float borders = BorderWidth.Left + BorderWidth.Right;

				// A zero or negative width means no width was given. With a total of 0, the
				// cell-width pass hands out no extra width to any column.
				if (originalWidth <= 0)
				{
					TableLayout = TableLayoutType.AutoLayout;
					originalWidth = 0;
					ComputeCellWidthsForHtmlTables(originalWidth);
				}
				else if (originalWidth >= totalContentWidth)
				{
					// A width at or past the content width is replaced by the content width less
					// the table's left and right borders.
					originalWidth = totalContentWidth - borders;

					ComputeCellWidthsForHtmlTables(originalWidth);
				}
				else
				{
					originalWidth -= borders;

					ComputeCellWidthsForHtmlTables(originalWidth);
				}

				// The width is read again because ComputeCellWidthsForHtmlTables rewrote
				// Attributes.Width.Value, and the justification below works from that result.
				originalWidth = CalculateValue(null, Attributes.Width.Value, UnitType.Inches);
				float newWidth = originalWidth;

				if (jc == TROWJUST_LEFT)
				{
					// nop
				}
				else if (jc == 1)
				{
					// jc 1 centres the table: the computed width plus the borders plus
					// Bounds.Width is centred in the content width. With 6.5 in of content and a
					// total of 4.5 in, X becomes 1 in.
					newWidth += BorderWidth.Left + BorderWidth.Right;
					
					newWidth += Bounds.Width;
					Location = new PointF((totalContentWidth - newWidth) / 2f, Location.Y);
				}
				else if (jc == 2)
				{
					// jc 2 puts the table against the right edge; with the same numbers X becomes
					// 2 in.
					newWidth += BorderWidth.Left + BorderWidth.Right;
					newWidth += Bounds.Width;
					Location = new PointF(totalContentWidth - newWidth, Location.Y);
				}
			}
		}

		/// <summary>
		/// Fills in cell padding that cells did not set, and does nothing when there are no rows.
		/// For non-HTML tables the first visible row supplies the table's padding and its cell
		/// spacing. If no row is visible, the loop leaves the last row in firstRow and that row is
		/// used.
		/// </summary>
		internal void ComputePadding()
		{
			if (Rows.Count > 0)
			{
				if (!IsHTMLTable)
				{
					int rowsCnt = Rows.Count;
					WPTableRow firstRow = null;
					for (int i = 0; i < rowsCnt; i++)
					{
						firstRow = (WPTableRow)Rows[i];
						if (firstRow.Visible)
						{
							break;
						}
					}
					if (firstRow == null)
						return;

					Attributes.CellPadding.Top.Value = firstRow.CellPadding.Top.Value;
					Attributes.CellPadding.Bottom.Value = firstRow.CellPadding.Bottom.Value;
					Attributes.CellPadding.Left.Value = firstRow.CellPadding.Left.Value;
					Attributes.CellPadding.Right.Value = firstRow.CellPadding.Right.Value;
					// Half of the row's spacing is stored as the table's spacing.
					Attributes.CellSpacing.Value = firstRow.CellSpacing.Value / 2f;

					foreach (WPTableRow row in Rows)
					{
						foreach (WPTableCell cell in row.Cells)
						{
							// A negative padding side means the cell did not set it, so the cell
							// takes the table's value for that side.
							if (cell.Attributes.Padding.Top.Value < 0)
								cell.Attributes.Padding.Top.Value = Attributes.CellPadding.Top.Value;
							if (cell.Attributes.Padding.Right.Value < 0)
								cell.Attributes.Padding.Right.Value = Attributes.CellPadding.Right.Value;
							if (cell.Attributes.Padding.Bottom.Value < 0)
								cell.Attributes.Padding.Bottom.Value = Attributes.CellPadding.Bottom.Value;
							if (cell.Attributes.Padding.Left.Value < 0)
								cell.Attributes.Padding.Left.Value = Attributes.CellPadding.Left.Value;

							float paddingTop, paddingBottom, paddingLeft, paddingRight;
							paddingTop = cell.Attributes.Padding.Top.Value;
							paddingBottom = cell.Attributes.Padding.Bottom.Value;
							paddingLeft = cell.Attributes.Padding.Left.Value;
							paddingRight = cell.Attributes.Padding.Right.Value;

							// SameAsWholeTable is set whenever all four sides are equal, whatever
							// their value compared with the table's, and it is never cleared here.
							bool bSameAsWholeTable = paddingTop == paddingBottom;
							bSameAsWholeTable = bSameAsWholeTable && paddingTop == paddingLeft;
							bSameAsWholeTable = bSameAsWholeTable && paddingTop == paddingRight;
							if (bSameAsWholeTable)
								cell.Attributes.Padding.SameAsWholeTable = true;
						}
					}
				}
				else if (m_bUpdateCellPadding)
				{
					// HTML tables push the table padding into cells without their own padding once
					// per request. m_bUpdateCellPadding is cleared after the pass, so later calls
					// do nothing until it is set again.
					foreach (WPTableRow row in Rows)
					{
						foreach (WPTableCell cell in row.Cells)
							if (!cell.HasOwnPadding)
							{
								cell.Attributes.Padding.Value = CellPadding;
								cell.Attributes.Padding.SameAsWholeTable = true;
							}
					}

					m_bUpdateCellPadding = false;
				}
			}
		}

		/// <summary>
		/// For HTML tables, gives every row the table's border, cell spacing and cell padding;
		/// other tables are left alone.
		/// </summary>
		internal void UpdateRowsForHTMLTables()
		{
			if (IsHTMLTable)
			{
				foreach (WPTableRow row in Rows)
				{
					Attributes.Border.CopyTo(row.Border);
					row.CellSpacing = Attributes.CellSpacing;
					row.CellPadding = Attributes.CellPadding;
				}
			}
		}

		/// <summary>
		/// Picks the visible cell with the most lines, and ties keep the earliest cell. If no
		/// visible cell has any line, the cell at index 0 is returned even when it is hidden. Null
		/// comes only from a null row or a row with no cells.
		/// </summary>
		internal static WPTableCell GetCellWithMaxLines(WPTableRow row)
		{
			if (row == null)
				return null;

			int cellCount = row.Cells.Count;

			if (cellCount <= 0)
				return null;

			int iMaxInd = 0;
			int iMaxLines = 0;

			for (int i = 0; i < cellCount; i++)
			{
				WPTableCell cell = (WPTableCell)row.Cells[i];

				if (((ITableCell)cell).Visible)
				{
					if (cell.Lines.Count > iMaxLines)
					{
						iMaxLines = cell.Lines.Count;
						iMaxInd = i;
					}
				}
			}

			return (WPTableCell)row.Cells[iMaxInd];
		}

		/// <summary>
		/// For HTML tables with updateBorderForCells set, copies the table border into each cell
		/// that reports ShouldUpdateBorder. Cells in hidden rows are skipped.
		/// </summary>
		internal void UpdateBordersForCell()
		{
			if (!IsHTMLTable)
				return;
			if (!updateBorderForCells)
				return;

			int rowsCnt = Rows.Count;
			for (int i = 0; i < rowsCnt; i++)
			{
				WPTableRow row = (WPTableRow)Rows[i];
				if (row.Visible)
				{
					int cellsCnt = row.Cells.Count;
					for (int j = 0; j < cellsCnt; j++)
					{
						WPTableCell cell = (WPTableCell)row.Cells[j];
						if (cell.ShouldUpdateBorder)
							Attributes.Border.CopyTo(cell.Attributes.Border);
					}
				}
			}
		}

		/// <summary>
		/// A plain index lookup: passing -1 as the edge value makes FindTableCellAt skip the edge
		/// search, and indexes out of range give null.
		/// </summary>
		internal WPTableCell GetCellAt(int rowIndex, int colIndex)
		{
			return FindTableCellAt(rowIndex, colIndex, -1);
		}


		/// <summary>
		/// Get the Layout Row at a given Row Index
		/// </summary>
		/// <param name="rowIndex">Current Row Index</param>
		/// <param name="layoutRowIndex">Corresponding layout row index.</param>
		/// <returns>Layout Row at the given Row Index</returns>
		internal GrapeCity.QuaveRen.LayoutRow GetLayoutRow(int rowIndex, out int layoutRowIndex)
		{
			// If any cell spans rows, the layout row index is rowIndex plus the largest span minus
			// one. With a largest span of 3, index rowIndex + 2 is used.
			WPTableRow row = (WPTableRow)Rows[rowIndex];

			int cellsLen = row.Cells.Count;
			int maxRowSpan = 1;
			int i;

			// Find the maximum Row span for any cell in the current row
			for (i = 0; i < cellsLen; i++)
			{
				// Hidden cells also count when the largest span is found.
				WPTableCell cell = (WPTableCell)row.Cells[i];
				if (cell.Attributes.RowSpan > maxRowSpan)
					maxRowSpan = cell.Attributes.RowSpan;
			}

			// New Increased Row Index
			int newLRIndex = (maxRowSpan == 1) ? rowIndex : rowIndex + maxRowSpan - 1;

			GrapeCity.QuaveRen.LayoutRow lr = LayoutRows[newLRIndex];
			layoutRowIndex = newLRIndex;

			return lr;
		}

		/// <summary>
		/// Converts the pixel-width cells of each row into inches, sharing out what is left of the
		/// table width after the non-pixel cells. For example, a 6 in total with non-pixel cells
		/// summing to 2 in leaves 4 in. Pixel cells of 100 and 300 then become 4*100/400 = 1 in and
		/// 3 in.
		/// </summary>
		internal void UpdateCellWidthsForTable(float totalTableWidth)
		{
			int rowsCnt = Rows.Count;
			if (rowsCnt < 0)
				return;

			// RealWidth, in inches, is used when positive, capped at totalTableWidth; otherwise
			// totalTableWidth is used.
			float newTotalWidth = CalculateValue(null, realWidth.Value, realWidth.Type);
			if (newTotalWidth <= 0)
				newTotalWidth = totalTableWidth;
			else if (newTotalWidth > totalTableWidth)
				newTotalWidth = totalTableWidth;

			for (int i = 0; i < rowsCnt; i++)
			{
				WPTableRow row = (WPTableRow)Rows[i];
				// A null or empty row ends the whole pass, so rows after it are not converted.
				if (row == null || row.Cells.Count == 0)
					return;

				int cellsCnt = row.Cells.Count;

				float origOKWidth = 0;
				float numWidthCellsWidth = 0;

				int c;
				for (c = 0; c < cellsCnt; c++)
				{
					WPTableCell cell = (WPTableCell)row.Cells[c];
					if (cell.Attributes.Width.Type == UnitType.Pixel)	// Pixel 
						origOKWidth += cell.Attributes.Width.Value;
					else
						numWidthCellsWidth += cell.Attributes.Width.Value;
				}

				// The table width, converted and capped above, is used whether or not RealWidth
				// was given.
				float totalWidth = newTotalWidth;

				totalWidth -= numWidthCellsWidth;

				// When the non-pixel cells already use the whole width or more, the pixel cells of
				// this row keep their pixel values and type.
				if (totalWidth > 0)
				{
					for (int c1 = 0; c1 < cellsCnt; c1++)
					{
						WPTableCell cell = (WPTableCell)row.Cells[c1];
						if (cell.Attributes.Width.Type == UnitType.Pixel)	// Pixel 
						{
							cell.Attributes.Width.Type = UnitType.Inches;

							// When the pixel widths sum to zero, the type changes to inches but
							// the value stays as it was.
							if (origOKWidth != 0)
								cell.Attributes.Width.Value = (totalWidth * cell.Attributes.Width.Value) / origOKWidth;
						}
						else
							numWidthCellsWidth += cell.Attributes.Width.Value;
					}
				}
			}
		}

		internal NumericUnit RealWidth
		{
			get { return realWidth; }
			set { realWidth = value; }
		}

		/// <summary>
		/// Builds a text dump of the table's cp and endPos, followed by each cell's current and end
		/// position with its (row,column) indexes.
		/// </summary>
		internal string PrintCpAndEndP()
		{
			StringBuilder cpInfo = new StringBuilder();
			// endPos is joined to the line break before formatting, so the break follows the
			// endPos value.
			cpInfo.AppendFormat("table->cp:{0} endPos: {1}", cp, endPos + "\r\n\t");

			int rowsCnt = Rows.Count;
			for (int i = 0; i < rowsCnt; i++)
			{
				WPTableRow row = (WPTableRow)Rows[i];
				int cellsCnt = row.Cells.Count;

				for (int j = 0; j < cellsCnt; j++)
				{
					WPTableCell cell = row.Cells[j] as WPTableCell;
					if (cell != null)
					{
						cpInfo.Append(string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1})->cp:{2} endPos:{3}", i, j, cell.CurrentPosition, cell.EndPosition));
					}
				}
			}

			return cpInfo.ToString();
		}

		internal bool IsHTMLTable
		{
			get { return m_isHtmlTable; }
		}

		/// <summary>
		/// The list of merge starts read by DoRowSpans; Clone gives the copy its own list.
		/// </summary>
		internal MergedRowColumnList MRCL
		{
			get { return m_mrcl; }
			set { m_mrcl = value; }
		}

		internal WPBorderWidth BorderWidth
		{
			get { return m_BorderWidth; }
			set { m_BorderWidth = value; }
		}

		/// <summary>
		/// Casts the stored row to WPTableRow, so an entry of another type throws
		/// InvalidCastException.
		/// </summary>
		internal WPTableRow this[int index]
		{
			get { return (WPTableRow)Rows[index]; }
		}

		/// <summary>
		/// Text dump of each cell's row span, column span and visibility, one line per cell.
		/// </summary>
		internal string PrintRowColSpans()
		{
			StringBuilder rowColSpans = new StringBuilder();

			int rowsCnt = Rows.Count;
			for (int i = 0; i < rowsCnt; i++)
			{
				WPTableRow row = (WPTableRow)Rows[i];
				int cellsCnt = row.Cells.Count;

				for (int j = 0; j < cellsCnt; j++)
				{
					ITableCell cell = row.Cells[j];
					rowColSpans.Append(string.Format(CultureInfo.InvariantCulture, "\r\ncell({0},{1}):RowSpan:{2} ColSpan:{3} Visible:{4}", 
						i, j, cell.Attributes.RowSpan, cell.Attributes.ColSpan, cell.Visible));
				}
			}

			return rowColSpans.ToString();
		}

		/// <summary>
		/// Sets every cell's RowSpan to 1 before DoRowSpans counts merges again, so a repeated run
		/// does not add to earlier spans.
		/// </summary>
		private void ResetRowSpans()
		{
			int rowsCnt = Rows.Count;			

			for (int i = 0; i < rowsCnt; i++)
			{
				int cellsCnt = Rows[i].Cells.Count;

				for (int c = 0; c < cellsCnt; c++)
					Rows[i].Cells[c].Attributes.RowSpan = 1;
			}
		}

		/// <summary>
		/// The same reset for ColSpan, done before DoColSpans.
		/// </summary>
		private void ResetColSpans()
		{
			int rowsCnt = Rows.Count;			

			for (int i = 0; i < rowsCnt; i++)
			{
				int cellsCnt = Rows[i].Cells.Count;

				for (int c = 0; c < cellsCnt; c++)
					Rows[i].Cells[c].Attributes.ColSpan = 1;
			}
		}

		/// <summary>
		/// Derives column spans for non-HTML tables from cell edge positions. Every distinct xWidth
		/// in the table becomes a column boundary, sorted ascending. Each cell spans from the
		/// column where the previous cell ended to the first boundary at or beyond its own xWidth.
		/// </summary>
		private void DoColSpans()
		{
			WPTableRow row;
			int xWidthCnt;
			int rowsCnt = Rows.Count;
			ArrayList xWidthsArr = new ArrayList();
			int r;

			for (r = 0; r < rowsCnt; r++)
			{
				row = (WPTableRow)Rows[r];
				foreach (WPTableCell rowCell in row.Cells)
					if (!xWidthsArr.Contains(rowCell.TableCellInfo.xWidth))
						xWidthsArr.Add(rowCell.TableCellInfo.xWidth);
			}

			AscendingSort compare   = new AscendingSort();
			xWidthsArr.Sort(compare);

			// The sorted boundaries are copied into an int array for indexed access.
			int[] xWidthsList = new int[xWidthsArr.Count];

			int index=0;
			foreach (int i in xWidthsArr)
			{
				xWidthsList[index] = i;
				index++;
			}

			xWidthCnt = xWidthsList.GetLength(0);

			// Now we need to do some transforms

			int cellsCnt;
			int colIndex;
			int c;
			WPTableCell cell;
			int iCellWidth;

			for (r = 0; r < rowsCnt; r++)
			{
				row = (WPTableRow)Rows[r];

				cellsCnt = row.Cells.Count;
				// colIndex is the column where the next cell in this row starts.
				colIndex = 0;

				for(c = 0; c < cellsCnt; c++)
				{
					cell = (WPTableCell)row.Cells[c];

					iCellWidth = cell.TableCellInfo.xWidth;

					for (int c1 = 0; c1 < xWidthCnt; c1++)
					{
						// A zero boundary is skipped so that it never becomes a column.
						if (xWidthsList[c1] == 0)
							continue;
						
						// For example, take boundaries 1000, 2000 and 3000 and a row with cells
						// ending at 1000 and 3000. The first cell matches index 0 and spans 1, so
						// colIndex becomes 1. The second matches index 2 and spans 2 + 1 - 1 = 2.
						if (xWidthsList[c1] >= iCellWidth)
						{
							int colSpan = 0;

							// A boundary strictly past the cell's xWidth is found only when that
							// xWidth is 0, since every non-zero xWidth is itself in the list. The
							// span then stops before that boundary.
							if (xWidthsList[c1] > iCellWidth)
							{
								if (cell.Attributes.RowSpan != -1)
									cell.Attributes.ColSpan = c1 - colIndex;
								else
									colSpan = c1 - colIndex;
							}
							else
							{
								if (cell.Attributes.RowSpan != -1)
									cell.Attributes.ColSpan = c1 + 1 - colIndex;
								else
									colSpan = c1 + 1 - colIndex;
							}

							// RowSpan -1 marks a cell that DoRowSpans folded into the cell above.
							// It still takes up its columns, so colIndex advances, but the cell is
							// hidden and its spans are reset to 1.
							if (cell.Attributes.RowSpan != -1)
							{
								colIndex += cell.Attributes.ColSpan;
								break;
							}
							else
							{
								colIndex += colSpan;
								((ITableCell)cell).Visible = false;
								cell.Attributes.RowSpan = 1;
								cell.Attributes.ColSpan = 1;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each recorded merge start, walks down the rows below it while the cell at the same
		/// horizontal edge has the vertical-merge flag. Each such row adds one to the start cell's
		/// RowSpan and marks the merged cell hidden with RowSpan -1 for DoColSpans. The walk stops
		/// at the first row without such a cell.
		/// </summary>
		private void DoRowSpans()
		{
			int mrcLen = MRCL.Count;
			for (int i = 0; i < mrcLen; i++)
			{
				MergedRowColumnInfo mrc = MRCL[i];

				int rowsLen = Rows.Count;
				int xCell = ((WPTableCell)Rows[mrc.RowIndex].Cells[mrc.ColIndex]).TableCellInfo.xWidth;

				for (int r = mrc.RowIndex + 1; r < rowsLen; r++)
				{
					// The lookup is by edge rather than index, so rows with a different cell count
					// still find the cell below. The row must still have more cells than the
					// start's column index.
					WPTableCell cell = FindTableCellAt(r, mrc.ColIndex, xCell);
					if (cell == null || !cell.TableCellInfo.bVMerge)
					{
						break;
					}

					Rows[mrc.RowIndex].Cells[mrc.ColIndex].Attributes.RowSpan++;

					cell.Attributes.RowSpan = -1;
					((ITableCell)cell).Visible = false;
				}
			}
		}

		/// <summary>
		/// With xWidth -1, returns the cell at colIndex; otherwise returns the first cell in the
		/// row whose xWidth is at or past the given edge. Returns null when rowIndex is past the
		/// rows, colIndex is outside the row, or no cell reaches the edge.
		/// </summary>
		private WPTableCell FindTableCellAt(int rowIndex, int colIndex, int xWidth)
		{
			int rowsCnt = Rows.Count;
			if (rowIndex >= rowsCnt)
				return null;

			int cellsCnt = Rows[rowIndex].Cells.Count;
			if (colIndex < 0 || colIndex >= cellsCnt)
				return null;

			if (xWidth == -1)
				return (WPTableCell)Rows[rowIndex].Cells[colIndex];

			WPTableRow row = (WPTableRow)Rows[rowIndex];
			cellsCnt = row.Cells.Count;

			for (int c = 0; c < cellsCnt; c++)
			{
				WPTableCell cell = (WPTableCell)row.Cells[c];
				if (cell.TableCellInfo.xWidth >= xWidth)
					return cell;
			}

			return null;
		}

		/// <summary>
		/// Non-HTML tables compute spans once, and m_bRowColSpanComputed blocks repeats until
		/// something clears it. The order matters: spans are reset, row spans are found, then
		/// column spans, which rely on the -1 markers the row pass leaves. HTML tables only set the
		/// flag.
		/// </summary>
		internal void ComputeRowColSpans()
		{
			if (!IsHTMLTable)
			{
				if (m_bRowColSpanComputed)
					return;
					
				ResetRowSpans();
				DoRowSpans();

				ResetColSpans();
				DoColSpans();

				m_bRowColSpanComputed = true;
			}
			else
				m_bRowColSpanComputed = true;
		}

		/// <summary>
		/// Returns a new row holding clones of the cells at rowIndex, never a row from Rows, so
		/// adding or removing its cells leaves the table's rows alone. An empty table or an
		/// out-of-range index gives a new row with no cells.
		/// </summary>
		internal WPTableRow GetRowAt(int rowIndex)
		{
			WPTableRow newRow = new WPTableRow();

			int rowsCnt = Rows.Count;
			if (rowsCnt <= 0)
				return newRow;

			if (rowIndex < 0 || rowIndex >= rowsCnt)
				return newRow;

			WPTableRow row = (WPTableRow)Rows[rowIndex];
			if (row == null)
				return newRow;

			int cellsCnt = row.Cells.Count;
			for (int i = 0; i < cellsCnt; i++)
			{
				WPTableCell cell = row.Cells[i].Clone() as WPTableCell;
				if (cell != null)
					newRow.Cells.Add(cell);
			}
			
			return newRow;
		}

		/// <summary>
		/// Builds a new table of the same kind and copies state into it. The merge list, border
		/// lines, rows and columns are copied through their Clone methods, and other members are
		/// assigned as they are. ClonePrivateTo is then called on the copy.
		/// </summary>
		public object Clone()
		{
			WPTable old = new WPTable(m_isHtmlTable);
			old.Attributes = Attributes;
			old.MRCL = (MergedRowColumnList)MRCL.Clone();
			old.jc = jc;
			old.cp = cp;
			old.Border = Border;
			old.BorderLines = (ArrayList)BorderLines.Clone();
			old.m_BorderWidth = m_BorderWidth;
			old.Rows = Rows.Clone();
			old.Columns = Columns.Clone();
			old.Location = Location;
			old.CalculateOutsideBorder = CalculateOutsideBorder;
			old.Summary = Summary;
			old.Tag = Tag;
			old.endPos = endPos;
			old.isDesignTime = isDesignTime;
			old.m_bRowColSpanComputed = m_bRowColSpanComputed;
			old.m_bUpdateCellPadding = m_bUpdateCellPadding;
			old.NeedsReLayout = NeedsReLayout;
			old.RealWidth = RealWidth;
			old.updateBorderForCells = updateBorderForCells;
			old.TableRender = TableRender;
			old.TableLayout = TableLayout;
			ClonePrivateTo(old);
			return old;
		}

		/// <summary>
		/// Resolves one width per column for HTML tables and writes it into every visible row.
		/// Returns false when there are no rows or the template row is null. The template is the
		/// visible row with the most cells, which keeps the column arrays large enough for every
		/// visible row. The target total is RealWidth capped at totalTableWidth, or totalTableWidth
		/// when RealWidth is zero or less.
		/// </summary>
		internal bool ComputeCellWidthsForHtmlTables(float totalTableWidth)
		{
			int rowsCnt = Rows.Count;
			if (rowsCnt <= 0)
				return false;

			int cellsCnt;
			int prevMaxCellCount = 0;
			int maxRowInd = 0;

			int r;
			int c;

			WPTableRow row;
			WPTableCell cell;

			for (r = 0; r < rowsCnt; r++)
			{
				row = (WPTableRow)Rows[r];
				if (row.Visible)
				{
					cellsCnt = row.Cells.Count;
					if (cellsCnt > prevMaxCellCount)
					{
						maxRowInd = r;
						prevMaxCellCount = cellsCnt;
					}
				}
			}

			row = (WPTableRow)Rows[maxRowInd];

			if (row == null)
				return false;

			// We are dealing with HTML tables here..
			//
			float newTotalWidth = CalculateValue(null, realWidth.Value, realWidth.Type);

			if (newTotalWidth <= 0)
				newTotalWidth = totalTableWidth;
			else if (newTotalWidth > totalTableWidth)
				newTotalWidth = totalTableWidth;

			int widthCnt = 0;
			int iNumWidthCellsCnt = 0;

			float origOKWidth = 0;

			// Column kinds: -1 means zero width, -3 means a cell without a width unit, and the
			// default 0 covers a sized cell or a hidden template cell.
			int[] cellWidthType = new int[prevMaxCellCount];

			float[] cellWidths = new float[prevMaxCellCount];

			for (c = 0; c < prevMaxCellCount; c++)
			{
				cell = (WPTableCell)row.Cells[c];
				if (((ITableCell)cell).Visible)
				{
					float cellWidth = WPTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);

					// Cell borders are added only when both sides are non-negative, and the sum is
					// then clamped at zero.
					if (cell.BorderWidth.Right >= 0 && cell.BorderWidth.Left >= 0)
						cellWidth += cell.BorderWidth.Right + cell.BorderWidth.Left;

					if (cellWidth < 0)
						cellWidth = 0;

					if (cell.HasNoWidthUnit)
					{
						cellWidthType[c] = -3;
						cellWidths[c] = cellWidth;
						iNumWidthCellsCnt++;
						origOKWidth += cellWidth;
						continue;
					}

					if (cellWidth == 0)
						cellWidthType[c] = -1;
					else if (cellWidth < 0)
						cellWidthType[c] = -2;
					else
					{
						if (cellWidth > 0)
						{
							cellWidths[c] = cellWidth;
							origOKWidth += cellWidth;
						}

						widthCnt++;
					}
				}
			}

			// With sized columns, extra width is shared equally among the columns that have no
			// width. For example, 4 columns with two sized at 1 and 2 in and a 5 in total give 1
			// in to each of the other two. A total below the sized sum changes nothing.
			if (widthCnt != 0)
			{
				if (origOKWidth != newTotalWidth)
				{
					if (newTotalWidth > origOKWidth)
					{
						int c1 = prevMaxCellCount - widthCnt;
						if (c1 == 0)
							c1 = 1;

						float excessWidth = (float)((newTotalWidth - origOKWidth) / (float)c1);

						for (int c2 = 0; c2 < cellWidths.Length; c2++)
							if (cellWidths[c2] == 0)
								cellWidths[c2] = excessWidth;
					}
				}
			}
			else if (iNumWidthCellsCnt != 0)
			{
				// When only unitless cells exist, they shrink proportionally to fit. For example,
				// 3 and 5 in against a 6 in total use factor 0.75, giving 2.25 and 3.75 in. A sum
				// below the total is kept and becomes the table total.
				newTotalWidth = Math.Min(origOKWidth, newTotalWidth);

				if (origOKWidth > newTotalWidth)
				{
					float factor = newTotalWidth / origOKWidth;

					for (int c1 = 0; c1 < cellWidths.Length; c1++)
						if (cellWidthType[c1] == -3)
							cellWidths[c1] = cellWidths[c1] * factor;
				}
			}
			else
			{
				// With no sized or unitless cell, the total is split evenly; 6 in over 4 columns
				// gives 1.5 in each.
				for (int c1 = 0; c1 < cellWidths.Length; c1++)
				{
					cellWidthType[c1] = 0;
					cellWidths[c1] = newTotalWidth / (float)prevMaxCellCount;
				}
			}

			rowsCnt = Rows.Count;

			float origWidth = 0;
			// Cell c1 of each visible row takes template column c1. The cell's borders are taken
			// out of the width, which is clamped at zero and then multiplied by the cell's
			// ColSpan.
			for (int r1 = 0; r1 < rowsCnt; r1++)
			{
				row = (WPTableRow)Rows[r1];

				if (!row.Visible)
					continue;

				cellsCnt = row.Cells.Count;
				// origWidth restarts for each row, so the table width below subtracts the border
				// total of the last visible row only.
				origWidth = 0;
				for (int c1 = 0; c1 < cellsCnt; c1++)
				{
					cell = (WPTableCell)row.Cells[c1];

					float borders = cell.BorderWidth.Right + cell.BorderWidth.Left;

					if (borders < 0)
						borders = 0;

					if (cellWidthType[c1] == -1)
					{
						cell.Attributes.Width.Value = 0;
						cell.Attributes.Width.Type = UnitType.Inches;
					}
					else if (cellWidthType[c1] == -2)
					{
						float val = (float)(cellWidths[c1] - borders);
						if (val < 0)
							val = 0;

						cell.Attributes.Width.Value = val;
						cell.Attributes.Width.Type = UnitType.Inches;
					}
					else if (cellWidthType[c1] == -3)
					{
						float val;
						// A unitless column that ended at zero width hides its cell.
						if (cellWidths[c1] == 0)
							((ITableCell)cell).Visible = false;

						val = (float)(cellWidths[c1] - borders);
						if (val < 0)
							val = 0;

						cell.Attributes.Width.Value = val;
						cell.Attributes.Width.Type = UnitType.Inches;
					}
					else
					{
						float val = (float)(cellWidths[c1] - borders);
						if (val < 0)
							val = 0;

						cell.Attributes.Width.Value = val;
						cell.Attributes.Width.Type = UnitType.Inches;
					}

					origWidth += borders;
					// ColSpan scales the single-column width, so 1.5 in with ColSpan 2 becomes 3
					// in.
					cell.Attributes.Width.Value = (float)cell.Attributes.Width.Value * cell.Attributes.ColSpan;
				}
			}

			Attributes.Width.Value = (float)(newTotalWidth - origWidth);

			return true;
		}

		/// <summary>
		/// Works like the HTML pass, with the same template choice and final write-back, but widths
		/// come from each cell's preferred width. Hidden template cells are measured too, and
		/// negative widths get their own kind. In design time the cell sum becomes the total and
		/// borders are not taken out.
		/// </summary>
		internal bool ComputeCellWidthsForRTFTables(float totalTableWidth)
		{
			int rowsCnt = Rows.Count;
			if (rowsCnt <= 0)
				return false;

			int cellsCnt;
			int prevMaxCellCount = 0;
			int maxRowInd = 0;

			int r;
			int c;

			WPTableRow row;
			WPTableCell cell;

			for (r = 0; r < rowsCnt; r++)
			{
				row = (WPTableRow)Rows[r];

				if (row.Visible && row.Cells.Count > prevMaxCellCount)
				{
					maxRowInd = r;
					prevMaxCellCount = row.Cells.Count;
				}
			}

			row = (WPTableRow)Rows[maxRowInd];

			if (row == null)
				return false;

			float newTotalWidth = CalculateValue(null, realWidth.Value, realWidth.Type);
			cellsCnt = prevMaxCellCount;

			if (newTotalWidth <= 0)
				newTotalWidth = totalTableWidth;
			else if (newTotalWidth > totalTableWidth)
				newTotalWidth = totalTableWidth;

			int widthCnt = 0;
			int iNumWidthCellsCnt = 0;

			float origOKWidth = 0;

			int[] cellWidthType = new int[cellsCnt];

			float[] cellWidths = new float[cellsCnt];

			for (c = 0; c < cellsCnt; c++)
			{
				cell = (WPTableCell)row.Cells[c];
				float cellWidth = WPTableCell.CalculateValue(null, cell.TableCellInfo.prefWidth.Value, cell.TableCellInfo.prefWidth.Type);

				// A zero preferred width falls back to the cell's width attribute.
				if (cellWidth == 0)
					cellWidth = WPTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);

				if (cell.HasNoWidthUnit)
				{
					cellWidthType[c] = -3;
					cellWidths[c] = cellWidth;
					iNumWidthCellsCnt++;
					origOKWidth += cellWidth;
					continue;
				}

				if (cellWidth == 0)
					cellWidthType[c] = -1;
				else if (cellWidth < 0)
					cellWidthType[c] = -2;
				else
				{
					if (cellWidth > 0)
					{
						cellWidths[c] = cellWidth;
						origOKWidth += cellWidth;
					}

					widthCnt++;
				}
			}

			// In design time the table is as wide as its sized and unitless cells, whatever width
			// is available.
			if (isDesignTime)
				newTotalWidth = origOKWidth;

			float incrementBy = -1;	//	Just for initial check

			if (widthCnt != 0)
			{
				if (origOKWidth != newTotalWidth)
				{
					// When the total is below the sized sum, every column gets the same negative
					// share. For example, three 2 in columns against a 4.5 in total each lose 0.5
					// in, ending at 1.5 in. Columns with no width take the share itself.
					if (newTotalWidth < origOKWidth)
					{
						int c1 = widthCnt;
						float excessWidth = 0;

						if (c1 != 0)
							excessWidth = (float)((newTotalWidth - origOKWidth) / c1);

						if (excessWidth == 0)
							excessWidth = -1;

						for (int c2 = 0; c2 < cellWidths.Length; c2++)
						{
							if (cellWidths[c2] == 0)
								cellWidths[c2] = excessWidth;
							else
								cellWidths[c2] = cellWidths[c2] + excessWidth;
						}
					}
					else if (origOKWidth < newTotalWidth)
					{
						// When the total is above the sized sum, the table shrinks to that sum and
						// no column changes.
						newTotalWidth = origOKWidth;
					}
					else if (newTotalWidth > origOKWidth)
					{
						int c1 = cellsCnt - widthCnt;
						if (c1 == 0)
							c1 = 1;

						float excessWidth = (float)((newTotalWidth - origOKWidth) / (float)c1);

						for (int c2 = 0; c2 < cellWidths.Length; c2++)
							if (cellWidths[c2] == 0)
								cellWidths[c2] = excessWidth;
					}
				}
			}
			else if (iNumWidthCellsCnt != 0)
			{
				// When only unitless cells exist, they are scaled to fit as in the HTML pass.
				newTotalWidth = Math.Min(origOKWidth, newTotalWidth);

				if (origOKWidth > newTotalWidth)
				{
					float factor = newTotalWidth / origOKWidth;

					for (int c1 = 0; c1 < cellWidths.Length; c1++)
						if (cellWidthType[c1] == -3)
							cellWidths[c1] = cellWidths[c1] * factor;
				}
			}
			else
			{
				for (int c1 = 0; c1 < cellWidths.Length; c1++)
				{
					cellWidthType[c1] = 0;
					cellWidths[c1] = newTotalWidth / (float)cellsCnt;
				}
			}

			rowsCnt = Rows.Count;

			float origWidth = 0;
			for (r = 0; r < rowsCnt; r++)
			{
				row = (WPTableRow)Rows[r];

				if (row.Visible)
				{
					float border;

					cellsCnt = row.Cells.Count;
					origWidth = 0;

					for (int c1 = 0; c1 < cellsCnt; c1++)
					{
						cell = (WPTableCell)row.Cells[c1];
						border = 0;

						// A zero-width column hides its cell and gets width 0.
						if (cellWidthType[c1] == -1)
						{
							((ITableCell)cell).Visible = false;
							cell.Attributes.Width.Value = 0;
							cell.Attributes.Width.Type = UnitType.Inches;
						}
						else if (cellWidthType[c1] == -2)
						{
							// A negative-width column hides its cell only when its resolved width
							// is exactly zero.
							if (cellWidths[c1] == 0)
								((ITableCell)cell).Visible = false;

							// Outside design time the cell's left and right borders are taken out,
							// and unlike the HTML pass the result is not clamped at zero.
							if (isDesignTime)
								cell.Attributes.Width.Value = (float)cellWidths[c1];
							else
								cell.Attributes.Width.Value = (float)(cellWidths[c1] - (cell.BorderWidth.Right + cell.BorderWidth.Left));

							cell.Attributes.Width.Type = UnitType.Inches;
						}
						else if (cellWidthType[c1] == -3)
						{
							if (cellWidths[c1] == 0)
								((ITableCell)cell).Visible = false;

							if (isDesignTime)
								cell.Attributes.Width.Value = (float)cellWidths[c1];
							else
								cell.Attributes.Width.Value = (float)(cellWidths[c1] - (cell.BorderWidth.Right + cell.BorderWidth.Left));

							cell.Attributes.Width.Type = UnitType.Inches;
						}
						else
						{
							if (isDesignTime)
								cell.Attributes.Width.Value = (float)cellWidths[c1];
							else
								cell.Attributes.Width.Value = (float)(cellWidths[c1] - (cell.BorderWidth.Right + cell.BorderWidth.Left));

							cell.Attributes.Width.Type = UnitType.Inches;
						}

						// Border totals are kept per row. The last visible row's total is
						// subtracted from the table width below, along with the table's own
						// borders clamped at zero.
						origWidth += cell.BorderWidth.Right + cell.BorderWidth.Left;

						if (!isDesignTime)
						{
							if (incrementBy != -1)
							{
								border = CalculateValue(null, cell.Attributes.Padding.Left.Value + cell.Attributes.Padding.Right.Value, cell.Attributes.Padding.Type);
								border = border * incrementBy;

								cell.Attributes.Width.Value += border;
							}
						}

						origWidth -= border;
					}
				}
			}

			float borders = BorderWidth.Left + BorderWidth.Right;
			if (borders < 0)
				borders = 0;

			// In design time the table width is the resolved total with nothing subtracted.
			if (isDesignTime)
				Attributes.Width.Value = (float)(newTotalWidth);
			else
				Attributes.Width.Value = (float)(newTotalWidth - origWidth - borders);

			return true;
		}

		#endregion

		#region Helper Classes
		/// <summary>
		/// Converts a length to inches. Inches pass through, twips are divided by 1440 (2880 twips
		/// is 2 in), and pixels are divided by the horizontal DPI of the given Graphics. Other
		/// units are returned unchanged.
		/// </summary>
		internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
		{
			switch (unitType)
			{
				case UnitType.Inches:
					return val;
				case UnitType.Pixel:
					return (float)(val / graphics.DpiX);
				case UnitType.Twips:
					return (float)(val / 1440f);
				default:
					return val;
			}
		}

		/// <summary>
		/// Returns an empty string; PrintCpAndEndP and PrintRowColSpans give the table's details
		/// instead.
		/// </summary>
		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Returns the Bounds height plus the first row's top and bottom border widths, each only
		/// when non-negative. With no rows, returns the plain Bounds height.
		/// </summary>
		internal float GetHeight()
		{
			if (Rows.Count < 1)
			{
				return Bounds.Height;
			}
			float height = Bounds.Height;
			if (((WPTableRow) Rows[0]).BorderWidth.Top >= 0)
			{
				height += ((WPTableRow) Rows[0]).BorderWidth.Top;
			}
			if (((WPTableRow) Rows[0]).BorderWidth.Bottom >= 0)
			{
				height += ((WPTableRow) Rows[0]).BorderWidth.Bottom;
			}
			return height;
		}

		/// <summary>
		/// Orders boxed ints ascending for DoColSpans. It never returns 0: equal values compare as
		/// 1 and a null sorts first. DoColSpans passes only distinct values.
		/// </summary>
		internal class AscendingSort : IComparer
		{
			#region IComparer Members
			public int Compare(object obj1, object obj2)
			{
				if (obj1 == null && obj2 == null)
					return -1;

				if (obj1 == null)
					return -1;

				int o1 = (int) obj1;
				int o2 = (int) obj2;

				if (o1 < o2)
					return -1;

				return 1;
			}

			#endregion
		}
		#endregion

		#region Merge Info

		/// <summary>
		/// A list of vertical merge starts, each a row and column index, read by DoRowSpans.
		/// </summary>
		internal sealed class MergedRowColumnList : List<MergedRowColumnInfo>, ICloneable
		{
			public MergedRowColumnList()
			{
			}

			private MergedRowColumnList(IEnumerable<MergedRowColumnInfo> items)
				: base(items)
			{
			}

			/// <summary>
			/// Returns the nearest merge start above curRowIndex in colIndex, or -1 when there is
			/// none. For example, starts at rows 1 and 4 in column 2 give 4 for row 6 and -1 for
			/// row 1.
			/// </summary>
			internal int GetRowIndex(int curRowIndex, int colIndex)
			{
				int newRowIndex = -1;

				foreach (MergedRowColumnInfo info in this)
				{
					if (info.ColIndex == colIndex)
					{
						if (info.RowIndex < curRowIndex && info.RowIndex > newRowIndex)
						{
							newRowIndex = info.RowIndex;
						}
					}
				}

				if (newRowIndex == curRowIndex)
				{
					return -1;
				}

				return newRowIndex;
			}

			/// <summary>
			/// The copy is a new list holding the same entries, so adding or removing entries in
			/// one list does not change the other.
			/// </summary>
			public object Clone()
			{
				return new MergedRowColumnList(this);
			}
		}

		/// <summary>
		/// The row and column index of the first cell of a vertical merge, fixed once built.
		/// </summary>
		internal struct MergedRowColumnInfo
		{
			public readonly int RowIndex;
			public readonly int ColIndex;

			internal MergedRowColumnInfo(int rowIndex, int colIndex)
			{
				RowIndex = rowIndex;
				ColIndex = colIndex;
			}
		}

		#endregion

		/// <summary>
		/// Shrinks a rectangle by the given insets, and negative insets grow it. For example,
		/// (0,0,10,5) with left 1, right 2, top 0.5 and bottom 0.5 becomes (1,0.5,7,4).
		/// </summary>
		internal static RectangleF OffSet(RectangleF bounds, float left, float right, float top, float bottom)
		{
			RectangleF rectangleF = bounds;
			rectangleF.X += left;
			rectangleF.Width -= left + right;
			rectangleF.Y += top;
			rectangleF.Height -= top + bottom;
			return rectangleF;
		}

		#region Data Members

		/// <summary>
		/// Positions reported by PrintCpAndEndP and copied by Clone.
		/// </summary>
		internal int cp;
		internal int endPos;

		/// <summary>
		/// Justification code; the default value 6 matches none of the cases in
		/// SetWidthAndLocation, so Location stays unchanged.
		/// </summary>
		internal byte jc = 6;

		private readonly bool m_isHtmlTable;
		private WPBorderWidth m_BorderWidth;
		private MergedRowColumnList m_mrcl = new MergedRowColumnList();
		/// <summary>
		/// Set outside this class; ComputePadding pushes the HTML padding into cells once and then
		/// clears it.
		/// </summary>
		internal bool m_bUpdateCellPadding;

		/// <summary>
		/// Backing field for RealWidth. A positive value, converted to inches, caps the total width
		/// in the width passes.
		/// </summary>
		private NumericUnit realWidth = new NumericUnit();

		/// <summary>
		/// Gates UpdateBordersForCell.
		/// </summary>
		internal bool updateBorderForCells;
		internal bool m_bRowColSpanComputed;
		internal bool NeedsReLayout;

		/// <summary>
		/// Design-time mode makes ComputeCellWidthsForRTFTables size the table to its cells and
		/// skip border subtraction.
		/// </summary>
		internal bool isDesignTime;
		#endregion
	}
}
