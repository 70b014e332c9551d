/*
 * Implements the worksheet side of formula calculation, serving as the reference source the calc
 * engine reads cell values, texts and expressions from. Cells live in a per-column
 * WorksheetDataStorage and dependencies in a DependencyTree. Range reads first expand -1
 * coordinates to whole rows or columns, then calculate the range through the data storage, then
 * copy results row-major into caller arrays. Dynamic-array results are written as spilled ranges,
 * dependents are notified and a spill dependency is added. Data tables are supported by flagging
 * their formula cells, dirtying table areas, and injecting and rejecting temporary input values
 * with a recalculation after each. Several calculation entry points save and restore the context's
 * circular-detection flag around their work.
 */
namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.CalcEngine;
    using GrapeCity.Spreadsheet.UI;
    using BuiltInDatas = GrapeCity.CalcEngine.BuiltInDatas;
    using CalcErrors = GrapeCity.CalcEngine.CalcError;
    using Debug = System.Diagnostics.Debug;
    using Regex = System.Text.RegularExpressions.Regex;
    using StringBuilder = System.Text.StringBuilder;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    /// <summary>
    /// Hidden from editor browsing. Besides IReferenceSource, it implements IComparable to order
    /// sheets, and IWorksheetDataStorage, whose members simply forward to _dataStorage.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class WorksheetBase : IReferenceSource, IComparable, IWorksheetDataStorage
    {
        /// <summary>
        /// Backing field for Name. The public setter rejects null and empty, but the constructor
        /// and SetName write it directly.
        /// </summary>
        private string _name;
        /// <summary>
        /// Created by the constructor unless preventCreateDataStorage is true. Nearly every member
        /// dereferences it, so a derived type that skips creation must assign it before use.
        /// </summary>
        internal WorksheetDataStorage _dataStorage;
        internal DependencyTree _dependencyTree;
        /// <summary>
        /// Counters checked only for being nonzero, by IsFormulaArrayEnable and
        /// IsTableFormulaAvailable, to decide whether array or table calculation is needed.
        /// </summary>
        internal int _arrayFormulaCount, _tableFormulaCount;
        internal Dictionary<string, DefinedName> _definedNameDict;
        internal Workbook _workbook;
        internal WorkbookSet _workbookSet;
        /// <summary>
        /// _sheetId orders sheets of the same workbook in CompareTo and is the hash code.
        /// </summary>
        internal int _sheetId, _localSheetId;
        /// <summary>
        /// Starts true in the constructor.
        /// </summary>
        internal bool _enableCalculation;
        internal LayoutManager _layoutManager;
        private bool _isDisposed;

        internal bool IsDisposed
        {
            get => _isDisposed;
            set => _isDisposed = value;
        }

        public bool EnableCalculation
        {
            get => _enableCalculation;
            set
            {
                // Nothing happens when the value is unchanged.
                if (_enableCalculation != value)
                {
                    // The assignment stores the new value and tests it in one step. Only switching
                    // from false to true dirties every cell, so the sheet recalculates everything
                    // it skipped while off. Switching to false leaves dirty state as it is.
                    if (_enableCalculation = value)
                    {
                        _dataStorage.DirtyAllCells();
                    }
                }
            }
        }

        public abstract int RowCount { get; set; }
        public abstract int ColumnCount { get; set; }

        public virtual string Name
        {
            get => _name;
            set
            {
                // Null and empty both throw ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                _name = value;
            }
        }

        /// <summary>
        /// Skips the empty-name check in Name, so internal callers can assign any string.
        /// </summary>
        internal void SetName(string name) => _name = name;

        /// <summary>
        /// Exposed to the calc engine through the explicit IReferenceSource.Get3DReferenceIndex.
        /// </summary>
        protected abstract int Get3DReferenceIndex();

        /// <summary>
        /// Exposed through the explicit IReferenceSource.GetReferenceExpression overload that takes
        /// only the formula engine.
        /// </summary>
        private protected abstract Expression GetReferenceExpression(FormulaEngine formulaEngine);

        #region Value

        /// <summary>
        /// Reads a single cell into result. The IReferenceSource path passes directValue as true,
        /// while other callers get the default false.
        /// </summary>
        internal abstract void GetValue(
            SpreadEvaluationContext context,
            int row,
            int column,
            PrimitiveValue result,
            bool directValue = false);

        /// <summary>
        /// Reads a single cell into a CellValue passed by reference. The public GetValue overload
        /// casts its context and forwards here.
        /// </summary>
        internal abstract void GetValue(
            SpreadEvaluationContext context,
            int row,
            int column,
            ref CellValue result);

        /// <summary>
        /// A null name becomes an empty string. Calculation is enabled from the start.
        /// </summary>
        internal WorksheetBase(string name = null, bool preventCreateDataStorage = false)
        {
            _name = name ?? "";
            if (!preventCreateDataStorage)
            {
                _dataStorage = new WorksheetDataStorage(this);
            }

            _enableCalculation = true;
        }

        /// <summary>
        /// Supplies the names collection for this sheet.
        /// </summary>
        internal abstract Names GetNames();

        #endregion Value

        #region IReferenceSource Member

        /// <summary>
        /// Worksheets always accept 3D references and are never the undefined source.
        /// </summary>
        bool IReferenceSource.Supports3DReference => true;

        bool IReferenceSource.IsUndefined() => false;

        /// <summary>
        /// Without a workbook the sheet reports Spreadsheet compatibility.
        /// </summary>
        WorkbookCompatibility IReferenceSource.Compatibility => _workbook != null ? _workbook.Compatibility : WorkbookCompatibility.Spreadsheet;

        /// <summary>
        /// 別のシートからダーティフラグを立てるために使用するプロパティです。
        /// </summary>
        internal virtual bool RequireCalculationCallback => _dataStorage._requireCalculationCallback;

        /// <summary>
        /// 配列数式があるか取得します。
        /// 配列計算を行うかどうかの判断に使用します。
        /// </summary>
        /// <returns>配列数式がある場合はtrue、それ以外はfalse。</returns>
        internal bool IsFormulaArrayEnable() => _arrayFormulaCount != 0;

        /// <summary>
        /// 表があるか
        /// </summary>
        internal bool IsTableFormulaAvailable() => _tableFormulaCount != 0;

        /// <summary>
        /// The base version finds no table and returns Reference.Empty. SetDataTableCellDirty
        /// relies on the returned range's corner and edges.
        /// </summary>
        internal virtual Reference FindDataTable(int row, int column, bool isHeaderCell) => Reference.Empty;

        /// <summary>
        /// Dirties the part of a data table that depends on one calculation cell. The choice
        /// depends on where that cell sits relative to the table's top-left corner. At the corner,
        /// the whole interior is dirtied. On the top row, the column below the cell is dirtied.
        /// Anywhere else, the row to its right is dirtied. For a table spanning rows 2..10 and
        /// columns 3..6, cell (2,5) dirties rows 3..10 of column 5, and cell (7,3) dirties columns
        /// 4..6 of row 7.
        /// </summary>
        internal void SetDataTableCellDirty(int tblCalculationRow, int tblCalculationColumn, ref DependentCellsData dependentCellsData, bool movingCircularToUntouched)
        {
            var tableRange = FindDataTable(tblCalculationRow, tblCalculationColumn, true);
            // The header row is excluded by starting at Row + 1.
            if (tblCalculationRow == tableRange.Row)
            {
                if (tblCalculationColumn == tableRange.Column)
                {
                    _dataStorage.SetDirty(tableRange.Row + 1, tableRange.Column + 1,
                        tableRange.Row2, tableRange.Column2, ref dependentCellsData, movingCircularToUntouched, true);
                }
                else
                {
                    _dataStorage.SetDirty(tableRange.Row + 1, tblCalculationColumn,
                        tableRange.Row2, tblCalculationColumn, ref dependentCellsData, movingCircularToUntouched, true);
                }
            }
            else
            {
                // The header column is excluded by starting at Column + 1.
                _dataStorage.SetDirty(tblCalculationRow, tableRange.Column + 1,
                    tblCalculationRow, tableRange.Column2, ref dependentCellsData, movingCircularToUntouched, true);
            }
        }

        /// <summary>
        /// Same area selection as the overload above. It passes DependentCellsData.Empty and false
        /// as the last SetDirty argument instead of collecting dependents.
        /// </summary>
        internal void SetDataTableCellDirty(int tblCalculationRow, int tblCalculationColumn, bool movingCircularToUntouched)
        {
            var tableRange = FindDataTable(tblCalculationRow, tblCalculationColumn, true);
            if (tblCalculationRow == tableRange.Row)
            {
                if (tblCalculationColumn == tableRange.Column)
                {
                    _dataStorage.SetDirty(tableRange.Row + 1, tableRange.Column + 1,
                        tableRange.Row2, tableRange.Column2,
                        ref DependentCellsData.Empty, movingCircularToUntouched, false);
                }
                else
                {
                    _dataStorage.SetDirty(tableRange.Row + 1, tblCalculationColumn,
                        tableRange.Row2, tblCalculationColumn,
                        ref DependentCellsData.Empty, movingCircularToUntouched, false);
                }
            }
            else
            {
                _dataStorage.SetDirty(tblCalculationRow, tableRange.Column + 1,
                    tblCalculationRow, tableRange.Column2,
                    ref DependentCellsData.Empty, movingCircularToUntouched, false);
            }
        }

        /// <summary>
        /// Virtual so derived sheets can change how a calculated cell is reported. The base
        /// forwards to the data storage.
        /// </summary>
        internal virtual void CalculationCallback(int row, int column)
        {
            _dataStorage.CalculationCallback(row, column);
        }

        /// <summary>
        /// 依存セルの中にVOLATILE関数があるセルをダーティにする
        /// </summary>
        internal void TriggerVolatileCells()
        {
            // Does nothing when the engine reports no volatile cells.
            var calcEngine = _workbookSet._calcEngine;
            if (!calcEngine.IsVolatileCellsAvailable()) return;
            calcEngine.TriggerVolatileCells();
        }

        /// <summary>
        /// Sheets in the same workbook compare by sheet id, and sheets in different workbooks
        /// compare by workbook name using string.Compare. A worksheet sorts before an
        /// UndefinedReferenceSource or a WorkbookBase (-1) and after any other object, including
        /// null (1).
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var sheet = obj as WorksheetBase;
            if (sheet != null)
            {
                if (_workbook == sheet._workbook)
                {
                    // The sign of the id difference gives the order. For example, ids 3 and 5 give
                    // -2, so this sheet sorts first.
                    return _sheetId - sheet._sheetId;
                }

                return string.Compare(_workbook._name, sheet._workbook._name);
            }

            if (obj is UndefinedReferenceSource ||
                obj is WorkbookBase)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Sealed and based only on _sheetId, matching the same-workbook ordering in CompareTo.
        /// </summary>
        public sealed override int GetHashCode() => _sheetId;

        internal virtual bool IsExternalWorksheet() => false;

        int IReferenceSource.Get3DReferenceIndex() => Get3DReferenceIndex();

        bool IReferenceSource.Date1904 => false;

        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine) => GetReferenceExpression(formulaEngine);

        /// <summary>
        /// Always builds a StructuredReferenceExpression from the given table, specifiers and
        /// column ids. The formula engine argument is not used.
        /// </summary>
        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine,
            IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2) => new StructuredReferenceExpression(structuredObject, itemSpecifiers, columnId, columnId2);
        /// <summary>
        /// Rebinds an existing structured expression to structuredTable. A
        /// StructuredWorksheetExpression keeps its item specifiers and range reference, with the
        /// table cast to ICalcWorksheet. Otherwise the expression is read as a
        /// StructuredReferenceExpression and its specifiers and column pair are copied.
        /// </summary>
        Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredTable, Expression referenceExpression)
        {
            var structuredWorkSheetExpression = referenceExpression as StructuredWorksheetExpression;
            if (structuredWorkSheetExpression != null)
            {
                return new StructuredWorksheetExpression((ICalcWorksheet)structuredTable, structuredWorkSheetExpression.ItemSpecifiers, structuredWorkSheetExpression._rangeReference);
            }

            var structuredTableExpr = referenceExpression as StructuredReferenceExpression;
            return new StructuredReferenceExpression(structuredTable, structuredTableExpr.ItemSpecifiers, structuredTableExpr.ColumnId, structuredTableExpr.ColumnId2);
        }

        /// <summary>
        /// The engine path always reads with directValue set to true.
        /// </summary>
        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result)
            => GetValue((SpreadEvaluationContext)context, row, column, (PrimitiveValue)result, true);

        public virtual void GetValue(IEvaluationContext context, int row, int column, ref CellValue result)
            => GetValue((SpreadEvaluationContext)context, row, column, ref result);

        /// <summary>
        /// The context is ignored. Text comes from GetTextCore.
        /// </summary>
        string IReferenceSource.GetText(IEvaluationContext context, int row, int column) => GetTextCore(row, column);

        /// <summary>
        /// Returns null when the column has no stored data. Otherwise the column decides what it
        /// holds for that row.
        /// </summary>
        public Expression GetExpression(int row, int column)
        {
            var columnData = _dataStorage[column];
            return columnData?.GetExpression(row);
        }

        #endregion IReferenceSource Member

        #region GetFormattedText

        internal string GetFormattedText(double dblValue, IFormatter dataFormatter)
        {
            // A failed number format yields an empty string rather than the raw number.
            FormatResult result = dataFormatter.Format(dblValue, _workbook.FormatOptions);
            return result.Success ? result.Text : "";
        }

        internal string GetFormattedText(DateTime date, IFormatter dataFormatter)
        {
            // Date and TimeSpan results return Text without checking success.
            FormatResult result = dataFormatter.Format(date, _workbook.FormatOptions);
            return result.Text;
        }

        internal string GetFormattedText(TimeSpan ts, IFormatter dataFormatter)
        {
            FormatResult result = dataFormatter.Format(ts, _workbook.FormatOptions);
            return result.Text;
        }

        internal string GetFormattedText(string text, IFormatter dataFormatter)
        {
            // A string that cannot be formatted is shown unchanged.
            FormatResult result = dataFormatter.Format(text, _workbook.FormatOptions);
            return result._success ? result.Text : text;
        }

        internal string GetFormattedText(bool value, IFormatter dataFormatter)
        {
            // Booleans use FormatOptions.None instead of the workbook options. On failure they
            // fall back to the built-in TRUE and FALSE texts.
            FormatResult result = dataFormatter.Format(value, FormatOptions.None);
            if (!result._success)
            {
                return value ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
            }

            return result.Text;
        }
        internal string GetFormattedText(object obj, IFormatter dataFormatter)
        {
            // Falls back to the object's ToString when formatting fails.
            FormatResult result = dataFormatter.Format(obj, _workbook.FormatOptions);
            return result._success ? result.Text : obj.ToString();
        }

        /// <summary>
        /// Dispatches on the value type. Errors become localized error text from the language
        /// package and then, like strings, pass through string formatting. Logical values repeat
        /// the boolean rule inline. Numbers, dates, time spans and objects go to their typed
        /// overloads. Any other type yields an empty string.
        /// </summary>
        internal string GetFormattedText(PrimitiveValue value, IFormatter dataFormatter)
        {
            string text;
            switch (value._valueType)
            {
                case ValueType.Error:
                    text = _workbookSet.LanguagePackage.GetErrorText(value._error);
                    break;
                case ValueType.Logical:
                    FormatResult result = dataFormatter.Format(value._boolean, FormatOptions.None);
                    if (!result._success)
                    {
                        return value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
                    }
                    return result.Text;
                case ValueType.String:
                    text = value._text;
                    break;
                case ValueType.Number:
                    return GetFormattedText(value._number, dataFormatter);
                case ValueType.Date:
                    return GetFormattedText(value._date, dataFormatter);
                case ValueType.TimeSpan:
                    return GetFormattedText(value._timeSpan, dataFormatter);
                case ValueType.Object:
                    return GetFormattedText((object)value._obj, dataFormatter);
                default:
                    return "";
            }
            return GetFormattedText(text, dataFormatter);
        }
        #endregion GetFormattedText

        /// <summary>
        /// Public entry that uses the calc engine's shared evaluation context and its spilled-array
        /// setting. The returned byte is an error code, and TrimDataRange treats 0 as success.
        /// </summary>
        public byte EnsureCalculated(int row, int column, int row2, int column2, bool notifyUI = false)
        {
            var ctx = _workbookSet._calcEngine._evaluationContext;
            return EnsureCalculated(ctx, row, column, row2, column2, ctx._enableSpilledArray, notifyUI);
        }

        internal virtual byte EnsureCalculated(SpreadEvaluationContext context, int row, int column, int row2, int column2,
            bool enableDynamicArray, bool notifyUI = false)
        {
            // Saves the caller's circular flag and restores it after the call, so a cycle found
            // while calculating this range does not change the caller's state.
            var circularDetected = context._circularDetected;
            var error = _dataStorage.EnsureCalculated(context, row, column, row2, column2, enableDynamicArray, notifyUI, true, false);
            context._circularDetected = circularDetected;
            return error;
        }

        /// <summary>
        /// True for a sheet with zero rows or zero columns.
        /// </summary>
        internal bool ContainsNoCell() => RowCount == 0 || ColumnCount == 0;

        /// <summary>
        /// Produces the reference that a spilled-array reference to one cell resolves to. The
        /// cell's formula is calculated first. A spilling result yields its whole spilled area, and
        /// any other formula result yields the cell alone. A cell without an actual formula sets a
        /// reference error on the context instead.
        /// </summary>
        internal void GetSpilledArrayReference(SpreadEvaluationContext context, int row, int column,
            GrapeCity.CalcEngine.Value result)
        {
            var columnData = _dataStorage[column];
            if (columnData != null)
            {
                ref var formula = ref columnData.TryGetFormulaDataRef(row, out var formulaExists);
                if (formulaExists && formula.IsActualFormula())
                {
                    columnData.EnsureCalculated(context, row, row);
                    // The formula data is read again after EnsureCalculated, so the switch sees
                    // the state that calculation left.
                    formula = ref columnData.TryGetFormulaDataRef(row, out _);
                    switch (formula._valueType)
                    {
                        case FormulaData.ValueType.SpilledArray:
                            var spilledRange = formula.ArrayReference;
                            // Deltas are offsets from the anchor. For example, an anchor at (4,2)
                            // with RowDelta 2 and ColumnDelta 1 gives rows 4..6 and columns 2..3.
                            result.SetReference(row, column, row + spilledRange.RowDelta, column + spilledRange.ColumnDelta, this);
                            break;
                        default:
                            result.SetReference(row, column, row, column, this);
                            break;
                    }
                    return;
                }
            }

            context.Error = CalcErrors.ReferenceError;
        }

        #region Value & Formula

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool refersArrayFormula)
            => GetValue(context, row, column, row2, column2, result, refersArrayFormula);

        /// <summary>
        /// Expands whole-row or whole-column markers, calculates the range, then copies it. With
        /// refersArrayFormula set, empty cells are kept as empty instead of being turned into
        /// zeros.
        /// </summary>
        private protected virtual void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool refersArrayFormula)
        {
            var dataStorage = _dataStorage;
            RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            var context2 = (SpreadEvaluationContext)context;
            dataStorage.EnsureCalculated(context2, row, column, row2,
                column2, context2._enableSpilledArray, notifyUI: false, true, false);
            bool isDataBinding = IsBindingData();
            GetValue(context2, dataStorage, row, column, row2, column2,
                isDataBinding, (ArrayConstants)result, keepEmptyValue: refersArrayFormula);
        }

        /// <summary>
        /// Fills arrayConstants row-major, so the item for (r, c) sits at (r - row) * width + (c -
        /// column). Each column is filled by starting at its column offset and stepping by width.
        /// For example, with width 3 and height 2, column offset 1 writes items 1 and 4.
        /// </summary>
        internal static void GetValue(SpreadEvaluationContext context, WorksheetDataStorage dataStorage,
            int row, int column, int row2, int column2, bool isDataBinding, ArrayConstants arrayConstants, bool keepEmptyValue)
        {
            // Empty cells become zero only when the context evaluates empty cells as zero and the
            // caller did not ask to keep empties.
            var emptyValue = !keepEmptyValue && context.EMPTY_CELL_EVALUATED_TYPE == FormulaData.ValueType.Zero;

            var items = arrayConstants.GetArrayItems();
            var width = arrayConstants._columnCount;
            var height = arrayConstants._rowCount;
            var arrayConstantsLength = arrayConstants.Length;
            // 寸法はrowCountと一致
            var arrayBuffer = new CellValue[height];

            for (int destColumn = column; destColumn <= column2; destColumn++)
            {
                int index = destColumn - column;
                // For bound data, the column is built for the requested rows. Otherwise the stored
                // column is used and may be null.
                var columnData = isDataBinding ? dataStorage.GetDataBindingColumnData(destColumn, row, row2) : dataStorage[destColumn];
                if (columnData == null)
                {
                    if (emptyValue)
                    {
                        // The do/while writes the first item before testing, which is valid
                        // because index is smaller than width, and width is at most the array
                        // length.
                        do
                        {
                            items[index].SetZero();
                        } while ((index += width) < arrayConstantsLength);
                    }
                    else
                    {
                        do
                        {
                            items[index].Reset();
                        } while ((index += width) < arrayConstantsLength);
                    }

                    continue;
                }

                // Fills arrayBuffer with one value per row in row..row2, then scatters them down
                // the column's slots.
                columnData.GetSpilledValueRange(context, row, row2, arrayBuffer, keepEmptyValue);
                for (int destRow = 0; destRow < height; destRow++)
                {
                    items[index] = arrayBuffer[destRow];
                    index += width;
                }
            }
        }

        void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] spilledValues, int writeIndex)
            => GetValue(context, row, column, row2, column2, spilledValues, writeIndex);

        private protected virtual void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] spilledValues, int writeIndex)
        {
            GetValue((SpreadEvaluationContext)context, _dataStorage, row, column, row2, column2, spilledValues, writeIndex);
        }

        /// <summary>
        /// Writes values row-major into spilledValues starting at writeIndex, in the same layout as
        /// the array overload. Columns with no data are filled with zero, whatever the context's
        /// empty-cell setting.
        /// </summary>
        internal static void GetValue(SpreadEvaluationContext spreadEvaluationContext, WorksheetDataStorage dataStorage,
            int row, int column, int row2, int column2, CellValue[] spilledValues, int writeIndex)
        {
            var height = row2 - row + 1;
            if (height != 1)
            {
                var width = column2 - column + 1;
                // Per-column buffer of height values, scattered into the output by stepping width
                // each row.
                var buff = new CellValue[height];
                // bufLimit is writeIndex plus width*height. For example,
                // writeIndex 0 with a 2x3 range gives 6, so index stops after 5.
                var bufLimit = writeIndex + width * height;
                for (int destColumn = column; destColumn <= column2; destColumn++)
                {
                    var index = writeIndex + (destColumn - column);
                    var columnData = dataStorage[destColumn];
                    if (columnData == null)
                    {
                        do
                        {
                            spilledValues[index].SetZero();
                        } while ((index += width) < bufLimit);

                        continue;
                    }

                    columnData.GetSpilledValueRange(spreadEvaluationContext, row, row2, buff);
                    for (int destRow = 0; destRow < height; destRow++)
                    {
                        spilledValues[index] = buff[destRow];
                        index += width;
                    }
                }
            }
            else
            {
                // A single-row range is handed to the storage in one call that writes
                // column..column2 straight from writeIndex.
                dataStorage.GetSpilledValueRange(row, column, column2, spilledValues, writeIndex, true);
            }
        }

        /// <summary>
        /// -1 in Row means every row and -1 in Column means every column, so the missing bounds are
        /// filled from RowCount and ColumnCount. For example, Row -1 with Column 2..3 becomes rows
        /// 0..RowCount-1 of columns 2..3, and both -1 becomes the whole sheet.
        /// </summary>
        public void RefineAccessibleRangeReference(ref Reference rangeRef)
        {
            if (rangeRef.Row == -1)
            {
                if (rangeRef.Column == -1)
                {
                    rangeRef.Row = 0;
                    rangeRef.Column = 0;
                    rangeRef.Row2 = RowCount - 1;
                    rangeRef.Column2 = ColumnCount - 1;
                }
                else
                {
                    rangeRef.Row = 0;
                    rangeRef.Row2 = RowCount - 1;
                }
            }
            else if (rangeRef.Column == -1)
            {
                rangeRef.Column = 0;
                rangeRef.Column2 = ColumnCount - 1;
            }
        }

        /// <summary>
        /// Same expansion for separate coordinates. The start is moved to 0 only when the sheet has
        /// at least one row or column. With RowCount 0, row2 becomes -1 and row stays -1, giving a
        /// range callers' loops skip.
        /// </summary>
        internal void RefineAccessibleRangeReference(ref int row, ref int column, ref int row2, ref int column2)
        {
            Debug.Assert(RowCount >= 0);
            if (row == -1)
            {
                if (column == -1)
                {
                    row2 = RowCount - 1;
                    if (row2 >= 0)
                    {
                        row = 0;
                    }

                    column2 = ColumnCount - 1;
                    if (column2 >= 0)
                    {
                        column = 0;
                    }
                }
                else
                {
                    row2 = RowCount - 1;
                    if (row2 >= 0)
                    {
                        row = 0;
                    }
                }
            }
            else if (column == -1)
            {
                column2 = ColumnCount - 1;
                if (column2 >= 0)
                {
                    column = 0;
                }
            }
        }

        /// <summary>
        /// Same expansion on a RangeReference's corners. Like the Reference overload, it has no
        /// zero-size guard.
        /// </summary>
        internal void RefineAccessibleRangeReference(ref RangeReference rangeRef)
        {
            if (rangeRef._topLeft._row == -1)
            {
                if (rangeRef._topLeft._column == -1)
                {
                    rangeRef._topLeft._row = 0;
                    rangeRef._topLeft._column = 0;
                    rangeRef._bottomRight._row = RowCount - 1;
                    rangeRef._bottomRight._column = ColumnCount - 1;
                }
                else
                {
                    rangeRef._topLeft._row = 0;
                    rangeRef._bottomRight._row = RowCount - 1;
                }
            }
            else if (rangeRef._topLeft._column == -1)
            {
                rangeRef._topLeft._column = 0;
                rangeRef._bottomRight._column = ColumnCount - 1;
            }
        }

        void IReferenceSource.EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2)
        {
            // Whole-row or whole-column markers must be expanded before calculating, because the
            // storage works on concrete bounds.
            RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            // このメソッドを呼ぶ場合、そもそもダイナミック配列数式はオフ
            EnsureCalculatedWithoutDynamicArray((SpreadEvaluationContext)context, row, column, row2, column2, true);
        }

        /// <summary>
        /// Returns whether a circular reference was detected while calculating this range, then
        /// restores the flag the context had on entry.
        /// </summary>
        internal bool EnsureCalculatedWithoutDynamicArray(SpreadEvaluationContext context, int row, int column, int row2, int column2, bool notifyUI)
        {
            var circularDetected = context._circularDetected;

            _dataStorage.EnsureCalculated(context, row, column, row2, column2,
              context._enableSpilledArray, notifyUI, true, false);

            var ret = context._circularDetected;
            context._circularDetected = circularDetected;
            return ret;
        }

        /// <summary>
        /// Calculates a single data-table calculation cell through EnsureCalculatedCore with
        /// dynamic arrays enabled, restoring the context's circular flag afterwards.
        /// </summary>
        internal void EnsureCalculatedDataTableCalculationCell(SpreadEvaluationContext context, int row, int column)
        {
            var circularDetected = context._circularDetected;

            _dataStorage.EnsureCalculatedCore(context, row, column, row, column,
              true, notifyUI: false, true, false, false);

            context._circularDetected = circularDetected;
        }
        #endregion Value & Formula

        #region Dynamic Array Spilled Calculation
        /// <summary>
        /// Notifies dependents of a spilled area, including cells the previous spill covered that
        /// the new range does not. The old bottom-right is the anchor plus the old deltas. If the
        /// old area reaches past the new one on one side only, the leftover strip is notified
        /// separately. Otherwise the notified area is grown to the old corner. The dependency tree
        /// is updated last unless the engine forbids changing expression range structure.
        /// </summary>
        private void ExpandSpilledRange(CalculationEngine engine, int row, int column, int row2, int column2, int exprRangeIndex,
            global::CellRange oldArrayReference, bool isCalculatingDataTableCell, FormulaData.FormulaDataFlags flags = FormulaData.FormulaDataFlags.None)
        {
            if (oldArrayReference != null)
            {
                var spilledAreaRow = row + oldArrayReference.RowDelta;
                var spilledAreaColumn = column + oldArrayReference.ColumnDelta;
                // Example: a new spill at (0,0) covers rows 0..2 and columns 0..1. Old deltas 4
                // and 1 put the old corner at (4,1), so the area grows to rows 0..4. Old deltas 4
                // and 0 instead notify rows 3..4 of column 0 separately.
                if (spilledAreaRow > row2)
                {
                    if (spilledAreaColumn < column2)
                    {
                        engine.RequestNotifyDependencySpilledArray(this,
                            row2 + 1, column, spilledAreaRow, spilledAreaColumn, false, isCalculatingDataTableCell, flags, exprRangeIndex);
                    }
                    else
                    {
                        column2 = spilledAreaColumn;
                        row2 = spilledAreaRow;
                    }
                }
                else if (spilledAreaColumn > column2)
                {
                    // Old area extends right but not below. A shorter old area gets its right-hand
                    // strip notified, and an equal-height one widens column2.
                    if (spilledAreaRow < row2)
                    {
                        engine.RequestNotifyDependencySpilledArray(this,
                            row, column2 + 1, spilledAreaRow, spilledAreaColumn, false, isCalculatingDataTableCell, flags, exprRangeIndex);
                    }
                    else
                    {
                        column2 = spilledAreaColumn;
                    }
                }
            }

            engine.RequestNotifyDependencySpilledArray(this,
                row, column, row2, column2, false, isCalculatingDataTableCell, flags, exprRangeIndex);

            if (!engine.IsPreventChangingExpressionRangeStructure)
            {
                engine.NotifyDependencyTree(false, false);
            }
        }

        // 範囲を指定してスピルセルを拡大
        internal void ExpandSpilledArray(SpreadEvaluationContext context, int row, int column, int row2, int column2,
            global::CellRange arrayReference, global::CellRange oldArrayReference, int exprRangeIndex, FormulaData.FormulaDataFlags flags = FormulaData.FormulaDataFlags.None)
        {
            var workbookSet = _workbookSet;
            var calcEngine = workbookSet._calcEngine;
            var suspendsProcessPendingDynamicArray = calcEngine._suspendsProcessPendingDynamicArray;
            // The previous suspension state is saved and written back after the storage has been
            // updated.
            calcEngine._suspendsProcessPendingDynamicArray = true;
            bool notify = (flags & FormulaData.FormulaDataFlags.Calculated) != 0;
            // A result carrying a worksheet is copied from that reference. Otherwise it is written
            // from its values.
            if (arrayReference.Worksheet != null)
            {
                var error = context._circularDetected;
                _dataStorage.SetSpilledArrayFromReference(context, row, column, row2, column2, arrayReference, notify);
                calcEngine._expressionRanges[exprRangeIndex].State |= ExpressionRangeState.SpilledArray;
                if (notify)
                {
                    // True only when no cycle was known before this write and one was detected
                    // during it. In that case the spilled cells are marked circular for this
                    // expression range.
                    if (!error && error != context._circularDetected)
                    {
                        _dataStorage.SetCircular(row, column, row2, column2, exprRangeIndex);
                    }

                    ExpandSpilledRange(calcEngine, row, column, row2, column2, exprRangeIndex, oldArrayReference, context._isCalculatingDataTableCell, flags);
                    if (workbookSet._isUIManagerAttached)
                    {
                        workbookSet._uiManager.AppendDataChanged(this, row, column, row2, column2, UI.ActionCategory.Data);
                    }
                }
            }
            else
            {
                _dataStorage.SetSpilledArrayFromValues(context, row, column, row2, column2, arrayReference, notify);
                calcEngine._expressionRanges[exprRangeIndex].State |= ExpressionRangeState.SpilledArray;
                if (notify)
                {
                    ExpandSpilledRange(calcEngine, row, column, row2, column2, exprRangeIndex, oldArrayReference,
                        context._isCalculatingDataTableCell, flags);
                    if (workbookSet._isUIManagerAttached)
                    {
                        workbookSet._uiManager.AppendDataChanged(this, row, column, row2, column2, UI.ActionCategory.Data);
                    }
                }
            }
            // Restored before adding the dependency, so this does not run while processing is
            // suspended.
            calcEngine._suspendsProcessPendingDynamicArray = suspendsProcessPendingDynamicArray;

            // スピル先セルに依存ツリーを立てる
            // スピルの拡大範囲に依存ツリーを立てるのは実際に拡大範囲を評価するときにやる
            if (notify)
            {
                // Spilled cells depend on the formula through FormulaSpilledArray, with the anchor
                // row passed in. As the existing comment says, dependencies for the enlarged area
                // are added when that area is evaluated.
                _dependencyTree.AddDependency(row, column, row2, column2, PrecedentFlags.FormulaSpilledArray, exprRangeIndex, row);
            }
        }

        /// <summary>
        /// 指定した範囲がスピル可能な状態か判定します。
        /// 重複範囲に配列数式があったり、テーブルがある場合はスピル不可能です。
        /// すでにスピル範囲になっているところは、自分のスピル範囲でもスピルNGです。
        /// </summary>
        /// <param name="row">スピルしたい行</param>
        /// <param name="column">スピルしたい列</param>
        /// <param name="row2">スピルしたい行２</param>
        /// <param name="column2">スピルしたい列２</param>
        /// <param name="exprRangeIndex">式範囲インデックス(スピル判定でお互いがスピル先にあるのを防ぐ)</param>
        /// <param name="overlapTable">テーブルと重複していることを示すフラグ</param>
        /// <returns>スピル可能な状態はtrueを、それ以外の場合はfalse。</returns>
        internal virtual bool IsSpillable(int row, int column, int row2, int column2, int exprRangeIndex, out bool overlapTable)
        {
            // The base never reports a table overlap. It only asks the storage, which receives
            // exprRangeIndex so a formula is not blocked by its own spill.
            overlapTable = false;
            return _dataStorage.IsSpillable(row, column, row2, column2, exprRangeIndex);
        }
        #endregion Dynamic Array Spilled Calculation

        // ユーザーに公開されているAPIを使用する
        #region Value
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public object GetValue(int row, int column) => _dataStorage.GetValue(row, column);

        /// <summary>
        /// Thin forwards to the data storage. PreviousNonEmptyRowInColumn chooses between GetValue
        /// and GetUnspilledValue through its unspilledValue flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal object GetValueDirect(int row, int column) => _dataStorage.GetValueDirect(row, column);

        public object GetUnspilledValue(int row, int column) => _dataStorage.GetUnspilledValue(row, column);
        #endregion Value

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool IsBindingData() => _dataStorage.IsBindingData();

        /// <summary>
        /// A negative column searches the whole storage for the nearest non-empty row above
        /// excludeRow. Otherwise the per-column search runs with the column data looked up on
        /// demand.
        /// </summary>
        public virtual int PreviousNonEmptyRowInColumn(int column, int excludeRow, bool skipInsideItems = false)
        {
            if (column < 0)
            {
                return _dataStorage.PreviousNonEmptyRow(excludeRow);
            }

            return PreviousNonEmptyRowInColumn(null, column, excludeRow, skipInsideItems);
        }

        /// <summary>
        /// Finds the nearest non-empty row above excludeRow in one column, or -1. With
        /// skipInsideItems, when both excludeRow and the row above hold data, it returns the first
        /// row of that contiguous block instead. Bound data is scanned cell by cell. Stored data is
        /// walked through run-length entries linked by raw index.
        /// </summary>
        internal int PreviousNonEmptyRowInColumn(ColumnData columnData, int column, int excludeRow, bool skipInsideItems, bool unspilledValue = false)
        {
            if (IsBindingData())
            {
                int bindingStartRow = excludeRow;
                while (--excludeRow >= 0)
                {
                    if ((unspilledValue ? GetUnspilledValue(excludeRow, column) : GetValue(excludeRow, column)) != null)
                    {
                        // Example: excludeRow 5 with rows 2..5 filled and row 1 empty. Row 4 is
                        // found next to the start, the walk stops at empty row 1, and 2 is
                        // returned.
                        if (skipInsideItems&& excludeRow + 1 == bindingStartRow)
                        {
                            if ((unspilledValue ? GetUnspilledValue(bindingStartRow, column) : GetValue(bindingStartRow, column)) != null)
                            {
                                while (--excludeRow >= 0)
                                {
                                    var currentValue = unspilledValue ? GetUnspilledValue(excludeRow, column) : GetValue(excludeRow, column);
                                    if (currentValue == null) break;
                                }

                                return excludeRow + 1;
                            }
                        }

                        return excludeRow;
                    }
                }
            }
            else
            {
                columnData ??= _dataStorage[column];
                if (columnData != null)
                {
                    // Locates the entry covering excludeRow, or the entry before it when
                    // excludeRow falls in a gap. An offset below Length means excludeRow is inside
                    // the entry.
                    var rawIndex = columnData.GetDataEntryRawIndex(excludeRow);
                    var dataBlock = columnData._dataBlock;
                    var dataEntries = dataBlock.Values;
                    var dataEntry = dataEntries[rawIndex];
                    var row = dataEntry.RowIndex;
                    var offset = excludeRow - row;
                    if (offset < dataEntry.Length)
                    {
                        if (skipInsideItems)
                        {
                            // Walks back over entries that touch, meaning the previous entry's
                            // BottomRow equals the current block's first row, moving row to each
                            // one's start. Offset is set to -1 after a move so the jump rule no
                            // longer applies.
                            while (rawIndex > 0)
                            {
                                var prevRawIndex = dataBlock.GetPrevRawIndex(rawIndex);
                                if (prevRawIndex == 0)
                                {
                                    // Raw index 0 ends the chain. Reaching it returns the block
                                    // start, or -1 when excludeRow itself is that start.
                                    return row != excludeRow ? row : -1;
                                }

                                dataEntry = dataEntries[prevRawIndex];
                                // Entries with non-positive Length are treated as holding no
                                // cells.
                                if (dataEntry.Length <= 0) break;
                                if (dataEntry.BottomRow == row)
                                {
                                    rawIndex = prevRawIndex;
                                    row = dataEntry.RowIndex;
                                    offset = -1;
                                }
                                else if (offset == 0)
                                {
                                    // excludeRow is the first row of a block that does not touch
                                    // the previous entry, so the search jumps to that entry's last
                                    // row.
                                    return dataEntry.EndRowIndex;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            return row;
                        }

                        if (offset == 0)
                        {
                            var prevRawIndex = dataBlock.GetPrevRawIndex(rawIndex);
                            // No earlier entry means no non-empty row above.
                            if (prevRawIndex <= 0) return -1;
                            row = dataEntries[prevRawIndex].EndRowIndex;
                            if (unspilledValue && dataEntries[prevRawIndex].DataType == ColumnData.DataType.Formula && dataEntries[prevRawIndex].Length > 1)
                            {
                                // For multi-cell formula entries, when unspilled values are asked
                                // for, the row is mapped through GetActualFormulaRowIndex.
                                row = columnData.GetActualFormulaRowIndex(row);
                            }
                        }
                        else
                        {
                            row = excludeRow - 1;
                            if (unspilledValue && dataEntry.DataType == ColumnData.DataType.Formula && row > dataEntry.RowIndex)
                            {
                                row = columnData.GetActualFormulaRowIndex(row);
                            }
                        }

                        return row;
                    }

                    // excludeRow lies in a gap after this entry, so its last row is the answer
                    // when it has any cells.
                    if (dataEntry.Length > 0)
                    {
                        if (unspilledValue && dataEntry.DataType == ColumnData.DataType.Formula && dataEntry.Length > 1)
                        {
                            return columnData.GetActualFormulaRowIndex(dataEntry.EndRowIndex);
                        }

                        return dataEntry.EndRowIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Takes the first column's result, then scans stored columns via quick-access keys up to
        /// column2, keeping the smallest row found. It stops early on excludedRow + 1, the smallest
        /// possible answer. A key of -1 ends the scan.
        /// </summary>
        public int NextNonEmptyRow(int column, int column2, int excludedRow, bool skipInsideItems = false)
        {
            var r = NextNonEmptyRowInColumn(null, column, excludedRow, skipInsideItems);
            var expect = excludedRow + 1;
            if (r != expect && column != column2)
            {
                long key = _dataStorage.NextNonEmptyQuickAccessKey(column, out var colData, out int col);
                while (key != -1 && col <= column2)
                {
                    var row2 = NextNonEmptyRowInColumn(colData, col, excludedRow, skipInsideItems);
                    if (row2 >= 0)
                    {
                        if (row2 == expect) return row2;
                        if (r == -1 || r > row2) r = row2;
                    }
                    key = _dataStorage.NextNonEmptyQuickAccessKey(key, out colData, out col);
                }
            }
            return r;
        }

        public int NextNonEmptyRowInColumn(int column, int row, bool skipInsideItems = false)
        {
            return NextNonEmptyRowInColumn(null, column, row, skipInsideItems);
        }

        /// <summary>
        /// Finds the nearest non-empty row below row in one column, or -1. With skipInsideItems,
        /// when both row and the next row hold data, it returns the last row of that contiguous
        /// block. A negative row returns the column's first non-empty index.
        /// </summary>
        internal int NextNonEmptyRowInColumn(ColumnData columnData, int column, int row, bool skipInsideItems)
        {
            if (IsBindingData())
            {
                int count = RowCount;
                int bindingStartRow = row;
                while (++row < count)
                {
                    if (GetValue(row, column) != null)
                    {
                        // Example: start row 3 with rows 3..6 filled and row 7 empty. The loop
                        // stops at 7 and 6 is returned.
                        if (skipInsideItems && row - 1 == bindingStartRow && GetValue(bindingStartRow, column) != null)
                        {
                            do
                            {
                                row++;
                            } while (row < count && GetValue(row, column) != null);

                            return row - 1;
                        }
                        return row;
                    }
                }
            }
            else
            {
                if (columnData == null)
                {
                    columnData = _dataStorage[column];
                    if (columnData == null)
                    {
                        return -1;
                    }
                }

                if (row < 0)
                {
                    return columnData.FirstNonEmptyIndex();
                }

                var rawIndex = columnData.GetDataEntryRawIndex(row);
                var dataBlock = columnData._dataBlock;
                var dataEntries = dataBlock.Values;
                // Highest valid raw index. A next index beyond it means there is no following
                // entry.
                var rawCount = dataEntries.Length - 1;
                var dataEntry = dataEntries[rawIndex];
                var offset = row - dataEntry.RowIndex;
                if (offset < dataEntry.Length)
                {
                    if (skipInsideItems)
                    {
                        // Merges forward over entries that start at the current entry's BottomRow.
                        // At the block's last row, the result is the next separate entry's start.
                        while (rawIndex < rawCount)
                        {
                            var nextRawIndex = dataBlock.GetNextRawIndex(rawIndex);
                            if (nextRawIndex > rawCount) break;
                            if (dataEntries[nextRawIndex].RowIndex == dataEntry.BottomRow)
                            {
                                rawIndex = nextRawIndex;
                                dataEntry = dataEntries[nextRawIndex];
                            }
                            else
                            {
                                if (row == dataEntry.EndRowIndex)
                                {
                                    return dataEntries[nextRawIndex].RowIndex;
                                }

                                break;
                            }
                        }

                        // Returns the block's last row, or -1 when the search started on that row
                        // and nothing follows.
                        return dataEntry.EndRowIndex != row ? dataEntry.EndRowIndex : -1;
                    }

                    // Example: an entry with RowIndex 4 and Length 4 covers rows 4..7. Row 5
                    // returns 6, and row 7 returns the next entry's start or -1.
                    if (offset + 1 == dataEntry.Length)
                    {
                        rawIndex = dataBlock.GetNextRawIndex(rawIndex);
                        if (rawIndex > rawCount) return -1;
                        return dataEntries[rawIndex].RowIndex;
                    }

                    return row + 1;
                }

                // row is in a gap, so the next entry's first row is the answer.
                rawIndex = dataBlock.GetNextRawIndex(rawIndex);
                if (rawIndex <= rawCount)
                {
                    return dataEntries[rawIndex].RowIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// Calculates the range and measures how many empty rows and columns lie on each edge.
        /// Whole-row or whole-column markers are expanded first. Ranges of 17 or more rows use the
        /// context's range cache when caching is on. Any calculation error yields Reference.Empty.
        /// </summary>
        internal Reference TrimDataRange(EvaluationContext context, RangeReference range)
        {
            var dataStorage = _dataStorage;
            RefineAccessibleRangeReference(ref range);
            var row = range.Row;
            var column = range.Column;
            var row2 = range.Row2;
            var column2 = range.Column2;

            if (row2 - row >= 16 && context.CachingEnabled)
            {
                if (context.GetRangeCache(this, row, column, row2, column2) is SpreadsheetRangeCache cache)
                {
                    var error = cache.EnsureEvaluated();
                    return error == 0 ? cache.TrimDataRange : Reference.Empty;
                }
            }

            return EnsureCalculated((SpreadEvaluationContext)context, row, column, row2,
                                column2, context._enableSpilledArray, notifyUI: false) == 0 ? TrimDataRange(row, column,
                        row2, column2) : Reference.Empty;
        }

        // 参照先の行テーブル、列テーブルから比較してトリミング
        internal Reference TrimDataRange(int row, int column, int row2, int column2)
        {
            int areaRow = row;
            int areaColumn = column;
            int areaRow2 = row2;
            int areaColumn2 = column2;
            var dataStorage = _dataStorage;

            // do/while(false) blocks act as breakable scopes. A failed search breaks out to the
            // no-data result.
            do
            {
                column = dataStorage.NextNonEmptyColumn(row, row2, column - 1, column2);
                if (column < 0) break;
                if (column != column2)
                {
                    // The column bounds are found first. Rows are then searched only within those
                    // columns.
                    column2 = dataStorage.PreviousNonEmptyColumn(row, row2, column2 + 1, column - 1);
                }

                do
                {
                    row = dataStorage.NextNonEmptyRow(column, column2, row - 1, row2);
                    if (row < 0) break;
                    if (row != row2)
                    {
                        row2 = dataStorage.PreviousNonEmptyRow(column, column2, row2 + 1, row);
                    }

                    if (row > row2 || column > column2) break;

                    return new Reference(
                        row - areaRow,
                        column - areaColumn,
                        areaRow2 - row2,
                        areaColumn2 - column2);
                } while (false);
            }
            while (false);

            return new Reference(0, 0, 0, 0);
        }

        /// <summary>
        /// Evaluates an expression as if it were in cell (row, column), using the workbook's
        /// context when none is given. EnterContext and the hyperlink flag are undone in finally,
        /// even on exceptions. A context calc error replaces the result. Any exception becomes an
        /// UnhandledError value.
        /// </summary>
        internal void Evaluate(SpreadEvaluationContext evaluateContext, int row, int column, Expression expression,
            out GrapeCity.CalcEngine.Value evaluatedResult, bool preferRawValue, bool evaluateHyperlink, bool rebuild = false)
        {
            if (evaluateContext == null)
            {
                evaluateContext = _workbook.EvaluationContext;
            }

            evaluateContext.EnterContext(this, row, column, true);
            var canceledHyperlinkUrl = evaluateContext._gettingHyperlinkUrl;
            evaluateContext._gettingHyperlinkUrl = evaluateHyperlink;
            GrapeCity.CalcEngine.Value result = new GrapeCity.CalcEngine.Value();
            try
            {
                if (rebuild)
                {
                    expression.EvaluateRebuild(evaluateContext, result);
                }
                else
                {
                    expression.EvaluateCore(evaluateContext, result, true);
                }

                if (evaluateContext._calcError != 0)
                {
                    result.SetValue(evaluateContext._calcError);
                }
                else
                {
                    switch (result._valueType)
                    {
                        case ValueType.Reference:
                        case ValueType.ReferenceAreaValues:
                        case ValueType.Array:
                        case ValueType.Range:
                            // With preferRawValue, reference-like results stay references, and one
                            // without a source is bound to this sheet. Otherwise they are read
                            // down to a value.
                            if (preferRawValue)
                            {
                                // UndefinedReferenceSource
                                if (result._refSource == null)
                                {
                                    result._refSource = this;
                                }
                            }
                            else
                            {
                                result.ReadValueFromNonPrimitive(evaluateContext, false);
                            }
                            break;

                        case ValueType.StructuredReference:
                            // Structured references are always read down to a value, whatever
                            // preferRawValue is.
                            result.ReadValueFromNonPrimitive(evaluateContext, false);
                            break;
                    }
                }

                evaluatedResult = result;
            }
            catch
            {
                result.SetValue(CalcErrors.UnhandledError);
                evaluatedResult = result;
            }
            finally
            {
                evaluateContext._gettingHyperlinkUrl = canceledHyperlinkUrl;
                evaluateContext.ExitContext(true);
            }
        }

        /// <summary>
        /// Places temporary values in both input cells of a data table, then recalculates their
        /// dependents. The returned InjectedValue objects are what Reject needs to restore the
        /// cells.
        /// </summary>
        internal void Inject(int cell1Row, int cell1Column, int cell2Row, int cell2Column,
            out InjectedValue cellValue1, out InjectedValue cellValue2)
        {
            cellValue1 = Inject(cell1Row, cell1Column);
            cellValue2 = Inject(cell2Row, cell2Column);
            Recalc(cell1Row, cell1Column, cell2Row, cell2Column, false);
        }

        internal InjectedValue Inject(int cell1Row, int cell1Column)
        {
            // Row -1 means there is no input cell, as with a one-input table. Null is returned,
            // and Recalc and Reject skip it.
            if (cell1Row == -1)
            {
                return null;
            }

            var columnData = _dataStorage[cell1Column];
            if (columnData != null)
            {
                var exp = columnData.GetExpression(cell1Row);
                // ここは座標インテリセンスのオーバーライドの実装と共通のメソッドを使用しています
                // 修正時は修正が漏れていないか確認してください
                if (exp != null && exp._exprType == ExpressionTypes.DataTable)
                {
                    return null;
                }
            }
            else
            {
                // A column without data is created so the value has somewhere to live.
                columnData = _dataStorage.GetColumn(cell1Column);
            }

            var value = new InjectedValue(cell1Row, cell1Column);
            columnData.Inject(cell1Row, value);

            return value;
        }

        /// <summary>
        /// Queues each present cell as a changed range, with dependent range types chosen by inject
        /// or reject mode, then processes the changes through the dependency tree.
        /// </summary>
        private void Recalc(int cell1Row, int cell1Column, int cell2Row, int cell2Column, bool reject)
        {
            var calcEngine = _workbookSet._calcEngine;
            var dependentCellsData = new DependentCellsData(calcEngine);
            if (cell1Row != -1)
            {
                dependentCellsData.PushDependentRange(
                    this, cell1Row, cell1Column, cell1Row,
                    cell1Column, false,
                    DependentCellsData.GetDependentRangeTypes(reject ? InjectionMode.Reject : InjectionMode.Inject),
                    0);
            }
            if (cell2Row != -1)
            {
                dependentCellsData.PushDependentRange(
                    this, cell2Row, cell2Column, cell2Row,
                    cell2Column, false,
                    DependentCellsData.GetDependentRangeTypes(reject ? InjectionMode.Reject : InjectionMode.Inject),
                    0);
            }

            int updatedCount = 0;
            // CAUTION: 数式の書き込みごとにブレークポイントを入れるのは良くない
            DependencyTree.ProcessCellRangeChanged(calcEngine, ref dependentCellsData, true,
                false, ref updatedCount);
        }

        /// <summary>
        /// Restores each non-null injected cell, using -1 coordinates for missing ones, then
        /// recalculates in reject mode so dependents see the original values again.
        /// </summary>
        internal void Reject(InjectedValue cellValue1, InjectedValue cellValue2)
        {
            int row1;
            int column1;
            if (cellValue1 != null)
            {
                row1 = cellValue1._injectedRow;
                column1 = cellValue1._injectedColumn;

                Reject(cellValue1);
            }
            else
            {
                row1 = column1 = -1;
            }

            int row2;
            int column2;
            if (cellValue2 != null)
            {
                row2 = cellValue2._injectedRow;
                column2 = cellValue2._injectedColumn;

                Reject(cellValue2);
            }
            else
            {
                row2 = column2 = -1;
            }

            Recalc(row1, column1, row2, column2, true);
        }

        /// <summary>
        /// Undoes one injection in its column. When the override value is Invalid and the column is
        /// collectable, the column data is handed back to the workbook and its storage slot reset.
        /// </summary>
        internal void Reject(InjectedValue value)
        {
            var dataStorage = _dataStorage;
            var columnData = dataStorage.GetColumn(value._injectedColumn);
            columnData.Reject(value);

            // columnDataを再利用可能にする
            if (value._overrideValue._valueType == ValueType.Invalid)
            {
                var columnDataKey = dataStorage.GetQuickAccessKey(value._injectedColumn, out var colData);
                if (columnDataKey != -1 && colData.IsCollectable())
                {
                    _workbook.Return(colData);
                    dataStorage.ResetColumn(columnDataKey);
                }
            }
        }

        /// <summary>
        /// Sets, or with reset clears, the flags that mark a data table's cells. b1 applies to
        /// formulas in the table's left column below the corner, and b2 to formulas in its top row
        /// right of the corner. In a 2D table the corner formula also gets TableCalculationFormula.
        /// targetColumnIndex -1 covers everything. Otherwise only that column's part is touched.
        /// columnDatas, when given, replaces storage lookups by column index.
        /// </summary>
        internal void MarkTableCalculationFormulaCells(ref Reference tableRange, IO.OpenXml.FormulaFlags formulaFlags,
            ColumnData[] columnDatas, bool reset = false, int targetColumnIndex = -1)
        {
            var storage = _dataStorage;
            var columnData = columnDatas != null ? columnDatas[tableRange.Column] : storage[tableRange.Column];

            FormulaData.FormulaDataFlags b1, b2;
            if ((formulaFlags & IO.OpenXml.FormulaFlags.DataTable2D) != 0)
            {
                if (columnData != null)
                {
                    ref var formulaData = ref columnData.TryGetFormulaDataRef(tableRange.Row, out var exists);
                    if (exists)
                    {
                        if (reset)
                            formulaData._flags &= ~FormulaData.FormulaDataFlags.TableCalculationFormula;
                        else
                            formulaData._flags |= FormulaData.FormulaDataFlags.TableCalculationFormula;
                    }
                }

                b1 = FormulaData.FormulaDataFlags.TableInputValue;
                b2 = FormulaData.FormulaDataFlags.TableInputValue;
            }
            else if ((formulaFlags & IO.OpenXml.FormulaFlags.DataTableRow) != 0)
            {
                b1 = FormulaData.FormulaDataFlags.TableCalculationFormula;
                b2 = FormulaData.FormulaDataFlags.TableInputValue;
            }
            else
            {
                b1 = FormulaData.FormulaDataFlags.TableInputValue;
                b2 = FormulaData.FormulaDataFlags.TableCalculationFormula;
            }

            var all = targetColumnIndex == -1;
            if (columnData != null && (all || targetColumnIndex == tableRange.Column))
            {
                var row = tableRange.Row + 1;
                var rowLimit = tableRange.Row2;
                var formulaDataHeap = columnData._formulaDataHeap.Values;
                // The jumper visits each block of formula cells within rows Row+1..Row2. Each
                // block is a run of Length items in the formula heap starting at ArrayIndex.
                var jumper = new ColumnDataJumper();
                jumper.Init(columnData, row, rowLimit);

                if (reset)
                {
                    // The inverted mask turns the loop's AND into clearing b1 only.
                    b1 = (FormulaData.FormulaDataFlags)~b1;
                    while (jumper.MoveNextFormulaBlock())
                    {
                        var index = jumper.ArrayIndex;
                        var limit = index + jumper.Length;
                        while (index < limit)
                        {
                            formulaDataHeap[index]._flags &= b1;
                            index++;
                        }
                    }
                }
                else
                {
                    while (jumper.MoveNextFormulaBlock())
                    {
                        var index = jumper.ArrayIndex;
                        var limit = index + jumper.Length;
                        while (index < limit)
                        {
                            formulaDataHeap[index]._flags |= b1;
                            index++;
                        }
                    }
                }
            }

            // A target equal to the left column stops after the column part. Any other target
            // touches just that column's top-row cell.
            if (targetColumnIndex != tableRange.Column)
            {
                int col;
                int col2;
                if (all)
                {
                    col = tableRange.Column + 1;
                    col2 = tableRange.Column2;
                }
                else
                {
                    col = col2 = targetColumnIndex;
                }

                while (col <= col2)
                {
                    columnData = columnDatas != null ? columnDatas[col] : storage[col];
                    if (columnData != null)
                    {
                        ref var formulaData = ref columnData.TryGetFormulaDataRef(tableRange.Row, out var exists);
                        if (exists)
                        {
                            if (reset)
                                formulaData._flags &= ~b2;
                            else
                                formulaData._flags |= b2;
                        }
                    }

                    col++;
                }
            }
        }

        /// <summary>
        /// Returns null for an empty cell. Otherwise the value's ToString.
        /// </summary>
        internal virtual string GetTextCore(int row, int column) => GetValue(row, column)?.ToString();

        /// <summary>
        /// The IWorksheetDataStorage members pass their arguments to the data storage in the same
        /// order.
        /// </summary>
        int IWorksheetDataStorage.NextNonEmptyColumn(int a, int b, int c, int d) => _dataStorage.NextNonEmptyColumn(a, b, c, d);

        int IWorksheetDataStorage.PreviousNonEmptyColumn(int a, int b, int c, int d) => _dataStorage.PreviousNonEmptyColumn(a, b, c, d);

        int IWorksheetDataStorage.NextNonEmptyRow(int a, int b, int c, int d) => _dataStorage.NextNonEmptyRow(a, b, c, d);

        int IWorksheetDataStorage.PreviousNonEmptyRow(int a, int b, int c, int d) => _dataStorage.PreviousNonEmptyRow(a, b, c, d);

        /// <summary>
        /// 実際のブックを返します。
        /// </summary>
        /// <returns>実際のブック。</returns>
        internal abstract Workbook GetActualWorkbook();
    }

}
