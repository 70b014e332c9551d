/*
 * Keeps a list view's items and columns in step with a bound data source. It subscribes to the
 * owner's item and column collection events and to the binding manager's ListChanged,
 * PositionChanged and CurrencyManagerChanged events. A full rebind updates columns first, then
 * rebuilds items from a shared row template, then syncs the selection to the currency position.
 * While bound, the item collection is kept Locked, and each internal edit unlocks it, makes the
 * change and restores the earlier lock state. Cached per-item data (cloned items, item heights and
 * Y coordinates) must be cleared or shifted whenever items or columns are inserted, removed or
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// One instance per ListData; the constructor hooks the owner's collections, so every later
    /// item or column edit passes through the handlers below.
    /// </summary>
    internal class BindingData
    {
        private ListData _owner;
        private ListItemCollection _items;
        private ListColumnCollection _columns;
        /// <summary>
        /// Per-item heights, created on first read; ClearCachedDataForAllItem empties it, and
        /// ListBindingManager_PositionChanged uses its count as an upper bound for the selected
        /// index.
        /// </summary>
        private List<int> _itemHeightCollection;
        /// <summary>
        /// Per-item Y positions, created on first read and cleared together with the heights.
        /// </summary>
        private List<int> _itemYCoordinates;
        /// <summary>
        /// Shared prototype item holding one empty SubItem per column; items added for binding are
        /// built from it, and IsCloned treats every item other than this instance as a clone.
        /// </summary>
        private ListItem _rowTemplateForDataBinding;
        private ListBindingManager _listBindingManager;
        /// <summary>
        /// Set by the DataSource setter when a non-null source is assigned; it gates
        /// PerformDataBinding and the collection-event handlers.
        /// </summary>
        internal bool IsBinding = false;
        /// <summary>
        /// Raised only around the column removals and auto-generation in
        /// UpdateColumnsForDataBinding, so the Columns event handlers ignore those edits.
        /// </summary>
        internal bool IsGerneratingBindingDataes = false;
        private bool _autoGenerateColumns = true;
        /// <summary>
        /// Caches the owner's Items and Columns and subscribes before any binding exists; the
        /// handlers return early while IsBinding is false.
        /// </summary>
        public BindingData(ListData owner)
        {
            _owner = owner;
            _items = owner.Items;
            _columns = owner.Columns;
            _items.CollectionChanged += new ListCollectionChangeEventHandler(Items_CollectionChanged);
            _items.CollectionChanging += new ListCollectionChangeEventHandler(Items_CollectionChanging);
            _columns.CollectionChanged += new ListCollectionChangeEventHandler(Columns_CollectionChanged);
            _columns.CollectionChanging += new ListCollectionChangeEventHandler(Columns_CollectionChanging);
        }
        private ListItemCollection Items
        {
            get
            {
                return _items;
            }
        }
        private ListColumnCollection Columns
        {
            get
            {
                return _columns;
            }
        }
        /// <summary>
        /// Builds the template on first read; column changes later rebuild it through
        /// GenerateRowTemplateForDataBinding directly.
        /// </summary>
        public ListItem RowTemplateForDataBinding
        {
            get
            {
                if (_rowTemplateForDataBinding == null)
                {
                    GenerateRowTemplateForDataBinding();
                }
                return _rowTemplateForDataBinding;
            }
        }
        public List<int> ItemHeightCollection
        {
            get
            {
                if (_itemHeightCollection == null)
                {
                    _itemHeightCollection = new List<int>();
                }
                return _itemHeightCollection;
            }
        }
        public List<int> ItemYCoordinates
        {
            get
            {
                if (_itemYCoordinates == null)
                {
                    _itemYCoordinates = new List<int>();
                }
                return _itemYCoordinates;
            }
        }
        /// <summary>
        /// Only switching the flag on while a data source is present triggers a rebind; switching
        /// it off changes nothing until the next rebind or clear.
        /// </summary>
        public bool AutoGenerateColumns
        {
            get
            {
                return _autoGenerateColumns;
            }
            set
            {
                if (value != _autoGenerateColumns)
                {
                    _autoGenerateColumns = value;
                    if (value && DataSource != null)
                    {
                        PerformDataBinding();
                    }
                }
            }
        }
        /// <summary>
        /// IsBinding and the sort index are set before the binding manager receives the value, so
        /// the handlers wired to that manager see the new binding state if they run during the
        /// assignment.
        /// </summary>
        public object DataSource
        {
            get
            {
                return ListBindingManager.DataSource;
            }
            set
            {
                if (ListBindingManager.DataSource != value)
                {
                    if (value != null)
                    {
                        _owner.SortColumnIndex = -1;
                        IsBinding = true;
                    }
                    else
                    {
                        IsBinding = false;
                    }
                    // The lock state below follows the manager's DataSource after this assignment,
                    // not the value passed in.
                    ListBindingManager.DataSource = value;
                    // Lock & unlock
                    if (DataSource != null)
                    {
                        Items.Locked = true;
                    }
                    else
                    {
                        Items.Locked = false;
                    }
                    // On unbinding, every column's sort order is reset to None along with the
                    // owner's sort index.
                    if (!IsBinding)
                    {
                        _owner.SortColumnIndex = -1;
                        foreach (ListColumn column in Columns)
                        {
                            column.SortOrder = SortOrder.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the binding manager only when the value differs.
        /// </summary>
        public string DataMember
        {
            get
            {
                return ListBindingManager.DataMember;
            }
            set
            {
                if (ListBindingManager.DataMember != value)
                {
                    ListBindingManager.DataMember = value;
                }
            }
        }
        
        /// <summary>
        /// The manager is created and wired on first read, so reading DataSource or DataMember is
        /// enough to start listening; the setter unwires the old manager, which also nulls the
        /// field, before storing and wiring the new one.
        /// </summary>
        public ListBindingManager ListBindingManager
        {
            get
            {
                if (_listBindingManager == null)
                {
                    _listBindingManager = new ListBindingManager();
                    WireBindingEvents();
                }
                return _listBindingManager;
            }
            set
            {
                if (_listBindingManager != value)
                {
                    if (_listBindingManager != null)
                    {
                        UnWireBindingEvents();
                    }
                    _listBindingManager = value;
                    if (_listBindingManager != null)
                    {
                        WireBindingEvents();
                    }
                }
            }
        }
        #region Binding
        /// <summary>
        /// Columns are updated before items because UpdateColumnsForDataBinding regenerates the row
        /// template that new items copy, and UpdateItemsForDataBinding requires Columns.Count &gt;
        /// 0. With layout allowed, both run between SuspendLayout and ResumeLayout, then a single
        /// full layout follows; selection is synced last so it targets the rebuilt items.
        /// </summary>
        internal void PerformDataBinding()
        {
            if (!IsBinding)
            {
                return;
            }
            if (_owner.AllowLayout)
            {
                _owner.SuspendLayout();
                UpdateColumnsForDataBinding();
                UpdateItemsForDataBinding();
                _owner.ResumeLayout();
                _owner.PerformLayoutForDataBinding(true);
                SyncSelectedIndex();
                _owner.IsNeedUpdate = false;
                _owner.IsNeedUpdate = true;
            }
            else
            {
                UpdateColumnsForDataBinding();
                UpdateItemsForDataBinding();
                SyncSelectedIndex();
            }
        }
        /// <summary>
        /// Any item other than the shared template counts as a clone, including null.
        /// </summary>
        internal bool IsCloned(ListItem listItem)
        {
            return _rowTemplateForDataBinding != listItem;
        }
        private void ListBindingManager_CurrencyManagerChanged(object sender, System.EventArgs e)
        {
            if (IsBinding)
            {
                PerformDataBinding();
            }
            else
            {
                ClearBindingData();
            }
        }
        private void WireBindingEvents()
        {
            if (_listBindingManager != null)
            {
                _listBindingManager.ListChanged += new ListChangedEventHandler(DataManager_ListChanged);
                _listBindingManager.PositionChanged += new EventHandler(ListBindingManager_PositionChanged);
                _listBindingManager.CurrencyManagerChanged += new EventHandler(ListBindingManager_CurrencyManagerChanged);
            }
        }
        /// <summary>
        /// Besides removing the handlers, this nulls the field, so a later read of
        /// ListBindingManager would create and wire a fresh manager.
        /// </summary>
        private void UnWireBindingEvents()
        {
            if (_listBindingManager != null)
            {
                _listBindingManager.ListChanged -= new ListChangedEventHandler(DataManager_ListChanged);
                _listBindingManager.PositionChanged -= new EventHandler(ListBindingManager_PositionChanged);
                _listBindingManager.CurrencyManagerChanged -= new EventHandler(ListBindingManager_CurrencyManagerChanged);
                _listBindingManager = null;
            }
        }
        /// <summary>
        /// Items are unlocked first so the clear can proceed; column removal runs after the items
        /// are gone.
        /// </summary>
        internal void ClearBindingData()
        {
            Items.Locked = false;
            ClearAllItemData();
            ClearAllColumnData();
        }
        /// <summary>
        /// Only columns flagged IsBinding with a non-empty DataPropertyName are removed, and only
        /// under AutoGenerateColumns. Removals are collected first because removing while indexing
        /// would shift later columns; e.g. [A bound, B unbound, C bound] leaves only B.
        /// </summary>
        private void ClearAllColumnData()
        {
            if (!AutoGenerateColumns)
            {
                return;
            }
            List<ListColumn> columnsToRemove = new List<ListColumn>();
            for (int i = 0; i < Columns.Count; ++i)
            {
                ListColumn column = Columns[i];
                if (column.IsBinding && !String.IsNullOrEmpty(column.DataPropertyName))
                {
                    columnsToRemove.Add(column);
                }
            }
            foreach (ListColumn column in columnsToRemove)
            {
                Columns.Remove(column);
            }
        }
        /// <summary>
        /// Detaches the template from the collection and owner before dropping it, so the next read
        /// of RowTemplateForDataBinding regenerates it from the current columns.
        /// </summary>
        private void ClearRowTemplateForDataBinding()
        {
            if (_rowTemplateForDataBinding != null)
            {
                _rowTemplateForDataBinding.ItemCollection = null;
                _rowTemplateForDataBinding.ListData = null;
                _rowTemplateForDataBinding.SubItems.Clear();
                _rowTemplateForDataBinding = null;
            }
        }
        /// <summary>
        /// Rebuilds items from scratch: unlock, suppress CollectionChanged, clear selection and
        /// cached items, then add one template-based item per row of the bound list. Rows are added
        /// only when the list has rows, the manager reports bound columns and the view has at least
        /// one column; e.g. 3 rows with 2 bound columns yields 3 items. Items are relocked only
        /// while bound, but notification suppression always ends.
        /// </summary>
        private void UpdateItemsForDataBinding()
        {
            ListItemCollection items = Items;
            ListBindingManager listManager = ListBindingManager;
            var boundColumns = listManager.GetCollectionOfBoundListColumns();
            // Unlock data
            UnLockData();
            // Prevent CollectionChanged event for items.
            items.NoNeedFireChangedEvent = true;
            // Clear cached relevant data.
            ClearBindingItemRelatedData();
            if (IsBinding)
            {
                // If any condition fails, no items are created and the template is discarded
                // instead.
                if (listManager.List != null && listManager.Count > 0 && boundColumns != null && boundColumns.Count > 0 && Columns.Count > 0)
                {
                    ListItem rowTemplate = RowTemplateForDataBinding;
                    int bindingRowCount = listManager.List.Count;
                    // Update items for binding and clone rowTemplate.
                    for (int i = 0; i < bindingRowCount; ++i)
                    {
                        items.AddRowTemplateForDataBinding(rowTemplate);
                    }
                }
                else
                {
                    ClearRowTemplateForDataBinding();
                }
                // Lock data
                LockData();
            }
            items.NoNeedFireChangedEvent = false;
        }
        /// <summary>
        /// SelectedIndex is reset to -1 before the items are cleared, then every selection list is
        /// emptied and item states are refreshed.
        /// </summary>
        private void ClearBindingItemRelatedData()
        {
            var selector = _owner.ListSelector;
            selector.SelectedIndex = -1;
            Items.ClearForDataBinding();
            selector.SelectedIndices.Clear();
            selector.SelectedItems.Clear();
            selector.MouseSelectedItems.Clear();
            selector.MouseSelectingIndices.Clear();
            selector.UpdateItemState();
        }
        /// <summary>
        /// Remaps each existing column against the bound data's property names. A column that was
        /// bound but no longer matches is queued for removal; a column that maps to a source field
        /// goes into mappedColumns so auto-generation can place it. With AutoGenerateColumns off,
        /// columns are only remapped, never added or removed. The template is regenerated at the
        /// end in either case.
        /// </summary>
        private void UpdateColumnsForDataBinding()
        {
            if (!IsBinding)
            {
                return;
            }
            ListColumnCollection columns = Columns;
            List<ListColumn> mappedColumns = new List<ListColumn>();
            ListColumn listColumn = null;
            List<ListColumn> needToRemove = new List<ListColumn>();
            for (int i = 0; i < columns.Count; i++)
            {
                listColumn = columns[i];
                bool previouslyBinding = listColumn.IsBinding;
                MapListColumnToDataBoundField(listColumn);
                bool isBinding = listColumn.IsBinding;
                if (previouslyBinding && !isBinding)
                {
                    needToRemove.Add(listColumn);
                }
                else if (listColumn.BindColumnIndex != -1)
                {
                    mappedColumns.Add(listColumn);
                }
            }
            // Keeps the Columns event handlers from reacting to each removal and the AddRange
            // below; the template is rebuilt once afterwards instead.
            IsGerneratingBindingDataes = true;
            if (AutoGenerateColumns)
            {
                for (int i = 0; i < needToRemove.Count; ++i)
                {
                    Columns.Remove(needToRemove[i]);
                }
                PerformAutoGenerateColumns(mappedColumns);
            }
            IsGerneratingBindingDataes = false;
            GenerateRowTemplateForDataBinding();
        }
        /// <summary>
        /// Takes the mapped columns out, then adds columns back in the order of the manager's bound
        /// columns: where a mapped column has the same DataPropertyName (case-insensitive,
        /// invariant culture) it replaces the generated one, and mapped columns matching none are
        /// appended. Example: mapped [Name, Age], bound [Id, age, Name] gives [Id, Age (mapped),
        /// Name (mapped)].
        /// </summary>
        private void PerformAutoGenerateColumns(List<ListColumn> mappedColumns)
        {
            ListColumnCollection columns = Columns;
            List<ListColumn> columnsToAddList = new List<ListColumn>();
            for (int i = 0; i < mappedColumns.Count; i++)
            {
                // Detached here; MapListColumnToDataBoundField is what reattaches a column to
                // Columns.
                mappedColumns[i].ColumnCollection = null;
                columns.Remove(mappedColumns[i]);
            }
            var boundListColumns = ListBindingManager.GetCollectionOfBoundListColumns();
            int mappedColumnCount = mappedColumns.Count;
            if (boundListColumns != null)
            {
                for (int i = 0; i < boundListColumns.Count; i++)
                {
                    ListColumn listColumn = boundListColumns[i];
                    int k = 0;
                    bool found = false;
                    // The search stops as soon as a match is found, leaving k on it; a bound
                    // column with an empty DataPropertyName skips the search and is added as
                    // generated.
                    for (; k < mappedColumnCount && !String.IsNullOrEmpty(listColumn.DataPropertyName); k++)
                    {
                        ListColumn mappedColumn = mappedColumns[k];

                        if (mappedColumn != null && !String.IsNullOrEmpty(mappedColumn.DataPropertyName) && String.Compare(listColumn.DataPropertyName, mappedColumn.DataPropertyName, true, CultureInfo.InvariantCulture) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        columnsToAddList.Add(mappedColumns[k]);
                        // Nulling the slot keeps indexes stable while stopping the mapped column
                        // from matching twice or being appended again below.
                        mappedColumns[k] = null; // remove it from mappedColumns
                    }
                    else
                    {
                        columnsToAddList.Add(listColumn);
                    }
                }
            }
            for (int i = 0; i < mappedColumnCount; i++)
            {
                if (mappedColumns[i] != null)
                {
                    columnsToAddList.Add(mappedColumns[i]);
                }
            }
            if (columnsToAddList.Count > 0)
            {
                columns.AddRange(columnsToAddList.ToArray());
            }
        }
        /// <summary>
        /// A result of -1 from GetBindColumnIndex means no source field, so the column is flagged
        /// unbound; the column is always reattached to Columns.
        /// </summary>
        private void MapListColumnToDataBoundField(ListColumn listColumn)
        {
            int bindingColIndex = ListBindingManager.GetBindColumnIndex(listColumn.DataPropertyName);
            if (bindingColIndex != -1)
            {
                listColumn.IsBinding = true;
                listColumn.BindColumnIndex = bindingColIndex;
            }
            else
            {
                listColumn.IsBinding = false;
                listColumn.BindColumnIndex = -1;
            }
            listColumn.ColumnCollection = Columns;
        }
        /// <summary>
        /// Schema changes rebind everything, row changes patch single items or only relayout, and
        /// the status bar text is refreshed after every notification, including types not listed.
        /// </summary>
        private void DataManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.PropertyDescriptorChanged:
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                    PerformDataBinding();
                    break;
                case ListChangedType.ItemAdded:
                    ProcessItemAdded(e);
                    break;
                case ListChangedType.ItemDeleted:
                    ProcessItemDeleted(e);
                    break;
                case ListChangedType.ItemChanged:
                    ProcessItemChanged(e);
                    break;
                case ListChangedType.ItemMoved:
                    ProcessItemMoved(e);
                    break;
                case ListChangedType.Reset:
                    ProcessReset();
                    break;
            }
            _owner.OnUpdateStatusBarText(System.EventArgs.Empty);
        }
        /// <summary>
        /// Rebinds fully when a property descriptor changes.
        /// </summary>
        private void ProcessPropertyDescriptorChanged(ListChangedEventArgs e)
        {
            PerformDataBinding();
        }
        /// <summary>
        /// Matches the deleted property against DataPropertyName with an exact, case-sensitive
        /// comparison.
        /// </summary>
        private void ProcessPropertyDescriptorDeleted(ListChangedEventArgs e)
        {
            PropertyDescriptor prop = e.PropertyDescriptor;
            String propertyName = prop.Name;
            ListColumnCollection columns = Columns;
            int count = columns.Count;
            ListColumn column = null;
            for (int i = 0; i < count; i++)
            {
                column = columns[i];
                if (column.DataPropertyName == propertyName)
                {
                    break;
                }
            }
            columns.Remove(column);
        }
        /// <summary>
        /// Adds the column the manager creates for the new property, only if it creates one.
        /// </summary>
        private void ProcessPropertyDescriptorAdded(ListChangedEventArgs e)
        {
            PropertyDescriptor prop = e.PropertyDescriptor;
            ListColumn listColumn = ListBindingManager.CreateNewBindingColumn(prop);
            if (listColumn != null)
            {
                Columns.Add(listColumn);
            }
        }
        /// <summary>
        /// When item and row counts already match, the row is taken as already represented and
        /// nothing is inserted. NewIndex may equal Count, which appends: with 4 items, 4 appends
        /// and 5 is ignored. The insert raises Items_CollectionChanging, which shifts clones at or
        /// after the index.
        /// </summary>
        private void ProcessItemAdded(ListChangedEventArgs e)
        {
            if (Items.Count == ListBindingManager.Count)
            {
                return;
            }
            int bindingRowIndex = e.NewIndex;
            ListItemCollection items = Items;
            if (items == null || bindingRowIndex < 0 || bindingRowIndex > items.Count)
            {
                return;
            }
            bool itemsLocked = Items.Locked;
            if (itemsLocked)
            {
                Items.Locked = false;
            }
            items.Insert(bindingRowIndex, RowTemplateForDataBinding);
            items.Locked = itemsLocked;
            SyncSelectedIndex();
        }
        /// <summary>
        /// Same count guard as ProcessItemAdded; here the index must name an existing item, 0 to
        /// Count - 1.
        /// </summary>
        private void ProcessItemDeleted(ListChangedEventArgs e)
        {
            if (Items.Count == ListBindingManager.Count)
            {
                return;
            }
            int bindingRowIndex = e.NewIndex;
            ListItemCollection items = Items;
            if (items == null || bindingRowIndex < 0 || bindingRowIndex > items.Count - 1)
            {
                return;
            }
            bool itemsLocked = Items.Locked;
            if (itemsLocked)
            {
                Items.Locked = false;
            }
            items.RemoveAt(bindingRowIndex);
            items.Locked = itemsLocked;
            SyncSelectedIndex();
        }
        /// <summary>
        /// The item collection is untouched; only a layout pass runs, with IsNeedUpdate false
        /// during it.
        /// </summary>
        private void ProcessItemChanged(ListChangedEventArgs e)
        {
            _owner.IsNeedUpdate = false;
            _owner.PerformLayoutForDataBinding();
            _owner.IsNeedUpdate = true;
        }
        /// <summary>
        /// A moved row keeps the same item count, so only a layout pass runs, with IsNeedUpdate
        /// false during it.
        /// </summary>
        private void ProcessItemMoved(ListChangedEventArgs e)
        {
            _owner.IsNeedUpdate = false;
            _owner.PerformLayoutForDataBinding();
            _owner.IsNeedUpdate = true;
        }
        /// <summary>
        /// Rebuilds items but not columns, so a reset keeps the current column set. When layout is
        /// not allowed, the selection is not synced here.
        /// </summary>
        private void ProcessReset()
        {
            if (_owner.AllowLayout)
            {
                _owner.IsNeedUpdate = false;
                _owner.SuspendLayout();
                UpdateItemsForDataBinding();
                _owner.ResumeLayout();
                _owner.PerformLayoutForDataBinding(true);
                SyncSelectedIndex();
                _owner.IsNeedUpdate = true;
            }
            else
            {
                UpdateItemsForDataBinding();
            }
        }
        /// <summary>
        /// Copies the manager's position into the selector only when bound, selectable, the item
        /// count equals the row count and the index lies within both the items and the cached
        /// heights, so positions are skipped while items or heights lag behind the source.
        /// </summary>
        private void ListBindingManager_PositionChanged(object sender, System.EventArgs e)
        {
            if (IsBinding && ListBindingManager.SelectedIndex >= 0 && ListBindingManager.SelectedIndex < Items.Count
                              && _owner.ListSelector.SelectionMode != SelectionMode.None
                              && Items.Count == ListBindingManager.Count
                              && ListBindingManager.SelectedIndex < ItemHeightCollection.Count)
            {
                _owner.ListSelector.SelectedIndex = ListBindingManager.SelectedIndex;
            }
        }
        /// <summary>
        /// Tests the owner's IsBinding rather than this class's field, and does nothing with no
        /// items or with SelectionMode None.
        /// </summary>
        internal void SyncSelectedIndex()
        {
            if (_owner.IsBinding && Items.Count > 0 && _owner.ListSelector.SelectionMode != SelectionMode.None)
            {
                _owner.ListSelector.SetSelectedByCode(ListBindingManager.CurrencyManager.Position, true);
            }
        }
        /// <summary>
        /// Reuses the existing template object, detaching it and clearing its sub-items, then adds
        /// one SubItem per current column in order, so template sub-item i belongs to column i.
        /// </summary>
        private void GenerateRowTemplateForDataBinding()
        {
            if (_rowTemplateForDataBinding == null)
            {
                _rowTemplateForDataBinding = new ListItem();
            }
            else
            {
                _rowTemplateForDataBinding.ItemCollection = null;
                _rowTemplateForDataBinding.ListData = null;
                _rowTemplateForDataBinding.SubItems.ClearForDataBinding();
            }
            ListColumnCollection columns = Columns;
            int count = columns.Count;
            for (int i = 0; i < count; i++)
            {
                SubItem subItem = new SubItem();
                subItem.OwnerColumn = columns[i];
                _rowTemplateForDataBinding.SubItems.AddForDataBinding(subItem);
            }
            _rowTemplateForDataBinding.ItemCollection = Items;
            _rowTemplateForDataBinding.ListData = _owner;
            _rowTemplateForDataBinding.Index = -1;
        }
        private void LockData()
        {
            Items.Locked = true;
        }

        private void UnLockData()
        {
            Items.Locked = false;
        }
        #endregion
        private void Items_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        { }
        /// <summary>
        /// Runs before the insertion and shifts each clone at or after the insertion point by the
        /// inserted count, in both Index and BindingRowIndex; inserting 2 at index 3 moves a clone
        /// at 3 to 5 and leaves one at 2 alone.
        /// </summary>
        private void HandleItemsInsertingEvent(ListCollectionChangeEventArgs e)
        {
            List<ListItem> clonedItems = Items.ClonedItems;
            int clonedItemCount = clonedItems.Count;
            int itemIndex = -1;
            int length = e.Length;
            ListItem clonedItem = null;
            for (int i = 0; i < clonedItemCount; i++)
            {
                clonedItem = clonedItems[i];
                itemIndex = clonedItem.Index;
                if (itemIndex >= e.Index)
                {
                    clonedItem.Index += length;
                    clonedItem.BindingRowIndex += length;
                }
            }
        }
        /// <summary>
        /// Only while bound; Remove, Insert and Clear adjust the cached clones before the item
        /// collection changes, while the affected indexes still refer to the old items.
        /// </summary>
        private void Items_CollectionChanging(object sender, ListCollectionChangeEventArgs e)
        {
            if (!IsBinding)
            {
                return;
            }
            switch (e.Action)
            {
                case ListCollectionChangeAction.Remove:
                HandleItemsRemovingEvent(e);
                break;
                case ListCollectionChangeAction.Insert:
                HandleItemsInsertingEvent(e);
                break;
                case ListCollectionChangeAction.Clear:
                HandleItemsClearingEvent(e);
                break;
            }
        }
        private void HandleItemsClearingEvent(ListCollectionChangeEventArgs e)
        {
            ClearCachedDataForAllItem();
        }

        /// <summary>
        /// Uses a strict greater-than, unlike insertion, because the item at e.Index is the one
        /// leaving; removing 1 at index 2 moves a clone at 5 to 4. It must run before removal to
        /// read items[e.Index], and only a clone has its cached info cleared, never the shared
        /// template.
        /// </summary>
        private void HandleItemsRemovingEvent(ListCollectionChangeEventArgs e)
        {
            var items = Items;
            List<ListItem> clonedItems = items.ClonedItems;
            int clonedItemCount = clonedItems.Count;
            int itemIndex = -1;
            int length = e.Length;
            ListItem clonedItem = null;
            for (int i = 0; i < clonedItemCount; i++)
            {
                clonedItem = clonedItems[i];
                itemIndex = clonedItem.Index;
                if (itemIndex > e.Index)
                {
                    clonedItem.Index -= length;
                    clonedItem.BindingRowIndex -= length;
                }
            }
            ListItem removedItem = items[e.Index];
            if (IsCloned(removedItem))
            {
                removedItem.ClearCachedInfo();
            }
        }
        /// <summary>
        /// On column edits while bound (outside generation), the template is rebuilt first, Insert
        /// and Set patch existing clones, then every column is remapped and the owner relays out.
        /// Remove and Clear need no work here because Columns_CollectionChanging already adjusted
        /// the items.
        /// </summary>
        private void Columns_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (IsBinding && !IsGerneratingBindingDataes)
            {
                GenerateRowTemplateForDataBinding();
                switch (e.Action)
                {
                    case ListCollectionChangeAction.Insert:
                    HandleColumnsInsertEvent(e);
                    break;
                    case ListCollectionChangeAction.Set:
                    HandleColumnsSetEvent(e);
                    break;
                    case ListCollectionChangeAction.Reset:
                    break;
                    case ListCollectionChangeAction.Clear:
                    break;
                    case ListCollectionChangeAction.Remove:
                    break;
                    default:
                    break;
                }
                foreach (ListColumn column in Columns)
                {
                    MapListColumnToDataBoundField(column);
                }
                _owner.PerformLayoutForDataBinding();
                _owner.OnUpdateStatusBarText(System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Points each clone's sub-item at the same position as the replaced column to the new
        /// column.
        /// </summary>
        private void HandleColumnsSetEvent(ListCollectionChangeEventArgs e)
        {
            List<ListItem> clonedItems = Items.ClonedItems;
            int columnIndex = e.Index;
            ListColumn targetCol = Columns[columnIndex];
            foreach (ListItem item in clonedItems)
            {
                item.SubItems[columnIndex].OwnerColumn = targetCol;
            }
        }
        /// <summary>
        /// With no items yet, a full item rebuild runs instead, since the new column can now
        /// satisfy UpdateItemsForDataBinding. Otherwise each clone gets a new SubItem: inserted at
        /// the column's position when BindColumnIndex is -1, appended at the end otherwise. This
        /// runs before the remapping loop in Columns_CollectionChanged, so BindColumnIndex is
        /// whatever the column carried when added.
        /// </summary>
        private void HandleColumnsInsertEvent(ListCollectionChangeEventArgs e)
        {
            ListColumnCollection columns = Columns;
            ListItemCollection items = Items;
            if (items.Count == 0)
            {
                UpdateItemsForDataBinding();
                _owner.PerformLayoutForDataBinding();
                SyncSelectedIndex();
                return;
            }
            bool itemsLocked = items.Locked;
            if (itemsLocked)
            {
                items.Locked = false;
            }
            items.NoNeedFireChangedEvent = true;
            int bindColIndex = e.Index;
            ListColumn column = columns[bindColIndex];
            SubItem subItem = null;
            subItem = new SubItem();
            subItem.OwnerColumn = column;
            List<ListItem> clonedItems = items.ClonedItems;
            int count = clonedItems.Count;
            if (column != null && column.BindColumnIndex == -1)
            {
                for (int i = 0; i < count; ++i)
                {
                    subItem = new SubItem();
                    subItem.OwnerColumn = column;
                    clonedItems[i].SubItems.Insert(bindColIndex, subItem);
                }
            }
            else
            {
                ListItem clonedItem = null;
                for (int i = 0; i < count; i++)
                {
                    clonedItem = clonedItems[i];
                    subItem = new SubItem();
                    subItem.OwnerColumn = column;
                    subItem.OwnerListItem = clonedItem;
                    clonedItem.SubItems.Add(subItem);
                }
            }
            items.NoNeedFireChangedEvent = false;
            items.Locked = itemsLocked;
        }
        /// <summary>
        /// Removal and clearing are handled before the columns change, so e.Index still resolves to
        /// the column being removed.
        /// </summary>
        private void Columns_CollectionChanging(object sender, ListCollectionChangeEventArgs e)
        {
            if (!IsBinding || IsGerneratingBindingDataes)
            {
                return;
            }
            switch (e.Action)
            {
                case ListCollectionChangeAction.Remove:
                HandleColumnsRemovingEvent(e);
                break;
                case ListCollectionChangeAction.Clear:
                HandleColumnsClearingEvent(e);
                break;
            }
        }
        /// <summary>
        /// Clearing every column drops all items and cached data, restoring the earlier lock state
        /// afterwards.
        /// </summary>
        private void HandleColumnsClearingEvent(ListCollectionChangeEventArgs e)
        {
            ListItemCollection items = Items;
            bool itemsLocked = items.Locked;
            if (itemsLocked)
            {
                items.Locked = false;
            }
            ClearAllItemData();
            items.Locked = itemsLocked;
        }
        private void ClearAllItemData()
        {
            Items.Clear();
            ClearCachedDataForAllItem();
        }
        /// <summary>
        /// Each clone's sub-items and cached info are emptied before the clone list is cleared, and
        /// the template is discarded so the next read rebuilds it from the current columns.
        /// </summary>
        private void ClearCachedDataForAllItem()
        {
            ListItemCollection items = Items;
            List<ListItem> clonedItems = items.ClonedItems;
            int clonedItemCount = clonedItems.Count;
            ListItem clonedItem = null;
            for (int i = 0; i < clonedItemCount; i++)
            {
                clonedItem = clonedItems[i];
                clonedItem.SubItems.Clear();
                clonedItem.ClearCachedInfo();
                clonedItem = null;
            }
            clonedItems.Clear();
            ItemHeightCollection.Clear();
            ItemYCoordinates.Clear();
            ClearRowTemplateForDataBinding();
        }
        /// <summary>
        /// When BindColumnIndex is -1, each clone loses the sub-item at the column's position.
        /// Otherwise, if the removal leaves no columns, all items are dropped; else each clone's
        /// sub-item at that index is detached and removed, with the index checked per clone.
        /// </summary>
        private void HandleColumnsRemovingEvent(ListCollectionChangeEventArgs e)
        {
            ListColumnCollection columns = Columns;
            ListItemCollection items = Items;
            bool itemsLocked = items.Locked;
            if (itemsLocked)
            {
                items.Locked = false;
            }
            List<ListItem> clonedItems = items.ClonedItems;
            int clonedItemCount = clonedItems.Count;
            int bindColIndex = e.Index;
            ListColumn column = columns[bindColIndex];
            bool isNotBindingColumn = column != null && column.BindColumnIndex == -1;
            if (isNotBindingColumn)
            {
                for (int i = 0; i < clonedItemCount; ++i)
                {
                    clonedItems[i].SubItems.RemoveAt(bindColIndex);
                }
            }
            else
            {
                // Example: with 1 column and e.Length 1, the result is 0, so every item is
                // cleared.
                if (Columns.Count - e.Length == 0)//all columns are removed, so we need to clear all items
                {
                    ClearAllItemData();
                }
                else
                {
                    ListItem clonedItem = null;
                    SubItem subItem = null;
                    for (int i = 0; i < clonedItemCount; ++i)
                    {
                        clonedItem = clonedItems[i];
                        if (ListHelper.CheckIfIndexValid(bindColIndex, clonedItem.SubItems))
                        {
                            subItem = clonedItem.SubItems[bindColIndex];
                            subItem.OwnerColumn = null;
                            subItem.OwnerListItem = null;
                            clonedItem.SubItems.Remove(subItem);
                        }
                    }
                }
            }
            items.Locked = itemsLocked;
        }
    }
}
