/*
 * Applies border sides, chosen by a mode string, to whole columns or whole rows of the spread
 * control's active sheet, over the columns or rows a CellRange spans. Every mode except "All"
 * rebuilds one ComplexBorder per column or row it touches. It reads the current border, keeps the
 * sides the mode leaves alone, and puts the passed-in side where the mode changes one, with a
 * None-style side wherever nothing was set before. A current border that exists but is not a
 * ComplexBorder ends the call at that column or row, and any earlier ones stay changed. "All"
 * writes a single border object, or null, on every column or row. The two methods mirror each
 * other: columns take left and right only at their outer edges, and rows take top and bottom only
 * at theirs.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon {
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using global::System;
    using BorderSide = FarPoint.Win.ComplexBorderSide;

    public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder {
        #region Border
        /// <summary>
        /// Sets column-level borders for the columns in cr. Lineleft, Lineright, Linetop and
        /// Linebottom are the new sides, and type picks which of them are written and on which
        /// columns. The result goes straight into ActiveSheet.Columns[...].Border. Nothing is
        /// returned, so a caller cannot tell a finished call from one that stopped early.
        /// </summary>
        private void ApplyColumnBorders(CellRange cr, string type, BorderSide Lineleft, BorderSide Lineright, BorderSide Linetop, BorderSide Linebottom)
        {
            // A null range changes nothing on the sheet.
            if( cr == null)
            {
                return;
            }

            int i;
            BorderSide oldleft = null;
            BorderSide oldright = null;
            BorderSide oldtop = null;
            BorderSide oldbottom = null;
            ComplexBorder comRight;
            // One None-style side, shared by every side and every column this call fills in, used
            // when a column had no border before. Passing it means the new ComplexBorder gets an
            // explicit "no line" rather than a null on the sides the mode does not set.
            BorderSide complexLeft = new BorderSide(ComplexBorderSideStyle.None);

            // The mode strings are matched exactly and are case-sensitive. Any other value,
            // including null, matches no case and leaves the sheet as it was.
            switch (type)
            {
                case "All":
                    {
                        // One null side makes comRight null, so "All" then clears the border of
                        // every column in the range instead of setting it. Otherwise one
                        // ComplexBorder object is built and the same instance is assigned to each
                        // column.
                        if(Lineleft == null || Lineright == null || Linetop == null || Linebottom == null)
                        {
                            comRight = null;
                        }
                        else
                        {
                            comRight = new ComplexBorder(Lineleft, Linetop, Lineright, Linebottom); 
                        }
                        // The bound runs from 0 through ColumnCount - 1, so each column in the
                        // range is visited once. With a ColumnCount of 0 the loop never runs.
                        for (i = 0; i <= cr.ColumnCount - 1; i++)
                        {
                            spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                        }
                    }
                    break;
                case "Left":
                    {
                        // "Left" touches only the first column of the range, because that column
                        // holds the range's left edge. Columns to its right keep their borders.
                        comRight = spreadControl.ActiveSheet.Columns[cr.Column].Border as ComplexBorder;
                        // A border that is not null and yet fails the ComplexBorder cast belongs
                        // to some other border type. The method returns instead of replacing it,
                        // so that column is left exactly as it was.
                        if(spreadControl.ActiveSheet.Columns[cr.Column].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldright = comRight.Right;
                            oldtop = comRight.Top;
                            oldbottom = comRight.Bottom;
                            // Only the left side is replaced; right, top and bottom come from the
                            // existing border. The constructor takes its sides in the order left,
                            // top, right, bottom.
                            comRight = new ComplexBorder(Lineleft, oldtop, oldright, oldbottom);
                        }
                        else
                        {
                            // With no border before, the other three sides are filled with the
                            // None side rather than left null.
                            comRight = new ComplexBorder(Lineleft, complexLeft, complexLeft, complexLeft);
                        }
                        spreadControl.ActiveSheet.Columns[cr.Column].Border = comRight;
                        return;
                    }
                case "Right":
                    {
                        // Index of the last column in the range: Column 3 with ColumnCount 4 gives
                        // 3 + 4 - 1 = 6. This relies on ColumnCount being at least 1.
                        int col_r = Convert.ToInt32(cr.Column + cr.ColumnCount) - 1;
                        comRight = spreadControl.ActiveSheet.Columns[col_r].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Columns[col_r].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldtop = comRight.Top;
                            oldbottom = comRight.Bottom;
                            comRight = new ComplexBorder(oldleft, oldtop, Lineright, oldbottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, complexLeft, Lineright, complexLeft);
                        }
                        spreadControl.ActiveSheet.Columns[col_r].Border = comRight;
                        return;
                    }
                case "Top":
                    // Unlike "Left" and "Right", "Top" sets the top side on every column in the
                    // range, and each column keeps its own left, right and bottom.
                    for (i = 0; i <= cr.ColumnCount - 1; i++)
                    {
                        comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                        {
                            // Returning inside the loop stops the whole call. With columns 2 to 5
                            // where column 4 has a non-complex border, columns 2 and 3 are already
                            // updated while 4 and 5 are left unchanged.
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldright = comRight.Right;
                            oldbottom = comRight.Bottom;
                            comRight = new ComplexBorder(oldleft, Linetop, oldright, oldbottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, complexLeft);
                        }
                        spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                    }
                    return;
                case "Bottom":
                    // Same per-column pass as "Top", but it replaces only the bottom side and
                    // keeps each column's left, right and top.
                    for (i = 0; i <= cr.ColumnCount - 1; i++)
                    {
                        comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldright = comRight.Right;
                            oldtop = comRight.Top;
                            comRight = new ComplexBorder(oldleft, oldtop, oldright, Linebottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, complexLeft, complexLeft, Linebottom);
                        }
                        spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                    }
                    return;
                case "TopBottom":
                    {
                        // "TopBottom" writes both Linetop and Linebottom on every column in the
                        // range and keeps each column's own left and right. On a new border those
                        // two sides become None.
                        for (i = 0; i <= cr.ColumnCount - 1; i++)
                        {
                            comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                            if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                            {
                                return;
                            }
                            if (comRight != null)
                            {
                                oldleft = comRight.Left;
                                oldright = comRight.Right;
                                comRight = new ComplexBorder(oldleft, Linetop, oldright, Linebottom);
                            }
                            else
                            {
                                comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, Linebottom);
                            }
                            spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                        }

                    }
                    break;
                case "Border":
                    {
                        // "Border" on columns writes only the vertical outer edges: Lineleft on
                        // the first column and Lineright on the last. Columns between them are
                        // skipped entirely. On existing borders, top and bottom are kept and never
                        // set from Linetop or Linebottom.
                        for (i = 0; i <= cr.ColumnCount - 1; i++)
                        {
                            // True only when the range is exactly one column wide, so that column
                            // gets both Lineleft and Lineright. This branch must be tested before
                            // the first-column and last-column branches below, since it meets both
                            // of their conditions.
                            if(i == 0 & i == cr.ColumnCount - 1)
                            {
                                comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldtop = comRight.Top;
                                    oldbottom = comRight.Bottom;
                                    comRight = new ComplexBorder(Lineleft, oldtop, Lineright, oldbottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(Lineleft, complexLeft, Lineright, complexLeft);
                                }
                                spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                            }
                            else if(i == 0)
                            {
                                // First column of a range wider than one: only its left side is
                                // replaced. Its right side is kept, because an inner column edge
                                // is not part of the outline.
                                comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldright = comRight.Right;
                                    oldtop = comRight.Top;
                                    oldbottom = comRight.Bottom;
                                    comRight = new ComplexBorder(Lineleft, oldtop, oldright, oldbottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(Lineleft, complexLeft, complexLeft, complexLeft);
                                }
                                spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                            }
                            else if (i == cr.ColumnCount - 1) 
                            {
                                // Last column of a range wider than one: only its right side is
                                // replaced, and its existing left, top and bottom are carried
                                // over.
                                comRight = spreadControl.ActiveSheet.Columns[cr.Column + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Columns[cr.Column + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldtop = comRight.Top;
                                    oldbottom = comRight.Bottom;
                                    oldleft = comRight.Left;
                                    comRight = new ComplexBorder(oldleft, oldtop, Lineright, oldbottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(complexLeft, complexLeft, Lineright, complexLeft);
                                }
                                spreadControl.ActiveSheet.Columns[cr.Column + i].Border = comRight;
                            }
                        }   
                    }
                    break;
            }
        }
        #endregion Border
        #region Border
        /// <summary>
        /// Row counterpart of ApplyColumnBorders, writing into ActiveSheet.Rows[...].Border with
        /// the same modes, early exits and None filling. Here "Top" and "Bottom" act only on the
        /// first or last row, while "Left" and "Right" apply to every row. "TopBottom" and "Border"
        /// write only the first and last rows.
        /// </summary>
        private void ApplyRowBorders(CellRange cr, string type, BorderSide Lineleft, BorderSide Lineright, BorderSide Linetop, BorderSide Linebottom)
        {
            if (cr == null)
            {
                return;
            }

            int i;
            BorderSide oldleft = null;
            BorderSide oldright = null;
            BorderSide oldtop = null;
            BorderSide oldbottom = null;
            ComplexBorder comRight;
            BorderSide complexLeft = new BorderSide(ComplexBorderSideStyle.None);

            switch (type)
            {
                case "All":
                    {
                        // Same rule as for columns: one null side clears the border of each row in
                        // the range, and otherwise one shared ComplexBorder is assigned to all of
                        // them.
                        if (Lineleft == null || Lineright == null || Linetop == null || Linebottom == null)
                        {
                            comRight = null;
                        }
                        else
                        {
                            comRight = new ComplexBorder(Lineleft, Linetop, Lineright, Linebottom);
                        }
                        for (i = 0; i <= cr.RowCount - 1; i++)
                        {
                            spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                        }
                    }
                    break;
                case "Left":
                    // The left side is written on every row in the range, since each row reaches
                    // the range's left edge. Each row's own right, top and bottom are kept.
                    for (i = 0; i <= cr.RowCount - 1; i++)
                    {
                        comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                        {
                            // A non-complex border stops the call here. Rows above this one in the
                            // range already have the new left side, and this row and the ones
                            // below it keep their old borders.
                            return;
                        }
                        if (comRight != null)
                        {
                            oldright = comRight.Right;
                            oldtop = comRight.Top;
                            oldbottom = comRight.Bottom;
                            comRight = new ComplexBorder(Lineleft, oldtop, oldright, oldbottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(Lineleft, complexLeft, complexLeft, complexLeft);
                        }
                        spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                    }
                    return;
                case "Right":
                    // Mirror of "Left": each row gets Lineright and keeps its own left, top and
                    // bottom.
                    for (i = 0; i <= cr.RowCount - 1; i++)
                    {
                        comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldtop = comRight.Top;
                            oldbottom = comRight.Bottom;
                            comRight = new ComplexBorder(oldleft, oldtop, Lineright, oldbottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, complexLeft, Lineright, complexLeft);
                        }
                        spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                    }
                    return;
                case "Top":
                    {
                        // Only the first row of the range gets Linetop. Rows below it are not
                        // touched, even when the range spans several rows.
                        int row_t = cr.Row;
                        comRight = spreadControl.ActiveSheet.Rows[row_t].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Rows[cr.Row].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldright = comRight.Right;
                            oldbottom = comRight.Bottom;
                            comRight = new ComplexBorder(oldleft, Linetop, oldright, oldbottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, complexLeft);
                        }
                        spreadControl.ActiveSheet.Rows[row_t].Border = comRight;
                        return;
                    }
                case "Bottom":
                    {
                        // Index of the last row in the range: Row 5 with RowCount 3 gives 5 + 3 -
                        // 1 = 7. This depends on RowCount being at least 1.
                        int row_b = Convert.ToInt32(cr.Row + cr.RowCount) - 1;
                        comRight = spreadControl.ActiveSheet.Rows[row_b].Border as ComplexBorder;
                        if (spreadControl.ActiveSheet.Rows[row_b].Border != null && comRight == null)
                        {
                            return;
                        }
                        if (comRight != null)
                        {
                            oldleft = comRight.Left;
                            oldright = comRight.Right;
                            oldtop = comRight.Top;
                            comRight = new ComplexBorder(oldleft, oldtop, oldright, Linebottom);
                        }
                        else
                        {
                            comRight = new ComplexBorder(complexLeft, complexLeft, complexLeft, Linebottom);
                        }
                        spreadControl.ActiveSheet.Rows[row_b].Border = comRight;
                        return;
                    }
                case "TopBottom":
                    // For rows, "TopBottom" writes only the outer rows: Linetop on the first and
                    // Linebottom on the last. Rows in between are skipped. This differs from the
                    // column version, which writes both sides on every column.
                    for (i = 0; i <= cr.RowCount - 1; i++)
                    {
                        // A one-row range meets both the first and last conditions, so it is
                        // handled first and gets top and bottom together. Its existing left and
                        // right are kept.
                        if (i == 0 & i == cr.RowCount - 1)
                        {
                            comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                            if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                            {
                                return;
                            }
                            if (comRight != null)
                            {
                                oldleft = comRight.Left;
                                oldright = comRight.Right;
                                comRight = new ComplexBorder(oldleft, Linetop, oldright, Linebottom);
                            }
                            else
                            {
                                comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, Linebottom);
                            }
                            spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                        }
                        else if (i == 0)
                        {
                            // First row of a taller range: only the top side changes, and its
                            // existing bottom is kept because the range's bottom edge lies on a
                            // later row.
                            comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                            if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                            {
                                return;
                            }
                            if (comRight != null)
                            {
                                oldleft = comRight.Left;
                                oldright = comRight.Right;
                                oldbottom = comRight.Bottom;
                                comRight = new ComplexBorder(oldleft, Linetop, oldright, oldbottom);
                            }
                            else
                            {
                                comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, complexLeft);
                            }
                            spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                        }
                        else if (i == cr.RowCount - 1)
                        {
                            // Last row of a taller range: only the bottom side changes, and the
                            // row keeps its existing left, right and top.
                            comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                            if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                            {
                                return;
                            }
                            if (comRight != null)
                            {
                                oldleft = comRight.Left;
                                oldright = comRight.Right;
                                oldtop = comRight.Top;
                                comRight = new ComplexBorder(oldleft, oldtop, oldright, Linebottom);
                            }
                            else
                            {
                                comRight = new ComplexBorder(complexLeft, complexLeft, complexLeft, Linebottom);
                            }
                            spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                        }
                    }
                    break;
                case "Border":
                    {
                        // "Border" on rows follows the same steps as "TopBottom" above: top on the
                        // first row, bottom on the last, and both on a single row. Existing left
                        // and right sides are carried over. New borders get None on the left and
                        // right, not Lineleft or Lineright.
                        for (i = 0; i <= cr.RowCount - 1; i++)
                        {
                            // True only for a one-row range. Checking this first keeps that row
                            // from being handled by the first-row branch alone, which would drop
                            // its bottom side.
                            if (i == 0 & i == cr.RowCount - 1)
                            {
                                comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldleft = comRight.Left;
                                    oldright = comRight.Right;
                                    comRight = new ComplexBorder(oldleft, Linetop, oldright, Linebottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, Linebottom);
                                }
                                spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                            }
                            else if (i == 0)
                            {
                                // Top row of a multi-row range: Linetop replaces only its top
                                // side, and its other three sides come from the existing border
                                // when there is one.
                                comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldleft = comRight.Left;
                                    oldright = comRight.Right;
                                    oldbottom = comRight.Bottom;
                                    comRight = new ComplexBorder(oldleft, Linetop, oldright, oldbottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(complexLeft, Linetop, complexLeft, complexLeft);
                                }
                                spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                            }
                            else if (i == cr.RowCount - 1)
                            {
                                // Bottom row of a multi-row range: Linebottom replaces only its
                                // bottom side. Rows strictly between the first and last match no
                                // branch and are left unchanged.
                                comRight = spreadControl.ActiveSheet.Rows[cr.Row + i].Border as ComplexBorder;
                                if (spreadControl.ActiveSheet.Rows[cr.Row + i].Border != null && comRight == null)
                                {
                                    return;
                                }
                                if (comRight != null)
                                {
                                    oldleft = comRight.Left;
                                    oldright = comRight.Right;
                                    oldtop = comRight.Top;
                                    comRight = new ComplexBorder(oldleft, oldtop, oldright, Linebottom);
                                }
                                else
                                {
                                    comRight = new ComplexBorder(complexLeft, complexLeft, complexLeft, Linebottom);
                                }
                                spreadControl.ActiveSheet.Rows[cr.Row + i].Border = comRight;
                            }
                        }
                    }
                    break;
            }
        }
        #endregion Border
    }
}
