/*
 * Wraps a SharpCells Range given by a start row and column plus row and column counts on an
 * ExcelWorksheet, and is where report styling is written to and read back from those cells. The
 * constructor turns the counts into inclusive end indexes once, and every later call acts on that
 * same Range object. Most style setters compare with the current value and write only on change.
 * Merging keeps a local flag that Merge, UnMerge and ReMerge consult. Images and lines are handed
 * to the owning worksheet with this range's bounds.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.SharpCells;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
    /// <summary>
    ///     Wrapper for the <see cref="Range" /> from SharpCells.
    /// </summary>
    internal class ExcelRange : IExcelRange
    {
        /// <summary>
        /// Tracks whether this wrapper merged the cells: set by Merge and ReMerge, cleared by
        /// UnMerge, and never read back from the sheet.
        /// </summary>
        private bool _merged;

        private readonly int _startRowNumber;
        private readonly int _rowCount;
        private readonly int _startColumnNumber;
        private readonly int _columnCount;
        private readonly ExcelWorksheet _worksheet;

        private readonly Range _rangeImpl;

        public ExcelRange(int startRowNumber, int rowCount, int startColumnNumber, int columnCount, ExcelWorksheet worksheet)
        {
            _startRowNumber = startRowNumber;
            _rowCount = rowCount;
            _startColumnNumber = startColumnNumber;
            _columnCount = columnCount;
            _worksheet = worksheet;

            // Ends are inclusive: start row 3 with 2 rows covers rows 3 to 4, and a count of 0
            // gives an end one below the start.
            _rangeImpl = new Range(_worksheet.WorksheetData, _startRowNumber, _startRowNumber + _rowCount - 1,
                _startColumnNumber, _startColumnNumber + _columnCount - 1);
        }

        public int Count => _rangeImpl.Count;

        public bool IsEmpty()
        {
            // A start row of -1 or a zero count marks a range with no cells, and the merge methods
            // return early for it.
            return _startRowNumber == -1 || _rowCount == 0 || _columnCount == 0;
        }

        public object SetImage(byte[] imageData, Color bgColor, bool autoSize = true)
        {
            // A transparent color leaves the existing fill. The value is cleared before the
            // worksheet anchors the image over the same bounds, and the created shape is returned.
            SetBackgroundColor(bgColor);
            _rangeImpl.Value = null;
            var shape = _worksheet.AddImage(imageData, StartRowNumber, StartColumnNumber, EndRowNumber, EndColumnNumber, autoSize);

            return shape;
        }

        public void AddHyperlink(string address, string textToDisplay)
        {
            // The address is passed as both the second and the fourth argument, with an empty
            // string between them, and the link covers the whole range.
            _worksheet.Hyperlinks.Add(_rangeImpl.impl, address, string.Empty, address, textToDisplay, false);
        }

        public void SetLine(Color color, int lineStyle, int lineCap, float lineWidth, bool flip, int compoundStyle)
        {
            // Setting the font color first gives the range a palette entry. Its index, minus one,
            // is passed to the worksheet as the line color.
            SetFont(new ExcelFontInfo {Color = color});
            _worksheet.AddLine(_rangeImpl.Font.ColorIndex - 1, lineStyle, lineCap, lineWidth, flip, StartRowNumber,
                StartColumnNumber, EndRowNumber, EndColumnNumber, compoundStyle);
        }

        public int StartRowNumber => _startRowNumber;

        public int RowCount => _rowCount;

        /// <summary>
        /// Inclusive, matching the bounds given to the SharpCells Range in the constructor.
        /// </summary>
        public int EndRowNumber => _startRowNumber + _rowCount - 1;

        public int StartColumnNumber => _startColumnNumber;

        public int ColumnCount => _columnCount;

        public int EndColumnNumber => _startColumnNumber + _columnCount - 1;

        public string NumberFormat => _rangeImpl.NumberFormat;

        /// <summary>
        /// A custom format is applied by .NET formatting in the current culture rather than by
        /// SharpCells: format 0.00 with value 3.14159 gives 3.14. Empty or General formats fall
        /// back to the Range's own text.
        /// </summary>
        public string Text => HasNumberFormat() ? string.Format(CultureInfo.CurrentCulture, "{0:" + NumberFormat + "}", Value) : _rangeImpl.Text;

        public object Value => _rangeImpl.Value;

        private bool HasNumberFormat()
        {
            var numberFormat = NumberFormat;
            return !string.IsNullOrEmpty(numberFormat) && !numberFormat.Equals("General");
        }

        public void Merge()
        {
            // Single cells, already merged ranges and empty ranges are left unchanged, so calling
            // Merge twice merges only once.
            if (Count <= 1 || _merged || IsEmpty())
            {
                return;
            }

            _merged = true;
            _rangeImpl.Merge();

            // With several rows, each column takes its top cell's style; with several columns,
            // each row then takes its leftmost cell's style. In a 2x2 block with top cells A and
            // B, the first pass gives columns A,A and B,B, and the second gives both rows A, so
            // the whole block ends with the top-left style.
            if (_rangeImpl.Rows.Count > 1)
            {
                MergeStyles(_rangeImpl, false);
            }

            if (_rangeImpl.Columns.Count > 1)
            {
                MergeStyles(_rangeImpl, true);
            }
        }

        public void UnMerge()
        {
            if (!_merged || IsEmpty())
            {
                return;
            }

            _merged = false;
            // Unmerge and RemoveStyle run only for multi-cell ranges, but the flag is cleared
            // either way.
            if (_rangeImpl.Count > 1)
            {
                _rangeImpl.Unmerge();
                _rangeImpl.RemoveStyle();
            }
        }

        public void ReMerge()
        {
            if (IsEmpty())
            {
                return;
            }

            // ReMerge always ends merged and undoes an earlier merge first. Unlike Merge, it does
            // not skip single cells and runs only the column pass of MergeStyles.
            if (_merged && _rangeImpl.Count > 1)
            {
                _rangeImpl.Unmerge();
            }

            _merged = true;
            _rangeImpl.Merge();
            MergeStyles(_rangeImpl, false);
        }

        public bool Merged => _merged;

        public void Clear()
        {
            _rangeImpl.Clear();
        }

        /// <summary>
        /// When directionRight is true, each row's first cell style is copied across that row; when
        /// false, each column's first cell style is copied down that column. The inner loop reads
        /// only the first cell and then breaks.
        /// </summary>
        private static void MergeStyles(Range range, bool directionRight)
        {
            if (directionRight)
            {
                foreach (Range row in range.Rows)
                {
                    foreach (Range cell in row.Cells)
                    {
                        row.CopyStyle(cell);
                        break;
                    }
                }
            }
            else
            {
                foreach (Range column in range.Columns)
                {
                    foreach (Range cell in column.Cells)
                    {
                        column.CopyStyle(cell);
                        break;
                    }
                }
            }
        }

        public IDelayedContext GetDelayedContext()
        {
            return new DelayedContext(_rangeImpl);
        }

        public void SetValue(object value)
        {
            _rangeImpl.Value = value;
        }

        public void SetNumberFormat(string format)
        {
            // Writes only when the format differs, as the setters below also do, so an unchanged
            // property is not reassigned.
            if (format != _rangeImpl.NumberFormat)
            {
                _rangeImpl.NumberFormat = format;
            }
        }

        public void SetIndentLevel(int indentLevel)
        {
            if (indentLevel != _rangeImpl.IndentLevel)
            {
                _rangeImpl.IndentLevel = indentLevel;
            }
        }

        public void SetFont(ExcelFontInfo fontInfo)
        {
            var currentFont = _rangeImpl.Font;
            // Colors are compared by ARGB value, so a named color and an ARGB color with the same
            // value count as equal and cause no write.
            if (fontInfo.Color.ToArgb() != currentFont.Color.ToArgb())
            {
                currentFont.Color = fontInfo.Color;
            }

            // FontStyle holds the font name that is written to Name.
            if (fontInfo.FontStyle != currentFont.Name)
            {
                currentFont.Name = fontInfo.FontStyle;
            }

            if (fontInfo.Size != currentFont.Size)
            {
                currentFont.Size = fontInfo.Size;
            }

            if (fontInfo.Italic != currentFont.Italic)
            {
                currentFont.Italic = fontInfo.Italic;
            }

            if (fontInfo.Bold != currentFont.Bold)
            {
                currentFont.Bold = fontInfo.Bold;
            }

            // Double underline takes precedence when both flags are set.
            var underlineStyle = fontInfo.DoubleUnderline ? UnderlineStyle.Double : (fontInfo.Underline ? UnderlineStyle.Single : UnderlineStyle.None);
            if (underlineStyle != currentFont.Underline)
            {
                currentFont.Underline = underlineStyle;
            }

            if (fontInfo.Strikethrough != currentFont.Strikethrough)
            {
                currentFont.Strikethrough = fontInfo.Strikethrough;
            }
        }

        public void SetBackgroundColor(Color color)
        {
            // Color equality also compares the color's name, so only Color.Transparent itself
            // skips the write; an ARGB color with zero alpha is still written.
            if (color == Color.Transparent)
            {
                return;
            }
            _rangeImpl.Interior.Color = color;
        }

        Color IExcelRange.BackGroundColor => _rangeImpl.Interior.Color;

        Color IExcelRange.Color => _rangeImpl.Font.Color;

        /// <summary>
        /// Palette index of the font color, which SetLine reads right after setting that color.
        /// </summary>
        internal int ColorIndex => _rangeImpl.Font.ColorIndex;

        public void SetOrientation(int angle)
        {
            _rangeImpl.Orientation = angle;
        }

        public string FontName => _rangeImpl.Font.Name;
        public double FontSize => _rangeImpl.Font.Size;

        public void SetBorders(IReadOnlyDictionary<Common.BorderIndex, Border> borders)
        {
            // Each entry is written by ExcelStyleConverter, and sides missing from the dictionary
            // keep their current border.
            foreach (var border in borders)
            {
                ExcelStyleConverter.SetBorder(_rangeImpl, border.Key, border.Value);
            }
        }

        public ICellBorder GetBorder(BordersIndex index)
        {
            return _rangeImpl.Borders[index];
        }

        bool IExcelRange.WrapText => (bool) _rangeImpl.WrapText;

        bool IExcelRange.Bold => (bool) _rangeImpl.Font.Bold;

        bool IExcelRange.SingleUnderline => Underline == UnderlineStyle.Single;

        bool IExcelRange.DoubleUnderline => Underline == UnderlineStyle.Double;

        private UnderlineStyle Underline => _rangeImpl.Font.Underline;

        bool IExcelRange.LineThrough => (bool) _rangeImpl.Font.Strikethrough;

        public HAlign HorizontalAlignment => _rangeImpl.HorizontalAlignment;

        public VAlign VerticalAlignment => _rangeImpl.VerticalAlignment;

        int IExcelRange.Orientation => (int) _rangeImpl.Orientation;

        public void SetHorizontalAlignment(Common.CellHorizontalAlign align)
        {
            // The report alignment is mapped to the SharpCells value before the comparison.
            var resolvedAlign = StyleTransformer.ResolveHAlign(align);
            if (resolvedAlign != _rangeImpl.HorizontalAlignment)
            {
                _rangeImpl.HorizontalAlignment = resolvedAlign;
            }
        }

        public void SetVerticalAlignment(Common.CellVerticalAlign align)
        {
            var resolvedAlign = StyleTransformer.ResolveVAlign(align);
            if (resolvedAlign != _rangeImpl.VerticalAlignment)
            {
                _rangeImpl.VerticalAlignment = resolvedAlign;
            }
        }

        public void SetWrapText(bool wrap)
        {
            if (_rangeImpl.WrapText != wrap)
            {
                _rangeImpl.WrapText = wrap;
            }
        }

        public override string ToString()
        {
            // Strips the $ signs, so an absolute reference such as $A$1:$B$2 reads A1:B2.
            return _rangeImpl.impl.CellReference.ToString().Replace("$", "");
        }

        public void SetDirection(string direction)
        {
            // The direction string is resolved by StyleTransformer and written without a
            // comparison.
            _rangeImpl.Direction = StyleTransformer.ResolveDirection(direction);
        }

        public ReadingOrder Direction => _rangeImpl.Direction;
    }
}
