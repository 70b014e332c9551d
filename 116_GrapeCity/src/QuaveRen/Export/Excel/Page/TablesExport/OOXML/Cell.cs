/*
 * Streams worksheet rows and cells as OOXML through an OpenXmlWriter, reusing the row element,
 * cell element and cell value objects held in a shared WorkSheetContext instead of creating new
 * ones per cell. A Row writes its opening element when constructed, and Dispose pads the row to
 * full width and closes it. AddCell writes empty filler cells for skipped columns, records merges
 * and returns a Cell. That Cell's setters write the cell element and collect styles, shared
 * strings, hyperlinks and image placements into the context. The call order is: construct the Row,
 * call AddCell with rising column indices, make one Set call per returned Cell, then dispose the
 * Row.
 */
using System;
using System.Drawing;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.OOXML
{
    /// <summary>
    /// Short-lived handle over the shared context for one cell position. Each Set method writes the
    /// cell element, so only one of them should be called per cell.
    /// </summary>
    internal struct Cell : ICell
    {
        private readonly OpenXmlWriter _writer;
        private readonly WorkSheetContext _context;
        private readonly MergedRange _range;

        /// <summary>
        /// Creates new instance of the <see cref="Cell"/> struct.
        /// </summary>
        /// <param name="writer"><see cref="OpenXmlWriter"/> instance.</param>
        /// <param name="context"><see cref="WorkSheetContext"/> instance.</param>
        /// <param name="range">Cell range.</param>
        public Cell(OpenXmlWriter writer, WorkSheetContext context, MergedRange range)
        {
            _writer = writer;
            _context = context;
            _range = range;
            // The cell element is shared across cells, so the previous cell's style is cleared
            // here and does not carry over.
            _context.CellElement.StyleIndex = null;
        }

        public void SetStyle(CellStyle style)
        {
            // A style already seen reuses its index. A new style is numbered Count + 1, so with
            // three styles registered the next one gets 4, and this code never assigns 0.
            if (_context.CellStyles.TryGetValue(style, out int styleIndex))
            {
                _context.CellElement.StyleIndex = (uint)styleIndex;
                return;
            }

            styleIndex = _context.CellStyles.Count + 1;
            _context.CellStyles.Add(style, styleIndex);
            _context.CellElement.StyleIndex = (uint)styleIndex;
        }

        public void SetValue(object value, string contentValue, string hyperlink = null)
        {
            // Null, DBNull and any value whose ToString is empty become string.Empty and take the
            // shared-string path. The value only chooses the cell type, while string cells store
            // contentValue.
            if (value == null || value == DBNull.Value || value.ToString() == string.Empty)
                value = string.Empty;

            if (value is bool)
            {
                var flag = (bool)value;
                _context.CellElement.DataType = new EnumValue<CellValues>(CellValues.Boolean);
                // Booleans are stored as "1" or "0".
                _context.CellValue.Text = flag ? "1" : "0";
            }
            else if (value is int || value is uint || value is float || value is double || value is sbyte || value is byte
                || value is short || value is ushort || value is long || value is ulong || value is decimal)
            {
                _context.CellElement.DataType = new EnumValue<CellValues>(CellValues.Number);
                // The invariant culture keeps '.' as the decimal separator, so 1.5 is written as
                // "1.5" on every machine.
                _context.CellValue.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // Everything that is not a bool or a numeric primitive is written as a shared
                // string, including dates and empty values.
                SetStringValue(contentValue);
            }

            // Hyperlinks are recorded against the cell's full range, which may be a merged area.
            if (!string.IsNullOrEmpty(hyperlink))
                _context.Hyperlinks.Add(_range, hyperlink);

            // Writes the opening cell element, its value child and the closing tag.
            _writer.WriteStartElement(_context.CellElement);
            _writer.WriteElement(_context.CellValue);
            _writer.WriteEndElement();
        }

        private void SetStringValue(string contentValue)
        {
            _context.CellElement.DataType = new EnumValue<CellValues>(CellValues.SharedString);

            // The lookup yields null for text not seen yet. Otherwise it returns the stored index
            // string.
            var index = (string)_context.SharedStrings[contentValue];
            if (index != null)
            {
                _context.CellValue.Text = index;
                return;
            }

            // A new text gets the current count as its index: the first string gets "0" and the
            // second "1", and repeated text keeps its first index.
            index = _context.SharedStrings.Count.ToString(CultureInfo.InvariantCulture);
            _context.CellValue.Text = index;

            _context.SharedStrings[contentValue] = index;
        }

        public void SetImage(byte[] data, string mimeType, string hash, SizeF size, string hyperlink = null)
        {
            // An empty cell element is written first so the row keeps this column. The picture
            // itself is only recorded by hash against this range.
            SetEmpty();
            // Image bytes are stored once per hash, so later ranges with the same hash share one
            // entry.
            if (!_context.UniqueImages.ContainsKey(hash))
            {
                var partType = GetImageType(mimeType);
                // For an unsupported MIME type the method returns before recording a hyperlink or
                // range, leaving only the empty cell.
                if (partType == null)
                    return;
                _context.UniqueImages.Add(hash, new Tuple<byte[], PartTypeInfo, SizeF>(data, partType.Value, size));
            }

            if (!string.IsNullOrEmpty(hyperlink))
                _context.ImageHyperlinks.Add(_range, hyperlink);

            _context.ImageRanges.Add(_range, hash);
        }

        public void SetEmpty()
        {
            _writer.WriteElement(_context.CellElement);
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. EMF and WMF accept both the plain and "x-"
        /// forms, and any other type yields null.
        /// </summary>
        private static PartTypeInfo? GetImageType(string mimeType)
        {
            if (mimeType == "image/png")
                return ImagePartType.Png;
            if (mimeType == "image/jpeg")
                return ImagePartType.Jpeg;
            if (mimeType == "image/gif")
                return ImagePartType.Gif;
            if (mimeType == "image/bmp")
                return ImagePartType.Bmp;
            if (mimeType == "image/emf" || mimeType == "image/x-emf")
                return ImagePartType.Emf;
            if (mimeType == "image/wmf" || mimeType == "image/x-wmf")
                return ImagePartType.Wmf;
            if (mimeType == "image/tiff")
                return ImagePartType.Tiff;
            
            return null;
        }
    }

    /// <summary>
    /// Owns one row element: the constructor opens it and Dispose closes it, so the row must be
    /// disposed before the next row is started.
    /// </summary>
    internal class Row : IRow, IDisposable
    {
        /// <summary>
        /// Row limit of an Excel worksheet. AddCell uses it to clip row spans.
        /// </summary>
        private const int MaxRowsCount = 1_048_576;

        private readonly OpenXmlWriter _writer;
        private readonly int _rowIndex;
        private readonly WorkSheetContext _context;

        /// <summary>
        /// Zero-based index of the first column not yet written. It only moves forward.
        /// </summary>
        private int _nextColIndex;


        /// <summary>
        /// Initializes new row instance.
        /// </summary>
        public Row(OpenXmlWriter writer, float length, int rowIndex, WorkSheetContext context)
        {
            _writer = writer;
            _rowIndex = rowIndex;
            _context = context;
            // rowIndex is zero-based, while the row element's RowIndex is one-based.
            _context.RowElement.RowIndex = (uint)(rowIndex + 1);

            if (length > 0)
            {
                // The length is divided by 20 and rounded to two decimals, so 300 gives 15 and 250
                // gives 12.5.
                _context.RowElement.Height = Math.Round(length / 20f, 2);
                _context.RowElement.CustomHeight = true;
            }
            else
            {
                // Clears values left on the shared row element by the previous row.
                _context.RowElement.Height = null;
                _context.RowElement.CustomHeight = false;
            }

            _writer.WriteStartElement(_context.RowElement);
        }

        /// <summary>
        /// Creates cell with specified parameters.
        /// </summary>
        /// <param name="colIndex">Cell column index.</param>
        /// <param name="rowSpan">Cell row span.</param>
        /// <param name="colSpan">Cell column span.</param>
        /// <returns>Instance of the cell.</returns>
        public ICell AddCell(int colIndex, int rowSpan = 1, int colSpan = 1)
        {
            // Columns past the sheet width get no cell, and callers receive null.
            if (colIndex >= _context.Columns)
                return null;

            // Clips the span so it ends within the row limit, keeping one row spare when
            // OverflowRows is set. At _rowIndex 1,048,570 the span is at most 6, or 5 with
            // OverflowRows.
            rowSpan = Math.Min(MaxRowsCount - _rowIndex - (_context.OverflowRows ? 1 : 0), rowSpan);
            // Clips the span at the last column: with 10 columns, colIndex 8 and colSpan 5, the
            // span becomes 2.
            colSpan = Math.Min(_context.Columns - colIndex, colSpan);

            // Only spans larger than one cell are recorded as merges.
            if (rowSpan > 1 || colSpan > 1)
                _context.MergedRanges.Add(new MergedRange(_rowIndex, colIndex, rowSpan, colSpan));

            // Clears type and value so the filler cells below are written empty.
            _context.CellElement.DataType = null;
            _context.CellElement.CellValue = null;

            // GetReference is given the one-based row number.
            var rowIndex = _rowIndex + 1;

            // Writes empty cells for any skipped columns: with _nextColIndex 2 and colIndex 5,
            // columns 2, 3 and 4 are filled.
            if (_nextColIndex < colIndex)
            {
                for (int i = _nextColIndex; i < colIndex; i++)
                {
                    _context.CellElement.CellReference = _context.GetReference(i, rowIndex);
                    _writer.WriteElement(_context.CellElement);
                }
            }

            _nextColIndex = colIndex + 1;
            _context.CellElement.CellReference = _context.GetReference(colIndex, rowIndex);

            // The Cell constructor then resets the style on the shared element before any setter
            // runs.
            return new Cell(_writer, _context, new MergedRange(_rowIndex, colIndex, rowSpan, colSpan));
        }

        /// <inheritdoc cref="IDisposable.Dispose()"/>
        public void Dispose()
        {
            // Pads from the first unwritten column to the last one, so every row has full width.
            // With 4 columns and column 1 as the last cell added, columns 2 and 3 are written
            // empty.
            _context.CellElement.DataType = null;
            _context.CellElement.CellValue = null;

            var rowIndex = _rowIndex + 1;
            for (int i = _nextColIndex; i < _context.Columns; i++)
            {
                _context.CellElement.CellReference = _context.GetReference(i, rowIndex);
                _writer.WriteElement(_context.CellElement);
            }

            _writer.WriteEndElement();
        }
    }
}
