/*
 * Supplies pivot cache data from a worksheet range. The range may be given directly, through a
 * table (optionally narrowed to one column or a span of table columns), or through a defined name.
 * The range lives in _ref and is resolved lazily by EnsureData() from the table or name when
 * empty. Sheet and name strings read by Import are bound to workbook objects by
 * EnsureData(Workbook). Row and RowCount skip a header row unless the table hides headers or the
 * sheet is data-bound, and GetValue, GetNumberFormat and LoadCacheRecords all address cells
 * through them. Edit notifications either resync the range from its table or name, or shift the
 * stored range. LoadCacheRecords reads each column block by block into records and turns numbers
 * under date formats into dates.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal sealed class WorksheetPivotCacheSource : SpreadsheetPivotCacheSource
    {
        /// <summary>
        /// Name read from XML. EnsureData(Workbook) clears it once it resolves to a table or
        /// defined name.
        /// </summary>
        private string _name;
        /// <summary>
        /// Sheet name read from XML. EnsureData(Workbook) clears it once the worksheet is found.
        /// </summary>
        private string _sheetName;
        /// <summary>
        /// Source range including the header row, when there is one. An empty value makes
        /// EnsureData() recompute it from the table or defined name.
        /// </summary>
        private Reference _ref;
        private Worksheet _worksheet;
        private Table _table;
        private DefinedName _definedName;
        /// <summary>
        /// Set by Import when the source relationship targets an external package. IsAvailable then
        /// reports false.
        /// </summary>
        private bool _isExternalSource;
        /// <summary>
        /// Table column ids that narrow a table source. A value of -1 means no narrowing, and
        /// _columnId2 stays -1 for a single column.
        /// </summary>
        private int _columnId;
        private int _columnId2;

        internal Worksheet Worksheet
        {
            get
            {
                if (_table != null)
                {
                    return _table.Worksheet;
                }
                else if (_definedName != null)
                {
                    // The name's expression is resolved against the active sheet at cell 0,0. Only
                    // a result with exactly one reference yields its sheet; otherwise the name's
                    // own sheet is used.
                    if (UIHelper.TryGetReferences(((Workbook)_definedName._workbook).ActiveSheet, 0, 0, _definedName.Expression, out var refInfos) && refInfos.Length == 1)
                    {
                        return refInfos[0].WorksheetInternal;
                    }
                    return _definedName._worksheet as Worksheet;
                }
                return _worksheet;
            }
        }

        internal Table Table
        {
            get => _table;
            set
            {
                // Sets _ref to the table's full header-and-data range right away. Because _ref is
                // no longer empty, EnsureData() leaves it as it is.
                _table = value;
                _ref = _table.HeaderDataRangeRef;
            }
        }

        public WorksheetPivotCacheSource()
        {
            // An empty range makes EnsureData() resolve it on first use, and -1 ids mean the whole
            // table.
            _ref = GrapeCity.Spreadsheet.Reference.Empty;
            _columnId = -1;
            _columnId2 = -1;
        }

        public WorksheetPivotCacheSource(Table table) : this()
        {
            // No columns are given, so the ids stay -1 and the full table range is used.
            _table = table;
        }

        public WorksheetPivotCacheSource(Table table, int columnId, int columnId2) : this()
        {
            _table = table;
            _columnId = columnId;
            _columnId2 = columnId2;
        }

        public WorksheetPivotCacheSource(DefinedName definedName) : this()
        {
            // The range is computed from the name on first access by EnsureData().
            _definedName = definedName;
        }

        /// <summary>
        /// Does not chain to the default constructor, so both column ids stay 0. They are read only
        /// when a table is set.
        /// </summary>
        public WorksheetPivotCacheSource(Worksheet worksheet, Reference range)
        {
            _worksheet = worksheet;
            _ref = range;
        }

        internal override bool IsAvailable()
        {
            // A source is unavailable if it is external, or if there is neither a resolvable sheet
            // nor a defined name.
            if (_isExternalSource || (Worksheet == null && _definedName == null))
            {
                return false;
            }
            int count = ColumnCount;
            for (int i = 0; i < count; i++)
            {
                // Every source column needs a non-empty header name; one blank header makes the
                // whole source unavailable.
                if (string.IsNullOrEmpty(GetColumnName(i))) { return false; }
            }
            return true;
        }

        private string SheetName
        {
            get
            {
                // While the sheet is unresolved, the raw name from XML is used; after
                // EnsureData(Workbook), the worksheet's current name is used.
                if (_worksheet == null) return _sheetName;
                return _worksheet.Name;
            }
        }

        private string Name
        {
            get
            {
                // A table name wins over a defined name, which wins over the raw name from XML.
                if (_table != null) return _table.Name;
                if (_definedName != null) return _definedName.Name;
                return _name;
            }
        }

        protected internal override int ColumnCount
        {
            get
            {
                EnsureData();
                return _ref.ColumnCount;
            }
        }

        protected internal override int RowCount
        {
            get
            {
                EnsureData();
                // With a header row, the first row of _ref holds names, not data. For example,
                // _ref over rows 4 to 10 (RowCount 7) gives 6 records, and Row returns 5.
                if (_table == null || _table.ShowHeaders)
                {
                    // A data-bound sheet takes names from the binding, so every row of _ref counts
                    // as data.
                    if (!Worksheet.IsBindingData()) return _ref.RowCount - 1;
                }
                return _ref.RowCount;
            }
        }

        protected internal override int Column
        {
            get
            {
                EnsureData();
                return _ref.Column;
            }
        }

        protected internal override int Row
        {
            get
            {
                EnsureData();
                if (_table == null || _table.ShowHeaders)
                {
                    // Same header rule as RowCount, so Row and RowCount always describe the same
                    // data rows.
                    if (!Worksheet.IsBindingData()) return _ref.Row + 1;
                }
                return _ref.Row;
            }
        }

        protected internal override bool IsDate1904
        {
            get
            {
                EnsureData();
                // The 1904 date setting comes from the workbook set's calculation engine context.
                return this.Worksheet.WorkbookSet._calcEngine._evaluationContext.Date1904;
            }
        }

        protected internal override string GetColumnName(int index)
        {
            EnsureData();
            // For a narrowed table source, the index is offset into the table's columns. For
            // example, with _columnId 3, index 0 reads table column 2 by position.
            if (_table != null) return _table[_columnId > 0 ? _columnId - 1 + index : index].Name;
            Worksheet worksheet = this.Worksheet;
            if (worksheet.IsBindingData())
            {
                // View columns are mapped to model columns before asking the data manager.
                int index2 = worksheet.GetModelColumnFromViewColumn(_ref.Column + index);
                if (!worksheet.DataManager.IsColumnBound(index2))
                {
                    // Unbound columns take their name from the last row of the column header area.
                    return worksheet._columnHeader.GetColumnLabel(worksheet._columnHeader.RowCount - 1, index2);
                }
                return worksheet.DataManager.GetDataColumnName(index2);
            }
            // Otherwise the header text is the displayed text of the first row of _ref.
            return worksheet.GetOverrideText(_ref.Row, _ref.Column + index);
        }

        protected internal override PivotValue GetValue(int row, int column)
        {
            EnsureData();
            CellValue value = new();
            // Skips the header row under the same rule Row uses.
            row = Row + row;
            // Column is relative to the source, so the first column of _ref is added.
            column = _ref.Column + column;
            var worksheet = Worksheet;
            worksheet.GetValue(worksheet._workbook.EvaluationContext, row, column, ref value);
            if (value._valueType == GrapeCity.CalcEngine.ValueType.Number)
            {
                IFormatter formatter = worksheet.GetCellFormatter(row, column);
                // Only non-negative numbers under a date-time format become DateTime; negative
                // numbers stay numeric.
                if (formatter.ContainsDateTimeFormat() && value._number >= 0)
                {
                    value = new CellValue(DateTime.FromOADate(value._number));
                }
            }
            return new PivotValue(ref value);
        }

        private void EnsureData()
        {
            // Resolves only when the range is empty. After that, the range changes only through
            // the edit handlers, OnChangeTableRange or the Table setter.
            if (_ref.IsEmpty())
            {
                if (_table != null)
                {
                    _ref = _table.HeaderDataRangeRef;

                    if (_columnId != -1)
                    {
                        // Column2 is set before Column moves, because both offsets are measured
                        // from the table's first column. For example, with the table starting at
                        // column 2, an offset of 3 for _columnId2 and 1 for _columnId give Column2
                        // 5 and Column 3.
                        if (_columnId2 != -1)
                        {
                            _ref.Column2 = _ref.Column + _table.GetColumnIndexInternal(unchecked((uint) _columnId2));
                            _ref.Column += _table.GetColumnIndexInternal(unchecked((uint) _columnId));
                        }
                        else
                        {
                            _ref.Column += _table.GetColumnIndexInternal(unchecked((uint)_columnId));
                            // A single column gives a one-column range.
                            _ref.Column2 = _ref.Column;
                        }
                    }
                }
                else if (_definedName != null)
                {
                    // The name is resolved relative to _worksheet, and the extra out value is
                    // discarded.
                    _ref = (Reference)SpreadsheetHelper.GetDefinedNameRef(_definedName, _definedName._workbook, _worksheet, out _);
                }
            }
        }

        internal override PivotCacheSourceType Type
        {
            get
            {
                return PivotCacheSourceType.Worksheet;
            }
        }

        internal Reference Reference
        {
            get
            {
                EnsureData();
                return _ref;
            }
        }

        protected internal override void Import(PackagePart packagePart, XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            // Reads the worksheetSource attributes. Any attribute not listed here is ignored.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "name":
                            _name = reader.Value;
                            break;
                        case "ref":
                            // The parsed reference's range becomes _ref, so a table or name
                            // resolved later does not replace it until an edit handler resyncs.
                            _ref = UIHelper.ParseReference(null, 0, 0, reader.Value, true)._range;
                            break;
                        case "sheet":
                            _sheetName = reader.Value;
                            break;
                        case "id":
                            // Only an id in the relationships namespace is looked up, to see
                            // whether the source lies outside the package.
                            if (reader.NamespaceURI == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")
                            {
                                var relation = packagePart.GetRelationship(reader.Value);
                                _isExternalSource = relation.TargetMode == TargetMode.External;
                            }
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
            // For a non-empty element, the reader is advanced by one node; child content is not
            // read here.
            if (!isEmptyElement)
            {
                reader.Read();
            }
        }

        protected internal override PivotCacheField CreatePivotCacheField()
        {
            throw new NotSupportedException();
        }

        protected internal override void Export(XmlWriter writer)
        {
            System.Globalization.CultureInfo culture = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("cacheSource");
            // Writes the enum name in lower case, which gives "worksheet" for this source.
            writer.WriteAttributeString("type", Type.ToString().ToLower());
            // A connectionId of zero is left out.
            if (_connectionId != 0)
                writer.WriteAttributeString("connectionId", _connectionId.ToString(culture));
            writer.WriteStartElement("worksheetSource");
            // A ref is written only for a plain range, because a table or defined name supplies
            // its own range when loaded.
            if (_table == null && _definedName == null && !_ref.IsEmpty())
            {
                writer.WriteAttributeString("ref", _ref.ToString());
            }
            // The name is whichever of table, defined name or raw name is set, and it is left out
            // when null.
            string text = Name;
            if (text != null)
            {
                writer.WriteAttributeString("name", text);
            }
            text = SheetName;
            if (text != null)
            {
                writer.WriteAttributeString("sheet", text);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        protected internal override void EnsureData(Workbook workbook)
        {
            // The sheet name is cleared only once the sheet is found, so an unresolved name is
            // still exported as read.
            if (_sheetName != null)
            {
                _worksheet = workbook.GetWorksheetBase(_sheetName) as Worksheet;
                if (_worksheet != null)
                {
                    _sheetName = null;
                }
            }
            if (!string.IsNullOrEmpty(_name))
            {
                // The name is tried as a table first. A match makes it the source and stops here,
                // leaving the sheet lookup as the only other binding.
                if (_table == null)
                {
                    _table = workbook.GetTable(_name);
                    if (_table != null)
                    {
                        _name = null;
                        return;
                    }
                }
                // Reached when no table matched, or when a table was already set. The defined name
                // is looked up in the scope of _worksheet.
                _definedName = workbook._names.GetInternal(_name, _worksheet);
                if (_definedName != null)
                {
                    _name = null;
                }
            }
        }

        /// <summary>
        /// Sources backed by a table or defined name reread their range from the owner after an
        /// edit and return true. False tells the caller to adjust the stored range itself.
        /// </summary>
        private bool SyncDefinedReference()
        {
            if (_table != null)
            {
                _ref = _table.HeaderDataRangeRef;
                return true;
            }

            if (_definedName != null)
            {
                _ref = (Reference)SpreadsheetHelper.GetDefinedNameRef(_definedName, _definedName._workbook, _worksheet, out _);
                return true;
            }

            return false;
        }

        protected internal override void OnSourceRangeMoved(Worksheet worksheet, Reference from, Worksheet targetWorksheet, Reference to)
        {
            EnsureData();
            // The old range is kept because the resync may overwrite _ref.
            Reference oldRef = _ref;
            if (!SyncDefinedReference())
            {
                _worksheet = targetWorksheet;
                _sheetName = targetWorksheet.Name;
                // Shifts the range by the move offset and keeps its size. For example, rows 5 to 9
                // and columns 2 to 4, moved from row 3 column 1 to row 13 column 6, become rows 15
                // to 19 and columns 7 to 9.
                int newRow = oldRef.Row + to.Row - from.Row;
                int newColumn = oldRef.Column + to.Column - from.Column;

                _ref = new Reference(newRow, newColumn,
                    newRow + oldRef.RowCount - 1, newColumn + oldRef.ColumnCount - 1);
            }
        }

        protected internal override void OnSourceRangeModified(bool isDeleteAction, bool isRow, int startIndex, int count)
        {
            EnsureData();
            Reference oldRef = _ref;
            if (isDeleteAction)
            {
                if (isRow)
                {
                    // Rows deleted above the range shift it up; deleted rows that reach into the
                    // range also shrink it.
                    if (startIndex < oldRef.Row)
                    {
                        if (!SyncDefinedReference())
                        {
                            // Row shifts by the rows removed above it, and Row2 by all removed
                            // rows up to Row2. For example, rows 10 to 20 with 3 rows deleted from
                            // row 8 become rows 8 to 17.
                            _ref.Row -= Math.Min(count, oldRef.Row - startIndex);
                            _ref.Row2 -= Math.Min(count, oldRef.Row2 - startIndex + 1);
                        }
                    }
                    else if (startIndex <= oldRef.Row2)
                    {
                        // Only the overlap between the deleted rows and the range shrinks it. For
                        // example, rows 10 to 20 with 5 rows deleted from row 18 lose 3 rows and
                        // end at row 17.
                        int min = Math.Max(oldRef.Row, startIndex);
                        int max = Math.Min(oldRef.Row2, startIndex + count - 1);
                        if (!SyncDefinedReference())
                        {
                            _ref.Row2 = oldRef.Row2 - (max - min + 1);
                        }
                    }
                }
                else
                {
                    // Columns follow the same shift-and-shrink rules as rows.
                    if (startIndex < oldRef.Column)
                    {
                        if (!SyncDefinedReference())
                        {
                            _ref.Column -= Math.Min(count, oldRef.Column - startIndex);
                            _ref.Column2 -= Math.Min(count, oldRef.Column2 - startIndex + 1);
                        }
                    }
                    else if (startIndex <= oldRef.Column2)
                    {
                        int min = Math.Max(oldRef.Column, startIndex);
                        int max = Math.Min(oldRef.Column2, startIndex + count - 1);
                        if (!SyncDefinedReference())
                        {
                            _ref.Column2 = oldRef.Column2 - (max - min + 1);
                        }
                    }
                }
            }
            else
            {
                if (isRow)
                {
                    if (!SyncDefinedReference())
                    {
                        // An insert at or above the first row shifts the whole range, and one
                        // inside it grows the range. For example, with rows 10 to 20 and 2 rows
                        // inserted, an insert at row 10 gives rows 12 to 22, while one at row 15
                        // gives rows 10 to 22. Inserts below Row2 leave the range alone.
                        if (startIndex <= _ref.Row)
                        {
                            _ref.Row += count;
                            _ref.Row2 += count;
                        }
                        else if (startIndex <= _ref.Row2)
                        {
                            _ref.RowCount += count;
                        }
                    }
                }
                else if (!SyncDefinedReference())
                {
                    // Column inserts follow the same rules as row inserts.
                    if (startIndex <= _ref.Column)
                    {
                        _ref.Column += count;
                        _ref.Column2 += count;
                    }
                    else if (startIndex <= _ref.Column2)
                    {
                        _ref.ColumnCount += count;
                    }
                }
            }
        }

        protected internal override void OnChangeTableRange()
        {
            // Takes the table's full range; the column narrowing from the column ids is not
            // reapplied here.
            _ref = _table.HeaderDataRangeRef;
        }

        private bool IsDateTimeFormat(Worksheet worksheet, int fmtId)
        {
            // The id is looked up in the workbook's number formats, and a formatter is built with
            // the workbook set's culture and language package to test for date-time parts.
            NumberFormat numberFormat = worksheet._styleStorage._workbookStyleStorage._numberFormats.Get(fmtId);
            IFormatter formatter = numberFormat.FormatterInternal(worksheet._workbookSet.Culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.None, worksheet._workbookSet);
            return formatter.ContainsDateTimeFormat();
        }

        /// <summary>
        /// Returns the number format id shared by every data row of one source column. It returns 0
        /// when the rows disagree and -1 when nothing was contributed. A cell style block for a row
        /// takes precedence; rows without one fall back to row styles, then to the column style or
        /// the normal style.
        /// </summary>
        internal override int GetNumberFormat(int column)
        {
            WorksheetStyleStorage styleStorage = Worksheet._styleStorage;
            WorkbookStyleStorage workbookStyleStorage = styleStorage._workbookStyleStorage;
            var cellStyles = styleStorage._cellStyles;
            StyleData[] styleDataLookup = workbookStyleStorage._styleDatas._valueLookup;

            var columnStyles = styleStorage._columnStyles;
            int colIndex = Column + column;
            int row = Row;
            int row2 = row + RowCount - 1;

            // A negative key means the column has no column style, so the workbook's normal style
            // supplies the default format.
            int key = columnStyles.GetQuickAccessKey(colIndex);
            StyleData colStyle = key >= 0 ? styleDataLookup[columnStyles.GetValueFromQuickAccessKey(key)] : workbookStyleStorage._normalStyleData;
            long key2 = cellStyles.GetQuickAccessKey(colIndex);

            int commonNumberFormat = colStyle._numberFormatID;
            int numberFormat = -1;
            // A negative key means the column has no per-cell style map, so only row and column
            // styles apply.
            if (key2 < 0)
            {
                UpdateNumberFormat(ref numberFormat, GetCommonNumberFormatRows(row, row2, commonNumberFormat));
            }
            else
            {
                IntervalArray<int> cellStyleMap = cellStyles.GetValueFromQuickAccessKey(key2);
                int currentRow = row - 1;

                for (int blockIndex = cellStyleMap.NextNonEmptyBlockByIndex(currentRow, out int blockMinRow, out int blockMaxRow, out int blockValue);
                    blockIndex >= 0; blockIndex = cellStyleMap.NextNonEmptyBlock(blockIndex, out blockMinRow, out blockMaxRow, out blockValue))
                {
                    // Rows between the previous block and this one have no cell style, so row and
                    // column styles decide them.
                    if (blockMinRow > currentRow + 1)
                    {
                        UpdateNumberFormat(ref numberFormat, GetCommonNumberFormatRows(currentRow + 1, blockMinRow - 1, commonNumberFormat));
                    }

                    UpdateNumberFormat(ref numberFormat, styleDataLookup[blockValue]._numberFormatID);
                    currentRow = blockMaxRow;
                    // Once the result is 0 it can never change again, so the walk stops early.
                    if (currentRow >= row2 || numberFormat == 0)
                        break;
                }

                // Rows after the last cell style block still need to be checked.
                if (currentRow < row2 && numberFormat != 0)
                {
                    UpdateNumberFormat(ref numberFormat, GetCommonNumberFormatRows(currentRow + 1, row2, commonNumberFormat));
                }
            }

            return numberFormat;
        }

        /// <summary>
        /// Combines the formats of the row style blocks over row..row2. Rows without a row style
        /// use defaultNumberFormat. It returns the same -1, 0 or shared-id result as
        /// GetNumberFormat.
        /// </summary>
        internal int GetCommonNumberFormatRows(int row, int row2, int defaultNumberFormat)
        {
            WorksheetStyleStorage styleStorage = Worksheet._styleStorage;
            WorkbookStyleStorage workbookStyleStorage = styleStorage._workbookStyleStorage;
            StyleData[] styleDataLookup = workbookStyleStorage._styleDatas._valueLookup;
            var rowStyles = styleStorage._rowStyles;

            int commonNumberFormat = -1;
            int currentRow = row - 1;
            for (int rowStyleBlockIndex = rowStyles.NextNonEmptyBlockByIndex(currentRow, out int blockMinRow, out int blockMaxRow, out int blockValue);
                rowStyleBlockIndex >= 0; rowStyleBlockIndex = rowStyles.NextNonEmptyBlock(rowStyleBlockIndex, out blockMinRow, out blockMaxRow, out blockValue))
            {
                if (blockMinRow > currentRow + 1)
                {
                    // Rows in a gap between row style blocks take the default format.
                    UpdateNumberFormat(ref commonNumberFormat, defaultNumberFormat);
                }

                UpdateNumberFormat(ref commonNumberFormat, styleDataLookup[blockValue]._numberFormatID);
                currentRow = blockMaxRow;
                if (commonNumberFormat == 0 || currentRow >= row2)
                    break;
            }

            if (currentRow < row2)
            {
                UpdateNumberFormat(ref commonNumberFormat, defaultNumberFormat);
            }

            return commonNumberFormat;
        }

        private void UpdateNumberFormat(ref int numberFormat, int otherNumberFormat)
        {
            // A result of 0 is sticky, -1 takes the first id seen, and any different id forces 0.
            // For example, -1 with 14 gives 14, 14 with 14 stays 14, and 14 with 22 gives 0. An id
            // of 0 itself also ends the merge.
            if (numberFormat != 0)
            {
                if (numberFormat < 0)
                {
                    numberFormat = otherNumberFormat;
                }
                else if (numberFormat != otherNumberFormat)
                {
                    numberFormat = 0;
                }
            }
        }

        /// <summary>
        /// Builds one record per data row, each with one slot per column. Each column is then
        /// walked block by block through a ColumnDataJumper, and every cell is stored at record row
        /// minus firstRow.
        /// </summary>
        protected internal override PivotCacheRecords LoadCacheRecords()
        {
            // cache values for each cell
            int rowCount = RowCount;
            int columnCount = ColumnCount;
            PivotCacheRecord[] _records = new PivotCacheRecord[rowCount];
            for (int i = 0; i < rowCount; i++)
            {
                // Slots not written by any block keep their array default.
                _records[i] = new PivotCacheRecord(new PivotValue[columnCount]);
            }
            PivotCacheRecords cacheRecords = new PivotCacheRecords(_records);
            int firstRow = Row;
            int lastRow = firstRow + rowCount - 1;
            for (int i = 0; i < columnCount; i++)
            {
                int firstColumn = Column + i, lastColumn = firstColumn;
                int fieldIndex = i;
                Worksheet worksheet = Worksheet;
                Workbook workbook = worksheet.Workbook;
                var context = workbook._workbookSet._calcEngine._evaluationContext;
                Value work = context.AllocValue();
                ColumnDataJumper jumper = new ColumnDataJumper();
                ColumnData cd = jumper.Init(worksheet, firstColumn, lastColumn, firstRow, lastRow, false, true);
                var sharedStrings = workbook._sharedStrings;
                while (jumper.MoveNextBlock())
                {
                    // row2 to row3 is the worksheet row span of the current block, and ArrayIndex
                    // is where that block's values start in the typed array.
                    int startIndex, row, row2 = jumper.RowIndex, row3 = jumper.RowIndex2;
                    int columnIndex = jumper.ColumnData.ColumnIndex;
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.Empty:
                            for (row = row2; row <= row3; row++)
                            {
                                cacheRecords.SaveRecord(row - firstRow, fieldIndex, PivotValue.Empty);
                            }
                            break;

                        case ColumnData.DataType.DateTime:
                        {
                            long[] dateTimeArray = jumper.GetInt64Array();
                            startIndex = jumper.ArrayIndex;
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                // Date-times are stored as binary Int64 values and passed through
                                // CalcHelper.TruncateMillisecond before caching.
                                DateTime dateTime = DateTime.FromBinary(dateTimeArray[startIndex]);
                                cacheRecords.SaveRecord(row - firstRow, fieldIndex, new PivotValue(CalcHelper.TruncateMillisecond(dateTime)));
                            }
                            break;
                        }
                        case ColumnData.DataType.Int32:
                        {
                            startIndex = jumper.ArrayIndex;
                            int[] integerArray = jumper.GetInt32Array();
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                int value = integerArray[startIndex];
                                // The number format is looked up for each cell, so only cells
                                // formatted as date-time become dates.
                                int numberFormatId = worksheet.GetNumberFormat(row, columnIndex)._id;
                                bool containsDateTime = IsDateTimeFormat(worksheet, numberFormatId);
                                int rowIndex = row - firstRow;
                                if (containsDateTime)
                                {
                                    // NumberFormat Column may have Int32
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(DateTime.FromOADate(value)));
                                }
                                else
                                {
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue((double)value));
                                }
                            }
                            break;
                        }
                        case ColumnData.DataType.Error:
                        {
                            byte[] errors = jumper.GetByteArray();
                            startIndex = jumper.ArrayIndex;
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                // Each byte is cast straight to CalcError.
                                CalcError error = (CalcError) errors[startIndex];
                                cacheRecords.SaveRecord(row - firstRow, fieldIndex, new PivotValue(error));
                            }
                            break;
                        }
                        case ColumnData.DataType.Boolean:
                        {
                            byte[] booleans = jumper.GetByteArray();
                            startIndex = jumper.ArrayIndex;
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                // Only 0xFF counts as true; any other byte is false.
                                bool value = (booleans[startIndex] == 0xFF);
                                cacheRecords.SaveRecord(row - firstRow, fieldIndex, new PivotValue(value));
                            }
                            break;
                        }
                        case ColumnData.DataType.String:
                        {

                            int[] ids = jumper.GetInt32Array();
                            startIndex = jumper.ArrayIndex;
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                // String blocks hold shared-string ids, which are turned into text
                                // here.
                                string value = sharedStrings.GetText(ids[startIndex]);
                                cacheRecords.SaveRecord(row - firstRow, fieldIndex, new PivotValue(value));
                            }
                            break;
                        }
                        case ColumnData.DataType.Double:
                        {
                            startIndex = jumper.ArrayIndex;
                            double[] numbers = jumper.GetDoubleArray();
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                double value = numbers[startIndex];
                                int numberFormatId = worksheet.GetNumberFormat(row, columnIndex)._id;
                                bool containsDateTime = IsDateTimeFormat(worksheet, numberFormatId);
                                int rowIndex = row - firstRow;
                                if (containsDateTime)
                                {
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(CalcHelper.FromOADateWithoutMillisecond(value)));
                                }
                                else
                                {
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(value));
                                }
                            }
                            break;
                        }
                        case ColumnData.DataType.Formula:
                        {
                            var dataEntry = cd._dataBlock.Values[jumper.EntryIndex];
                            for (row = row2; row <= row3; row++)
                            {
                                int numberFormatId = worksheet.GetNumberFormat(row, columnIndex)._id;

                                // Formula cells are evaluated row by row into the shared work
                                // value, and the result is stored by its type. Result types not
                                // listed in the switch save nothing.
                                dataEntry.GetValue(context, cd, row, work, true);
                                Value value = work;

                                int rowIndex = row - firstRow;
                                switch (value.ValueType)
                                {
                                    case GrapeCity.CalcEngine.ValueType.Error:
                                    {
                                        cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(value.Error));
                                        break;
                                    }
                                    case GrapeCity.CalcEngine.ValueType.Empty:
                                    {
                                        cacheRecords.SaveRecord(rowIndex, fieldIndex, PivotValue.Empty);
                                        break;
                                    }
                                    case GrapeCity.CalcEngine.ValueType.Date:
                                    {
                                        cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(CalcHelper.TruncateMillisecond(value.Date)));
                                        break;
                                    }
                                    case GrapeCity.CalcEngine.ValueType.Boolean:
                                    {
                                        cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(value.Boolean));
                                        break;
                                    }
                                    case GrapeCity.CalcEngine.ValueType.String:
                                    {
                                        cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(value.Text));
                                        break;
                                    }
                                    case GrapeCity.CalcEngine.ValueType.Number:
                                    {
                                        // A numeric result under a date-time format is cached as a
                                        // date.
                                        bool containsDateTime = IsDateTimeFormat(worksheet, numberFormatId);
                                        if (containsDateTime)
                                        {
                                            // For Formula
                                            cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(CalcHelper.FromOADateWithoutMillisecond(value.Number)));
                                        }
                                        else
                                        {
                                            cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(value.Number));
                                        }
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                        case ColumnData.DataType.Decimal:
                        {
                            startIndex = jumper.ArrayIndex;
                            decimal[] decimals = jumper.GetDecimalArray();
                            for (row = row2; row <= row3; row++, startIndex++)
                            {
                                decimal input = decimals[startIndex];
                                int numberFormatId = worksheet.GetNumberFormat(row, columnIndex)._id;
                                bool containsDateTime = IsDateTimeFormat(worksheet, numberFormatId);
                                int rowIndex = row - firstRow;
                                if (containsDateTime)
                                {
                                    // Decimals are cast to double both for the date conversion and
                                    // for plain numbers.
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue(CalcHelper.FromOADateWithoutMillisecond((double)input)));
                                }
                                else
                                {
                                    cacheRecords.SaveRecord(rowIndex, fieldIndex, new PivotValue((double) input));
                                }
                            }
                            break;
                        }
                        // These block types save nothing, so their slots keep the array default.
                        case ColumnData.DataType.Object:
                            break;
                        case ColumnData.DataType.Int64:
                            break;
                        case ColumnData.DataType.UInt64:
                            break;
                        case ColumnData.DataType.TimeSpan:
                            break;
                        case ColumnData.DataType.Char:
                            break;
                    }
                }
            }
            return cacheRecords;
        }
    }
}
