/*
 * Wraps one position on a SharpCells worksheet so the generator can read and change its value,
 * font, fill, indent, number format and formula state by row and column. Every member looks the
 * cell up again through the worksheet's Cells indexer with the stored row and column, so the
 * wrapper keeps no cell state of its own and sees later changes to the sheet. The font, fill and
 * indent members go through MergeArea, so a merged block is read and formatted as a whole. Value,
 * number format, background colour reading, borders and row height use the single cell instead.
 * The project worksheet passed in is only carried into cells made by Copy and ranges made by
 * ToRange.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Excel.Cells;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator
{
    internal class Cell
    {
        /// <summary>
        /// Project-level worksheet, distinct from the SharpCells one; it is never read here, only
        /// handed on to new Cell and Range objects.
        /// </summary>
        private readonly Worksheet _generatedWorksheet;

        private readonly GrapeCity.SharpCells.Worksheet _worksheet;

        /// <summary>
        /// Used as is with the Cells indexer, while Copy passes this value minus one to CopyCell,
        /// so the two APIs count positions one apart.
        /// </summary>
        private readonly int _rowNumber;

        private readonly int _columnNumber;

        internal const string GeneralNumberFormat = "General";

        internal Cell(GrapeCity.SharpCells.Range range, Worksheet generatedWorksheet)
        {
            // Only the range's worksheet, row and column are kept, not the range itself, so later
            // changes to the range object do not move this cell.
            this._worksheet = range.Worksheet;
            this._rowNumber = range.Row;
            this._columnNumber = range.Column;
            this._generatedWorksheet = generatedWorksheet;
        }

        internal Cell(GrapeCity.SharpCells.Worksheet worksheet, int rowIndex, int columnIndex, Worksheet generatedWorksheet)
        {
            this._rowNumber = rowIndex;
            this._columnNumber = columnIndex;
            this._worksheet = worksheet;
            this._worksheet = worksheet;
            this._generatedWorksheet = generatedWorksheet;
        }

        internal string Text
        {
            get
            {
                // A number format is a spreadsheet format code, not a .NET one, so the cell's own
                // text is returned whatever its format; callers only look for item markers in it.
                return this._worksheet.Cells[RowNumber, ColumnNumber].Text;
            }
        }

        internal object Value
        {
            get
            {
                // Raw stored value, unlike Text, which is the displayed string.
                return this._worksheet.Cells[RowNumber, ColumnNumber].Value;
            }
        }

        internal void SetValue(object value)
        {
            // Writes the single cell, not its MergeArea as the formatting setters do.
            this._worksheet.Cells[RowNumber, ColumnNumber].Value = value;
        }

        internal void SetColor(Color color)
        {
            // Setting through MergeArea colours every cell of a merged block, not only this one.
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Color = color;
        }

        internal void SetBackgroundColor(Color color)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Interior.Color = color;
        }

        internal void SetFontName(string fontName)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Name = fontName;
        }

        internal string FontName
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Name;
            }
        }

        internal void SetFontSize(double fontSize)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Size = fontSize;
        }

        internal double FontSize
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Size;
            }
        }

        internal void SetItalic(bool italic)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Italic = italic;
        }

        internal bool Italic
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Italic;
            }
        }

        internal void SetBold(bool bold)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Bold = bold;
        }

        internal bool Bold
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Bold;
            }
        }

        internal void SetUnderline(bool underline)
        {
            // Only true changes the font; passing false leaves any underline already set in place.
            if (underline)
            {
                this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Underline = UnderlineStyle.Single;
            }
        }

        internal UnderlineStyle Underline
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Underline;
            }
        }

        internal void SetStrikethrough(bool strikethrough)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Strikethrough = strikethrough;
        }

        internal bool Strikethrough
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.Font.Strikethrough;
            }
        }

        internal void SetIndentLevel(int level)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.IndentLevel = level;
        }

        internal int IndentLevel
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].MergeArea.IndentLevel;
            }
        }

        internal Cell Copy(int offsetRow, int offsetColumn, bool doMove)
        {
            // Example: a cell at row 3, column 2 with Copy(2, 0, false) gives a new cell at row 5,
            // column 2, and CopyCell receives 2, 1, 4, 1.
            var cell = new Cell(this._worksheet, this._rowNumber + offsetRow, this._columnNumber + offsetColumn, this._generatedWorksheet);
            // The new Cell is built before the copy, and doMove goes unchanged to CopyCell.
            this._worksheet.CopyCell(RowNumber - 1, ColumnNumber - 1, cell.RowNumber - 1, cell.ColumnNumber - 1, doMove);
            return cell;
        }

        internal bool HasImage()
        {
            // Returns on the first matching shape and skips null entries. The row and column must
            // be at least the first bound and one below the last. Example: with FirstRow 2 and
            // LastRow 4, rows 2 and 3 match but row 4 does not.
            foreach (var shape in this._worksheet.Shapes)
            {
                if (shape != null)
                {
                    if (RowNumber >= shape.FirstRow
                        && RowNumber + 1 <= shape.LastRow
                        && ColumnNumber >= shape.FirstColumn
                        && ColumnNumber + 1 <= shape.LastColumn)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Return an image if contains a shape
        /// </summary>
        /// <returns></returns>
        internal GrapeCity.SharpCells.Shape GetImage()
        {
            // Uses the same bounds test as HasImage, so the two methods agree; the first match in
            // Shapes order wins.
            foreach (var shape in this._worksheet.Shapes)
            {
                if (shape != null)
                {
                    if (RowNumber >= shape.FirstRow
                        && RowNumber + 1 <= shape.LastRow
                        && ColumnNumber >= shape.FirstColumn
                        && ColumnNumber + 1 <= shape.LastColumn)
                    {
                        return shape;
                    }
                }
            }
            return null;
        }

        internal int RowNumber
        {
            get
            {
                return this._rowNumber;
            }
        }

        internal int ColumnNumber
        {
            get
            {
                return this._columnNumber;
            }
        }

        internal double RowHeight
        {
            get
            {
                // This is the only member that guards a null worksheet; it returns 0 instead of
                // throwing.
                if(this._worksheet == null)
                    return default(double);

                return this._worksheet.Cells[RowNumber, ColumnNumber].RowHeight;
            }
        }

        internal Color BackgroundColor
        {
            get
            {
                // Reads the cell's own Interior, while SetBackgroundColor writes the MergeArea's.
                return this._worksheet.Cells[RowNumber, ColumnNumber].Interior.Color;
            }
        }

        internal Borders Borders
        {
            get
            {
                return this._worksheet.Cells[RowNumber, ColumnNumber].Borders;
            }
        }

        internal Range ToRange()
        {
            // Each call builds a new Range from this cell's row and column, each followed by 1,
            // plus an empty string and both worksheets.
            return new Range(this._rowNumber, 1, this._columnNumber, 1, this._worksheet, string.Empty, this._generatedWorksheet);
        }

        #region .Number

        internal string NumberFormat
        {
            get
            {
                // Returns a spreadsheet format code read from the single cell, not the merge area.
                return this._worksheet.Cells[RowNumber, ColumnNumber].NumberFormat;
            }
        }

        internal void SetNumberFormat(string format)
        {
            this._worksheet.Cells[RowNumber, ColumnNumber].NumberFormat = format;
        }
        #endregion

        #region .Formula

        internal bool HasFormula()
        {
            try
            {
                // A null or empty formula string means plain content.
                var formula = this._worksheet.Cells[RowNumber, ColumnNumber].Formula;
                if (!string.IsNullOrEmpty(formula))
                {
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
                // When reading Formula throws InvalidOperationException, the cell still counts as
                // having a formula, so only a readable empty formula gives false.
                return true;
            }

            return false;
        }

        #endregion

        #region .Address

        internal string Address
        {
            get
            {
                // Asks for an A1-style reference with all three flags false.
                return this._worksheet.Cells[RowNumber, ColumnNumber].Address(false, false, ReferenceStyle.A1, false);
            }
        }
        #endregion
    }
}
