using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Data
{
    internal sealed class TableDataManager : DataManagerBase, IDataManager
    {
        /// <summary>
        /// Owning table; every range, column list and flag used here is read from it on demand, so
        /// resizes made elsewhere are picked up.
        /// </summary>
        private Table _table;

        /// <summary>
        /// While true, BindData returns false at once and writes no cells.
        /// </summary>
        internal bool _suspendFillingData;

        /// <summary>
        /// While set, OnDataViewChanged only records which rows need rebinding instead of binding
        /// them.
        /// </summary>
        private bool _suspendedEvents;

        /// <summary>
        /// Set whenever a change arrives while events are suspended; ResumeEvents replays only when
        /// it is set.
        /// </summary>
        private bool _rebindRequired;

        /// <summary>
        /// First and last row of the pending rebind window; _rebindRow below zero means no window
        /// is recorded, and _rebindRow2 of -1 means the window runs to the last row.
        /// </summary>
        private int _rebindRow;
        private int _rebindRow2;

        public TableDataManager(Table table)
        {
            _table = table;
        }

        public TableDataManager(TableDataManager source, Table table) : base(source)
        {
            _table = table;
            _rebindRow = -1;
            _rebindRow2 = -1;
        }

        /// <summary>
        /// Pair with ResumeEvents; changes reported in between are coalesced rather than applied
        /// one by one.
        /// </summary>
        internal void SuspendEvents()
        {
            _suspendedEvents = true;
        }

        internal override void BeforeSetDataSource()
        {
            // The row mapping refers to rows of the previous source, so it is dropped before a new
            // source is attached.
            _rowIndexes = null;
        }

        /// <summary>
        /// Converts the window into BindData's count: rows 3..5 give a count of 3, and an open end
        /// gives -1 (all rows to the end). With updateData false, the pending changes are
        /// discarded. Calling this without a prior SuspendEvents does nothing.
        /// </summary>
        internal void ResumeEvents(bool updateData = true)
        {
            if (_suspendedEvents)
            {
                if (_rebindRequired)
                {
                    if (updateData)
                    {
                        BindData(_rebindRow, _rebindRow2 < 0 ? -1 : _rebindRow2 - _rebindRow + 1, false);
                    }
                    _rebindRequired = false;
                    _rebindRow = -1;
                    _rebindRow2 = -1;
                }
                _suspendedEvents = false;
            }
        }

        internal override bool AllowEventForBindingList()
        {
            // List-change events from a binding list are allowed only while no DataView is held.
            return (dataView == null);
        }

        internal override object DataSourceInternal
        {
            get
            {
                return base.DataSourceInternal;
            }
            set
            {
                SetDataSourceInternal(value, false);
            }
        }

        /// <summary>
        /// Identical values are ignored. The worksheet's bound-table counter goes up only when a
        /// table gains its first source and down when the source is set to null, so replacing one
        /// source with another leaves the counter unchanged.
        /// </summary>
        internal void SetDataSourceInternal(object value, bool notifyUI)
        {
            if (value != DataSourceInternal)
            {
                Table table = _table;
                Reference refer = table._rangeRef;
                bool hadDataSource = DataSourceInternal != null;
                // Assigns through the base property first, then tests the stored value.
                if ((base.DataSourceInternal = value) != null)
                {
                    if (!hadDataSource)
                    {
                        table.Worksheet._listTables._bindingTableCount++;
                    }
                }
                else
                {
                    table.Worksheet._listTables._bindingTableCount--;
                }
                // The change notice covers the whole table range, header and totals included.
                Worksheet?.NotifyDataChanged(refer.Row, refer.Column, refer.Row2, refer.Column2, notifyUI,
                    ActionCategory.Table | ActionCategory.Data, false, true);
            }
        }

        public override Worksheet Worksheet => _table.Worksheet;

        private protected override void SetIsUsedDataBinding(bool useDataBinding) { }

        /// <summary>
        /// Collection-change notifications are not handled here; list changes are handled in
        /// OnDataViewChanged.
        /// </summary>
        protected override void OnSourceCollectionContentChanged(object sender, NotifyCollectionChangedEventArgs e)
        { }

        protected override void ProcessDataSourceChanging()
        {
            ClearBindData(true, false, 0, true);
        }

        protected override void ProcessDataSourceChanged(bool noitifyUI)
        {
            // Once the source has been removed, header names are regenerated for every column of
            // the table.
            if (DataSourceInternal == null)
            {
                Table table = _table;
                Reference refer = table._rangeRef;
                // Clear column names.
                table.AutoGenerateTableColumns(table._tableColumns, 0, refer.ColumnCount - 1, refer.Column,
                    refer.RowCount, true, false, false, 196608, true);
            }
        }

        private protected override void AfterSetDataSource(bool initializing, bool notifyUI = false)
        {
            // Binds all rows (count -1) and writes header names as well.
            BindData(0, -1, true, notifyUI);
        }

        internal void RefreshBindingData(bool updateFilter = false)
        {
            // Rebinds all data rows without touching headers, and optionally refreshes the auto
            // filter.
            BindData(0, -1, false, true, -1, 0, updateFilter);
        }

        private protected override Reference GetBindingRange()
        {
            // All row offsets in this class are measured from the first row of this range.
            return _table.DataRangeRef;
        }

        public override bool IsRowBound(int row)
        {
            // A table has no unbound rows, so every row counts as bound.
            return true;
        }

        internal void MoveRows(int row, int toRow, int rowCount)
        {
            // Moving downward shifts the target up by the block size, because the block is removed
            // before it is reinserted. Example: moving 2 rows from 1 to 5 turns toRow into 3;
            // [0..6] becomes [0,3,4,1,2,5,6], so the block lands just before original row 5.
            if (toRow > row)
            {
                toRow -= rowCount;
            }
            // Works on the row mapping, sized to the table's data rows, not on the cells; the
            // cells are rebound separately.
            List<int> indexes = GetOrCreateRowIndexes(_table.DataRowCount);

            if (rowCount == 1)
            {
                int index = indexes[row];
                indexes.RemoveAt(row);
                indexes.Insert(toRow, index);
            }
            else
            {
                int[] moved = new int[rowCount];
                indexes.CopyTo(row, moved, 0, rowCount);
                indexes.RemoveRange(row, rowCount);
                indexes.InsertRange(toRow, moved);
            }
        }

        private protected override bool ProcessGeneratingColumns(object value, bool initializing)
        {
            // A DataView takes priority over a list source when both could apply.
            DataView view = GetCurrentDataView();
            int count;
            int propCount;
            if (view != null)
            {
                count = view.Count;
                propCount = _autoGenerateColumns ? view.Table.Columns.Count : _table._rangeRef.ColumnCount;
                return ReInit(count, propCount);
            }

            ResolveDataSourceChanges(value);
            IList rows = GetListSource();

            if (rows != null)
            {
                count = rows.Count;
                // Items without properties still occupy one column, so the width is at least 1.
                propCount = _autoGenerateColumns ? Math.Max(ItemPropertyCount, 1) : _table._rangeRef.ColumnCount;
                return ReInit(count, propCount);
            }

            // Any other data source is accepted as it is.
            return true;
        }

        /// <summary>
        /// Resizes the table for rowCount data rows and columnCount columns. Example: 0 rows with
        /// both header and totals shown gives 1 + 1 + 1 = 3 sheet rows, because an empty table
        /// still keeps one data row.
        /// </summary>
        private protected override bool ReInit(int rowCount, int columnCount)
        {
            Table table = _table;
            Reference tableRange = table._rangeRef;
            int column = tableRange.Column;
            int bindingRowCount = rowCount;
            if (rowCount == 0)
                rowCount = 1;
            if (table.ShowHeaders)
                rowCount++;
            if (table.ShowTotals)
                rowCount++;
            // A failed resize is tolerated only when the table already has max(1, rowCount) data
            // rows.
            if (!_table.Resize(column, column + columnCount - 1, rowCount, true).Success)
            {
                if (_table.DataRowCount != Math.Max(1, bindingRowCount))
                    return false;
            }

            // Auto mode rebuilds the column list from the source; manual mode only re-resolves the
            // indexes of the columns that are already defined.
            if (_autoGenerateColumns)
                RefreshAutoColumns();
            else if (_columns.DataLength > 0)
                UpdateColumnIndexes();

            return true;
        }

        private protected override void SetColumnCellType(int column, ICellType cellType)
        {
            _table._tableColumns[column]._cellType = cellType;
        }

        private protected override bool CanGenerateColumns()
        {
            return true;
        }

        private protected override int BindingColumnCount
        {
            // The table's width decides the number of bound columns, so a set is ignored.
            get => _table.Range.ColumnCount;
            set
            {
                // Do not apply since the amount of columns is fixed for a table.
            }
        }

        public override void AddRowToDataSource(int row, bool autoFillData)
        {
        }

        /// <summary>
        /// Nothing to do, because the table is always bound.
        /// </summary>
        public void AddUnboundRows(int row, int count)
        {
            // Nothing is needed here since the table is always bound.
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        internal override void RemoveRows(int row, int count, bool updateDataSource)
        {
            // Clamps the count to the last row. Example: RowCount 10, row 8, count 5 gives min(10,
            // 13) - 8 = 2. A result of zero or less removes nothing.
            count = Math.Min(RowCount, row + count) - row;
            if (count > 0)
            {
                base.RemoveRows(row, count, updateDataSource);
            }
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        protected override void OnDataViewChanged(object sender, ListChangedEventArgs e)
        {
            // Suspended path: no cells change; the pending window is widened and ResumeEvents
            // applies it later.
            if (_suspendedEvents)
            {
                int m1, m2;
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                    case ListChangedType.ItemDeleted:
                        // When items are added or deleted, we should bind all starting from the current item.
                        if (_rebindRow < 0 || _rebindRow > e.NewIndex)
                            _rebindRow = e.NewIndex;
                        _rebindRow2 = -1;
                        _rebindRequired = true;
                        return;
                    case ListChangedType.ItemMoved:
                        // A move affects only the rows between the old and new positions.
                        m1 = Math.Min(e.NewIndex, e.OldIndex);
                        m2 = Math.Max(e.NewIndex, e.OldIndex);
                        break;
                    case ListChangedType.ItemChanged:
                        m1 = m2 = e.NewIndex;
                        break;
                    default:
                        // For any other change, rebind all rows.
                        _rebindRow = 0;
                        _rebindRow2 = -1;
                        _rebindRequired = true;
                        return;
                }
                // Otherwise (may be due to item move or change), we should bind only the range of items affected.
                if (_rebindRow < 0)
                {
                    _rebindRow = m1;
                    _rebindRow2 = m2;
                }
                else
                {
                    // The merge takes the lowest start, and it grows the end only when the end is
                    // bounded. Example: pending 5..5, then a move from 2 to 8 gives 2..8. An open
                    // end (-1) stays open.
                    if (_rebindRow > m1)
                        _rebindRow = m1;
                    if (_rebindRow2 >= 0 && _rebindRow2 < m2)
                        _rebindRow2 = m2;
                }
                _rebindRequired = true;
                return;
            }

            switch (e.ListChangedType)
            {
                case ListChangedType.ItemDeleted:
                {
                    // e.NewIndex is a source row; its table position is where it appears in the
                    // mapping.
                    int deletedRow = e.NewIndex;
                    int viewTable = deletedRow;
                    if (_rowIndexes != null)
                    {
                        viewTable = _rowIndexes.IndexOf(deletedRow);
                        // Dropping the entry and lowering every larger source index keeps the
                        // mapping dense. Example: [2,0,3,1] with source row 0 deleted becomes
                        // [1,2,0].
                        _rowIndexes.RemoveAt(viewTable);
                        for (int i = 0, c = _rowIndexes.Count; i < c; i++)
                        {
                            if (_rowIndexes[i] >= deletedRow)
                                _rowIndexes[i]--;
                        }
                    }
                    Reference tableRange = GetBindingRange();
                    int table = tableRange.Row + viewTable;
                    // Update data source if it is still with array limits.
                    if (table <= tableRange.Row2)
                        BindData(viewTable, -1, false, true, -1, 0, true);
                    break;
                }
                case ListChangedType.ItemAdded:
                {
                    int addedRow = e.NewIndex;

                    // If the item is added to binding list, map the view index to the data source index and bind.
                    if (_rowIndexes != null)
                    {
                        int n = _rowIndexes.Count;
                        // For safety, we will not add more items than the original listsource item count.
                        if (n < SourceItemCount)
                        {
                            if (addedRow < n)
                            {
                                for (int i = 0; i < n; i++)
                                {
                                    // Existing entries at or after the inserted source index move
                                    // up by one. The new item is appended, so it shows as the last
                                    // table row.
                                    if (_rowIndexes[i] >= addedRow)
                                        _rowIndexes[i]++;
                                }
                            }
                            _rowIndexes.Add(addedRow);
                        }
                    }

                    // Bind only when the row is not added by editing cell range in UI (not via the list).
                    if (BindData(addedRow, -1, false, true, -1, 0, true) && RowCount != _table.DataRowCount)
                        // Fix missing items caused by filtering.
                    {
                        DetachEvents();

                        RemoveRows(addedRow, 1, true);
                        AttachEvents(true);
                    }
                    break;
                }
                case ListChangedType.ItemChanged:
                {
                    // Translates the changed source index into its table row, so only that row is
                    // rewritten.
                    int row = GetViewRow(e.NewIndex);
                    BindData(row, 1, false, true, -1, 0, true);
                    break;
                }

                case ListChangedType.ItemMoved:
                {
                    // A move is rebound from the lower of the two positions down to the end.
                    int row = Math.Min(e.NewIndex, e.OldIndex);
                    BindData(row, -1, false, true, -1, 0, true);
                    break;
                }
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                {
                    // A schema change can add or remove columns, so the columns are regenerated
                    // and everything, headers included, is rebound.
                    ProcessGeneratingColumns(DataSourceInternal, false);
                    BindData(0, -1, true, true, -1, 0, true);
                    break;
                }
                case ListChangedType.Reset:
                    // If data type has been changed, regenerate columns.
                    if (_autoGenerateColumns && (_columns == null || _columns.DataLength == 0))
                        ProcessGeneratingColumns(DataSourceInternal, false);
                    RefreshBindingData(true);
                    break;
            }
            // Automatically update filter items when filter is active.
            _table._autoFilter?.AutoUpdateFilter(0, _table.ColumnCount - 1);
        }

        private protected override void ClearColumn(int column)
        {
            Table table = _table;
            if (table.IsBinding())
            {
                Reference tableRange = table._rangeRef;
                int rowOffset = table._tableColumns[column]._isAutoGeneratedName ? tableRange.Row : table.DataRow;
                table.Worksheet._dataStorage.Clear(rowOffset, column + tableRange.Column,
                    table.DataRow2 - rowOffset + 1, 1, true, false, false, true);
            }
        }

        private protected override void SetAutoGenerateColumns(bool value, bool notifyUI = false)
        {
            // Unchanged values are ignored, so the table is not rebuilt needlessly.
            if (_autoGenerateColumns == value)
                return;

            Reference bindingRange = GetBindingRange();
            Worksheet worksheet = Worksheet;
            Table table = _table;
            TableColumn[] columns = table._tableColumns;
            SparseArray<ColumnInfo> dataColumns = _columns;

            if (value)
            {
                base.SetAutoGenerateColumns(value, notifyUI);
                if (table.DataSource != null)
                {
                    int propCount = dataColumns.DataLength;
                    // Sets the table width to the number of entries in the column list, keeps the
                    // row count (-1), then rebinds with headers.
                    table.Resize(bindingRange.Column, bindingRange.Column + propCount - 1, -1, true);

                    BindData(0, -1, true, notifyUI);
                    // The UI manager is told about the binding range only when notifyUI is set and
                    // a manager is attached.
                    if (notifyUI && worksheet._workbookSet._isUIManagerAttached)
                    {
                        worksheet.NotifyUIManager(bindingRange.Row, bindingRange.Column, bindingRange.Row2,
                            bindingRange.Column2, ActionCategory.Data, true, false);
                    }
                }
            }
            else
            {
                if (DataSourceInternal != null)
                {
                    DetachEvents();
                    int colCount = columns.Length;
                    // Walks right to left so that removing a column does not shift the indexes of
                    // columns not yet checked.
                    for (int i = colCount - 1; i >= 0; i--)
                    {
                        if (table._tableColumns[i]._isAutoGeneratedName && GetDataSourceColumn(i) >= 0)
                        {
                            if (table.ColumnCount == 1)
                            {
                                // Resize the table to keep at least one column.
                                i = bindingRange.Column;
                                ClearBindData(true, table._rangeRef.Row, i, table.DataRow2, i, true, true);
                                int rows = 1;
                                if (table.ShowHeaders)
                                    rows++;
                                if (table.ShowTotals)
                                    rows++;
                                table.AutoGenerateTableColumns(table._tableColumns, i, i, i, bindingRange.RowCount,
                                    true, false, false, 196608, false);
                                table.Resize(i, i, rows, false);
                                break;
                            }
                            table.RemoveColumns(i, 1, notifyUI);
                        }
                    }
                    AttachEvents(true);
                }
                // Outside the source-present path, and after the removal loop, the base flag
                // change happens last.
                base.SetAutoGenerateColumns(value, notifyUI);
            }
        }

        private bool SetBindingRowCount(int rowCount)
        {
            Table table = _table;
            // Converts data rows to sheet rows. Example: 5 data rows with header and totals gives
            // 7.
            int totalRows = rowCount + (table.ShowHeaders ? 1 : 0) + (table.ShowTotals ? 1 : 0);
            Reference tableRange = table._rangeRef;
            int delta = tableRange.RowCount - totalRows;
            if (delta > 0)
            {
                // When the table is shrinking, the surplus rows just above TotalsRow are cleared
                // first. Example: TotalsRow 20 with delta 3 clears rows 17 to 19.
                int row = table.TotalsRow - delta;
                table.Worksheet._dataStorage.Clear(row, tableRange.Column, delta, tableRange.ColumnCount, true,
                    false, false, true);
            }
            // A count of zero skips the resize and still reports success.
            if (rowCount > 0)
            {
                if (table.Resize(tableRange.Column, tableRange.Column2, totalRows, true).Success)
                {
                    if (_rowIndexes != null)
                    {
                        // New rows get identity entries (row i maps to source row i), so the
                        // mapping covers every data row.
                        for (int i = _rowIndexes.Count; i < rowCount; i++)
                        {
                            _rowIndexes.Add(i);
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        internal void ClearBindData(bool includeHeaders, bool regenerateHeaders, int extraRow = 0, bool notifyUI = true)
        {
            Reference rangeRef = GetBindingRange();
            if (includeHeaders)
            {
                // With headers shown, the range is extended up by one row to include the header
                // row; otherwise header handling is switched off.
                if (_table.ShowHeaders)
                    rangeRef.Row--;
                else
                    includeHeaders = false;
            }
            // extraRow pushes the bottom of the cleared area down by that many rows.
            rangeRef.Row2 += extraRow;
            ClearBindData(includeHeaders, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2,
                regenerateHeaders, notifyUI);
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        internal void ClearBindData(bool includeHeaders, int row, int column, int row2, int column2, bool regenerateHeaders, bool notifyUI)
        {
            Table table = _table;
            Worksheet worksheet = table.Worksheet;
            WorksheetDataStorage dataStorage = worksheet._dataStorage;
            int rowCount = row2 - row + 1;
            Reference tableRange = table._rangeRef;
            // First row below the rows currently bound; calculated-column formulas are cleared
            // only from here down.
            int bindingRow = table.DataRow + RowCount;
            int tableColumn = tableRange.Column;
            Dictionary<string, uint> nameDict = table._columnNamesToIDs;
            bool colNamesCleared = false;
            for (int col = column; col <= column2; col++)
            {
                int dataColumn = col - tableColumn;
                // Unbound columns keep their cells; only their calculated-column formulas below
                // the bound rows can be removed.
                if (IsColumnBound(dataColumn))
                {
                    int rowOffset = 0;
                    if (includeHeaders)
                    {
                        if (table._tableColumns[dataColumn]._isAutoGeneratedName)
                        {
                            nameDict.Remove(table._tableColumns[dataColumn]._name);
                            table._tableColumns[dataColumn]._name = null;
                            colNamesCleared = true;
                        }
                        else
                        {
                            rowOffset = 1;
                        }
                    }
                    dataStorage.Clear(row + rowOffset, col, rowCount - rowOffset, 1, true, false, false, true);
                }

                // Also delete expressions.
                if (table._tableColumns[dataColumn].IsCalculatedColumn)
                {
                    // Get expression for the column.
                    Expression columnExpr = table._tableColumns[dataColumn]._expression;
                    if (columnExpr != null)
                    {
                        if ((columnExpr._exprFlags & ExpressionFlags.HAS_TABLES_COLUMNS) != 0)
                        {
                            // Expressions that refer to table columns are mapped from IDs to table
                            // objects before being compared with the stored cell expressions.
                            columnExpr = CalculationEngine.MapIdToTableObject(columnExpr, table.Worksheet.Workbook, true);
                        }

                        for (int r = Math.Max(row, bindingRow); r <= row2; r++)
                        {
                            // Only cells whose expression compares equal to the column's formula
                            // are cleared, so other formulas in those rows survive.
                            if (dataStorage[col].GetExpression(r) == columnExpr)
                            {
                                dataStorage.Clear(r, col, 1, 1, true, true, false, true);
                            }
                        }
                    }
                }
            }
            // Names are regenerated only when at least one was cleared and the caller asked for
            // it.
            if (colNamesCleared && regenerateHeaders)
            {
                table.AutoGenerateTableColumns(table._tableColumns, column, column2, tableColumn, tableRange.RowCount,
                    true, false, false, 196608, true);
            }

            worksheet.NotifyDataChanged(row, column, row2, column2, notifyUI, ActionCategory.Data, false, true);
        }

        /// <summary>
        /// Writes source values into the table cells and returns false when filling is suspended or
        /// a needed resize fails. rowCount -1 means all rows. columnIndex -1 means every column;
        /// otherwise colCount columns are bound, starting at columnIndex.
        /// </summary>
        internal bool BindData(int fromRow, int rowCount, bool includeHeaders, bool notifyUI = true,
            int columnIndex = -1, int colCount = 0, bool updateFilter = false)
        {
            if (_suspendFillingData)
                return false;

            Worksheet worksheet = Worksheet;
            WorksheetDataStorage dataStorage = worksheet._dataStorage;
            SparseArray<ColumnInfo> dataColumns = _columns;

            int dataFromCol = columnIndex == -1 ? 0 : columnIndex;
            // dataToCol is exclusive. Example: columnIndex 2 with colCount 3 binds data columns 2,
            // 3 and 4, clamped later to the binding width.
            int dataToCol = columnIndex == -1 ? ColumnCount : columnIndex + colCount;

            if (dataToCol == 0)
                return true;

            Reference bindingRange = GetBindingRange();
            Table table = _table;
            int bindingRow = bindingRange.Row;
            int bindingColumn = bindingRange.Column;
            int bindingColCount = bindingRange.ColumnCount;
            if (dataToCol > bindingColCount)
                dataToCol = bindingColCount;

            if (DataSourceInternal != null)
            {
                DataView view = GetCurrentDataView();
                if (view != null)
                {
                    if (dataToCol > 0)
                    {
                        int dataRowCount = view.Count;
                        // When the view row count differs from the table, the table is resized to
                        // max(1, count) rows, and rowCount becomes that total as the end bound.
                        bool changeRowCount = dataRowCount != bindingRange.RowCount;
                        if (changeRowCount)
                        {
                            if (!SetBindingRowCount(rowCount = Math.Max(1, dataRowCount)))
                            {
                                // On a failed resize the UI is told to repaint the current data
                                // rows, and no values are written.
                                worksheet.NotifyUIManager(table.DataRow, bindingColumn, table.DataRow2,
                                    bindingColumn + bindingColCount - 1, ActionCategory.General, notifyUI, false);
                                return false;
                            }
                        }
                        else
                        {
                            if (rowCount < 0)
                                rowCount = dataRowCount;
                            else
                                rowCount += fromRow;
                        }

                        if (dataRowCount > 0)
                        {
                            int rows = worksheet._rowCount;
                            int cols = worksheet._columnCount;
                            try
                            {
                                for (int col = dataFromCol; col < dataToCol; col++)
                                {
                                    int c = bindingColumn + col;
                                    if (c >= cols)
                                        break;
                                    ColumnInfo colInfo = dataColumns[col];
                                    if (colInfo != null)
                                    {
                                        int dataColumn = colInfo.Index;
                                        if (dataColumn >= 0)
                                        {
                                            // Without a mapping, view row n goes to table row n,
                                            // and only rows fromRow up to the end row are written.
                                            if (_rowIndexes == null)
                                            {
                                                for (int viewRow = fromRow; viewRow < rowCount; viewRow++)
                                                {
                                                    int r = bindingRow + viewRow;
                                                    if (r >= rows)
                                                        break;
                                                    // Cells holding a real formula are skipped so the
                                                    // formula survives. DBNull is stored as null. Loops
                                                    // stop at the sheet's row and column limits.
                                                    if (!dataStorage.IsActualFormula(r, c))
                                                    {
                                                        object v = view[viewRow][dataColumn];
                                                        if (v == DBNull.Value)
                                                            v = null;
                                                        dataStorage.SetValue(r, c, v);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With a mapping, every data row is rewritten
                                                // whatever fromRow was, and each row reads its own
                                                // source row; negative mappings leave the cell as it
                                                // is.
                                                for (int r = bindingRow, bindingRowCount = bindingRow + dataRowCount;
                                                    r < bindingRowCount;
                                                    r++)
                                                {
                                                    if (r >= rows)
                                                        break;
                                                    if (!dataStorage.IsActualFormula(r, c))
                                                    {
                                                        int dataRow = GetDataSourceRow(r - bindingRow);
                                                        if (dataRow >= 0)
                                                        {
                                                            object v = view[dataRow][dataColumn];
                                                            if (v == DBNull.Value)
                                                                v = null;
                                                            dataStorage.SetValue(r, c, v);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // Any exception while copying clears the whole binding range
                                // rather than leaving it partly filled.
                                bindingRange = GetBindingRange();
                                dataStorage.Clear(ref bindingRange, true, false, false);
                            }
                        }
                        else
                        {
                            bindingRange = GetBindingRange();
                            // An empty view clears the binding range; the single data row that is
                            // kept stays blank.
                            dataStorage.Clear(ref bindingRange, true, false, false);
                        }

                        int firstColumn = dataFromCol + bindingColumn;
                        int lastColumn = dataToCol + bindingColumn - 1;

                        // Apply filter, if any.
                        if (updateFilter)
                        {
                            _table._autoFilter?.AutoUpdateFilter(dataFromCol, dataToCol - 1);
                        }

                        // A changed row count is always reported, even when notifyUI is false;
                        // otherwise the UI is notified only on request.
                        if (changeRowCount)
                        {
                            // If number of rows has been changed, we should also notify about it.
                            if (_rowIndexes == null)
                            {
                                int firstRow = fromRow + bindingRow;
                                int lastRow = rowCount + bindingRow - 1;
                                worksheet.NotifyDataChanged(firstRow, firstColumn, lastRow, lastColumn, notifyUI,
                                    ActionCategory.Data, false, true);
                            }
                            else
                            {
                                worksheet.NotifyDataChanged(bindingRow, firstColumn, bindingRow + dataRowCount - 1,
                                    lastColumn, notifyUI, ActionCategory.Data, false, true);
                            }
                        }
                        else if (notifyUI) // Otherwise, notify UI only if it is explicitly requested.
                        {
                            int firstRow = fromRow + bindingRow;
                            int lastRow = rowCount + bindingRow - 1;
                            worksheet.NotifyDataChanged(firstRow, firstColumn, lastRow, lastColumn, true,
                                ActionCategory.Data, false, true);
                        }
                    }
                }
                else
                {
                    IList dataItems = GetListSource();
                    if (dataItems != null)
                    {
                        int dataRowCount = dataItems.Count;
                        if (dataRowCount != bindingRange.RowCount)
                        {
                            // A list source sets the exact item count and ignores a failed resize,
                            // unlike the view path.
                            SetBindingRowCount(rowCount = dataRowCount);
                        }
                        else
                        {
                            if (rowCount < 0)
                                rowCount = dataRowCount;
                            else
                                rowCount += fromRow;
                        }

                        // Items without properties are written as values into the first binding
                        // column, one item per row.
                        if (ItemPropertyCount == 0)
                        {
                            // When a data view exists, the range is cleared instead of being
                            // filled with items.
                            if (GetDataView(false) != null)
                            {
                                // If data item list is empty, just clear the binding range.
                                dataStorage.Clear(ref bindingRange, true, false, false);
                            }
                            else if (_rowIndexes == null)
                            {
                                for (int viewRow = fromRow; viewRow < rowCount; viewRow++)
                                {
                                    int r = bindingRow + viewRow;
                                    if (!dataStorage.IsActualFormula(r, bindingColumn))
                                    {
                                        dataStorage.SetValue(r, bindingColumn, dataItems[viewRow]);
                                    }
                                }
                            }
                            else
                            {
                                for (int r = bindingRow, bindingRowCount = bindingRow + dataRowCount;
                                    r < bindingRowCount;
                                    r++)
                                {
                                    if (!dataStorage.IsActualFormula(r, bindingColumn))
                                    {
                                        int dataRow = GetDataSourceRow(r - bindingRow);
                                        dataStorage.SetValue(r, bindingColumn, dataItems[dataRow]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Each column's ColumnInfo.Index selects the property descriptor whose
                            // value is read from the item. This loop starts at column 0 rather
                            // than at dataFromCol.
                            PropertyDescriptorCollection props = GetProperties(_itemType, false);
                            for (int col = 0; col < dataToCol; col++)
                            {
                                ColumnInfo colInfo = dataColumns[col];
                                if (colInfo != null)
                                {
                                    int dataColumn = colInfo.Index;
                                    if (dataColumn >= 0)
                                    {
                                        if (_rowIndexes == null)
                                        {
                                            for (int viewRow = fromRow; viewRow < rowCount; viewRow++)
                                            {
                                                int row = bindingRow + viewRow;
                                                int r = bindingColumn + col;
                                                if (!dataStorage.IsActualFormula(row, r))
                                                {
                                                    PropertyDescriptor prop = props[dataColumn];
                                                    dataStorage.SetValue(row, r, prop.GetValue(dataItems[viewRow]));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            for (int viewRow = bindingRow,
                                                bindingRowCount = bindingRow + dataRowCount;
                                                viewRow < bindingRowCount;
                                                viewRow++)
                                            {
                                                int r = bindingColumn + col;
                                                if (!dataStorage.IsActualFormula(viewRow, r))
                                                {
                                                    int data = GetDataSourceRow(viewRow - bindingRow);
                                                    PropertyDescriptor prop = props[dataColumn];
                                                    dataStorage.SetValue(viewRow, r, prop.GetValue(dataItems[data]));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Apply filter, if any.
                        if (updateFilter)
                        {
                            _table._autoFilter?.AutoUpdateFilter(0, dataToCol - 1);
                        }
                    }
                }

                if (includeHeaders)
                {
                    bool showHeaders = table.ShowHeaders;
                    int index = 1;
                    string prefix;
                    if (showHeaders)
                    {
                        prefix = null;
                    }
                    else
                    {
                        var localizer = table.WorkbookSet;

                        // Used only when headers are hidden: the language package prefix wins,
                        // otherwise the localized text with "Column" as the fallback.
                        prefix = localizer.LanguagePackage.TableColumnNamePrefix ??
                                 localizer._localizer.GetLocalizedText("Table.ColumnNamePrefix", "Column");
                    }

                    for (int dataColumn = dataFromCol; dataColumn < dataToCol; dataColumn++)
                    {
                        if (table._tableColumns[dataColumn]._isAutoGeneratedName)
                        {
                            ColumnInfo colInfo = dataColumns[dataColumn];
                            if (colInfo != null)
                            {
                                int dataCol = colInfo.Index;
                                if (dataCol >= 0)
                                {
                                    // A column mapped to a source column takes that column's name.
                                    table.SetColumnNameInternal(dataColumn, colInfo.ColumnName, false, out _, false,
                                        true);
                                    continue;
                                }
                            }

                            // Data column is not exist, so remove the column name.
                            string currentName = table._tableColumns[dataColumn]._name;
                            if (!string.IsNullOrEmpty(currentName))
                            {
                                table._columnNamesToIDs.Remove(currentName);
                            }

                            if (showHeaders)
                            {
                                table._tableColumns[dataColumn]._name = null;
                                int col = dataColumn + bindingColumn;
                                // With headers shown, the name is regenerated from the header
                                // cell; when hidden, a prefixed name is generated, and index is
                                // passed by reference so numbering continues across columns.
                                table.AutoGenerateTableColumns(table._tableColumns, col, col,
                                    table._rangeRef.Column, -1, true, false, false, 196608, false);
                            }
                            else
                            {
                                currentName = table.GenerateColumnName(prefix, ref index);
                                table._tableColumns[dataColumn]._name = currentName;
                                table._columnNamesToIDs.Add(currentName, table._tableColumns[dataColumn]._id);
                            }
                        }
                    }
                }
            }
            else
            {
                // No source: every column that still maps to a data column is cleared over all
                // binding rows.
                int rows = bindingRange.RowCount;
                for (int col = 0; col < bindingColCount; col++)
                {
                    ColumnInfo colInfo = dataColumns[col];
                    if (colInfo != null)
                    {
                        int dataCol = colInfo.Index;
                        if (dataCol >= 0)
                        {
                            dataStorage.Clear(bindingRow, bindingColumn + col, rows, 1, true, false,
                                false, true);
                        }
                    }
                }
            }
            // Always issued. It starts at the table's top row when headers were written, otherwise
            // at fromRow, and runs to the bottom of the binding range.
            worksheet.NotifyDataChanged(
                includeHeaders ? table._rangeRef.Row : bindingRange.Row + fromRow, bindingRange.Column,
                bindingRange.Row2, bindingRange.Column2,
                notifyUI, ActionCategory.Data, false, true);
            return true;
        }

        /// <summary>
        /// View rows take priority, then list items; returns 0 when there is no source.
        /// </summary>
        private int GetSourceRowCount()
        {
            DataView view = GetCurrentDataView();
            if (view != null)
            {
                return view.Count;
            }
            IList listSource = GetListSource();
            if (listSource != null)
            {
                return listSource.Count;
            }
            return 0;
        }

        internal void SynchronizeRowsFromTable()
        {
            int sourceRowCount = GetSourceRowCount();
            int tableRowCount = _table.DataRowCount;
            // Makes the source match the table's data rows, with events detached while the source
            // is edited. Example: source 8, table 5 removes source rows 5 to 7. Source 5, table 8
            // inserts 3 rows and fills each from its cells.
            if (sourceRowCount != tableRowCount)
            {
                DetachEvents();
                if (sourceRowCount > tableRowCount)
                {
                    RemoveRows(tableRowCount, sourceRowCount - tableRowCount, true);
                }
                else
                {
                    InsertRows(sourceRowCount, tableRowCount - sourceRowCount, true, false, false);
                    for (int i = sourceRowCount; i < tableRowCount; i++)
                    {
                        UpdateDataSourceFromTable(i);
                    }
                }
                AttachEvents(true);
            }
        }

        internal bool UpdateDataSourceFromTable(int row, bool tryAll = false)
        {
            Table table = _table;
            // A negative row means every data row. It stops at the first failure unless tryAll is
            // set; with tryAll it keeps going and returns true.
            if (row < 0)
            {
                int rows = table.DataRowCount;
                for (row = 0; row < rows; row++)
                {
                    if (!UpdateDataSourceFromTable(row, tryAll) && !tryAll)
                    {
                        return false;
                    }
                }
            }
            else
            {
                Worksheet worksheet = table.Worksheet;
                Reference tableRange = table._rangeRef;
                int col = tableRange.Column;
                int tableRow = table.DataRow;
                // Each bound column's cell value in this table row is written to the source
                // without the bound check.
                for (int viewCol = 0, colCount = tableRange.ColumnCount; viewCol < colCount; viewCol++)
                {
                    if (IsColumnBound(viewCol))
                    {
                        if (!SetValueWithoutCheckingBound(row, viewCol,
                            worksheet.GetValue(row + tableRow, viewCol + col), false, true, false, false) && !tryAll)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// sortedModelIndexes lists worksheet rows in their new order; subtracting the binding
        /// start turns them into row offsets.
        /// </summary>
        internal void UpdateTableDataSource(int[] sortedModelIndexes)
        {
            Table table = _table;
            Reference range = table.DataRangeRef;
            int bindingStart = range.Row;
            int dataSourceRowCount = sortedModelIndexes.Length;
            int tableRowCount = Math.Max(dataSourceRowCount, range.RowCount);
            List<int> rowIndexes = _rowIndexes;
            if (rowIndexes == null || rowIndexes.Count != tableRowCount)
            {
                // With no mapping, or one of a different size, the offsets become the mapping
                // directly.
                _rowIndexes = rowIndexes = new List<int>(tableRowCount);
                for (int i = 0; i < dataSourceRowCount; i++)
                {
                    rowIndexes.Add(sortedModelIndexes[i] - bindingStart);
                }
            }
            else
            {
                List<int> newModelIndex = new List<int>(tableRowCount);
                for (int i = 0; i < dataSourceRowCount; i++)
                {
                    int index = sortedModelIndexes[i] - bindingStart;
                    // Otherwise the new order is composed with the old mapping, so repeated sorts
                    // chain. Example: old [2,0,1] with offsets [1,2,0] gives [0,1,2].
                    newModelIndex.Add(rowIndexes[index]);
                }
                _rowIndexes = newModelIndex;
            }

            // Rows beyond the sorted list keep identity entries. Example: 3 sorted rows in a 5-row
            // table appends 3 and 4.
            if (dataSourceRowCount < tableRowCount)
            {
                do
                {
                    _rowIndexes.Add(dataSourceRowCount++);
                }
                while (dataSourceRowCount != tableRowCount);
            }
        }
    }
}
