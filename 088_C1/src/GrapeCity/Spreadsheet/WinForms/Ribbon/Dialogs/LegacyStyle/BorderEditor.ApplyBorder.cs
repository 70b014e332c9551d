/*
 * Copies the borders set up in the dialog onto the control theControl, writing only to its active
 * sheet's cells, rows, columns or default style. The input is dialog state: the ranges in
 * cellranges, the flag noBorders, the preview prvw, the grid RalraNo1 (whose cells [2,2], [2,4],
 * [4,2] and [4,4] hold the sides drawn for each corner), and the fields rStart, cStart, rCount and
 * cCount. On the grid path each range is first sorted by shape. Every target cell then gets a
 * border assembled side by side from those marker cells, often merged with the border the cell
 * already has. The marker cells must be filled before the call, because they are read as they
 * stand.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Diagnostics.Contracts;
using System.Windows.Forms;


namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    internal partial class BorderEditor : Form
    {
        /// <summary>
        /// Applies the border drawn in the preview to every range in cellranges on the active sheet
        /// of theControl. There are two paths. When prvw.CustomBorderInternal is null, each range
        /// is sorted into a shape and the sides are copied from marker cells of the preview grid
        /// RalraNo1. Otherwise the single custom border is applied as an outline, as inside lines,
        /// or to every column, row or cell.
        /// </summary>
        void ApplyBorder()
        {
            // The grid path handles every range in cellranges and returns at its end, so the
            // custom-border code further down runs only when the preview holds a custom border.
            if (prvw.CustomBorderInternal == null)
            {
                // R and C are 1-based offsets into the current range, not sheet indexes; a sheet
                // index is formed as range.Row + R - 1 or range.Column + C - 1.
                int R, C;
                // The shape tests reassign this for every range, so the initial Cell value never
                // carries over from one range to the next.
                BorderPreviewStyle s = BorderPreviewStyle.Cell;
                Cell cell = null;
                // These locals live across all ranges and all cases. Each branch assigns the ones
                // it reads before reading them, so no value from a previous range is used.
                FarPoint.Win.ComplexBorder complexBorder = null;
                FarPoint.Win.ComplexBorder complexBorder1 = null;
                FarPoint.Win.ComplexBorder complexBorder2 = null;

                // Ranges are handled one at a time and independently; an empty cellranges writes
                // nothing on this path.
                foreach (CellRange range1 in cellranges)
                {
                    // Every test and index below uses the range that NormalizeRange returns, never
                    // range1 itself.
                    CellRange range = RibbonBar.NormalizeRange(this.theControl, range1, false, false);
                    // The order of the tests decides the shape. More than one row and more than
                    // one column is Range. One row by three columns is Row, and three rows by one
                    // column is Column. Column == -1 with ColumnCount == -1 is Row, and Row == -1
                    // with RowCount == -1 is Column. All four values at -1 is Sheet. Anything
                    // else, such as a single cell, is Cell.
                    if (range.ColumnCount > 1 && range.RowCount > 1) s = BorderPreviewStyle.Range;
                    else if (((range.Column == -1 && range.ColumnCount == -1) && range.RowCount >= 1) || (range.ColumnCount > 1 && range.RowCount == 1)) s = BorderPreviewStyle.Row;
                    else if (((range.Row == -1 && range.RowCount == -1) && range.ColumnCount >= 1) || (range.RowCount > 1 && range.ColumnCount == 1)) s = BorderPreviewStyle.Column;
                    else if ((range.Row == -1 && range.Column == -1 && range.ColumnCount == -1 && range.RowCount == -1)) s = BorderPreviewStyle.Sheet;
                    else s = BorderPreviewStyle.Cell;


                    // Each shape reads the marker cells in its own way. For single cells and
                    // single-line ranges, prvw.Style, compared against the same BorderPreviewStyle
                    // values, picks which markers are combined.
                    switch (s)
                    {
                        // A lone cell takes the whole preview folded into one border, with each
                        // outer side taken from the marker that prvw.Style points to. For any
                        // other preview style the cell is left as it is.
                        case BorderPreviewStyle.Cell:
                            // Indexed by range.Row and range.Column directly, which is the one
                            // cell the range holds.
                            cell = theControl.ActiveSheet.Cells[range.Row, range.Column];
                            // With a Cell preview, marker [2,2] already carries every side, so its
                            // border is assigned unchanged.
                            if (prvw.Style == BorderPreviewStyle.Cell)
                            {
                                cell.Border = RalraNo1.ActiveSheet.Cells[2, 2].Border;
                            }
                            else if (prvw.Style == BorderPreviewStyle.Column)
                            {
                                // Column preview: left, top, right and the diagonals come from
                                // [2,2], and the bottom comes from [4,2], the last marker in the
                                // same grid column.
                                complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                // With noBorders the cell is cleared by setting its border to null
                                // instead of composing one.
                                if (noBorders)
                                {
                                    complexBorder2 = null;
                                }
                                else
                                {
                                    // A marker with no border is replaced by a border built from a
                                    // None side, so the property reads that compose the result
                                    // never touch a null marker.
                                    if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    // Example: if [2,2] has a thin left side and [4,2] a thick
                                    // bottom, the cell gets the thin left and the thick bottom in
                                    // a single border.
                                    complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                }
                                cell.Border = complexBorder2;
                            }
                            else if (prvw.Style == BorderPreviewStyle.Row)
                            {
                                // Row preview: the right side comes from [2,4], the last marker in
                                // the first grid row, and the other sides and the diagonals come
                                // from [2,2].
                                complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                if (noBorders)
                                {
                                    complexBorder2 = null;
                                }
                                else
                                {
                                    if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    // Example: a dotted right side on [2,4] becomes the cell's
                                    // right, while its left, top and bottom stay as drawn on
                                    // [2,2].
                                    complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder1.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                }
                                cell.Border = complexBorder2;
                            }
                            else if (prvw.Style == BorderPreviewStyle.Range)
                            {
                                // Range preview: left, top and the diagonals come from [2,2], and
                                // right and bottom come from the opposite corner [4,4].
                                complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 4].Border);
                                if (noBorders)
                                {
                                    complexBorder2 = null;
                                }
                                else
                                {
                                    if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                    complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                }
                                cell.Border = complexBorder2;
                            }
                            break;
                        // Single-column ranges: either whole sheet columns, or a block one column
                        // wide and more than one row tall.
                        case BorderPreviewStyle.Column:
                            // RowCount == -1 here marks whole columns, and only this branch writes
                            // column-level borders.
                            if (range.RowCount == -1)
                            {
                                C = 1;
                                while (C <= range.ColumnCount)
                                {
                                    // Every column gets marker [2,2], whatever prvw.Style is.
                                    // Boxing the sum and converting it back yields the same int,
                                    // so the index is range.Column + C - 1. With Column 3 and
                                    // ColumnCount 2, the columns written are 3 and 4.
                                    theControl.ActiveSheet.Columns[Convert.ToInt32((object)(range.Column + C)) - 1].Border = RalraNo1.ActiveSheet.Cells[2, 2].Border;
                                    C += 1;
                                }
                            }
                            else
                            {
                                // This branch is reached only with RowCount above 1 and
                                // ColumnCount 1. The first and last rows therefore always differ,
                                // and each cell takes exactly one of the three branches below.
                                R = 1;
                                while (R <= range.RowCount)
                                {
                                    // First row of the column: it keeps its top side, since this
                                    // is the only cell whose top is taken from a marker.
                                    if (R == 1)
                                    {
                                        cell = theControl.ActiveSheet.Cells[range.Row, range.Column];
                                        // Column preview: the first cell takes marker [2,2]
                                        // unchanged.
                                        if (prvw.Style == BorderPreviewStyle.Column)
                                        {
                                            complexBorder2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview on a one-column target: the grid's top
                                            // row is folded into this cell, with left and top from
                                            // [2,2] and right and bottom from [2,4].
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }
                                    else if (R == range.RowCount)
                                    {
                                        // Last row, at range.Row + RowCount - 1. For example, with
                                        // Row 5 and RowCount 3 this is row 7.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, range.Column];
                                        // Column preview: the last cell copies marker [4,2] whole.
                                        if (prvw.Style == BorderPreviewStyle.Column)
                                        {
                                            complexBorder2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview: the grid's bottom row is folded in,
                                            // with the left from [4,2] and the right and bottom
                                            // from [4,4].
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 4].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                // Top is forced to None for every cell below the
                                                // first, so the line between two stacked cells comes
                                                // only from the upper cell's Bottom.
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }
                                    else
                                    {
                                        // Rows strictly between the first and the last.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, range.Column];
                                        if (prvw.Style == BorderPreviewStyle.Column)
                                        {
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            // With noBorders, the border read from [2,2] is
                                            // assigned as it is, which is null when the marker has
                                            // none.
                                            if (noBorders)
                                            {
                                                complexBorder2 = complexBorder;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                // A middle cell keeps the left, right and bottom of
                                                // [2,2] and drops the top.
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview on middle rows: the left comes from
                                            // [2,2], the right and bottom come from [2,4], and the
                                            // top is None.
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }
                                    R += 1;
                                }
                            }
                            break;
                        // The Column case with rows and columns swapped: either whole rows, or a
                        // single row more than one column wide.
                        case BorderPreviewStyle.Row:
                            // ColumnCount == -1 marks whole rows, and each row gets marker [2,2].
                            // For example, Row 4 with RowCount 2 writes rows 4 and 5.
                            if (range.ColumnCount == -1)
                            {
                                R = 1;
                                while (R <= range.RowCount)
                                {
                                    theControl.ActiveSheet.Rows[Convert.ToInt32((object)(range.Row + R)) - 1].Border = RalraNo1.ActiveSheet.Cells[2, 2].Border;
                                    R += 1;
                                }
                            }
                            else
                            {
                                // Inside a one-row block the counter R walks columns, not rows: it
                                // runs from 1 to ColumnCount and feeds range.Column + R - 1.
                                R = 1;
                                while (R <= range.ColumnCount)
                                {
                                    if (R == 1)
                                    {
                                        cell = theControl.ActiveSheet.Cells[range.Row, range.Column];
                                        // Row preview: the first cell copies [2,2] whole.
                                        if (prvw.Style == BorderPreviewStyle.Row)
                                        {
                                            complexBorder2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview: the grid's left column is folded into
                                            // this cell, with left and top from [2,2] and right
                                            // and bottom from [4,2].
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }
                                    else if (R == range.ColumnCount)
                                    {
                                        // Last column of the row, at range.Column + ColumnCount -
                                        // 1. For example, Column 6 with ColumnCount 4 gives column
                                        // 9.
                                        cell = theControl.ActiveSheet.Cells[range.Row, Convert.ToInt32((object)(range.Column + R)) - 1];
                                        // Row preview: the last cell copies marker [2,4] whole.
                                        if (prvw.Style == BorderPreviewStyle.Row)
                                        {
                                            complexBorder2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview: the grid's right column is folded in,
                                            // with the top and diagonals from [2,4] and the right
                                            // and bottom from [4,4].
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 4].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                // Left is None for every cell after the first, so
                                                // the line between two neighbours comes only from
                                                // the left cell's Right.
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }
                                    else
                                    {
                                        cell = theControl.ActiveSheet.Cells[range.Row, Convert.ToInt32((object)(range.Column + R)) - 1];
                                        if (prvw.Style == BorderPreviewStyle.Row)
                                        {
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            if (noBorders)
                                            {
                                                // With noBorders, the border read from [2,2] is
                                                // assigned as it is, which is null when the marker
                                                // has none.
                                                complexBorder2 = complexBorder;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                // Middle cells keep the top, right and bottom of
                                                // [2,2] and drop the left.
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder.Top, complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                        else if (prvw.Style == BorderPreviewStyle.Range)
                                        {
                                            // Range preview on middle columns: the top comes from
                                            // [2,2], the right and bottom come from [4,2], and the
                                            // left is None.
                                            complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                            complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                            if (noBorders)
                                            {
                                                complexBorder2 = null;
                                            }
                                            else
                                            {
                                                if (complexBorder == null) complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                                complexBorder2 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            }
                                            cell.Border = complexBorder2;
                                        }
                                    }

                                    R += 1;
                                }
                            }
                            break;
                        // Blocks with at least two rows and two columns. Each cell's border is
                        // built from the nearest corner marker, then merged side by side with the
                        // border the cell already has.
                        case BorderPreviewStyle.Range:
                            // noBorders sets every cell of the block to a null border and skips
                            // both the merge and the outline step.
                            if (noBorders)
                            {
                                for (R = 1; R <= range.RowCount; R++)
                                {
                                    for (C = 1; C <= range.ColumnCount; C++)
                                    {
                                        // Indexes run from range.Row to range.Row + RowCount - 1,
                                        // and likewise for columns, so a 2 by 3 block clears six
                                        // cells.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        cell.Border = null;
                                    }
                                }
                                break;
                            }
                            // The four corner markers: [2,2] and [2,4] stand for the block's top
                            // row, and [4,2] and [4,4] for its bottom row.
                            FarPoint.Win.ComplexBorder cbStart2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                            FarPoint.Win.ComplexBorder cbEnd2 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                            FarPoint.Win.ComplexBorder cbStart3 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                            FarPoint.Win.ComplexBorder cbEnd3 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 4].Border);
                            // Each flag below is true only when every marker it reads is non-null
                            // and the compared sides are Equal. columnsAligned2 holds when the top
                            // sides of both top corners match, so the block's top edge is the same
                            // along its whole length.
                            bool columnsAligned2 = (cbStart2 != null && cbEnd2 != null && cbStart2.Top.Equals(cbEnd2.Top));
                            // columnsAligned3 holds when the bottom sides of both bottom corners
                            // match.
                            bool columnsAligned3 = (cbStart3 != null && cbEnd3 != null && cbStart3.Bottom.Equals(cbEnd3.Bottom));
                            // rowsAligned2 holds when the left sides of both left corners match.
                            bool rowsAligned2 = (cbStart2 != null && cbStart3 != null && cbStart2.Left.Equals(cbStart3.Left));
                            // rowsAligned3 holds when the right sides of both right corners match.
                            bool rowsAligned3 = (cbEnd2 != null && cbEnd3 != null && cbEnd2.Right.Equals(cbEnd3.Right));
                            // reverse2 compares the inner vertical sides: the right of [2,2] with
                            // the right of [4,2], and the left of [2,4] with the left of [4,4].
                            bool reverse2 = (cbStart2 != null && cbStart3 != null && cbEnd2 != null && cbEnd3 != null && cbStart2.Right.Equals(cbStart3.Right) && cbEnd2.Left.Equals(cbEnd3.Left));
                            // reverse3 compares the inner horizontal sides: the bottoms of the two
                            // top corners, and the tops of the two bottom corners. For example, if
                            // [2,2] and [2,4] both have a dashed bottom and [4,2] and [4,4] share
                            // the same top, reverse3 is true.
                            bool reverse3 = (cbStart2 != null && cbEnd2 != null && cbStart3 != null && cbEnd3 != null && cbStart2.Bottom.Equals(cbEnd2.Bottom) && cbStart3.Top.Equals(cbEnd3.Top));

                            // Each cell falls into exactly one position branch, tested in this
                            // order: top-left, top-right, rest of the top row, bottom-left,
                            // bottom-right, rest of the left column, rest of the right column,
                            // rest of the bottom row, interior. Because RowCount and ColumnCount
                            // are both above 1 here, the four corners are distinct cells.
                            for (R = 1; R <= range.RowCount; R++)
                            {
                                for (C = 1; C <= range.ColumnCount; C++)
                                {
                                    if ((R == 1) && (C == 1))
                                    {
                                        cell = theControl.ActiveSheet.Cells[range.Row, range.Column];
                                        // The top-left cell starts from marker [2,2] itself.
                                        complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                        // When the marker has no border, complexBorder stays null
                                        // and the cell's border is set to null.
                                        if (complexBorder != null)
                                        {
                                            // Merge rule used at every position: a side takes the
                                            // preview's side when its flag is true. Otherwise it
                                            // takes the cell's own side if the cell already has a
                                            // ComplexBorder, or null if the cell has no border or
                                            // an EmptyBorder. Diagonals always come from the
                                            // preview. Example: a cell with a red left side keeps
                                            // that red left when rowsAligned2 is false. A cell
                                            // holding any other border type matches neither test
                                            // and gets the preview border unmerged.
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, columnsAligned2 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse2 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : null, columnsAligned2 ? complexBorder.Top : null, reverse2 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((R == 1) && (C == range.ColumnCount))
                                    {
                                        // The top-right cell starts from [2,4]. Its top follows
                                        // columnsAligned2 and its right follows rowsAligned3.
                                        cell = theControl.ActiveSheet.Cells[range.Row, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, columnsAligned2 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, rowsAligned3 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, columnsAligned2 ? complexBorder.Top : null, rowsAligned3 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((R == 1) && (C < range.ColumnCount))
                                    {
                                        // Top-row cells between the corners. Because the top-left
                                        // branch is tested first, only C above 1 reaches here.
                                        cell = theControl.ActiveSheet.Cells[range.Row, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                        if (noBorders)
                                        {
                                            complexBorder = complexBorder1;
                                        }
                                        else
                                        {
                                            if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                            // The base is [2,2] with the left forced to None, so
                                            // the shared line comes from the neighbour's Right.
                                            // With a null marker, the None fallback border is
                                            // used.
                                            complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Top, complexBorder1.Right, complexBorder1.Bottom, complexBorder1.Diagonal, complexBorder1.DiagonalUp, complexBorder1.DiagonalDown);
                                        }

                                        // The merge then decides which base sides survive: on the
                                        // top row, the top follows columnsAligned2 and the other
                                        // sides follow the inner flags.
                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, columnsAligned2 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse2 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, columnsAligned2 ? complexBorder.Top : null, reverse2 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((C == 1) && (R == range.RowCount))
                                    {
                                        // The bottom-left corner starts from [4,2]. Its left
                                        // follows rowsAligned2 and its bottom follows
                                        // columnsAligned3. With Row 10 and RowCount 3 this cell is
                                        // in row 12.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, range.Column];
                                        complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse2 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse3 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, columnsAligned3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : null, reverse2 ? complexBorder.Top : null, reverse3 ? complexBorder.Right : null, columnsAligned3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((C == range.ColumnCount) && (R == range.RowCount))
                                    {
                                        // The bottom-right corner starts from [4,4]. Its right
                                        // follows rowsAligned3 and its bottom follows
                                        // columnsAligned3.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 4].Border);
                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse3 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, rowsAligned3 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, columnsAligned3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, reverse3 ? complexBorder.Top : null, rowsAligned3 ? complexBorder.Right : null, columnsAligned3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((C == 1) && (R < range.RowCount))
                                    {
                                        // Left-column cells below the top: the base is [2,2] with
                                        // the top set to None, and the left side is kept only
                                        // under rowsAligned2.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, range.Column];
                                        complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                        if (noBorders)
                                        {
                                            complexBorder = complexBorder1;
                                        }
                                        else
                                        {
                                            if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                            complexBorder = new FarPoint.Win.ComplexBorder(complexBorder1.Left, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder1.Diagonal, complexBorder1.DiagonalUp, complexBorder1.DiagonalDown);
                                        }

                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse3 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse2 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(rowsAligned2 ? complexBorder.Left : null, reverse3 ? complexBorder.Top : null, reverse2 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((C == range.ColumnCount) && (R < range.RowCount))
                                    {
                                        // Right-column cells above the bottom: the base is [2,4]
                                        // with left and top set to None, and the right side
                                        // follows rowsAligned3.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 4].Border);
                                        if (noBorders)
                                        {
                                            complexBorder = complexBorder1;
                                        }
                                        else
                                        {
                                            if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                            complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder1.Diagonal, complexBorder1.DiagonalUp, complexBorder1.DiagonalDown);
                                        }

                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse3 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, rowsAligned3 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, reverse3 ? complexBorder.Top : null, rowsAligned3 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((R == range.RowCount) && (C < range.ColumnCount))
                                    {
                                        // Bottom-row cells between the corners: the base is [4,2]
                                        // with left and top set to None, and the bottom follows
                                        // columnsAligned3.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[4, 2].Border);
                                        if (noBorders)
                                        {
                                            complexBorder = complexBorder1;
                                        }
                                        else
                                        {
                                            if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                            complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder1.Diagonal, complexBorder1.DiagonalUp, complexBorder1.DiagonalDown);
                                        }

                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse3 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse2 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, columnsAligned3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, reverse3 ? complexBorder.Top : null, reverse2 ? complexBorder.Right : null, columnsAligned3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                    else if ((R < range.RowCount) && (C < range.ColumnCount))
                                    {
                                        // Interior cells: the base is [2,2] with left and top set
                                        // to None, so each interior line is set once, as the Right
                                        // or Bottom of the cell before it.
                                        cell = theControl.ActiveSheet.Cells[Convert.ToInt32((object)(range.Row + R)) - 1, Convert.ToInt32((object)(range.Column + C)) - 1];
                                        complexBorder1 = ((ComplexBorder)RalraNo1.ActiveSheet.Cells[2, 2].Border);
                                        if (noBorders)
                                        {
                                            complexBorder = complexBorder1;
                                        }
                                        else
                                        {
                                            if (complexBorder1 == null) complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None));
                                            complexBorder = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None), complexBorder1.Right, complexBorder1.Bottom, complexBorder1.Diagonal, complexBorder1.DiagonalUp, complexBorder1.DiagonalDown);
                                        }

                                        if (complexBorder != null)
                                        {
                                            if (cell.Border is FarPoint.Win.ComplexBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : ((FarPoint.Win.ComplexBorder)cell.Border).Left, reverse3 ? complexBorder.Top : ((FarPoint.Win.ComplexBorder)cell.Border).Top, reverse2 ? complexBorder.Right : ((FarPoint.Win.ComplexBorder)cell.Border).Right, reverse3 ? complexBorder.Bottom : ((FarPoint.Win.ComplexBorder)cell.Border).Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                            else if (cell.Border == null || cell.Border is FarPoint.Win.EmptyBorder)
                                                complexBorder = new FarPoint.Win.ComplexBorder(reverse2 ? complexBorder.Left : null, reverse3 ? complexBorder.Top : null, reverse2 ? complexBorder.Right : null, reverse3 ? complexBorder.Bottom : null, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                                        }
                                        cell.Border = complexBorder;
                                    }
                                }
                            }

                            // This holds when all four outer edges carry one side: the left of
                            // [2,2] equals the bottom of [4,2], which equals the right of [4,4];
                            // through rowsAligned3 that equals the right of [2,4], which equals
                            // the top of [2,2]. The outline is then set again in one call, with
                            // that side on all four edges. The aligned flags come first, so the
                            // Equals calls run only when all four markers are non-null.
                            if ((columnsAligned2 && columnsAligned3 && rowsAligned2 && rowsAligned3) && (cbStart2.Left.Equals(cbStart3.Bottom)) && (cbStart3.Bottom.Equals(cbEnd3.Right)) && (cbEnd2.Right.Equals(cbStart2.Top)))
                                theControl.ActiveSheet.SetOutlineBorder(range, new FarPoint.Win.ComplexBorder(cbStart2.Left, cbStart2.Left, cbStart2.Left, cbStart2.Left, cbStart2.Diagonal, cbStart2.DiagonalUp, cbStart2.DiagonalDown));

                            break;
                        // Sheet: marker [2,2] becomes the border of the active sheet's default
                        // style instead of being written cell by cell.
                        case BorderPreviewStyle.Sheet:
                            theControl.ActiveSheet.DefaultStyle.Border = RalraNo1.ActiveSheet.Cells[2, 2].Border;
                            break;
                    }
                }
                return;
            }



            // Custom path: the target comes from the fields rStart, cStart, rCount and cCount, not
            // from cellranges, and the single border b goes to every target.
            int r;
            int c2;
            FarPoint.Win.IBorder b = prvw.CustomBorderInternal; 
            // Outline is tested before Inside, so when both are set only the outline is applied.
            if (prvw.Outline)
            {
                // SetOutlineBorder and SetInsideBorder both receive the block built from the same
                // four fields.
                CellRange outer = new CellRange(rStart, cStart, rCount, cCount);
                this.theControl.ActiveSheet.SetOutlineBorder(outer, b);
                return;
            }
            if (prvw.Inside)
            {
                CellRange inner = new CellRange(rStart, cStart, rCount, cCount);
                this.theControl.ActiveSheet.SetInsideBorder(inner, b);
                return;
            }
            // rStart == -1 writes column-level borders. It is tested before cStart == -1, so when
            // both are -1 the column loop runs.
            if (rStart == -1)
            {
                // Columns cStart through cStart + cCount - 1 are written: cStart 2 with cCount 3
                // gives columns 2, 3 and 4, and a cCount of 0 writes nothing.
                for (int c = cStart; c <= (cStart + cCount) - 1; c++)
                {
                    this.theControl.ActiveSheet.Columns[c].Border = b;
                }
            }
            else if (cStart == -1)
            {
                // Rows rStart through rStart + rCount - 1 each get b; for example, rStart 5 with
                // rCount 2 writes rows 5 and 6.
                for (int r2 = rStart; r2 <= (rStart + rCount) - 1; r2++)
                {
                    this.theControl.ActiveSheet.Rows[r2].Border = b;
                }
            }
            else
            {
                // Otherwise b goes to every cell of the block, row by row; rCount 2 with cCount 2
                // means four assignments of b.
                for (r = rStart; r <= (rStart + rCount) - 1; r++)
                {
                    for (c2 = cStart; c2 <= (cStart + cCount) - 1; c2++)
                    {
                        this.theControl.ActiveSheet.Cells[r, c2].Border = b;
                    }
                }
            }
        }
    }
}
