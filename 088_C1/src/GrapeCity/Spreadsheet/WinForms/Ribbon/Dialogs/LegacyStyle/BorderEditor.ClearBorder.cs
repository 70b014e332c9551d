/*
 * Handles the border dialog's buttons, working on two sheets. ClearBorder removes borders from the
 * target control's active sheet over the selection held in the shared fields rStart, cStart,
 * rCount and cCount, where -1 marks a whole-column or whole-row selection. The None, Outside and
 * Inside handlers rewrite ComplexBorder values on a small preview sheet whose corner cells are
 * (2,2), (2,4), (4,2) and (4,4); which of them change depends on prvw.Style. The preview handlers
 * take the line style from selStyle and the colour from StyleColor.BackColor, which the colour
 * button updates. Each edge shared by two preview cells is stored on the Right or Bottom of the
 * left or upper cell, and the neighbour's Left or Top is set to None.
 */
using System;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using FarPoint.Win;

using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    internal partial class BorderEditor : Form
    {
        /// <summary>
        /// Removes borders from the live sheet (theControl) for the current selection, using the
        /// first case that matches: outline only, inside only, whole columns, whole rows, or every
        /// cell. Loops run to start + count - 1 inclusive, so cStart = 3 and cCount = 2 clears
        /// columns 3 and 4, and a count of zero clears nothing.
        /// </summary>
        private void ClearBorder()
        {
            int r, c;

            // Outline and Inside modes go through the sheet's range calls and return at once, so
            // the -1 checks and loops below never run when either flag is set.
            if (prvw.Outline)
            {
                // The range is built from the same four selection fields the loops below use;
                // CellRange is the FarPoint model type named in the alias above.
                CellRange range = new CellRange(rStart, cStart, rCount, cCount);
                theControl.ActiveSheet.SetOutlineBorder(range, null);
                return;
            }
            if (prvw.Inside)
            {
                CellRange range = new CellRange(rStart, cStart, rCount, cCount);
                theControl.ActiveSheet.SetInsideBorder(range, null);
                return;
            }
            // An rStart of -1 means whole columns are selected, so the column-level Border is
            // cleared rather than each cell's; this check runs before the cStart one.
            if (rStart == -1)
            {
                for (c = cStart; c <= cStart + cCount - 1; c++)
                {
                    theControl.ActiveSheet.Columns[c].Border = null;
                }
                return;
            }
            // A cStart of -1 means whole rows are selected, so Rows[r].Border is cleared for
            // rCount rows starting at rStart.
            if (cStart == -1)
            {
                for (r = rStart; r <= rStart + rCount - 1; r++)
                {
                    theControl.ActiveSheet.Rows[r].Border = null;
                }
                return;
            }
            // Otherwise the selection is a plain block: with rStart 1, rCount 2, cStart 0 and
            // cCount 3, cells (1,0) through (2,2) lose their own borders, six cells in all.
            for (r = rStart; r <= rStart + rCount - 1; r++)
            {
                for (c = cStart; c <= cStart + cCount - 1; c++)
                {
                    theControl.ActiveSheet.Cells[r, c].Border = null;
                }
            }
        }

        /// <summary>
        /// Applies the dialog's choices through ApplyBorder first, then sets DialogResult to OK,
        /// which closes the form when it was shown with ShowDialog.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            ApplyBorder();
            this.DialogResult = DialogResult.OK;
        }

        private void StyleColorSelect_Click(object sender, EventArgs e)
        {
            // Opens a colour picker seeded with the current swatch colour, with the custom colour
            // panel allowed and any colour accepted.
            ColorDialog c = new ColorDialog();
            c.AllowFullOpen = true;
            c.AnyColor = true;

            c.Color = this.StyleColor.BackColor;

            if (DialogResult.OK == c.ShowDialog())
            {
                // A named colour shows its name as the swatch text and any other colour clears the
                // text; the border handlers read the colour from BackColor, not from the text.
                if (c.Color.IsNamedColor)
                {
                    this.StyleColor.Text = c.Color.Name;
                }
                else
                {
                    this.StyleColor.Text = null;
                }
                this.StyleColor.BackColor = c.Color;
            }
            // The preview is repainted whether or not the picker was confirmed.
            prvw.Invalidate();
        }

        /// <summary>
        /// Clears borders on the live sheet at once through ClearBorder, then closes with Cancel,
        /// so the result the caller sees is Cancel even though the sheet has already changed.
        /// </summary>
        private void Clear_Border_Click(object sender, EventArgs e)
        {
            ClearBorder();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Removes every border from the preview cells that the current style uses: (2,2) for Cell,
        /// plus (4,2) for Column, plus (2,4) for Row, and all four corners for Range. Only the
        /// preview sheet changes; the target control's sheet is not touched here.
        /// </summary>
        private void btnNone_Click(object sender, EventArgs e)
        {
            Cell cell;
            if (this.prvw.Style == BorderPreviewStyle.Cell)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                cell.Border = null;
            }
            else if (this.prvw.Style == BorderPreviewStyle.Column)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                cell.Border = null;
                cell = this.RalraNo1.ActiveSheet.Cells[4, 2];
                cell.Border = null;
            }
            else if (prvw.Style == BorderPreviewStyle.Row)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                cell.Border = null;
                cell = this.RalraNo1.ActiveSheet.Cells[2, 4];
                cell.Border = null;
            }
            else if (prvw.Style == BorderPreviewStyle.Range)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                cell.Border = null;
                cell = this.RalraNo1.ActiveSheet.Cells[4, 2];
                cell.Border = null;
                cell = this.RalraNo1.ActiveSheet.Cells[2, 4];
                cell.Border = null;
                cell = this.RalraNo1.ActiveSheet.Cells[4, 4];
                cell.Border = null;

            }
            // The diagonal flags are form fields kept apart from the cell borders, so they are
            // reset here as well.
            bDiagonalUp = false;
            bDiagonalDown = false;
        }

        /// <summary>
        /// Draws the outer frame of the preview in the selected style and colour by rebuilding each
        /// affected cell's ComplexBorder. The constructor's first four arguments are sides by
        /// position, Left, Top, Right, Bottom, the same order btnInSide reads back. So the locals
        /// named top, bottom, left and right fill the Left, Top, Right and Bottom slots in that
        /// order. A cell border that is not a ComplexBorder comes back null from the as cast and is
        /// handled like no border.
        /// </summary>
        private void btnOutSide_Click(object sender, EventArgs e)
        {
            Cell cell = null;
            ComplexBorder border = null;
            ComplexBorderSide top = null;
            ComplexBorderSide bottom = null;
            ComplexBorderSide left = null;
            ComplexBorderSide right = null;
            if (prvw.Style == BorderPreviewStyle.Cell)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                // The selected style is cast through short to a side style and paired with the
                // swatch's BackColor; a single cell gets this side on all four edges.
                ComplexBorderSide edge = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);

                border = cell.Border as ComplexBorder;
                if (border != null)
                {
                    // Diagonals are kept only when DiagonalUp or DiagonalDown is set; otherwise
                    // the single-side constructor replaces the whole border, so a Diagonal side
                    // with neither flag set is dropped.
                    if (border.DiagonalUp == true || border.DiagonalDown == true)
                    {
                        cell.Border = new ComplexBorder(edge, edge, edge, edge,
                            border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                        return;
                    }
                }
                cell.Border = new ComplexBorder(edge);
                return;
            }
            else if (prvw.Style == BorderPreviewStyle.Column)
            {
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                border = cell.Border as ComplexBorder;
                // Upper cell of a column: Left, Top and Right take the new side. Its Bottom, the
                // edge shared with (4,2), keeps its old value, or becomes None when there was no
                // ComplexBorder.
                top = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                bottom = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                left = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                }
                else
                {
                    right = border.Bottom;
                    cell.Border = new ComplexBorder(top, bottom, left, right,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }


                // Lower cell: Left, Right and Bottom take the new side and Top is None, because
                // the shared edge lives on the upper cell's Bottom; Diagonal settings are copied
                // when an old border exists.
                cell = this.RalraNo1.ActiveSheet.Cells[4, 2];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                left = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                    return;
                }
                cell.Border = new ComplexBorder(top, bottom, left, right,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                return;
            }
            else if (prvw.Style == BorderPreviewStyle.Row)
            {
                // Left cell of a row: Left, Top and Bottom take the new side. Its Right, the edge
                // shared with (2,4), is copied from the old border or set to None.
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                bottom = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                }
                else
                {
                    left = border.Right;
                    cell.Border = new ComplexBorder(top, bottom, left, right,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                

                // Right cell: Top, Right and Bottom take the new side, and Left is None because
                // the shared edge belongs to (2,2)'s Right.
                cell = this.RalraNo1.ActiveSheet.Cells[2, 4];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                bottom = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                left = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                    return;
                }
                cell.Border = new ComplexBorder(top, bottom, left, right,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                return;
            }
            else if (prvw.Style == BorderPreviewStyle.Range)
            {
                // Top-left corner: Left and Top take the new side; Right and Bottom, both inner
                // edges, are copied from the old border or set to None.
                cell = this.RalraNo1.ActiveSheet.Cells[2, 2];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                bottom = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                }
                else
                {
                    left = border.Right;
                    right = border.Bottom;
                    cell.Border = new ComplexBorder(top, bottom, left, right,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // Top-right corner: Left is None and Top and Right take the new side; its inner
                // Bottom edge is copied or set to None.
                cell = this.RalraNo1.ActiveSheet.Cells[2, 4];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                bottom = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                left = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                }
                else
                {
                    right = border.Bottom;
                    cell.Border = new ComplexBorder(top, bottom, left, right,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // Bottom-left corner: Top is None and Left and Bottom take the new side; its inner
                // Right edge is copied or set to None.
                cell = this.RalraNo1.ActiveSheet.Cells[4, 2];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                }
                else
                {
                    left = border.Right;
                    cell.Border = new ComplexBorder(top, bottom, left, right,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Bottom-right corner: Left and Top are always None, since both of its inner edges
                // are held by neighbouring cells, and Right and Bottom take the new side.
                cell = this.RalraNo1.ActiveSheet.Cells[4, 4];
                border = cell.Border as ComplexBorder;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                left = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    cell.Border = new ComplexBorder(top, bottom, left, right);
                    return;
                }
                cell.Border = new ComplexBorder(top, bottom, left, right,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
            }
        }

        /// <summary>
        /// Draws the inner lines of the preview in the selected style and colour. Each shared edge
        /// is set on the upper cell's Bottom or the left cell's Right, and the neighbour's matching
        /// Top or Left is forced to None. Outer sides are copied from each cell's old
        /// ComplexBorder, or set to None when there is none, and Diagonal settings are carried
        /// along. Here the arguments run left, top, right, vert, matching the Left, Top, Right,
        /// Bottom slots. The Cell style matches no branch, so nothing changes.
        /// </summary>
        private void btnInSide_Click(object sender, EventArgs e)
        {
            Cell cell = null;
            ComplexBorder border = null;
            ComplexBorderSide vert = null;
            ComplexBorderSide top = null;
            ComplexBorderSide left = null;
            ComplexBorderSide right = null;
            if (prvw.Style == BorderPreviewStyle.Column)
            {
                // Upper cell: the Bottom slot takes the new side as the line between the two
                // stacked cells; Left, Top and Right are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[2, 2];
                border = (cell.Border as ComplexBorder);
                vert = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                }
                else
                {
                    left = border.Left;
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, vert,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Lower cell: Top is always None, so only the upper cell draws the shared line;
                // Left, Right and Bottom are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[4, 2];
                border = (cell.Border as ComplexBorder);
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    vert = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                    return;
                }
                left = border.Left;
                right = border.Right;
                vert = border.Bottom;
                cell.Border = new ComplexBorder(left, top, right, vert,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                return;
            }
            else if (prvw.Style == BorderPreviewStyle.Row)
            {
                // Left cell: Right takes the new side as the line between the two cells; Left, Top
                // and Bottom are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[2, 2];
                border = (cell.Border as ComplexBorder);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    vert = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                }
                else
                {
                    left = border.Left;
                    top = border.Top;
                    vert = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, vert,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Right cell: Left is always None; Top, Right and Bottom are copied or set to
                // None.
                cell = RalraNo1.ActiveSheet.Cells[2, 4];
                border = (cell.Border as ComplexBorder);
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                if (border == null)
                {
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    vert = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                    return;
                }
                top = border.Top;
                right = border.Right;
                vert = border.Bottom;
                cell.Border = new ComplexBorder(left, top, right, vert,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                return;
            }
            else if (prvw.Style == BorderPreviewStyle.Range)
            {
                // Top-left corner: Right and Bottom both take the new side, giving the vertical
                // and horizontal inner lines; Left and Top are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[2, 2];
                border = (cell.Border as ComplexBorder);
                vert = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                }
                else
                {
                    left = border.Left;
                    top = border.Top;
                    cell.Border = new ComplexBorder(left, top, right, vert,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Top-right corner: Left is None and Bottom takes the new side; Top and Right are
                // copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[2, 4];
                border = (cell.Border as ComplexBorder);
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                vert = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                }
                else
                {
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, vert,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Bottom-left corner: Top is None and Right takes the new side; Left and Bottom
                // are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[4, 2];
                border = (cell.Border as ComplexBorder);
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                right = new ComplexBorderSide((ComplexBorderSideStyle)((short)selStyle), StyleColor.BackColor);
                if (border == null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    vert = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                }
                else
                {
                    left = border.Left;
                    vert = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, vert,
                        border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
                // Bottom-right corner: Left and Top are None, since its inner edges belong to
                // (2,4) and (4,2); Right and Bottom are copied or set to None.
                cell = RalraNo1.ActiveSheet.Cells[4, 4];
                border = (cell.Border as ComplexBorder);
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                if (border == null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    vert = new ComplexBorderSide(ComplexBorderSideStyle.None, StyleColor.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, vert);
                    return;
                }
                right = border.Right;
                vert = border.Bottom;
                cell.Border = new ComplexBorder(left, top, right, vert,
                    border.Diagonal, border.DiagonalUp, border.DiagonalDown);
            }
        }
    }
}
