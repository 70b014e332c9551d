/*
 * Provides a slicer cache bound to one table column. It turns the column's distinct values into
 * slicer items, turns the items the user selects into a multi-value filter on that column, and
 * turns the column's active filter back into item selections. Item data is built lazily: any
 * member that needs items calls UpdateCacheData while _dataCached is false. That call fills
 * _cacheData, syncs the selection from the active filter, and registers the column's data rows
 * with the dependency tree. Edits to those rows come back through the IExpressionRangeContainer
 * SetDirty callbacks into SetDirtyCore, which stops tracking and drops every cached item so the
 * next read rebuilds them. Import and LoadAfterImport bind the cache to its table by id, and
 * ExportExtensionData writes the same extension attributes back out.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.IO.Packaging;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>
    /// Shows the source name in brackets followed by the cache name.
    /// </summary>
    [DebuggerDisplay("[{SourceName,nq}]{Name,nq}")]
    internal sealed class TabularSlicerCache : SlicerCache, ISlicerCache, ITrackingCellData, IExpressionRangeContainer
    {
        /// <summary>
        /// Extension URI for the element that carries table id, column, sort and cross-filter
        /// settings; Import matches it case-insensitively and ExportExtensionData always writes it.
        /// </summary>
        internal const string TABLE_SLICER_CACHE = "{2F2917AC-EB37-4324-AD4E-5DD8C200BD13}";
        /// <summary>
        /// Extension URI whose slicerCacheHideItemsWithNoData child means HideButtonsWithNoData; it
        /// is written only for that cross-filter mode.
        /// </summary>
        internal const string TABLE_SLICER_CACHE_HIDEITEMSWITHNODATA = "{470722E0-AACD-4C17-9CDC-17EF765DBC7E}";

        /// <summary>
        /// UpdateCacheData registers the dependency with these flags and StopTracking rebuilds the
        /// node with them to remove it, so both must use the same set.
        /// </summary>
        const PrecedentFlags PRECEDENT_FLAGS = PrecedentFlags.Address | PrecedentFlags.UpdateUI | PrecedentFlags.AutoFilter;

        /// <summary>
        /// Owning table. It is null after DeleteCore and before LoadAfterImport or ReattachToTable,
        /// and most members dereference it without a check.
        /// </summary>
        internal Table _table;
        /// <summary>
        /// Table id read on import and resolved in LoadAfterImport; export falls back to it when no
        /// table is attached.
        /// </summary>
        internal uint _tableId;
        /// <summary>
        /// Stable column id, not a position: GetColumnIndexInternal converts it to the current
        /// index on each use, so column moves keep the binding.
        /// </summary>
        internal uint _tableColumnId;

        /// <summary>
        /// Distinct values of the column with per-item selection and has-data flags; valid only
        /// while _dataCached is true and reset to default when dirtied.
        /// </summary>
        private FilterData _cacheData;
        /// <summary>
        /// Kept separately from the auto-filter check in RequireManualUpdate so an explicit manual
        /// setting survives while an auto filter exists.
        /// </summary>
        private bool _requireManualUpdate;
        /// <summary>
        /// Item wrappers indexed by cache position, created on demand by GetSlicerItem(int) and
        /// cleared together with the data.
        /// </summary>
        private TabularSlicerCacheItem[] _slicerItems;
        /// <summary>
        /// Built once by VisibleSlicerItems and reused until SetDirtyCore or ClearSortedItems
        /// clears it.
        /// </summary>
        private MultipleSlicerItems _multipleSlicerItems;

        private bool _dataCached;
        /// <summary>
        /// Range and expression-range index registered with the dependency tree; a null Worksheet
        /// means nothing is being tracked.
        /// </summary>
        private CellBasedPrecedentNode _cellBasedPrecedentNode;

        /// <summary>
        /// Leaves the cache unbound; Init, LoadAfterImport or ReattachToTable attach the table
        /// later.
        /// </summary>
        internal TabularSlicerCache(SlicerCaches slicerCaches) : base(slicerCaches)
        {
        }

        internal TabularSlicerCache(SlicerCaches slicerCaches, Table table, uint tableColumnId, string name)
            : base(slicerCaches)
        {
            // Init also adds this cache to the table's own slicer-cache list.
            Init(table, tableColumnId, name);
        }

        private void Init(Table table, uint tableColumnId, string name)
        {
            this._table = table;
            // Without an auto filter there is no filter data to list, so the cache starts in
            // manual-update mode.
            this._requireManualUpdate = table._autoFilter == null;
            this._tableColumnId = tableColumnId;
            // With a collection present the name passes through GenerateSlicerCacheName, which may
            // change it; otherwise it is used as given.
            this.Name = _slicerCaches == null ? name : _slicerCaches.GenerateSlicerCacheName(name);
            table.AddSlicerCache(this);
        }

        internal void ReattachToTable(Workbook workbook)
        {
            // Only a detached cache with a remembered table name is rebound; DeleteCore stores
            // that name in _sourceName.
            if (_table == null && !string.IsNullOrEmpty(_sourceName))
            {
                var table = workbook.GetTable(this._sourceName);
                if (table != null)
                {
                    // Clearing the stored name makes SourceName read the column header again;
                    // _tableColumnId is kept, so the named table must have a column with that id.
                    _sourceName = null;
                    _table = table;
                    table.AddSlicerCache(this);
                }
            }
        }

        private protected override bool IsAvailable() => _table != null;

        internal override Table ListObject => _table;

        /// <summary>
        /// Returns a clone of the column's active filter, or null when the table has no auto filter
        /// or the column has no active filter. RestoreUndoState reads null as "no filter".
        /// </summary>
        public override object SaveUndoState()
        {
            var table = _table;
            var index = table.GetColumnIndexInternal(_tableColumnId);
            var autoFilter = table._autoFilter;
            var ret = autoFilter?[index].ActiveFilter?.Clone();
            return ret;
        }

        public override void RestoreUndoState(object state)
        {
            var table = _table;
            var autoFilter = table._autoFilter;
            var tableColumn = table.GetColumnIndexInternal(_tableColumnId);
            var filter = (Filter)state;
            // A null state means the column was unfiltered, so an active filter (ActiveFilterIndex
            // >= 0) is cleared and nothing happens otherwise.
            if (filter == null)
            {
                if (autoFilter != null)
                {
                    var filterState = autoFilter[tableColumn].ActiveFilterIndex;
                    if (filterState >= 0)
                        autoFilter[tableColumn].Clear(autoFilter.BinarySearchAutoFilterColumn(tableColumn), true);
                }
            }
            else
            {
                // The table may have lost its auto filter since the state was saved, so one is
                // created before the filter is put back.
                if (autoFilter == null)
                    autoFilter = table.CreateAutoFilter(table.Worksheet);

                autoFilter.AddFilter(tableColumn, filter, true, true, false, false);
            }
        }

        private protected override SlicerCache CreateInstance(SlicerCaches slicerCaches) => new TabularSlicerCache(slicerCaches);

        /// <summary>
        /// Clones onto another table only when that table has a column with the same id; otherwise
        /// returns null. The clone is added to the target workbook's collection when there is one.
        /// </summary>
        internal TabularSlicerCache Clone(Table targetTable)
        {
            var worksheet = targetTable.Worksheet;
            var sc = worksheet == null ? null : worksheet._workbook.SlicerCaches;

            var tableColumns = targetTable._tableColumns;
            for (int ii = 0, jj = targetTable.ColumnCount; ii < jj; ii++)
            {
                if (tableColumns[ii]._id == _tableColumnId)
                {
                    var ret = (TabularSlicerCache)base.Clone(worksheet, false);
                    // Init may rename the clone through GenerateSlicerCacheName if ret has a
                    // collection, so the name can differ from the source's.
                    ret.Init(targetTable, _tableColumnId, this._name);
                    // Init recomputes the flag from the target table's auto filter, so the
                    // source's setting is copied afterwards to keep it.
                    ret._requireManualUpdate = this._requireManualUpdate;

                    if (sc != null)
                        sc.Add(ret, true);

                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// With an _illusionTable, an existing cache of the same name on it is reused or a clone is
        /// made there. Otherwise the table is looked up by name in the target workbook and cloned
        /// into it only when cloneRelatedObjects is set; if it is still missing the result is null.
        /// With no target worksheet the cache itself is returned.
        /// </summary>
        internal override SlicerCache Clone(Worksheet targetWorksheet, bool cloneRelatedObjects)
        {
            var table = this._table._illusionTable;
            if (table == null)
            {
                if (targetWorksheet != null)
                {
                    table = targetWorksheet._workbook.GetTable(this._table.Name);
                    if (table == null)
                    {
                        if (cloneRelatedObjects)
                        {
                            table = this._table.Clone(targetWorksheet, false, false, true);
                            table.Name = this._table.Name;
                            targetWorksheet.Tables.AddTable(table, Worksheet.CopyType.General);
                        }
                        else
                            return null;
                    }
                    return this.Clone(table);
                }
                return this;
            }
            var ret = table.FindSlicerCache(this._name);
            return ret ?? this.Clone(table);
        }

        /// <summary>
        /// Moves only onto an _illusionTable that lives in the given workbook, and prefers that
        /// workbook's cache of the same name; in every other case the cache itself is returned.
        /// </summary>
        internal override SlicerCache Retarget(Workbook workbook)
        {
            var table = this._table._illusionTable;
            if (table != null && table.Worksheet._workbook == workbook)
            {
                var slicerCache = workbook._slicerCaches?[this._name];
                return slicerCache ?? this.Clone(table);
            }
            return this;
        }

        /// <summary>
        /// Inclusive range check on the column's current index: a column at index 2 belongs to the
        /// range 1..3 and to 2..2, but not to 3..5.
        /// </summary>
        internal bool IsBelong(int tableColumn1, int tableColumn2)
        {
            var tableColumnId = this._table.GetColumnIndexInternal(_tableColumnId);
            return tableColumn1 <= tableColumnId && tableColumnId <= tableColumn2;
        }

        internal bool IsMatched(uint columnId) => columnId == _tableColumnId;

        /// <summary>
        /// While true, ApplyFiltering returns at once and the select-all paths skip ShowAllData;
        /// TerminateBatching(true) applies the accumulated selection once.
        /// </summary>
        public bool Batching { get; set; }

        bool ISlicerCache.List => true;

        ITable ISlicerCache.ListObject => _table;

        /// <summary>
        /// Marks every item selected so the cached selection matches the cleared filter, then
        /// clears the column filter through the AutoFilter property.
        /// </summary>
        public override void ClearAllFilters()
        {
            ref var cacheData = ref this.GetFilterData();
            var itemCount = cacheData._primitiveItems._size;
            var items = cacheData._primitiveItems._innerArray;
            for (var ii = 0; ii < itemCount; ii++)
                items[ii]._isSelected = true;

            this._table.AutoFilter.Clear(this._table.GetColumnIndexInternal(_tableColumnId), true, true, true);
        }

        public override bool FilterCleared
        {
            get
            {
                var table = this._table;
                var autoFilter = table._autoFilter;
                // True when there is no auto filter or the column hides no rows.
                return autoFilter == null || !autoFilter[table.GetColumnIndexInternal(_tableColumnId)].ContainsFilteredOut();
            }
        }

        /// <summary>
        /// Linear search, case-insensitive in the current culture; the first match in cache order
        /// wins and null means no match.
        /// </summary>
        private protected override ISlicerItem GetSlicerItem(string name)
        {
            if (!_dataCached)
                UpdateCacheData();

            var itemCount = this.SlicerItemCount;
            for (var ii = 0; ii < itemCount; ii++)
            {
                var item = this.GetSlicerItem(ii);
                if (item.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Lists only items whose _isSelected is true, in display order, and caches the result
        /// until the data or sort order is reset.
        /// </summary>
        public override ISlicerItems VisibleSlicerItems
        {
            get
            {
                var items = new DynamicArray<ISlicerItem>(0);
                if (!_dataCached)
                    UpdateCacheData();
                if (_multipleSlicerItems == null)
                {
                    var valueItems = _cacheData._primitiveItems._innerArray;
                    var valueItemCount = _cacheData._primitiveItems.Length;
                    int[] indexes;
                    bool useIndexes;
                    // None uses the sorted order only when SortedIndexes exists, while the two
                    // data-aware modes always use it; any other mode, such as ShowItemsWithNoData,
                    // keeps cache order.
                    switch (this._crossFilter)
                    {
                        case SlicerCrossFilterType.None:
                            indexes = this.SortedIndexes;
                            useIndexes = indexes != null;
                            break;
                        case SlicerCrossFilterType.HideButtonsWithNoData:
                        case SlicerCrossFilterType.ShowItemsWithDataAtTop:
                            indexes = this.SortedIndexes;
                            useIndexes = true;
                            break;
                        default:
                            indexes = null;
                            useIndexes = false;
                            break;
                    }

                    // indexes maps display position to cache index, so indexes {2,0,1} puts cache
                    // item 2 first.
                    if (useIndexes)
                    {
                        for (var ii = 0; ii < valueItemCount; ii++)
                        {
                            var index = indexes[ii];
                            if (valueItems[index]._isSelected)
                                items.Add(new TabularSlicerCacheItem(this, index));
                        }
                    }
                    else
                    {
                        for (var ii = 0; ii < valueItemCount; ii++)
                        {
                            if (valueItems[ii]._isSelected)
                                items.Add(new TabularSlicerCacheItem(this, ii));
                        }
                    }

                    this._multipleSlicerItems = new MultipleSlicerItems(items.ToArray());
                }

                return this._multipleSlicerItems;
            }
        }

        /// <summary>
        /// In manual-update mode _cacheData is left as it is but the cache is still marked built,
        /// so callers do not retry on every access.
        /// </summary>
        private void UpdateCacheData()
        {
            if (!this.RequireManualUpdate)
            {
                var table = this._table;
                var autoFilter = table._autoFilter;
                // Dates are split into year, quarter and month groups so date values can be
                // grouped in the item list.
                const FilterDataOptions FILTER_DATA_OPTIONS = FilterDataOptions.SeparateDatesByYear | FilterDataOptions.SeparateDatesByQuarter | FilterDataOptions.SeparateDatesByMonth;
                _cacheData = autoFilter[table.GetColumnIndexInternal(_tableColumnId)].GetFilterData(FILTER_DATA_OPTIONS, int.MaxValue);
                // Selection is synced right after the new data arrives so _isSelected reflects the
                // filter that is currently active.
                UpdateSelectedState();

                var worksheet = table.Worksheet;
                // Absolute worksheet column equals the column's index within the table plus the
                // table's first column; for example, index 1 in a table starting at column 3 gives
                // column 4.
                var column = table.GetColumnIndexInternal(_tableColumnId) + table._rangeRef.Column;
                int nextIndex = this.ExpressionRangeIndex;
                // The node keeps the same range and index that are registered with the dependency
                // tree, so StopTracking can remove exactly that dependency.
                _cellBasedPrecedentNode.Set(worksheet, table.DataRow, column, table.DataRow2, column, -1, PRECEDENT_FLAGS);
                _cellBasedPrecedentNode.NextIndex = nextIndex;
                // Any change in the column's data rows now calls back into the
                // IExpressionRangeContainer SetDirty members.
                worksheet._dependencyTree.AddSolidDependency(table.DataRow, column, table.DataRow2, column, PRECEDENT_FLAGS, nextIndex);
            }
            _dataCached = true;
        }

        /// <summary>
        /// Rebuilds a node with the stored range and the same flags, removes its dependencies,
        /// clears the expression at the stored index, and then marks the node untracked, so a
        /// second call does nothing.
        /// </summary>
        public void StopTracking()
        {
            var worksheet = this._cellBasedPrecedentNode.Worksheet;
            if (worksheet != null)
            {
                CellBasedPrecedentNode cellBasedPrecedentNode = default(CellBasedPrecedentNode);
                cellBasedPrecedentNode.Set(worksheet, _cellBasedPrecedentNode.Row, _cellBasedPrecedentNode.Column, _cellBasedPrecedentNode.Row2, _cellBasedPrecedentNode.Column2, _cellBasedPrecedentNode.RowIndex, PRECEDENT_FLAGS);
                int nextIndex = _cellBasedPrecedentNode.NextIndex;
                worksheet._dependencyTree.RemoveDependencies(nextIndex, ref cellBasedPrecedentNode);
                worksheet._workbookSet._calcEngine._expressionRanges[nextIndex].Expression = null;
                _cellBasedPrecedentNode.Worksheet = null;
            }
        }

        /// <summary>
        /// Header changes keep the cached items. Data, clear, delete and slicer changes stop
        /// tracking and drop all cached items, but only when data was built.
        /// </summary>
        private protected override bool SetDirtyCore(SlicerCache.ChangeReasons reason)
        {
            var ret = base.SetDirtyCore(reason);

            switch (reason)
            {
                case ChangeReasons.Header:
                    break;

                case ChangeReasons.Data:
                case ChangeReasons.ClearAllItems:
                case ChangeReasons.Delete:
                case ChangeReasons.Slicer:
                    if (_dataCached)
                    {
                        var table = this._table;
                        var worksheet = table.Worksheet;
                        var column = table.GetColumnIndexInternal(_tableColumnId) + table._rangeRef.Column;
                        var calcEngine = worksheet._workbookSet._calcEngine;
                        // While the calc engine prevents changes to its expression-range
                        // structure, stopping is queued on the engine instead of done here.
                        if (calcEngine.IsPreventChangingExpressionRangeStructure)
                            calcEngine.QueueStopTrackingCellData(this);
                        else
                            this.StopTracking();

                        _slicerItems = null;
                        _multipleSlicerItems = null;
                        _cacheData = default(FilterData);
                        _dataCached = false;
                        // Reports a change so the caller knows cached content was discarded.
                        ret = true;
                    }
                    // On delete the expression-range index is reset to 0 whether or not data was
                    // cached.
                    if (reason == ChangeReasons.Delete)
                        ExpressionRangeIndex = 0;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Reports true when the base sort cache or either item cache held anything, then clears
        /// both item caches, since their order depends on the sort.
        /// </summary>
        private protected override bool ClearSortedItems()
        {
            var ret = base.ClearSortedItems() || _slicerItems != null || _multipleSlicerItems != null;
            _slicerItems = null;
            _multipleSlicerItems = null;
            return ret;
        }

        /// <summary>
        /// Builds the display order as cache indexes. None and ShowItemsWithNoData keep cache
        /// order. The other modes put items with data first and items without data after them, each
        /// group keeping cache order.
        /// </summary>
        private protected override int[] GenerateDataSortedIndexes()
        {
            if (!_dataCached)
                UpdateCacheData();

            int itemCount = _cacheData._primitiveItems._size;
            var oldIndexes = _cacheData._primitiveItems._innerArray;
            int[] ret = new int[itemCount];
            int jj = 0, kk = 0;
            int notBlankCount;

            if (this._crossFilter == SlicerCrossFilterType.None || this._crossFilter == SlicerCrossFilterType.ShowItemsWithNoData)
            {
                for (; kk < itemCount; kk++)
                    ret[kk] = kk;

                notBlankCount = itemCount;
            }
            else
            {
                // For hasData [T,F,T,F] this loop copies index 0 and stops at jj=1. The next loop
                // adds 2, giving notBlankCount 2, and the last loop adds 1 and 3, so ret becomes
                // {0,2,1,3}.
                while (jj < itemCount && oldIndexes[jj]._hasData)
                    ret[kk++] = jj++;

                // notBlankCount counts items with data, not values that are non-blank.
                notBlankCount = jj;

                if (jj < itemCount)
                {
                    for (var ii = jj + 1; ii < itemCount; ii++)
                    {
                        if (oldIndexes[ii]._hasData)
                            ret[kk++] = ii;
                    }
                    notBlankCount = kk;

                    for (; jj < itemCount; jj++)
                    {
                        if (!oldIndexes[jj]._hasData)
                            ret[kk++] = jj;
                    }
                }
            }

            // Descending reverses the order but leaves a blank value in last place; a blank can
            // only be the last cache item.
            if (this._sortOrder == SlicerSort.Descending && itemCount != 0)
            {
                // Each group is reversed separately, and the blank is kept out of whichever group
                // it belongs to. With hasData [T,T,F,F] and a blank last item, ret {0,1,2,3}
                // becomes {1,0,2,3}.
                if (notBlankCount != itemCount && (this._crossFilter == SlicerCrossFilterType.ShowItemsWithDataAtTop || this._crossFilter == SlicerCrossFilterType.HideButtonsWithNoData))
                {
                    var hasBlankValue = oldIndexes[itemCount - 1].Value._valueType == ValueType.Blank;
                    if (notBlankCount != 0)
                        Array.Reverse(ret, 0, hasBlankValue && oldIndexes[itemCount - 1]._hasData ? notBlankCount - 1 : notBlankCount);

                    Array.Reverse(ret, notBlankCount, (hasBlankValue && !oldIndexes[itemCount - 1]._hasData ? itemCount - 1 : itemCount) - notBlankCount);
                }
                else if (oldIndexes[itemCount - 1].Value._valueType == ValueType.Blank)
                    Array.Reverse(ret, 0, itemCount - 1);
                else
                    Array.Reverse(ret);
            }

            return ret;
        }

        /// <summary>
        /// Keeps the table name in _sourceName so SourceName still answers and ReattachToTable can
        /// rebind later. The Delete reason is raised before detaching because SetDirtyCore reads
        /// _table.
        /// </summary>
        private protected override void DeleteCore()
        {
            if (this._table != null)
            {
                this._sourceName = this._table.Name;
                this.SetDirty(ChangeReasons.Delete, true);
                this._table.RemoveSlicerCache(this);
                this._table = null;
                this.ExpressionRangeIndex = 0;
            }
        }

        public override bool List => this._table != null;

        /// <summary>
        /// Number of distinct values, building the cache first if needed.
        /// </summary>
        protected internal override int SlicerItemCount
        {
            get
            {
                if (!this._dataCached)
                    this.UpdateCacheData();

                return _cacheData._primitiveItems._size;
            }
        }

        protected internal override int SlicerVisibleItemCount
        {
            get
            {
                if (!this._dataCached)
                    this.UpdateCacheData();

                // Counts items that have data, not items that are selected.
                return this._cacheData._hasDataItemCount;
            }
        }

        /// <summary>
        /// Returns by reference so callers change _isSelected directly in the cache's own item
        /// array.
        /// </summary>
        internal ref FilterData GetFilterData()
        {
            if (!this._dataCached)
                this.UpdateCacheData();

            return ref this._cacheData;
        }

        /// <summary>
        /// start and end are inclusive display positions that MapItemIndex converts to cache
        /// indexes. reverse toggles each item and then filters, while the other path adds items to
        /// the selection.
        /// </summary>
        public override void Select(int start, int end, bool reverse)
        {
            ref var cacheData = ref this.GetFilterData();
            var valueItemCount = cacheData._primitiveItems._size;
            var valueItems = cacheData._primitiveItems._innerArray;

            if (reverse)
            {
                for (var ii = start; ii <= end; ii++)
                {
                    var index = this.MapItemIndex(ii);
                    valueItems[index]._isSelected = !valueItems[index]._isSelected;
                }
                this.ApplyFiltering();
            }
            else
            {
                for (var ii = start; ii <= end; ii++)
                    valueItems[this.MapItemIndex(ii)]._isSelected = true;

                // A range covering every position, such as 0..4 with five items, shows all data
                // instead of building a filter that would match everything.
                if (start == 0 && end == valueItemCount - 1)
                {
                    if (!this.Batching)
                        this._table._autoFilter?.ShowAllData(true);
                }
                else
                {
                    this.ApplyFiltering();
                }
            }
        }

        /// <summary>
        /// Replaces the selection with the given display positions. An empty array reaches
        /// ClearAllFilters through ApplyFiltering, which selects everything again.
        /// </summary>
        public override void Select(params int[] indexes)
        {
            ref var cacheData = ref this.GetFilterData();
            var valueItemCount = cacheData._primitiveItems._size;
            var valueItems = cacheData._primitiveItems._innerArray;
            for (var ii = 0; ii < valueItemCount; ii++)
                valueItems[ii]._isSelected = false;

            if (indexes != null)
            {
                for (var ii = 0; ii < indexes.Length; ii++)
                    valueItems[this.MapItemIndex(indexes[ii])]._isSelected = true;

                this.ApplyFiltering();
            }
            else
            {
                // A null array leaves every item deselected in the cache and, unless batching,
                // calls ShowAllData instead of building a filter.
                if (!this.Batching)
                    this._table._autoFilter?.ShowAllData(true);
            }
        }

        public override void InitializeBatching()
        {
            Batching = true;
        }

        public override void TerminateBatching(bool applyFilter)
        {
            Batching = false;
            if (applyFilter)
                this.ApplyFiltering();
        }

        /// <summary>
        /// Reads _cacheData without loading it, so it depends on the item data already having been
        /// built by GetFilterData.
        /// </summary>
        internal void ApplyFiltering()
        {
            if (Batching) return;

            var itemCount = this._cacheData._primitiveItems._size;
            if (itemCount != 0)
            {
                // check if all selected or none selected.
                var items = this._cacheData._primitiveItems._innerArray;
                var ii = 0;
                // Skips to the first selected item; allSelected starts true only when item 0 is
                // selected, and any unselected item met later sets it false.
                for (; ii != itemCount && !items[ii]._isSelected; ii++) { }
                var allSelected = ii == 0;

                // When nothing is selected the loop reaches itemCount and control falls to
                // ClearAllFilters, so an empty selection becomes "all selected".
                if (ii != itemCount)
                {
                    var filter = new MultiValuesFilter();

                    do
                    {
                        if (items[ii]._isSelected)
                        {
                            // Blank values become the filter's blank flag, date-times become date
                            // group items, and every other value is matched by its display text;
                            // UpdateSelectedState reads them back the same way.
                            switch (items[ii].Value._valueType)
                            {
                                case ValueType.Blank:
                                    filter._filterByBlank = true;
                                    break;
                                case ValueType.DateTime:
                                    var dateGroupItem = CreateDateGroupItem(ref items[ii]);
                                    filter.Add(dateGroupItem);
                                    break;
                                default:
                                    filter.Add(items[ii].Text);
                                    break;
                            }
                        }
                        else
                        {
                            allSelected = false;
                        }
                    }
                    while (++ii != itemCount);

                    // With [selected, unselected, selected] the filter holds items 0 and 2 and is
                    // applied; if every item is selected the filter is dropped and ClearAllFilters
                    // runs.
                    if (!allSelected)
                    {
                        this._table.AutoFilter.AddFilter(this._table.GetColumnIndexInternal(_tableColumnId), filter, true, true, false, true);
                        return;
                    }
                }
            }
            this.ClearAllFilters();
        }

        /// <summary>
        /// A value whose time part is zero ticks is grouped by day with zero time fields; any other
        /// value is grouped to the second, so fractions of a second are lost. ApplyFiltering and
        /// UpdateSelectedState must build the same keys for the round trip to match.
        /// </summary>
        private DateGroupItem CreateDateGroupItem(ref FilterData.PrimitiveItem item)
        {
            var dt = item.Value.DateTime;
            if (dt.TimeOfDay.Ticks != 0)
            {
                return new DateGroupItem(DateTimeGrouping.Second, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
            }
            else
            {
                return new DateGroupItem(DateTimeGrouping.Day, dt.Year, dt.Month, dt.Day, 0, 0, 0);
            }
        }

        /// <summary>
        /// Reverses ApplyFiltering by deriving each item's _isSelected from the column's active
        /// filter: no filter selects all, and a multi-value filter selects the items it contains.
        /// </summary>
        private void UpdateSelectedState()
        {
            var itemCount = this._cacheData._primitiveItems._size;
            if (itemCount != 0)
            {
                var table = this._table;
                Filter filter;
                FilterData.PrimitiveItem[] filterItems;
                if (table._autoFilter != null)
                {
                    var autoFilterColumn = table._autoFilter[this._table.GetColumnIndexInternal(_tableColumnId)];
                    filter = autoFilterColumn.ActiveFilter;
                }
                else
                {
                    filter = null;
                }

                filterItems = this._cacheData._primitiveItems._innerArray;
                int ii;
                if (filter != null)
                {
                    var multiValuesFilter = filter as MultiValuesFilter;
                    if (multiValuesFilter != null)
                    {
                        for (ii = 0; ii != itemCount; ii++)
                        {
                            ref var filterItem = ref filterItems[ii];
                            switch (filterItem.Value._valueType)
                            {
                                case ValueType.Blank:
                                    filterItem._isSelected = multiValuesFilter._filterByBlank;
                                    break;
                                case ValueType.DateTime:
                                    filterItem._isSelected = multiValuesFilter.Contains(CreateDateGroupItem(ref filterItem));
                                    break;
                                default:
                                    filterItem._isSelected = multiValuesFilter.Contains(filterItem.Text);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // check text equals
                        var customFilter = filter as CustomFilter;
                        // The only custom filter understood is an Or filter whose first criterion
                        // is a string of one space: Equal selects only blank items and NotEqual
                        // selects only non-blank ones.
                        if (customFilter != null)
                        {
                            if (!customFilter.And)
                            {
                                var criterial = customFilter.Criteria1;
                                if (criterial._criteria.Value._valueType == ValueType.String && criterial._criteria.Value._text == " ")
                                {
                                    switch (customFilter.Criteria1._criteria.Operator)
                                    {
                                        case CriteriaOperatorType.Equal:
                                            for (ii = 0; ii != itemCount; ii++)
                                            {
                                                ref var filterItem = ref filterItems[ii];
                                                filterItem._isSelected = filterItem.Value._valueType == ValueType.Blank;
                                            }
                                            return;

                                        case CriteriaOperatorType.NotEqual:
                                            for (ii = 0; ii != itemCount; ii++)
                                            {
                                                ref var filterItem = ref filterItems[ii];
                                                filterItem._isSelected = filterItem.Value._valueType != ValueType.Blank;
                                            }
                                            return;

                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        // unknown filter
                        for (ii = 0; ii != itemCount; ii++)
                            filterItems[ii]._isSelected = false;
                    }
                }
                else
                {
                    for (ii = 0; ii != itemCount; ii++)
                        filterItems[ii]._isSelected = true;
                }
            }
        }

        /// <summary>
        /// When data is not built yet, nothing needs syncing, because UpdateCacheData runs
        /// UpdateSelectedState anyway.
        /// </summary>
        internal void SynchronizeSelectedState()
        {
            if (this._dataCached)
                this.UpdateSelectedState();
        }

        /// <summary>
        /// Creates the wrapper array, sized to the item count, on first use and reuses one wrapper
        /// per cache index after that; index is not range-checked here.
        /// </summary>
        private protected override ISlicerItem GetSlicerItem(int index)
        {
            if (!_dataCached)
                UpdateCacheData();

            TabularSlicerCacheItem ret;
            var items = this._slicerItems;
            if (items == null)
            {
                items = new TabularSlicerCacheItem[this.SlicerItemCount];
                this._slicerItems = items;
            }
            else
            {
                ret = items[index];
                if (ret != null)
                    return ret;
            }
            ret = new TabularSlicerCacheItem(this, index);
            return items[index] = ret;
        }

        /// <summary>
        /// Returns the current header of the bound column, or the name stored by DeleteCore or
        /// Import when detached.
        /// </summary>
        public override string SourceName
        {
            get
            {
                var table = this._table;
                if (table != null)
                {
                    var index = table.GetColumnIndexInternal(this._tableColumnId);
                    return table._tableColumns[index]._name;
                }
                return this._sourceName;
            }
        }

        internal Table Table => this._table;

        /// <summary>
        /// Also true whenever the table has no auto filter, so clearing the flag alone cannot end
        /// manual mode.
        /// </summary>
        internal override bool RequireManualUpdate
        {
            get
            {
                return this._requireManualUpdate || this._table._autoFilter == null;
            }

            set
            {
                if (this.RequireManualUpdate != value)
                {
                    // Setting true only sets the flag; setting false goes through
                    // EnableAutoUpdate, which creates the missing pieces.
                    if (value)
                        this._requireManualUpdate = value;
                    else
                        this.EnableAutoUpdate();
                }
            }
        }

        /// <summary>
        /// Calls ToggleHeaders when the table's headers are hidden, creates an auto filter if
        /// needed and refreshes the table's first row, then rebuilds or refreshes this cache.
        /// </summary>
        internal void EnableAutoUpdate()
        {
            this._requireManualUpdate = false;
            var table = this._table;

            if (!table.ShowHeaders)
            {
                AdjustExpressionData adjustData;
                adjustData = new AdjustExpressionData();
                table.ToggleHeaders(false, ref adjustData);
            }

            if (table._autoFilter == null)
            {
                table.CreateAutoFilter(table.Worksheet);

                var range = table._rangeRef;
                table.Worksheet.NotifyUIManager(range.Row, range.Column, range.Row, range.Column2, ActionCategory.General, true, false);
            }

            if (this._dataCached)
                this.SetDirty(ChangeReasons.Data, true);
            else
                this.NotifyUI();

            // Other caches on the same table are switched too. The flag here is already cleared,
            // so their calls back into this cache find nothing to change and the recursion ends.
            var itemCount = table._slicerCaches._size;
            if (itemCount > 1)
            {
                var items = table._slicerCaches._innerArray;
                for (var ii = 0; ii != itemCount; ii++)
                {
                    var item = items[ii];
                    if (item != this)
                        item.RequireManualUpdate = false;
                }
            }
        }

        /// <summary>
        /// Calls ToggleHeaders on the table with fresh adjust data.
        /// </summary>
        internal override void DisableFiltering()
        {
            AdjustExpressionData adjustData;
            adjustData = new AdjustExpressionData();
            this._table.ToggleHeaders(false, ref adjustData);
        }

        #region from import

        /// <summary>
        /// Reads name and sourceName from the root element, then scans only extLst children and
        /// skips every other child element. In the table extension, _customListSort defaults to
        /// true and is then read from attributes.
        /// </summary>
        internal void Import(PackagePart packagePart, ImportContext context, Workbook workbook)
        {
            using (var reader = PackagePartReaderBase.GetReader(packagePart, true, false))
            {
                var isEmpty = reader.IsEmptyElement;
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        var localName = reader.LocalName;
                        switch (localName)
                        {
                            case "name":
                                this.Name = reader.Value;
                                break;
                            case "sourceName":
                                this._sourceName = reader.Value;
                                break;
                            default:
                                break;
                        }
                    }
                    while (reader.MoveToNextAttribute());
                }

                if (!isEmpty)
                {
                    // The loop stops at the first node that is not an element, such as the
                    // parent's end tag.
                    while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                    {
                        var localName = reader.LocalName;
                        if (string.Equals("extLst", localName))
                        {
                            if (!reader.IsEmptyElement)
                            {
                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                {
                                    var uri = reader.GetAttribute("uri");
                                    if (string.Equals(uri, TABLE_SLICER_CACHE, StringComparison.OrdinalIgnoreCase))
                                    {
                                        this._customListSort = true;

                                        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                        {
                                            isEmpty = reader.IsEmptyElement;

                                            reader.MoveToFirstAttribute();
                                            do
                                            {
                                                var localName3 = reader.LocalName;
                                                switch (localName3)
                                                {
                                                    case "tableId":
                                                    case "pivotCacheId":
                                                        // Both attribute names feed the same id, which
                                                        // LoadAfterImport resolves to a table; uint.Parse
                                                        // throws on text that is not a number.
                                                        this._tableId = uint.Parse(reader.Value);
                                                        break;
                                                    case "column":
                                                        this._tableColumnId = uint.Parse(reader.Value);
                                                        // A column id identifies the source, so an imported
                                                        // sourceName is dropped.
                                                        this._sourceName = null;
                                                        break;
                                                    case "sortOrder":
                                                        // Any value other than "descending" means ascending.
                                                        this._sortOrder = string.Equals("descending", reader.Value) ? SlicerSort.Descending : SlicerSort.Ascending;
                                                        break;
                                                    case "customListSort":
                                                        this._customListSort = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                                        break;
                                                    case "crossFilter":
                                                        // Only "none" and "showItemsWithNoData" are
                                                        // recognized; other values leave the current
                                                        // cross-filter mode unchanged.
                                                        switch (reader.Value)
                                                        {
                                                            case "none":
                                                                this._crossFilter = SlicerCrossFilterType.None;
                                                                break;
                                                            case "showItemsWithNoData":
                                                                this._crossFilter = SlicerCrossFilterType.ShowItemsWithNoData;
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        break;

                                                    default:
                                                        break;
                                                }
                                            }
                                            while (reader.MoveToNextAttribute());

                                            if (!isEmpty)
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                    }
                                    else if (string.Equals(uri, TABLE_SLICER_CACHE_HIDEITEMSWITHNODATA, StringComparison.OrdinalIgnoreCase))
                                    {
                                        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                        {
                                            isEmpty = reader.IsEmptyElement;

                                            var localName2 = reader.LocalName;
                                            if (string.Equals("slicerCacheHideItemsWithNoData", localName2))
                                            {
                                                this._crossFilter = SlicerCrossFilterType.HideButtonsWithNoData;
                                            }

                                            if (!isEmpty)
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                    }
                                }
                            }
                        }
                        else
                            OpenXmlHelper.IgnoreReadingElement(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Binds to the table with the imported id and reports false when no such table exists.
        /// Unlike Init, the imported name is kept as read.
        /// </summary>
        internal override bool LoadAfterImport(Workbook workbook)
        {
            var table = workbook.GetTable(_tableId);
            if (table == null)
                return false;

            _table = table;
            _requireManualUpdate = table._autoFilter == null;
            table.AddSlicerCache(this);
            return true;
        }

        #endregion

        #region from export

        /// <summary>
        /// Always writes the table extension, using the live table id when attached and the
        /// imported one otherwise. sortOrder is written only for descending and customListSort only
        /// when false, matching Import's defaults.
        /// </summary>
        internal override void ExportExtensionData(XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("x", "ext", null);
            writer.WriteAttributeString("uri", TABLE_SLICER_CACHE);
            writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");

            writer.WriteStartElement("x15", "tableSlicerCache", null);

            var invariant = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteAttributeString("tableId", (_table != null ? _table._id : _tableId).ToString(invariant));
            writer.WriteAttributeString("column", _tableColumnId.ToString(invariant));
            if (this._sortOrder == SlicerSort.Descending)
                writer.WriteAttributeString("sortOrder", "descending");

            if (!this._customListSort)
                writer.WriteAttributeString("customListSort", "0");

            // ShowItemsWithDataAtTop writes no crossFilter attribute, and HideButtonsWithNoData is
            // written as the separate extension below.
            switch (_crossFilter)
            {
                case SlicerCrossFilterType.None:
                    writer.WriteAttributeString("crossFilter", "none");
                    break;
                case SlicerCrossFilterType.ShowItemsWithNoData:
                    writer.WriteAttributeString("crossFilter", "showItemsWithNoData");
                    break;
                default:
                    break;
            }

            writer.WriteEndElement();
            writer.WriteEndElement();

            if (this._crossFilter == SlicerCrossFilterType.HideButtonsWithNoData)
            {
                writer.WriteStartElement("x", "ext", null);
                writer.WriteAttributeString("uri", TABLE_SLICER_CACHE_HIDEITEMSWITHNODATA);
                writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                writer.WriteStartElement("x15", "slicerCacheHideItemsWithNoData", null);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        #endregion

        /// <summary>
        /// No column data and index -1: the container is tied to the slicer cache rather than to a
        /// worksheet column.
        /// </summary>
        ColumnData IExpressionRangeContainer.ColumnData => null;

        Worksheet IExpressionRangeContainer.GetWorksheet() => _table.Worksheet;

        Workbook IExpressionRangeContainer.GetWorkbook() => _table.Worksheet._workbook;

        int IExpressionRangeContainer.GetColumnIndex() => -1;

        ExpressionRangeType IExpressionRangeContainer.Type => ExpressionRangeType.Unknown;

        /// <summary>
        /// Every SetDirty overload ignores the row range and dirties the whole cache, since a
        /// change in any row can change the distinct values.
        /// </summary>
        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        void IExpressionRangeContainer.SetDirty(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void IExpressionRangeContainer.SetDirtyRebuild(int startRow, int endRow, ref DependentCellsData dependentCellsData)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        void IExpressionRangeContainer.SetDirty4SpillErrorCells(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        void IExpressionRangeContainer.SetDirtyOnly(int startRow, int endRow, bool collapseFirstSpilledColumn)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        void IExpressionRangeContainer.SetDirty(int rowIndex, bool movingUntouched)
        {
            SetDirty(ChangeReasons.Data, true);
        }

        bool IExpressionRangeContainer.SetDirty(int rowIndex, ref DependentCellsData dependentCellsData)
        {
            SetDirty(ChangeReasons.Data, true);
            // Always reports the cache as dirtied.
            return true;
        }

        /// <summary>
        /// Slot in the calc engine's expression ranges used when registering and removing the
        /// column dependency; it is reset to 0 on delete.
        /// </summary>
        public int ExpressionRangeIndex { get; set; }

        /// <summary>
        /// Number formats are tracked along with data because a format change alters item text.
        /// </summary>
        DependentRangeTypes ITrackingCellData.Type => DependentRangeTypes.Data | DependentRangeTypes.NumberFormats;

        /// <summary>
        /// Column inserts and removals can shift the tracked absolute column, so the cache is
        /// dirtied and re-registers at the new position on rebuild; other adjustments are ignored.
        /// </summary>
        void ITrackingCellData.AdjustExpressions(ref AdjustExpressionData adjustData)
        {
            switch (adjustData.Type)
            {
                case AdjustType.InsertColumn:
                case AdjustType.RemoveColumn:
                    SetDirty(ChangeReasons.Data, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Slicers whose caption still equals the old header, or every slicer when oldText is null,
        /// take the new header and refresh; slicers with custom captions keep them.
        /// </summary>
        internal void OnBeforeHeaderChanged(int tableColumnIndex, string oldText, string newText)
        {
            var count = this._usingSlicers._size;
            var items = this._usingSlicers._innerArray;
            for (var ii = 0; ii < count; ii++)
            {
                if (oldText == null || items[ii].Caption == oldText)
                {
                    var slicer = items[ii];
                    slicer.Caption = newText;
                    slicer.NotifyUI(false, true, true);
                }
            }
        }

        /// <summary>
        /// The cache tracks a fixed range, not a defined name, so there is nothing to update.
        /// </summary>
        void IExpressionRangeContainer.OnDefinedNameUpdated(Expression newExpression)
        {

        }
    }
}
