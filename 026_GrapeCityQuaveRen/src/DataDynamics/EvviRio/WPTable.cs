/*
 * Models a word-processing table whose rows are WPTableRow objects and whose cells are WPTableCell
 * objects, with one path for tables read from HTML and another for the rest, which carry
 * twip-based row and cell geometry. Layout starts in SetWidthAndLocation, which sets the table's
 * position and width and then hands an inch width to ComputeCellWidthsForRTFTables or
 * ComputeCellWidthsForHtmlTables. Both of those pick the visible row with the most cells as a
 * reference, classify its cells by how their width is given, spread the available width, and write
 * the results into the cells of the visible rows. For non-HTML tables, ComputeRowColSpans turns
 * merge anchors and cell boundary values into RowSpan, ColSpan and hidden cells, and does so once
 * until m_bRowColSpanComputed is cleared. ComputePadding, UpdateRowsForHTMLTables and
 * UpdateBordersForCell push table-level padding, spacing and borders down to rows and cells, and
 * CalculateValue is the converter to inches used for caps and table widths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using DataDynamics.EvviRio;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;

using System.Text;
using System.Globalization;




namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Besides the base table's rows, layout rows and attributes, the class keeps the merge anchor
    /// list, the outer border widths, an optional width cap, and flags that make some steps run
    /// only once or only on request.
    /// </summary>
    internal class WPTable : GrapeCity.QuaveRen.Document.Section.BaseTable, ICloneable
    {

        #region variables

        internal const int TROWJUST_LEFT = 0;
        internal const int TROWJUST_RIGHT = 1;
        internal const int TROWJUST_CENTER = 2;

        /// <summary>
        /// Side indices for cell borders; the padding, padding-unit and spacing groups below use
        /// the same order of top 0, bottom 1, left 2, right 3.
        /// </summary>
        internal const int TCELLBORDER_TOP = 0;
        internal const int TCELLBORDER_BOTTOM = 1;
        internal const int TCELLBORDER_LEFT = 2;
        internal const int TCELLBORDER_RIGHT = 3;

        /// <summary>
        /// Row borders keep the four side indices and add a horizontal entry 4 and a vertical entry
        /// 5 after them.
        /// </summary>
        internal const int TROWBORDER_TOP = 0;
        internal const int TROWBORDER_BOTTOM = 1;
        internal const int TROWBORDER_LEFT = 2;
        internal const int TROWBORDER_RIGHT = 3;
        internal const int TROWBORDER_HORZ = 4;
        internal const int TROWBORDER_VERT = 5;

        /// <summary>
        /// Cell shading pattern codes: six styles, then their dark variants in the same order, each
        /// offset by 6 from its light form.
        /// </summary>
        internal const int TCELLPATTERN_HORIZ = 0;
        internal const int TCELLPATTERN_VERT = 1;
        internal const int TCELLPATTERN_FDIAG = 2;
        internal const int TCELLPATTERN_BDIAG = 3;
        internal const int TCELLPATTERN_CROSS = 4;
        internal const int TCELLPATTERN_DCROSS = 5;
        internal const int TCELLPATTERN_DARKHORZ = 6;
        internal const int TCELLPATTERN_DARKVERT = 7;
        internal const int TCELLPATTERN_DARKFDIAG = 8;
        internal const int TCELLPATTERN_DARKBDIAG = 9;
        internal const int TCELLPATTERN_DARKCROSS = 10;
        internal const int TCELLPATTERN_DARKDCROSS = 11;


        internal const int TCELLVERTALIGN_TOP = 0;
        internal const int TCELLVERTALIGN_CENTER = 1;
        internal const int TCELLVERTALIGN_BOTTOM = 2;
        internal const int TCELLVERTALIGN_LRTB = 3;
        internal const int TCELLVERTALIGN_RLTB = 4;
        internal const int TCELLVERTALIGN_LRBT = 5;
        internal const int TCELLVERTALIGN_LRTBV = 6;
        internal const int TCELLVERTALIGN_RLTBV = 7;

        internal const int TCELLPAD_TOP = 0;
        internal const int TCELLPAD_BOTTOM = 1;
        internal const int TCELLPAD_LEFT = 2;
        internal const int TCELLPAD_RIGHT = 3;

        internal const int TCELLPADU_TOP = 0;
        internal const int TCELLPADU_BOTTOM = 1;
        internal const int TCELLPADU_LEFT = 2;
        internal const int TCELLPADU_RIGHT = 3;

        internal const int TROWPAD_TOP = 0;
        internal const int TROWPAD_BOTTOM = 1;
        internal const int TROWPAD_LEFT = 2;
        internal const int TROWPAD_RIGHT = 3;

        internal const int TROWPADU_TOP = 0;
        internal const int TROWPADU_BOTTOM = 1;
        internal const int TROWPADU_LEFT = 2;
        internal const int TROWPADU_RIGHT = 3;

        internal const int TCELLSPACING_TOP = 0;
        internal const int TCELLSPACING_BOTTOM = 1;
        internal const int TCELLSPACING_LEFT = 2;
        internal const int TCELLSPACING_RIGHT = 3;

        internal const int TCELLSPACINGU_TOP = 0;
        internal const int TCELLSPACINGU_BOTTOM = 1;
        internal const int TCELLSPACINGU_LEFT = 2;
        internal const int TCELLSPACINGU_RIGHT = 3;

        /// <summary>
        /// Structure marker codes; each start and end pair sums to 7 (table 1 and 6, row 2 and 5,
        /// cell 3 and 4), so the pairs nest around the cell markers.
        /// </summary>
        internal const int TABLESTART = 1;
        internal const int TABLEEND = 6;
        internal const int TABLECELLSTART = 3;
        internal const int TABLECELLEND = 4;
        internal const int TABLEROWSTART = 2;
        internal const int TABLEROWEND = 5;

        /// <summary>
        /// Start and end positions of the table, printed by PrintCpAndEndP next to each cell's
        /// CurrentPosition and EndPosition, and copied by Clone.
        /// </summary>
        internal int CharacterPosition;
        internal int endPos;

        /// <summary>
        /// Fixed at construction; it chooses between the HTML and non-HTML branches in the layout,
        /// padding, border and span methods.
        /// </summary>
        private readonly bool m_isHtmlTable;
        /// <summary>
        /// Outer border widths of the table, added to and subtracted from inch widths in both
        /// layout passes.
        /// </summary>
        private WPBorderWidth m_BorderWidth;

        /// <summary>
        /// Anchors of vertical merges as row and column pairs; DoRowSpans grows each anchor's
        /// RowSpan downward from it.
        /// </summary>
        private MergedRowColumnList m_mrcl = new MergedRowColumnList();

        /// <summary>
        /// Request flag for the HTML branch of ComputePadding, which copies CellPadding into cells
        /// without their own padding and then clears this flag.
        /// </summary>
        internal bool m_bUpdateCellPadding;
        /// <summary>
        /// Gate for UpdateBordersForCell; it is read there but not cleared.
        /// </summary>
        internal bool updateBorderForCells;
        /// <summary>
        /// Optional width cap in its own unit. Both cell width passes and UpdateCellWidthsForTable
        /// convert it to inches, use it only when it is positive, and never let it exceed the width
        /// they were given. SetWidthAndLocation fills it in twips from row info.
        /// </summary>
        private NumericUnit realWidth = new NumericUnit();
        /// <summary>
        /// Set once spans are computed, so ComputeRowColSpans runs its reset-and-rebuild only once.
        /// Clear it to force a rebuild after rows or merges change.
        /// </summary>
        internal bool m_bRowColSpanComputed;
        /// <summary>
        /// Not read in this class; Clone copies it.
        /// </summary>
        internal bool NeedsReLayout;
        /// <summary>
        /// In ComputeCellWidthsForRTFTables this makes the table exactly as wide as the sum of its
        /// preferred cell widths, and keeps cell and table borders out of the width arithmetic.
        /// </summary>
        internal bool isDesignTime;
        /// <summary>
        /// In the HTML branch of SetWidthAndLocation, 1 centers the table and 2 right-aligns it.
        /// Any other value, including the initial 6, keeps the current X.
        /// </summary>
        internal byte Justification = 6;

        #endregion



        #region constructor
        /// <summary>
        /// HTML tables start with 0.01 inch of cell padding and spacing and other tables with none;
        /// both attribute units are then set to inches.
        /// </summary>
        internal WPTable(bool isHtmlTable)
        {
            m_isHtmlTable = isHtmlTable;
            FixedWidth = false;
            TableRender = new WPTableRender();
            m_BorderWidth = new WPBorderWidth();

            CalculateOutsideBorder = true;
            Attributes = new TableAttributes();
            this.realWidth = new NumericUnit();
            if (m_isHtmlTable)
            {
                CellPadding = 0.01f;
                CellSpacing = 0.01f;
            }
            else
            {
                CellSpacing = 0f;
                CellPadding = 0f;
            }
            this.Attributes.CellPadding.Type = UnitType.Inches;
            this.Attributes.CellSpacing.Type = UnitType.Inches;

        }


        /// <summary>
        /// Builds a non-HTML table.
        /// </summary>
        internal WPTable() : this(false)
        {
        }
        #endregion



        #region internal methods




        /// <summary>
        /// Clears the split state of every row after index counter and leaves that row and the ones
        /// before it alone. For example, counter 1 in a four-row table resets rows 2 and 3. A
        /// counter at or past the row count does nothing.
        /// </summary>
        internal void ResetComingRows(int counter)
        {
            int count = this.Rows.Count;
            if (counter >= count)
            {
                return;
            }
            for (int i = (counter + 1); i < count; i++)
            {


                // This check only differs from the loop bound when the table has one row and
                // counter is negative; that lone row is then left as it is.
                if (1 < count)
                {

                    ((WPTableRow)Rows[i]).hasSplit = false;
                    ((WPTableRow)Rows[i]).splitCounter = 0;
                }

            }


        }

        /// <summary>
        /// Sets the table's position and width in inches, then sizes the cells; totalContentWidth
        /// is the available width in inches. Non-HTML tables take their geometry from the given
        /// row's twip values and always use fixed layout. HTML tables take their width from
        /// Attributes.Width and are positioned by Justification afterwards.
        /// </summary>
        internal void SetWidthAndLocation(WPTableRow row, float totalContentWidth)
        {

            float width;

            if (!IsHTMLTable)
            {
                // Y is the row's twip coordinate divided by 1440. The X set here is replaced on
                // the next line by the row's left offset, and a non-positive X is pinned to 0.
                this.Location = new System.Drawing.PointF(row.TableRowInfo.m_trowX / 1440f, row.TableRowInfo.m_trowY / 1440f);
                this.Location = new PointF(row.TableRowInfo.m_leftOffset / 1440f, this.Location.Y);
                if (this.Location.X <= 0f)
                {
                    this.Location = new PointF(0f, this.Location.Y);
                }
                // A value of -1 means the row gives no real width; otherwise the value becomes the
                // cap, in twips, that the cell width pass reads.
                if (row.TableRowInfo.realWidth != -1f)
                {
                    this.RealWidth.Type = UnitType.Twips;
                    this.RealWidth.Value = row.TableRowInfo.realWidth;
                }


                // The preferred width in twips becomes inches, is capped at the content width, and
                // then loses the row's outer borders and the left offset. Example: 8640 twips is 6
                // in; with 6.5 in available, 0.02 in borders on each side and X 0.5, the table
                // width is 6 - 0.04 - 0.5 = 5.46 in, while the cells are sized against 6.5 - 0.5 =
                // 6 in.
                width = WPTable.CalculateValue(null, row.TableRowInfo.m_preferredWidth, UnitType.Twips);
                this.TableLayout = TableLayoutType.FixedLayout;
                if (width >= totalContentWidth)
                {
                    width = totalContentWidth;
                }
                width -= row.BorderWidth.Left + row.BorderWidth.Right;
                this.Attributes.Width.Type = UnitType.Inches;
                this.Attributes.Width.Value = width - Location.X;
                ComputeCellWidthsForRTFTables(totalContentWidth - Location.X);


            }
            else
            {
                // The HTML width is read as inches whatever its unit. The three cases below only
                // decide what width ComputeCellWidthsForHtmlTables receives, and that call writes
                // the final table width back to Attributes.Width.
                width = WPTable.CalculateValue(null, this.Attributes.Width.Value, UnitType.Inches);
                this.Attributes.Width.Type = UnitType.Inches;

                float borderWidth = this.BorderWidth.Left + this.BorderWidth.Right;

                if (width <= 0f)
                {
                    // it's an automatically sized table
                    TableLayout = TableLayoutType.AutoLayout;
                    width = 0f;
                    // With 0 passed in, the cap inside ComputeCellWidthsForHtmlTables also works
                    // out to 0, because a positive RealWidth is clamped down to the passed width.
                    ComputeCellWidthsForHtmlTables(width);


                }
                else if (width >= totalContentWidth)
                {
                    // it's too large

                    // subtract the borders so that they're drawn completely
                    width = totalContentWidth - borderWidth;
                    // Example: a 7 in table with 6.5 in available and 0.05 in borders on each side
                    // is sized to 6.4 in.
                    ComputeCellWidthsForHtmlTables(width);


                }
                else
                {
                    // subtract the borders so that they're drawn completely
                    width -= borderWidth;
                    ComputeCellWidthsForHtmlTables(width);


                }
                // Re-read after the cell pass, which has replaced Attributes.Width.Value with its
                // own result, so justification uses the computed width.
                width = WPTable.CalculateValue(null, this.Attributes.Width.Value, UnitType.Inches);
                float totalTableWidth = width;

                // Example: 6.5 in available, a computed width of 4, zero borders and a
                // Bounds.Width of 0.5 give a total of 4.5, so centering sets X to 1.0 and right
                // alignment sets it to 2.0.
                if (Justification == 1)//center
                {
                    totalTableWidth = totalTableWidth + BorderWidth.Left + BorderWidth.Right + this.Bounds.Width;
                    Location = new PointF((totalContentWidth - totalTableWidth) / 2, Location.Y);
                }
                else if (Justification == 2)//right
                {
                    totalTableWidth = totalTableWidth + BorderWidth.Left + BorderWidth.Right + this.Bounds.Width;
                    Location = new PointF((totalContentWidth - totalTableWidth), Location.Y);
                }
            }

        }



        /// <summary>
        /// Brings cell padding in line with the table before layout; an empty table is left alone.
        /// </summary>
        internal void ComputePadding()
        {
            if (this.Rows.Count <= 0)
            {
                return;
            }

            if (!IsHTMLTable)
            {

                // The first visible row is the source. If no row is visible, the loop ends on the
                // last row, whose values are then used.
                int index = Rows.Count;
                WPTableRow firstRow = null;
                for (int i = 0; i < index; i++)
                {
                    firstRow = (WPTableRow)Rows[i];
                    if (firstRow.Visible)
                    {
                        break;
                    }
                }

                if (firstRow == null)
                {
                    return;
                }

                this.Attributes.CellPadding.Top.Value = firstRow.CellPadding.Top.Value;
                this.Attributes.CellPadding.Bottom.Value = firstRow.CellPadding.Bottom.Value;
                this.Attributes.CellPadding.Left.Value = firstRow.CellPadding.Left.Value;
                this.Attributes.CellPadding.Right.Value = firstRow.CellPadding.Right.Value;
                // The table keeps half of the row's cell spacing; for example, 0.1 becomes 0.05.
                this.Attributes.CellSpacing.Value = (firstRow.CellSpacing.Value / 2);


                foreach (object row in this.Rows)
                {
                    foreach (WPTableCell cell in ((WPTableRow)row).Cells)
                    {
                        // A negative padding side means the cell has no padding of its own there,
                        // so it inherits the table value just copied from the source row.
                        if (cell.Attributes.Padding.Top.Value < 0)
                        {
                            cell.Attributes.Padding.Top.Value = this.Attributes.CellPadding.Top.Value;
                        }
                        if (cell.Attributes.Padding.Right.Value < 0)
                        {
                            cell.Attributes.Padding.Right.Value = this.Attributes.CellPadding.Right.Value;
                        }
                        if (cell.Attributes.Padding.Bottom.Value < 0)
                        {
                            cell.Attributes.Padding.Bottom.Value = this.Attributes.CellPadding.Bottom.Value;
                        }
                        if (cell.Attributes.Padding.Left.Value < 0)
                        {
                            cell.Attributes.Padding.Left.Value = this.Attributes.CellPadding.Left.Value;
                        }
                        float sameAsWholeTableTop = cell.Attributes.Padding.Top.Value;
                        float sameAsWholeTableBottom = cell.Attributes.Padding.Bottom.Value;
                        float sameAsWholeTableLeft = cell.Attributes.Padding.Left.Value;
                        float sameAsWholeTableRight = cell.Attributes.Padding.Right.Value;
                        // When all four sides end up equal, the cell is flagged as matching the
                        // whole table; the flag is only ever set here, never cleared.
                        if (sameAsWholeTableTop == sameAsWholeTableBottom && sameAsWholeTableTop == sameAsWholeTableLeft && sameAsWholeTableTop == sameAsWholeTableRight)
                        {
                            cell.Attributes.Padding.SameAsWholeTable = true;
                        }
                    }
                }
            }
            else if (m_bUpdateCellPadding)
            {
                // HTML tables change cell padding only on request, and the flag is cleared
                // afterwards so the copy happens once per request.
                foreach (object row in this.Rows)
                {
                    foreach (WPTableCell cell in ((WPTableRow)row).Cells)
                    {
                        // Cells with their own padding keep it; the others take the table's
                        // CellPadding and are flagged as matching the whole table.
                        if (!cell.HasOwnPadding)
                        {
                            cell.Attributes.Padding.Value = CellPadding;
                            cell.Attributes.Padding.SameAsWholeTable = true;

                        }
                    }
                }
                m_bUpdateCellPadding = false;
            }
        }





        /// <summary>
        /// For HTML tables, gives each row the table's border, cell spacing and cell padding
        /// attributes; other tables return at once.
        /// </summary>
        internal void UpdateRowsForHTMLTables()
        {
            if (!IsHTMLTable)
            {
                return;
            }



            foreach (WPTableRow row in this.Rows)
            {
                this.Attributes.Border.CopyTo(row.Border);
                row.CellSpacing = this.Attributes.CellSpacing;
                row.CellPadding = this.Attributes.CellPadding;
            }


        }



        /// <summary>
        /// Finds the visible cell with the most lines, with ties going to the leftmost. Returns
        /// null for a null or empty row. Returns cell 0 when no visible cell has any lines, whether
        /// or not cell 0 is visible.
        /// </summary>
        internal static WPTableCell GetCellWithMaxLines(WPTableRow row)
        {
            if (row == null)
            {
                return null;
            }

            int count = row.Cells.Count;
            if (count <= 0)
                return null;

            int col = 0;
            int maxLines = 0;

            for (int i = 0;i < count; i++)
            {

                WPTableCell cell = (WPTableCell)row.Cells[i];

                if (((ITableCell)cell).Visible)
                {
                    if (cell.Lines.Count > maxLines)
                    {
                        maxLines = cell.Lines.Count;
                        col = i;
                    }
                }

            }

            return (WPTableCell)row.Cells[col];
        }


        /// <summary>
        /// For HTML tables with updateBorderForCells set, copies the table border into the cells of
        /// visible rows that report ShouldUpdateBorder; all other cells keep their own border.
        /// </summary>
        internal void UpdateBordersForCell()
        {
            if (!IsHTMLTable)
            {
                return;
            }
            if (updateBorderForCells == false)
            {
                return;
            }
            int rCount = this.Rows.Count;
            for (int i = 0; i < rCount; i++)
            {
                WPTableRow row = (WPTableRow)this.Rows[i];
                if (row.Visible)
                {
                    int cCount = row.Cells.Count;
                    for (int j = 0; j < cCount; j++)
                    {
                        WPTableCell cell = (WPTableCell)row.Cells[j];
                        if (cell.ShouldUpdateBorder)
                        {
                            this.Attributes.Border.CopyTo(cell.Attributes.Border);
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Plain index lookup, because -1 turns off the boundary search. Returns the cell at that
        /// position, or null when the row is at or past the row count or the column is out of
        /// range.
        /// </summary>
        internal WPTableCell GetCellAt(int rowIndex, int colIndex)
        {
            return this.FindTableCellAt(rowIndex, colIndex, -1);
        }






        /// <summary>
        /// Returns the layout row for rowIndex. If any cell spans rows, the index used is rowIndex
        /// plus the largest RowSpan minus 1.
        /// </summary>
        internal LayoutRow GetLayoutRow(int rowIndex, out int layoutRowIndex)
        {
            WPTableRow row = (WPTableRow)this.Rows[rowIndex];
            int count = row.Cells.Count;
            int rowSpan = 1;
            for (int i = 0; i < count; i++)
            {
                WPTableCell cell = (WPTableCell)row.Cells[i];
                if (cell.Attributes.RowSpan > rowSpan)
                {
                    rowSpan = cell.Attributes.RowSpan;
                }
            }
            // Continuation cells marked -1 by DoRowSpans never raise rowSpan. Example: row 2
            // holding a cell with RowSpan 3 maps to layout row 4, which is also returned through
            // layoutRowIndex.
            int ret = (rowSpan == 1) ? rowIndex : rowIndex + rowSpan - 1;
            LayoutRow layoutRow = base.LayoutRows[ret];
            layoutRowIndex = ret;
            return layoutRow;
        }

        /// <summary>
        /// Resolves relative cell widths row by row. Cells whose width type is the enum's default
        /// value are read as weights, and the rest as fixed widths. Whatever the fixed cells leave
        /// of the capped table width is split among the weighted cells in proportion. Example: a 6
        /// in cap, fixed cells totalling 2 in, and weights 25 and 75 give 1 in and 3 in.
        /// </summary>
        internal void UpdateCellWidthsForTable(float totalTableWidth)
        {
            int nRows = this.Rows.Count;
            if (nRows < 0)
            {
                return;
            }
            // RealWidth in inches serves as the cap when it is positive, but never exceeds
            // totalTableWidth; otherwise totalTableWidth is used.
            float maxTableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);
            if (maxTableWidth <= 0)
            {
                maxTableWidth = totalTableWidth;
            }
            else if (maxTableWidth > totalTableWidth)
            {
                maxTableWidth = totalTableWidth;
            }
            for (int i = 0; i < nRows; i++)
            {
                WPTableRow row = (WPTableRow)this.Rows[i];
                // A null or empty row ends the whole pass, so the rows after it keep their widths.
                if (row == null || row.Cells.Count == 0)
                {
                    return;
                }
                int cCount = row.Cells.Count;
                float percentWidthCount = 0f;
                float totalFixedWidth = 0f;

                for (int j = 0; j < cCount; j++)
                {
                    WPTableCell thisCell = (WPTableCell)row.Cells[j];
                    if (thisCell.Attributes.Width.Type == default(UnitType))
                    {
                        percentWidthCount += (thisCell.Attributes.Width.Value);

                    }
                    else
                    {
                        totalFixedWidth += (thisCell.Attributes.Width.Value);
                    }
                }
                // The table width, converted and capped above, is used whether or not RealWidth
                // was given.
                float maxTotalWidth = maxTableWidth;
                maxTotalWidth -= totalFixedWidth;
                // If the fixed cells use up the whole cap, the weighted cells are left untouched
                // and stay in the default unit.
                if (maxTotalWidth > 0f)
                {
                    for (int m = 0; m < cCount; m++)
                    {
                        WPTableCell thisCell = (WPTableCell)row.Cells[m];
                        if (thisCell.Attributes.Width.Type == default(UnitType))
                        {

                            thisCell.Attributes.Width.Type = UnitType.Inches;
                            // When all weights are zero, the cells switch to inches but keep their
                            // values.
                            if (percentWidthCount != 0f)
                                thisCell.Attributes.Width.Value = (maxTotalWidth * thisCell.Attributes.Width.Value / percentWidthCount);
                        }
                        else
                        {
                            totalFixedWidth += (thisCell.Attributes.Width.Value);
                        }
                    }
                }
            }
        }

        #endregion


        #region internal properties






        internal NumericUnit RealWidth
        {
            get
            {
                return this.realWidth;
            }
            set
            {
                this.realWidth = value;
            }
        }









        #region CharacterPosition and endPos

        /// <summary>
        /// Builds a diagnostic dump of the table's positions, followed by one line per WPTableCell;
        /// cells of other types are skipped.
        /// </summary>
        internal string PrintCpAndEndP()
        {
            StringBuilder str = new StringBuilder();
            // This header is formatted with the current culture, unlike the cell lines, which use
            // the invariant culture.
            str.AppendFormat("table->cp:{0} endPos: {1}", this.CharacterPosition, this.endPos.ToString() + "\r\n\t");
            int count = Rows.Count;
            for (int i = 0; i < count; i++)
            {
                WPTableRow row = (WPTableRow)Rows[i];

                int cCount = row.Cells.Count;
                for (int j = 0; j < cCount; j++)
                {
                    WPTableCell cell = row.Cells[j]as WPTableCell;
                    if (cell != null)
                    {
                        str.Append(string.Format((IFormatProvider)CultureInfo.InvariantCulture, "\r\ncell({0},{1})->cp:{2} endPos:{3}", i, j, cell.CurrentPosition, cell.EndPosition));
                    }
                }

            }
            return str.ToString();

        }

        #endregion

        #region Properties

        internal bool IsHTMLTable
        {
            get { return m_isHtmlTable; }
        }



        /// <summary>
        /// Replaced as a whole by Clone; DoRowSpans reads it by index.
        /// </summary>
        internal MergedRowColumnList MergedRowColumns
        {
            get { return m_mrcl; }
            set { m_mrcl = value; }
        }
        /// <summary>
        /// Outer borders whose left and right sum is removed from table widths in both layout
        /// passes.
        /// </summary>
        internal WPBorderWidth BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; }
        }
        #endregion

        /// <summary>
        /// indexer to the rows
        /// </summary>
        internal WPTableRow this[int index]
        {
            get
            {
                return (WPTableRow)Rows[index];
            }
        }
        /// <summary>
        /// Diagnostic dump of RowSpan, ColSpan and Visible for each cell. After ComputeRowColSpans,
        /// cells merged into a cell above show RowSpan 1, ColSpan 1 and Visible false, because
        /// DoColSpans resets the -1 marker.
        /// </summary>
        internal string PrintRowColSpans()
        {
            StringBuilder str = new StringBuilder();
            int count = Rows.Count;
            for (int i = 0; i < count; i++)
            {
                WPTableRow row = (WPTableRow)Rows[i];
                int cCount = row.Cells.Count;
                for (int j = 0; j < cCount; j++)
                {
                    ITableCell cell = row.Cells[j];
                    str.Append(string.Format((IFormatProvider)CultureInfo.InvariantCulture, "\r\ncell({0},{1}):RowSpan:{2} ColSpan:{3} Visible:{4}", i, j, cell.Attributes.RowSpan, cell.Attributes.ColSpan, cell.Visible));
                }
            }
            return str.ToString();
        }
        #region private methods

        /// <summary>
        /// Puts every RowSpan back to 1, so that DoRowSpans, which only increments, starts from an
        /// unmerged table.
        /// </summary>
        private void ResetRowSpans()
        {


            int count = Rows.Count;
            for (int i = 0; i < count; i++)
            {
                int cCount = Rows[i].Cells.Count;
                for (int j = 0; j < cCount; j++)
                {
                    Rows[i].Cells[j].Attributes.RowSpan = 1;
                }
            }


        }

        /// <summary>
        /// Puts every ColSpan back to 1; continuation cells from DoRowSpans keep their RowSpan of
        /// -1 through this step.
        /// </summary>
        private void ResetColSpans()
        {
            int count = Rows.Count;
            for (int i = 0; i < count; i++)
            {
                int cCount = Rows[i].Cells.Count;
                for (int j = 0; j < cCount; j++)
                {
                    Rows[i].Cells[j].Attributes.ColSpan = 1;
                }
            }
        }

        /// <summary>
        /// Derives ColSpan from boundary values. Each distinct xWidth in any row is a column
        /// boundary, and a cell spans the boundaries from where the previous cells of its row ended
        /// up to its own. Example: rows with xWidth 2000, 4000 and 1000, 4000 give boundaries 1000,
        /// 2000, 4000; the first row gets spans 2 and 1, and the second gets 1 and 2.
        /// </summary>
        private void DoColSpans()
        {
            int count = Rows.Count;
            ArrayList list = new ArrayList();
            for (int j = 0; j < count; j++)
            {
                WPTableRow row = (WPTableRow)Rows[j];
                foreach (WPTableCell cell in row.Cells)
                {
                    // ArrayList.Contains compares boxed ints by value, so each boundary is listed
                    // only once.
                    if (!list.Contains(cell.TableCellInfo.xWidth))
                    {
                        list.Add(cell.TableCellInfo.xWidth);

                    }
                }
            }
            AscendingSort tcwsorter = new AscendingSort();
            list.Sort(tcwsorter);



            // Copies the sorted boundaries into an int array for indexed access.
            int[] wArray = new int[list.Count];
            int cnt = 0;
            foreach (int n in list)
            {
                wArray[cnt] = n;
                cnt++;
            }
            int len = wArray.GetLength(0);

            for (int k = 0; k < count; k++)
            {
                WPTableRow row = (WPTableRow)Rows[k];

                int cCount = row.Cells.Count;

                // Number of grid columns already taken by earlier cells in this row.
                int colEndOffset = 0;
                for (int i = 0; i < cCount; i++)
                {
                    WPTableCell cell = (WPTableCell)row.Cells[i];
                    int xWidth = cell.TableCellInfo.xWidth;
                    for (int j = 0; j < len; j++)
                    {
                        // Zero boundaries are skipped. Since every xWidth is in the list, the
                        // first match usually equals the cell's own value. A larger match happens,
                        // for example, when xWidth is 0, and the span then stops short of that
                        // boundary.
                        if (wArray[j] != 0 && wArray[j] >= xWidth)
                        {

                            int colSpanVal = 0;
                            if (wArray[j] > xWidth)
                            {
                                // RowSpan -1 marks a cell merged into one above it. Its span only
                                // advances colEndOffset, and the cell is then hidden with both
                                // spans set back to 1.
                                if (cell.Attributes.RowSpan != -1)
                                {
                                    cell.Attributes.ColSpan = j - colEndOffset;

                                }
                                else
                                {
                                    colSpanVal = j - colEndOffset;

                                }

                            }
                            else
                            {
                                if (cell.Attributes.RowSpan != -1)
                                {
                                    cell.Attributes.ColSpan = j + 1 - colEndOffset;
                                }
                                else
                                {
                                    colSpanVal = j + 1 - colEndOffset;

                                }

                            }
                            if (cell.Attributes.RowSpan != -1)
                            {
                                colEndOffset += cell.Attributes.ColSpan;

                            }
                            else
                            {
                                colEndOffset += colSpanVal;
                                ((ITableCell)cell).Visible = false;
                                cell.Attributes.RowSpan = 1;
                                cell.Attributes.ColSpan = 1;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks down from each merge anchor. In each following row, the first cell whose xWidth
        /// reaches the anchor's is absorbed while it carries bVMerge: the anchor's RowSpan rises
        /// and the cell is marked -1 and hidden. The walk stops at the first row with no such cell
        /// or without the flag. Example: an anchor at row 0 with merged cells below it in rows 1
        /// and 2 ends with RowSpan 3.
        /// </summary>
        private void DoRowSpans()
        {
            int mrclCount = MergedRowColumns.Count;
            for (int i = 0; i < mrclCount; i++)
            {
                MergedRowColumnInfo mergedInfo = MergedRowColumns[i];
                int rowsCount = Rows.Count;
                // The anchor is found by position, but the rows below are matched by boundary
                // value, so a merge follows the same column edge even when rows have different
                // cell counts.
                int xWidth = ((WPTableCell)Rows[mergedInfo.RowIndex].Cells[mergedInfo.ColIndex]).TableCellInfo.xWidth;

                int j = mergedInfo.RowIndex + 1;
                for (; j < rowsCount; j++)
                {
                    WPTableCell cell = this.FindTableCellAt(j, mergedInfo.ColIndex, xWidth);
                    if (!(cell != null))
                    {
                        break;
                    }
                    if (!cell.TableCellInfo.bVMerge)
                    {
                        break;

                    }
                    else
                    {
                        Rows[mergedInfo.RowIndex].Cells[mergedInfo.ColIndex].Attributes.RowSpan++;
                        cell.Attributes.RowSpan = -1;
                        ((ITableCell)cell).Visible = false;
                    }
                }
            }
        }


        /// <summary>
        /// With xWidth -1, returns the cell at colIndex. Otherwise, returns the first cell of the
        /// row whose xWidth is at least xWidth, or null if there is none. In both modes colIndex
        /// must be a valid index in that row, even though the boundary search starts from cell 0.
        /// </summary>
        private WPTableCell FindTableCellAt(int rowIndex, int colIndex, int xWidth)
        {
            int rowsCount = this.Rows.Count;
            if (rowIndex >= rowsCount)
            {
                return null;
            }
            int cCount = this.Rows[rowIndex].Cells.Count;
            if (colIndex < 0 || colIndex >= cCount)
            {
                return null;
            }
            if (xWidth == -1)
            {
                return (WPTableCell)this.Rows[rowIndex].Cells[colIndex];
            }
            WPTableRow row = (WPTableRow)this.Rows[rowIndex];
            cCount = row.Cells.Count;
            for (int i = 0; i < cCount; i++)
            {
                WPTableCell cell = (WPTableCell)row.Cells[i];
                if (cell.TableCellInfo.xWidth >= xWidth)
                {
                    return cell;
                }
            }
            return null;
        }

        #endregion
        #region internal methods
        /// <summary>
        /// HTML tables keep the spans they already have and are only marked as done. Other tables
        /// rebuild once, with row spans first, because DoColSpans consumes the -1 markers that
        /// DoRowSpans leaves on merged cells; each reset comes before its build step, since
        /// DoRowSpans counts up from 1.
        /// </summary>
        internal void ComputeRowColSpans()
        {
            if (IsHTMLTable == true)
            {
                this.m_bRowColSpanComputed = true;
                return;
            }
            if (m_bRowColSpanComputed)
            {
                return;
            }

            ResetRowSpans();

            DoRowSpans();

            ResetColSpans();

            DoColSpans();

            m_bRowColSpanComputed = true;



        }

        /// <summary>
        /// Returns a detached row holding clones of the cells of the row at rowIndex; only the
        /// cells are copied. An empty table, an out-of-range index or a null row yields an empty
        /// new row, never null.
        /// </summary>
        internal WPTableRow GetRowAt(int rowIndex)
        {
            WPTableRow row = new WPTableRow();
            int count = this.Rows.Count;
            if (count <= 0)
            {
                return row;
            }
            if (rowIndex < 0)
            {
                return row;
            }
            if (rowIndex >= count)
            {
                return row;
            }
            WPTableRow r1 = (WPTableRow)this.Rows[rowIndex];
            if (r1 == null)
            {
                return row;
            }
            count = r1.Cells.Count;
            for (int i = 0; i < count; i++)
            {
                WPTableCell c = r1.Cells[i].Clone() as WPTableCell;
                if (c != null)
                {
                    row.Cells.Add(c);
                }
            }
            return row;
        }
        #endregion

        /// <summary>
        /// Copies the table into a new one of the same kind. MergedRowColumns, BorderLines, Rows
        /// and Columns go through their own Clone. The other members are assigned directly,
        /// replacing the defaults the constructor set, before ClonePrivateTo is called with the new
        /// table.
        /// </summary>
        public object Clone()
        {
            WPTable obj = new WPTable(this.m_isHtmlTable);
            obj.Attributes = this.Attributes;
            obj.MergedRowColumns = (MergedRowColumnList)this.MergedRowColumns.Clone();
            obj.Justification = this.Justification;
            obj.CharacterPosition = this.CharacterPosition;
            obj.Border = this.Border;
            obj.BorderLines = (ArrayList)this.BorderLines.Clone();
            obj.m_BorderWidth = this.m_BorderWidth;
            obj.Rows = this.Rows.Clone();
            obj.Columns = this.Columns.Clone();
            obj.Location = this.Location;
            obj.CalculateOutsideBorder = this.CalculateOutsideBorder;
            obj.Summary = this.Summary;
            obj.Tag = this.Tag;
            obj.endPos = this.endPos;
            obj.isDesignTime = this.isDesignTime;
            obj.m_bRowColSpanComputed = this.m_bRowColSpanComputed;
            obj.m_bUpdateCellPadding = this.m_bUpdateCellPadding;
            obj.NeedsReLayout = this.NeedsReLayout;
            obj.RealWidth = this.RealWidth;
            obj.updateBorderForCells = this.updateBorderForCells;
            obj.TableRender = this.TableRender;
            obj.TableLayout = this.TableLayout;
            this.ClonePrivateTo(obj);
            return obj;

        }

        /// <summary>
        /// Spreads width over HTML table cells. Type 0 means a usable width, 1 means no width, and
        /// 3 means a width without a unit (HasNoWidthUnit). If any cell has a usable width,
        /// leftover space is split equally among the rest; if only unitless cells have widths, they
        /// are scaled down to fit; if no cell has a width, each column gets an equal share. Returns
        /// false only when there are no rows or the reference row is null.
        /// </summary>
        internal bool ComputeCellWidthsForHtmlTables(float totalTableWidth)
        {
            int rCount = this.Rows.Count;
            WPTableRow row = null;
            int cCount = 0;
            if (rCount <= 0)
            {
                return false;
            }
            int rowIndex = 0;
            // The reference row is the first visible row with the most cells; if no row is visible
            // it stays row 0. Its cell count sizes the per-column arrays, so no visible row has
            // more cells than those arrays hold.
            for (int i = 0; i < rCount; i++)
            {
                row = (WPTableRow)this.Rows[i];
                if (row.Visible)
                {
                    if (row.Cells.Count > cCount)
                    {
                        rowIndex = i;
                        cCount = row.Cells.Count;
                    }
                }
            }
            row = (WPTableRow)this.Rows[rowIndex];
            if (row == null)
            {
                return false;
            }

            // Same cap rule as in UpdateCellWidthsForTable.
            float maxTableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);
            if (maxTableWidth <= 0)
            {
                maxTableWidth = totalTableWidth;
            }
            else if (maxTableWidth > totalTableWidth)
            {
                maxTableWidth = totalTableWidth;
            }
            int validCellCount = 0;
            int unspecifiedSizeCellCount = 0;
            float currentTableWidth = 0;

            int[] cellWidthTypeArr = new int[cCount];
            float[] cellWidthArr = new float[cCount];

            WPTableCell cell = null;
            for (int i = 0; i < cCount; i++)
            {
                cell = (WPTableCell)row.Cells[i];
                // Hidden cells of the reference row keep type 0 with width 0, so they take a share
                // of leftover space later.
                if (((ITableCell)cell).Visible)
                {
                    // The preferred width, as converted by WPTableCell.CalculateValue, includes
                    // the cell's left and right borders when both are non-negative, and is clamped
                    // at 0. The borders are taken off again when the width is written back.
                    float preferredWidth = WPTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);
                    if (cell.BorderWidth.Right >= 0 && cell.BorderWidth.Left >= 0)
                    {
                        preferredWidth += (cell.BorderWidth.Right + cell.BorderWidth.Left);
                    }
                    if (preferredWidth < 0)
                    {
                        preferredWidth = 0;
                    }
                    if (cell.HasNoWidthUnit)
                    {
                        cellWidthTypeArr[i] = 3;
                        cellWidthArr[i] = preferredWidth;
                        unspecifiedSizeCellCount++;
                        currentTableWidth += preferredWidth;
                    }
                    else if (preferredWidth == 0)
                    {
                        cellWidthTypeArr[i] = 1;
                    }
                    else if (preferredWidth < 0)
                    {
                        cellWidthTypeArr[i] = 2;
                    }
                    else
                    {
                        if (preferredWidth > 0)
                        {
                            cellWidthArr[i] = preferredWidth;
                            currentTableWidth += preferredWidth;
                        }
                        validCellCount++;
                    }
                }
            }
            if (validCellCount != 0)
            {
                // Example: a 6 in cap and four columns, two of them 1.5 and 2.5 in; the 2 in left
                // over, divided by 2, gives each of the other columns 1 in. If the given widths
                // exceed the cap, nothing is shrunk.
                if (currentTableWidth != maxTableWidth)
                {
                   
                        if (maxTableWidth > currentTableWidth)
                        {
                            int divider = (cCount - validCellCount);
                            if (divider == 0)
                            {
                                divider = 1;
                            }
                            float singleWidth = (maxTableWidth - currentTableWidth) / (float)divider;
                            for (int i = 0; i < cellWidthArr.Length; i++)
                            {
                                if (cellWidthArr[i] == 0)
                                {
                                    cellWidthArr[i] = singleWidth;
                                }
                            }


                        }
                    
                }
            }
            else if (unspecifiedSizeCellCount != 0)
            {

                // When the unitless widths fall short of the cap, the table narrows to their sum.
                // When they exceed it, they are scaled; for example, 3 and 5 in against a 6 in cap
                // become 2.25 and 3.75 in.
                maxTableWidth = Math.Min(currentTableWidth, maxTableWidth);
                if (currentTableWidth > maxTableWidth)
                {
                    float ratio = (maxTableWidth / currentTableWidth);
                    for (int i = 0; i < cellWidthArr.Length; i++)
                    {
                        if (cellWidthTypeArr[i] == 3)
                        {
                            cellWidthArr[i] = cellWidthArr[i] * ratio;
                        }
                    }
                }
            }
            else
            {
                // With no widths at all, the columns are equal; for example, 6 in over 4 columns
                // gives 1.5 in each.
                for (int i = 0; i < cellWidthArr.Length; i++)
                {
                    cellWidthTypeArr[i] = 0;
                    cellWidthArr[i] = maxTableWidth / cCount;
                }
            }


            rCount = this.Rows.Count;
            float totalBorderWidth = 0;
            // Writes the widths into each visible row by column index. Each width loses the cell's
            // own left and right border, is clamped at 0, and is then multiplied by the cell's
            // ColSpan.
            for (int i = 0; i < rCount; i++)
            {
                row = (WPTableRow)this.Rows[i];
                if (row.Visible)
                {
                    cCount = row.Cells.Count;
                    totalBorderWidth = 0;
                    for (int j = 0; j < cCount; j++)
                    {
                        cell = (WPTableCell)row.Cells[j];

                        {
                            float totalCellBorderWidth = cell.BorderWidth.Right + cell.BorderWidth.Left;
                            if (totalCellBorderWidth < 0)
                            {
                                totalCellBorderWidth = 0;
                            }
                            if (cellWidthTypeArr[j] == 1)
                            {
                                cell.Attributes.Width.Value = 0;
                                cell.Attributes.Width.Type = UnitType.Inches;
                            }
                            else if (cellWidthTypeArr[j] == 2)
                            {
                                float width = cellWidthArr[j] - totalCellBorderWidth;
                                if (width < 0)
                                {
                                    width = 0;
                                }
                                cell.Attributes.Width.Value = width;
                                cell.Attributes.Width.Type = UnitType.Inches;
                            }

                            else if (cellWidthTypeArr[j] == 3)
                            {
                                // A unitless cell whose share came to 0 is hidden.
                                if (cellWidthArr[j] == 0)
                                {
                                    ((ITableCell)cell).Visible = false;
                                }

                                float width = cellWidthArr[j] - totalCellBorderWidth;
                                if (width < 0)
                                {
                                    width = 0;
                                }
                                cell.Attributes.Width.Value = width;

                                cell.Attributes.Width.Type = UnitType.Inches;
                            }

                            else
                            {
                                float width = cellWidthArr[j] - totalCellBorderWidth;
                                if (width < 0)
                                {
                                    width = 0;
                                }
                                cell.Attributes.Width.Value = width;

                                cell.Attributes.Width.Type = UnitType.Inches;
                            }
                            totalBorderWidth += (totalCellBorderWidth);
                        }
                        // Example: a column width of 1.5 in with ColSpan 2 becomes 3 in.
                        cell.Attributes.Width.Value *= cell.Attributes.ColSpan;

                    }

                }
            }
            // totalBorderWidth restarts for each visible row, so the table width subtracts only
            // the border sum of the last visible row.
            this.Attributes.Width.Value = maxTableWidth - totalBorderWidth;

            return true;
        }

        /// <summary>
        /// Follows the same scheme as the HTML pass, with these differences: cells are classified
        /// whether or not they are visible, and a negative width is type 2; given widths above the
        /// cap are shrunk; design time makes the table exactly as wide as the given widths; cells
        /// without a width are hidden; and widths are not multiplied by ColSpan. Returns false only
        /// for no rows or a null reference row.
        /// </summary>
        internal bool ComputeCellWidthsForRTFTables(float totalTableWidth)
        {
            int rCount = this.Rows.Count;
            WPTableRow row = null;
            int cCount = 0;
            if (rCount <= 0)
            {
                return false;
            }
            int rowIndex = 0;
            for (int i = 0; i < rCount; i++)
            {
                row = (WPTableRow)this.Rows[i];
                if (row.Visible)
                {
                    if (row.Cells.Count > cCount)
                    {
                        rowIndex = i;
                        cCount = row.Cells.Count;
                    }
                }
            }
            row = (WPTableRow)this.Rows[rowIndex];
            if (row == null)
            {
                return false;
            }

            float maxTableWidth = CalculateValue(null, this.realWidth.Value, this.realWidth.Type);
            if (maxTableWidth <= 0)
            {
                maxTableWidth = totalTableWidth;
            }
            else if (maxTableWidth > totalTableWidth)
            {
                maxTableWidth = totalTableWidth;
            }
            int validCellCount = 0;
            int unspecifiedSizeCellCount = 0;
            float currentTableWidth = 0;

            int[] cellWidthTypeArr = new int[cCount];
            float[] cellWidthArr = new float[cCount];

            WPTableCell cell = null;
            for (int i = 0; i < cCount; i++)
            {
                cell = (WPTableCell)row.Cells[i];

                // A prefWidth of 0 counts as unset, and the cell's own width, converted from its
                // unit, is used instead.
                float preferredWidth = WPTableCell.CalculateValue(null, cell.TableCellInfo.prefWidth.Value, cell.TableCellInfo.prefWidth.Type);
                if (preferredWidth == 0)
                {
                    // no prefWidth() set, use width value
                    preferredWidth = WPTableCell.CalculateValue(null, cell.Attributes.Width.Value, cell.Attributes.Width.Type);
                }


                if (cell.HasNoWidthUnit)
                {
                    cellWidthTypeArr[i] = 3;
                    cellWidthArr[i] = preferredWidth;
                    unspecifiedSizeCellCount++;
                    currentTableWidth += preferredWidth;
                }
                else if (preferredWidth == 0)
                {
                    cellWidthTypeArr[i] = 1;
                }
                else if (preferredWidth < 0)
                {
                    cellWidthTypeArr[i] = 2;
                }
                else
                {
                    if (preferredWidth > 0)
                    {
                        cellWidthArr[i] = preferredWidth;
                        currentTableWidth += preferredWidth;

                    }
                    validCellCount++;
                }
            }
            // In design time the cap is replaced by the sum of the given widths, so neither
            // shrinking nor spreading happens in the branch with usable widths.
            if (this.isDesignTime)
            {
                maxTableWidth = currentTableWidth;
            }
            float singleWidth = -1;
            if (validCellCount != 0)
            {
                if (currentTableWidth != maxTableWidth)
                {
                    // Over the cap, the excess is divided among the cells with usable widths and
                    // subtracted from each array entry; entries that were 0 receive the negative
                    // share itself. Example: a 6 in cap with widths 3 and 4 gives a share of -0.5
                    // and widths of 2.5 and 3.5.
                    if (maxTableWidth < currentTableWidth)
                    {
                        int divider = validCellCount;
                        float v = 0;
                        if (divider != 0)
                        {
                            v = (maxTableWidth - currentTableWidth) / (float)divider;
                        }
                        if (v == 0)
                        {
                            v = -1;
                        }
                        for (int i = 0; i < cellWidthArr.Length; i++)
                        {
                            if (cellWidthArr[i] == 0)
                            {
                                cellWidthArr[i] = v;
                            }
                            else
                            {
                                cellWidthArr[i] += v;
                            }
                        }


                    }
                    else if (currentTableWidth < maxTableWidth)
                    {
                        // Under the cap, the table narrows to the sum of the given widths rather
                        // than widening any cell.
                        maxTableWidth = currentTableWidth;

                    }
                    else if (maxTableWidth > currentTableWidth)
                    {
                        int divider = (cCount - validCellCount);
                        if (divider == 0)
                        {
                            divider = 1;
                        }
                        singleWidth = (maxTableWidth - currentTableWidth) / (float)divider;
                        for (int i = 0; i < cellWidthArr.Length; i++)
                        {
                            if (cellWidthArr[i] == 0)
                            {
                                cellWidthArr[i] = singleWidth;
                            }
                        }


                    }
                }
            }
            else if (unspecifiedSizeCellCount != 0)
            {

                maxTableWidth = Math.Min(currentTableWidth, maxTableWidth);
                if (currentTableWidth > maxTableWidth)
                {
                    float ratio = (maxTableWidth / currentTableWidth);
                    for (int i = 0; i < cellWidthArr.Length; i++)
                    {
                        if (cellWidthTypeArr[i] == 3)
                        {
                            cellWidthArr[i] = cellWidthArr[i] * ratio;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < cellWidthArr.Length; i++)
                {
                    cellWidthTypeArr[i] = 0;
                    cellWidthArr[i] = maxTableWidth / cCount;
                }
            }


            rCount = this.Rows.Count;
            float totalBorderWidth = 0;
            for (int i = 0; i < rCount; i++)
            {
                row = (WPTableRow)this.Rows[i];
                if (row.Visible)
                {
                    cCount = row.Cells.Count;
                    totalBorderWidth = 0;
                    for (int j = 0; j < cCount; j++)
                    {
                        cell = (WPTableCell)row.Cells[j];
                        float extraWidth = 0;
                        // Cells with no width are hidden and set to 0.
                        if (cellWidthTypeArr[j] == 1)
                        {
                            ((ITableCell)cell).Visible = false;
                            cell.Attributes.Width.Value = 0;
                            cell.Attributes.Width.Type = UnitType.Inches;
                        }
                        else if (cellWidthTypeArr[j] == 2)
                        {
                            if (cellWidthArr[j] == 0)
                            {
                                ((ITableCell)cell).Visible = false;
                            }
                            if (this.isDesignTime)
                            {
                                cell.Attributes.Width.Value = cellWidthArr[j];
                            }
                            else
                            {
                                // Outside design time, each width excludes the cell's own left and
                                // right border, and the result is used without clamping.
                                cell.Attributes.Width.Value = cellWidthArr[j] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
                            }

                            cell.Attributes.Width.Type = UnitType.Inches;
                        }

                        else if (cellWidthTypeArr[j] == 3)
                        {
                            if (cellWidthArr[j] == 0)
                            {
                                ((ITableCell)cell).Visible = false;
                            }
                            if (this.isDesignTime)
                            {
                                cell.Attributes.Width.Value = cellWidthArr[j];

                            }
                            else
                            {
                                cell.Attributes.Width.Value = cellWidthArr[j] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
                            }

                            cell.Attributes.Width.Type = UnitType.Inches;
                        }

                        else
                        {
                            if (this.isDesignTime)
                            {
                                cell.Attributes.Width.Value = cellWidthArr[j];
                            }
                            else
                            {
                                cell.Attributes.Width.Value = cellWidthArr[j] - (cell.BorderWidth.Right + cell.BorderWidth.Left);
                            }

                            cell.Attributes.Width.Type = UnitType.Inches;
                        }
                        totalBorderWidth += (cell.BorderWidth.Right + cell.BorderWidth.Left);
                        // Padding-based extra width is added only outside design time, and only
                        // when singleWidth was set by the spreading branch; it is also taken off
                        // totalBorderWidth.
                        if ((!this.isDesignTime) && singleWidth != -1)
                        {


                            extraWidth = CalculateValue(null, cell.Attributes.Padding.Left.Value + cell.Attributes.Padding.Right.Value, cell.Attributes.Padding.Type);
                            extraWidth *= singleWidth;
                            cell.Attributes.Width.Value += extraWidth;
                        }

                        totalBorderWidth -= extraWidth;

                    }

                }
            }
            // The table's own left and right borders, clamped at 0, are removed from the final
            // width together with the last visible row's cell border sum, less any extra width.
            float totalMarginWidth = this.BorderWidth.Left + this.BorderWidth.Right;
            if (totalMarginWidth < 0)
            {
                totalMarginWidth = 0;
            }
            if (this.isDesignTime)
            {
                this.Attributes.Width.Value = maxTableWidth;
            }
            else
            {
                this.Attributes.Width.Value = maxTableWidth - totalBorderWidth - totalMarginWidth;
            }



            return true;

        }


        // this method compares the value's type and converts it accordingly
		internal static float CalculateValue(Graphics graphics, float val, UnitType unitType)
		{
			// Converts a value to inches. Inches and unlisted units pass through unchanged, and
			// twips are divided by 1440, so 2880 twips give 2 in. Pixels are divided by the
			// horizontal DPI of the given Graphics, which therefore has to be supplied for that
			// unit.
			switch (unitType)
			{
				case UnitType.Inches:
					return val;	
				case UnitType.Pixel:
					return val/graphics.DpiX;
				case UnitType.Twips:
					return val/1440;
				default:
					return val;
			}
		}
		
		/// <summary>
		/// Yields an empty string; the Print methods above produce the diagnostic text.
		/// </summary>
		public override string ToString()
		{
			return "";
		}


		/// <summary>
		/// Returns the table height plus the first row's top and bottom border widths, each added
		/// only when it is non-negative. Example: a height of 2.0 with top 0.02 and bottom -1 gives
		/// 2.02. An empty table returns the bounds height alone.
		/// </summary>
		internal float GetHeight()
		{
			if (Rows.Count < 1)
			{
				return (this.Bounds.Height);
			}
			
			float ret = this.Bounds.Height;
			if (((WPTableRow)Rows[0]).BorderWidth.Top >= 0)
			{
				ret += ((WPTableRow)Rows[0]).BorderWidth.Top;
			}
			if (((WPTableRow)Rows[0]).BorderWidth.Bottom >= 0)
			{
				ret += ((WPTableRow)Rows[0]).BorderWidth.Bottom;
			}
			return ret;

		}
		


		/// <summary>
		/// Shrinks a rectangle by the four insets. RectangleF is a value type, so the caller's
		/// rectangle is unchanged. Example: (0, 0, 4, 2) with left 0.1, right 0.2, top 0.1 and
		/// bottom 0.1 gives (0.1, 0.1, 3.7, 1.8).
		/// </summary>
		internal static RectangleF OffSet(RectangleF bounds, float left, float right, float top, float bottom)
		{
			
			RectangleF rectangle = bounds;

			rectangle.X += left;
			rectangle.Width -= (left + right);
			rectangle.Y += top;
			rectangle.Height -= (top + bottom);

			return rectangle;
			
		}

        /// <summary>
        /// List of merge anchors. Clone copies the entries into a new list; because they are
        /// immutable structs, the copy shares no state with the source.
        /// </summary>
        internal sealed class MergedRowColumnList : List<MergedRowColumnInfo>, ICloneable
        {
            public MergedRowColumnList()
                : base()
            {
            }

            /// <summary>
            /// Used by Clone to build a list from existing entries.
            /// </summary>
            private MergedRowColumnList(System.Collections.Generic.IEnumerable<MergedRowColumnInfo> items)
                : base(items)
            {
            }

            /// <summary>
            /// Returns the greatest anchor row index in colIndex that lies strictly above
            /// curRowIndex, or -1 if there is none. Example: anchors in that column at rows 0 and 3
            /// give 3 for row 5 and 0 for row 3.
            /// </summary>
            internal int GetRowIndex(int curRowIndex, int colIndex)
            {
                int max = -1;

                foreach (MergedRowColumnInfo item in this)
                {
                    if (item.ColIndex == colIndex &&
                        item.RowIndex < curRowIndex &&
                        item.RowIndex > max)
                        max = item.RowIndex;
                }

                if (max == curRowIndex)
                    return -1;

                return max;
            }

            public object Clone()
            {
                return new MergedRowColumnList(this);
            }
        }

        /// <summary>
        /// Immutable row and column position of a merge anchor.
        /// </summary>
        internal struct MergedRowColumnInfo
        {
            public readonly int RowIndex;
            public readonly int ColIndex;

            internal MergedRowColumnInfo(int rowIndex, int colIndex)
            {
                this.RowIndex = rowIndex;
                this.ColIndex = colIndex;
            }
        }

        /// <summary>
        /// Orders boxed ints in ascending order for the boundary sort in DoColSpans. It never
        /// returns 0: a smaller first value gives -1, anything else gives 1, and a null first
        /// argument gives -1.
        /// </summary>
        internal class AscendingSort : IComparer
        {

            public int Compare(object obj1, object obj2)
            {
                if ((obj1 == null) && (obj2 == null))
                    return -1;

                if (obj1 == null)
                    return -1;

                int xWidth1 = (int)obj1;
                int xWidth2 = (int)obj2;
                if (xWidth1 < xWidth2)
                    return -1;
                else
                    return 1;
            }
        }

        #endregion
    }
}
