/*
 * Copies border settings from a small preview grid onto the selected ranges of a spreadsheet view.
 * When no custom border is set, each range in the selection list is normalized and sorted by
 * shape: single cell, vertical strip or whole columns, horizontal strip or whole rows, rectangular
 * block, or whole sheet. Each affected cell then gets a border built from four sample cells of
 * SpreadView's active sheet, at [2,2], [2,4], [4,2] and [4,4]. The preview's BorderStyle decides
 * which sample sides are used, and the isUpdating flag turns many paths into clearing or plain
 * copying. When a custom border is set, it is applied once to the single range held in
 * selectedRow, selectedColumn, rowCount and columnCount, as an outline, as inner lines, or per
 * column, row or cell.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal partial class BorderEditorForm : Form {
        /// <summary>
        /// Writes borders into borderSheetView's active sheet and returns nothing, so its only
        /// result is the changed sheet. The sample cells are read again for each range and each
        /// cell. Most paths cast a sample to ComplexBorder, so those samples must hold a
        /// ComplexBorder or null; any other border type makes the cast throw InvalidCastException.
        /// Nothing here catches exceptions, so a throw part way through leaves the ranges already
        /// handled changed.
        /// </summary>
        private void ApplyBorders() {
            // A null CustomBorder selects the sample-driven path, which walks every range in
            // selections and ends at the return further down. A non-null one skips to the custom
            // border code after it, which ignores selections and uses the selectedRow,
            // selectedColumn, rowCount and columnCount fields instead.
            if( this.borderPreview.CustomBorder == null ) {
                // These loop counters are shared by all branches below. Each loop resets its
                // counter before use, so no value carries over between ranges. In the _innerCol
                // branch, r counts columns rather than rows.
                int r = 0;
                int c = 0;

                // The classification chain below assigns this on every branch for every range, so
                // the starting value is never what the switch sees.
                BorderPattern selectionType = BorderPattern._innerCell;
                Cell currentCell = null;
                // These scratch values are reused across ranges and cells. holdLeft and holdRight
                // hold the one or two sample borders that a step combines, and newBorder holds
                // what gets written. Each step assigns the ones it reads before using them.
                ComplexBorder newBorder = null, holdLeft = null, holdRight = null;
                // Each range is handled on its own, so overlapping ranges are written more than
                // once and the last range processed wins for any shared cell. An empty selections
                // collection leaves the sheet unchanged and goes straight to the return.
                foreach( FarPoint.Win.Spread.Model.CellRange item in this.selections ) {
                    // The range goes through RibbonBar.NormalizeCellRange with both flags false
                    // before any test. The tests below read its result and treat a Row or Column
                    // of -1, paired with a count of -1, as whole columns, whole rows or the whole
                    // sheet.
                    FarPoint.Win.Spread.Model.CellRange checkingRange = GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar.NormalizeCellRange( item, this.borderSheetView, false, false );

                    // A range with more than one row and more than one column is a block, labelled
                    // _innerRows. This test runs first, so a 3 by 4 range never reaches the strip
                    // tests. A range of whole rows or whole columns carries a -1 count and does
                    // not match here.
                    if( checkingRange.RowCount > 1 && checkingRange.ColumnCount > 1 ) {
                        selectionType = BorderPattern._innerRows;
                    }
                    else if( ( checkingRange.Column == -1 && checkingRange.ColumnCount == -1 && checkingRange.RowCount >= 1 ) || ( checkingRange.ColumnCount > 1 && checkingRange.RowCount == 1 ) ) {
                        // _innerCol covers the horizontal shapes: whole rows, where Column and
                        // ColumnCount are both -1 with at least one row, or a single row spanning
                        // several columns. For example, Row 4, Column 2, RowCount 1, ColumnCount 5
                        // fails the block test because RowCount is 1, and lands here.
                        selectionType = BorderPattern._innerCol;
                    }
                    else if( ( checkingRange.Row == -1 && checkingRange.RowCount == -1 && checkingRange.ColumnCount >= 1 ) || ( checkingRange.RowCount > 1 && checkingRange.ColumnCount == 1 ) ) {
                        // _innerRow is the vertical counterpart: whole columns, where Row and
                        // RowCount are both -1, or a single column spanning several rows, such as
                        // Row 5, Column 3, RowCount 3, ColumnCount 1.
                        selectionType = BorderPattern._innerRow;
                    }
                    else if( checkingRange.Row == -1 && checkingRange.Column == -1 && checkingRange.ColumnCount == -1 && checkingRange.RowCount == -1 ) {
                        // For the whole sheet all four values are -1. It cannot match any earlier
                        // test, because each of those needs a count of 1 or more, so testing it
                        // fourth does not change the outcome.
                        selectionType = BorderPattern._entireSheet;
                    }
                    else {
                        // Anything left over, including a one-by-one range, falls to _innerCell,
                        // and only the range's first cell is written.
                        selectionType = BorderPattern._innerCell;
                    }

                    // Each case writes into borderSheetView.ActiveSheet and takes its samples from
                    // SpreadView.ActiveSheet. The sides each case takes show the corner roles of
                    // the samples: [2,2] is top-left, [2,4] top-right, [4,2] bottom-left and [4,4]
                    // bottom-right. The preview's BorderStyle then picks how those samples map
                    // onto the real cells.
                    switch( selectionType ) {
                        case BorderPattern._innerCell:
                            // Only the cell at the range's Row and Column is touched, whatever the
                            // counts are.
                            currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, checkingRange.Column];
                            if( this.borderPreview.BorderStyle == BorderPattern._innerCell ) {
                                // With a single-cell preview, the [2,2] sample is assigned
                                // directly without a cast, so any border type it holds is copied,
                                // and a null sample clears the cell.
                                currentCell.Border = SpreadView.ActiveSheet.Cells[2, 2].Border;
                            }
                            else if( this.borderPreview.BorderStyle == BorderPattern._innerRow ) {
                                // With a vertical preview, the cell takes Left, Top and Right from
                                // the [2,2] sample and Bottom from [4,2]. One real cell thus
                                // carries the outer edges of the two-cell preview column.
                                holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;


                                // While isUpdating is set, the cell's border is cleared instead of
                                // composed. The same pattern repeats in most compositions below.
                                if( this.isUpdating ) {
                                    newBorder = null;
                                }
                                else {
                                    // A missing sample is replaced by a ComplexBorder built from a
                                    // None side, so the property reads in the composition never
                                    // hit null. This replacement only happens outside the
                                    // isUpdating path.
                                    if( holdLeft == null ) {
                                        holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }
                                    if( holdRight == null ) {
                                        holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }

                                    newBorder = new ComplexBorder(
                                        holdLeft.Left,
                                        holdLeft.Top,
                                        holdLeft.Right,
                                        holdRight.Bottom,
                                        holdLeft.Diagonal,
                                        holdLeft.DiagonalUp,
                                        holdLeft.DiagonalDown );
                                }

                                // newBorder is written even when it is null, which removes any
                                // earlier border on the cell.
                                currentCell.Border = newBorder;
                            }
                            else if( this.borderPreview.BorderStyle == BorderPattern._innerCol ) {
                                // With a horizontal preview, the samples are [2,2] and [2,4], the
                                // two cells of the preview row. The composed border combines Left,
                                // Top and Bottom from [2,2] with Right from [2,4], passed in the
                                // order shown.
                                holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;

                                if( this.isUpdating ) {
                                    newBorder = null;
                                }
                                else {
                                    if( holdLeft == null ) {
                                        holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }
                                    if( holdRight == null ) {
                                        holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }

                                    newBorder = new ComplexBorder(
                                        holdLeft.Left,
                                        holdLeft.Top,
                                        holdLeft.Bottom,
                                        holdRight.Right,
                                        holdLeft.Diagonal,
                                        holdLeft.DiagonalUp,
                                        holdLeft.DiagonalDown );
                                }

                                currentCell.Border = newBorder;
                            }
                            else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                // With a block preview, the cell takes Left and Top from the
                                // top-left sample and Right and Bottom from the bottom-right
                                // sample, so the single cell shows the block's outer frame.
                                holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 4].Border;

                                if( this.isUpdating ) {
                                    newBorder = null;
                                }
                                else {
                                    if( holdLeft == null ) {
                                        holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }
                                    if( holdRight == null ) {
                                        holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                    }

                                    newBorder = new ComplexBorder(
                                        holdLeft.Left,
                                        holdLeft.Top,
                                        holdRight.Right,
                                        holdRight.Bottom,
                                        holdLeft.Diagonal,
                                        holdLeft.DiagonalUp,
                                        holdLeft.DiagonalDown );
                                }

                                currentCell.Border = newBorder;
                            }
                            // Other BorderStyle values, such as _entireSheet, reach this break
                            // with the cell unchanged.
                            break;
                        case BorderPattern._innerRow:
                            // A RowCount of -1 means whole columns. Each column in the range gets
                            // the [2,2] sample as it is, with no cast and no BorderStyle check.
                            // For example, Column 3 with ColumnCount 2 writes columns 3 and 4
                            // (3+1-1 and 3+2-1).
                            if( checkingRange.RowCount == -1 ) {
                                for( c = 1; c <= checkingRange.ColumnCount; c++ ) {
                                    this.borderSheetView.ActiveSheet.Columns[Convert.ToInt32( checkingRange.Column + c ) - 1].Border = SpreadView.ActiveSheet.Cells[2, 2].Border;
                                }
                            }
                            else {
                                // Otherwise the range is a single column of at least two rows,
                                // because classification only sends a RowCount above 1 down this
                                // path, so r == 1 and r == RowCount are always different cells.
                                // The loop maps r to sheet row Row + r - 1. With Row 5 and
                                // RowCount 3 it visits rows 5, 6 and 7 as top, middle and bottom.
                                for( r = 1; r <= checkingRange.RowCount; r++ ) {
                                    if( r == 1 ) {
                                        // The top cell is written only for _innerRow and
                                        // _innerRows previews. Any other preview style leaves
                                        // every cell in this strip unchanged.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, checkingRange.Column];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerRow ) {
                                            // A vertical preview maps one to one: the strip's top
                                            // cell copies the preview's top cell [2,2].
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // With a block preview, the top cell takes Left and
                                            // Top from [2,2] and Right and Bottom from [2,4],
                                            // giving it the full frame of the preview's top row.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    holdLeft.Top,
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                    else if( r == checkingRange.RowCount ) {
                                        // The last row uses the same Row + r - 1 mapping, so with
                                        // Row 5 and RowCount 3 it is row 7.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, checkingRange.Column];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerRow ) {
                                            // A vertical preview gives the bottom cell the [4,2]
                                            // sample unchanged.
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // With a block preview, the bottom cell takes Left
                                            // from [4,2] and Right and Bottom from [4,4], while
                                            // its own Top side is set to None in the composition
                                            // below.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 4].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                    else {
                                        // Middle rows exist only when RowCount is 3 or more.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, checkingRange.Column];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerRow ) {
                                            // A vertical preview gives each middle cell the [2,2]
                                            // sample with its Top replaced by None. The other
                                            // sides, Bottom included, come from [2,2].
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( this.isUpdating ) {
                                                // Unlike the block-preview paths, isUpdating here
                                                // copies the [2,2] sample unchanged instead of
                                                // clearing. That sample may be null, in which case
                                                // the cell is cleared.
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // A block preview gives each middle cell Left from
                                            // [2,2], Right and Bottom from [2,4], and a None Top.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                }
                            }
                            break;
                        case BorderPattern._innerCol:
                            // The horizontal case mirrors the vertical one. A ColumnCount of -1
                            // means whole rows, and each row from Row to Row + RowCount - 1 gets
                            // the [2,2] sample unchanged.
                            if( checkingRange.ColumnCount == -1 ) {
                                for( r = 1; r <= checkingRange.RowCount; r++ ) {
                                    this.borderSheetView.ActiveSheet.Rows[Convert.ToInt32( checkingRange.Row + r ) - 1].Border = SpreadView.ActiveSheet.Cells[2, 2].Border;
                                }
                            }
                            else {
                                // Here r counts columns. With Column 2 and ColumnCount 4 it visits
                                // columns 2, 3, 4 and 5 of the range's single row, treating the
                                // first as the left end and the last as the right end. ColumnCount
                                // is above 1 on this path, so the two ends are distinct cells.
                                for( r = 1; r <= checkingRange.ColumnCount; r++ ) {
                                    if( r == 1 ) {
                                        // The left end is written only for _innerCol and
                                        // _innerRows previews.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, checkingRange.Column];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerCol ) {
                                            // A horizontal preview maps one to one, so the left
                                            // end takes the preview row's left cell [2,2].
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // With a block preview, the left end takes Left and
                                            // Top from [2,2] and Right and Bottom from [4,2], the
                                            // preview's left column.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    holdLeft.Top,
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                    else if( r == checkingRange.ColumnCount ) {
                                        // This is the right end of the strip, at column Column +
                                        // ColumnCount - 1.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, Convert.ToInt32( checkingRange.Column + r ) - 1];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerCol ) {
                                            // A horizontal preview gives the right end the preview
                                            // row's right cell [2,4] unchanged.
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // With a block preview, the right end takes Top from
                                            // [2,4], Right and Bottom from [4,4], and a None Left
                                            // side.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 4].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Top,
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                    else {
                                        // Cells between the two ends exist only when ColumnCount
                                        // is 3 or more.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, Convert.ToInt32( checkingRange.Column + r ) - 1];
                                        if( this.borderPreview.BorderStyle == BorderPattern._innerCol ) {
                                            // A horizontal preview gives each middle cell the
                                            // [2,2] sample with Left replaced by None, keeping its
                                            // Top, Right and Bottom. Under isUpdating the sample
                                            // is copied unchanged, and a null sample clears the
                                            // cell.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Top,
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( this.borderPreview.BorderStyle == BorderPattern._innerRows ) {
                                            // A block preview gives each middle cell Top from
                                            // [2,2], Right and Bottom from [4,2], and a None Left.
                                            // These are the same sources as the left end, except
                                            // for the Left side.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                            holdRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = null;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }
                                                if( holdRight == null ) {
                                                    holdRight = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Top,
                                                    holdRight.Right,
                                                    holdRight.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                }
                            }
                            break;
                        case BorderPattern._innerRows:
                            // For a block selection, isUpdating clears every cell of the range to
                            // null, and no sample is read.
                            if( this.isUpdating ) {
                                for( r = 1; r <= checkingRange.RowCount; r++ ) {
                                    for( c = 1; c <= checkingRange.ColumnCount; c++ ) {
                                        // Cells are addressed as (Row + r - 1, Column + c - 1). A
                                        // block at Row 10, Column 2 with 3 rows and 4 columns
                                        // therefore covers rows 10 to 12 and columns 2 to 5.
                                        currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, Convert.ToInt32( checkingRange.Column + c ) - 1];
                                        currentCell.Border = null;
                                    }
                                }
                            }
                            else {
                                // Outside isUpdating, the four corner samples are read once per
                                // range and compared before any cell is written.
                                ComplexBorder holdTopLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;
                                ComplexBorder holdTopRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;
                                ComplexBorder holdBottomLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;
                                ComplexBorder holdBottomRight = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 4].Border;

                                // Each Matched flag says whether a line is the same on both
                                // preview cells that share it, compared through the side type's
                                // Equals. MatchedTop compares the Top of both top samples, and
                                // MatchedBottom the Bottom of both bottom samples. Any null sample
                                // involved makes the flag false.
                                bool MatchedTop = holdTopLeft != null && holdTopRight != null && holdTopLeft.Top.Equals( holdTopRight.Top );
                                bool MatchedBottom = holdBottomLeft != null && holdBottomRight != null && holdBottomLeft.Bottom.Equals( holdBottomRight.Bottom );
                                // MatchedLeft and MatchedRight do the same for the Left of both
                                // left samples and the Right of both right samples.
                                bool MatchedLeft = holdTopLeft != null && holdBottomLeft != null && holdTopLeft.Left.Equals( holdBottomLeft.Left );
                                bool MatchedRight = holdTopRight != null && holdBottomRight != null && holdTopRight.Right.Equals( holdBottomRight.Right );
                                // MatchedInnerCol needs all four samples and checks both halves of
                                // the preview's inner vertical line: top-left Right against
                                // bottom-left Right, and top-right Left against bottom-right Left.
                                // MatchedInnerRow does the same for the inner horizontal line,
                                // comparing the top samples' Bottom and the bottom samples' Top.
                                bool MatchedInnerCol = holdTopLeft != null && holdBottomLeft != null && holdTopRight != null && holdBottomRight != null && holdTopLeft.Right.Equals( holdBottomLeft.Right ) && holdTopRight.Left.Equals( holdBottomRight.Left );
                                bool MatchedInnerRow = holdTopLeft != null && holdTopRight != null && holdBottomLeft != null && holdBottomRight != null && holdTopLeft.Bottom.Equals( holdTopRight.Bottom ) && holdBottomLeft.Top.Equals( holdBottomRight.Top );


                                // The else-if chain below sorts every cell into one of nine
                                // positions. Its order matters, because the corner tests come
                                // before edge tests that would also match the corners. This case
                                // always has at least two rows and two columns, so each cell
                                // matches exactly one position.
                                for( r = 1; r <= checkingRange.RowCount; r++ ) {
                                    for( c = 1; c <= checkingRange.ColumnCount; c++ ) {
                                        if( r == 1 && c == 1 ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, checkingRange.Column];

                                            // Top-left corner: the base is the [2,2] sample. A
                                            // null sample skips the merge and clears the cell.
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    // When merging with an existing ComplexBorder, each
                                                    // side takes the sample's side only where its
                                                    // Matched flag holds; otherwise the cell keeps its
                                                    // own side. This corner's Left and Top are outer
                                                    // lines (MatchedLeft, MatchedTop), and its Right and
                                                    // Bottom are inner lines (MatchedInnerCol,
                                                    // MatchedInnerRow). Diagonals always come from the
                                                    // sample. For example, if only the two top samples
                                                    // agree, only Top changes.
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedTop ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    // With no current border, or an EmptyBorder,
                                                    // unmatched sides become null instead of the cell's
                                                    // own. A current border of any other type fails both
                                                    // tests, so the sample is assigned without merging.
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : null,
                                                        MatchedTop ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }

                                            currentCell.Border = newBorder;
                                        }
                                        else if( r == 1 && c == checkingRange.ColumnCount ) {
                                            // Top-right corner, at column Column + ColumnCount -
                                            // 1, based on the [2,4] sample. Its Left is an inner
                                            // line and its Right an outer one, so the flags swap
                                            // compared with the top-left corner.
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;

                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedTop ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedRight ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedTop ? newBorder.Top : null,
                                                        MatchedRight ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }

                                            currentCell.Border = newBorder;
                                        }
                                        else if( r == 1 && c < checkingRange.ColumnCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[checkingRange.Row, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            // Top edge between the corners: the base is [2,2] with
                                            // Left set to None. Outside isUpdating a null [2,2] is
                                            // replaced, so the base is never null and the merge
                                            // below always runs.
                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Top,
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    // A top-edge cell uses MatchedInnerCol for both Left
                                                    // and Right, since both of its vertical sides lie
                                                    // between columns. It uses MatchedTop for Top and
                                                    // MatchedInnerRow for Bottom. A matched Left
                                                    // therefore becomes the None side from the base.
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedTop ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedTop ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( c == 1 && r == checkingRange.RowCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, checkingRange.Column];

                                            // Bottom-left corner, based on the [4,2] sample. Its
                                            // Left and Bottom are outer lines, and its Top and
                                            // Right are inner ones.
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;

                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedBottom ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedBottom ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }

                                            currentCell.Border = newBorder;
                                        }
                                        else if( c == checkingRange.ColumnCount && r == checkingRange.RowCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            // Bottom-right corner, based on [4,4]. Its Right and
                                            // Bottom are outer lines, and its Left and Top are
                                            // inner ones.
                                            newBorder = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 4].Border;

                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedRight ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedBottom ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedRight ? newBorder.Right : null,
                                                        MatchedBottom ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }

                                            currentCell.Border = newBorder;
                                        }
                                        else if( c == 1 && r < checkingRange.RowCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, checkingRange.Column];

                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                // Left edge between the corners: the base is [2,2]
                                                // with Top set to None, keeping its Left, Right and
                                                // Bottom.
                                                newBorder = new ComplexBorder(
                                                    holdLeft.Left,
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    // Only Left is an outer line here, decided by
                                                    // MatchedLeft. Top and Bottom both use
                                                    // MatchedInnerRow, and Right uses MatchedInnerCol.
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedLeft ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( c == checkingRange.ColumnCount && r < checkingRange.RowCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 4].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                // Right edge between the corners: the base is the
                                                // top-right sample [2,4] with Left and Top set to
                                                // None.
                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    // Right follows MatchedRight, and the other three
                                                    // sides are inner lines.
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedRight ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedRight ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( r == checkingRange.RowCount && c < checkingRange.ColumnCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[4, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                // Bottom edge between the corners: the base is [4,2]
                                                // with Left and Top set to None.
                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    // Bottom follows MatchedBottom, and Left, Top and
                                                    // Right are inner lines.
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedBottom ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedBottom ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                        else if( r < checkingRange.RowCount && c < checkingRange.ColumnCount ) {
                                            currentCell = this.borderSheetView.ActiveSheet.Cells[Convert.ToInt32( checkingRange.Row + r ) - 1, Convert.ToInt32( checkingRange.Column + c ) - 1];

                                            holdLeft = (ComplexBorder)SpreadView.ActiveSheet.Cells[2, 2].Border;

                                            if( this.isUpdating ) {
                                                newBorder = holdLeft;
                                            }
                                            else {
                                                if( holdLeft == null ) {
                                                    holdLeft = new ComplexBorder( new ComplexBorderSide( ComplexBorderSideStyle.None ) );
                                                }

                                                // Interior cells: the base is [2,2] with Left and
                                                // Top set to None, so only its Right and Bottom
                                                // carry over, and the two inner flags decide all
                                                // four sides. In a 3 by 4 block, for example, the
                                                // cells at r 2 with c 2 or 3 land here.
                                                newBorder = new ComplexBorder(
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    new ComplexBorderSide( ComplexBorderSideStyle.None ),
                                                    holdLeft.Right,
                                                    holdLeft.Bottom,
                                                    holdLeft.Diagonal,
                                                    holdLeft.DiagonalUp,
                                                    holdLeft.DiagonalDown );
                                            }
                                            if( newBorder != null ) {
                                                if( currentCell.Border is ComplexBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : ( (ComplexBorder)currentCell.Border ).Left,
                                                        MatchedInnerRow ? newBorder.Top : ( (ComplexBorder)currentCell.Border ).Top,
                                                        MatchedInnerCol ? newBorder.Right : ( (ComplexBorder)currentCell.Border ).Right,
                                                        MatchedInnerRow ? newBorder.Bottom : ( (ComplexBorder)currentCell.Border ).Bottom,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                                else if( currentCell.Border == null || currentCell.Border is EmptyBorder ) {
                                                    newBorder = new ComplexBorder(
                                                        MatchedInnerCol ? newBorder.Left : null,
                                                        MatchedInnerRow ? newBorder.Top : null,
                                                        MatchedInnerCol ? newBorder.Right : null,
                                                        MatchedInnerRow ? newBorder.Bottom : null,
                                                        newBorder.Diagonal,
                                                        newBorder.DiagonalUp,
                                                        newBorder.DiagonalDown );
                                                }
                                            }
                                            currentCell.Border = newBorder;
                                        }
                                    }
                                }

                                // When all four outer pairs match and the three extra comparisons
                                // hold, every outer side equals the top-left Left. MatchedLeft and
                                // the first comparison tie that Left to the bottom-left Bottom.
                                // MatchedBottom and the second comparison carry it to the right
                                // sides, and MatchedRight, the third comparison and MatchedTop
                                // bring in both tops. All four samples are non-null whenever these
                                // flags are true.
                                if(
                                    MatchedLeft &&
                                    MatchedRight &&
                                    MatchedTop &&
                                    MatchedBottom &&
                                    holdTopLeft.Left.Equals( holdBottomLeft.Bottom ) &&
                                    holdBottomLeft.Bottom.Equals( holdBottomRight.Right ) &&
                                    holdTopRight.Right.Equals( holdTopLeft.Top ) ) {

                                    // After the per-cell pass, the range gets one uniform outline
                                    // that uses the top-left Left on all four sides, along with
                                    // the top-left sample's diagonals.
                                    this.borderSheetView.ActiveSheet.SetOutlineBorder(
                                        checkingRange,
                                        new ComplexBorder(
                                            holdTopLeft.Left,
                                            holdTopLeft.Left,
                                            holdTopLeft.Left,
                                            holdTopLeft.Left,
                                            holdTopLeft.Diagonal,
                                            holdTopLeft.DiagonalUp,
                                            holdTopLeft.DiagonalDown )
                                    );
                                }
                            }
                            break;
                        case BorderPattern._entireSheet:
                            // For the whole sheet, the [2,2] sample becomes the border of the
                            // sheet's DefaultStyle, and no individual cell is visited.
                            this.borderSheetView.ActiveSheet.DefaultStyle.Border = SpreadView.ActiveSheet.Cells[2, 2].Border;

                            break;
                    }
                }
                // Ends the sample path, so the custom border code below never runs in the same
                // call.
                return;
            }
            // These counters serve the per-column, per-row and per-cell loops below. row also
            // serves as the column index in the column loop.
            int row = 0;
            int col = 0;
            IBorder peer = null;

            #region Set Border Boilerplate
            // The custom border is applied as a single object, unchanged, to every target below.
            peer = this.borderPreview.CustomBorder;
            // ShowFrame is checked first, so when both it and ShowInnerLines are set, only the
            // outline is drawn.
            if( this.borderPreview.ShowFrame ) {
                // The range comes from the single stored selection: Row, Column, RowCount and
                // ColumnCount are taken from selectedRow, selectedColumn, rowCount and
                // columnCount.
                var range = new FarPoint.Win.Spread.Model.CellRange( this.selectedRow, this.selectedColumn, this.rowCount, this.columnCount );
                this.borderSheetView.ActiveSheet.SetOutlineBorder( range, peer );
            }
            else if( this.borderPreview.ShowInnerLines ) {
                var range = new FarPoint.Win.Spread.Model.CellRange( this.selectedRow, this.selectedColumn, this.rowCount, this.columnCount );
                // With ShowInnerLines, the border is applied to the lines inside the same range
                // through SetInsideBorder.
                this.borderSheetView.ActiveSheet.SetInsideBorder( range, peer );
            }
            else if( this.selectedRow == -1 ) {
                // The current selection must be column(s).
                row = this.selectedColumn;
                // Each column from selectedColumn through selectedColumn + columnCount - 1 gets
                // the border. For example, selectedColumn 2 with columnCount 3 writes columns 2, 3
                // and 4.
                for( ; row <= this.selectedColumn + this.columnCount - 1; row++ ) {
                    this.borderSheetView.ActiveSheet.Columns[row].Border = peer;
                }
            }
            else if( this.selectedColumn == -1 ) {
                // The current selection must be row(s).
                row = this.selectedRow;
                // Each row from selectedRow through selectedRow + rowCount - 1 gets the border,
                // following the same pattern as the column loop.
                for( ; row <= this.selectedRow + this.rowCount - 1; row++ ) {
                    this.borderSheetView.ActiveSheet.Rows[row].Border = peer;
                }
            }
            else {
                // The current selection must be cell(s).
                row = this.selectedRow;
                // Every cell of the rectangle gets the same border, row by row. A rowCount or
                // columnCount of 0 or less runs no iterations.
                for( ; row <= this.selectedRow + this.rowCount - 1; row++ ) {
                    col = this.selectedColumn;
                    for( ; col <= this.selectedColumn + this.columnCount - 1; col++ ) {
                        this.borderSheetView.ActiveSheet.Cells[row, col].Border = peer;
                    }
                }
            }
            #endregion
        }
}
