/*
 * Implements a cell range over a worksheet. It reads and writes values, formatted values and text,
 * applies named and direct styles, clears, moves, copies and cuts, and handles page breaks, merge
 * lookup, goal seek and address text. A range is held as _row, _column, _row2 and _column2, where
 * a negative start row or column marks whole columns or whole rows. Most members first turn those
 * markers into concrete bounds, through RefineAccessibleRangeReference or GetAccessibleRangeRef,
 * before calling into the worksheet. Style members go through CellStyleImpl, and the Font, Borders
 * and Interior wrappers are each created once and cached. Several writes then notify the calc
 * engine or the UI manager for the affected bounds.
 */
using System;
using System.Text;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Analysis;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
    internal partial class Range : IRange, IValidation, IAreas
    {
        #region IRange

        #region 値の設定・取得

        // Value
        public object Value
        {
            get
            {
                // Reads only the top-left cell, with negative markers clamped to 0. For example, a
                // whole-column range on column C (_row = -1, _column = 2) reads cell (0, 2). While
                // the calc engine reports IsPreventChangingExpressionRangeStructure,
                // GetValueDirect is used instead of GetValue.
                var worksheet = this._worksheet;
                return worksheet._workbookSet._calcEngine.IsPreventChangingExpressionRangeStructure
                    ? worksheet.GetValueDirect(_row < 0 ? 0 : _row, _column < 0 ? 0 : _column)
                    : worksheet.GetValue(_row < 0 ? 0 : _row, _column < 0 ? 0 : _column);
            }
            set
            {
                var worksheet = this._worksheet;
                int row = this._row, column = this._column;
                int row2 = _row2, column2 = _column2;
                // The bounds are refined first, so whole-row or whole-column markers become
                // concrete indices. The single-cell tests below (row == row2 && column == column2)
                // then compare real positions.
                worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

                // A single cell loses its quote prefix only when it has one. A multi-cell write
                // clears the prefix for the whole range without checking. In both cases the value
                // goes in before the prefix is cleared.
                if (value is DateTime)
                {
                    var dtValue = (DateTime)value;
                    var cellStyle = CellStyle;
                    if (row == row2 && column == column2)
                    {
                        this._worksheet.SetValue(row, column, dtValue, true, true);
                        if (ContainsQuotePrefix(row, column))
                        {
                            cellStyle.ClearPrefixCharacter(true);
                        }
                    }
                    else
                    {
                        this._worksheet.SetValue(row, column, row2, column2, dtValue, true, true, false);
                        cellStyle.ClearPrefixCharacter(true);
                    }

                    // 時間値が設定されている場合は NumberFormat を適用 (日付・時刻表示にする)
                    cellStyle.SetParsedNumberFormat(dtValue.TimeOfDay == TimeSpan.Zero ? 14 : 22);
                }
                else if (value is TimeSpan)
                {
                    // Same shape as the DateTime branch. The single-cell SetValue call gets one
                    // more true argument here, and the number format applied afterwards is fixed
                    // rather than chosen from the time of day.
                    var tsValue = (TimeSpan)value;
                    var cellStyle = CellStyle;
                    if (row == row2 && column == column2)
                    {
                        this._worksheet.SetValue(row, column, tsValue, true, true, true);
                        if (ContainsQuotePrefix(row, column))
                        {
                            cellStyle.ClearPrefixCharacter(true);
                        }
                    }
                    else
                    {
                        this._worksheet.SetValue(row, column, row2, column2, tsValue, true, true, false);
                        cellStyle.ClearPrefixCharacter(true);
                    }

                    // 時間値が設定されている場合は NumberFormat を適用 (日付・時刻表示にする)
                    cellStyle.SetParsedNumberFormat(21 /* h:mm:ss */);
                }
                else if (row == row2 && column == column2)
                {
                    // In this plain-value branch the quote prefix is cleared before the value is
                    // written, using the overload without the extra flag that the date and time
                    // branches pass.
                    if (ContainsQuotePrefix(row, column))
                    {
                        CellStyle.ClearPrefixCharacter();
                    }
                    this._worksheet.SetValue(row, column, value, true, true, true);
                }
                else
                {
                    // For a multi-cell plain value the prefix is cleared across the range
                    // unconditionally, then one SetValue call fills the whole refined rectangle
                    // with the same value.
                    CellStyle.ClearPrefixCharacter();
                    this._worksheet.SetValue(row, column, row2, column2, value, true, true);
                }
                // Runs after every branch above, using the refined bounds, so any table that
                // overlaps the written area is updated whatever the type of the value.
                ApplyIntersectedTables(worksheet, row, column, row2, column2, null);
            }
        }

        /// <summary>
        /// A negative id means the cell has no stored number format, so NumberFormat.Empty is
        /// returned. Otherwise the entry is looked up by id in the workbook-level number format
        /// table.
        /// </summary>
        internal NumberFormat NumberFormatData
        {
            get
            {
                int id = NumberFormatId;
                return id < 0 ? GrapeCity.Spreadsheet.NumberFormat.Empty : _worksheetStyleStorage._workbookStyleStorage._numberFormats.Get(id);
            }
        }

        // NumberFormatId
        internal int NumberFormatId
        {
            // The setter goes through CellStyle and covers the range. The getter builds the
            // composite style of the top-left cell only, with negative markers clamped to 0, so a
            // multi-cell range reports the id of its first cell.
            set { CellStyle.NumberFormatId = value; }
            get
            {
                var resultStyleData = StyleData.Empty;
                // GetCompositeInfo fills resultStyleData, which starts from StyleData.Empty, with
                // the combined style information for that one cell. Only its _numberFormatID is
                // used.
                _worksheetStyleStorage.GetCompositeInfo(null, Math.Max(0, _row), Math.Max(0, _column), ref resultStyleData, false);
                return resultStyleData._numberFormatID;
            }
        }

        // FormattedValue
        public object FormattedValue
        {
            get
            {
                var worksheet = this._worksheet;
                // A one-cell range returns a scalar. Any larger range returns a [rows, columns]
                // array indexed by offset from the top-left. For example, B2:C4 (Row 1, Column 1,
                // 3 rows, 2 columns) gives object[3, 2], and cell (3, 2) lands in ar[2, 1].
                var rng = GetAccessibleRangeRef();
                if (rng.IsOneCell())
                {
                    return worksheet.GetFormattedValue(rng.Row, rng.Column);
                }
                else
                {
                    int rowcount = rng.RowCount;
                    int colcount = rng.ColumnCount;
                    object[,] ar = new object[rowcount, colcount];
                    // colcount becomes the exclusive end column index. The loops stop on != rather
                    // than <, so these end values must match the start exactly plus the count.
                    colcount += rng.Column;
                    for (int col = rng.Column; col != colcount; col++)
                    {
                        int rowcount1 = rng.Row;
                        int lastpos = rowcount + rowcount1;
                        for (int row = rowcount1; row != lastpos; row++)
                        {
                            ar[row - rowcount1, col - rng.Column] = worksheet.GetFormattedValue(row, col);
                        }
                    }
                    return ar;
                }
            }
            set
            {
                var rng = GetAccessibleRangeRef();
                var worksheet = this._worksheet;

                // Each array type goes to its own SetValue overload, and only the range's top-left
                // corner is passed. The range's own size is not handed to these array overloads.
                if (value is double[,])
                {
                    worksheet.SetValue(rng.Row, rng.Column, (double[,])value);
                    return;
                }

                var strAry = value as string[,];
                if (strAry != null)
                {
                    worksheet.SetValue(rng.Row, rng.Column, strAry);
                    return;
                }

                var dtAry = value as DateTime[,];
                if (dtAry != null)
                {
                    worksheet.SetValue(rng.Row, rng.Column, dtAry);
                    return;
                }

                var ar = value as object[,];
                if (ar != null)
                {
                    worksheet.SetValue(rng.Row, rng.Column, ar);
                    return;
                }

                // A decimal is stored as double across the whole range. NumberFormatId, which
                // writes through CellStyle, then gets 6 when the value has no fractional part and
                // 8 otherwise. For example, 12m gives 6 and 12.5m gives 8.
                if (value is decimal)
                {
                    var number = (decimal)value;
                    worksheet.SetValue(rng.Row, rng.Column, rng.Row2, rng.Column2, (double)number);
                    this.NumberFormatId = Math.Truncate(number) == number ? 6 : 8;

                    return;
                }

                if (value is DateTime)
                {
                    var dt = (DateTime)value;
                    // Unlike the Value setter, a DateTime is stored as its serial number from
                    // CalcHelper.ToNumber. That number depends on the worksheet's Date1904 and
                    // LotusCompatible settings. The format id is 14 when the time of day is
                    // midnight and 22 otherwise.
                    worksheet.SetValue(rng.Row, rng.Column, rng.Row2, rng.Column2, CalcHelper.ToNumber(dt, worksheet.Date1904, worksheet.LotusCompatible));
                    this.NumberFormatId = dt.TimeOfDay == TimeSpan.Zero ? 14 : 22;
                    return;
                }

                if (value is TimeSpan)
                {
                    var ts = (TimeSpan)value;
                    // A TimeSpan is stored as the number CalcHelper.ToNumber returns for it, and
                    // format id 21 is set for the range.
                    worksheet.SetValue(rng.Row, rng.Column, rng.Row2, rng.Column2, CalcHelper.ToNumber(ts));
                    this.NumberFormatId = 21;
                    return;
                }

                // Any other value, including a single string or null, is written unchanged to
                // every cell of the accessible range.
                worksheet.SetValue(rng.Row, rng.Column, rng.Row2, rng.Column2, value);
            }
        }

        // Text
        public string Text
        {
            get
            {
                var worksheet = this._worksheet;
                // While the calc engine is in its prevent-changing mode, empty text is returned
                // without reading the sheet. Otherwise the top-left cell is read (negatives
                // clamped to 0), and null text is also turned into "".
                if (worksheet._workbookSet._calcEngine.IsPreventChangingExpressionRangeStructure)
                {
                    return "";
                }
                else
                {
                    string text = worksheet.GetText(Math.Max(0, _row), Math.Max(0, _column));
                    return text ?? "";
                }
            }
            set
            {
                // ShouldStopProcessing(true) lets -1 stand for a whole axis but rejects reversed
                // or out-of-sheet bounds. An invalid range ignores the assignment silently.
                if (this.ShouldStopProcessing(true))
                {
                    return;
                }

                var worksheet = this._worksheet;
                int row = this._row, column = this._column;
                int row2 = this._row2, column2 = this._column2;
                worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
                // Null clears only the contents. Formats and styles stay, because only
                // ManipulationOptions.Contents is passed.
                if (value == null)
                {
                    Clear(ManipulationOptions.Contents);
                }
                else
                {
                    // When the range has a cell type, that type parses the string and its result
                    // is stored with no number-format change. Otherwise UIHelper.ParseInput treats
                    // the string like typed input. If ParseInput returns false, nothing is
                    // written.
                    ICellType cellType = this.CellType;
                    if (cellType != null)
                    {
                        object content = cellType.Parse(value);
                        if (row == row2 && column == column2) worksheet.SetValue(row, column, content);
                        else worksheet.SetValue(row, column, row2, column2, content);
                    }
                    else
                    {
                        PrimitiveValue parsedResult = null;
                        Expression numrng;
                        // int.MinValue is the marker for no number format detected. The parsed
                        // format is applied below only when ParseInput has replaced that marker,
                        // for example when the input itself implies a date or percent format.
                        var parsedNumFmt = int.MinValue;
                        if (UIHelper.ParseInput(worksheet, value, null, row, column,
                            ref parsedResult, out numrng, out parsedNumFmt, ParseInputMode.Value, false, default(char), default(char), false))
                        {
                            if (row == row2 && column == column2) worksheet.SetValue(row, column, parsedResult, true, true);
                            else worksheet.SetValue(row, column, row2, column2, parsedResult);
                            if (parsedNumFmt != int.MinValue) this.CellStyle.SetParsedNumberFormat(parsedNumFmt);
                        }
                    }
                }
            }
        }

        #endregion

        #region スタイル設定・取得

        // Style
        public bool ApplyStyle(string style)
        {
            // A negative id means the named style was not found. The method then returns false and
            // leaves the range unchanged. Otherwise the style is applied over the accessible range
            // and UI layout is notified.
            var namedStyleId = _worksheet._workbook._styles.GetNamedStyleDataID(style, true);
            if (namedStyleId >= 0)
            {
                ApplyNamedStyle(namedStyleId);
                return true;
            }
            else
            {
                return false;
            }
        }

        // Style
        public bool ApplyStyle(BuiltInStyle style)
        {
            // Same flow as the string overload, but the id comes from the built-in style
            // enumeration.
            var namedStyleId = _worksheet._workbook._styles.GetNamedStyleDataID(style);
            if (namedStyleId >= 0)
            {
                ApplyNamedStyle(namedStyleId);
                return true;
            }
            else
            {
                return false;
            }
        }

        // Style
        public IStyle Style
        {
            set
            {
                // Any value that is not a NamedStyleImpl, null included, resets the range to the
                // built-in Normal style. A style from the same style storage is applied by its id.
                // A style from another storage is first imported into this storage, and the id
                // that Import returns is applied.
                var namedStyleImpl = value as NamedStyleImpl;
                if (namedStyleImpl == null)
                {
                    int defaultXfId = _worksheet._workbook._styles.GetStyleId(BuiltInStyle.Normal);
                    ApplyNamedStyle(defaultXfId);
                }
                else
                {
                    var workbookStyleStorage = this._workbookStyleStorage;
                    if (ReferenceEquals(namedStyleImpl._workbookStyleStorage, workbookStyleStorage))
                    {
                        ApplyNamedStyle(namedStyleImpl._namedStyleDataId);
                    }
                    else
                    {
                        ApplyNamedStyle(
                            _workbookStyleStorage._namedStyleDatas.Import(namedStyleImpl._workbookStyleStorage, namedStyleImpl._namedStyleDataId));
                    }
                }
            }
            get
            {
                // Each read builds a new NamedStyleImpl around the XfId currently in CellStyle, so
                // results are not cached between calls.
                return new NamedStyleImpl(this.CellStyle.XfId, this._worksheet._workbook._styles, this);
            }
        }
        #endregion

        #region IRange のメンバ
        // 対象の NamedStyle を適用
        internal void ApplyNamedStyle(int namedXfId, bool forcelyApplyingRange = false, bool notifyUI = true)
        {
            // Whole-row and whole-column markers become full index spans before the style is set.
            // The calc engine is told about the painting change after the style write. The layout
            // notification can be skipped with notifyUI = false, leaving the caller to notify.
            var accRef = this.GetAccessibleRangeRef();
            UIHelper.SetNamedStyle(_worksheet, accRef.Row, accRef.Column, accRef.Row2, accRef.Column2, namedXfId, forcelyApplyingRange);

            _worksheet.NotifyPaintingChange2CalcEngine(ref accRef);
            if (notifyUI)
            {
                NotifyStyleUIChanged(accRef.Row, accRef.Column, accRef.Row2, accRef.Column2, ActionCategory.Layout);
            }
        }

        // 水平方向の配置を返却したり設定したりします。
        public HorizontalAlignment HorizontalAlignment
        {
            set { this.CellStyle.HorizontalAlignment = value; }
            get { return this.CellStyle.HorizontalAlignment; }
        }

        /// <summary>
        /// インデントのレベルを取得、設定します。
        /// </summary>
        public int IndentLevel
        {
            set { this.CellStyle.IndentLevel = value; }
            get { return this.CellStyle.IndentLevel; }
        }

        public void InsertIndent(int insertAmount)
        {
            // The indent amount is narrowed to sbyte before CellStyleImpl receives it.
            this.CellStyle.InsertIndent((sbyte)insertAmount);
        }

        /// <summary>
        /// Virtual so a derived range can supply a different starting size for the font-size steps
        /// below. The base version returns Font.Size.
        /// </summary>
        internal virtual double GetProcessedFontSize()
        {
            return this.Font.Size;
        }

        /// <param name="increase">増減を指定します。増加する場合は true。</param>
        /// <returns>増減後のフォントサイズを返します。増減できない場合は NaN を返します。</returns>
        public double IncreaseFontSize(bool increase)
        {
            // The next or previous size is taken from the list UIHelper supplies. A NaN or
            // infinite result means no step exists. The font is then left unchanged, but that
            // value is still returned to the caller.
            var sizes = UIHelper.GetRichTextFontSizes();
            var size = increase ?
                UIHelper.IncreaseFontSize(GetProcessedFontSize(), sizes, false) :
                UIHelper.DecreaseFontSize(GetProcessedFontSize(), sizes);

            if (!CoreRT.IsInfinityOrNaN(size))
            {
                this.Font.Size = size;
            }

            return size;
        }

        /// <summary>
        /// 指定した範囲のオブジェクトのパターンまたは背景色を表します。
        /// </summary>
        /// <returns>オブジェクトのパターンまたは背景色を表す Interior オブジェクト。</returns>
        public IInterior Interior => _interior ?? (_interior = CreateInterior());

        /// <summary>
        /// Virtual factory that the Interior property calls once. The result is cached in _interior
        /// for the life of this Range.
        /// </summary>
        protected virtual IInterior CreateInterior()
        {
            return new FillImpl(this);
        }

        /// <summary>
        /// 指定した範囲の Border オブジェクトを返します。
        /// </summary>
        /// <returns>Border オブジェクト。</returns>
        public IBorders Borders => _borders ?? (_borders = CreateBorders());

        /// <summary>
        /// Factory for a borders wrapper on a given BordersIndex. The cached Borders property goes
        /// through the parameterless overload below, which passes the zero value of BordersIndex.
        /// </summary>
        protected internal virtual IBorders CreateBorders(BordersIndex bordersIndex)
        {
            return new BordersImpl(this, bordersIndex);
        }

        private IBorders CreateBorders()
        {
            return CreateBorders((BordersIndex)0);
        }

        /// <summary>
        /// Font is created on first use through the virtual CreateFonts, then reused. The same lazy
        /// pattern is used for Interior, Borders and CellStyle.
        /// </summary>
        public IFont Font => _font ?? (_font = CreateFonts());

        protected virtual IFont CreateFonts()
        {
            return new FontImpl(this);
        }

        /// <summary>
        /// The style facade is created once and gets this range's _notifyUI flag. The alignment,
        /// indent, lock, orientation, shrink and wrap properties below each read and write through
        /// it.
        /// </summary>
        internal CellStyleImpl CellStyle => _cellStyleImpl ?? (_cellStyleImpl = CreateCellStyle());

        protected virtual CellStyleImpl CreateCellStyle()
        {
            return new CellStyleImpl(this, this._notifyUI);
        }

        // Locked
        public bool Locked
        {
            set { CellStyle.Locked = value; }
            get { return CellStyle.Locked; }
        }

        // NumberFormat
        public string NumberFormat
        {
            set
            {
                // Null or empty clears number formats through Clear. Any other string is set
                // through CellStyle. In both cases the UI manager is then notified for the
                // accessible range with the NumberFormats category.
                if (string.IsNullOrEmpty(value))
                {
                    Clear(ManipulationOptions.NumberFormats);
                }
                else
                {
                    CellStyle.NumberFormat = value;
                }
                Reference accRef = GetAccessibleRangeRef();
                this._worksheet.NotifyUIManager(accRef.Row, accRef.Column, accRef.Row2, accRef.Column2, ActionCategory.NumberFormats, true);
            }
            get
            {
                // Reads the top-left cell's format information. An _id of int.MinValue falls back
                // to the format code of the workbook's normal style instead of the stored format
                // string.
                var info = this.NumberFormatData;
                return info._id == int.MinValue ? _worksheetStyleStorage._workbookStyleStorage._normalStyleFormat.NumberFormatCode : info._formatString;
            }
        }

        // CellType
        public ICellType CellType
        {
            // The cell type comes from the same number-format entry as NumberFormat. The getter
            // returns null when that entry's _id is int.MinValue.
            set { CellStyle.CellType = value; }
            get
            {
                var info = this.NumberFormatData;
                return info._id == int.MinValue ? null : info._cellType;
            }
        }

        public void ApplyNumberFormat(int numFmtId)
        {
            CellStyle.ApplyNumberFormat(numFmtId);
        }

        public void ApplyNumberFormat(NumberFormat numberFormat)
        {
            CellStyle.ApplyNumberFormat(ref numberFormat);
        }

        public void ApplyStyleFormat(ref StyleFormat styleFormat)
        {
            ApplyStyleFormat(ref styleFormat, true);
        }
        /// <summary>
        /// Copies each part of a StyleFormat onto the range in turn: number format, horizontal and
        /// vertical alignment, shrink, wrap, indent, rotation, font, borders, fill and lock state.
        /// Passing border = false keeps the existing borders. The public overload always passes
        /// true.
        /// </summary>
        internal void ApplyStyleFormat(ref StyleFormat styleFormat, bool border)
        {
            // The number format is copied to a local first because ApplyNumberFormat takes it by
            // ref.
            var rnumberFormat = styleFormat.NumberFormat;
            CellStyle.ApplyNumberFormat(ref rnumberFormat);
            CellStyle.HorizontalAlignment = styleFormat.Alignment.HAlignment;
            CellStyle.VerticalAlignment = styleFormat.Alignment.VAlignment;
            CellStyle.ShrinkToFit = styleFormat.Alignment.ShrinkToFit;
            CellStyle.WrapText = styleFormat.Alignment.WrapText;
            CellStyle.IndentLevel = styleFormat.Alignment.Indent;
            CellStyle.Orientation = styleFormat.Alignment.TextRotation;
            this.Font.ApplyFont(styleFormat.Font);
            if (border) Borders.ApplyBorder(styleFormat.Border);
            Interior.ApplyInterior(styleFormat.Fill);
            CellStyle.Locked = styleFormat.Protection.Locked;
        }

        // Orientation	回転させるテキストの角度を度数で返したり設定したりします。
        public int Orientation
        {
            set { this.CellStyle.Orientation = value; }
            get { return this.CellStyle.Orientation; }
        }

        // ShrinkToFit	テキストに合わせて文字を縮小して印刷するかどうかを示す値が格納されている Variant 値を返したり設定したりします。
        public bool ShrinkToFit
        {
            set { this.CellStyle.ShrinkToFit = value; }
            get { return this.CellStyle.ShrinkToFit; }
        }

        // VerticalAlignment
        public VerticalAlignment VerticalAlignment
        {
            set { this.CellStyle.VerticalAlignment = value; }
            get { return this.CellStyle.VerticalAlignment; }
        }

        // WrapText
        public bool WrapText
        {
            set { this.CellStyle.WrapText = value; }
            get { return this.CellStyle.WrapText; }
        }

        /// <summary>
        /// Returns true when the range cannot be used. With acceptEntireAxis, -1 may stand for a
        /// whole axis. For example, _row = _row2 = -1 passes, because -1 &lt; -1 is false and _row2
        /// == -1 skips the RowCount test. Without it, any negative start is rejected. The uint
        /// casts turn a negative end into a huge value, so one comparison also rejects it.
        /// </summary>
        private bool ShouldStopProcessing(bool acceptEntireAxis)
        {
            if (acceptEntireAxis)
                return _row < -1 || _row > _row2 ||
                    _column < -1 || _column > _column2 ||
                    _row2 != -1 && _row2 >= _worksheet.RowCount ||
                    _column2 != -1 && _column2 >= _worksheet.ColumnCount;
            else
                return _row < 0 || _row > _row2 || unchecked((uint)_row2) >= _worksheet.RowCount ||
                    _column < 0 || _column > _column2 || unchecked((uint)_column2) >= _worksheet.ColumnCount;
        }

        // CreateTable
        public ITable CreateTable(bool includeHeaders, string name = null, string tableStyle = null)
        {
            // A negative row or column is turned into the full span 0..Count-1 before the table is
            // added, so whole-row or whole-column ranges create a table over the entire axis.
            ActionResult<Table> actionResult;
            if (_row < 0)
            {
                if (_column < 0) actionResult = _worksheet.Tables.Add(0, 0, _worksheet.RowCount - 1, _worksheet.ColumnCount - 1, includeHeaders, name, tableStyle);
                else actionResult = _worksheet.Tables.Add(0, _column, _worksheet.RowCount - 1, _column2, includeHeaders, name, tableStyle);
            }
            else if (_column < 0) actionResult = _worksheet.Tables.Add(_row, 0, _row2, _worksheet.ColumnCount - 1, includeHeaders, name, tableStyle);
            else actionResult = _worksheet.Tables.Add(_row, _column, _row2, _column2, includeHeaders, name, tableStyle);

            // Volatile cells are triggered only when a table was actually created. A failed action
            // returns null.
            if (actionResult.Success)
            {
                Table resultValue = actionResult.Value;
                if (resultValue != null)
                {
                    _worksheet.TriggerVolatileCells();
                }
                return resultValue;
            }
            return null;
        }

        // Clear
        public bool Clear(ManipulationOptions options = ManipulationOptions.All)
        {
            // The bounds are refined for the style work. The worksheet clear, however, takes a
            // start row or column of -1 when the range spans that whole axis. For example, a 3-row
            // range from row 0 on a 100-row sheet gives rowForBreakConfig 0, while rows 0 to 99
            // give -1.
            if (this.ShouldStopProcessing(true)) return false;

            var worksheet = this._worksheet;
            int row = this._row;
            int column = this._column;
            int rowCount = this.RowCount;
            int columnCount = this.ColumnCount;
            int row2 = this._row2, column2 = this._column2;
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            int rowForBreakConfig = (row == 0 && rowCount == worksheet.RowCount) ? -1 : row;
            int colForBreakConfig = (column == 0 && columnCount == worksheet.ColumnCount) ? -1 : column;
            // When both Formatting and NumberFormats are requested, they stay in options and the
            // mask is zeroed. When only one of them is requested, it moves from options into
            // styleFormatMask so ClearStyleModifier can handle it separately. For example,
            // Contents|NumberFormats gives options Contents and mask NumberFormats.
            var styleFormatMask = options & (ManipulationOptions.Formatting | ManipulationOptions.NumberFormats);
            if (styleFormatMask != (ManipulationOptions.Formatting | ManipulationOptions.NumberFormats))
            {
                options &= ~(ManipulationOptions.Formatting | ManipulationOptions.NumberFormats);
            }
            else
            {
                styleFormatMask = 0;
            }

            // With nothing left in options and nothing in the mask, there is nothing to do and
            // true is returned. A non-zero mask falls through to the style clearing at the end.
            if (options == 0)
            {
                if (styleFormatMask == 0) return true;
            }
            else
            {
                // If the worksheet-level clear fails, false is returned before any style is
                // touched.
                if (!worksheet.Clear(rowForBreakConfig, colForBreakConfig, rowCount, columnCount, options))
                    return false;
                // This is reached only when both format flags were kept in options. Formats are
                // then cleared together through ManipulationOptions.Formats and the UI manager is
                // notified.
                if ((options & (ManipulationOptions.Formatting | ManipulationOptions.NumberFormats)) != 0)
                {
                    new ClearStyleModifier(_worksheetStyleStorage, ManipulationOptions.Formats).Apply(row, column, row2, column2);
                    worksheet.NotifyUIManager(rowForBreakConfig, colForBreakConfig, row2, column2, ActionCategory.NumberFormats, true);
                    return true;
                }
                else if (styleFormatMask == 0)
                {
                    return true;
                }
            }

            // Reached when exactly one format flag was requested. Only that part of the style is
            // cleared, followed by the same NumberFormats notification.
            new ClearStyleModifier(_worksheetStyleStorage, styleFormatMask).Apply(row, column, row2, column2);
            worksheet.NotifyUIManager(rowForBreakConfig, colForBreakConfig, row2, column2, ActionCategory.NumberFormats, true);
            return true;
        }

        // Move
        public bool Move(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
        {
            // The int overload passes no target worksheet, so the move stays on this worksheet.
            return this.Move(toRow, toColumn, options, null);
        }

        // Move
        public bool Move(IRange destination = null, ManipulationOptions options = ManipulationOptions.All)
        {
            // A null destination is refused. Otherwise the destination's top-left and its
            // worksheet (cast to Worksheet) become the target.
            if (destination == null)
            {
                return false;
            }

            return Move(destination.Row, destination.Column, options, (Worksheet)destination.Worksheet);
        }

        // Move (String)
        public bool Move(string destination = null, ManipulationOptions options = ManipulationOptions.All)
        {
            RangeReference rngRef = default(RangeReference);
            // The string is parsed as an A1 reference with base (0, 0). If parsing fails, false is
            // returned. The move then targets this worksheet at the parsed top-left.
            return FormulaEngine.TryParseA1ReferenceInternal(destination, 0, 0, ref rngRef) && Move(rngRef.Row, rngRef.Column, options, null);
        }

        private bool Move(int toRow, int toColumn, ManipulationOptions options, Worksheet targetWorksheet)
        {
            var worksheet = _worksheet;
            // A move to a worksheet in a different workbook set is refused, as is an invalid
            // range. A null target then means this worksheet.
            if (targetWorksheet != null && !ReferenceEquals(worksheet._workbookSet, targetWorksheet._workbookSet) || this.ShouldStopProcessing(true)) return false;
            if (targetWorksheet == null)
            {
                targetWorksheet = worksheet;
            }

            // A whole-column range (negative _row) counts every row of the source sheet, and
            // likewise for columns. For example, B2:D5 gives rowCount 4 and columnCount 3.
            int rowCount = this._row < 0 ? worksheet._rowCount : this._row2 - this._row + 1;
            int columnCount = this._column < 0 ? worksheet._columnCount : this._column2 - this._column + 1;

            // A destination index of -1 is allowed and counts as 0 for the fit test. For example,
            // moving 4 rows to toRow 97 on a 100-row target fails, because 97 + 4 = 101 > 100.
            if (toRow < -1 || Math.Max(toRow, 0) + rowCount > targetWorksheet._rowCount || toColumn < -1 || Math.Max(toColumn, 0) + columnCount > targetWorksheet._columnCount)
                return false;

            // The raw _row and _column go to the worksheet, possibly -1, not refined indices,
            // together with the computed counts.
            return worksheet.Move(this._row, this._column, toRow, toColumn, rowCount, columnCount, options, targetWorksheet);
        }

        // Copy
        public bool Copy(int toRow, int toColumn, ManipulationOptions options = ManipulationOptions.All)
        {
            return this.Copy(toRow, toColumn, options, null);
        }

        // Copy
        public bool Copy(bool showUI = false, bool excludeHidden = false)
        {
            return this.Copy(showUI, CutCopyMode.Copy, excludeHidden);
        }
        /// <summary>
        /// The bounds are refined and checked through CanCopy. The refined rectangle becomes the
        /// only selected range given to the clipboard copy command. The returned CommandResult
        /// carries the CopyingRanges that Copy uses to rebuild the selection.
        /// </summary>
        private protected virtual Commands.CommandResult ProcessCopy(CutCopyMode cutCopyMode, bool excludeHidden)
        {
            var worksheet = _worksheet;
            var row = _row;
            var column = _column;
            var row2 = _row2;
            var column2 = _column2;
            if (!CanCopy(worksheet, ref row, ref column, ref row2, ref column2, cutCopyMode))
            {
                return Commands.CommandResult.Failed;
            }
            var selectedRanges = new Reference[] { new Reference(row, column, row2, column2) };
            Commands.CommandResult commandResult = new Commands.CommandResult(true, Commands.CommandActions.None, worksheet, null);
            Commands.ClipboardCopyCommand.ExecuteClipboardCopy(ref commandResult, selectedRanges, worksheet, cutCopyMode == CutCopyMode.Cut, excludeHidden);
            return commandResult;
        }

        private protected bool CanCopy(Worksheet worksheet, ref int row, ref int column, ref int row2, ref int column2, CutCopyMode cutCopyMode)
        {
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

            // A cut is refused when the range cuts through a merged cell without covering it. A
            // copy is never refused here.
            if (cutCopyMode == CutCopyMode.Cut && worksheet._layoutManager.IsIntersectedButNotOverlapMergedCell(row, column, row2, column2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When showUI is set and the workbook's Clipboard compatible feature is on, false is
        /// returned even though ProcessCopy has already run.
        /// </summary>
        private bool Copy(bool showUI, CutCopyMode cutCopyMode, bool excludeHidden = false)
        {
            var worksheet = this._worksheet;
            var commandResult = ProcessCopy(cutCopyMode, excludeHidden);
            if(!commandResult.Success)
            {
                return false;
            }

            if (showUI)
            {
                var workbook = worksheet._workbook;
                if (workbook.CompatibleFeatures.Clipboard) return false;

                // The view selection is reset to the copied ranges. The active cell goes to the
                // first range's top-left, old selections are cleared, and each range is added.
                // Selections are invalidated before and after, and then the copying UI is shown.
                worksheet.InvalidateSelections();
                var rngs = commandResult.CopyingRanges;
                var rng = rngs[0].Range;
                worksheet._view.SetActiveCell(rng.Row, rng.Column, false);
                var view = worksheet._view;
                view.ClearSelections(false);
                if (rngs != null && rngs.Length != 0)
                {
                    for (int i = 0, n = rngs.Length; i < n; i++)
                    {
                        rng = rngs[i].Range;
                        view.AddSelection(ref rng, false);
                    }
                }

                worksheet.InvalidateSelections();
                workbook.ShowCopyingUI(worksheet, cutCopyMode);
            }
            else if (cutCopyMode == CutCopyMode.Cut)
            {
                // Without UI, a cut clears the source at once with ManipulationOptions.All. With
                // UI, no clear happens here.
                Clear();
            }

            return true;
        }

        // Cut
        public bool Cut(bool showUI = false)
        {
            return this.Copy(showUI, CutCopyMode.Cut);
        }

        // Copy
        public bool Copy(IRange destination, ManipulationOptions options = ManipulationOptions.All)
        {
            // The destination's top-left and its worksheet, cast to Worksheet, are used. A null
            // destination is not checked here, unlike Move.
            return Copy(destination.Row, destination.Column, options, (Worksheet)destination.Worksheet);
        }

        // Copy (string)
        public bool Copy(string destination, ManipulationOptions options = ManipulationOptions.All)
        {
            var worksheet = this._worksheet;
            // UIHelper.ParseRangeReference can return a destination worksheet along with the
            // reference. If parsing fails, false is returned.
            if (!UIHelper.ParseRangeReference(worksheet, 0, 0, destination, true, false,
                out RangeReference refRng, out var destWorksheet))
                return false;
            return Copy(refRng.Row, refRng.Column, options, destWorksheet);
        }

        /// <summary>
        /// Uses the same validation and sizing as Move, except that no workbook-set check is made
        /// before copying to another worksheet.
        /// </summary>
        private bool Copy(int toRow, int toColumn, ManipulationOptions options, Worksheet targetWorksheet)
        {
            if (this.ShouldStopProcessing(true))
                return false;

            var worksheet = this._worksheet;
            if (targetWorksheet == null)
            {
                targetWorksheet = worksheet;
            }

            int rowCount = this._row < 0 ? worksheet._rowCount : this._row2 - this._row + 1;
            int columnCount = this._column < 0 ? worksheet._columnCount : this._column2 - this._column + 1;

            if (toRow < -1 || Math.Max(toRow, 0) + rowCount > targetWorksheet._rowCount || toColumn < -1 || Math.Max(toColumn, 0) + columnCount > targetWorksheet._columnCount)
                return false;

            return worksheet.Copy(this._row, this._column, toRow, toColumn, rowCount, columnCount, options, targetWorksheet);
        }

        /// <summary>
        /// 指定した範囲に適用されている条件付き書式のコレクションを返します。
        /// </summary>
        public IFormatConditions FormatConditions
        {
            get
            {
                // Each read builds a new wrapper over the worksheet's conditional formats, scoped
                // to the accessible range. Whole-row and whole-column markers are expanded first.
                Reference nr = this.GetAccessibleRangeRef();
                return new FormatConditionsImpl(_worksheet.FormatConditions, _workbookStyleStorage, ref nr);
            }
        }

        /// <summary>
        /// 指定したセルの入力規則を返します。
        /// </summary>
        public IValidation Validation { get { return this; } }

        /// <summary>
        /// A Range is always a single area. Count is 1, and the indexer returns this for index 0
        /// and null for any other index.
        /// </summary>
        int IAreas.Count { get { return 1; } }

        /// <summary>
        /// 選択範囲のsum、平均または個数の統計が表示するかどうかの戻り値を設定します。
        /// </summary>
        public bool Summary { get { return false; } }

        public IRange MergeArea
        {
            get
            {
                // Only a range that GetOneCell accepts as one cell has a merge area. That is the
                // merged block holding the cell when one exists, or this range when none does.
                // Multi-cell ranges give null.
                if (GetOneCell(out int row, out int column))
                {
                    var lm = _worksheet._layoutManager;
                    if (lm.IsMergedCellAvailable() && lm.MergedCells.Find(row, column, out var outRef))
                        return new Range(_worksheet, outRef);
                    else
                        return this;
                }
                else
                {
                    return null;
                }
            }
        }

        // セルを 1 つの場合のみ有効にしています。複数セルを選択時は false 返却
        private bool GetOneCell(out int row, out int column)
        {
            // A whole-column marker still counts as one cell when the sheet has exactly one row,
            // and likewise for columns. For example, _row = -1 with _column = _column2 = 3 on a
            // 1-row sheet gives (0, 3). A found cell is then moved to the top-left of any merged
            // cell holding it.
            var worksheet = this._worksheet;
            bool found = false;
            row = this._row;
            column = -1;
            if (row >= 0)
            {
                if (row == this._row2)
                {
                    column = this._column;
                    if (column < 0)
                    {
                        if (worksheet.ColumnCount == 1)
                        {
                            column = 0;
                            found = true;
                        }
                    }
                    else
                    {
                        found = column == this._column2;
                    }
                }
            }
            else if (worksheet.RowCount == 1)
            {
                column = this._column;
                if (column < 0)
                {
                    if (worksheet.ColumnCount == 1)
                    {
                        row = column = 0;
                        found = true;
                    }
                }
                else if (column == this._column2)
                {
                    row = 0;
                    found = true;
                }
            }
            if (!found)
            {
                column = -1;
                return false;
            }
            var layout = worksheet._layoutManager;
            if (layout.FindMergedCell(row, column, out Reference rng))
                (row, column) = (rng.Row, rng.Column);
            return true;
        }

        PageBreak IRange.PageBreak
        {
            get
            {
                // Only a single whole column (_row == -1 with _column == _column2) or a single
                // whole row reports a break. The break collections may be null when no break
                // exists, and then None is returned.
                if (this._row == -1)
                {
                    if (this._column >= 0 && this._column == this._column2)
                    {
                        var breaks = this._worksheet._layoutManager._columnBreaks;
                        if (breaks != null)
                        {
                            return breaks.GetBreak(this._column);
                        }
                    }
                }
                else if (this._column == -1 && this._row >= 0 && this._row == this._row2)
                {
                    var breaks = this._worksheet._layoutManager._rowBreaks;
                    if (breaks != null)
                    {
                        return breaks.GetBreak(this._row);
                    }
                }
                return PageBreak.None;
            }
            set
            {
                // For whole columns only _column is used. None resets that column's break and
                // Manual sets one. When the range is the whole sheet (both -1), None clears every
                // row and column break. Other combinations and values change nothing.
                if (this._row == -1)
                {
                    if (this._column >= 0)
                    {
                        switch (value)
                        {
                            case PageBreak.None:
                                this._worksheet._layoutManager._columnBreaks?.Reset(this._column);
                                return;
                            case PageBreak.Manual:
                                this._worksheet._layoutManager.ColumnBreaks.SetBreak(this._column, PageBreak.Manual);
                                return;
                        }
                    }
                    else if (value == PageBreak.None)
                    {
                        this._worksheet._layoutManager._columnBreaks?.Clear();
                        this._worksheet._layoutManager._rowBreaks?.Clear();
                    }
                }
                else if (this._column == -1 && this._row >= 0)
                {
                    switch (value)
                    {
                        case PageBreak.None:
                            this._worksheet._layoutManager._rowBreaks?.Reset(this._row);
                            return;
                        case PageBreak.Manual:
                            this._worksheet._layoutManager.RowBreaks.SetBreak(this._row, PageBreak.Manual);
                            break;
                    }
                }
            }
        }

        public DisplayFormat DisplayFormat
        {
            get
            {
                // Only a 1×1 range gets a DisplayFormat, built at the clamped row and column. Any
                // other size returns null.
                if (RowCount != 1 || ColumnCount != 1) return null;
                return new DisplayFormat(this.Worksheet, AccessibleRow, AccessibleColumn);
            }
        }

        /// <summary>
        /// Editing is allowed when the worksheet has no protection, or when the range's Locked
        /// style is false.
        /// </summary>
        public bool AllowEdit => _worksheet.ProtectionMode == ProtectionMode.None || !Locked;

        /// <summary>
        /// The bool selects direct dependents only (true) or the whole chain (false). The precedent
        /// members below follow the same pattern.
        /// </summary>
        IRange IRange.Dependents => this.GetDependents(false);

        IRange IRange.DirectDependents => this.GetDependents(true);

        IRange[] IRange.GetFullDependents()
        {
            return this.GetMultiDependents(false, true);
        }

        IRange IRange.Precedents => this.GetPrecedents(false);

        IRange IRange.DirectPrecedents => this.GetPrecedents(true);

        IRange[] IRange.GetFullPrecedents(bool excludeUnlinkedWorksheet)
        {
            // The flag is inverted here, so excludeUnlinkedWorksheet = true asks
            // GetMultiPrecedents not to include unlinked worksheets.
            return this.GetMultiPrecedents(false, true, !excludeUnlinkedWorksheet);
        }

        IRange IAreas.this[int index] => index == 0 ? this : null;

        /// <summary>
        /// Expands negative markers to full spans. For example, _row = -1 with columns 2..4 on a
        /// 100-row sheet gives (0, 2, 99, 4). When the sheet has no rows or no columns, that axis
        /// stays at -1 instead of giving an end of -1 with a start of 0.
        /// </summary>
        internal Reference GetAccessibleRangeRef()
        {
            Reference outRng;
            if (this._row < 0)
            {
                int rowCount = this._worksheet.RowCount;
                if (rowCount > 0)
                {
                    int columnCount;
                    if (this._column < 0)
                    {
                        columnCount = this._worksheet.ColumnCount;
                        outRng = (columnCount != 0)
                            ? new Reference(0, 0, rowCount - 1, columnCount - 1)
                            : new Reference(0, -1, rowCount - 1, -1);
                    }
                    else
                    {
                        outRng = new Reference(0, this._column, rowCount - 1, this._column2);
                    }
                }
                else
                {
                    int columnCount;
                    if (this._column < 0)
                    {
                        columnCount = this._worksheet.ColumnCount;
                        outRng = (columnCount != 0)
                            ? new Reference(-1, 0, -1, columnCount - 1)
                            : new Reference(-1, -1, -1, -1);
                    }
                    else
                    {
                        outRng = new Reference(-1, this._column, -1, this._column2);
                    }
                }
            }
            else
            {
                int columnCount;
                if (this._column < 0)
                {
                    columnCount = this._worksheet.ColumnCount;
                    outRng = (columnCount != 0)
                        ? new Reference(this._row, 0, this._row2, columnCount - 1)
                        : new Reference(this._row, -1, this._row2, -1);
                }
                else
                {
                    outRng = new Reference(this._row, this._column, this._row2, this._column2);
                }
            }
            return outRng;
        }

        /// <summary>
        /// Clamps a whole-column marker to row 0, so single-cell style lookups have a real row.
        /// </summary>
        private int AccessibleRow
        {
            get
            {
                return (this._row >= 0) ? this._row : 0;
            }
        }

        /// <summary>
        /// Clamps a whole-row marker to column 0, the column counterpart of AccessibleRow.
        /// </summary>
        private int AccessibleColumn
        {
            get
            {
                return (this._column >= 0) ? this._column : 0;
            }
        }

        bool IRange.GoalSeek(double goal, IRange changingCell, bool changeIfFound)
        {
            // Only the changing cell's row and column are checked for being non-negative. This
            // range must have equal start and end indices on both axes. The changing cell may be
            // on another worksheet, found through an as-cast to Worksheet.
            int row = changingCell.Row;
            int column = changingCell.Column;
            if (row >= 0 && column >= 0 && this._row == this._row2 && this._column == this._column2)
            {
                Worksheet worksheet = changingCell.Worksheet as Worksheet;
                GoalSeeker goalSeeker = new GoalSeeker(this._worksheet, this._row, this._column, goal, worksheet, changingCell.Row, changingCell.Column);
                return goalSeeker.Find(changeIfFound);
            }
            return false;
        }

        bool IRange.GoalSeek(double goal, string changingCell, bool changeIfFound)
        {
            // The string must parse as an A1 reference with base (0, 0) and must be one cell, not
            // a whole row or column. It is then handed to the CellReference overload, which looks
            // up the changing cell on this worksheet.
            if (!string.IsNullOrEmpty(changingCell))
            {
                RangeReference rngRef = default(RangeReference);
                if (FormulaEngine.TryParseA1ReferenceInternal(changingCell, 0, 0, ref rngRef) && !rngRef.IsWholeRow && !rngRef.IsWholeColumn && rngRef.IsOneCell())
                {
                    return GoalSeek(goal, rngRef._topLeft, changeIfFound);
                }
            }
            return false;
        }

        /// <summary>
        /// 値がここで指定した値になるように、選択範囲が含んでいるセルの値を変更します。
        /// </summary>
        /// <param name="goal">設定する値を指定します。</param>
        /// <param name="changingCell">値が変更されるセルを指定します。</param>
        /// <param name="changeIfFound">変更したセルの値を変更するには、true に 設定します。</param>
        /// <returns>このメソッドの実行結果が成功した場合は true。失敗した場合は false。</returns>
        public bool GoalSeek(double goal, CellReference changingCell, bool changeIfFound)
        {
            // Here both the goal cell and the changing cell are on this worksheet. The goal range
            // must be one cell with non-negative indices. Otherwise false is returned without
            // searching.
            int row = this._row;
            int column = this._column;
            if (row >= 0 && column >= 0 && this._row == this._row2 && this._column == this._column2)
            {
                GoalSeeker goalSeeker = new GoalSeeker(this._worksheet, row, column, goal, this._worksheet, changingCell.Row, changingCell.Column);
                return goalSeeker.Find(changeIfFound);
            }
            return false;
        }

        /// <summary>
        /// Finds the table holding the clamped top-left cell. Null is returned when the worksheet
        /// has no table collection or no table there.
        /// </summary>
        public ITable Table => _worksheet._listTables?.Find(Math.Max(0, _row), Math.Max(0, _column));

        public Spreadsheet.PivotTables.IPivotTable PivotTable => GetPivotTable();

        internal SpreadsheetPivotTable GetPivotTable()
        {
            // Unlike Table, the raw _row and _column go to FindPivotTable without clamping.
            return _worksheet.FindPivotTable(_row, _column, true);
        }

        #endregion

        #region 自分で使いやすくしたメソッド(セルアドレス指定)

        /// <summary>
        /// <para xml:lang="en">Returns a String representing the reference in the specified format. Omitted arguments are assumed to be TRUE or ReferenceStyle.A1.</para>
        /// <para xml:lang="ja">指定の条件に従った書式設定で、セル参照を表す文字列を返します。 省略された引数は True または ReferenceStyle.A1 であると見なされます。</para>
        /// </summary>
        /// <param name="rowAbsolute">
        /// <para xml:lang="en">True to return a row absolute reference. Omitted arguments are assumed to be TRUE.</para>
        /// <para xml:lang="ja">行の絶対参照を返すにはTrue。省略された引数は True であると見なされます。</para>
        /// </param>
        /// <param name="columnAbsolute">
        /// <para xml:lang="en">True to return a column absolute reference. Omitted arguments are assumed to be TRUE.</para>
        /// <para xml:lang="ja">列の絶対参照を返すにはTrue。 省略された引数は True であると見なされます。</para>
        /// </param>
        /// <param name="refStyle">
        /// <para xml:lang="en">The notation of the cell reference.</para>
        /// <para xml:lang="ja">セル参照の表記法。</para>
        /// </param>
        /// <param name="external">
        /// <para xml:lang="en">True to return a cell reference for an external worksheet.</para>
        /// <para xml:lang="ja">外部参照としてセル参照を返すには True。</para>
        /// </param>
        /// <param name="relativeTo">
        /// <para xml:lang="en">Relative cell reference. As an option, the range reference can be binded relative to the relativeTo cell.</para>
        /// <para xml:lang="ja">相対セル参照。 オプションとして、範囲参照を相対セルに相対的にバインドできます。</para>
        /// </param>
        /// <param name="skipWorkbook">
        /// <para xml:lang="en">Indicates whether the workbook name should be omitted from output.</para>
        /// <para xml:lang="ja">ブック名を出力から省略するかどうか。</para>
        /// </param>
        /// <returns>
        /// <para xml:lang="en">Returns a String representing the reference in the specified format.</para>
        /// <para xml:lang="ja">指定の条件に従った書式設定で、セル参照を表す文字列を返します。</para>
        /// </returns>
        public string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle,
            bool external, CellReference relativeTo, bool skipWorkbook)
        {
            // Uses a pooled StringBuilder with capacity 16. GetStringAndRelease both returns the
            // text and hands the builder back, so sb must not be used after that call.
            StringBuilder sb = StringBuilderCache.Acquire(16);
            this.Address(sb, rowAbsolute, columnAbsolute, refStyle, external, relativeTo, skipWorkbook);
            return StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Writes the address into sb. With external the sheet comes first ("[Book]Sheet!", the book
        /// left out by skipWorkbook, quoted when either name needs it). One cell is written alone,
        /// else both corners joined by ':'; whole columns have no row part ("$A:$B") and whole rows
        /// no column part ("$1:$2"). In R1C1 a relative part is the offset from relativeTo (cell
        /// (0, 0) when it is empty); in A1 relativeTo is not used.
        /// </summary>
        internal virtual void Address(StringBuilder sb, bool rowAbsolute, bool columnAbsolute, ReferenceStyle refStyle, bool external, CellReference relativeTo, bool skipWorkbook)
        {
            if (external)
            {
                string sheetName = _worksheet.Name;
                string bookName = skipWorkbook ? null : _worksheet._workbook.Name;
                // Quoting is decided once for the whole prefix: one name needing encoding quotes
                // both. Single quotes inside the names are then doubled, so a sheet named It's is
                // written as 'It''s'! when quoting applies.
                bool quote = Expression.IsEncodeRequired(sheetName) || (bookName != null && Expression.IsEncodeRequired(bookName));
                if (quote)
                    sb.Append('\'');
                if (bookName != null)
                    sb.Append('[').Append(quote ? bookName.Replace("'", "''") : bookName).Append(']');
                sb.Append(quote ? sheetName.Replace("'", "''") : sheetName);
                if (quote)
                    sb.Append('\'');
                sb.Append('!');
            }
            bool r1c1 = refStyle == ReferenceStyle.R1C1;
            int baseRow = relativeTo.IsEmpty() ? 0 : relativeTo.Row;
            int baseColumn = relativeTo.IsEmpty() ? 0 : relativeTo.Column;
            // A row (column) of -1 marks whole columns (rows): that part is left out at both corners.
            int row2 = _row < 0 ? -1 : _row2;
            int column2 = _column < 0 ? -1 : _column2;
            AppendAddressPart(sb, _row, _column, rowAbsolute, columnAbsolute, r1c1, baseRow, baseColumn);
            // One part is enough for a single cell. In R1C1 that also holds for one whole row or
            // column. For example, whole row index 2 gives "R3" in R1C1, but in A1 it goes on to
            // give "$3:$3", because a lone "$3" needs both indices non-negative.
            if (_row == row2 && _column == column2 && (r1c1 || (_row >= 0 && _column >= 0)))
                return;
            sb.Append(':');
            AppendAddressPart(sb, row2, column2, rowAbsolute, columnAbsolute, r1c1, baseRow, baseColumn);
        }

        /// <summary>
        /// Writes one corner and skips any negative part. In R1C1 an absolute index is written
        /// 1-based. A relative index is written as its bracketed offset from the base, or as
        /// nothing when the offset is zero. For example, row 4 with base 2 and an equal column
        /// gives "R[2]C". In A1 the letters come before the 1-based row, each with an optional '$'.
        /// </summary>
        static void AppendAddressPart(StringBuilder sb, int row, int column, bool rowAbsolute, bool columnAbsolute, bool r1c1, int baseRow, int baseColumn)
        {
            // Invariant culture keeps the digits and the minus sign the same in every locale, so
            // the address text is the same on every machine.
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (r1c1)
            {
                if (row >= 0)
                {
                    sb.Append('R');
                    if (rowAbsolute)
                        sb.Append((row + 1).ToString(culture));
                    else if (row != baseRow)
                        sb.Append('[').Append((row - baseRow).ToString(culture)).Append(']');
                }
                if (column >= 0)
                {
                    sb.Append('C');
                    if (columnAbsolute)
                        sb.Append((column + 1).ToString(culture));
                    else if (column != baseColumn)
                        sb.Append('[').Append((column - baseColumn).ToString(culture)).Append(']');
                }
                return;
            }
            if (column >= 0)
            {
                if (columnAbsolute)
                    sb.Append('$');
                FormulaEngine.UnparseA1Column(column, sb);
            }
            if (row >= 0)
            {
                if (rowAbsolute)
                    sb.Append('$');
                sb.Append((row + 1).ToString(culture));
            }
        }
        #endregion
        #endregion
    }
}
