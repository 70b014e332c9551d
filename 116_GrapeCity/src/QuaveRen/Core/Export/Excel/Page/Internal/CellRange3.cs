/*
 * Describes a rectangular block of worksheet cells, held as 1-based start numbers plus counts, and
 * records the value, style, border, image, line and hyperlink settings applied to it. Setters
 * mostly fill a lazily created StyleInfo and a BorderFlagMap, and the workbook supplies shared
 * font, fill, number-format and border ids. Nothing reaches the cells' styles until ApplyStyles
 * runs, so it must follow the setters. Value, image, line and hyperlink calls go to the worksheet
 * at once. Worksheet cell lookups take 0-based indexes, hence the "- 1" on each of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class CellRange3 : IExcelRange
    {
        private readonly IWorksheet _worksheet;
        private readonly int _startRowNumber;
        private readonly int _rowCount;
        private readonly int _startColumnNumber;
        private readonly int _columnCount;
        private bool _isMerged;
        private BorderFlagMap _borderFlagMap;
        private StyleInfo _styleInfo;
        private CellVerticalAlign _verticalAlign = CellVerticalAlign.Bottom;
        private CellHorizontalAlign _horizontalAlign;
        private ReadingOrder _readingOrder = ReadingOrder.Undefined;
        private string _numberFormat;
        private object _value;

        /// <summary>
        /// Row and column numbers are 1-based; a start row of -1 or a zero count marks an empty
        /// range.
        /// </summary>
        public CellRange3(int startRowNumber, int rowCount, int startColumnNumber, int columnCount, IWorksheet worksheet)
        {
            _startRowNumber = startRowNumber;
            _rowCount = rowCount;
            _startColumnNumber = startColumnNumber;
            _columnCount = columnCount;
            _worksheet = worksheet;
        }

        public object Value
        {
            get => _value;
            private set => _value = value;
        }

        public IDelayedContext GetDelayedContext()
        {
            // The writer is bound to the top-left cell, which is where the range's value lives.
            return new CellValueWriter(_worksheet.GetOrCreateCell(_startRowNumber - 1, _startColumnNumber - 1), _worksheet);
        }

        public void SetValue(object value)
        {
            // Only the top-left cell receives the value, even for a multi-cell range.
            var cell = _worksheet.GetOrCreateCell(_startRowNumber - 1, _startColumnNumber - 1);
            cell.Value = value;
            cell.ShareString(_worksheet.Workbook.SharedStrings);
            Value = value;
        }

        public int StartRowNumber => _startRowNumber;
        public int RowCount => _rowCount;

        /// <summary>
        /// Inclusive end; for example, start 3 with 2 rows gives end row 4.
        /// </summary>
        private int EndRowNumber => _startRowNumber + _rowCount - 1;

        public int StartColumnNumber => _startColumnNumber;

        private int EndColumnNumber => _startColumnNumber + _columnCount - 1;

        public int ColumnCount => _columnCount;

        private int CellCount => _rowCount * _columnCount;

        private bool IsEmpty()
        {
            return _startRowNumber == -1 || _rowCount == 0 || _columnCount == 0;
        }

        /// <summary>
        /// Created on first use, so reading Style from any method turns _styleInfo non-null, which
        /// ApplyStyles and the read-only properties check.
        /// </summary>
        private StyleInfo Style => _styleInfo ?? (_styleInfo = new StyleInfo());

        public void Merge()
        {
            // A single cell, an empty range or a range already merged is skipped, so repeated
            // calls merge at most once.
            if (CellCount <= 1 || _isMerged || IsEmpty())
                return;
            _isMerged = true;
            // Merge, AddImage, AddLine and HyperLink get the 1-based numbers unchanged, unlike the
            // cell lookups.
            _worksheet.Merge(new CellRange2(StartRowNumber, StartColumnNumber, EndRowNumber, EndColumnNumber));
        }

        public void SetFont(FontInfo2 fontInfo)
        {
            Style.Font = _worksheet.Workbook.GetOrCreateFont(fontInfo);
        }

        public void SetVerticalAlignment(CellVerticalAlign align)
        {
            Style.VerticalAlignment = align.ToOpenXml();
            _verticalAlign = align;
        }

        public void SetHorizontalAlignment(CellHorizontalAlign align)
        {
            Style.HorizontalAlignment = align.ToOpenXml();
            _horizontalAlign = align;
        }

        /// <summary>
        /// Reports 0 when no style has been set.
        /// </summary>
        public double FontSize => _styleInfo?.Font.Size ?? 0;

        public void SetBorders(IReadOnlyDictionary<BorderIndex, BorderEntry> borders)
        {
            // An empty dictionary leaves any earlier border state untouched.
            if (borders.Count == 0)
                return;

            if (_borderFlagMap == null)
                _borderFlagMap = new BorderFlagMap(this);

            // Each flag combination is one edge position a cell can occupy in the range; only
            // borders whose side is part of that combination are kept. For example, the Top|Left
            // corner keeps just the top and left entries, so inner sides get no border.
            foreach (var borderFlag in _borderFlagMap.BorderFlags)
            {
                if (borderFlag == BorderFlag.None)
                    continue;

                var rangeBorders = borders.Where(b => borderFlag.HasFlag(b.Key.ToBorderFlags()))
                    .ToDictionary(p => p.Key, p => new CellBorder(p.Value));

                if (rangeBorders.Count == 0)
                    continue;

                var borderId = _worksheet.Workbook.GetOrCreateBorders(rangeBorders);
                // Stores the workbook's border id for that position, for ApplyStyles to read back
                // per cell.
                _borderFlagMap[borderFlag] = borderId;
            }
        }

        public void SetBackgroundColor(Color color)
        {
            // Transparent means no fill, and a colour equal to the current fill needs no new
            // workbook fill.
            if (color == Color.Transparent)
                return;
            if (Style.Fill.ForegroundColor.Equals(color))
                return;
            Style.Fill = _worksheet.Workbook.GetOrCreateFill(color);
        }

        public object SetImage(byte[] imageData, Color bgColor, bool autoSize = true)
        {
            SetBackgroundColor(bgColor);
            // Clears the top-left value so only the image is shown; the image is anchored to the
            // range's full extent.
            SetValue(null);
            return _worksheet.AddImage(imageData, StartRowNumber, StartColumnNumber, EndRowNumber, EndColumnNumber, autoSize);
        }

        public void SetLine(Color color,
            int lineStyle,
            int lineCap,
            float lineWidth,
            bool flip,
            int compoundStyle)
        {
            // The line colour is also written into the range's font colour, which the Color
            // property then returns.
            SetFont(new FontInfo2 { Color = color });
            _worksheet.AddLine(new LineShape(
                color, lineStyle, lineCap, lineWidth, flip, compoundStyle,
                StartRowNumber, StartColumnNumber, EndRowNumber, EndColumnNumber));
        }

        public void SetOrientation(int angle)
        {
            // Negative angles use the Open XML convention where 91 to 180 mean downward rotation;
            // for example -45 becomes 45 + 90 = 135, while 30 stays 30.
            Style.TextRotation = angle >= 0 ? angle : -1 * angle + 90;
        }

        public void SetDirection(string direction)
        {
            _readingOrder = AlignmentResolver.ResolveReadingOrder(direction);
            // In Open XML reading order, 2 means right-to-left and 0 means context-dependent.
            Style.ReadingOrder = _readingOrder == ReadingOrder.RightToLeft ? 2 : 0;
        }

        public ReadingOrder Direction => _readingOrder;

        public HAlign HorizontalAlignment => AlignmentResolver.ResolveHAlign(_horizontalAlign);

        public VAlign VerticalAlignment => AlignmentResolver.ResolveVAlign(_verticalAlign);

        public void SetIndentLevel(int indentLevel)
        {
            Style.Indent = indentLevel;
        }

        public void SetNumberFormat(string format)
        {
            Style.NumberFormatIndex = _worksheet.Workbook.GetOrCreateNumberFormat(format);
            _numberFormat = format;
        }

        public void SetWrapText(bool wrap)
        {
            Style.WrapText = wrap;
        }

        public void AddHyperlink(string address, string textToDisplay)
        {
            // A merged range shows one cell, so one link on its top-left cell suffices; otherwise
            // every cell gets its own link, for example 2 by 3 cells gives six links.
            if (_isMerged)
            {
                _worksheet.AddHyperLink(new HyperLink(address, _startRowNumber, _startColumnNumber));
                return;
            }

            for (var i = 0; i < _rowCount; i++)
            for (var j = 0; j < _columnCount; j++)
            {
                _worksheet.AddHyperLink(new HyperLink(address, _startRowNumber + i, _startColumnNumber + j));
            }
        }

        private bool HasCustomNumberFormat()
        {
            // An empty format and "General" both mean the value is shown with its own ToString.
            return !string.IsNullOrEmpty(_numberFormat) && !_numberFormat.Equals("General");
        }

        public string Text
        {
            get
            {
                if (Value == null)
                    return string.Empty;

                // The format is spliced into a composite format string; for example "0.00" turns
                // 3.14159 into "3.14" under the current culture.
                return HasCustomNumberFormat()
                    ? string.Format(CultureInfo.CurrentCulture, "{0:" + _numberFormat + "}", Value)
                    : Value.ToString();
            }
        }

        /// <summary>
        /// Yields every cell row by row with the edges it touches. A 2 by 2 range at row 1, column
        /// 1 gives Top|Left, Top|Right, Bottom|Left and Bottom|Right; a single cell gets all four
        /// flags, and an inner cell None.
        /// </summary>
        public IEnumerable<CellBorderInfo> BuildRangeInfo()
        {
            for (var r = StartRowNumber; r <= EndRowNumber; r++)
            {
                // Build the BorderFlags flag.
                var rowFlag = BorderFlag.None;
                rowFlag |= r == StartRowNumber ? BorderFlag.Top : BorderFlag.None;
                rowFlag |= r == EndRowNumber ? BorderFlag.Bottom : BorderFlag.None;

                for (var c = StartColumnNumber; c <= EndColumnNumber; c++)
                {
                    var columnFlag = BorderFlag.None;
                    columnFlag |= c == StartColumnNumber ? BorderFlag.Left : BorderFlag.None;
                    columnFlag |= c == EndColumnNumber ? BorderFlag.Right : BorderFlag.None;

                    yield return new CellBorderInfo { BorderFlags = rowFlag | columnFlag, RowNumber = r, ColumnNumber = c };
                }
            }
        }

        /// <summary>
        /// One cell position plus its edge flags, the key ApplyStyles uses to pick that cell's
        /// border set.
        /// </summary>
        internal struct CellBorderInfo
        {
            public BorderFlag BorderFlags;
            public int RowNumber;
            public int ColumnNumber;
        }

        public void ApplyStyles()
        {
            // With neither style nor borders set there is nothing to write, so no cells are
            // created.
            if (_styleInfo == null && _borderFlagMap == null)
            {
                return;
            }

            ICellStyle cellStyle = null;
            foreach (CellBorderInfo item in BuildRangeInfo())
            {
                // Null when no borders were set; otherwise the border set stored for this cell's
                // edge position.
                var cellBorders = _borderFlagMap?[item.BorderFlags];
                if (_styleInfo == null && cellBorders == null)
                    continue;

                // Cells are created here only for positions that get some style.
                var c = _worksheet.GetOrCreateStyledCell(item.RowNumber - 1, item.ColumnNumber - 1);

                if (_borderFlagMap != null)
                {
                    // Positions without a stored border set get an empty BorderSet, so borders
                    // from the previous cell don't carry over through the shared Style. Because
                    // this reads Style, _styleInfo is non-null from here on, so the skip check
                    // above no longer fires for later cells.
                    Style.CellBorders = cellBorders ?? new BorderSet();
                    cellStyle = _worksheet.Workbook.GetOrCreateCellStyle(_styleInfo, c.Style);
                }
                else if (cellStyle == null || c.Style != null)
                {
                    // Without borders every cell shares one StyleInfo, so the first computed style
                    // is reused; it is computed again only when a cell already has a style, since
                    // the result depends on that existing style.
                    cellStyle = _worksheet.Workbook.GetOrCreateCellStyle(_styleInfo, c.Style);
                }

                c.Style = cellStyle;
            }
        }

        public bool WrapText => _styleInfo?.WrapText ?? false;

        public string NumberFormat => _numberFormat;

        public Color BackGroundColor => _styleInfo?.Fill.ForegroundColor ?? Color.Transparent;

        public Color Color => _styleInfo?.Font.Color ?? default(Color);

        public string FontName => _styleInfo?.Font.FontStyle ?? "";

        public bool Bold => _styleInfo?.Font.Bold ?? false;

        public bool SingleUnderline => _styleInfo?.Font.Underline == UnderlineValues.Single;

        public bool DoubleUnderline => _styleInfo?.Font.Underline == UnderlineValues.Double;

        public bool LineThrough => _styleInfo?.Font.Strikethrough ?? false;

        public int Orientation => _styleInfo?.TextRotation ?? 0;

        /// <summary>
        /// With no borders set, an empty CellBorder stands for every side.
        /// </summary>
        public IBorderStyle GetBorder(BordersIndex index)
        {
            if (_borderFlagMap == null)
                return new CellBorder();

            var commonIndex = index.ToCommonBorderIndex();
            // The side lookup gives the edge positions that include that side; the first one's
            // stored border set is read at that side.
            return _borderFlagMap[_borderFlagMap[commonIndex].First()][commonIndex];
        }
    }
}
