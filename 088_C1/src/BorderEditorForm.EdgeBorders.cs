/*
 * Rebuilds the borders of preview cells in SpreadView's active sheet when a single edge setting is
 * applied. Each handler builds one new ComplexBorderSide from a style and colour pair. Depending
 * on borderPreview.BorderStyle (0, _b, _c or _d), it then writes that side into one or more of the
 * cells at rows and columns 2 and 4. For each cell touched, sides the handler does not set are
 * copied from the cell's current ComplexBorder, diagonals included, or created as None sides in
 * colorSwatch.BackColor when there is no ComplexBorder. Cells in row 4 or column 4 may also have
 * their top or left reset to None, and a BorderStyle matching no branch leaves the sheet
 * unchanged.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;

internal partial class BorderEditorForm : Form
{
    /// <summary>
    /// Writes the top side chosen by TopStyle and TopColor. For 0 or _b only cell [2,2] changes;
    /// for _c or _d cell [2,4] gets the same top as well and has its left cleared to None. Example:
    /// with _c and [2,4] holding a ComplexBorder whose right side is solid, [2,4] ends with the new
    /// top, a None left and that solid right kept.
    /// </summary>
    private void ApplyTopBorder(object sender, System.EventArgs e)
    {
        Cell cell = null;
        ComplexBorder border = null;
        // These locals are reassigned for each cell; a value from an earlier cell is reused only
        // where a step does not assign it again.
        ComplexBorderSide left = null, right = null, top = null, bottom = null;

        // The style value is narrowed to short before the enum conversion. This one side object is
        // then shared by every cell the handler writes.
        top = new ComplexBorderSide((ComplexBorderSideStyle)(short)TopStyle, TopColor);
        // A BorderStyle that matches neither condition, here or in the else-if, falls through, and
        // nothing is written.
        if ((borderPreview.BorderStyle) == (0) || borderPreview.BorderStyle == BorderPattern._b)
        {
            {
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                // A border of any other type, or no border, counts as absent. The branch below
                // then replaces it outright, and nothing from it survives.
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    // With no existing ComplexBorder, the three untouched sides become None. The
                    // new top is then the only side with a style other than None, unless TopStyle
                    // is None itself.
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    left = border.Left;
                    bottom = border.Bottom;
                    right = border.Right;
                    // The seven-argument constructor carries the existing diagonal settings over.
                    // The four-argument form in the other branch has nothing to carry.
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if (borderPreview.BorderStyle == BorderPattern._c || borderPreview.BorderStyle == BorderPattern._d)
        {
            {
                // Cell [2,2] is updated exactly as for 0 and _b before [2,4] is added.
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    left = border.Left;
                    bottom = border.Bottom;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                cell = SpreadView.ActiveSheet.Cells[2, 4];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                // Left is cleared before the branch, so [2,4] never keeps its old left side after
                // this step, whether or not it had a ComplexBorder.
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    right = border.Right;
                    bottom = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }
    }

    /// <summary>
    /// Writes the bottom side from AltBottomStyle and AltBottomColor into row-2 cells and clears
    /// the top of the row-4 cells below them. For _b that means [2,2] then [4,2]; for _d, [2,2],
    /// [2,4], [4,2] and [4,4]. Values 0 and _c change nothing here.
    /// </summary>
    private void ApplyGridBottomBorder(object sender, System.EventArgs e)
    {
        Cell cell = null;
        ComplexBorder border = null;
        ComplexBorderSide left = null, right = null, top = null, bottom = null;

        bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)AltBottomStyle, AltBottomColor);
        if (borderPreview.BorderStyle == BorderPattern._b)
        {
            {
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    left = border.Left;
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // From here the shared bottom variable can be overwritten, so [4,2] keeps its own
                // bottom (or gets None) instead of the chosen one. The row-2 cells must therefore
                // be written before this step.
                cell = SpreadView.ActiveSheet.Cells[4, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                // The lower cell's top is cleared to None in both branches. Its left and right are
                // kept, or created as None.
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    left = border.Left;
                    right = border.Right;
                    bottom = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if (borderPreview.BorderStyle == BorderPattern._d)
        {
            {
                // The _d branch starts with [2,2] exactly as _b does, then adds the column-4
                // cells.
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    left = border.Left;
                    right = border.Right;
                    top = border.Top;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // [2,4] takes the chosen bottom too, because bottom has not been reassigned yet at
                // this point. Its left side is cleared.
                cell = SpreadView.ActiveSheet.Cells[2, 4];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // As in the _b branch, this step may replace bottom. So it must stay after the
                // [2,2] and [2,4] steps that still need the chosen side.
                cell = SpreadView.ActiveSheet.Cells[4, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    left = border.Left;
                    right = border.Right;
                    bottom = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // [4,4] has both top and left cleared and keeps only its own right and bottom.
                // Bottom is reassigned in both branches, so the value left over from [4,2] is
                // never used here.
                cell = SpreadView.ActiveSheet.Cells[4, 4];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    right = border.Right;
                    bottom = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }
    }

    /// <summary>
    /// Writes the bottom side from BottomStyle and BottomColor. Value 0 edits [2,2], _b edits
    /// [4,2], _c edits [2,2] and [2,4], and _d edits [4,2] and [4,4]. A target in row 4 has its top
    /// cleared to None, and one in column 4 has its left cleared.
    /// </summary>
    private void ApplyBottomBorder(object sender, System.EventArgs e)
    {
        Cell cell = null;
        ComplexBorder border = null;
        ComplexBorderSide left = null, right = null, top = null, bottom = null;

        bottom = new ComplexBorderSide((ComplexBorderSideStyle)(short)BottomStyle, BottomColor);
        // Unlike ApplyTopBorder, value 0 and _b lead to different cells here.
        if ((borderPreview.BorderStyle) == (0))
        {
            {
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    left = border.Left;
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if ((borderPreview.BorderStyle) == (BorderPattern._b))
        {
            {
                // In this branch the chosen bottom goes to row 4, not row 2, and that cell's top
                // is cleared alongside.
                cell = SpreadView.ActiveSheet.Cells[4, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    left = border.Left;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if ((borderPreview.BorderStyle) == (BorderPattern._c))
        {
            {
                // With _c the two row-2 cells receive the chosen bottom, the same cells the _c
                // case of ApplyTopBorder edits.
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    left = border.Left;
                    top = border.Top;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                // Left is cleared, and top is read again from this cell's own border or made None.
                // This keeps the top copied from [2,2] from carrying over.
                cell = SpreadView.ActiveSheet.Cells[2, 4];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    right = border.Right;
                    top = border.Top;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if ((borderPreview.BorderStyle) == (BorderPattern._d))
        {
            cell = SpreadView.ActiveSheet.Cells[4, 2];
            // This None top is reused unchanged for [4,4] below, which is why that step does not
            // set top again.
            top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
            border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
            if (border is null)
            {
                left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                cell.Border = new ComplexBorder(left, top, right, bottom);
            }

            else
            {
                left = border.Left;
                right = border.Right;
                cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
            }

            // [4,4] keeps only its existing right side. Top, left and the chosen bottom are
            // already fixed, so a missing ComplexBorder adds just a None right.
            cell = SpreadView.ActiveSheet.Cells[4, 4];
            border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
            left = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
            if (border is null)
            {
                right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                cell.Border = new ComplexBorder(left, top, right, bottom);
            }
            else
            {
                right = border.Right;
                cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
            }
        }
    }

    /// <summary>
    /// Writes the left side from LeftStyle and LeftColor. Value 0 or _c edits only [2,2]; _b or _d
    /// also edits [4,2], whose top is cleared to None while its right and bottom are kept or
    /// created as None. No case here writes to column 4.
    /// </summary>
    private void ApplyLeftBorder(object sender, System.EventArgs e)
    {
        Cell cell = null;
        ComplexBorder border = null;
        ComplexBorderSide left = null, top = null, right = null, bottom = null;

        left = new ComplexBorderSide((ComplexBorderSideStyle)(short)LeftStyle, LeftColor);
        if ((borderPreview.BorderStyle) == (0) || (borderPreview.BorderStyle) == (BorderPattern._c))
        {
            {
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                // Top, bottom and right are created or copied only for this cell. The [4,2] step
                // below sets each again before use.
                if (border is null)
                {
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    top = border.Top;
                    bottom = border.Bottom;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }

        else if ((borderPreview.BorderStyle) == (BorderPattern._b) || (borderPreview.BorderStyle) == (BorderPattern._d))
        {
            {
                // Cell [2,2] is handled exactly as in the branch above; only the [4,2] step that
                // follows differs.
                cell = SpreadView.ActiveSheet.Cells[2, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                if (border is null)
                {
                    top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }

                else
                {
                    top = border.Top;
                    bottom = border.Bottom;
                    right = border.Right;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }

                cell = SpreadView.ActiveSheet.Cells[4, 2];
                border = cell.Border is ComplexBorder ? (ComplexBorder)cell.Border : null;
                // Top is cleared before the branch so that both branches use the None side. Right
                // and bottom come from [4,2]'s own border, not from the values just read from
                // [2,2].
                top = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                if (border is null)
                {
                    right = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, colorSwatch.BackColor);
                    cell.Border = new ComplexBorder(left, top, right, bottom);
                }
                else
                {
                    right = border.Right;
                    bottom = border.Bottom;
                    cell.Border = new ComplexBorder(left, top, right, bottom, border.Diagonal, border.DiagonalUp, border.DiagonalDown);
                }
            }
        }
    }
}
