/*
 * Holds one slicer cache that is bound either to a table column, through tableState, or to one or
 * more pivot tables, through Sources and sortState, and turns that binding into a list of slicer
 * items. Items is built lazily, from the column's values and auto-filter or from the pivot item
 * states, and it is cached until Refresh or a setter clears it. Selection changes flow back out:
 * SetItemSelected and DeselectAll push the selected labels into an auto-filter on the table column
 * or into SelectItems on each source pivot table. Refresh either removes the slicers that show
 * this cache when its source is gone, or resets the items. CloneForWorkbook deep-copies the state
 * and repoints the cache id, and the smaller classes below are state holders whose Clone methods
 * copy their lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The collection's Add methods and AddSource register this object as a listener on its source.
    /// Whether tableState or Sources is set decides whether the table path or the pivot path is
    /// taken throughout the class.
    /// </summary>
    internal class SlicerCache3 : IPivotListener, ShapeItem
    {
        /// <summary>
        /// Refers to source pivot tables by sheet index and table name, and is resolved to live
        /// tables on every read of SourceTables. Empty for a table-bound cache.
        /// </summary>
        public List<SlicerSourceRef> Sources = new();

        /// <summary>
        /// Set only for a slicer bound to a table column; when non-null, selection and no-data
        /// settings go to the table's auto-filter.
        /// </summary>
        public SlicerTableState tableState;

        /// <summary>
        /// Pivot-side state: cache id, sort order, no-data mode, and one SlicerItemState per pivot
        /// item in display order. RefreshItems creates it when it is missing.
        /// </summary>
        public SlicerSortState sortState;

        public SlicerPivotFilters pivotFilters;

        public bool isCustomized;

        /// <summary>
        /// Built lazily by Items and then cached; setting it to null forces a rebuild on the next
        /// read.
        /// </summary>
        private SlicerItemList itemList;

        /// <summary>
        /// False is stored as the table filter string "showItemsWithNoData" or as the pivot mode
        /// ShowItemsWithNoData, and the getter reads that same encoding back. With neither state
        /// present the getter reports true and the setter changes nothing.
        /// </summary>
        public bool ShowNoDataItems
        {
            get
            {
                if (tableState != null)
                {
                    return tableState.Filter != "showItemsWithNoData";
                }
                else
                {
                    if (sortState != null && sortState.NoDataMode == PivotEmptyItemMode.ShowItemsWithNoData)
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                if (!value)
                {

                    if (tableState != null)
                    {
                        tableState.Filter = "showItemsWithNoData";
                    }
                    else
                    {
                        if (sortState != null)
                        {
                            sortState.NoDataMode = PivotEmptyItemMode.ShowItemsWithNoData;
                        }
                    }
                }
                else
                {
                    // True clears the table filter string, or sets the pivot mode to
                    // ShowItemsWithDataAtTop.
                    if (tableState != null)
                    {
                        tableState.Filter = "";
                    }
                    else
                    {
                        if (sortState != null)
                        {
                            sortState.NoDataMode = PivotEmptyItemMode.ShowItemsWithDataAtTop;
                        }
                    }
                }
            }
        }

        public bool ApplyFilter
        {
            // Reads false only when the table filter is "none" or the pivot mode is None;
            // otherwise it reads true.
            get
            {
                if (tableState != null)
                {
                    return tableState.Filter != "none";
                }
                else
                {
                    if (sortState != null && sortState.NoDataMode == PivotEmptyItemMode.None)
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                if (!value)
                {
                    if (tableState != null)
                    {
                        tableState.Filter = "none";
                    }
                    else
                    {
                        if (sortState != null)
                        {
                            sortState.NoDataMode = PivotEmptyItemMode.None;
                        }
                    }
                }
            }
        }

        private string name;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string sourceName;

        public string SourceName
        {
            get
            {
                return sourceName;
            }
            set
            {
                sourceName = value;
            }
        }

        public Workbook2 workbook;

        public SlicerCache3(Workbook2 workbook)
        {
            this.workbook = workbook;
            Sources = new List<SlicerSourceRef>();
        }

        /// <summary>
        /// Scans every sheet's tables for one whose UniqueId equals tableState.TableId. Returns
        /// null when there is no table state or no table has that id, and repeats the scan on every
        /// read.
        /// </summary>
        public TableModel LinkedTable
        {
            get
            {
                TableModel tt = null;
                foreach (Worksheet4 ww in workbook.Worksheets)
                {
                    foreach (TableModel t in ((TableManager)ww.Tables).Tables)
                    {
                        if (tableState != null)
                        {
                            if (t.UniqueId == tableState.TableId)
                            {
                                tt = t;
                                break;
                            }
                        }
                    }
                }

                return tt;
            }
        }

        /// <summary>
        /// Null when Sources is empty. Otherwise returns a new list, possibly empty, of every pivot
        /// table on a sheet whose Scale equals a source's SheetIndex and whose DataHeader equals
        /// that source's TableName. Refresh treats null and empty alike as a missing source.
        /// </summary>
        public List<PivotTable2> SourceTables
        {
            get
            {
                List<PivotTable2> tables = null;
                if (Sources.Count > 0)
                {
                    tables = new List<PivotTable2>();
                    foreach (Worksheet4 ws in workbook.Worksheets)
                    {
                        foreach (SlicerSourceRef t in Sources)
                        {
                            if (ws.Scale == t.SheetIndex)
                            {
                                foreach (PivotTable2 tb in ((PivotTableManager)ws.DataTables).Tables)
                                {
                                    if (tb.DataHeader == t.TableName)
                                    {
                                        tables.Add(tb);
                                    }
                                }
                            }
                        }
                    }
                }

                return tables;
            }
        }

        /// <summary>
        /// Builds a new collection on each read, holding every SlicerCache4 on any sheet whose
        /// CacheName equals this cache's Name. Each one is stamped with its sheet's name in
        /// TargetName, and Refresh depends on that to find the owning sheet.
        /// </summary>
        public SlicerCacheCollection3 Slicers
        {
            get
            {
                SlicerCacheCollection3 sss = new SlicerCacheCollection3(workbook);

                foreach (Worksheet4 mm in workbook.Worksheets)
                {
                    foreach (SlicerCache4 m in ((SlicerSheetContext)mm.SlicerContext).SlicerList)
                    {
                        if (m.CacheName == this.Name)
                        {
                            m.TargetName = mm.Name;
                            sss.Add(m);
                        }
                    }
                }

                return sss;
            }
        }

        ekp ShapeItem.og => Slicers;

        public SlicerItemList Items
        {
            // Built once, on first read: the table path runs when tableState is set, then the
            // pivot path runs when Sources is non-empty and replaces the table result if both
            // apply. Stays null when neither applies.
            get
            {
                if (itemList == null)
                {
                    if (tableState != null)
                    {
                        BuildTableItems();
                    }

                    if (Sources != null && Sources.Count > 0)
                    {
                        BuildPivotItems();
                    }
                }

                return itemList;
            }
            set
            {
                itemList = value;
            }
        }

        public void SetItemSelected(string label, bool selected)
        {
            // Lookup goes through Items, so the first call may build the list. An unknown label
            // throws, and an unchanged selection returns without touching any filter.
            if (Items[label] == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionItemMissing2);
            }
            if (selected != Items[label].Selected)
            {
                Items[label].Selected = selected;

                // A table-bound cache rewrites the column's auto-filter; otherwise the selected
                // labels go to every source pivot table.
                if (tableState != null)
                {
                    ApplyTableFilter();
                }
                else
                {
                    ApplyPivotSelection();
                }
            }
        }

        public void DeselectAll()
        {
            if (Items == null)
            {
                return;
            }

            // Clears every item and then reapplies. With nothing selected, the table path clears
            // the column's filter.
            foreach (SlicerItem2 bb in Items)
            {
                bb.Selected = false;
            }

            if (tableState != null)
            {
                ApplyTableFilter();
            }
            else
            {
                ApplyPivotSelection();
            }
        }

        /// <summary>
        /// The field is matched by CustomName with a case-sensitive comparison, and its items are
        /// rebuilt if the collection is empty. A missing field throws, and registration as a
        /// listener comes last.
        /// </summary>
        public void AddSource(PivotTable2 pivotTable)
        {
            SlicerSourceRef s = new()
            {
                SheetIndex = pivotTable.Sheet.Scale,
                TableName = pivotTable.DataHeader
            };

            Sources.Add(s);

            PivotField2 col = null;

            foreach (PivotField2 c in pivotTable.PivotFields)
            {
                if (c.CustomName == this.SourceName)
                {
                    if (c.ItemCollection.Count == 0)
                    {
                        c.RebuildItems();
                    }
                    col = c;
                    break;
                }
            }

            if (col == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionSlicerPivotFieldMissing2 + this.SourceName);
            }

            pivotTable.RegisterListener(this);
        }

        /// <summary>
        /// Rebuilds sortState.ItemStates from the first source table's field items. Only items
        /// whose Source is Index get a state, in field order, and each state's Selected is the
        /// negation of the pivot item's own Selected. Descending order reverses the list, and
        /// BuildPivotItems later lists items in that order.
        /// </summary>
        public void RefreshItems()
        {
            if (sortState == null)
            {
                // A new sort state takes its CacheId from the first source table's cache
                // definition, so at least one source table must resolve.
                sortState = new SlicerSortState();
                PivotCache2 t = SourceTables[0].CacheDefinition;
                sortState.CacheId = t.CacheIdValue;
            }

            sortState.ItemStates.Clear();

            foreach (PivotItem3 it in GetPivotItems())
            {
                if (it.Source == PivotSubtotalType.Index)
                {
                    SlicerItemState ss = new()
                    {
                        ItemIndex = it.Index,
                        Selected = !it.Selected
                    };
                    sortState.ItemStates.Add(ss);
                }
            }

            if (sortState.SortOrder == SlicerSortOrder.Descending)
            {
                sortState.ItemStates.Reverse();
            }
        }

        public void Initialize()
        {
            return;
        }

        public bool IsTableMissing()
        {
            return LinkedTable == null;
        }

        private void BuildTableItems()
        {
            // Makes one item per key of the column's value map. Selected comes from
            // GetSelectedValues. SortKey marks keys found among the column's cells: the
            // auto-filter's column cells when auto-filter mode is on, otherwise the column's slice
            // of the data body.
            TableModel t = LinkedTable;

            TableColumn col = t.Columns.FindByOrdinal(tableState.ColumnIndex);

            Dictionary<string, object> cs = col.GetValueMap();

            HashSet<object> selItem = GetSelectedValues(t, col);

            HashSet<object> noDataItems;
            if (t.AutoFilter.AutoFilterMode)
            {
                noDataItems = t.AutoFilter.FindColumnCells(col.Index, t.Sheet, true);
            }
            else
            {
                CellRange4 w = t.DataBodyRange;
                // A one-column range with the data body's rows, shifted right by the column's
                // index within the table.
                CellRange4 sss = new(w.Row, w.Column + col.Index, w.RowCount, 1);
                noDataItems = new HashSet<object>(t.Sheet.GetRanges(new[] { sss }, false));
            }

            itemList = new SlicerItemList();

            var nullPos = -1;
            var posIndex = -1;
            foreach (KeyValuePair<string, object> item1 in cs)
            {
                posIndex++;
                SlicerItem2 bb = new();

                string text = item1.Key;

                // Blank or whitespace keys are looked up as null, because GetSelectedValues stores
                // blank values as null; nullPos records where that item sits.
                if (string.IsNullOrWhiteSpace(text))
                {
                    text = null;
                    nullPos = posIndex;
                }

                if (selItem.Contains(text))
                {
                    bb.Selected = true;
                }
                else
                {
                    bb.Selected = false;
                }

                if (noDataItems.Contains(item1.Key))
                {
                    bb.SortKey = true;
                }
                else
                {
                    bb.SortKey = false;
                }

                // The blank item is shown with the localized empty-item label for the workbook's
                // culture.
                if (text == null)
                {
                    text = ResourceStrings.SlicerEmptyItem(workbook.Culture.cc);
                }

                bb.Label = text;

                bb.Value = item1.Value;

                itemList.Add(bb);
            }

            // The blank item is taken out before sorting and appended afterwards, so it ends last
            // whatever the order. For keys "b", "", "a" sorted ascending, the list becomes a, b,
            // then the empty label.
            SlicerItem2 sss2 = null;
            if (nullPos >= 0)
            {
                sss2 = itemList[nullPos];
                itemList.RemoveAt(nullPos);
            }

            itemList.SortItems(tableState.SortOrder);

            if (sss2 != null)
            {
                itemList.Add(sss2);
            }
        }

        /// <summary>
        /// Collects the distinct values of the column, folding null and whitespace-only values into
        /// a single null entry.
        /// </summary>
        private HashSet<object> GetColumnValues(TableColumn column)
        {
            var hs = new HashSet<object>();
            var varr = column.GetValues(true);
            foreach (var obj in varr)
            {
                if (obj != null)
                {
                    if (string.IsNullOrWhiteSpace(obj.ToString()))
                    {
                        hs.Add(null);
                    }
                    else
                    {
                        hs.Add(obj);
                    }
                }
                else
                {
                    hs.Add(null);
                }
            }

            return hs;
        }

        /// <summary>
        /// Finds the auto-filter column whose ColumnId equals the table column's index. If that
        /// column has criteria, the values they match count as selected, with blanks folded to
        /// null. Otherwise every value in the column counts as selected, so an unfiltered column
        /// shows all of its items selected.
        /// </summary>
        private HashSet<object> GetSelectedValues(TableModel tt, TableColumn col)
        {
            var hs = new HashSet<object>();
            FilterColumn col2 = null;
            foreach (FilterColumn col3 in tt.AutoFilter.AutoFilter.Cells)
            {
                if (col.Index == col3.ColumnId)
                {
                    col2 = col3;
                    break;
                }
            }

            if (col2 != null && col2.Criteria != null)
            {
                var varr = col2.Criteria.GetMatchedValues(tt.Sheet, true);
                foreach (var obj in varr)
                {
                    if (obj != null)
                    {
                        if (string.IsNullOrWhiteSpace(obj.ToString()))
                        {
                            hs.Add(null);
                        }
                        else
                        {
                            hs.Add(obj);
                        }
                    }
                    else
                    {
                        hs.Add(null);
                    }
                }
            }
            else
            {
                hs = GetColumnValues(col);
            }

            return hs;
        }

        private void BuildPivotItems()
        {
            // Lists items in sortState.ItemStates order, pairing each state with the Index-type
            // pivot item of the same index, taken from the field matched by CustomName. States
            // with no matching pivot item are skipped, and with no sortState the list stays empty.
            PivotTable2 t = SourceTables[0];
            var cs = GetFieldItems(t);

            itemList = new SlicerItemList();

            if (sortState == null)
            {
                return;
            }
            foreach (var it1 in sortState.ItemStates)
            {
                SlicerItem2 bb = new();
                PivotItem3 c = null;
                foreach (PivotItem3 c0 in cs)
                {
                    if (c0.Source == PivotSubtotalType.Index && c0.Index == it1.ItemIndex)
                    {
                        c = c0;
                        break;
                    }
                }

                if (c != null)
                {
                    bb.Label = c.Caption;

                    if (it1.Selected)
                    {
                        bb.Selected = true;
                    }
                    else
                    {
                        bb.Selected = false;
                    }

                    // No-data items are left out unless the cache is not customized and
                    // ShowSelectedOnly is set, in which case they are kept.
                    var isWps = !isCustomized && sortState.ShowSelectedOnly;
                    if (!it1.HasNoData || isWps)
                    {
                        itemList.Add(bb);
                    }
                }
            }
        }

        /// <summary>
        /// Matches the field by CustomName, ignoring case, and returns its live item collection.
        /// Returns an empty list when the table is null or no field matches.
        /// </summary>
        private List<PivotItem3> GetFieldItems(PivotTable2 pivotTable)
        {
            var pics = new List<PivotItem3>();

            if (pivotTable == null)
            {
                return pics;
            }

            foreach (PivotField2 c in pivotTable.PivotFields)
            {
                if (String.Equals(c.CustomName, this.SourceName, StringComparison.OrdinalIgnoreCase))
                {
                    pics = c.ItemCollection;
                    break;
                }
            }

            return pics;
        }

        /// <summary>
        /// Unlike GetFieldItems, this matches by the field's SourceName, ignoring case, and
        /// rebuilds an empty item collection first. Returns null when no field matches, which
        /// Refresh reads as a missing column.
        /// </summary>
        private List<PivotItem3> GetPivotItems()
        {
            List<PivotItem3> le = null;
            PivotTable2 t = SourceTables[0];

            foreach (PivotField2 it in t.PivotFields)
            {
                if (String.Equals(it.SourceName, this.SourceName, StringComparison.OrdinalIgnoreCase))
                {
                    if (it.ItemCollection.Count == 0)
                    {
                        it.RebuildItems();
                    }
                    le = it.ItemCollection;
                    break;
                }
            }

            return le;
        }

        private void ApplyTableFilter()
        {
            //进行切片器筛选
            CellRange4 cell = CellRange4.Empty;

            foreach (TableColumn tc in LinkedTable.Columns)
            {
                if (tc.Position == tableState.ColumnIndex)
                {
                    cell = LinkedTable.Range;
                    cell.Column += tc.Index;
                    cell.ColumnCount = 1;
                    break;
                }
            }

            List<object> items = new();
            foreach (SlicerItem2 item in Items)
            {
                if (item.Selected)
                {
                    items.Add(item.Label);
                }
            }

            // With no selected labels, the column's filter is cleared instead of applied.
            if (items.Count == 0)
            {
                LinkedTable.Sheet.ClearAutoFilterField(LinkedTable.Range, LinkedTable.Columns.FindByOrdinal(tableState.ColumnIndex).Index);
                return;
            }


            ValueFilterCriteria values = new(items);

            // The new filter keeps the inversion of any existing filter on the same column: oper
            // is false when that filter is inverted, and true when there is no filter.
            var oper = true;

            var colIndex = LinkedTable.Columns.FindByOrdinal(tableState.ColumnIndex).Index;

            foreach (FilterColumn aic in LinkedTable.AutoFilter.AutoFilter.Cells)
            {
                if (aic.ColumnId == colIndex)
                {
                    oper = !aic.IsInverted;
                    break;
                }
            }

            LinkedTable.Sheet.ApplyAutoFilterField(cell, LinkedTable.Columns.FindByOrdinal(tableState.ColumnIndex).Index, values, oper);
        }

        /// <summary>
        /// Sends the same list of selected labels, keyed by SourceName, to every source table
        /// through SelectItems.
        /// </summary>
        private void ApplyPivotSelection()
        {
            List<string> sel = new List<string>();
            foreach (SlicerItem2 bb in Items)
            {
                if (bb.Selected)
                {
                    sel.Add(bb.Label);
                }
            }

            foreach (PivotTable2 table1 in SourceTables)
            {
                table1.SelectItems(this.SourceName, sel);
            }
        }

        /// <summary>
        /// Reads -1 when there is no table state, and the setter then has no effect.
        /// </summary>
        public int TableIndex
        {
            get
            {
                if (tableState != null)
                {
                    return tableState.TableId;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (tableState != null)
                {
                    tableState.TableId = value;
                }
            }
        }

        public void Refresh()
        {
            // For a table-bound cache, every slicer showing it is removed along with its shape
            // when the linked table, or its column looked up by ordinal ColumnIndex, can no longer
            // be found. Otherwise the item list is dropped so that the next read rebuilds it.
            if (tableState != null)
            {
                bool tableFound = true, colFound = true;
                if (LinkedTable != null)
                {
                    tableFound = false;
                    if (LinkedTable.Columns.FindByOrdinal(tableState.ColumnIndex) != null)
                    {
                        colFound = false;
                    }
                }

                if (tableFound || colFound)
                {
                    foreach (SlicerCache4 s in Slicers)
                    {
                        ((SlicerSheetContext)workbook.Worksheets[s.TargetName].SlicerContext).RemoveSlicerShape(s, true);
                    }
                }
                else
                {
                    itemList = null;
                }
            }

            // For a pivot-bound cache, a missing source table or field removes its slicers from
            // their sheets and removes this cache from the workbook's drawing objects. Otherwise
            // the item states are rebuilt from the pivot field and the item list is reset.
            if (Sources != null && Sources.Count > 0)
            {
                bool tableFound = false, colFound = false;
                if (SourceTables == null)
                {
                    tableFound = true;
                }
                else if (SourceTables.Count == 0)
                {
                    tableFound = true;
                }
                else
                {
                    if (GetPivotItems() == null)
                    {
                        colFound = true;
                    }
                }
                if (tableFound || colFound)
                {
                    foreach (SlicerCache4 s in Slicers)
                    {
                        ((SlicerSheetContext)workbook.Worksheets[s.TargetName].SlicerContext).SlicerList.Remove(s);
                    }
                    ((SheetShapeContainer)workbook.DrawingObjects).Shapes.Remove(this);
                }
                else
                {
                    itemList = null;
                    RefreshItems();
                }
            }
        }

        public SlicerCache3 CloneForWorkbook(Workbook2 target)
        {
            // Starts from a shallow copy, then gives the clone its own Sources, item list, table
            // state, sort state and pivot filters, so edits to the clone don't reach the original.
            // Reading Items here may first build the list on the source cache.
            SlicerCache3 t = (SlicerCache3)MemberwiseClone();

            t.workbook = target;

            if (Sources != null)
            {
                t.Sources = new List<SlicerSourceRef>();

                foreach (var s in Sources)
                {
                    t.Sources.Add(s.Clone());
                }
            }

            if (Items != null)
            {
                t.itemList = new SlicerItemList();

                foreach (var s in itemList)
                {
                    t.itemList.Add(s.Clone());
                }
            }

            if (tableState != null)
            {
                t.tableState = tableState.Clone();
            }

            if (sortState != null)
            {
                t.sortState = sortState.Clone();
                // When copying into another workbook, CacheId is repointed to the CacheIndex of
                // the first target pivot table whose DataHeader equals the first source's
                // TableName. If none matches, the copied id stays.
                if (this.workbook != target && t.Sources.Count > 0)
                {
                    bool isSet = false;
                    var tn = t.Sources[0].TableName;
                    foreach (Worksheet4 ws in target.Worksheets)
                    {
                        foreach (PivotTable2 t1 in ((PivotTableManager)ws.DataTables).Tables)
                        {
                            if (t1.DataHeader == tn)
                            {
                                t.sortState.CacheId = t1.CacheIndex;
                                isSet = true;
                                break;
                            }
                        }
                        if (isSet)
                        {
                            break;
                        }
                    }
                }
            }

            if (pivotFilters != null)
            {
                t.pivotFilters = pivotFilters.Clone();
            }

            return t;
        }

        ShapeItem ShapeItem.afe(Workbook2 target)
        {
            return CloneForWorkbook(target);
        }
    }
    /// <summary>
    /// Identifies a pivot table by sheet index, compared against a sheet's Scale, and by
    /// DataHeader; a SheetIndex of -1 means unset.
    /// </summary>
    internal class SlicerSourceRef
    {
        public int SheetIndex = -1;

        public string TableName;

        public SlicerSourceRef Clone()
        {
            return (SlicerSourceRef)MemberwiseClone();
        }
    }
    internal class SlicerTableState
    {
        public SlicerSortOrder SortOrder;

        /// <summary>
        /// Holds the encoding read by ShowNoDataItems and ApplyFilter: "showItemsWithNoData",
        /// "none", or empty.
        /// </summary>
        public string Filter;

        public string Caption;

        public SlicerTableState Clone()
        {
            return (SlicerTableState)MemberwiseClone();
        }

        /// <summary>
        /// TableId and ColumnIndex are -1 until set. ColumnIndex holds the column's Position and is
        /// resolved with FindByOrdinal, while the column's Index is used for range offsets and
        /// filter ids.
        /// </summary>
        public int TableId = -1;
        public string Key = "";
        public int ColumnIndex = -1;
        public string Label = "";
    }

    internal class SlicerSortState
    {
        public int CacheId;

        public SlicerSortOrder SortOrder;

        public bool ShowAllItems = true;

        public bool ShowSelectedOnly = true;

        public PivotEmptyItemMode NoDataMode;

        public List<SlicerItemState> ItemStates = new();

        public string ExtensionXml;

        /// <summary>
        /// Copies ItemStates item by item, so the clone's states can be reordered or edited
        /// independently.
        /// </summary>
        public SlicerSortState Clone()
        {
            SlicerSortState t = (SlicerSortState)MemberwiseClone();

            if (ItemStates != null)
            {
                t.ItemStates = new List<SlicerItemState>();
                foreach (var s in ItemStates)
                {
                    t.ItemStates.Add(s.Clone());
                }
            }

            return t;
        }
    }
    /// <summary>
    /// ItemIndex matches a pivot item's Index. HasNoData keeps the item out of BuildPivotItems
    /// unless ShowSelectedOnly keeps it.
    /// </summary>
    internal class SlicerItemState
    {
        public int ItemIndex = -1;

        public bool Selected;

        public bool HasNoData;

        public SlicerItemState Clone()
        {
            return (SlicerItemState)MemberwiseClone();
        }
    }
    internal class SlicerPivotFilters
    {
        public int FieldIndex = -1;

        public SlicerFilterGroups Groups = new();

        public List<SlicerRangeFilter> RangeFilters = new();

        public string Name;

        /// <summary>
        /// Replaces the shallow-copied Groups and RangeFilters with copies of their own.
        /// </summary>
        public SlicerPivotFilters Clone()
        {
            SlicerPivotFilters t = (SlicerPivotFilters)MemberwiseClone();

            t.Groups = this.Groups.Clone();

            t.RangeFilters = new List<SlicerRangeFilter>();
            foreach (var s in this.RangeFilters)
            {
                t.RangeFilters.Add(s.Clone());
            }

            return t;
        }
    }
    internal class SlicerFilterGroups
    {
        public List<SlicerFilterColumn> Levels = new();

        public SlicerFilterGroups Clone()
        {
            // Builds a fresh instance instead of a member-wise copy, so only Levels is carried
            // over.
            SlicerFilterGroups t = new();

            if (Levels != null)
            {
                t.Levels = new List<SlicerFilterColumn>();
                foreach (var s in Levels)
                {
                    t.Levels.Add(s.Clone());
                }
            }

            return t;
        }
    }
    internal class SlicerRangeFilter
    {
        public List<string> Values = new();

        public string Text;

        public SlicerRangeFilter Clone()
        {
            SlicerRangeFilter t = (SlicerRangeFilter)MemberwiseClone();

            t.Values = new List<string>(this.Values);

            return t;
        }
    }
    internal class SlicerFilterColumn
    {
        public List<SlicerFilterItem> Items = new();

        public string FieldName;

        public string Caption;

        public int Operator;

        public PivotSortOrder Condition;

        public PivotEmptyItemMode Mode;

        public SlicerFilterColumn Clone()
        {
            SlicerFilterColumn t = (SlicerFilterColumn)MemberwiseClone();

            t.Items = new List<SlicerFilterItem>();
            foreach (var s in Items)
            {
                t.Items.Add(s.Clone());
            }

            return t;
        }
    }
    internal class SlicerFilterItem
    {
        public int GroupIndex = -1;

        public List<SlicerFilterValue> Groups = new();

        public SlicerFilterItem Clone()
        {
            SlicerFilterItem t = (SlicerFilterItem)MemberwiseClone();

            t.Groups = new List<SlicerFilterValue>();
            foreach (var s in this.Groups)
            {
                t.Groups.Add(s.Clone());
            }

            return t;
        }
    }
    internal class SlicerFilterValue
    {
        public List<string> Tags = new();

        public string ValueKey;
        public string Display;
        public bool Hidden;
        public SlicerFilterValue Clone()
        {
            SlicerFilterValue t = (SlicerFilterValue)MemberwiseClone();

            t.Tags = new List<string>(this.Tags);

            return t;
        }
    }
}
