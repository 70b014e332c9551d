/*
 * Applies border styles to a rectangular cell range on the spread control's active sheet, measures
 * indent text, and builds the ribbon's Insert tab. ApplyBorder takes a range, a mode string and
 * four border sides. It writes a ComplexBorder into each affected cell, or null to clear it. Where
 * a cell already has a ComplexBorder, the sides the mode does not target are copied from it.
 * CreateInsertTab adds its groups through builders such as AddTextGroup and AddSymbolsGroup,
 * applies resources from the RibbonResourceManager, and then adjusts some icons and the WordArt
 * tooltip. Both the Text group's WordArt item and that tooltip depend on HasShapeSelection.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon;

using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

public partial class RibbonBar : Control, IC1RibbonHolder {
    /// <summary>
    /// Sets borders on paramCellRange of the active sheet according to paramString; a string
    /// matching no case changes nothing. The sides go to the constructor in (left, top, right,
    /// bottom) order, so paramBorderSide1 is left, paramBorderSide3 is top, paramBorderSide2 is
    /// right and paramBorderSide4 is bottom. This pairing is shown where Left copies the existing
    /// Top, Right and Bottom around side1. If a cell holds an IBorder that is not a ComplexBorder,
    /// the method returns on the spot, and cells written before that point stay changed.
    /// </summary>
    void ApplyBorder(CellRange paramCellRange, String paramString,
                    ComplexBorderSide paramBorderSide1,
                    ComplexBorderSide paramBorderSide2,
                    ComplexBorderSide paramBorderSide3,
                    ComplexBorderSide paramBorderSide4)
    {
        // A null range returns before any cell is read or written.
        if (paramCellRange == null) return;

        // i and j are loop offsets inside the range, but Left, Right, Top and Bottom also reuse
        // one of them as a fixed absolute column or row.
        int i = 0;
        int j = 0;
        // complexBorder is the value about to be written; complexBorder1 is the cell's current
        // border, or null when that border is absent or of another IBorder type.
        ComplexBorder complexBorder = null;
        ComplexBorder complexBorder1 = null;
        // Scratch holders for sides copied out of complexBorder1 before the cell's border is
        // replaced.
        ComplexBorderSide complexBorderSideLeft = null;
        ComplexBorderSide complexBorderSideRight = null;
        ComplexBorderSide complexBorderSideTop = null;
        ComplexBorderSide complexBorderSideBottom = null;

        // A single None side instance is shared by every cell that needs an explicit empty edge.
        // TopBottom and Border use it when a cell has no prior border, so the edges they do not
        // target come out as None rather than taking the caller's sides.
        ComplexBorderSide complexBorderSideNoneBorderSide = new ComplexBorderSide(ComplexBorderSideStyle.None);

        // Absolute sheet coordinates: range origin plus the current offset.
        int i_CellLoc, j_CellLoc;

        switch (paramString)
        {
            // All: every cell in range gets the same ComplexBorder instance, replacing whatever
            // was there, with no merge with existing sides.
            case "All":
                // If any one of the four sides is null, each cell's Border is set to null, which
                // clears borders across the whole range.
                if (paramBorderSide1 == null || paramBorderSide3 == null || paramBorderSide2 == null || paramBorderSide4 == null)
                {
                    complexBorder = null;
                }
                else
                {
                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                }

                // Rows past the sheet end the method and columns past it skip to the next row.
                // Example: on a 10-row sheet, Row 8 with RowCount 5 writes rows 8 and 9, then
                // returns when the row reaches 10.
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) return;
                    for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                        spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                    }
                }

                break;
            // Left: only the range's first column is touched, one cell per row, and only its left
            // side changes.
            case "Left":

                j = System.Convert.ToInt32(paramCellRange.Column);
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) return;
                    // The existing border is read first so that its top, right and bottom can be
                    // kept.
                    IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j].Border;
                    complexBorder1 = ib1 as ComplexBorder;
                    // A non-ComplexBorder cannot be merged side by side, so the method stops here
                    // instead of overwriting it.
                    if (ib1 != null && complexBorder1 == null) return;
                    if (complexBorder1 != null)
                    {
                        complexBorderSideRight = complexBorder1.Right;
                        complexBorderSideTop = complexBorder1.Top;
                        complexBorderSideBottom = complexBorder1.Bottom;
                        complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideTop, complexBorderSideRight, complexBorderSideBottom);
                    }
                    else
                    {
                        // With no prior border, the cell takes all four caller sides, not just the
                        // left one.
                        complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                    }
                    spreadControl.ActiveSheet.Cells[i_CellLoc, j].Border = complexBorder;
                }
                break;
            // Right: has two passes. The first pass writes the right side along the range's last
            // column. The second pass writes it on cells further left whose column span reaches
            // the range's right edge.
            case "Right":
                // Last column of the range, clamped to the sheet. Example: Column 3 with
                // ColumnCount 4 gives 6; on a 5-column sheet this becomes 4.
                j = System.Convert.ToInt32((int)(paramCellRange.Column + paramCellRange.ColumnCount) - 1);
                if (j >= spreadControl.ActiveSheet.ColumnCount) j = (int)(spreadControl.ActiveSheet.ColumnCount - 1);

                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    // A row past the sheet leaves this pass with break; the second pass then
                    // returns at that same row.
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) break;
                    IBorder ib2 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j].Border;
                    complexBorder1 = ib2 as ComplexBorder;
                    if (ib2 != null && complexBorder1 == null) return;
                    if (complexBorder1 != null)
                    {
                        complexBorderSideLeft = complexBorder1.Left;
                        complexBorderSideTop = complexBorder1.Top;
                        complexBorderSideBottom = complexBorder1.Bottom;
                        // Keeps the existing left, top and bottom sides and replaces only the
                        // right.
                        complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, paramBorderSide2, complexBorderSideBottom);
                    }
                    else
                    {
                        complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                    }
                    spreadControl.ActiveSheet.Cells[i_CellLoc, j].Border = complexBorder;
                }

                // The first pass only touches the last column, so a span anchored to its left
                // whose extent reaches the edge is handled here.
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) return;
                    // The loop stops at ColumnCount - 2, so the last column written by the first
                    // pass is not visited again.
                    for (j = 0; j <= paramCellRange.ColumnCount - 2; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                        // The test is true when the cell's span ends exactly at the range's right
                        // edge. Example: with ColumnCount 4, a cell at offset 1 with ColumnSpan 3
                        // gives 3 + 1 = 4 and gets the right side. A cell at offset 0 with span 2
                        // gives 2 and is left alone.
                        if (spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].ColumnSpan + j == paramCellRange.ColumnCount)
                        {
                            IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                            complexBorder1 = ib1 as ComplexBorder;
                            if (ib1 != null && complexBorder1 == null) return;

                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorderSideBottom = complexBorder1.Bottom;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, paramBorderSide2, complexBorderSideBottom);
                            }
                            else
                            {
                                // A spanning cell with no prior border gets all four caller sides.
                                complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                            }
                            spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                        }
                    }
                }
                break;
            // Top: only the range's first row is touched; each cell keeps its left, right and
            // bottom sides.
            case "Top":
                i = System.Convert.ToInt32(paramCellRange.Row);
                for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                {
                    j_CellLoc = j + paramCellRange.Column;
                    // Unlike the row checks elsewhere, a column past the sheet ends the method,
                    // because this is the only loop in this mode.
                    if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) return;
                    IBorder ib3 = (IBorder)spreadControl.ActiveSheet.Cells[i, j_CellLoc].Border;
                    complexBorder1 = ib3 as ComplexBorder;
                    if (ib3 != null && complexBorder1 == null) return;
                    if (complexBorder1 != null)
                    {
                        complexBorderSideLeft = complexBorder1.Left;
                        complexBorderSideRight = complexBorder1.Right;
                        complexBorderSideBottom = complexBorder1.Bottom;
                        // The caller's top side goes in the second argument; the other three sides
                        // come from the existing border.
                        complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, complexBorderSideRight, complexBorderSideBottom);
                    }
                    else
                    {
                        complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                    }
                    spreadControl.ActiveSheet.Cells[i, j_CellLoc].Border = complexBorder;
                }
                break;
            // Bottom: mirrors Right, using rows and RowSpan instead of columns and ColumnSpan.
            case "Bottom":
                // Last row of the range, clamped to the sheet. Example: Row 2 with RowCount 3
                // gives 4; on a 4-row sheet this becomes 3.
                i = System.Convert.ToInt32((int)(paramCellRange.Row + paramCellRange.RowCount) - 1);
                if (i >= spreadControl.ActiveSheet.RowCount) i = (int)(spreadControl.ActiveSheet.RowCount - 1);

                for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                {
                    j_CellLoc = j + paramCellRange.Column;
                    if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                    IBorder ib4 = (IBorder)spreadControl.ActiveSheet.Cells[i, j_CellLoc].Border;
                    complexBorder1 = ib4 as ComplexBorder;
                    if (ib4 != null && complexBorder1 == null) return;
                    if (complexBorder1 != null)
                    {
                        complexBorderSideLeft = complexBorder1.Left;
                        complexBorderSideRight = complexBorder1.Right;
                        complexBorderSideTop = complexBorder1.Top;

                        // Keeps the existing left, top and right sides and replaces only the
                        // bottom.
                        complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                    }
                    else
                    {
                        complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                    }
                    spreadControl.ActiveSheet.Cells[i, j_CellLoc].Border = complexBorder;
                }

                // Second pass for vertical spans. It stops at RowCount - 2 so the last row,
                // already written, is skipped.
                for (i = 0; i <= paramCellRange.RowCount - 2; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) return;
                    for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                        // The test is true when a span ends on the range's bottom row. Example:
                        // with RowCount 3, a cell at offset 0 with RowSpan 3 gives 3 + 0 = 3 and
                        // receives the bottom side.
                        if (spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].RowSpan + i == paramCellRange.RowCount)
                        {
                            IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                            complexBorder1 = ib1 as ComplexBorder;
                            if (ib1 != null && complexBorder1 == null) return;

                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                            }
                            else
                            {
                                complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                            }
                            spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                        }
                    }
                }
                break;
            // TopBottom: writes the top side on the first row and the bottom side on the last row.
            // A later pass adds the bottom side to spans that reach the last row.
            case "TopBottom":
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) break;
                    complexBorderSideLeft = null;
                    complexBorderSideRight = null;
                    complexBorderSideBottom = null;
                    complexBorderSideTop = null;
                    // Interior rows are skipped. Example: with RowCount 4, only offsets 0 and 3
                    // are written in this pass.
                    if (i != 0 && i != paramCellRange.RowCount - 1) continue;
                    for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;

                        IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                        complexBorder1 = ib1 as ComplexBorder;
                        if (ib1 != null && complexBorder1 == null) return;

                        // A one-row range is both first and last, so top and bottom are set
                        // together while the existing left and right are kept.
                        if (i == 0 && i == paramCellRange.RowCount - 1)
                        {
                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, complexBorderSideRight, paramBorderSide4);
                            }
                            else
                            {
                                // With no prior border in a one-row range, the cell takes all four
                                // caller sides, including left and right.
                                complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                            }
                        }
                        else if (i == 0)
                        {
                            // First row of a taller range: the top side is replaced and the
                            // existing left, right and bottom are kept.
                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorderSideBottom = complexBorder1.Bottom;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, complexBorderSideRight, complexBorderSideBottom);
                            }
                            else
                            {
                                // With no prior border, the bottom is None so that the top row
                                // does not pick up the bottom line meant for the last row.
                                complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, complexBorderSideNoneBorderSide);
                            }
                        }
                        else if (i == paramCellRange.RowCount - 1)
                        {
                            // Last row of a taller range: the bottom side is replaced and the
                            // existing left, top and right are kept.
                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                            }
                            else
                            {
                                // With no prior border, the top is None so that the last row does
                                // not pick up the top line meant for the first row.
                                complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, paramBorderSide2, paramBorderSide4);
                            }
                        }
                        spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                    }
                }

                // Span pass: cells above the last row whose RowSpan reaches the range's bottom
                // also receive the bottom side.
                for (i = 0; i <= paramCellRange.RowCount - 2; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) return;
                    for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                        if (spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].RowSpan + i == paramCellRange.RowCount)
                        {
                            IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                            complexBorder1 = ib1 as ComplexBorder;
                            if (ib1 != null && complexBorder1 == null) return;

                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                            }
                            else
                            {
                                // A spanning cell with no prior border gets the caller's left,
                                // right and bottom, and a None top.
                                complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, paramBorderSide2, paramBorderSide4);
                            }
                            spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                        }
                    }
                }
                break;
            // Border: draws an outline around the range. Each cell on an edge gets only the sides
            // that lie on the outline and keeps or clears the rest. Interior cells are not written
            // in the first pass, and a final pass covers spans that reach the right or bottom
            // edge.
            case "Border":
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    // A row past the sheet ends the row loop with break; the span pass below
                    // applies the same limit.
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) break;
                    // Single-row range: every cell gets both top and bottom. Each column also gets
                    // left or right according to its position.
                    if (i == 0 && i == paramCellRange.RowCount - 1)
                    {
                        complexBorderSideLeft = null;
                        complexBorderSideRight = null;
                        complexBorderSideBottom = null;
                        complexBorderSideTop = null;
                        for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                        {
                            j_CellLoc = j + paramCellRange.Column;
                            if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;

                            // A single-cell range takes all four caller sides without reading the
                            // old border. A non-ComplexBorder here is therefore overwritten rather
                            // than stopping the method.
                            if (j == 0 && j == paramCellRange.ColumnCount - 1)
                            {
                                complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                            }
                            else if (j == 0)
                            {
                                // First column keeps its existing right side, which is an inner
                                // edge of the outline.
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, complexBorderSideRight, paramBorderSide4);
                                }
                                else
                                {
                                    // With no prior border, the inner right edge is None.
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, complexBorderSideNoneBorderSide, paramBorderSide4);
                                }
                            }
                            else if (j == paramCellRange.ColumnCount - 1)
                            {
                                // Last column keeps its existing left side, which is an inner
                                // edge.
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                                }
                                else
                                {
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, paramBorderSide3, paramBorderSide2, paramBorderSide4);
                                }
                            }
                            else
                            {
                                // Middle columns of a single row keep their left and right sides
                                // and get only top and bottom.
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, complexBorderSideRight, paramBorderSide4);
                                }
                                else
                                {
                                    // A middle cell with no prior border has None on both vertical
                                    // sides.
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, paramBorderSide3, complexBorderSideNoneBorderSide, paramBorderSide4);
                                }
                            }
                            spreadControl.ActiveSheet.Cells[i_CellLoc, j_CellLoc].Border = complexBorder;
                        }
                    }
                    else if (i == 0)
                    {
                        // First row of a taller range: every cell gets the top side. The first
                        // column also gets left and the last column also gets right, and the
                        // bottom is kept or set to None.
                        for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                        {
                            j_CellLoc = j + paramCellRange.Column;
                            if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;

                            // A one-column range gets left, top and right here and keeps its old
                            // bottom.
                            if (j == 0 && j == paramCellRange.ColumnCount - 1)
                            {
                                // These indexers compute the same absolute cell as i_CellLoc and
                                // j_CellLoc.
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, complexBorderSideBottom);
                                }
                                else
                                {
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, paramBorderSide2, complexBorderSideNoneBorderSide);
                                }
                            }
                            else if (j == 0)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, complexBorderSideRight, complexBorderSideBottom);
                                }
                                else
                                {
                                    // With no prior border, the top-left corner cell gets None on
                                    // its inner right and bottom edges.
                                    complexBorder = new ComplexBorder(paramBorderSide1, paramBorderSide3, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide);
                                }
                            }
                            else if (j == paramCellRange.ColumnCount - 1)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, paramBorderSide2, complexBorderSideBottom);
                                }
                                else
                                {
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, paramBorderSide3, paramBorderSide2, complexBorderSideNoneBorderSide);
                                }
                            }
                            else
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, paramBorderSide3, complexBorderSideRight, complexBorderSideBottom);
                                }
                                else
                                {
                                    // A middle top cell with no prior border gets only the top
                                    // side.
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, paramBorderSide3, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide);
                                }
                            }
                            spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                        }
                    }
                    else if (i == paramCellRange.RowCount - 1)
                    {
                        // Last row of a taller range: every cell gets the bottom side, plus left
                        // on the first column and right on the last. The top side is kept or set
                        // to None.
                        for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                        {
                            j_CellLoc = j + paramCellRange.Column;
                            if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;

                            // A one-column range gets left, right and bottom here and keeps its
                            // old top.
                            if (j == 0 && j == paramCellRange.ColumnCount - 1)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideTop, paramBorderSide2, paramBorderSide4);
                                }
                                else
                                {
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, paramBorderSide2, paramBorderSide4);
                                }
                            }
                            else if (j == 0)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                                }
                                else
                                {
                                    // A bottom-left cell with no prior border gets only left and
                                    // bottom.
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide4);
                                }
                            }
                            else if (j == paramCellRange.ColumnCount - 1)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, paramBorderSide2, paramBorderSide4);
                                }
                                else
                                {
                                    // A bottom-right cell with no prior border gets only right and
                                    // bottom.
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide2, paramBorderSide4);
                                }

                            }
                            else
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                                }
                                else
                                {
                                    // A middle bottom cell with no prior border gets only the
                                    // bottom side.
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide4);
                                }
                            }
                            spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                        }
                    }
                    else
                    {
                        // Middle rows: only the first and last columns are written, with left or
                        // right. There is no branch for interior columns, so those cells stay as
                        // they were.
                        for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                        {
                            j_CellLoc = j + paramCellRange.Column;
                            if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;
                            // A one-column range gets left and right on its middle rows and keeps
                            // its top and bottom.
                            if (j == 0 && j == paramCellRange.ColumnCount - 1)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideTop, paramBorderSide2, complexBorderSideBottom);
                                }
                                else
                                {
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, paramBorderSide2, complexBorderSideNoneBorderSide);
                                }
                                // The write happens inside each branch because interior columns
                                // have no branch and must not be written.
                                spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                            }
                            else if (j == 0)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideRight = complexBorder1.Right;
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideTop, complexBorderSideRight, complexBorderSideBottom);
                                }
                                else
                                {
                                    // A middle-row first-column cell with no prior border gets
                                    // only the left side.
                                    complexBorder = new ComplexBorder(paramBorderSide1, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide);
                                }
                                spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                            }
                            else if (j == paramCellRange.ColumnCount - 1)
                            {
                                IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                                complexBorder1 = ib1 as ComplexBorder;
                                if (ib1 != null && complexBorder1 == null) return;
                                if (complexBorder1 != null)
                                {
                                    complexBorderSideLeft = complexBorder1.Left;
                                    complexBorderSideTop = complexBorder1.Top;
                                    complexBorderSideBottom = complexBorder1.Bottom;
                                    complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, paramBorderSide2, complexBorderSideBottom);
                                }
                                else
                                {
                                    // A middle-row last-column cell with no prior border gets only
                                    // the right side.
                                    complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide2, complexBorderSideNoneBorderSide);
                                }
                                spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                            }
                        }
                    }
                }

                // Span pass over every cell in range, for cells whose span reaches the bottom or
                // right edge of the outline.
                for (i = 0; i <= paramCellRange.RowCount - 1; i++)
                {
                    i_CellLoc = i + paramCellRange.Row;
                    if (i_CellLoc >= spreadControl.ActiveSheet.RowCount) break;
                    for (j = 0; j <= paramCellRange.ColumnCount - 1; j++)
                    {
                        j_CellLoc = j + paramCellRange.Column;
                        if (j_CellLoc >= spreadControl.ActiveSheet.ColumnCount) break;

                        // Ordinary last-row cells pass this test too, since RowSpan 1 plus offset
                        // RowCount - 1 equals RowCount. They are rewritten with the same bottom
                        // side and keep the sides set by the first pass.
                        if (spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].RowSpan + i == paramCellRange.RowCount)
                        {
                            IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                            complexBorder1 = ib1 as ComplexBorder;
                            if (ib1 != null && complexBorder1 == null) return;
                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorderSideRight = complexBorder1.Right;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, complexBorderSideRight, paramBorderSide4);
                            }
                            else
                            {
                                // A spanning cell with no prior border gets only the bottom side.
                                complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide4);
                            }
                            spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                        }
                        // The right-edge test works the same way: with ColumnCount 3, a cell at
                        // offset 1 with ColumnSpan 2 passes. A bottom-right corner cell passes
                        // both tests, and this second write reads back the border the bottom test
                        // just wrote.
                        if (spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].ColumnSpan + j == paramCellRange.ColumnCount)
                        {
                            IBorder ib1 = (IBorder)spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border;
                            complexBorder1 = ib1 as ComplexBorder;
                            if (ib1 != null && complexBorder1 == null) return;
                            if (complexBorder1 != null)
                            {
                                complexBorderSideLeft = complexBorder1.Left;
                                complexBorderSideTop = complexBorder1.Top;
                                complexBorderSideBottom = complexBorder1.Bottom;
                                complexBorder = new ComplexBorder(complexBorderSideLeft, complexBorderSideTop, paramBorderSide2, complexBorderSideBottom);
                            }
                            else
                            {
                                // A spanning cell with no prior border gets only the right side.
                                complexBorder = new ComplexBorder(complexBorderSideNoneBorderSide, complexBorderSideNoneBorderSide, paramBorderSide2, complexBorderSideNoneBorderSide);
                            }
                            spreadControl.ActiveSheet.Cells[i + paramCellRange.Row, j + paramCellRange.Column].Border = complexBorder;
                        }
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Returns the width of the Indent text in paramFont, measured with a Graphics created for this
    /// control. Under one condition it skips the measurement and returns 1.
    /// </summary>
    int MeasureIndentWidth(Font paramFont)
    {
        int i = 0;
        // The active-cell check runs only when the LegacyBehaviors.Style flag is not set; with the
        // flag set, the method always measures.
        if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
        {
            var cell = spreadControl.ActiveSheet.Cells[spreadControl.ActiveSheet.ActiveRowIndex, spreadControl.ActiveSheet.ActiveColumnIndex];
            // If the active cell has no Renderer, the method returns 1 without creating a
            // Graphics.
            if (cell.Renderer == null) return 1;
        }

        Graphics graphics = null;
        // This Graphics belongs to the method and is disposed once the width has been read.
        graphics = CreateGraphics();
        // A null font falls back to the control's own Font.
        if (paramFont == null) paramFont = this.Font;

        // Convert.ToInt32 on a float rounds to the nearest whole number with halves to even, so
        // 12.5 becomes 12 and 13.5 becomes 14.
        i = System.Convert.ToInt32((float)graphics.MeasureString(Indent, paramFont).Width);
        graphics.Dispose();
        return i;
    }

    /// <summary>
    /// Builds the Insert tab. When paramBoolean is true, no groups are added and only the tab's
    /// resources are applied. Otherwise the tab is filled with groups, resources are applied, and
    /// then icons and the WordArt tooltip are adjusted.
    /// </summary>
    RibbonTab CreateInsertTab(RibbonResourceManager resourceManager, bool paramBoolean)
    {
        RibbonTab localRibbonTab = new RibbonTab(RibbonTabType.Insert, "Insert");
        // On the true path the tab's Core receives resources without any groups being added here.
        if (paramBoolean) resourceManager.ApplyTabResources(localRibbonTab.Core);
        else
        {
            // Groups are added in this order. AddTextGroup may add nothing when the workbook has
            // no sheets.
            AddTablesGroup(localRibbonTab, resourceManager);
            AddIllustrationsGroup(localRibbonTab, resourceManager);
            AddChartsGroup(localRibbonTab, resourceManager);
            AddSparklinesGroup(localRibbonTab, resourceManager);
            AddFiltersGroup(localRibbonTab, resourceManager);
            AddLinksGroup(localRibbonTab, resourceManager);
            AddCommentsGroup(localRibbonTab, resourceManager);
            AddTextGroup(localRibbonTab, resourceManager);
            AddSymbolsGroup(localRibbonTab, resourceManager);

            // Resources are applied after every group exists and before the icon and tooltip
            // changes below, so those later changes are made on top of the resource pass.
            resourceManager.ApplyTabResources(localRibbonTab.Core);

            RibbonItem2 localItem;
            // If the Sparklines group has an item named MoreSparklines, that item's Tag holds a
            // RibbonGallery. The gallery receives all icons from its Area item; if the item is not
            // found, this step is skipped.
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(localRibbonTab.Groups["Sparklines"].NativeGroup.Items, "MoreSparklines", out localItem))
            {
                RibbonGallery localRibbonGallery = (RibbonGallery)localItem.Tag;
                localRibbonGallery.IconSet.AddAll(localRibbonGallery.Items["Area"].IconSet);
            }

            // The Core groups are walked by index, with the group count read once before the loop
            // starts.
            RibbonGroupCollection2 localGroups = localRibbonTab.Core.Groups;
            int i = 0;
            for (int j = localGroups.Count; i < j; i++)
            {
                global::RibbonGroup2 localRibbonGroup = localGroups[i];
                switch (localRibbonGroup.Name)
                {
                    // In the Charts group, the MoreCharts menu button takes on the icon set of the
                    // Treemap gallery item.
                    case "Charts":
                        RibbonGallery2 localGallery = (RibbonGallery2)localRibbonGroup.Items["Hierarchy"];
                        ((RibbonButton)localGallery.MenuItems["MoreCharts"].Tag).IconSet.AddAll(((RibbonGalleryItem)localGallery.Items["Treemap"].Tag).IconSet);
                        continue;
                    // The WordArt tooltip text depends on HasShapeSelection. If the workbook had
                    // no sheets there is no Text group, so this case is never reached.
                    case "Text":
                        if (HasShapeSelection)
                        {
                            localRibbonGroup.Items["WordArt"].ToolTip = resourceManager.GetString("Insert.Text.WordArt.ToolTip");
                            continue;
                        }
                        localRibbonGroup.Items["WordArt"].ToolTip = resourceManager.GetString("Insert.Text.WordArtLegacy.ToolTip");
                        continue;
                }
            }
        }
        return localRibbonTab;
    }

    /// <summary>
    /// Adds a Text group with a WordArt entry, but only when the workbook has at least one sheet.
    /// </summary>
    void AddTextGroup(RibbonTab paramRibbonTab, RibbonResourceManager resourceManager)
    {
        // The control is viewed as a Workbook through an object cast in order to read its sheet
        // count.
        Workbook localWorkbook = (Workbook)(object)spreadControl.AsWorkbook();
        if (localWorkbook.Sheets.Count != 0)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("Text");
            // With a shape selection the entry is a WordArt gallery; otherwise it is a plain
            // button. Both issue the InsertWordArt command.
            if (HasShapeSelection)
            {
                RibbonGallery localRibbonGallery = CreateWordArtGallery(resourceManager, "InsertWordArt", false);
                ((RibbonItem)localRibbonGallery).ResourceKeyBase = null;
                localRibbonGallery.KeyTip = resourceManager.GetString("Insert.Text.WordArt.KeyTip");
                // The gallery starts collapsed.
                localRibbonGallery.Expanded = false;
                ribbonGroup.Add(localRibbonGallery);
            }
            else
            {
                RibbonButton localRibbonButton = new RibbonButton("WordArt");
                localRibbonButton.CommandName = "InsertWordArt";
                ribbonGroup.Add(localRibbonButton);
            }
            paramRibbonTab.Groups.Add(ribbonGroup);
        }
    }

    /// <summary>
    /// Adds a Symbols group holding one large Symbol button that issues the AddSymbol command.
    /// </summary>
    void AddSymbolsGroup(RibbonTab paramRibbonTab, RibbonResourceManager resourceManager)
    {
        RibbonGroup localRibbonGroup = new RibbonGroup("Symbols");
        RibbonButton localRibbonButton = new RibbonButton("Symbol");
        localRibbonButton.IsLarge = true;
        localRibbonButton.CommandName = "AddSymbol";
        localRibbonButton.IsLarge = true;
        localRibbonGroup.Add(localRibbonButton);
        paramRibbonTab.Groups.Add(localRibbonGroup);
    }
}
