/*
 * Works out the pixel sizes of a sheet's columns and rows. For rows marked auto-size, it measures
 * cell text with GDI+ and keeps the result per row. CalculateEndIndexAndOffset uses these sizes to
 * turn an image's pixel extent from a start cell and offset into an end cell index and an offset
 * within that cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder
{
    internal sealed class SheetLayout
    {
        // Refer to https://docs.microsoft.com/en-us/dotnet/api/documentformat.openxml.spreadsheet.row
        internal const float DefaultXlRowHeightInches = 0.17708F;
        /// <summary>
        /// Converts the default height through Excel height units into pixels, truncating the
        /// fraction.
        /// </summary>
        internal static readonly int DefaultRowHeightInPixel = (int)SpreadUtility.RowHeightToPixel(SpreadUtility.InchesToExcelHeight(DefaultXlRowHeightInches));

        private readonly DDSheet _sheet;
        /// <summary>
        /// Auto-size row heights in pixels, keyed by row index. An entry is added the first time a
        /// row is measured, and later calls return it.
        /// </summary>
        private readonly IDictionary<int, int> _rowAutoHeights;

        public SheetLayout(DDSheet sheet)
        {
            this._sheet = sheet;
            this._rowAutoHeights = new Dictionary<int, int>();
        }

        public Int32 GetColumnWidthInPixel(int columnIndex)
        {
            // Converts the column's stored width into pixels using the owning book's
            // pixels-per-character value.
            return SpreadUtility.ColumnWidthToPixel(this._sheet.ColInfos.GetColumnWidth((Int16)columnIndex), this._sheet.ParentSheets.OwnerBook.PixelsPerChar);
        }

        public Int32 GetRowHeightInPixel(int rowIndex)
        {
            if (!this._sheet.GetRowAutoSize(rowIndex))
            {
                return (Int32)SpreadUtility.RowHeightToPixel(this._sheet.GetRowHeight(rowIndex));
            }

            Int32 rowHeightPixel;
            if (this._rowAutoHeights.TryGetValue(rowIndex, out rowHeightPixel))
            {
                return rowHeightPixel;
            }

            // A row with no stored cells gets the default height, and that value is not added to
            // the cache.
            BiffRow row = this._sheet.BiffRows[rowIndex, false];

            if (row == null)
            {
                return DefaultRowHeightInPixel;
            }

            rowHeightPixel = DefaultRowHeightInPixel;

            // A 1x1 bitmap exists only to supply a Graphics object for text measurement.
            using (Bitmap bitMap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitMap))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                foreach (CellBase cell in row.BiffCells)
                {
                    if (cell != null)
                    {
                        var column = cell.Column;
                        var ddCell = this._sheet.Cell(rowIndex, column);
                        if (IsCellMergedInRow(ddCell))
                        {
                            // Cells merged across rows are not considered
                            continue;
                        }

                        var cellHeight = this.GetCellHeight(ddCell, graphics);
                        // The row height is the largest cell height, but never less than the
                        // default.
                        rowHeightPixel = Math.Max(rowHeightPixel, cellHeight);
                    }
                }
            }

            this._rowAutoHeights.Add(rowIndex, rowHeightPixel);
            return rowHeightPixel;
        }

        private int GetCellHeight(Cells.DDCell ddCell, Graphics graphics)
        {
            using (var font = GetCellFont(ddCell))
            {
                var content = ddCell.GetValue() as string;
                // Measures one line of text when the value is not a string, wrapping is off, the
                // alignment is Fill, or the cell is merged across columns. Only wrapped string
                // content is measured against the column width.
                var needConsiderWidth = content == null
                                               || !ddCell.WrapText
                                               || ddCell.Alignment == HorzAlignments.Fill
                                               || IsCellMergedInColumn(ddCell);

                // A measuring delegate set on the book takes priority over GDI+ measurement.
                var measureString = ddCell.ParentSheet.ParentSheets.OwnerBook.MeasureString ?? graphics.MeasureString;
                if (needConsiderWidth)
                {
                    return GetCellHeightByFont(graphics, font, measureString);
                }

                // measure string
                var columnWidthPixel = this.GetColumnWidthInPixel(ddCell.Column);
                // Wraps the text to the column's pixel width, and the rounded-up height covers all
                // the wrapped lines.
                var size = measureString(content, font, columnWidthPixel);
                return (int)Math.Ceiling(size.Height);
            }
        }

        private static int GetCellHeightByFont(Graphics graphics, Font font, Func<string, Font, int, SizeF> measureString)
        {
            // Measures a single space with unlimited width to get the height of one line in this
            // font.
            return (int)Math.Ceiling(measureString(" ", font, Int32.MaxValue).Height);
        }

        /// <summary>
        /// Builds a new Font from the cell's formatting, and the caller disposes it. Every
        /// underline style other than None maps to a plain underline.
        /// </summary>
        internal static Font GetCellFont(Cells.DDCell ddCell)
        {
            var fontStyle = FontStyle.Regular;
            if (ddCell.FontBold)
            {
                fontStyle |= FontStyle.Bold;
            }

            if (ddCell.FontItalic)
            {
                fontStyle |= FontStyle.Italic;
            }

            if (ddCell.FontStrikeOut)
            {
                fontStyle |= FontStyle.Strikeout;
            }

            if (ddCell.FontUnderlineStyle != FontUnderlineStyles.None)
            {
                fontStyle |= FontStyle.Underline;
            }

            return new Font(ddCell.FontName, (float)ddCell.FontSize, fontStyle);
        }

        internal static bool IsCellMergedInRow(DDCell ddCell)
        {
            if (!ddCell.IsMerged)
                return false;
            var mergeArea = ddCell.MergeArea;
            return mergeArea.RowFrom != mergeArea.RowTo;
        }

        internal static bool IsCellMergedInColumn(DDCell ddCell)
        {
            if (!ddCell.IsMerged)
                return false;
            var mergeArea = ddCell.MergeArea;
            return mergeArea.ColumnFrom != mergeArea.ColumnTo;
        }

        /// <summary>
        /// The offsets are fractions of a cell: 256 units span a row's height and 1024 units span a
        /// column's width.
        /// </summary>
        internal static void CalculateEndIndexAndOffset(SheetLayout sheetLayout, Int32 startIndex, Int32 startOffset, Int32 imageSize, Boolean isRow, out Int32 endIndex, out Int32 endOffset)
        {
            Int32 unitSize = isRow ? 256 : 1024;

            Int32 restPixels = 0;
            endIndex = startIndex;
            Int32 indexSize;
            do
            {
                indexSize = isRow ? sheetLayout.GetRowHeightInPixel(endIndex) : sheetLayout.GetColumnWidthInPixel(endIndex);
                if (endIndex == startIndex)
                {
                    // Only the part of the start cell that lies past startOffset counts toward the
                    // image.
                    Int32 usedPixel = (Int32)(indexSize * ((Single)startOffset / unitSize));
                    restPixels = indexSize - usedPixel;
                }
                else
                {
                    restPixels += indexSize;
                }
                endIndex++;
            }
            while (restPixels < imageSize);
            endIndex--;
            // Continuing the example: endIndex steps back to the third column, and endOffset = 64
            // - (160 - 100) = 4 pixels, which scales to 4 / 64 * 1024 = 64 units.
            endOffset = indexSize - (restPixels - imageSize);
            endOffset = (Int32)(((Single)endOffset / indexSize) * unitSize);
        }
    }
}
