/*
 * Holds one worksheet table: its range including header and totals rows, its per-column records,
 * its style and differential-format ids, its autofilter, sort and data binding manager, and the
 * slicer caches built on it. Slicer caches sit in a DynamicArray and are registered with the calc
 * engine's tracking node once a workbook set is known. Cell edits, header renames, column
 * deletions and autofilter changes all reach every cache through NotifySlicerCacheChanged. Clone
 * copies the table for another worksheet, re-importing formats and deep-cloning column expressions
 * when the target belongs elsewhere. RegenerateTableColumnNames rebuilds header names for changed
 * column intervals while keeping the case-insensitive name-to-id map unique.
 */
#pragma warning disable CS0618
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a table on the worksheet.
    /// </summary>
    [DebuggerDisplay("{_displayName, nq}")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] // internal
	public partial class Table : ITable, ITableRows, ITableColumns, GrapeCity.CalcEngine.IStructuredObject, IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IEquatable<Table>, IComparable<Table>, IAutoFilterOwner, ISortOwner, ISlicers
    {
        /// <summary>
        /// Slicer caches built on this table. Every loop reads _innerArray only up to _size, so
        /// slots past _size are never visited.
        /// </summary>
        internal DynamicArray<TabularSlicerCache> _slicerCaches;

        private const int NoRowMarker = -1;
        private const int InsertRowMarker = -2;
        private const int DeleteRowMarker = -3;
        /// <summary>
        /// Byte flags. CLEAR_OLD_NAME_SYNC_TOTALS_ROW is 3, which equals CLEAR_OLD_NAME |
        /// SYNC_TOTALS_ROW, so it stands for both flags at once.
        /// </summary>
        internal const byte CLEAR_OLD_NAME = 1;
        internal const byte SYNC_TOTALS_ROW = 2;
        internal const byte CLEAR_OLD_NAME_SYNC_TOTALS_ROW = 3;

        /// <summary>
        /// Number of header rows at the top of _rangeRef. The constructor sets it to 1, and
        /// ShowHeaders treats any non-zero value as shown.
        /// </summary>
        internal int _headerRowCount;
        /// <summary>
        /// Number of totals rows at the bottom of _rangeRef. Code subtracts it from Row2 to find
        /// the last data row.
        /// </summary>
        internal int _totalsRowCount;
        internal bool _totalsRowShown;
        internal bool _insertRowShowing;
        internal bool _insertRowShift;
        internal TableStyleSettings _tableStyleSetting;
        internal string _importTableStyleName;
        internal TableStyle _tableStyle;
        internal uint _id;
        /// <summary>
        /// Highest column id handed out so far. RegenerateTableColumnNames pre-increments a copy of
        /// it for each new id and writes the result back, so a column whose _id is 0 has not been
        /// given one yet.
        /// </summary>
        internal uint _currentColumnId;
        internal TableColumn[] _tableColumns;
        internal TableColumn[] _originTableColumns;
        internal bool AllowResizeWithoutIntersecting;
        private WorkbookSet workbookSet;
        /// <summary>
        /// Maps each column name to its column id. The map uses OrdinalIgnoreCase, so names that
        /// differ only in letter case, such as "Sales" and "SALES", collide.
        /// </summary>
        internal Dictionary<string, uint> _columnNamesToIDs;
        internal string _displayName;
        /// <summary>
        /// Whole table area in worksheet coordinates, with header and totals rows included.
        /// </summary>
        internal Reference _rangeRef;
        internal Reference _oldRangeRef;
        internal GrapeCity.CalcEngine.StructuredObjectAction _processingAction;
        internal bool _preventSetAsProcessingTable;
        private bool _isSuspended;
        private Worksheet worksheet;
        internal TableType _type;
        internal bool _published;
        /// <summary>
        /// All six *DxfId fields start at int.MinValue in the constructor and keep that value until
        /// a format id is assigned or imported.
        /// </summary>
        private int _wholeTableDxfId;
        private DifferentialFormat _wholeTableFormat;
        internal string _headerRowCellStyle;
        private int _headerRowDxfId;
        private int _firstColumnDxfId;
        private DifferentialFormat _firstColumnFormat;
        private DifferentialFormat _lastColumnFormat;
        internal string _totalsRowCellStyle;
        private int _totalsRowDxfId;
        private int _lastColumnDxfId;
        private DifferentialFormat _totalsRowFormat;
        private DifferentialFormat _dataRowFormat;
        internal string _dataRowCellStyle;
        private int _dataRowDxfId;
        private DifferentialFormat _headerRowFormat;
        private bool _autoFilterDropDownShown;
        internal Sort _sort;
        internal AutoFilter _autoFilter;
        internal string _comment;
        internal int _connectionId;
        internal TableDataManager _dataManager;
        /// <summary>
        /// Set to the copy when Clone runs with createIllusion, so the source table keeps a link to
        /// it.
        /// </summary>
        internal Table _illusionTable;

        /// <summary>
        /// Builds an empty table with one header row, no totals row, no columns, no slicer caches
        /// and every differential-format id at int.MinValue. Callers must assign Worksheet and
        /// Range before most members can work.
        /// </summary>
        internal Table()
		{
            // Starts with room for 8 names. The case-insensitive comparer makes name lookups
            // ignore letter case.
            _columnNamesToIDs = new Dictionary<string, uint>(8, StringComparer.OrdinalIgnoreCase);
            // Stays empty until the Range setter or EnsureColumns sizes the array to the range's
            // column count.
            _tableColumns = EmptyArray<TableColumn>.Instance;
            _headerRowCount = 1;
            _headerRowDxfId = int.MinValue;
            _firstColumnDxfId = int.MinValue;
            _totalsRowDxfId = int.MinValue;
            _lastColumnDxfId = int.MinValue;
            _dataRowDxfId = int.MinValue;
            _wholeTableDxfId = int.MinValue;

            _slicerCaches = new DynamicArray<TabularSlicerCache>(0);
        }

        /// <summary>
        /// Appends the cache and, if a workbook set is already known, registers it for calc
        /// tracking. A cache added before that is registered later by the WorkbookSet setter.
        /// </summary>
        internal void AddSlicerCache(TabularSlicerCache slicerCache)
        {
            _slicerCaches.Add(slicerCache);

            if (workbookSet != null)
            {
                workbookSet._calcEngine._trackingCalcNode.Add(slicerCache);
            }
        }

        /// <summary>
        /// Linear search comparing names with string ==, which is ordinal and case-sensitive.
        /// Returns the first match, or null when no cache has that name.
        /// </summary>
        internal TabularSlicerCache FindSlicerCache(string name)
        {
            var slicerCaches = _slicerCaches._innerArray;
            for (int i = 0, len = _slicerCaches._size; i < len; ++i)
            {
                if (slicerCaches[i]._name == name)
                {
                    return slicerCaches[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search comparing each cache to the argument with ==. Returns false for an empty
        /// list.
        /// </summary>
        internal bool ContainsSlicerCache(SlicerCache slicerCache)
        {
            var slicerCaches = _slicerCaches._innerArray;
            for (int i = 0, len = _slicerCaches._size; i < len; ++i)
            {
                if (slicerCaches[i] == slicerCache)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unregisters the cache from calc tracking by its ExpressionRangeIndex before removing it
        /// from the list. workbookSet must already be set, because it is dereferenced here.
        /// </summary>
        internal void RemoveSlicerCache(TabularSlicerCache slicerCache)
        {
            workbookSet._calcEngine._trackingCalcNode.Remove(slicerCache.ExpressionRangeIndex);
            _slicerCaches.Remove(slicerCache);
        }

        /// <summary>
        /// index and index2 are an inclusive range of table-relative column indexes. Nothing
        /// happens unless the reason is Delete or the table has an autofilter. Filter marks every
        /// cache dirty. Delete removes the caches tied to the range and marks the others dirty only
        /// if a deleted column was filtering. Header passes the old and new names to the caches
        /// tied to that column. Any other reason marks only the tied caches dirty.
        /// </summary>
        internal void NotifySlicerCacheChanged(int index, int index2, SlicerCache.ChangeReasons reason, string text = null, bool notifyUI = true)
        {
            var autoFilter = _autoFilter;
            bool isDelete = (reason == SlicerCache.ChangeReasons.Delete);

            if (isDelete || autoFilter != null)
            {
                bool filteredOutBeforeDeleting = false;
                // Checks, before the columns go away, whether any column in the range currently
                // filters rows out. If so, caches on the remaining columns are also marked dirty
                // with Delete.
                if (isDelete && autoFilter != null)
                {
                    for (int i = index; i <= index2; ++i)
                    {
                        if (autoFilter[i].IsFilteredOut())
                        {
                            filteredOutBeforeDeleting = true;
                            break;
                        }
                    }
                }

                int len = _slicerCaches._size;
                var caches = _slicerCaches._innerArray;
                // Walks from the last cache to the first, so if Delete takes an entry out of the
                // array, the indexes still to be visited stay valid.
                for (int i = (len - 1); i >= 0; --i)
                {
                    switch (reason)
                    {
                        case SlicerCache.ChangeReasons.Filter:
                            caches[i].SetDirty(SlicerCache.ChangeReasons.Filter, notifyUI);
                            break;

                        case SlicerCache.ChangeReasons.Delete: // deleted
                            if (caches[i].IsBelong(index, index2))
                            {
                                caches[i].Delete(true, true);
                            }
                            else if (filteredOutBeforeDeleting)
                            {
                                caches[i].SetDirty(SlicerCache.ChangeReasons.Delete, true);
                            }
                            break;

                        case SlicerCache.ChangeReasons.Header:
                            if (caches[i].IsBelong(index, index2))
                            {
                                // Passes the column's previous name when one is recorded, and
                                // otherwise its current name, together with the new header text.
                                caches[i].OnBeforeHeaderChanged(
                                    index, _tableColumns[index]._oldName ?? _tableColumns[index]._name, text);
                            }
                            break;

                        default:
                            if (caches[i].IsBelong(index, index2))
                            {
                                caches[i].SetDirty(reason, true);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a changed worksheet rectangle into a Data notification over the affected table
        /// columns. Nothing is sent unless the rows reach the data body between the header and
        /// totals rows. For example, with rows 5..20, one header row and one totals row, the data
        /// rows are 6..19, so an edit confined to row 5 is ignored.
        /// </summary>
        internal void NotifySlicerCacheChanged(int row, int column, int row2, int column2, bool notifyUI)
        {
            var range = _rangeRef;
            if (row <= (range.Row2 - _totalsRowCount) &&
                row2 >= (range.Row + _headerRowCount))
            {
                // Converts worksheet columns to table-relative indexes and clamps them to the
                // table. Example: a table at columns 3..7 (5 columns) and an edit over columns
                // 1..4 give 1-3=-2, clamped to 0, and 4-3=1, so columns 0..1 are notified.
                column = (column - range.Column);
                if (column < 0)
                {
                    column = 0;
                }
                column2 = (column2 - range.Column);
                int columnCount = ColumnCount;
                if (column2 >= columnCount)
                {
                    column2 = (columnCount - 1);
                }
                // An edit lying wholly left of the table leaves column2 negative. Then column is
                // greater than column2 and nothing is sent.
                if (column <= column2)
                {
                    NotifySlicerCacheChanged(column, column2,
                        SlicerCache.ChangeReasons.Data, null, notifyUI);
                }
            }
        }

        /// <summary>
        /// Used when cells move from a source rectangle to a target. Both rectangles are notified,
        /// so caches on either side refresh.
        /// </summary>
        internal void NotifySlicerCacheChanged(int row, int column, int row2, int column2, int targetRow, int targetColumn, int targetRow2, int targetColumn2, bool notifyUI)
        {
            NotifySlicerCacheChanged(row, column, row2, column2, notifyUI);
            NotifySlicerCacheChanged(targetRow, targetColumn, targetRow2, targetColumn2, notifyUI);
        }

        #region " IAutoFilterOwner "

        /// <summary>
        /// columnIndex is table-relative and is checked for &gt;= 0 before use. Caches matched to
        /// that column's id resynchronise their selection, and all others are marked dirty with
        /// Data. Every slicer using any cache is collected, the drawing layout is invalidated from
        /// wsColumn rightward, and only then is each slicer told its layout changed.
        /// </summary>
        void IAutoFilterOwner.OnAutoFilterChanged(int columnIndex, int wsColumn, int wsRow)
        {
            int slicerCacheLength = _slicerCaches._size;
            var slicerCaches = _slicerCaches._innerArray;
            List<Slicer> slicers = new List<Slicer>();

            for (int i = 0; i != slicerCacheLength; ++i)
            {
                var slicerCache = slicerCaches[i];

                if (columnIndex >= 0 && slicerCache.IsMatched(_tableColumns[columnIndex]._id))
                {
                    slicerCache.SynchronizeSelectedState();
                }
                else
                {
                    slicerCache.SetDirty(SlicerCache.ChangeReasons.Data, true);
                }

                var usingSlicers = slicerCache._usingSlicers._innerArray;
                var usingSlicersLength = slicerCache._usingSlicers.Length;
                for (int j = 0; j < usingSlicersLength; ++j)
                {
                    slicers.Add(usingSlicers[j]);
                }
            }

            // Drawing is null-checked. The rectangle runs from wsColumn to int.MaxValue, so
            // everything to the right of the changed column is included.
            worksheet.Drawing?.InvalidateLayout(wsColumn, 0, int.MaxValue, int.MaxValue);
            worksheet.Drawing?.LayoutChanged(wsColumn, 0, int.MaxValue, int.MaxValue);

            for (int i = 0; i < slicers.Count; i++)
            {
                slicers[i].OnLayoutChanged(false, false);
            }
        }

        #endregion

        #region " Cloneable "

        /// <summary>
        /// Creates the copy through the target worksheet's factory and copies layout, flags and
        /// column data. Styles and format ids are shared when both worksheets are in the same
        /// workbook and imported otherwise. The returned table has its worksheet field left null:
        /// it is set only around the CopyTo calls and cleared after them, so the caller must assign
        /// Worksheet.
        /// </summary>
        internal virtual Table Clone(Worksheet worksheet, bool cleanData, bool createIllusion = false, bool keepAllData = true)
        {
            Table table = worksheet._workbookSet._factory.GetTable();

            // Differential-format storages of the source and target workbooks, used to translate
            // format ids when the workbooks differ.
            var thisStyleStorage = this.worksheet._styleStorage._workbookStyleStorage._differentialFormats;
            var thatStyleStorage = worksheet._styleStorage._workbookStyleStorage._differentialFormats;
            var thisWorkbook = this.worksheet.Workbook;
            var thatWorkbook = worksheet.Workbook;
            var isSameWorkbook = (thatWorkbook == thisWorkbook);

            if (createIllusion)
            {
                _illusionTable = table;
            }

            table._rangeRef = _rangeRef;
            table._headerRowCount = _headerRowCount;
            table._totalsRowCount = _totalsRowCount;
            table._totalsRowShown = _totalsRowShown;
            table._insertRowShowing = _insertRowShowing;
            table._tableStyleSetting = _tableStyleSetting;

            table._type = _type;
            table._published = _published;
            table._totalsRowCellStyle = _totalsRowCellStyle;
            table._headerRowCellStyle = _headerRowCellStyle;
            table._autoFilterDropDownShown = _autoFilterDropDownShown;
            table._comment = _comment;
            table._connectionId = _connectionId;
            table._dataRowCellStyle = _dataRowCellStyle;

            // Within one workbook, format ids and the style object stay valid and are copied as
            // they are.
            if (isSameWorkbook)
            {
                table._tableStyle = _tableStyle;
                table._wholeTableDxfId = _wholeTableDxfId;
                table._firstColumnDxfId = _firstColumnDxfId;
                table._headerRowDxfId = HeaderRowDxfId;
                table._dataRowDxfId = DataRowDxfId;
                table._lastColumnDxfId = _lastColumnDxfId;
                table._totalsRowDxfId = TotalsRowDxfId;
            }
            else
            {
                // Across workbooks, the style is looked up by name in the target. If it is missing
                // and createIllusion is set, the name is kept in _importTableStyleName. Otherwise
                // the clone ends up with no style.
                string importTableStyleName = (_tableStyle != null) ? _tableStyle._name : _importTableStyleName;
                if (importTableStyleName != null)
                {
                    if ((table._tableStyle = (TableStyle)thatWorkbook.TableStyles[importTableStyleName]) == null
                        && createIllusion)
                    {
                        table._importTableStyleName = importTableStyleName;
                    }
                }
                // Each id is imported from the source storage into the target storage, and the id
                // it has in the target is kept.
                table._wholeTableDxfId = thatStyleStorage.Import(thisStyleStorage, _wholeTableDxfId);
                table._firstColumnDxfId = thatStyleStorage.Import(thisStyleStorage, _firstColumnDxfId);
                table._headerRowDxfId = thatStyleStorage.Import(thisStyleStorage, HeaderRowDxfId);
                table._dataRowDxfId = thatStyleStorage.Import(thisStyleStorage, DataRowDxfId);
                table._lastColumnDxfId = thatStyleStorage.Import(thisStyleStorage, _lastColumnDxfId);
                table._totalsRowDxfId = thatStyleStorage.Import(thisStyleStorage, TotalsRowDxfId);
            }

            table._currentColumnId = _currentColumnId;
            // The name map is cloned, so later renames in one table do not change the other.
            table._columnNamesToIDs = _columnNamesToIDs.Clone<string, uint>();
            if (_autoFilter != null)
            {
                // The copied autofilter covers the header and data rows only. For example, rows
                // 2..10 with one totals row give filter rows 2..9.
                var refRange = _rangeRef;
                if (_totalsRowCount != 0)
                {
                    refRange.Row2 -= _totalsRowCount;
                }
                var autoFilter = workbookSet._factory.GetAutoFilter(this, refRange, worksheet._layoutManager._rowAxis._axisHiddenBitmap);

                autoFilter.AutoUpdate = _autoFilter.AutoUpdate;
                autoFilter._workbookSet = workbookSet;
                table._autoFilter = autoFilter;
                autoFilter._container = table;
                // Filter criteria are copied only when keepAllData is set. The clone's worksheet
                // is set just for CopyTo and cleared again afterwards.
                if (keepAllData)
                {
                    table.worksheet = worksheet;
                    _autoFilter.CopyTo(autoFilter);
                    table.worksheet = null;
                }
            }

            int myTableColumnCount = _tableColumns.Length;
            // The column records are cloned, and each clone is re-pointed at the new table with
            // ChangeTable.
            TableColumn[] tableColumns = ArrayHelper.Clone(this._tableColumns, myTableColumnCount);

            if (isSameWorkbook)
            {
                for (int i = 0; i < myTableColumnCount; i++)
                {
                    tableColumns[i].ChangeTable(table);
                }
            }
            else
            {
                // Expressions are deep-cloned against the target formula engine only when the
                // workbook set itself differs. In a different workbook of the same set, only the
                // format ids are re-imported.
                var isDifferentWorkbookSet = (thatWorkbook._workbookSet != thisWorkbook._workbookSet);
                for (int i = 0; i < myTableColumnCount; i++)
                {
                    tableColumns[i].ChangeTable(table);
                    tableColumns[i]._totalsRowDxfId = thatStyleStorage.Import(thisStyleStorage, _tableColumns[i]._totalsRowDxfId);
                    tableColumns[i]._dataRowDxfId = thatStyleStorage.Import(thisStyleStorage, _tableColumns[i]._dataRowDxfId);
                    tableColumns[i]._headerRowDxfId = thatStyleStorage.Import(thisStyleStorage, _tableColumns[i]._headerRowDxfId);
                    if(isDifferentWorkbookSet)
                    {
                        Expression expr;
                        expr = tableColumns[i]._expression;
                        if (expr != null)
                        {
                            tableColumns[i]._expression = expr.CloneDeeply(thatWorkbook._formulaEngine);
                        }
                        expr = tableColumns[i]._totalsRowExpression;
                        if (expr != null)
                        {
                            tableColumns[i]._totalsRowExpression = expr.CloneDeeply(thatWorkbook._formulaEngine);
                        }
                    }
                }
            }

            table._tableColumns = tableColumns;

            // Sort settings follow the same pattern as the autofilter: a new Sort is created for
            // the clone, and the worksheet is set only while CopyTo runs.
            if (_sort != null)
            {
                table.worksheet = worksheet;
                table._sort = workbookSet._factory.GetSort(table);
                _sort.CopyTo(table._sort);
                table.worksheet = null;
            }

            if (_dataManager != null)
            {
                // The data manager is copied with the clone as its owner.
                table._dataManager = new TableDataManager(this._dataManager, table);
            }

            return table;
        }

        #endregion

        /// <summary>
        /// Returns Name, which is the display name.
        /// </summary>
        public override string ToString()
		{
			return this.Name;
		}

		#region " internal properties "

        internal Worksheet Worksheet
        {
            get { return worksheet; }
            // Also sets WorkbookSet from the worksheet, so value must not be null. worksheet is
            // assigned first because the WorkbookSet setter reads worksheet._workbook.
            set
            {
                worksheet = value;
                WorkbookSet = value._workbookSet;
            }
        }

        internal WorkbookSet WorkbookSet
        {
            get { return workbookSet; }
            // Runs only on a real change. Each existing slicer cache gets a name that
            // GenerateSlicerCacheName produces from the target workbook's SlicerCaches collection,
            // is added to that collection and is registered for calc tracking. This complements
            // AddSlicerCache, which skips registration while no workbook set is known.
            private set
            {
                if (workbookSet != value)
                {
                    workbookSet = value;
                    var cacheCount = _slicerCaches._size;
                    if (cacheCount != 0)
                    {
                        var collection = worksheet._workbook.SlicerCaches;
                        var trackingCalcNode = value._calcEngine._trackingCalcNode;
                        var caches = _slicerCaches._innerArray;
                        for (int i = 0; i < cacheCount; ++i)
                        {
                            var cache = caches[i];
                            cache.Name = collection.GenerateSlicerCacheName(cache.Name);
                            cache._slicerCaches = collection;
                            collection.Add(cache, true);
                            trackingCalcNode.Add(cache);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Shifts the sort reference by r rows and c columns. It does nothing when the table has no
        /// sort.
        /// </summary>
        internal void TranslateSortRange(int r, int c)
        {
            if (_sort != null)
            {
                _sort._ref = _sort._ref.Translate(r, c);
            }
        }

        /// <summary>
        /// Uses the language package's prefix when one is set, and otherwise the localized text
        /// with "Column" as the fallback.
        /// </summary>
        string ColumnNamePrefix
        {
            get { return workbookSet.LanguagePackage.TableColumnNamePrefix ?? workbookSet._localizer.GetLocalizedText("Table.ColumnNamePrefix", "Column"); }
        }        

		/// <summary>
		/// Taken from the range rather than from _tableColumns.Length, so it reflects the range
		/// even if the array was sized differently.
		/// </summary>
		internal int ColumnCount
		{
			get
			{
				return _rangeRef.ColumnCount;
			}
		}

        /// <summary>
        /// Gets a <see cref="TableColumn"/> in the table by its index.
        /// </summary>
        /// <param name="columnIndex">Column relative index in table.</param>
        /// <returns>Table column</returns>
        public TableColumn this[int columnIndex]
        {
            // Indexes the column array directly, so an index outside 0..Length-1 throws.
            get
            {
                return _tableColumns[columnIndex];
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the header row is displayed for the table.
        /// </summary>
        public bool ShowHeaders
        {
            get
            {
                return _headerRowCount != 0;
            }
            // Calls ToggleHeaders only when the requested state differs from the current one, so
            // setting the same value again changes nothing.
            set
            {
                if (value)
                {
                    if (_headerRowCount == 0)
                    {
                        ToggleHeaders();
                    }
                }
                else
                {
                    if (_headerRowCount != 0)
                    {
                        ToggleHeaders();
                    }
                }
            }
        }
        /// <summary>
        /// True only when a data manager exists and has a data source.
        /// </summary>
        public bool IsBinding()
        {
            return _dataManager != null && _dataManager.DataSourceInternal != null;
        }
        /// <summary>
        /// True if the rectangle overlaps the table and any overlapped table column is unbound.
        /// Example: a table at columns 3..8 and a rectangle at columns 5..20 check table columns
        /// 2..5. Needs _dataManager whenever an overlap is found.
        /// </summary>
        internal bool IsUnboundCellAvailable(int wsRow, int wsColumn, int wsRow2, int wsColumn2)
        {
            var r = Range;
            if (r.Overlaps(wsRow, wsColumn, wsRow2, wsColumn2))
            {
                int startColumn = Math.Max(r.Column, wsColumn) - r.Column;
                int endColumn = Math.Min(r.Column2, wsColumn2) - r.Column;
                var dataManager = _dataManager;
                for (int i = startColumn; i <= endColumn; ++i)
                {
                    if (!dataManager.IsColumnBound(i)) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of IsUnboundCellAvailable. It tests the rectangle with IsIntersected and returns
        /// true when any covered table column is bound.
        /// </summary>
        internal bool IsBoundCellAvailable(int wsRow, int wsColumn, int wsRow2, int wsColumn2)
        {
            var r = Range;
            if (r.IsIntersected(wsRow, wsColumn, wsRow2, wsColumn2))
            {
                int startColumn = Math.Max(r.Column, wsColumn) - r.Column;
                int endColumn = Math.Min(r.Column2, wsColumn2) - r.Column;
                var dataManager = _dataManager;
                for (int i = startColumn; i <= endColumn; ++i)
                {
                    if (dataManager.IsColumnBound(i)) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the total row is displayed.
        /// </summary>
        public bool ShowTotals
        {
            get
            {
                return _totalsRowCount != 0;
            }
            // Like ShowHeaders, it calls ToggleTotals only when the state actually changes.
            set
            {
                if (value)
                {
                    if (_totalsRowCount == 0)
                    {
                        ToggleTotals();
                    }
                }
                else
                {
                    if (_totalsRowCount != 0)
                    {
                        ToggleTotals();
                    }
                }
            }
        }

        /// <summary>
        /// Adopts the given autofilter. The drop-downs count as shown only if no filter column has
        /// HiddenButton set, so a single hidden button makes the result false.
        /// </summary>
        internal void ImportAutoFilter(AutoFilter autoFilter)
        {
            this._autoFilter = autoFilter;
            var filterColumns = autoFilter._filterColumns;
            for (int i = 0, len = autoFilter._filterColumnsLength; i < len; ++i)
            {
                if (filterColumns[i].HiddenButton)
                {
                    this._autoFilterDropDownShown = false;
                    return;
                }
            }
            this._autoFilterDropDownShown = true;
        }

        /// <summary>
        /// Applies the specified table style.
        /// </summary>
        /// <param name="tableStyleName">The style name to apply.</param>
        public void ApplyTableStyle(string tableStyleName = null)
        {
            this.ApplyTableStyle(tableStyleName, false);
        }

        /// <summary>
        /// A null or empty name clears the style. A name found in the workbook sets that style. An
        /// unknown name is remembered in _importTableStyleName only when import is true; otherwise
        /// the current style is left unchanged.
        /// </summary>
        internal void ApplyTableStyle(string tableStyleName, bool import)
        {
            if (string.IsNullOrEmpty(tableStyleName))
            {
                this._tableStyle = null;
                _importTableStyleName = null;
                return;
            }

            var style = worksheet._workbook.TableStyles[tableStyleName];
            if (style != null)
            {
                this._tableStyle = (TableStyle)style;
                _importTableStyleName = null;
                return;
            }

            if(import)
            {
                this._tableStyle = null;
                _importTableStyleName = tableStyleName;
            }
        }

        /// <summary>
        /// Applies the specified table style.
        /// </summary>
        /// <param name="tableStyle">The style to apply.</param>
        public void ApplyTableStyle(TableStyle tableStyle)
        {
            // Assigns the style directly, without looking it up and without touching
            // _importTableStyleName.
            this._tableStyle = tableStyle;
        }

        /// <summary>
        /// Gets the current style for the table
        /// </summary>
        public TableStyle TableStyle
        {
            // If the current style has no style storage, it is replaced by the workbook's
            // "TableStyleMedium2" and any pending import name is dropped. Returns null when no
            // style is set.
            get
            {
                if (_tableStyle != null)
                {
                    if (_tableStyle._styleStorage == null)
                    {
                        this._tableStyle = (TableStyle)worksheet._workbook.TableStyles["TableStyleMedium2"];
                        _importTableStyleName = null;
                    }
                    return this._tableStyle;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets table style option.
        /// </summary>
        public TableStyleSettings TableStyleSetting
        {
            get
            {
                return _tableStyleSetting;
            }
            set
            {
                this._tableStyleSetting = value;
            }
        }

        /// <summary>
        /// Shows or hides the dropdown arrows in the header row for the table.
        /// </summary>
        public bool ShowAutoFilterDropDown
        {
            get
            {
                return _autoFilterDropDownShown;
            }
            // Turning the drop-downs on with no autofilter creates one and updates the slicer
            // caches. With an autofilter that is hidden, every button is unhidden. Turning them
            // off hides every button and does nothing when no autofilter exists.
            set
            {
                var autoFilter = _autoFilter;
                if (value)
                {
                    if (autoFilter == null)
                    {
                        this.CreateAutoFilter(worksheet);
                        this.UpdateSlicerCaches(true);
                    }
                    else
                    {
                        var filterColumns = autoFilter._filterColumns;
                        var filterColumnsLength = autoFilter._filterColumnsLength;
                        if (!this._autoFilterDropDownShown)
                        {
                            for (int i = 0; i < filterColumnsLength; ++i)
                            {
                                filterColumns[i].HiddenButton = false;
                            }
                            this._autoFilterDropDownShown = true;
                        }
                    }
                }
                else
                {
                    if (autoFilter != null)
                    {
                        var filterColumns = autoFilter._filterColumns;
                        for (int i = 0, filterColumnsLength = autoFilter._filterColumnsLength; i < filterColumnsLength; ++i)
                        {
                            filterColumns[i].HiddenButton = true;
                        }
                        this._autoFilterDropDownShown = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        public string Name
        {
            get
            {
                return _displayName;
            }
            // The error message is discarded, so a rejected name leaves the old name in place
            // without any signal to the caller.
            set
            {
                Rename(value, out _);
            }
        }

        /// <summary>
        /// Gets data range for the table, including headers and totals.
        /// </summary>
        public Reference Range
        {
            get
            {
                return _rangeRef;
            }
            // Every column record is replaced by a fresh empty one sized to the new range, so
            // names and ids are lost. ChangeRange moves the range and keeps the columns.
            internal set
            {
                _rangeRef = value;
                this.EnsureColumns();
            }
        }

        /// <summary>
        /// With a worksheet, the table list validates the new name against the old one and
        /// RenameCore applies it only on success. Without a worksheet, the name is stored unchecked
        /// and the call always succeeds.
        /// </summary>
        internal bool Rename(string name, out string errorMessage)
        {
            if (worksheet != null)
            {
                if (worksheet._listTables.Rename(name, _displayName, out errorMessage))
                {
                    RenameCore(name);
                    return true;
                }
                return false;
            }
            errorMessage = null;
            _displayName = name;
            return true;
        }

        /// <summary>
        /// Hook called by Unlist after the table leaves the worksheet's list. It does nothing here.
        /// </summary>
        protected virtual void OnRemoved(Worksheet worksheet) { }

        /// <summary>
        /// Hook that applies a name already accepted by Rename. Here it only stores the display
        /// name.
        /// </summary>
        protected virtual void RenameCore(string name)
        {
            _displayName = name;
        }

        /// <summary>
        /// Moves the table and keeps its columns. The sort reference is offset by the shift of the
        /// top-left corner, which must be computed before _rangeRef is replaced. The autofilter
        /// range is then reset to HeaderDataRangeRef, which is based on the new range.
        /// </summary>
        internal void ChangeRange(ref Reference value)
        {
            if (_sort != null)
            {
                _sort._ref.Offset(value.Row - _rangeRef.Row, value.Column - _rangeRef.Column);
            }
            _rangeRef = value;
            if (_autoFilter != null)
            {
                _autoFilter._rangeRef = HeaderDataRangeRef;
            }
        }

        #region " IStructuredObject "

        /// <summary>
        /// Exposes the table's range to the calc engine as a RangeReference with the same four
        /// bounds.
        /// </summary>
        GrapeCity.CalcEngine.RangeReference GrapeCity.CalcEngine.IStructuredObject.Range
        {
            get
            {
                var range = _rangeRef;
                return new GrapeCity.CalcEngine.RangeReference(range.Row, range.Column, range.Row2, range.Column2);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds _tableColumns with one TableColumn.Empty per range column, each pointing back
        /// to this table. Any existing names, ids and formulas are dropped.
        /// </summary>
        internal void EnsureColumns()
        {
            int newArrayLength;
            var newColumns = new TableColumn[newArrayLength = _rangeRef.ColumnCount];

            for (int i = 0; i < newArrayLength; ++i)
            {
                newColumns[i] = TableColumn.Empty;
                newColumns[i]._table = this;
            }

            this._tableColumns = newColumns;
        }

        /// <summary>
        /// Resets columns startIndex..endIndex, both ends included, to empty records owned by this
        /// table.
        /// </summary>
        void ClearColumnRange(TableColumn[] columns, int startIndex, int endIndex)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                columns[i] = TableColumn.Empty;
                columns[i]._table = this;
            }
        }

        /// <summary>
        /// Gets whether the current table is the active table.
        /// </summary>
        public bool Active
        {
            // True when the view's active cell lies anywhere in the range, header and totals rows
            // included.
            get
            {
                this.worksheet._view.GetActiveCell(out int row, out int column);
                return _rangeRef.Contains(row, column);
            }
        }

        /// <summary>
        /// Gets or sets the comment for the table.
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
            // Accepts null or strings of at most 255 characters. A longer value is ignored without
            // an error, and the old comment stays.
            set
            {
                if (value == null || value.Length < 256)
                {
                    _comment = value;
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="AutoFilter"/> object representing an autofilter.
        /// </summary>
        public AutoFilter AutoFilter
        {
            get { return _autoFilter; }
        }

        /// <summary>
        /// Turns the table back into a plain range. In order, it deletes the slicer caches,
        /// disposes the data manager and shows all filtered rows. It then suspends calc processing
        /// and rewrites structured references as ranges. Next it marks spill cells in the old area
        /// dirty and, when the style has elements, writes the style's formats into the cells.
        /// Finally it removes the table from the list, calls OnRemoved, resumes processing and, if
        /// a UI manager is attached, resumes data-changed events.
        /// </summary>
        internal void Unlist(bool fireEvent, ref AdjustExpressionData adjustData)
        {
            this.DeleteSlicerCaches(false, fireEvent);

            this._dataManager?.Dispose();
            this._autoFilter?.ShowAllData(true);

            var calcEngine = this.workbookSet._calcEngine;
            // Suspension is paired with the Resume call at the end, so the adjustments made in
            // between are processed together.
            var processingState = calcEngine.SuspendProcessingUntouchedExpressionRanges();

            this.workbookSet._calcEngine
                .AdjustStructuredObjects(this, null, GrapeCity.CalcEngine.StructuredObjectAction.ConvertToRange, ref adjustData);

            var oldRange = _rangeRef;
            this.worksheet.SetDirtySpillErrorCells(oldRange.Row, oldRange.Column, oldRange.Row2, oldRange.Column2);

            if (_tableStyle != null && _tableStyle._tableStyleElements.Length != 0)
            {
                this.ApplyTableStyleFormats();
            }

            this.worksheet._listTables.Remove(this);
            this.OnRemoved(worksheet);

            calcEngine.ResumeProcessingUntouchedExpressionRanges(processingState, true, true, false);
            if (this.workbookSet._isUIManagerAttached)
            {
                this.workbookSet._uiManager.ResumeDataChanged(false, true, false);
            }
        }

        /// <summary>
        /// Public form of Unlist: it starts from fresh adjust data, fires events and then refreshes
        /// the UI over the range the table covered.
        /// </summary>
        void ITable.Unlist()
        {
            AdjustExpressionData adjustData = new AdjustExpressionData();
            this.Unlist(true, ref adjustData);
            this.worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
        }

        /// <summary>
        /// arrayColumnChange holds intervals of worksheet columns, each with a byte value. A value
        /// of 1 or more marks newly named columns with true, and 2 or more also lets the totals row
        /// be read when includeTotals is set. With headers, a first pass reads header text from the
        /// sheet and queues blank or clashing columns in arrayNamedChange. A second pass gives each
        /// queued column a generated unique name. Without headers, every changed column is named
        /// from the prefix in sequence.
        /// </summary>
        internal void RegenerateTableColumnNames(
            IntervalArray<byte> arrayColumnChange,
            int newRowCount, bool includeHeaders, bool includeTotals,
            bool suffixIncreasing = false, bool usePrevColumnAsPrefix = true,
            bool preferCurrentText = true, bool notifyUI = true, bool notifyDependency = false)
        {
            var worksheetStorage = this.worksheet._dataStorage;
            var workbook = this.worksheet._workbook;
            int row1 = _rangeRef.Row, prevRow;
            uint id = _currentColumnId;
            int startColumnId = _rangeRef.Column;
            IntervalArray<bool> arrayNamedChange = new IntervalArray<bool>();
            var nameToColumnIDMap = _columnNamesToIDs;

            if (includeHeaders)
            {
                // Last row of the resized table. Example: row1=4, newRowCount=10 and one totals
                // row give 4+10-1=13, the totals row of rows 4..13.
                int row2 = row1 + newRowCount - _totalsRowCount;
                for (int i = 0, len = arrayColumnChange._elementCount; i < len; ++i)
                {
                    int columnStart = arrayColumnChange._startIndexes[i];
                    int columnEnd = arrayColumnChange._endIndexes[i]; 
                    int notEmptyColumnNameQuickKey;
                    // Finds the first column at or after columnStart that has stored data. A
                    // result of -1, or one past the interval, is clamped to columnEnd+1 so the
                    // interval's end bounds the walk.
                    worksheetStorage.NextNonEmptyQuickAccessKey(columnStart - 1, out ColumnData columnData, out notEmptyColumnNameQuickKey);
                    if (notEmptyColumnNameQuickKey == -1 || notEmptyColumnNameQuickKey > columnEnd) { notEmptyColumnNameQuickKey = columnEnd + 1; }
                    // Columns before the first stored one have no data, so they get fresh column
                    // storage, have their totals-row settings cleared and are queued for a
                    // generated name.
                    if (notEmptyColumnNameQuickKey != columnStart)
                    {
                        arrayNamedChange.Fill(columnStart, notEmptyColumnNameQuickKey - columnStart, arrayColumnChange._values[i] >= 1);
                        int columnIndex = columnStart - startColumnId;
                        for (int j = columnStart; j < notEmptyColumnNameQuickKey; j++)
                        {
                            worksheetStorage[j] = workbook.Rent(worksheet, j);
                            _tableColumns[columnIndex]._totalsRowExpression = null;
                            _tableColumns[columnIndex]._totalsRowFormula = string.Empty;
                            _tableColumns[columnIndex]._totalsRowFunction = TotalsCalculation.None;
                            _tableColumns[columnIndex]._totalsRowLabel = null;
                            ++columnIndex;
                        }
                    }
                    if (notEmptyColumnNameQuickKey <= columnEnd)
                    {
                        do
                        {
                            // Header text is read with CRLF normalised to LF.
                            string columnName = this.worksheet.GetText(row1, notEmptyColumnNameQuickKey);
                            if (columnName != null)
                            {
                                columnName = columnName.Replace("\r\n", "\n");
                            }
                            int columnIndex = notEmptyColumnNameQuickKey - startColumnId;
                            int nextNotEmptyColumnNameQuickKey;
                            // A blank header is queued for naming, and its name is cleared so the
                            // second pass generates one.
                            if (string.IsNullOrEmpty(columnName))
                            {
                                arrayNamedChange[notEmptyColumnNameQuickKey] = arrayColumnChange._values[i] >= 1;
                                _tableColumns[columnIndex]._name = null;
                            }
                            else
                            {
                                // A header holding a non-text value is written back as its text
                                // form.
                                if (!columnData.IsText(row1))
                                {
                                    columnData.SetValue(row1, columnName);
                                }
                                this.NotifySlicerCacheChanged(columnIndex, columnIndex, SlicerCache.ChangeReasons.Header, columnName, notifyUI);
                                _tableColumns[columnIndex]._name = columnName;
                                _tableColumns[columnIndex]._oldName = null;
                                // On a name clash, the later column is the one that gets renamed.
                                // If the earlier holder lies further right inside a changed
                                // interval, it is queued with false and this column takes over the
                                // name in the map, receiving an id if it has none. Otherwise this
                                // column itself is queued.
                                if (nameToColumnIDMap.TryGetValue(columnName, out uint existedColumnID))
                                {
                                    int existedColumnIndex = GetColumnIndexInternal(existedColumnID);
                                    if (existedColumnIndex > columnIndex && !arrayColumnChange.IsEmpty(existedColumnIndex + startColumnId, existedColumnIndex + startColumnId))
                                    {
                                        arrayNamedChange[existedColumnIndex + startColumnId] = false;
                                        if (_tableColumns[columnIndex]._id == 0)
                                        {
                                            _tableColumns[columnIndex]._id = ++id;
                                        }
                                        nameToColumnIDMap[columnName] = _tableColumns[columnIndex]._id;
                                    }
                                    else
                                    {
                                        arrayNamedChange[notEmptyColumnNameQuickKey] = false;
                                    }
                                }
                                else
                                {
                                    if (_tableColumns[columnIndex]._id == 0)
                                    {
                                        _tableColumns[columnIndex]._id = ++id;
                                    }
                                    nameToColumnIDMap.Add(columnName, _tableColumns[columnIndex]._id);
                                }
                            }
                            // The totals row is read only for intervals valued 2 or more. A
                            // formula becomes a Custom totals function, text becomes the label,
                            // and an empty cell clears all totals settings.
                            if (includeTotals && arrayColumnChange._values[i] >= 2)
                            {
                                var totalsRowExpression = this.worksheet.GetExpression(row2, notEmptyColumnNameQuickKey);
                                if (totalsRowExpression != null)
                                {
                                    _tableColumns[columnIndex]._totalsRowExpression = totalsRowExpression;
                                    _tableColumns[columnIndex]._totalsRowFunction = TotalsCalculation.Custom;
                                    _tableColumns[columnIndex]._totalsRowLabel = null;
                                }
                                else
                                {
                                    columnName = this.worksheet.GetText(row2, notEmptyColumnNameQuickKey);
                                    if (!string.IsNullOrEmpty(columnName))
                                    {
                                        columnName = columnName.Replace("\r\n", "\n");
                                        _tableColumns[columnIndex]._totalsRowLabel = columnName; // TotalsRowLabel
                                        _tableColumns[columnIndex]._totalsRowExpression = null;
                                        _tableColumns[columnIndex]._totalsRowFormula = string.Empty;
                                        _tableColumns[columnIndex]._totalsRowFunction = TotalsCalculation.None;
                                        if (!columnData.IsText(row2))
                                        {
                                            columnData.SetValue(row2, columnName);
                                        }
                                    }
                                    else
                                    {
                                        _tableColumns[columnIndex]._totalsRowLabel = null;
                                        _tableColumns[columnIndex]._totalsRowExpression = null;
                                        _tableColumns[columnIndex]._totalsRowFormula = string.Empty;
                                        _tableColumns[columnIndex]._totalsRowFunction = TotalsCalculation.None;
                                    }
                                }
                            }
                            // Advances to the next stored column in the interval. The gap between
                            // the two stored columns gets fresh storage and is queued for naming,
                            // like the leading gap.
                            worksheetStorage.NextNonEmptyQuickAccessKey(notEmptyColumnNameQuickKey, out columnData, out nextNotEmptyColumnNameQuickKey);
                            if (nextNotEmptyColumnNameQuickKey == -1 || nextNotEmptyColumnNameQuickKey > columnEnd)
                            {
                                nextNotEmptyColumnNameQuickKey = columnEnd + 1;
                            }
                            int startIfNotNamingKey = notEmptyColumnNameQuickKey + 1;
                            if (startIfNotNamingKey < nextNotEmptyColumnNameQuickKey)
                            {
                                arrayNamedChange.Fill(startIfNotNamingKey, nextNotEmptyColumnNameQuickKey - startIfNotNamingKey, arrayColumnChange._values[i] >= 1);
                                for (int j = startIfNotNamingKey; j < nextNotEmptyColumnNameQuickKey; j++)
                                {
                                    worksheetStorage[j] = workbook.Rent(worksheet, j);
                                }
                            }
                            notEmptyColumnNameQuickKey = nextNotEmptyColumnNameQuickKey;
                        }
                        while (notEmptyColumnNameQuickKey <= columnEnd);
                    }
                }
                var startIndexes = arrayNamedChange._startIndexes;
                var endIndexes = arrayNamedChange._endIndexes;
                var values = arrayNamedChange._values;
                // With suffixIncreasing, the numeric suffix starts at 2 and keeps counting across
                // intervals. Otherwise each interval restarts at 1 when its queued value is true,
                // or at 2 when it is false.
                int namingKey = suffixIncreasing ? 2 : 0;
                for (int i = 0, len = arrayNamedChange._elementCount; i < len; ++i)
                {
                    if (!suffixIncreasing)
                    {
                        namingKey = values[i] ? 1 : 2;
                    }
                    int startColumn = startIndexes[i];
                    int endColumn = endIndexes[i];
                    int columnIndex = startColumn - startColumnId;
                    // For a column queued with false that has no name, the column's name is set to
                    // the prefix before resolving.
                    if (!values[i] && string.IsNullOrEmpty(_tableColumns[columnIndex]._name))
                    {
                        _tableColumns[columnIndex]._name = ColumnNamePrefix;
                    }
                    // Control flow: TryAgain restarts from the current column after a suffix
                    // collision. SkipThoseIgnored resolves afresh when the next column already has
                    // a name. The inner loop writes one name per pass and moves right until
                    // endColumn.
                    TryAgain:
                    while (true)
                    {
                        columnIndex = startColumn - startColumnId;
                    SkipThoseIgnored:
                        while (true)
                        {
                            string columnName = ResolveColumnName(_tableColumns, columnIndex, row1, nameToColumnIDMap, out string prefix, ref namingKey, usePrevColumnAsPrefix, preferCurrentText, false, false);
                        RenameColumn:
                            while (true)
                            {
                                // Writes the name into the header cell, notifies slicers and, when
                                // requested, dependents, gives the column an id if it lacks one
                                // and records the name. Dictionary.Add throws on an existing key,
                                // so the name must be unmapped at this point.
                                worksheetStorage[startColumn].SetValue(row1, columnName);
                                this.NotifySlicerCacheChanged(columnIndex, columnIndex, SlicerCache.ChangeReasons.Header, columnName, notifyUI);
                                if (notifyDependency)
                                {
                                    var calcEngine = this.workbookSet._calcEngine;
                                    calcEngine.RequestNotifyDependencyRange(worksheet, row1, startColumn, row1, startColumn, true, false);
                                }
                                if (_tableColumns[columnIndex]._id == 0)
                                {
                                    _tableColumns[columnIndex]._id = ++id;
                                }
                                _tableColumns[columnIndex]._name = columnName;
                                _tableColumns[columnIndex]._oldName = null;
                                nameToColumnIDMap.Add(columnName, _tableColumns[columnIndex]._id);
                                if (++startColumn > endColumn)
                                {
                                    break;
                                }
                                // A column that already has a name is not numbered from the
                                // running suffix. Its name is resolved again instead.
                                if (!string.IsNullOrEmpty(_tableColumns[++columnIndex]._name))
                                {
                                    goto SkipThoseIgnored;
                                }
                                // Bound columns take their name from ResolveColumnName. Other
                                // columns get the prefix plus the suffix, for example "Column"
                                // with namingKey 3 gives "Column3".
                                if (this.IsBinding() && this.DataManager.IsColumnBound(columnIndex))
                                {
                                    columnName = ResolveColumnName(_tableColumns, columnIndex, row1, nameToColumnIDMap, out prefix, ref namingKey, usePrevColumnAsPrefix, preferCurrentText, false, false);
                                }
                                else
                                {
                                    columnName = prefix + namingKey.ToString(SpreadsheetHelper.InvariantCultureInfo);
                                }
                                // A taken name resets the suffix to its starting value and retries
                                // from the current column. Otherwise the suffix advances for the
                                // next column.
                                if (nameToColumnIDMap.ContainsKey(columnName))
                                {
                                    if (suffixIncreasing)
                                    {
                                        namingKey = 2;
                                        goto TryAgain;
                                    }
                                    namingKey = values[i] ? 1 : 2;
                                    goto TryAgain;
                                }
                                else
                                {
                                    namingKey++;
                                }
                            }
                            break;
                        }
                        break;
                    }
                }
            }
            else
            {
                int namingKey = 1, columnIndex = 0;
                var prefix = ColumnNamePrefix;
                for (int i = 0, len = arrayColumnChange._elementCount; i < len; ++i)
                {
                    int startColumn = arrayColumnChange._startIndexes[i];
                    int endColumn = arrayColumnChange._endIndexes[i];
                    int newColumn = startColumn;
                    while (newColumn <= endColumn)
                    {
                        string columnName = prefix + namingKey.ToString(SpreadsheetHelper.InvariantCultureInfo);
                        worksheetStorage.GetColumn(newColumn).SetValue(row1, columnName);
                        _tableColumns[columnIndex]._id = ++id;
                        _tableColumns[columnIndex]._name = columnName;
                        _tableColumns[columnIndex]._isAutoGeneratedName = true;
                        nameToColumnIDMap.Add(columnName, id);
                        newColumn++;
                        namingKey++;
                        columnIndex++;
                    }
                }
            }
            // Stores the last id handed out, so the next call continues numbering after it.
            _currentColumnId = id;
        }

        /// <summary>
        /// Applies totals-row values on the table's last row (Row2) for the changed worksheet
        /// columns. A single interval is applied directly. Several intervals are first filled into
        /// an IntervalBitmap, and ApplyTotalsRowValues then runs once per interval of that bitmap.
        /// </summary>
        internal void SyncTotalsRow(IntervalArray<byte> arrayColumnChange)
        {
            int intervalCount = arrayColumnChange._elementCount;
            int row = _rangeRef.Row2;
            if (intervalCount == 1)
            {
                this.ApplyTotalsRowValues(arrayColumnChange._startIndexes[0], arrayColumnChange._endIndexes[0], row);
            }
            else
            {
                var bitmap = new IntervalBitmap();
                for (int i = 0; i < intervalCount; i++)
                {
                    bitmap.Fill(arrayColumnChange._startIndexes[i], arrayColumnChange._endIndexes[i] - arrayColumnChange._startIndexes[i] + 1);
                }
                var startIndexs = bitmap._startIndexes;
                var endIndexs = bitmap._endIndexes;
                intervalCount = bitmap._elementCount;
                for (int i = 0; i < intervalCount; i++)
                {
                    this.ApplyTotalsRowValues(startIndexs[i], endIndexs[i], row);
                }
            }
        }
    }
}
