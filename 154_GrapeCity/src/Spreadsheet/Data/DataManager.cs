/*
 * Links a worksheet to an external data source and keeps the two in step in both directions. The
 * source is either a DataTable reached through a DataView, or a plain or binding list. Sheet-side
 * edits (adding a row to the source, copying, swapping, clearing, moving, inserting and removing
 * rows) run inside guard flags such as isUpdating, isReinitializing, suppressListChanged,
 * deferListChanged and ignoreFireCellChange. Each flag is saved, set and restored in a finally
 * block, so notifications the source raises in reply do not echo back into the sheet. Source-side
 * changes arrive in OnDataViewChanged, or through OnSourceCollectionContentChanged for
 * collection-changed lists; there they are either queued for DoEvents or turned into row inserts
 * and removals, recalculation and UI notification. _rowIndexes maps sheet rows to source rows, and
 * unBoundNewRowIndex tracks an optional unbound new row at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// The IBindingList and IList interfaces are implemented only explicitly, and every one of
    /// those members throws NotSupportedException. Callers must go through IDataManager and the
    /// public members instead.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataManager : DataManagerBase, IBindingList, System.Collections.IList, IDataManager
    {
        /// <summary>
        /// The two-argument InsertRows and RemoveRows pass this as updateDataSource. AddUnboundRows
        /// and OnDataViewChanged turn it off for the duration of their own row changes, so the
        /// sheet rows they add or remove are not written back to the source.
        /// </summary>
        bool syncDataSource = true;

        /// <summary>
        /// Starts with an empty sheet-to-source row map and no swap buffers. An unBoundNewRowIndex
        /// of -1 means no unbound new row exists yet.
        /// </summary>
        public DataManager(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _rowIndexes = new List<int>();
            dataToSwap = null;
            dataToSwap2 = null;
            unBoundNewRowIndex = -1;
        }

        /// <summary>
        /// Leaves _worksheet null, so CanGenerateColumns returns false; members that dereference
        /// _worksheet need one attached first.
        /// </summary>
        public DataManager()
        {
        }

        public sealed override Worksheet Worksheet
        {
            get { return _worksheet; }
        }

        /// <summary>
        /// The attribute targets the compiler-generated backing field, so subscribers are not
        /// carried into serialization.
        /// </summary>
        [field: NonSerialized]
        internal event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raises PropertyChanging synchronously on the calling thread; with no subscribers the
        /// null-conditional makes it a no-op.
        /// </summary>
        internal void FirePropertyChanging(PropertyChangingEventArgs e)
        {
            PropertyChanging?.Invoke(this, e);
        }

        /// <summary>
        /// The interface form drops the ActionResult and always notifies the UI, through the
        /// two-argument overload.
        /// </summary>
        void IDataManager.AddUnboundRows(int row, int count)
        {
            AddUnboundRows(row, count);
        }

        /// <summary>
        /// Convenience overload that always notifies the UI.
        /// </summary>
        public ActionResult<object> AddUnboundRows(int row, int count)
        {
            return AddUnboundRows(row, count, true);
        }

        /// <summary>
        /// Inserts unbound rows into the worksheet, optionally notifying the UI.
        /// </summary>
        public ActionResult<object> AddUnboundRows(int row, int count, bool notifyUI)
        {
            // Both flags are saved so a nested call restores the outer values rather than forcing
            // defaults. While syncDataSource is false and insertUnboundRow is true, the
            // two-argument InsertRows passes updateDataSource false and addUnboundRow true, so the
            // inserted rows stay sheet-only and never reach the source.
            bool oldTrigger = syncDataSource;
            bool oldSort = insertUnboundRow;
            syncDataSource = false;
            try
            {
                insertUnboundRow = true;
                // The insert call takes this struct by ref, so it must live in a local; the
                // default value carries no adjustment options.
                AdjustExpressionData emptyOptions = default(AdjustExpressionData);
                return _worksheet.InsertRowsInternal(row, count, false, !notifyUI, ref emptyOptions, notifyUI);
            }
            finally
            {
                syncDataSource = oldTrigger;
                insertUnboundRow = oldSort;
            }
        }

        /// <summary>
        /// Gets whether the bound columns can be moved.
        /// </summary>
        public bool IsMoveableColumn()
        {
            // A DataTable source, or no source at all, allows column moves. A list source forbids
            // them in two cases: when the item type is string and the sheet has a single column,
            // or when the items expose any properties (ItemPropertyCount above zero).
            var _tb = GetDataTable();
            if (_tb == null)
            {
                var _list = GetListSource();
                if (_list != null)
                {
                    if (ItemType == typeof(string) && ColumnCount == 1)
                    {
                        return false;
                    }

                    if (ItemPropertyCount > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The worksheet.
        /// </summary>
        internal Worksheet _worksheet = null;



        internal int _activeRow;
        /// <summary>
        /// Empty hooks that derived managers may override. ReInit and the Reset and schema branches
        /// of OnDataViewChanged bracket their work with this pair, and the resume call sits in a
        /// finally block.
        /// </summary>
        internal virtual void SuspendEventFire()
        {
        }

        internal virtual void ResumeEventFire()
        {
        }

        /// <summary>
        /// Empty here, for subclasses to override.
        /// </summary>
        internal virtual void SuspendProcessSheet() { }
        internal virtual void ResumeProcessSheet() { }

        /// <summary>
        /// Gets or sets index of UnboundNewRow
        /// </summary>
        public int UnBoundNewRowIndex
        {
            // Internal code in this class writes the field directly and so bypasses the setter's
            // mode check.
            get { return unBoundNewRowIndex; }
            // The assignment is skipped when the workbook runs in modern-control mode, which
            // leaves the old index in place. With no worksheet attached the value is always
            // stored.
            set
            {
                if (_worksheet == null || !_worksheet._workbook.CompatibleFeatures.IsModernControl)
                {
                    unBoundNewRowIndex = value;
                }
            }
        }

        /// <summary>
        /// Set during bulk edits such as Copy, Clear, the swap pair and row inserts and removals.
        /// While it is true, ItemChanged notifications skip dependency-tree processing, repainting
        /// and the UI manager resume.
        /// </summary>
        internal bool ignoreFireCellChange = false;


        /// <summary>
        /// When true, OnDataViewChanged returns at once and the event is lost rather than queued.
        /// It wraps writes this class makes into the source itself, so the source's echo is
        /// ignored.
        /// </summary>
        private bool suppressListChanged;

        /// <summary>
        /// Detaches the data manager from its worksheet.
        /// </summary>
        public override void Dispose()
        {
            // Breaks the link in both directions: the worksheet storage forgets this manager and
            // stops treating its data as bound, and the row map is emptied.
            base.Dispose();
            if (_worksheet != null)
            {
                _worksheet._dataStorage._dataManager = null;
                _worksheet._dataStorage.SetIsUsedDataBinding(false);
            }
            _worksheet = null;
            if (_rowIndexes != null)
                _rowIndexes.Clear();
        }

        /// <summary>
        /// When true, OnDataViewChanged queues each event into eventArgs_List together with the row
        /// counts at that moment, instead of applying it; DoEvents replays the queue later.
        /// </summary>
        private bool deferListChanged;
        /// <summary>
        /// Read by the two-argument InsertRows as addUnboundRow; AddUnboundRows sets it for the
        /// span of its insert.
        /// </summary>
        private bool insertUnboundRow;
        /// <summary>
        /// True while ReInit or a Reset rebuild runs; InsertRows, RemoveRows, InsertColumns,
        /// RemoveColumns, Clear and the swap pair return early while it is set.
        /// </summary>
        private bool isReinitializing;
        /// <summary>
        /// Re-entrancy guard: set around writes this manager drives, so nested calls into its row,
        /// column, clear and swap members return without acting.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// True while a source notification is being applied; Clear returns early during that time,
        /// so cells the handler clears are not pushed back into the source.
        /// </summary>
        private bool isHandlingListChanged;
        /// <summary>
        /// Exposed read-only through the IgnoreDataSourceData override.
        /// </summary>
        internal bool ignoreDataSourceData = false;

        private protected override bool ReInit(int rowCount, int columnCount)
        {
            if (rowCount < -1)
                rowCount = 0;
            if (columnCount < -1)
                columnCount = 0;
            try
            {
                isReinitializing = true;
                SuspendEventFire();
                // In legacy (non-modern) mode, cells that already exist are notified when the row
                // and column counts change.
                bool notifyExistedCell = !_worksheet._workbook.CompatibleFeatures.IsModernControl;

                if (_autoGenerateColumns)
                    _worksheet.SetColumnCount(columnCount, notifyExistedCell);

                _worksheet.SetRowCount(rowCount, notifyExistedCell);

                // Rebuilds the sheet-row-to-source-row map for the new row count, so later
                // GetDataSourceRow and GetModelRowFromDataRow lookups match the fresh data.
                CreateSequentialRowIndexes(rowCount);

                if (_autoGenerateColumns)
                {
                    unBoundNewRowIndex = -1;
                    RefreshAutoColumns();
                }
                else if (_columns.DataLength > 0)
                {
                    // Fixed columns keep their ColumnInfo entries; only their source indexes are
                    // looked up again.
                    UpdateColumnIndexes();
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Reset in finally so a failed rebuild does not leave the row and column guards
                // stuck, which would block every later insert and remove.
                isReinitializing = false;
                ResumeEventFire();
            }
        }
        /// <summary>
        /// Linear search of the row map for the first sheet row whose mapped source row equals row.
        /// When nothing matches, the input comes back unchanged. Example: with _rowIndexes [2, 0,
        /// 1], source row 0 gives sheet row 1, and source row 5 gives 5.
        /// </summary>
        public int GetModelRowFromDataRow(int row)
        {
            for (int i = 0; i < _rowIndexes.Count; i++)
            {
                if (row == _rowIndexes[i])
                    return i;
            }
            return row;
        }
        /// <summary>
        /// Maps a source column to a sheet column by name. It takes the DataTable column name, or
        /// the item property name for a list, then returns the first ColumnInfo in _columns with
        /// that name, or -1. A list whose items have no properties has a single value column, so
        /// source column 0 maps straight to sheet column 0.
        /// </summary>
        public int GetModelColumnFromDataColumn(int datacolumn)
        {
            DataTable table = GetDataTable();
            string columnName = string.Empty;

            if (table != null)
            {
                DataColumn column = table.Columns[datacolumn];
                if (column != null)
                    columnName = column.ColumnName;
            }
            else
            {
                var listsource = GetListSource();
                if (listsource != null)
                {
                    Type listType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection pc = GetProperties(_itemType, false);
                        PropertyDescriptor property = pc[datacolumn];
                        if (property != null)
                            columnName = property.Name;
                    }
                    else
                    {
                        if (datacolumn == 0)
                            return 0;
                    }
                }
            }
            // A name that is null or empty matches nothing, so such columns fall through to -1.
            if (columnName != null && columnName.Length > 0)
            {
                for (int i = 0; i < _columns.Length; i++)
                {
                    if (_columns[i] != null)
                    {
                        ColumnInfo columnInfo = _columns[i];
                        if (columnInfo.ColumnName == columnName)
                            return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// An IListSource is unwrapped through GetList; a DataSet, for example, yields a
        /// DataViewManager, which is replaced by the current data view. Otherwise a DataSource that
        /// is itself an IList is used. The method returns null whenever the result is not an
        /// IBindingList.
        /// </summary>
        internal IBindingList GetBindingList()
        {
            IList value = null;
            object obj = DataSource;
            if (obj != null)
            {
                if (obj is System.ComponentModel.IListSource)
                {
                    value = ((System.ComponentModel.IListSource)obj).GetList();
                }

                if (value is System.Data.DataViewManager)
                {
                    value = GetDataView(false);
                }
                else if (obj is System.Collections.IList)
                {
                    value = (System.Collections.IList)obj;
                }
            }
            return value as IBindingList;
        }

        /// <summary>
        /// Both this manager's flag and the source's own AllowNew must be true. A source that is
        /// not an IBindingList never allows new rows.
        /// </summary>
        internal bool CanAddNew
        {
            get
            {
                if (!_allowAddNew)
                {
                    return false;
                }
                IBindingList ibl = GetBindingList();
                return ibl != null && ibl.AllowNew;
            }
        }


        private NewRowPosition newRowPosition;

        public NewRowPosition NewRowPosition
        {
            get
            {
                return newRowPosition;
            }
            set
            {
                newRowPosition = value;
            }
        }

        /// <summary>
        /// In modern-control mode only the flag is stored. In legacy mode, turning it off removes
        /// the unbound new row when one exists, is not bound, and the sheet has more rows than the
        /// source. Turning it on appends one unbound row after the last sheet row. Example: with 10
        /// items and 10 rows, enabling it adds row 10 and sets UnBoundNewRowIndex to 10.
        /// </summary>
        public sealed override bool DataAllowAddNew
        {
            get
            {
                return _allowAddNew;
            }
            set
            {
                if (_worksheet._workbook.CompatibleFeatures.IsModernControl)
                {
                    _allowAddNew = value;
                    return;
                }

                // Captured before the flag changes, because CanAddNew and the row count are read
                // again after the assignment.
                bool oldAllowAddNew = _allowAddNew;
                int oldRowCount = Worksheet.RowCount;

                // Evaluated while _allowAddNew still holds the old value, so the removal is
                // considered only when add-new was on.
                if (CanAddNew)
                {
                    IBindingList bind = GetBindingList();

                    if (oldAllowAddNew && !value && oldRowCount > bind.Count && UnBoundNewRowIndex != -1 && !IsRowBound(UnBoundNewRowIndex))
                    {
                        Worksheet.RemoveRows(UnBoundNewRowIndex, 1, true);
                        UnBoundNewRowIndex = -1;
                    }
                }

                _allowAddNew = value;

                // Evaluated after the assignment, so it sees the new flag; the marker check
                // prevents adding a second unbound row.
                if (CanAddNew && !oldAllowAddNew && value && UnBoundNewRowIndex == -1)
                {
                    AddUnboundRows(oldRowCount, 1);
                    UnBoundNewRowIndex = oldRowCount;
                }
            }
        }

        /// <summary>
        /// Acts only on a real change, then refreshes layout and selection across the whole sheet.
        /// </summary>
        bool IDataManager.DataAllowAddNew
        {
            get
            {
                return DataAllowAddNew;
            }
            set
            {
                if (DataAllowAddNew != value)
                {
                    DataAllowAddNew = value;
                    var ws2 = this.Worksheet;
                    ws2.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout | ActionCategory.Selection, true);
                }
            }
        }

        /// <summary>
        /// Reads the sheet's own storage directly, without consulting the bound source.
        /// </summary>
        public object GetUnboundValue(int row, int column)
        {
            return _worksheet._dataStorage.GetValue(row, column);
        }

        /// <summary>
        /// After pushing the row, repaints just that sheet row.
        /// </summary>
        void IDataManager.AddRowToDataSource(int row, bool autoFillData)
        {
            AddRowToDataSource(row, autoFillData);
            var ws2 = this.Worksheet;
            ws2.NotifyUIManager(row, -1, row, -1, ActionCategory.General, true);
        }

        /// <summary>
        /// Pushes a sheet row into the source, either as a new DataRow or as a new list item, then
        /// maps the sheet row to its source index. With autoFillData the sheet's bound, non-formula
        /// cell values are copied into the new record. Rows that are already bound are left
        /// untouched.
        /// </summary>
        public sealed override void AddRowToDataSource(int row, bool autoFillData)
        {
            if (IsRowBound(row))
                return;

            Worksheet ws = _worksheet;
            DataTable tb = GetDataTable();
            // The source raises an added-item event when the row is inserted. suppressListChanged
            // makes OnDataViewChanged ignore it; otherwise that event would insert a second sheet
            // row for the same record.
            var old = suppressListChanged;
            if (tb != null)
            {
                suppressListChanged = true;
                // The view count before the insert shows whether the new row becomes visible; a
                // filter on the view can hide it.
                int count = GetCurrentDataView().Count;

                try
                {
                    int newRow = tb.Rows.Count;
                    DataRow newDataRow = tb.NewRow();
                    // Columns with a real default (neither null nor DBNull) are seeded with it
                    // before any sheet values are copied over.
                    for (int j = 0; j < tb.Columns.Count; j++)
                    {
                        if (tb.Columns[j].DefaultValue != null && tb.Columns[j].DefaultValue != System.DBNull.Value)
                            newDataRow[j] = tb.Columns[j].DefaultValue;
                    }
                    AddRowToParent(ref newDataRow, tb);

                    // Values of bound, non-formula cells are copied; null values and read-only
                    // columns are skipped. A mismatched type is converted with Convert.ChangeType
                    // when the value is IConvertible, or with ToString for a string column, and is
                    // otherwise assigned as it is. Example: a double 5.0 headed for an Int32
                    // column becomes 5.
                    if (autoFillData)
                    {
                        for (int i = 0; i < ColumnCount; i++)
                        {
                            if (IsColumnBound(i))
                            {
                                bool isArrayFormula;
                                if (ws.GetExpression2(row, i, out isArrayFormula) == null)
                                {
                                    object value = ws.GetValue(row, i);

                                    var itemIndex = GetDataSourceColumn(i);
                                    DataColumn valueColumn = newDataRow.Table.Columns[itemIndex];
                                    if (value != null && !valueColumn.ReadOnly)
                                    {
                                        if (value.GetType() != valueColumn.DataType)
                                        {
                                            var convert = value as IConvertible;
                                            if (convert != null)
                                            {
                                                value = Convert.ChangeType(value, valueColumn.DataType);
                                            }
                                            else if (valueColumn.DataType == typeof(string))
                                            {
                                                value = value.ToString();
                                            }
                                        }
                                        newDataRow[itemIndex] = value;
                                    }
                                }
                            }
                        }
                    }

                    // Inserting at index Rows.Count appends the row at the end of the table.
                    tb.Rows.InsertAt(newDataRow, newRow);

                    // Once the source holds the values, the sheet's own copies of the bound cells
                    // are cleared, so the displayed value comes from the source.
                    if (autoFillData)
                    {
                        for (int i = 0; i < ColumnCount; i++)
                        {
                            if (IsColumnBound(i))
                            {
                                ws._dataStorage.Clear(row, i, 1, 1, true, false, false);
                            }
                        }
                    }

                    // If the view grew, the new row is visible; it is taken to sit at the old view
                    // count, which becomes its source index. Example: a view of 10 rows maps this
                    // sheet row to 10. If the view did not grow, the sheet row's contents are
                    // cleared while isUpdating is set, so this manager's guarded members return
                    // early during the clear.
                    if (GetCurrentDataView().Count > count)
                    {
                        _rowIndexes[row] = count;
                    }
                    else
                    {
                        isUpdating = true;
                        ws.Clear(row, -1, 1, -1, ManipulationOptions.Contents);
                    }

                    if (autoFillData)
                        ws.NotifyDataChanged(row, 0, row, ColumnCount - 1, false, ActionCategory.Data, true, true);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // dataLength is refreshed from the view so the next change notification
                    // computes its row difference against a state that already includes this row.
                    isUpdating = false;
                    suppressListChanged = old;
                    var view = GetCurrentDataView();
                    if (view != null) dataLength = view.Count;
                }
                return;
            }
            System.Collections.IList list = GetListSource();
            if (list != null)
            {
                // oldCount is used as the new item's index, which assumes each branch below
                // appends the item at the end of the list.
                int oldCount = list.Count;
                Type listType = ItemType;

                suppressListChanged = true;
                try
                {
                // For resolved sources the UI manager creates the item. If it declines, nothing is
                // added and the method returns early.
                if (_isShouldResolved)
                {
                    var uimanager = this.Worksheet.Workbook.WorkbookSet._uiManagerOrigin;
                    if (uimanager != null && uimanager.AddNewItem(ws, out object item))
                    {
                        list.Add(item);
                    }
                    else
                    {
                        suppressListChanged = old;
                        return;
                    }
                }
                else if (list is IBindingList && ((IBindingList)list).AllowNew)
                {
                    // The binding list builds the item itself through AddNew.
                    suppressListChanged = true;
                    ((IBindingList)list).AddNew();
                }
                else if (ItemPropertyCount == 0)
                {
                    list.Add(null);
                }
                else
                {
                    // Otherwise the item type is built with its parameterless constructor.
                    object newItem = Activator.CreateInstance(listType);
                    list.Add(newItem);
                }
                // Updated before the fill so change notifications raised by the property writes
                // compare against the new length.
                dataLength = list.Count;

                if (autoFillData)
                {
                    // Processing of untouched expression ranges is suspended during the property
                    // writes and resumed in finally, even when a write throws.
                    var engine = ws.WorkbookSet.CalculationEngine;

                    var suspended = engine.SuspendProcessingUntouchedExpressionRanges();

                    try
                    {
                        int newItemIndex = oldCount;
                        for (int i = 0, count = ColumnCount; i < count; i++)
                        {
                            if (IsColumnBound(i))
                            {
                                bool isArrayFormula;
                                // A formula or array-formula cell yields null, so only literal
                                // values are copied into the item.
                                object newValue = ws.GetExpression2(row, i, out isArrayFormula) != null || isArrayFormula ? null : ws.GetValue(row, i);
                                var itemColumn = GetDataSourceColumn(i);

                                object currentItem = list[newItemIndex];
                                // A null placeholder in a list of property-bearing items is
                                // swapped for a fresh instance before its properties are set.
                                if (currentItem == null && ItemPropertyCount > 0)
                                {
                                    currentItem = list[newItemIndex] = Activator.CreateInstance(listType);
                                }
                                // Items without properties hold the value itself, so only sheet
                                // column 0 is used.
                                if (ItemPropertyCount == 0)
                                {
                                    if (i == 0)
                                    {
                                        list[newItemIndex] = newValue;
                                    }
                                }
                                else
                                {
                                    PropertyDescriptorCollection pc = GetProperties(ItemType, false);
                                    PropertyDescriptor pd = pc[itemColumn];
                                    // Nullable property types are unwrapped before conversion.
                                    // Example: a double 3.0 headed for an int? property is
                                    // converted to Int32 3 and then set.
                                    if (newValue != null && newValue.GetType() != pd.PropertyType)
                                    {
                                        var underlyingType = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                                        newValue = Convert.ChangeType(newValue, underlyingType);
                                    }
                                    pd.SetValue(currentItem, newValue);
                                }
                            }
                        }
                    }
                    finally
                    {
                        engine.ResumeProcessingUntouchedExpressionRanges(suspended, true);
                    }
                }
                // Maps the sheet row to the index where the item was appended.
                _rowIndexes[row] = oldCount;
                }
                finally
                {
                    suppressListChanged = old;
                }
            }
            // Restores the flag for the case where neither a table nor a list source exists.
            suppressListChanged = old;
        }

        /// <summary>
        /// The whole source range is read into a buffer before anything is written, so overlapping
        /// ranges on the same sheet never read cells that were already overwritten. A fromRow of -1
        /// means whole rows; then every row is copied along with the ColumnInfo entries, and a
        /// fromColumn of -1 means whole columns.
        /// </summary>
        internal void Copy(int fromRow, int fromColumn, WorksheetDataStorage targetWorksheetDataStorage, int toRow, int toColumn, int rowCount, int columnCount, bool triggerDependencyTree = true, Worksheet.CopyType copyType = Worksheet.CopyType.General)
        {
            // The exclusive end bounds are computed from the counts as passed. The bound branch
            // below computes them again after the -1 cases and clipping.
            int fromRow2 = fromRow + rowCount;
            int fromColumn2 = fromColumn + columnCount;
            // Row and column offsets from source to target. Example: copying from (2,1) to (5,1)
            // gives 3 and 0, so source row 2 lands on target row 5.
            int num = toRow - fromRow;
            int num2 = toColumn - fromColumn;

            if (GetCurrentDataView() != null || GetListSource() != null)
            {
                bool copyColumns = false;
                int oldRowCount = RowCount;
                int oldColumnCount = ColumnCount;

                Worksheet sheet = _worksheet;
                int sheetRowCount = sheet.RowCount;
                int sheetColumnCount = sheet.ColumnCount;
                Worksheet newSheet = (Worksheet)targetWorksheetDataStorage._worksheet;
                DataManager newManager = newSheet.DataManager;
                int newSheetRowCount = newSheet.RowCount;
                int newSheetColumnCount = newSheet.ColumnCount;

                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = oldRowCount;
                    copyColumns = true;
                }

                if (fromColumn == -1)
                {
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = oldColumnCount;
                }

                // Counts are clipped to both sheets' bounds. Example: with 100 columns, fromColumn
                // 95 and columnCount 10, the count drops to 5.
                if (fromColumn + columnCount > sheetColumnCount)
                    columnCount = sheetColumnCount - fromColumn;

                if (toColumn + columnCount > newSheetColumnCount)
                    columnCount = newSheetColumnCount - toColumn;

                if (fromRow + rowCount > sheetRowCount)
                    rowCount = sheetRowCount - fromRow;

                if (toRow + rowCount > newSheetRowCount)
                    rowCount = newSheetRowCount - toRow;

                fromRow2 = fromRow + rowCount;
                fromColumn2 = fromColumn + columnCount;


                // The target manager's flags are saved and restored in finally. Meanwhile
                // cell-change firing is off, list notifications are queued rather than applied,
                // and re-entrant calls return early.
                bool oldFlag = newManager.ignoreFireCellChange;
                bool noMultiTrigger = newManager.deferListChanged;

                newManager.SuppendEventChanged();
                try
                {
                    newManager.ignoreFireCellChange = true;
                    newManager.deferListChanged = true;
                    newManager.isUpdating = true;

                    WorksheetDataStorage ds = _worksheet._dataStorage;

                    Object[,] values = new Object[rowCount, columnCount];
                    for (int row = fromRow; row < fromRow2; row++)
                    {
                        for (int column = fromColumn; column < fromColumn2; column++)
                        {
                            object value;
                            // Cells inside the bound area are read through the data manager; cells
                            // beyond it come from storage as unspilled values.
                            if (row < oldRowCount && column < oldColumnCount)
                            {
                                value = GetValue(row, column, true);
                            }
                            else
                            {
                                value = ds.GetUnspilledValue(row, column);
                            }

                            values[row - fromRow, column - fromColumn] = value;
                        }
                    }

                    // Only whole-row copies duplicate the column definitions.
                    if (copyColumns)
                    {
                        SparseArray<ColumnInfo>.Copy(_columns, fromColumn, newManager._columns, toColumn, columnCount);
                    }

                    for (int row = fromRow; row < fromRow2; row++)
                    {
                        for (int column = fromColumn; column < fromColumn2; column++)
                        {
                            // A cell the target rejects with an argument, format or data error is
                            // skipped, and the copy continues with the next cell.
                            try
                            {
                                newManager.SetValue(row + num, column + num2, values[row - fromRow, column - fromColumn], false, out _, true, copyType != Worksheet.CopyType.LegacyClipboardPaste && copyType != Worksheet.CopyType.Undoing, true);
                            }
                            catch (System.ArgumentException)
                            {
                            }
                            catch (System.FormatException)
                            {
                            }
                            catch (System.Data.DataException)
                            {
                            }
                        }
                    }
                }
                finally
                {
                    newManager.deferListChanged = noMultiTrigger;
                    newManager.isUpdating = false;

                    newManager.ignoreFireCellChange = oldFlag;
                    newManager.ResumEventChanged();
                }
            }
            else
            {
                // An unbound source sheet writes only when the target is a different sheet that is
                // itself bound; a copy onto the same storage, or onto an unbound sheet, does
                // nothing here.
                if (targetWorksheetDataStorage != _worksheet._dataStorage)
                {
                    Worksheet newSheet = (Worksheet)targetWorksheetDataStorage._worksheet;
                    DataManager newManager = newSheet.DataManager;
                    if (newManager.GetCurrentDataView() != null || newManager.GetListSource() != null)
                    {
                        WorksheetDataStorage ds = _worksheet._dataStorage;
                        for (int row = fromRow; row < fromRow2; row++)
                        {
                            for (int column = fromColumn; column < fromColumn2; column++)
                            {
                                newManager.SetValue(row + num, column + num2, ds.GetValue(row, column), false, out _, triggerDependencyTree, copyType != Worksheet.CopyType.LegacyClipboardPaste && copyType != Worksheet.CopyType.Undoing, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The binding range always spans the whole sheet, from (0,0) to the last row and column.
        /// </summary>
        private protected sealed override Reference GetBindingRange()
        {
            return new Reference(0, 0, _worksheet.RowCount - 1, _worksheet.ColumnCount - 1);
        }

        private protected override void SetIsUsedDataBinding(bool value)
        {
            _worksheet._dataStorage.SetIsUsedDataBinding(value);
        }

        /// <summary>
        /// All GetValue overloads go through the base lookup with its third argument false.
        /// </summary>
        public void GetValue(int row, int column, IPrimitiveValue cellValue, bool directValue = false)
        {
            object obj = GetValue(row, column);
            cellValue.SetValue(obj, directValue);
        }

        public void GetValue(int row, int column, ref CellValue cellValue)
        {
            object obj = GetValue(row, column);
            cellValue.SetValue(obj);
        }

        public object GetValue(int row, int column)
        {
            return base.GetValue(row, column, false);
        }

        /// <summary>
        /// In bound mode, a stored formula entry whose BottomRow lies past row supplies the text.
        /// Otherwise a cell in both a bound row and a bound column is formatted from the source
        /// value. Every other case uses the stored entry, or a default entry when the column has no
        /// storage.
        /// </summary>
        internal string GetText(int row, int column, IFormatter formatter)
        {
            var destCell = _worksheet._dataStorage[column];
            int offset;
            ColumnData.DataEntry entry;
            if (destCell != null)
            {
                offset = destCell.GetDataEntryRawIndex(row);
                entry = destCell._dataBlock.Values[offset];
            }
            else
            {
                entry = default;
                offset = -1;
            }

            if (_worksheet._dataStorage.IsBindingData())
            {
                if (entry.BottomRow > row && (entry.DataType == ColumnData.DataType.Formula))
                {
                    return entry.GetText(destCell, row, formatter);
                }
                else if (IsColumnBound(column) && IsRowBound(row))
                {
                    object value = GetValue(row, column);
                    return _worksheet.GetFormattedText(value, formatter);
                }
            }
            return entry.GetText(destCell, row, formatter);
        }

        /// <summary>
        /// Returns true when the value was skipped: a CalcError, or a failed cast, format or
        /// overflow conversion. Returns false after a write, when no write was needed, or when the
        /// write threw. Example: "12" for an Int32 column becomes 12 and is stored, while "abc"
        /// returns true with nothing written.
        /// </summary>
        internal virtual bool UpdateValueToDataView(int r, int c, object value)
        {
            var oldTag = suppressListChanged;
            try
            {
                // Set around the write so the source's change notification does not echo back into
                // the sheet.
                suppressListChanged = true;
                if (value is CalcError)
                {
                    return true;
                }

                DataView view = GetCurrentDataView();
                if (view != null)
                {
                    if (c >= 0 && r >= 0)
                    {
                        // Sheet coordinates are translated to source column and row before
                        // indexing the view.
                        c = GetDataSourceColumn(c);
                        r = GetDataSourceRow(r);
                        DataColumn dataColumn = view.Table.Columns[c];
                        if (!dataColumn.ReadOnly)
                        {
                            // A null value is stored as DBNull, which is how DataTable represents
                            // an empty field.
                            if (value == null)
                            {
                                value = System.DBNull.Value;
                            }
                            else if (value.GetType() != dataColumn.DataType)
                            {
                                try
                                {
                                    value = Convert.ChangeType(value, dataColumn.DataType);
                                }
                                catch (System.InvalidCastException)
                                {
                                    return true;
                                }
                                catch (System.FormatException)
                                {
                                    return true;
                                }
                                catch (System.OverflowException)
                                {
                                    return true;
                                }
                            }
                            try
                            {
                                // Writes and commits with EndEdit only when the value differs, so
                                // unchanged cells raise no source events.
                                if ((value == null && view[r][c] != null)
                                || (value != null && !value.Equals(view[r][c])))
                                {
                                    view[r][c] = value;
                                    view[r].EndEdit();
                                }
                            }
                            catch
                            {
                                return false;
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                suppressListChanged = oldTag;
            }
        }

        /// <summary>
        /// Returns early during updates, rebuilds or list-change handling, so a clear caused by
        /// those paths never reaches the source. deferListChanged takes the value of ignoreChanged,
        /// so when ignoreChanged is true, source notifications raised by the clear are queued
        /// instead of applied.
        /// </summary>
        internal override void Clear(int row, int column, int rowCount, int columnCount, ref ActionData actionData, bool ignoreChanged = true, bool includeFormulas = true)
        {
            if (isUpdating || isReinitializing || isHandlingListChanged)
                return;

            SuppendEventChanged();
            bool old = ignoreFireCellChange;
            bool noMultiTrigger = deferListChanged;

            try
            {
                ignoreFireCellChange = true;
                deferListChanged = ignoreChanged;

                isUpdating = true;

                base.Clear(row, column, rowCount, columnCount, ref actionData, ignoreChanged, includeFormulas);
            }
            finally
            {
                deferListChanged = noMultiTrigger;
                isUpdating = false;
                ignoreFireCellChange = old;
                ResumEventChanged();
            }
        }

        /// <summary>
        /// Values outside a table are moved first through the data manager. If that fails, nothing
        /// else moves and the method returns false. On success values is set to false, so the
        /// storage move handles formulas only and does not move the values a second time.
        /// </summary>
        internal bool Move(int row, int column, int destRow, int destColumn, int rowCount, int columnCount, WorksheetDataStorage targetDataStorage, bool values, bool formulas, Table table, ref ActionData actionData, ref AdjustExpressionData adjustData, bool adjustBothSourceAndTargetRange = false)
        {
            if (values && table == null)
            {
                if (!Move(row, column, destRow, destColumn, rowCount, columnCount, ref actionData, false))
                {
                    return false;
                }
                values = false;
            }
            _worksheet._dataStorage.Move(row, column, destRow, destColumn, rowCount, columnCount, targetDataStorage, values, formulas, table, ref adjustData, adjustBothSourceAndTargetRange);
            return true;
        }

        /// <summary>
        /// Buffers filled by StartSwap and consumed, then cleared, by Swap; the two must be called
        /// in that order with the same arguments.
        /// </summary>
        private object[,] dataToSwap;
        private object[,] dataToSwap2;

        /// <summary>
        /// Captures both ranges from the sheet before anything is written, because writing either
        /// range first would destroy the other's values. Example: swapping rows 0-1 with rows 5-6
        /// stores rows 0-1 in dataToSwap and rows 5-6 in dataToSwap2. A -1 row or column start
        /// means the whole dimension.
        /// </summary>
        internal void StartSwap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (GetCurrentDataView() != null || GetListSource() != null)
            {
                if (isUpdating || isReinitializing)
                {
                    return;
                }
                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                if (fromColumn == -1)
                {
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }
                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }

                SuppendEventChanged();

                bool old = ignoreFireCellChange;
                bool noMultiTrigger = deferListChanged;
                try
                {
                    ignoreFireCellChange = true;
                    deferListChanged = true;

                    isUpdating = true;


                    if (GetCurrentDataView() != null || GetListSource() != null)
                    {
                        dataToSwap = new object[rowCount, columnCount];
                        dataToSwap2 = new object[rowCount, columnCount];
                        for (int i = fromRow; i < fromRow + rowCount; i++)
                        {
                            for (int column = fromColumn; column < fromColumn + columnCount; column++)
                            {
                                dataToSwap[i - fromRow, column - fromColumn] = _worksheet.GetValue(i, column);
                                dataToSwap2[i - fromRow, column - fromColumn] = _worksheet.GetValue(toRow + i - fromRow, toColumn + column - fromColumn);
                            }
                        }
                    }
                    

                }
                finally
                {
                    deferListChanged = noMultiTrigger;
                    isUpdating = false;
                    ignoreFireCellChange = old;
                    ResumEventChanged();
                }
            }
        }

        /// <summary>
        /// Writes the first range's saved values into the target range and the target's saved
        /// values into the first range. Without a prior StartSwap the buffers are null and nothing
        /// is written.
        /// </summary>
        internal void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (GetCurrentDataView() != null || GetListSource() != null)
            {
                if (isUpdating || isReinitializing)
                {
                    return;
                }
                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                if (fromColumn == -1)
                {
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }
                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }

                SuppendEventChanged();

                bool old = ignoreFireCellChange;
                bool noMultiTrigger = deferListChanged;
                try
                {
                    ignoreFireCellChange = true;
                    deferListChanged = true;

                    isUpdating = true;

                    if (dataToSwap2 != null && dataToSwap != null)
                    {
                        for (int i = fromRow; i < fromRow + rowCount; i++)
                        {
                            for (int column = fromColumn; column < fromColumn + columnCount; column++)
                            {
                                SetValue(toRow + i - fromRow, toColumn + column - fromColumn, dataToSwap[i - fromRow, column - fromColumn], true, out _, false, true, true);
                                SetValue(i, column, dataToSwap2[i - fromRow, column - fromColumn], true, out _, false, true, true);
                            }
                        }
                    }

                }
                finally
                {
                    deferListChanged = noMultiTrigger;
                    isUpdating = false;
                    ignoreFireCellChange = old;
                    ResumEventChanged();
                    // Cleared in finally so stale buffers cannot feed a later Swap.
                    dataToSwap2 = null;
                    dataToSwap = null;
                }
            }
        }

        /// <summary>
        /// List notifications are ignored while the base moves values, since the sheet already
        /// reflects the move; the flag is restored afterwards.
        /// </summary>
        internal override bool Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ref ActionData actionData, bool includeFormulas, DataManagerBase targetDataManager = null)
        {
            var oldFlag = suppressListChanged;
            suppressListChanged = true;
            try
            {
                return base.Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ref actionData, includeFormulas);
            }
            finally
            {
                suppressListChanged = oldFlag;
            }
        }

        /// <summary>
        /// Validation by trial. Nothing bound returns true. For a bound column, the value is set on
        /// a fresh item instance, and for a bound DataView row with constraints enforced it is
        /// written into the row and rolled back. A row of -1 checks only the item property. Any
        /// exception, including a failed instance creation or conversion, gives false plus its
        /// message.
        /// </summary>
        public bool IsValidValue(int row, int column, object value, out string invalidMessage)
        {
            invalidMessage = string.Empty;
            if (_worksheet.IsBindingData()
                )
            {
                DataRowView editRow0 = null;
                try
                {
                    if (IsColumnBound(column))
                    {
                        // A row of -1 means a column-level check, so only the property trial below
                        // runs for it.
                        if (row == -1 || IsRowBound(row))
                        {
                            Type cType = ItemType;
                            if (cType != null)
                            {
                                object testobj = Activator.CreateInstance(cType);
                                int columnIndex = GetDataSourceColumn(column);
                                PropertyDescriptorCollection pc = GetProperties(cType, false);
                                PropertyDescriptor property = pc[columnIndex];
                                {
                                    // if same type skip conversion for possible constraint exception
                                    if (value != null && value.GetType() != property.PropertyType)
                                    {
                                        var type0 = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                                        value = Convert.ChangeType(value, type0);
                                    }
                                }
                                property.SetValue(testobj, value);
                            }
                            if (row >= 0)
                            {
                                DataView view = GetCurrentDataView();
                                if (view != null)
                                {
                                    int dataRowIndex = GetDataSourceRow(row);
                                    int dataColumnIndex = GetDataSourceColumn(column);
                                    bool enforceConstraints = view.Table.DataSet != null
                                        && view.Table.DataSet.EnforceConstraints;
                                    if (dataColumnIndex >= 0 && dataRowIndex >= 0)
                                    {
                                        DataTable dataTable = view.Table;

                                        DataColumn dataColumn = dataTable.Columns[dataColumnIndex];
                                        if (!dataColumn.ReadOnly)
                                        {
                                            Type valueType = value == null ? null : value.GetType();
                                            Type columnType = dataColumn.DataType;
                                            // Null or DBNull is rejected only when the DataSet
                                            // enforces constraints and the column disallows
                                            // DBNull.
                                            if (value == null || value == System.DBNull.Value)
                                            {
                                                if (enforceConstraints && !dataColumn.AllowDBNull)
                                                {
                                                    throw new NoNullAllowedException(string.Format(Localizer.Exceptions.GetLocalizedText("RalraNo.DataModel.DoesNotAllowNULL"),dataColumn.ColumnName));
                                                }
                                            }
                                            else
                                            {
                                                // Exact types and subclasses pass unchanged.
                                                // Nullable columns convert to their underlying type,
                                                // and other IConvertible values convert to the
                                                // column type. Example: "7" for an Int32 column
                                                // becomes 7, while "x" throws FormatException and is
                                                // reported as invalid.
                                                if (valueType != columnType && !valueType.IsSubclassOf(columnType))
                                                {
                                                    // nullable workaround

                                                    if (IsNullableType(columnType))
                                                    {
                                                        var subType = Nullable.GetUnderlyingType(columnType);
                                                        if (valueType != null && valueType != subType)
                                                            value = Convert.ChangeType(value, subType);
                                                    }
                                                    else if (value is IConvertible)
                                                    {
                                                        value = Convert.ChangeType(value, columnType);
                                                    }
                                                }
                                                if (enforceConstraints && dataTable.Constraints.Count > 0)
                                                {
                                                    // EndEdit triggers the table's constraint checks,
                                                    // such as uniqueness, after which the old value is
                                                    // put back. editRow0 is kept so the catch can cancel
                                                    // an edit still open when a check throws.
                                                    var editRow = editRow0 = view[dataRowIndex];
                                                    var oldValue = editRow[dataColumnIndex];
                                                    editRow.BeginEdit();
                                                    editRow[dataColumnIndex] = value;
                                                    editRow.EndEdit();
                                                    editRow[dataColumnIndex] = oldValue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    if (editRow0 != null && editRow0.IsEdit)
                        editRow0.CancelEdit();
                    invalidMessage = e.Message;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the current flag state, so inside AddUnboundRows this becomes a sheet-only insert
        /// of unbound rows.
        /// </summary>
        internal void InsertRows(int row, int count)
        {
            InsertRows(row, count, syncDataSource, insertUnboundRow);
        }

        /// <summary>
        /// Sets isUpdating so re-entrant calls return early, and suppressListChanged so the
        /// source's added-item events from the base insert do not add sheet rows a second time. All
        /// flags are restored in finally.
        /// </summary>
        internal override void InsertRows(int row, int count, bool updateDataSource, bool addUnboundRow, bool skipProcessingRowIndexes = false)
        {
            if (isUpdating || isReinitializing)
            {
                return;
            }

            bool oldFlag = ignoreFireCellChange;
            bool old = suppressListChanged;

            try
            {
                SuppendEventChanged();
                ignoreFireCellChange = true;
                isUpdating = true;
                suppressListChanged = true;
                base.InsertRows(row, count, updateDataSource, addUnboundRow, false);
            }
            finally
            {
                isUpdating = false;
                suppressListChanged = old;
                ignoreFireCellChange = oldFlag;
                ResumEventChanged();
            }
        }

        /// <summary>
        /// Uses syncDataSource, so removals triggered from OnDataViewChanged do not delete source
        /// records a second time.
        /// </summary>
        internal virtual void RemoveRows(int row, int count)
        {
            RemoveRows(row, count, syncDataSource);
        }

        /// <summary>
        /// Same guard pattern as InsertRows: re-entrant calls return early and the source's
        /// deletion echoes are ignored while the base removes rows.
        /// </summary>
        internal override void RemoveRows(int row, int count, bool updateDataSource)
        {
            if (isUpdating || isReinitializing)
            {
                return;
            }

            SuppendEventChanged();
            bool old = ignoreFireCellChange;
            bool noMultiTrigger = suppressListChanged;
            try
            {
                ignoreFireCellChange = true;
                suppressListChanged = true;
                isUpdating = true;

                base.RemoveRows(row, count, updateDataSource);
            }
            finally
            {
                suppressListChanged = noMultiTrigger;
                isUpdating = false;
                ignoreFireCellChange = old;
                ResumEventChanged();
            }
        }

        /// <summary>
        /// A DataView source sizes the sheet to its rows and table columns. A list source sizes it
        /// to its count by max(ItemPropertyCount, 1) columns; example: 5 strings with no properties
        /// give 5 rows by 1 column. checkOnly marks binding as used but skips ReInit and returns
        /// true, and no source also returns true.
        /// </summary>
        private protected override bool ProcessGeneratingColumns(object value, bool checkOnly)
        {
            var dataView = GetCurrentDataView();
            if (dataView != null)
            {
                _worksheet._dataStorage.SetIsUsedDataBinding(true);
                if (!checkOnly)
                    return ReInit(dataView.Count, dataView.Table.Columns.Count);
            }
            else
            {
                ResolveDataSourceChanges(value);
                var dataSourceList = GetListSource();
                if (dataSourceList != null)
                {
                    _worksheet._dataStorage.SetIsUsedDataBinding(true);
                    if (!checkOnly)
                        return ReInit(dataSourceList.Count, Math.Max(ItemPropertyCount, 1));
                }
            }
            return true;
        }

        private protected sealed override void AfterSetDataSource(bool silent, bool reset)
        {
            // Clamps the active cell into the new bounds. Example: on a 3x2 sheet, an active cell
            // at (7,4) moves to (2,1).
            if (_worksheet._rowCount > 0 && _worksheet._columnCount > 0)
            {
                int activeRow, activeColumn;
                _worksheet._view.GetActiveCell(out activeRow, out activeColumn);
                if (activeRow >= _worksheet._rowCount || activeColumn >= _worksheet._columnCount)
                {
                    _worksheet._view.FocusToSingleCell(Math.Max(0, Math.Min(activeRow, _worksheet._rowCount - 1)), Math.Max(0, Math.Min(activeColumn, _worksheet._columnCount - 1)));
                }
            }
            // Unless silent, the whole sheet is reported as changed data and a changed source.
            if (!silent)
            {
                Worksheet ws = _worksheet;
                ws.NotifyDataChanged(-1, -1, -1, -1, true, ActionCategory.Data | ActionCategory.DataSource, false, true);
            }
        }

        internal override bool IgnoreDataSourceData
        {
            get
            {
                return ignoreDataSourceData;
            }
        }

        /// <summary>
        /// Shifts ColumnInfo entries right to open a gap and clears the gap. Example: with
        /// DataLength 5, inserting 2 at column 1 moves entries 1-4 to 3-6 and clears 1-2. An insert
        /// at or past DataLength changes nothing.
        /// </summary>
        public void InsertColumns(int column, int count)
        {
            if (isUpdating || isReinitializing)
            {
                return;
            }

            int columnCount = _columns.DataLength;
            
            if (columnCount > 0 && column < columnCount)
            {
                int dest = column + count;
                SparseArray<ColumnInfo>.Copy(_columns, column, _columns, dest, columnCount - column);
                _columns.Clear(column, count);
            }
        }

        /// <summary>
        /// Shifts ColumnInfo entries left over the removed ones and clears the tail. Example: with
        /// DataLength 6, removing 2 at column 1 copies entries 3-5 to 1-3 and clears 4-5. When
        /// column plus count exceeds DataLength, nothing changes.
        /// </summary>
        public void RemoveColumns(int column, int count)
        {
            if (isUpdating || isReinitializing)
            {
                return;
            }

            int src = column + count;
            int columnCount = _columns.DataLength;
            int remaining = columnCount - src;            
            if (columnCount > 0 && remaining >= 0)
            {
                if (remaining > 0)
                {
                    SparseArray<ColumnInfo>.Copy(_columns, src, _columns, column, remaining);
                }
                _columns.Clear(columnCount - count, count);
            }
        }

        protected void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (_autoGenerateColumns && _columns != null)
                _columns.Clear();
            DataView view = GetDataView(true);
            if (view != null)
            {
                ReInit(view.Count, view.Table.Columns.Count);
            }
            else
            {
                System.Collections.IList sourceValue = GetListSource();
                if (sourceValue != null)
                {
                    ReInit(sourceValue.Count, Math.Max(ItemPropertyCount, 1));
                }
            }
            NoitifyChange(-1, -1, -1, -1, true);
        }

        internal virtual void ProcessOnDataViewChanged(ListChangedEventArgs e)
        {

        }

        /// <summary>
        /// Deferred events paired with their sender, filled while deferListChanged is set and
        /// replayed and dropped by DoEvents.
        /// </summary>
        List<Tuple<object, ListChangedEventArgs>> eventArgs_List;

        /// <summary>
        /// Records the row counts at the moment an event was captured. A later replay computes its
        /// row difference from these counts instead of the current dataLength, which may have moved
        /// on by then.
        /// </summary>
        private class ListChangeRecord : ListChangedEventArgs
        {
            public ListChangedEventArgs OriginalArgs;
            public int PreviousLength;
            public int CurrentLength;

            public ListChangeRecord(ListChangedEventArgs args, int oldRow, int newRow) : base(args.ListChangedType, args.NewIndex, args.OldIndex)
            {
                OriginalArgs = args;
                PreviousLength = oldRow;
                CurrentLength = newRow;
            }
        }

        /// <summary>
        /// Does nothing while deferring is still on. Otherwise it replays queued events in arrival
        /// order through OnDataViewChanged, then drops the queue.
        /// </summary>
        internal void DoEvents()
        {
            if (deferListChanged)
                return;

            if (eventArgs_List != null && eventArgs_List.Count > 0)
            {
                foreach (Tuple<object, ListChangedEventArgs> item in eventArgs_List)
                {
                    this.OnDataViewChanged(item.Item1, item.Item2);
                }
                eventArgs_List = null;
            }
        }

        /// <summary>
        /// Converts a collection-changed event into a ListChangeRecord that carries the length
        /// before and after. Add gives a previous length of the current count minus the added
        /// items; example: 12 items after adding 2 gives 10 to 12. Remove takes the old starting
        /// index and adds the removed count back. Move and Reset compare the cached list's count
        /// with the re-fetched list's count.
        /// </summary>
        protected sealed override void OnSourceCollectionContentChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int index = e.NewStartingIndex;
            int index2 = e.OldStartingIndex;
            var list0 = GetListSource();
            int count = list0.Count;
            var list = GetListSource(true);
            int rowCount = 0;
            int action = -1;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    rowCount = e.NewItems.Count;
                    count = list.Count - rowCount;
                    action = (int)ListChangedType.ItemAdded;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    index = e.OldStartingIndex;
                    rowCount = -e.OldItems.Count;
                    count = list.Count + Math.Abs(rowCount);
                    action = (int)ListChangedType.ItemDeleted;
                    break;
                case NotifyCollectionChangedAction.Move:
                    action = (int)ListChangedType.ItemMoved;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    action = (int)ListChangedType.Reset;
                    break;
            }

            ListChangedEventArgs args = new ListChangedEventArgs((ListChangedType)action, index, index2);
            ListChangeRecord _2 = new ListChangeRecord(args, count, list == null ? 0 : list.Count);
            OnDataViewChanged(list, _2);
        }

        protected override void OnDataViewChanged(object sender, ListChangedEventArgs e)
        {
            // Suppressed events are discarded, not queued.
            if (suppressListChanged)
            {
                return;
            }

            int oldRowCount = 0;
            bool UIChanged = false;

            // While deferring, dataLength is updated now and the before and after counts are
            // stored with the event. Example: dataLength 10 and a view now holding 11 rows queue a
            // record of 10 to 11.
            if (deferListChanged)
            {
                if (eventArgs_List == null)
                    eventArgs_List = new List<Tuple<object, ListChangedEventArgs>>();

                int oldRows = this.dataLength;

                {
                    DataView view = GetDataView(e.ListChangedType == ListChangedType.ItemDeleted);
                    if (view != null)
                        dataLength = view.Count;
                    else
                        dataLength = ((IBindingList)sender).Count;
                }

                eventArgs_List.Add(Tuple.Create(sender, (ListChangedEventArgs)new ListChangeRecord(e, oldRows, this.dataLength)));
                return;
            }

            oldRowCount = dataLength;
            var data = sender as DataView;
            if (data != null)
            {
                try
                {
                    // A DataView whose first row has a null Row refreshes the view and drops the
                    // event; an ArgumentNullException raised during that check drops it as well.
                    if (data.Count > 0 && data[0].Row == null)
                    {

                        GetDataView(true);
                        return;
                    }
                }
                catch (ArgumentNullException)
                {
                    return;
                }
            }
            DataView view0 = GetDataView(e.ListChangedType == ListChangedType.ItemDeleted);
            // A record, whether replayed or built from a collection event, restores its captured
            // lengths, and its original args replace e so the type checks below see the real
            // event.
            if (e is ListChangeRecord myArgs)
            {
                e = myArgs.OriginalArgs;
                oldRowCount = myArgs.PreviousLength;
                dataLength = myArgs.CurrentLength;
            }
            else if (view0 != null)
            {
                dataLength = view0.Count;
            }
            else
            {
                dataLength = ((IBindingList)sender).Count;
            }

            // Row count change driving the inserts and removals below. Example: 10 rows before and
            // 13 after give a diff of 3.
            int diff = dataLength - oldRowCount;

            bool oldTrigger = syncDataSource;
            try
            {
                // While the event is applied, Clear is blocked and syncDataSource is off, so the
                // sheet rows added or removed here are not written back to the source.
                EnterProcessing();
                isHandlingListChanged = true;

                syncDataSource = false;

                if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    // New rows go in at NewIndex, clamped to the end when that index is out of
                    // range. The first rows added to an empty sheet also re-resolve column
                    // indexes.
                    if (diff > 0)
                    {
                        int rowIndex2 = e.NewIndex;
                        if (rowIndex2 < 0 || rowIndex2 > _worksheet._rowCount)
                            rowIndex2 = _worksheet._rowCount;

                        _worksheet.InsertRows(rowIndex2, diff);
                        if (oldRowCount == 0 && _columns != null)
                            UpdateColumnIndexes();
                    }
                    UIChanged = true;
                }
                else if (e.ListChangedType == ListChangedType.ItemDeleted)
                {
                    if (diff < 0)
                    {
                        // The sheet row comes from the row map. A removal that would run past the
                        // end is moved up. Example: RowCount 10, start 9 and count 3 overflow by
                        // 2, so rows 7 to 9 are removed.
                        int rowIndex2 = GetModelRowFromDataRow(e.NewIndex);
                        int count = -diff;

                        if (count > (_worksheet.RowCount - rowIndex2))
                        {
                            int oldCount = count - (_worksheet.RowCount - rowIndex2);
                            rowIndex2 = Math.Max(0, (rowIndex2 - oldCount));
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                        else
                        {
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                    }
                    UIChanged = true;
                }
                else if (e.ListChangedType == ListChangedType.ItemMoved)
                {
                    // Decided by the count difference: growth inserts rows, shrinkage removes
                    // them, and an unchanged count with a different index repaints everything.
                    if (diff > 0)
                    {
                        int rowIndex2 = e.NewIndex;
                        if (rowIndex2 < 0 || rowIndex2 > _worksheet._rowCount)
                            rowIndex2 = _worksheet._rowCount;
                        _worksheet.InsertRows(rowIndex2, diff);
                        if (oldRowCount == 0 && _columns != null)
                            UpdateColumnIndexes();
                    }
                    else if (diff < 0)
                    {
                        int rowIndex2 = GetDataSourceRow(e.NewIndex);
                        int count = -diff;
                        if (count > (_worksheet.RowCount - rowIndex2))
                        {
                            int oldCount = count - (_worksheet.RowCount - rowIndex2);
                            rowIndex2 = Math.Max(0, (rowIndex2 - oldCount));
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                        else
                        {
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                    }
                    else if (e.NewIndex != e.OldIndex)
                    {
                        NoitifyChange(-1, -1, -1, -1, true);
                    }
                    UIChanged = true;
                }
                else if (e.ListChangedType == ListChangedType.ItemChanged)
                {
                    #region Modify
                    if (diff > 0)
                    {
                        // Growth from an item change is inserted at the old end of the data rather
                        // than at NewIndex.
                        int rowIndex2 = oldRowCount;
                        if (rowIndex2 < 0 || rowIndex2 > _worksheet._rowCount)
                            rowIndex2 = _worksheet._rowCount;

                        _worksheet.InsertRows(rowIndex2, diff);
                        if (oldRowCount == 0 && _columns != null)
                            UpdateColumnIndexes();
                    }
                    else if (diff < 0)
                    {
                        int rowIndex2 = GetDataSourceRow(e.NewIndex);
                        int count = -diff;
                        if (count > (_worksheet.RowCount - rowIndex2))
                        {
                            int oldCount = count - (_worksheet.RowCount - rowIndex2);
                            rowIndex2 = Math.Max(0, (rowIndex2 - oldCount));
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                        else
                        {
                            _worksheet.RemoveRows(rowIndex2, count, true);
                        }
                    }

                    // A bound DataTable column with an Expression is computed from other fields
                    // and may change as well, so its presence forces the refresh even when
                    // IgnoreItemChanged is set.
                    bool depend = false;
                    var tb = GetDataTable();
                    if (tb != null)
                    {
                        for (int i = 0, count = ColumnCount; i < count; i++)
                        {
                            var c = GetDataSourceColumn(i);
                            if (c >= 0)
                            {
                                string e2 = tb.Columns[c].Expression;
                                if (e2 != null && e2 != string.Empty)
                                {
                                    depend = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (depend || !IgnoreItemChanged)
                    {
                        // The changed row is marked in the dependency tree, repainted and resumed
                        // in the UI manager, unless a bulk edit has set ignoreFireCellChange.
                        int modelRowIndex = GetModelRowFromDataRow(e.NewIndex);
                        if (!ignoreFireCellChange)
                        {
                            var ws2 = this.Worksheet;
                            Reference range = new Reference(modelRowIndex, 0, modelRowIndex, _worksheet.ColumnCount - 1);
                            int notifyKind_Unused = 0;
                            ws2._dependencyTree.ProcessCellRangeChanged(ref range, false, false, ref notifyKind_Unused);

                            NoitifyChange(modelRowIndex, -1, 1, -1, false);

                            UIManager uiManager = GetUIManager();
                            if (uiManager != null)
                                uiManager.ResumeDataChanged(false, true, false);
                        }
                    }
                }
                #endregion
                else if (e.ListChangedType == ListChangedType.Reset && GetCurrentDataView() != null)
                {
                    int rowCount, colCount;
                    if (this.GetDataBindingRowColumnCount(sender, out rowCount, out colCount))
                    {
                        if (rowCount < -1)
                            rowCount = 0;

                        try
                        {
                            isReinitializing = true;

                            _worksheet.SetRowCount(rowCount, false);

                            CreateSequentialRowIndexes(rowCount);
                        }
                        finally
                        {
                            UIChanged = true;
                            isReinitializing = false;
                        }
                    }
                }
                else if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorChanged || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
                {
                    try
                    {
                        SuspendEventFire();
                        cachedPropertyDescriptors = null;
                        _itemType = null;
                        if (_autoGenerateColumns)
                            _columns.Clear();
                        int rowCount, colCount;
                        if (this.GetDataBindingRowColumnCount(sender, out rowCount, out colCount))
                        {
                            ReInit(rowCount, colCount);
                        }
                    }
                    finally
                    {
                        ResumeEventFire();
                        UIChanged = true;
                    }
                }
            }
            finally
            {
                syncDataSource = oldTrigger;

                ExitProcessing();
                isHandlingListChanged = false;
            }

            // After a DataView Reset, rows 0 to the new count are repainted. If an unbound new row
            // existed, a fresh one is appended at the end; example: 8 rows give a new row at 8.
            if (e.ListChangedType == ListChangedType.Reset && GetCurrentDataView() != null)
            {
                int newCount = this.Worksheet.RowCount;
                NoitifyChange(0, -1, newCount, -1, false);

                if (unBoundNewRowIndex != -1)
                {
                    SuppendEventChanged();
                    AddUnboundRows(newCount, 1);
                    ResumEventChanged();

                    unBoundNewRowIndex = newCount;
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorChanged || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
            {
                NoitifyChange(-1, -1, -1, -1, true);

                int curCount = this.Worksheet.RowCount;

                // After any other Reset, an unbound new row that is not bound is moved to the end.
                // Example: 11 rows with the new row at 4 drop to 10, and a row added at 10 makes
                // the index 10, which is curCount - 1.
                if (unBoundNewRowIndex != -1 && curCount > 1 && !IsRowBound(unBoundNewRowIndex) && e.ListChangedType == ListChangedType.Reset)
                {
                    SuppendEventChanged();
                    this.Worksheet.RemoveRows(unBoundNewRowIndex, 1, true);
                    AddUnboundRows(this.Worksheet.RowCount, 1);
                    ResumEventChanged();

                    unBoundNewRowIndex = curCount - 1;
                }

                // A changed property descriptor can alter any value, so the whole sheet is marked
                // as changed in the dependency tree.
                if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                {
                    var ws2 = this.Worksheet;
                    Reference range = new Reference(0, 0, _worksheet.RowCount - 1, _worksheet.ColumnCount - 1);
                    int notifyKind_Unused = 0;
                    ws2._dependencyTree.ProcessCellRangeChanged(ref range, false, false, ref notifyKind_Unused);
                }
            }
            // Row-level changes also ask the UI for a layout pass.
            var actionCategory = ActionCategory.Data;
            if (UIChanged)
                actionCategory |= ActionCategory.Layout;
            _worksheet.NotifyUIManager(actionCategory);
        }

        /// <summary>
        /// A DataView reports its table's column count. Binding lists and plain lists keep the
        /// sheet's current column count. Any other sender returns false, and callers then skip the
        /// rebuild.
        /// </summary>
        protected virtual bool GetDataBindingRowColumnCount(object sender, out int rowCount, out int columnCount)
        {
            rowCount = 0;
            columnCount = 0;
            var dataView = sender as DataView;
            if (dataView != null)
            {
                rowCount = dataView.Count;
                columnCount = dataView.Table.Columns.Count;
                return true;
            }

            var ibList = sender as IBindingList;
            if (ibList != null)
            {
                rowCount = ibList.Count;
                columnCount = _worksheet.ColumnCount;
                return true;
            }

            var iList = sender as IList;
            if (iList != null)
            {
                rowCount = iList.Count;
                columnCount = _worksheet.ColumnCount;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every explicit IList, ICollection and IBindingList member from here on throws
        /// NotSupportedException.
        /// </summary>
        object IList.this[int index]
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        bool IBindingList.AllowNew
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.AllowEdit
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.AllowRemove
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.SupportsChangeNotification
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.SupportsSearching
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.SupportsSorting
        {
            get { throw new NotSupportedException(); }
        }
        bool IBindingList.IsSorted
        {
            get { throw new NotSupportedException(); }
        }
        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }
        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }
        bool IList.IsReadOnly
        {
            get { throw new NotSupportedException(); }
        }
        bool IList.IsFixedSize
        {
            get { throw new NotSupportedException(); }
        }
        int ICollection.Count
        {
            get { throw new NotSupportedException(); }
        }
        object ICollection.SyncRoot
        {
            get { throw new NotSupportedException(); }
        }
        bool ICollection.IsSynchronized
        {
            get { throw new NotSupportedException(); }
        }
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }
        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        object IBindingList.AddNew()
        {
            throw new NotSupportedException();
        }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }
        void IList.Clear()
        {
            throw new NotSupportedException();
        }
        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }
        void ICollection.CopyTo(System.Array array, int index)
        {
            throw new NotSupportedException();
        }
        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException();
        }
        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }
        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }
        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }
        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the internal source field rather than the public DataSource property.
        /// </summary>
        object IDataManager.DataSource
        {
            get
            {
                return this.DataSourceInternal;
            }
            set
            {
                this.SetDataSource(value, false, true);
            }
        }

        /// <summary>
        /// The setter always notifies the UI, unlike a call to SetAutoGenerateColumns without
        /// notifyUI.
        /// </summary>
        bool IDataManager.AutoGenerateColumns
        {
            get
            {
                return this.AutoGenerateColumns;
            }
            set
            {
                this.SetAutoGenerateColumns(value, true);
            }
        }

        /// <summary>
        /// Mirrors the sheet's column count; setting it resizes the sheet directly.
        /// </summary>
        private protected sealed override int BindingColumnCount
        {
            get
            {
                return _worksheet.ColumnCount;
            }

            set
            {
                _worksheet.ColumnCount = value;
            }
        }

        /// <summary>
        /// With notifyUI, adds a layout refresh and a full repaint after the base change.
        /// </summary>
        private protected override void SetAutoGenerateColumns(bool value, bool notifyUI = false)
        {
            base.SetAutoGenerateColumns(value, notifyUI);
            if (notifyUI)
            {
                _worksheet.NotifyUIManager(ActionCategory.Layout);
                NoitifyChange(-1, -1, -1, -1, true);
            }
        }

        /// <summary>
        /// For resolved sources, the list comes from the UI manager and is cached in
        /// _sourceCollectionList; forceGet fetches it again. Without a UI manager the cached value
        /// is returned, and it can be null.
        /// </summary>
        private protected sealed override System.Collections.IList GetListSource(bool forceGet)
        {
            if (_isShouldResolved)
            {
                var uimanager = this.Worksheet.Workbook.WorkbookSet._uiManagerOrigin;
                if (uimanager != null && (_sourceCollectionList == null || forceGet))
                {
                    _sourceCollectionList = uimanager.GetSourceCollectionList(_dataSource);
                }

                return _sourceCollectionList;
            }

            return base.GetListSource(forceGet);
        }

        /// <summary>
        /// Argument, format and data errors return false and leave value unchanged; on success
        /// value is replaced by the converted object.
        /// </summary>
        internal override bool ConvertChangeType(ref object value, Type fieldType)
        {
            try
            {
                value = Convert.ChangeType(value, fieldType);
            }
            catch (System.ArgumentException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (DataException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a source set, clears the sheet's stored values for the whole column so the bound
        /// values show through.
        /// </summary>
        private protected override void ClearColumn(int columnIndex)
        {
            if (DataSource != null)
            {
                _worksheet._dataStorage.Clear(0, columnIndex, _worksheet.RowCount, 1, true, false, false);
            }
        }

        private protected override void SetColumnCellType(int column, ICellType cellType)
        {
            _worksheet.Columns[column].CellType = cellType;
        }

        /// <summary>
        /// Empty hooks that bracket the application of a source notification in OnDataViewChanged.
        /// </summary>
        internal virtual void EnterProcessing()
        {
        }

        internal virtual void ExitProcessing()
        {
        }

        /// <summary>
        /// Empty hooks that bracket bulk edits and the unbound-row fix-ups, for subclasses to
        /// override.
        /// </summary>
        internal virtual void SuppendEventChanged()
        {
        }

        internal virtual void ResumEventChanged()
        {
        }

        /// <summary>
        /// Columns can be generated only when a worksheet is attached.
        /// </summary>
        private protected sealed override bool CanGenerateColumns()
        {
            return _worksheet != null;
        }
    }
}
