/*
 * Binds a block of worksheet cells to an external data source, which may be a DataSet,
 * DataViewManager, DataTable, DataView, IList or IListSource, and translates between sheet
 * positions and source positions. Columns map through _columns, a sparse array of ColumnInfo
 * holding each column's source name and index. Rows map through _rowIndexes, where -1 marks an
 * unbound sheet row and a null list means sheet row i is source row i. Table-like sources are read
 * and written through a cached DataView, and list sources through PropertyDescriptors of the item
 * type. Cells outside the binding fall back to the worksheet's own storage, shifted by
 * GetBindingRange. Derived classes supply the worksheet, the binding range, column generation and
 * change handling, and SetDataSource calls those hooks in a fixed order.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// Abstract core shared by concrete data managers; the abstract members are the points where a
    /// derived class plugs in worksheet access, column generation and change notification, while
    /// everything else here works purely on the data source and the two mapping tables.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class DataManagerBase : IDataManager
    {
        /// <summary>
        /// Set by ResolveDataSourceChanges from the UI manager's answer. While it is true,
        /// GetDataView returns null, so every DataView path is skipped and the source is handled as
        /// a list. SetDataSource clears it and unsubscribes the collection-changed handler when the
        /// source is replaced.
        /// </summary>
        private protected bool _isShouldResolved;
        /// <summary>
        /// Count of source items last observed; refreshed from DataView.Count in GetDataView, from
        /// IBindingList.Count in AttachEvents, and after row insertion or removal.
        /// </summary>
        private protected int dataLength;
        /// <summary>
        /// Cached view over the bound table; null means the next GetDataView call rebuilds it from
        /// the source.
        /// </summary>
        private protected DataView dataView;
        /// <summary>
        /// Recomputed whenever ItemType resolves or is assigned; when true, ItemPropertyCount
        /// treats each item as a single value rather than reading its properties.
        /// </summary>
        private protected bool isNullable;
        internal Type _itemType;
        /// <summary>
        /// Sheet column to source column mapping. A null entry means the sheet column is not bound;
        /// an entry with Index -1 keeps a name that did not resolve. Its DataLength is what
        /// ColumnCount reports.
        /// </summary>
        internal SparseArray<ColumnInfo> _columns;
        internal bool _autoGenerateColumns;
        internal object _dataSource;
        internal string _dataMember;
        /// <summary>
        /// Full property list produced by GetProperties(type, false). It is reused regardless of
        /// the type argument, so it is cleared whenever DataMember, ItemType or the data source
        /// changes.
        /// </summary>
        internal PropertyDescriptorCollection cachedPropertyDescriptors;
        /// <summary>
        /// When non-null, GetDataSetOrDataViewManager returns null so no DataSet view is built;
        /// ResolveDataSourceChanges resets it to null.
        /// </summary>
        private protected IList _sourceCollectionList;
        /// <summary>
        /// -1 means no pending unbound new row; SetDataSource resets it and RemoveRows clears it
        /// when the removed range covers it.
        /// </summary>
        private protected int unBoundNewRowIndex;
        internal bool _allowAddNew;
        private bool _eventsAttached;
        /// <summary>
        /// Sheet row to source row map. An entry of -1 marks an unbound sheet row. A null list
        /// means identity mapping, and an empty list is also treated as identity by
        /// GetDataSourceRow and RowCount.
        /// </summary>
        internal List<int> _rowIndexes;
        /// <summary>
        /// Backing field for IgnoreItemChanged, which SetValueWithoutCheckingBound raises while it
        /// edits a DataRowView.
        /// </summary>
        private bool _ignoreItemChanged;
        /// <summary>
        /// Handler subscribed to ListChanged of the cached DataView and of an IBindingList source
        /// by AttachEvents, and removed again by DetachEvents.
        /// </summary>
        protected abstract void OnDataViewChanged(object sender, ListChangedEventArgs e);

        public abstract Worksheet Worksheet { get; }

        /// <summary>
        /// Top-left offset of the bound area on the sheet; data coordinates plus this offset give
        /// the sheet coordinates used for the worksheet storage fallback.
        /// </summary>
        private protected abstract Reference GetBindingRange();

        private protected abstract void SetIsUsedDataBinding(bool isUsed);

        private protected abstract bool ProcessGeneratingColumns(object dataSource, bool initializing);

        protected abstract void OnSourceCollectionContentChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e);

        private protected abstract void AfterSetDataSource(bool initializing, bool notifyUI = false);

        private protected abstract int BindingColumnCount { get; set; }

        private protected abstract void SetColumnCellType(int column, ICellType cellType);

        private protected abstract bool CanGenerateColumns();

        public abstract void AddRowToDataSource(int row, bool autoFillData);

        private protected abstract void ClearColumn(int column);

        private protected abstract bool ReInit(int rowCount, int columnCount);
        /// <summary>
        /// Column auto-generation starts enabled, and the column map is created here with capacity
        /// int.MaxValue so any sheet column index can hold a mapping.
        /// </summary>
        internal DataManagerBase()
        {
            _autoGenerateColumns = true;
            _columns = new SparseArray<ColumnInfo>(int.MaxValue);
        }
        /// <summary>
        /// Copies binding state from another manager. Columns are cloned through Clone(true), row
        /// indexes go into a new list, and the property descriptors go into a new collection, while
        /// the data source and source list are shared references. The cached DataView and event
        /// subscriptions are not copied, so _eventsAttached starts false and the first GetDataView
        /// call builds and hooks a view of its own.
        /// </summary>
        public DataManagerBase(DataManagerBase source)
        {
            dataLength = source.dataLength;
            isNullable = source.isNullable;
            _itemType = source._itemType;
            if (source._columns != null)
                _columns = source._columns.Clone(true);
            _autoGenerateColumns = source._autoGenerateColumns;
            if (source._rowIndexes != null)
                _rowIndexes = new List<int>(source._rowIndexes);
            _dataSource = source._dataSource;
            _dataMember = source._dataMember;
            _sourceCollectionList = source._sourceCollectionList;
            unBoundNewRowIndex = source.unBoundNewRowIndex;
            _allowAddNew = source._allowAddNew;
            if (source.cachedPropertyDescriptors != null)
            {
                // Copying the descriptors into a fresh collection keeps the two managers from
                // holding the same PropertyDescriptorCollection instance.
                PropertyDescriptor[] targetArray = new PropertyDescriptor[source.cachedPropertyDescriptors.Count];
                source.cachedPropertyDescriptors.CopyTo(targetArray, 0);
                cachedPropertyDescriptors = new PropertyDescriptorCollection(targetArray);
            }
        }
        internal virtual object DataSourceInternal
        {
            get
            {
                if (_dataSource != null)
                {
                    return _dataSource;
                }
                return null;
            }
            set
            {
                // Routes through SetDataSource with initializing false, so the row map is reset
                // and, when auto-generation is on, the column map is cleared.
                SetDataSource(value, false);
            }
        }
        public object DataSource
        {
            get { return DataSourceInternal; }
            set { DataSourceInternal = value; }
        }
        public string DataMember
        {
            get { return _dataMember; }
            // Selects which table inside a DataSet or DataViewManager is bound. Assigning ItemType
            // null clears the descriptor cache and the item type, and for list sources that setter
            // already runs Init once. With a source present, events are detached and the view
            // dropped before Init, so Init rebuilds the view under the new member and calls ReInit
            // with its sizes.
            set
            {
                _dataMember = value;
                cachedPropertyDescriptors = null;
                ItemType = null;    //rebind myself because of the table changed.

                if (_dataSource == null) return;
                DetachEvents();
                dataView = null;
                Init();
            }
        }
        public int ColumnCount
        {
            get
            {
                // When no column mapping exists yet, a list whose items expose no properties, such
                // as List<string>, still reports one column that holds each item itself.
                int result = _columns.DataLength;
                if (result == 0)
                {
                    //using list as datasource
                    IList list = GetListSource();
                    //if bind a string list
                    if (list != null && ItemPropertyCount == 0)
                    {
                        return 1;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// The table comes from the current view, so it is null for list sources and while the
        /// source is resolved by the UI manager.
        /// </summary>
        internal DataTable GetDataTable()
        {
            DataView dataView = GetDataView(false);
            if (dataView != null)
            {
                return dataView.Table;
            }
            return null;
        }
        private protected DataView GetCurrentDataView() => GetDataView(false);

        /// <summary>
        /// Precedence is the DataView's flag first, then IBindingList.AllowRemove, then a writable
        /// IList; with no source it is false. AllowNew and AllowEdit below follow the same order
        /// with their matching flags.
        /// </summary>
        internal bool AllowDelete()
        {
            DataView dataView = GetDataView(false);
            if (dataView != null)
            {
                return dataView.AllowDelete;
            }
            IList list = GetListSource();
            if (list != null)
            {
                if (list is IBindingList iBindingList)
                {
                    return iBindingList.AllowRemove;
                }
                return !list.IsReadOnly;
            }
            return false;
        }
        internal bool AllowNew()
        {
            DataView dataView = GetDataView(false);
            if (dataView != null) return dataView.AllowNew;
            IList list = GetListSource();
            if (list != null)
            {
                if (list is IBindingList iBindingList)
                {
                    return iBindingList.AllowNew;
                }
                return !list.IsReadOnly;
            }
            return false;
        }
        internal bool AllowEdit()
        {
            DataView dataView = GetDataView(false);
            if (dataView != null)
            {
                return dataView.AllowEdit;
            }
            IList list = GetListSource();
            if (list != null)
            {
                if (list is IBindingList iBindingList)
                {
                    return iBindingList.AllowEdit;
                }
                return !list.IsReadOnly;
            }
            return false;
        }
        /// <summary>
        /// get DataView of dataSource
        /// </summary>
        /// <param name="create"></param>
        /// <returns></returns>
        public virtual DataView GetDataView(bool create)
        {
            // While the UI manager handles the source, no DataView is exposed, and callers fall
            // through to their list branches.
            if (_isShouldResolved) 
                return null;

            bool flag;
            string filter, sort;
            DataViewRowState state;

            if (dataView != null)
            {
                // Rebuilding keeps the old view's filter, sort and row-state filter, so a forced
                // re-creation preserves what the user sees; flag records that a previous state
                // exists.
                if (create)
                {
                    DetachEvents();
                    filter = dataView.RowFilter;
                    sort = dataView.Sort;
                    state = dataView.RowStateFilter;
                    flag = true;
                    dataView = null;
                }
                else
                    return this.dataView;
            }
            else
            {
                filter = null;
                sort = null;
                state = DataViewRowState.None;
                flag = false;
            }

            // A derived class can supply the view from elsewhere; only when it declines is the
            // view built from _dataSource. The ref argument is the cached field itself, so the
            // built view is stored directly.
            if (!GetParentDataView(ref dataView))
            {
                if (_dataSource == null)
                    return null;

                GetDataViewFromDataSource(ref dataView, this._dataSource);
            }

            if (dataView != null)
            {
                // Filter and sort are reapplied only when non-empty. The row-state filter is
                // reapplied only during a rebuild, because on first creation state holds
                // DataViewRowState.None, which is not meant to be applied.
                if (filter != null && filter.Length > 0)
                    dataView.RowFilter = filter;

                if (sort != null && sort.Length > 0)
                    dataView.Sort = sort;

                if (flag && !state.Equals(dataView.RowStateFilter))
                    dataView.RowStateFilter = state;

                // Detaching before attaching ensures the handler is hooked exactly once to the new
                // view instead of being added again on each rebuild.
                dataLength = dataView.Count;
                DetachEvents();
                AttachEvents(true);
            }

            return dataView;
        }
        /// <summary>
        /// Default: no parent view, so GetDataView builds from the data source.
        /// </summary>
        internal virtual bool GetParentDataView(ref DataView dataView) => false;

        /// <summary>
        ///use to initialize the dataview. 
        /// </summary>
        /// <param name="dataView">DataView to be generated</param>
        /// <param name="dataSource">_dataSource or DataSource, maybe the value is different.</param>
        protected virtual void GetDataViewFromDataSource(ref DataView dataView, object dataSource)
        {
            // Fills the view only when it is still null. For a DataSet or DataViewManager the
            // table is chosen by DataMember: an exact table name first, then the text before the
            // first '.', then the first table. For example, DataMember "Orders.Details" with no
            // table of that exact name binds table "Orders". A DataTable source uses its
            // DefaultView, and a DataView source is used as is.
            if (dataView == null)
            {
                DataSet dataSet = GetDataSetOrDataViewManager();
                if (dataSet != null)
                {
                    // A DataSet without tables yields no view, and the manager then behaves as
                    // having no table source.
                    if (dataSet.Tables.Count == 0) return;

                    DataViewManager dataViewManager = dataSet.DefaultViewManager;
                    // A DataViewManager source keeps its own view settings instead of the
                    // DataSet's default view manager.
                    if (this._dataSource is DataViewManager)
                        dataViewManager = (DataViewManager)this._dataSource;

                    if (this._dataMember != null)
                    {
                        if (dataSet.Tables.Contains(this._dataMember))
                            dataView = dataViewManager.CreateDataView(dataSet.Tables[this._dataMember]);
                        else
                        {
                            int index2 = this._dataMember.IndexOf(".");
                            string text = (index2 > -1) ? this._dataMember.Substring(0, index2) : null;
                            if (text != null && dataSet.Tables.Contains(text))
                                dataView = dataViewManager.CreateDataView(dataSet.Tables[text]);
                            else
                            {
                                dataView = dataViewManager.CreateDataView(dataSet.Tables[0]);
                            }
                        }
                    }
                    else
                        dataView = dataViewManager.CreateDataView(dataSet.Tables[0]);
                }

                if (_dataSource != null && _dataSource is DataTable)
                {
                    // After this, DataTable.DataSet is non-null, which is what Clear and
                    // SetValueWithoutCheckingBound inspect to read EnforceConstraints.
                    if (((DataTable)this._dataSource).DataSet == null)
                    {
                        //Creat a DateSet and add dataTable to use constriants
                        DataSet datasetTmp = new DataSet();
                        datasetTmp.Tables.Add((DataTable)this._dataSource);
                    }
                    dataView = ((DataTable)this._dataSource).DefaultView;
                }

                if (_dataSource != null && _dataSource is DataView)
                    dataView = ((DataView)this._dataSource);
            }
        }

        /// <summary>
        /// Returns the DataSet behind a DataSet or DataViewManager source, and null for every other
        /// source or whenever a source collection list is set.
        /// </summary>
        private DataSet GetDataSetOrDataViewManager()
        {
            if (this._sourceCollectionList != null) return null;

            if (this._dataSource is DataSet)
                return (DataSet)this._dataSource;
            if (this._dataSource is DataViewManager)
                return ((DataViewManager)this._dataSource).DataSet;

            return null;
        }
        /// <summary>
        /// With collection false it returns every item property and caches the result, reusing the
        /// cache on later calls whatever the type argument is. With collection true it returns only
        /// properties whose type implements IList or IListSource, except arrays of primitive
        /// elements, and that list is never cached. Descriptors come from ITypedList first, then
        /// from the first item when it is an ICustomTypeDescriptor, and otherwise from the type.
        /// </summary>
        public virtual PropertyDescriptorCollection GetProperties(Type type, bool collection)
        {
            if (cachedPropertyDescriptors != null && !collection)
            {
                return cachedPropertyDescriptors;
            }
            ArrayList arrayList = new ArrayList();
            PropertyDescriptorCollection propertyDescriptorCollection = null;
            IList listSource = this.GetListSource();
            PropertyDescriptorCollection propertyDescriptorCollection2;
            if (listSource is ITypedList)
            {
                propertyDescriptorCollection = ((ITypedList)listSource).GetItemProperties(new PropertyDescriptor[0]);
            }
            else
            {
                object obj = null;
                // Only the first item is inspected; an empty list or a null first item falls
                // through to the type's properties.
                if (listSource != null && listSource.Count > 0)
                {
                    obj = listSource[0];
                }
                if (obj != null && obj is ICustomTypeDescriptor)
                {
                    var x = new PropertyDescriptorCollection(null);
                    x = TypeDescriptor.GetProperties(obj);
                    if (this.AutoGenerateColumns)
                    {
                        for (int i = 0; i < x.Count; i++)
                        {
                            PropertyDescriptor y = x[i];
                            // While auto-generating, names starting with '#' are left out of the
                            // column set. The index steps back so the element that moves into slot
                            // i is still checked.
                            if (y.Name != null && y.Name.StartsWith("#"))
                            {
                                x.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                    propertyDescriptorCollection = x;
                }
                else if (type != null)
                {
                    propertyDescriptorCollection = TypeDescriptor.GetProperties(type);
                }
            }
            if (propertyDescriptorCollection != null)
            {
                foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
                {
                    if (collection)
                    {
                        // Example: a property of type List<Order> is kept, int[] is dropped
                        // because its elements are primitive, and string[] is kept because string
                        // is not primitive.
                        if ((propertyDescriptor.PropertyType.GetInterface("IList") != null || propertyDescriptor.PropertyType.GetInterface("IListSource") != null) && (!propertyDescriptor.PropertyType.IsArray || !propertyDescriptor.PropertyType.HasElementType || !propertyDescriptor.PropertyType.GetElementType().IsPrimitive))
                        {
                            arrayList.Add(propertyDescriptor);
                        }
                    }
                    else
                    {
                        arrayList.Add(propertyDescriptor);
                    }
                }
            }
            // The result is always a new collection, which is empty when no descriptors were
            // found.
            propertyDescriptorCollection2 = new PropertyDescriptorCollection((PropertyDescriptor[])(arrayList.ToArray(typeof(PropertyDescriptor))));
            if (!collection)
            {
                cachedPropertyDescriptors = propertyDescriptorCollection2;
            }
            return propertyDescriptorCollection2;
        }
        /// <summary>
        /// Hook run by SetDataSource before the old source is dropped; empty here.
        /// </summary>
        protected virtual void ProcessDataSourceChanging()
        {

        }

        /// <summary>
        /// Hook run after columns are generated for the new source and before AfterSetDataSource;
        /// empty here.
        /// </summary>
        protected virtual void ProcessDataSourceChanged(bool noitifyUI)
        {
        }
        private protected void ResolveDataSourceChanges(object dataSource)
        {
            // Asks the workbook set's original UI manager whether it takes over this source, and
            // stores the answer in _isShouldResolved. When it does and the source raises
            // CollectionChanged, OnSourceCollectionContentChanged is subscribed; SetDataSource
            // removes that subscription when the source is replaced.
            _sourceCollectionList = null;
            UI.UIManager uiManager = Worksheet.Workbook.WorkbookSet._uiManagerOrigin;
            if (uiManager != null)
            {
                if (_isShouldResolved = uiManager.ResolveDataSource(dataSource))
                {
                    if (dataSource is System.Collections.Specialized.INotifyCollectionChanged c)
                    {
                        c.CollectionChanged += this.OnSourceCollectionContentChanged;
                    }
                }
            }
        }
        internal virtual void BeforeSetDataSource()
        {
            // An empty list, not null: GetDataSourceRow and RowCount treat a zero-length map as
            // identity until rows are inserted into it.
            _rowIndexes = new List<int>();
        }
        internal void SetDataSource(object value, bool initializing, bool notifyUI = false)
        {
            // Assigning the same reference does nothing, so no events are detached and no columns
            // are rebuilt.
            if (_dataSource == value) return;

            if (this._isShouldResolved)
            {
                // Undoes the subscription added in ResolveDataSourceChanges so the outgoing
                // collection no longer calls back into this manager.
                if (this._dataSource is System.Collections.Specialized.INotifyCollectionChanged b)
                {
                    b.CollectionChanged -= this.OnSourceCollectionContentChanged;
                }
                this._isShouldResolved = false;
            }
            // DetachEvents reads _dataSource and dataView to unhook them, so it must run before
            // those fields are cleared.
            DetachEvents();
            ProcessDataSourceChanging();
            _dataSource = null;
            dataView = null;
            SetIsUsedDataBinding(false);
            if (!initializing)
            {
                BeforeSetDataSource();
                if (_autoGenerateColumns && _columns != null)
                {
                    _columns.Clear();
                }
                unBoundNewRowIndex = -1;
            }
            _dataSource = value;
            // The cache is cleared after the new source is stored so the next GetProperties call
            // reads the new item type.
            cachedPropertyDescriptors = null;

            // Attaching subscribes an IBindingList source and, since dataView is null here, builds
            // the view through GetCurrentDataView. The steps after it then run in order: column
            // generation, the changed hook, then AfterSetDataSource.
            AttachEvents(true);
            ProcessGeneratingColumns(value, initializing);
            ProcessDataSourceChanged(notifyUI);
            AfterSetDataSource(initializing, notifyUI);
        }
        /// <summary>
        /// A derived class returns false to stop AttachEvents from subscribing to an IBindingList
        /// source directly.
        /// </summary>
        internal virtual bool AllowEventForBindingList()
        {
            return true;
        }
        /// <summary>
        /// Passing false makes this a no-op, and _eventsAttached prevents a second subscription.
        /// When no view is cached, GetCurrentDataView builds one, and GetDataView then detaches and
        /// reattaches so the view gets hooked. Otherwise the view is hooked here, except when it is
        /// the same object as an IBindingList source that is already subscribed above, which would
        /// fire the handler twice.
        /// </summary>
        internal void AttachEvents(bool previousState = true)
        {
            if (previousState && !this._eventsAttached)
            {
                this._eventsAttached = true;
                if (AllowEventForBindingList())
                {
                    if (this._dataSource is IBindingList iBindingList && !(this._dataSource is DataViewManager))
                    {
                        dataLength = iBindingList.Count;
                        iBindingList.ListChanged += this.OnDataViewChanged;
                    }
                }
                if (dataView == null)
                {
                    GetCurrentDataView();
                }
                else if (!(AllowEventForBindingList() && ReferenceEquals(this.dataView, this._dataSource))) this.dataView.ListChanged += this.OnDataViewChanged;
            }
        }
        /// <summary>
        /// Returns true only when handlers were attached and have now been removed. A DataView
        /// source is both the view and an IBindingList, so the second removal finds nothing left to
        /// remove.
        /// </summary>
        internal bool DetachEvents()
        {
            if (_eventsAttached)
            {
                if (this.dataView != null)
                {
                    this.dataView.ListChanged -= this.OnDataViewChanged;
                }
                if (this._dataSource is IBindingList b && !(this._dataSource is DataViewManager))
                {
                    b.ListChanged -= this.OnDataViewChanged;
                }
                _eventsAttached = false;
                return true;
            }
            return false;
        }
        public bool AutoGenerateColumns
        {
            get
            {
                return _autoGenerateColumns;
            }
            set
            {
                SetAutoGenerateColumns(value);
            }
        }
        /// <summary>
        /// No-op when the value does not change; otherwise the column map is regenerated or cleared
        /// at once.
        /// </summary>
        private protected virtual void SetAutoGenerateColumns(bool value, bool notify = false)
        {
            if (_autoGenerateColumns == value) return;

            _autoGenerateColumns = value;
            RefreshAutoColumns();
        }
        /// <summary>
        /// Runs only when the derived class allows generation. When enabled, the column count is
        /// the DataTable's column count, or max(ItemPropertyCount, 1) for a list, or else the
        /// current BindingColumnCount. Sheet column i is then mapped to source column i, and a
        /// UI-generated cell type is applied. For example, a List&lt;string&gt; gets one column
        /// typed from string. When disabled with a source present, every mapping is cleared.
        /// </summary>
        private protected void RefreshAutoColumns()
        {
            if (CanGenerateColumns())
            {
                if (_autoGenerateColumns)
                {
                    //if we need to automatically generate columns, lets do all that here
                    int num = BindingColumnCount;
                    DataTable dataTable = GetDataTable();
                    if (dataTable != null)
                        num = dataTable.Columns.Count;
                    else
                    {
                        IList listSource = GetListSource();
                        if (listSource != null)
                            num = Math.Max(ItemPropertyCount, 1);
                    }
                    BindingColumnCount = num;
                    for (int i = 0; i < num; i++)
                    {
                        SetModelDataColumn(i, i);
                        Type type = GetDataColumnType(i);
                        ICellType v = GenerateCellType(type);
                        if (v != null)
                        {
                            SetColumnCellType(i, v);
                        }
                    }
                }
                else
                    if (DataSourceInternal != null) _columns.Clear();
            }
        }

        private protected UI.UIManager GetUIManager()
        {
            // Returns null unless a UI manager is attached, in which case GenerateCellType yields
            // null and RefreshAutoColumns applies no cell types.
            var workbookSet = Worksheet.Workbook.WorkbookSet;
            if (workbookSet._isUIManagerAttached)
                return workbookSet._uiManager;
            else
                return null;
        }

        private ICellType GenerateCellType(Type type)
        {
            UI.UIManager uiManager = this.GetUIManager();
            if (uiManager != null)
            {
                return uiManager.GenerateCellType(type);
            }
            return null;
        }
        public virtual bool DataAllowAddNew
        {
            get { return _allowAddNew; }
            set
            {
                _allowAddNew = value;
            }
        }

        /// <summary>
        /// Explicit interface member that does nothing at this level.
        /// </summary>
        void IDataManager.AddUnboundRows(int row, int count)
        {
        }
        /// <summary>
        /// Resolves a source column index by name, or returns -1 when the name is unknown or the
        /// item type cannot be determined.
        /// </summary>
        public int GetColumnIndex(string columnName)
        {
            PropertyDescriptorCollection propertyDescriptorCollection = null;
            return FindColumnIndex(columnName, ref propertyDescriptorCollection);
        }
        /// <summary>
        /// The ref parameter lets a caller resolving many names, such as UpdateColumnIndexes, fetch
        /// the descriptors once and reuse them. Property lookup passes ignoreCase true, so "price"
        /// matches a property named Price.
        /// </summary>
        private protected int FindColumnIndex(string columnName, ref PropertyDescriptorCollection properties)
        {
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                return dataTable.Columns.IndexOf(columnName);
            }
            if (properties == null)
            {
                Type itemType = this.ItemType;
                if (itemType == null)
                {
                    return -1;
                }
                properties = GetProperties(itemType, false);
            }
            PropertyDescriptor p = properties.Find(columnName, true);
            if (p != null)
            {
                return properties.IndexOf(p);
            }
            return -1;
        }
        /// <summary>
        /// Lookup order is the DataTable column, then the item property at the mapped index, then
        /// the name stored in ColumnInfo, which covers names that did not resolve to a source
        /// column. Lists of plain values return null even for column 0.
        /// </summary>
        public string GetDataColumnName(int column)
        {
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataSourceColumn = GetDataSourceColumn(column);
                    if (dataSourceColumn >= 0)
                    {
                        return dataTable.Columns[dataSourceColumn].ColumnName;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type itemType = ItemType;
                    PropertyDescriptorCollection properties = GetProperties(itemType, false);
                    int dataSourceColumn2 = GetDataSourceColumn(column);
                    if (dataSourceColumn2 >= 0 && dataSourceColumn2 < properties.Count)
                    {
                        return properties[dataSourceColumn2].Name;
                    }
                }
                if (_columns.Length > column && _columns[column] != null)
                {
                    return _columns[column].ColumnName;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the stored ColumnInfo.Index, which can be -1 for a name that did not resolve.
        /// Without a mapping, only column 0 of a list with property-less items maps to source
        /// column 0. For example, with a List&lt;string&gt; column 0 gives 0 and column 1 gives -1.
        /// </summary>
        public int GetDataSourceColumn(int column)
        {
            ColumnInfo columnInfo = _columns[column];
            if (columnInfo == null)
            {
                if (GetCurrentDataView() == null)
                {
                    var list = GetListSource();
                    if (list != null && ItemPropertyCount == 0 && column == 0)
                        return 0;
                }
                return -1;
            }
            return columnInfo.Index;
        }
        /// <summary>
        /// A null map binds every non-negative row, with no upper bound checked here. With a map,
        /// the row must fall inside it and not be marked -1. When IgnoreDataSourceData is true, no
        /// row is bound.
        /// </summary>
        public virtual bool IsRowBound(int row)
        {
            if (row >= 0 && !IgnoreDataSourceData)
            {
                var rowIndexes = _rowIndexes;
                return rowIndexes == null || (row < rowIndexes.Count && rowIndexes[row] >= 0);
            }
            return false;
        }
        /// <summary>
        /// Binds a sheet column by source name. An empty name unbinds it. Otherwise ClearColumn
        /// runs, and the name is looked up in the DataTable or among the item properties. A name
        /// that is not found is still stored, with Index -1, so UpdateColumnIndexes can resolve it
        /// later. NoitifyChange(-1, column, -1, 1) fires only when the effective name differs from
        /// the previous one.
        /// </summary>
        public virtual void SetModelDataColumn(int column, string columnName)
        {
            string dataColumnName = GetDataColumnName(column);
            if (string.IsNullOrEmpty(columnName))
            {
                _columns[column] = null;
                if (dataColumnName != null)
                {
                    NoitifyChange(-1, column, -1, 1);
                }
                return;
            }
            
            ClearColumn(column);
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                // DataColumnCollection's string indexer gives null for an unknown name, which
                // selects the branch that keeps the name with Index -1.
                DataColumn dataColumn = dataTable.Columns[columnName];
                if (dataColumn != null)
                {
                    ColumnInfo info = new ColumnInfo(dataColumn.ColumnName, dataColumn.DataType);
                    info.Index = dataTable.Columns.IndexOf(dataColumn.ColumnName);
                    _columns[column] = info;

                    if ((dataColumnName != dataColumn.ColumnName))
                    {
                        NoitifyChange(-1, column, -1, 1);
                    }
                }
                else
                {
                    ColumnInfo info = new ColumnInfo(columnName, null);
                    info.Index = -1;
                    _columns[column] = info;

                    if (dataColumnName != null)
                    {
                        NoitifyChange(-1, column, -1, 1);
                    }
                }
            }
            else 
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type itemType = ItemType;
                    // For lists of plain values nothing is stored after ClearColumn, since those
                    // lists only bind column 0 implicitly.
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection properties = GetProperties(itemType, false);
                        PropertyDescriptor p = properties[columnName];
                        if (p != null)
                        {
                            ColumnInfo info = new ColumnInfo(p.Name, p.PropertyType);
                            info.Index = properties.IndexOf(p);
                            _columns[column] = info;

                            if (dataColumnName != p.Name)
                            {
                                NoitifyChange(-1, column, -1, 1);
                            }
                        }
                        else
                        {
                            ColumnInfo info = new ColumnInfo(columnName, null);
                            info.Index = -1;
                            _columns[column] = info;

                            if (dataColumnName != null)
                            {
                                NoitifyChange(-1, column, -1, 1);
                            }
                        }
                    }
                }
                else
                {
                    //DataSource is Null , Table can't sure .
                    ColumnInfo info = new ColumnInfo(columnName, null);
                    info.ColumnName = columnName;
                    info.DataType = null;
                    info.Index = -1;
                    _columns[column] = info;
                }
            }
        }
        private protected virtual IList GetListSource(bool refresh)
        {
            // DataSet and DataTable also implement IListSource and DataView implements IList, so
            // they are excluded first to keep them on the DataView path. An IList is returned
            // directly, and an IListSource yields its GetList result.
            if (DataSource is DataSet || DataSource is DataTable || DataSource is DataView)
            {
                return null;
            }
            if (DataSource is IList)
            {
                return (IList)_dataSource;
            }
            if (DataSource is IListSource)
            {
                return ((IListSource)DataSource).GetList();
            }
            return null;
        }
        public virtual IList GetListSource()
        {
            return GetListSource(false);
        }

        /// <summary>
        /// Change-notification hook with the arguments row, column, rowCount, columnCount, where -1
        /// marks "all"; empty at this level.
        /// </summary>
        internal virtual void NoitifyChange(int row, int column, int rowCount, int ColumnCount, bool modelUpate = true)
        {
        }

        /// <summary>
        /// Cached once found. For an array source the element type is cached. Otherwise a typed int
        /// indexer whose type is not object gives the type, which this branch returns without
        /// storing it in _itemType. Failing that, the runtime type of the first non-null item is
        /// cached. Exceptions from the reflection lookup or enumeration are swallowed and give
        /// null.
        /// </summary>
        public Type ItemType
        {
            get
            {
                if (_itemType != null)
                {
                    return _itemType;
                }
                IList list = GetListSource();
                if (list != null)
                {
                    Type elementType = list.GetType().GetElementType();
                    if (elementType != null)
                    {
                        isNullable = IsNullableType(elementType);
                        _itemType = elementType;
                        return elementType;
                    }
                    try
                    {
                        PropertyInfo property = list.GetType().GetProperty("Item", new Type[] { typeof(int) });
                        if (property != null && (!property.PropertyType.Equals(typeof(object))))
                        {
                            isNullable = IsNullableType(property.PropertyType);
                            return property.PropertyType;
                        }
                        foreach (object obj in list)
                        {
                            if (obj != null)
                            {
                                elementType = obj.GetType();
                                isNullable = IsNullableType(elementType);
                                _itemType = elementType;
                                return elementType;
                            }
                        }
                    }
                    catch { }
                }
                return null;
            }
            set
            {
                // Assigning the type resets the descriptor cache and the nullability flag, and for
                // list sources Init rebuilds the bound area.
                cachedPropertyDescriptors = null; //to reget
                _itemType = value;
                isNullable = IsNullableType(_itemType);
                IList list = GetListSource();
                if (list != null)
                {
                    Init();
                }
            }
        }
        /// <summary>
        /// True only for a closed Nullable&lt;T&gt;: int? gives true, while int and the open
        /// Nullable&lt;&gt; give false.
        /// </summary>
        private protected bool IsNullableType(Type type)
        {
            return ((type != null) && (type.IsGenericType && !type.IsGenericTypeDefinition && (typeof(Nullable<>) == type.GetGenericTypeDefinition())));
        }
        /// <summary>
        /// Zero means each item is bound as one value. This holds for string items,
        /// Nullable&lt;T&gt; items, and items of unknown type unless the list is an ITypedList.
        /// Otherwise it is the count of GetProperties(type, false), for example 3 for a class with
        /// three public properties.
        /// </summary>
        public int ItemPropertyCount
        {
            get
            {
                Type type = ItemType;
                PropertyDescriptorCollection properties;
                if (type != null && type != typeof(string) && !isNullable)
                {
                    properties = GetProperties(type, false);
                    return properties.Count;
                }
                IList list = GetListSource();
                if (list is ITypedList)
                {
                    PropertyDescriptorCollection descriptorCollection = GetProperties(_itemType, false);
                    return descriptorCollection.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// Same precedence as GetDataColumnName: DataTable column type, then a single-column string
        /// list, then the mapped property's type, then the DataType stored in ColumnInfo.
        /// </summary>
        public Type GetDataColumnType(int column)
        {
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataSourceColumn = GetDataSourceColumn(column);
                    if (dataSourceColumn >= 0)
                    {
                        return dataTable.Columns[dataSourceColumn].DataType;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    if (ItemType == typeof(string) && ColumnCount == 1)
                    {
                        return typeof(string);
                    }
                    if (ItemPropertyCount > 0)
                    {
                        Type itemType = ItemType;
                        PropertyDescriptorCollection properties = GetProperties(itemType, false);
                        int dataSourceColumn2 = GetDataSourceColumn(column);
                        if (dataSourceColumn2 >= 0 && dataSourceColumn2 < properties.Count)
                        {
                            return properties[dataSourceColumn2].PropertyType;
                        }
                    }
                }
                if (_columns.Length > column && _columns[column] != null)
                {
                    return _columns[column].DataType;
                }
            }
            return null;
        }
        /// <summary>
        /// Binds a sheet column to a source column by position. An index outside the table's
        /// columns or the item properties throws ArgumentOutOfRangeException. With no source, or
        /// with a list of plain values, nothing is stored.
        /// </summary>
        public void SetModelDataColumn(int column, int value)
        {
            int dataSourceColumn = GetDataSourceColumn(column);
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                if (value < 0 || value >= dataTable.Columns.Count)
                {
                    throw new ArgumentOutOfRangeException("InvalidIndex ");
                }
                DataColumn dataColumn = dataTable.Columns[value];
                if (dataColumn != null)
                {
                    ColumnInfo info = new ColumnInfo(dataColumn.ColumnName, dataColumn.DataType);
                    info.Index = value;
                    _columns[column] = info;
                }
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type itemType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        PropertyDescriptorCollection properties = GetProperties(_itemType, false);
                        if (value < 0 || value >= properties.Count)
                        {
                            throw new ArgumentOutOfRangeException("RalraNo.InvalidIndex");
                        }
                        PropertyDescriptor p = properties[value];
                        if (p != null)
                        {
                            ColumnInfo info = new ColumnInfo(p.Name, p.PropertyType);
                            info.Index = value;
                            _columns[column] = info;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Events are detached first because DetachEvents needs the view and source references that
        /// are cleared next.
        /// </summary>
        public virtual void Dispose()
        {
            this.DetachEvents();
            this.dataView = null;
            this._sourceCollectionList = null;
            this._dataSource = null;
            this._columns?.Clear();
        }
        /// <summary>
        /// Mirrors GetDataColumnName but returns DataColumn.Caption or
        /// PropertyDescriptor.DisplayName, falling back to the stored column name.
        /// </summary>
        public string GetDataColumnCaption(int column)
        {
            if (0 <= column && column < ColumnCount)
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataSourceColumn = GetDataSourceColumn(column);
                    if (dataSourceColumn >= 0)
                    {
                        return dataTable.Columns[dataSourceColumn].Caption;
                    }
                }
                IList list = GetListSource();
                if (list != null)
                {
                    if (ItemPropertyCount == 0)
                    {
                        return null;
                    }
                    Type itemType = ItemType;
                    PropertyDescriptorCollection properties = GetProperties(itemType, false);
                    int dataSourceColumn2 = GetDataSourceColumn(column);
                    if (dataSourceColumn2 >= 0 && dataSourceColumn2 < properties.Count)
                    {
                        return properties[dataSourceColumn2].DisplayName;
                    }
                }
                if (_columns.Length > column && _columns[column] != null)
                {
                    return _columns[column].ColumnName;
                }
            }
            return null;
        }
        /// <summary>
        /// Re-resolves every stored column name to its current source index after the source's
        /// columns may have shifted. Names no longer present get -1. The descriptors are fetched at
        /// most once, through the ref argument of FindColumnIndex.
        /// </summary>
        private protected void UpdateColumnIndexes()
        {
            int num = -1;
            SparseArray<ColumnInfo> columns = this._columns;
            PropertyDescriptorCollection properties = null;
            // NextNonEmptyIndex starting from -1 yields the first mapped column, and the loop ends
            // when it returns a negative index.
            num = columns.NextNonEmptyIndex(num);
            while (num >= 0)
            {
                ColumnInfo columnInfo = columns[num];
                columnInfo.Index = FindColumnIndex(columnInfo.ColumnName, ref properties);
                num = columns.NextNonEmptyIndex(num);
            }
        }
        /// <summary>
        /// Row and column here are source positions, not sheet positions. DBNull is reported as
        /// null. Any exception while reading the view, such as an index out of range, yields false.
        /// For lists of plain values only column 0 succeeds, returning the item itself.
        /// </summary>
        internal bool TryGetValue(int row, int column, out object value)
        {
            var dataView = GetCurrentDataView();
            if (dataView != null)
            {
                if (column >= 0 && row >= 0 && row < dataView.Count)
                {
                    try
                    {
                        value = dataView[row][column];
                        if (value == DBNull.Value)
                            value = null;
                        return true;
                    }
                    catch { }
                }
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    int rowind = row;
                    if (rowind >= 0 && rowind < list.Count)
                    {
                        value = list[rowind];
                        if (ItemPropertyCount == 0)
                        {
                            if (column == 0)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            PropertyDescriptorCollection properties = GetProperties(_itemType, false);
                            if (column >= 0)
                            {
                                PropertyDescriptor p = properties[column];
                                value = p.GetValue(value);
                                return true;
                            }
                        }
                    }
                }
            }
            value = null;
            return false;
        }
        public void Init()
        {
            if (_autoGenerateColumns && _columns != null)
            {
                _columns.Clear();
            }
            DataView dataView = GetCurrentDataView();
            if (dataView != null)
            {
                ReInit(dataView.Count, dataView.Table.Columns.Count);
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    ReInit(list.Count, Math.Max(ItemPropertyCount, 1));
                }
            }
        }
        /// <summary>
        /// Reuses the existing list in place when there is one, so references to _rowIndexes stay
        /// valid. For example, count 3 gives [0, 1, 2].
        /// </summary>
        private protected List<int> CreateSequentialRowIndexes(int count)
        {
            List<int> list = _rowIndexes;
            if (list != null)
            {
                list.Clear();
            }
            else
            {
                _rowIndexes = list = new List<int>();
            }
            for (int i = 0; i < count; i++)
            {
                list.Add(i);
            }
            return list;
        }
        private protected List<int> GetOrCreateRowIndexes(int count)
        {
            // An existing map is returned as is, whatever its length, and count is used only when
            // a new identity map is built.
            return (_rowIndexes) ?? CreateSequentialRowIndexes(count);
        }
        /// <summary>
        /// Inserts count rows at sheet row row, optionally adding them to the source, and keeps
        /// _rowIndexes consistent. addUnboundRow inserts -1 entries that are backed by no source
        /// item. skipProcessingRowIndexes leaves the map alone. A DataTable source is handled first
        /// and returns; otherwise a list source is used.
        /// </summary>
        internal virtual void InsertRows(int row, int count, bool updateDataSource, bool addUnboundRow, bool skipProcessingRowIndexes = false)
        {
            int num = row;
            int num2 = num;
            // A fresh view is created only when the source is being changed and none is cached
            // yet.
            DataView dataView = GetDataView(updateDataSource && this.dataView == null);
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                // The view may be sorted or filtered, so the table position is found through the
                // view row at row, or the last view row when appending. For example, if view row 2
                // is table row 5, new rows go at table index 5, and appending after a last view
                // row at table index 7 uses index 8. With an empty view, num stays equal to row.
                bool flag = row >= 0 && row < dataView.Count;
                int num3 = (flag) ? row : (dataView.Count - 1);
                if (dataView.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        if (dataTable.Rows[i] == dataView[num3].Row)
                        {
                            num = ((flag) ? i : (i + 1));
                            break;
                        }
                    }
                }
                // count2 is the view size before inserting, and flag2 marks an append past the end
                // of the view.
                int count2 = GetCurrentDataView().Count;
                bool flag2 = row >= count2;
                for (int j = 0; j < count; j++)
                {
                    if (updateDataSource)
                    {
                        int count3 = dataTable.Rows.Count;
                        DataRow dataRow = dataTable.NewRow();
                        for (int k = 0; k < dataTable.Columns.Count; k++)
                        {
                            // Column defaults other than null and DBNull are written into the new
                            // row before it is added.
                            if (dataTable.Columns[k].DefaultValue != null && dataTable.Columns[k].DefaultValue != DBNull.Value)
                            {
                                dataRow[k] = dataTable.Columns[k].DefaultValue;
                            }
                        }
                        AddRowToParent(ref dataRow, dataTable);
                        dataTable.Rows.InsertAt(dataRow, num + j);
                        // If the view did not grow, for example because its filter hides the new
                        // row, the method returns at once: the remaining rows are not inserted and
                        // the map is not updated.
                        if (GetCurrentDataView().Count == count2)
                        {
                            return;
                        }
                        this.dataLength++;
                        // Source indexes at or after the insert point are shifted up, then the new
                        // entry is inserted. For example, map [0,1,2] with an insert at row 1
                        // becomes [0,2,3] and then [0,1,2,3]. When appending, the new entry is
                        // count2+j instead.
                        if (this._rowIndexes != null && !skipProcessingRowIndexes)
                        {
                            for (int m = 0; m < this._rowIndexes.Count; m++)
                            {
                                if (this._rowIndexes[m] >= row + j)
                                {
                                    this._rowIndexes[m] = this._rowIndexes[m] + 1;
                                }
                            }
                            this._rowIndexes.Insert(row + j, flag2 ? (count2 + j) : (row + j));
                        }
                    }
                    else if (this._rowIndexes != null && !skipProcessingRowIndexes)
                    {
                        // Without a source change, a bound insert shifts and inserts like above,
                        // while an unbound insert only adds -1. For example, [0,1,2] becomes
                        // [0,-1,1,2].
                        if (!addUnboundRow)
                        {
                            for (int n = 0; n < this._rowIndexes.Count; n++)
                            {
                                if (this._rowIndexes[n] >= row + j)
                                {
                                    this._rowIndexes[n] = this._rowIndexes[n] + 1;
                                }
                            }
                            this._rowIndexes.Insert(row + j, row + j);
                        }
                        else
                        {
                            this._rowIndexes.Insert(row + j, -1);
                        }
                    }
                }
                return;
            }
            IList list = GetListSource();
            if (list != null)
            {
                int count4 = list.Count;
                if (updateDataSource)
                {
                    Type itemType = ItemType;
                    if (ItemPropertyCount == 0)
                    {
                        // Plain-value items are inserted at the sheet position, or appended when
                        // row is past the end. Strings get string.Empty, other known types a
                        // default instance through Activator.CreateInstance, and an unknown type
                        // null.
                        bool flag3 = row >= count4;
                        int num4 = flag3 ? count4 : row;
                        for (int l = 0; l < count; l++)
                        {
                            if (!addUnboundRow)
                            {
                                if (itemType == null)
                                {
                                    list.Insert(num4 + l, null);
                                }
                                else if (itemType != typeof(string))
                                {
                                    list.Insert(num4 + l, Activator.CreateInstance(itemType));
                                }
                                else
                                {
                                    list.Insert(num4 + l, string.Empty);
                                }
                                if (!skipProcessingRowIndexes)
                                {
                                    // The identity map is created lazily and only for inserts
                                    // inside the existing rows; appending at the end keeps the
                                    // implicit identity correct without a map.
                                    if (this._rowIndexes == null && row < count4)
                                    {
                                        this._rowIndexes = GetOrCreateRowIndexes(dataLength);
                                    }
                                    if (this._rowIndexes != null)
                                    {
                                        for (int num5 = 0; num5 < this._rowIndexes.Count; num5++)
                                        {
                                            if (this._rowIndexes[num5] >= row + l)
                                            {
                                                this._rowIndexes[num5] = this._rowIndexes[num5] + 1;
                                            }
                                        }
                                        this._rowIndexes.Insert(row + l, flag3 ? (count4 + l) : (row + l));
                                    }
                                }
                            }
                            else if (this._rowIndexes != null)
                            {
                                this._rowIndexes.Insert(row + l, -1);
                            }
                        }
                    }
                    else
                    {
                        // Items with properties are always appended to the list, and the map
                        // places them at the sheet row instead. For example, three items and an
                        // insert at row 1 append source item 3, and the map [0,1,2] becomes
                        // [0,3,1,2]. Existing entries need no shift because the new source index
                        // follows all of them.
                        for (int num6 = 0; num6 < count; num6++)
                        {
                            if (!addUnboundRow)
                            {
                                object value = string.Empty;
                                if (itemType != typeof(string))
                                {
                                    value = Activator.CreateInstance(itemType);
                                }
                                // The map is built from the pre-insert count count4 before Add, so
                                // it covers only the items that already existed.
                                if (skipProcessingRowIndexes && row < count4)
                                {
                                    this._rowIndexes = GetOrCreateRowIndexes(count4);
                                }
                                list.Add(value);
                                if (!skipProcessingRowIndexes)
                                {
                                    if (this._rowIndexes == null && row < count4)
                                    {
                                        this._rowIndexes = GetOrCreateRowIndexes(count4);
                                    }
                                    if (this._rowIndexes != null)
                                    {
                                        this._rowIndexes.Insert(row + num6, count4 + num6);
                                    }
                                }
                            }
                            else if (this._rowIndexes != null)
                            {
                                this._rowIndexes.Insert(row + num6, -1);
                            }
                        }
                    }
                    dataLength = list.Count;
                }
                else if (this._rowIndexes != null)
                {
                    // Without a source change a list behaves like the DataTable branch; num2 still
                    // holds the original row here.
                    for (int num7 = 0; num7 < count; num7++)
                    {
                        if (!addUnboundRow)
                        {
                            for (int num8 = 0; num8 < this._rowIndexes.Count; num8++)
                            {
                                if (this._rowIndexes[num8] >= num2 + num7)
                                {
                                    this._rowIndexes[num8] = this._rowIndexes[num8] + 1;
                                }
                            }
                            this._rowIndexes.Insert(row + num7, num2 + num7);
                        }
                        else
                        {
                            this._rowIndexes.Insert(row + num7, -1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes count sheet rows starting at row, optionally deleting the matching source items.
        /// row is not advanced because each removal moves the next sheet row into that slot. For
        /// example, map [0,1,2,3] with row 1 and count 2 removes source 1, giving [0,1,2], then the
        /// current source 1, giving [0,1]. Source indexes above each deleted one shift down by one.
        /// </summary>
        internal virtual void RemoveRows(int row, int count, bool updateDataSource)
        {
            if (updateDataSource)
            {
                if (this.unBoundNewRowIndex != -1 && row <= this.unBoundNewRowIndex && row + count > this.unBoundNewRowIndex)
                {
                    this.unBoundNewRowIndex = -1;
                }
            }
            DataView dataView = GetDataView(updateDataSource && this.dataView == null);
            if (dataView != null)
            {
                for (int i = 0; i < count; i++)
                {
                    int dataSourceRow = GetDataSourceRow(row);
                    if (updateDataSource && dataSourceRow >= 0)
                    {
                        // DataRowView.Delete marks the row deleted, which drops it from a view
                        // that shows current rows, so the next lookup in this loop sees the
                        // shifted view.
                        dataView[dataSourceRow].Delete();
                    }
                    if (this._rowIndexes != null)
                    {
                        if (row < this._rowIndexes.Count)
                        {
                            this._rowIndexes.RemoveAt(row);
                        }
                        if (dataSourceRow >= 0)
                        {
                            for (int j = 0; j < this._rowIndexes.Count; j++)
                            {
                                if (this._rowIndexes[j] > dataSourceRow)
                                {
                                    this._rowIndexes[j] = this._rowIndexes[j] - 1;
                                }
                            }
                        }
                    }
                }
                this.dataLength = dataView.Count;
                return;
            }
            IList list = GetListSource();
            if (list != null)
            {
                for (int k = 0; k < count; k++)
                {
                    int dataSourceRow2 = GetDataSourceRow(row);
                    if (updateDataSource && dataSourceRow2 >= 0)
                    {
                        list.RemoveAt(dataSourceRow2);
                    }
                    if (this._rowIndexes != null)
                    {
                        if (row < this._rowIndexes.Count)
                        {
                            this._rowIndexes.RemoveAt(row);
                        }
                        if (dataSourceRow2 >= 0)
                        {
                            for (int l = 0; l < this._rowIndexes.Count; l++)
                            {
                                if (this._rowIndexes[l] > dataSourceRow2)
                                {
                                    this._rowIndexes[l] = this._rowIndexes[l] - 1;
                                }
                            }
                        }
                    }
                }
                this.dataLength = list.Count;
            }
        }
        /// <summary>
        /// Clears a block of data cells. For a DataView, rows are visited bottom-up so that
        /// removing a sheet row does not shift rows still to be visited. A cell is set to DBNull
        /// only when it is bound and editable, and only if its column allows DBNull or constraints
        /// are not enforced. Sheet storage is not touched on this path. Lists delegate to the range
        /// SetValue with null, and any exception is recorded in actionData.Result instead of
        /// propagating.
        /// </summary>
        internal virtual void Clear(int row, int column, int rowCount, int columnCount, ref ActionData actionData, bool ignoreChanged = true, bool includeFormulas=true)
        {
            if (GetCurrentDataView() != null || GetListSource() != null)
            {
                try
                {
                    DataView dataView = GetCurrentDataView();
                    if (dataView != null)
                    {
                        DataSet dataSet = dataView.Table.DataSet;
                        bool flag = dataSet != null && dataSet.EnforceConstraints;
                        for (int i = row + rowCount - 1; i >= row; i--)
                        {
                            DataRowView dataRowView = null;
                            int dataSourceRow = GetDataSourceRow(i);
                            int count = dataView.Count;
                            if (dataSourceRow >= 0 && dataSourceRow < count)
                            {
                                dataRowView = dataView[dataSourceRow];
                            }
                            for (int j = column; j < column + columnCount; j++)
                            {
                                if ((dataRowView != null && IsColumnBound(j)) && IsCellEditable(i, j))
                                {
                                    int dataSourceColumn = GetDataSourceColumn(j);
                                    if (dataView.Table.Columns[dataSourceColumn].AllowDBNull || !flag)
                                    {
                                        dataRowView.Row[dataSourceColumn] = DBNull.Value;
                                    }
                                }
                            }
                            // When the edit made the row leave the view, for example through a
                            // filter, its sheet row is removed unless ignoreChanged is set.
                            if (!ignoreChanged && dataView.Count < count)
                            {
                                RemoveRowIndex(i);
                            }
                        }
                    }
                    else
                    {
                        bool a;
                        SetValue(row, column, row + rowCount - 1, column + columnCount - 1, null, includeFormulas, out a, true, true);
                    }
                }
                catch (Exception ex)
                {
                    actionData.Result = new ActionResult<object>(ex.Message, ex.GetType());
                }
            }
        }
        /// <summary>
        /// Writes one value at data-relative coordinates. A bound cell goes to the source, with
        /// success from that write, and the method returns true. Otherwise the value goes into
        /// sheet storage at the offset position and the method returns false. A formula cell with
        /// ignoreFormula set, or a missing worksheet, is skipped with success false and true
        /// returned.
        /// </summary>
        internal bool SetValue(int row, int column, object value, bool ignoreFormula, out bool success, bool triggerDependencyTree = true, bool commitChanged = true, bool notify = true)
        {
            if (IsColumnBound(column) && IsRowBound(row))
            {
                success = SetValueWithoutCheckingBound(row, column, value, triggerDependencyTree, commitChanged, notify);
                return true;
            }
            Worksheet worksheet = Worksheet;
            if (worksheet != null)
            {
                Reference bindingRange = GetBindingRange();
                row += bindingRange.Row;
                column += bindingRange.Column;
                if (ignoreFormula)
                {
                    var expression = worksheet.GetExpression(row, column);
                    if (expression != null)
                    {
                        success = false;
                        return true;
                    }
                }
                worksheet._dataStorage.SetValue(row, column, value);
                success = true;
            }
            else
            {
                success = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one value over a rectangle. Row binding is computed once into array. The return
        /// value is true only when every row and column in the rectangle is bound, while success
        /// ANDs the results of the individual source writes.
        /// </summary>
        internal bool SetValue(int row, int column, int row2, int column2, object value, bool includeFormulas, out bool success, bool notify = true, bool throwException = true)
        {
            bool result = true;
            success = true;
            WorksheetBase worksheet = this.Worksheet;
            WorksheetDataStorage dataStorage = worksheet != null ? worksheet._dataStorage : null;
            int num = row2 - row + 1;
            bool[] array = new bool[num];
            for (int i = row; i <= row2; i++)
            {
                if (!(array[i - row] = this.IsRowBound(i)))
                {
                    result = false;
                }
            }
            Reference bindingRange = this.GetBindingRange();
            for (int j = column; j <= column2; j++)
            {
                if (IsColumnBound(j))
                {
                    int k = row;
                    // If one cell throws, that row is skipped and the loop resumes at the next row
                    // of the same column, so one bad value does not stop the rest.
                    while (true)
                    {
                        try
                        {
                            for (; k <= row2; k++)
                            {
                                if (array[k - row])
                                {
                                    success = (success & SetValueWithoutCheckingBound(k, j, value, true, true, notify, throwException));
                                }
                                else if (dataStorage != null)
                                {
                                    int num2 = k + bindingRange.Row;
                                    int num3 = j + bindingRange.Column;
                                    // Unbound rows in a bound column go to sheet storage, and
                                    // cells holding a formula are kept unless includeFormulas is
                                    // set.
                                    if (includeFormulas || worksheet.GetExpression(num2, num3) == null)
                                    {
                                        dataStorage.SetValue(num2, num3, value);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            k++;
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    result = false;
                    int num4 = j + bindingRange.Column;
                    // For an unbound column, the whole vertical span is written in one storage
                    // call when formulas may be overwritten; otherwise it is written cell by cell,
                    // skipping cells with an expression.
                    if (includeFormulas)
                    {
                        dataStorage?.SetValue(row + bindingRange.Row, num4, row2 + bindingRange.Row, num4, value);
                    }
                    else if (dataStorage != null)
                    {
                        for (int l = row; l <= row2; l++)
                        {
                            int num5 = l + bindingRange.Row;
                            if (worksheet.GetExpression(num5, num4) == null)
                            {
                                dataStorage.SetValue(num5, num4, value);
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Writes one cell through the binding. Row and column are sheet positions checked against
        /// RowCount and ColumnCount, then mapped to source positions. Returns false when the target
        /// is out of range, a read-only column, a conversion that fails, or an edit that fails;
        /// otherwise it returns true, even when the position maps to no source cell or the value
        /// was already equal.
        /// </summary>
        internal bool SetValueWithoutCheckingBound(int row, int column, object value, bool triggerDependencyTree, bool commitChanged, bool notify, bool throwException = true)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                bool flag = true;
                object obj = null;
                int count = -1;
                int count2 = -1;
                DataView dataView = GetCurrentDataView();
                if (dataView != null)
                {
                    int dataSourceRow = GetDataSourceRow(row);
                    int dataSourceColumn = GetDataSourceColumn(column);
                    // Null-rejection for non-nullable columns applies only when the table belongs
                    // to a DataSet that enforces constraints.
                    bool flag2 = dataView.Table.DataSet != null && dataView.Table.DataSet.EnforceConstraints;
                    if (dataSourceColumn >= 0 && dataSourceRow >= 0)
                    {
                        DataColumn dataColumn = dataView.Table.Columns[dataSourceColumn];
                        if (!dataColumn.ReadOnly)
                        {
                            Type type = (value != null) ? value.GetType() : null;
                            Type dataType = dataColumn.DataType;
                            if (value == null)
                            {
                                value = DBNull.Value;
                            }
                            if (value == DBNull.Value)
                            {
                                if (!dataColumn.AllowDBNull && flag2)
                                {
                                    if (throwException)
                                    {
                                        throw new NoNullAllowedException(string.Format(Localization.Localizer.Exceptions.GetLocalizedText("RalraNo.DataModel.DoesNotAllowNULL"), dataColumn.ColumnName));
                                    }
                                    return false;
                                }
                            }
                            else if (type != dataType)
                            {
                                // Mismatched types are converted: to the underlying type for
                                // Nullable columns, through ConvertChangeType for IConvertible
                                // values, and with ToString for string columns. For example, "42"
                                // written to an Int32 column becomes 42, while "abc" makes
                                // ConvertChangeType fail and the method return false.
                                if (type == null || !type.IsSubclassOf(dataType))
                                {
                                    if (this.IsNullableType(dataType))
                                    {
                                        Type underlyingType = Nullable.GetUnderlyingType(dataType);
                                        if (type != null && type != underlyingType)
                                        {
                                            value = Convert.ChangeType(value, underlyingType);
                                        }
                                    }
                                    else if (value is IConvertible)
                                    {
                                        if (!this.ConvertChangeType(ref value, dataType))
                                        {
                                            return false;
                                        }
                                    }
                                    else if (dataType == typeof(string))
                                    {
                                        value = value.ToString();
                                    }
                                }
                            }
                            obj = dataView[dataSourceRow][dataSourceColumn];
                            // The old value is compared first so that an unchanged cell causes no
                            // edit and no notification. The stored value is DBNull rather than
                            // null, so Equals can be called on it.
                            if (!obj.Equals(value))
                            {
                                count = dataView.Count;
                                bool flag3 = this.IgnoreItemChanged;
                                // IgnoreItemChanged stays raised for the duration of the edit and
                                // is restored afterwards, except on a rethrown failure, where it
                                // is set to false.
                                this.IgnoreItemChanged = true;
                                DataRowView dataRowView = dataView[dataSourceRow];
                                // The edit opens only if none is in progress. With commitChanged
                                // false it stays open, leaving EndEdit to a later call.
                                if (!dataRowView.IsEdit)
                                {
                                    dataRowView.BeginEdit();
                                }
                                try
                                {
                                    dataRowView[dataSourceColumn] = value;
                                    if (commitChanged)
                                    {
                                        dataRowView.EndEdit();
                                    }
                                }
                                catch
                                {
                                    dataRowView.CancelEdit();
                                    flag = false;
                                    if (throwException)
                                    {
                                        this.IgnoreItemChanged = false;
                                        throw;
                                    }
                                }
                                // The view sizes before and after are compared below; a changed
                                // count suppresses the cell notification.
                                count2 = dataView.Count;
                                this.IgnoreItemChanged = flag3;
                            }
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                }
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        int dataSourceColumn2 = GetDataSourceColumn(column);
                        int dataSourceRow2 = GetDataSourceRow(row);
                        if (dataSourceColumn2 >= 0 && dataSourceRow2 >= 0 && dataSourceRow2 < list.Count)
                        {
                            object obj2 = list[dataSourceRow2];
                            // A null item in a list whose items have properties is replaced by a
                            // new instance so the property can be set on it.
                            if (obj2 == null && ItemPropertyCount > 0)
                            {
                                Type itemType = ItemType;
                                object obj3 = Activator.CreateInstance(itemType);
                                obj2 = (list[dataSourceRow2] = obj3);
                            }
                            // For lists of plain values the item itself is the cell and only
                            // column 0 is written; other columns leave the list unchanged.
                            if (ItemPropertyCount == 0)
                            {
                                obj = list[dataSourceRow2];
                                if (column == 0)
                                {
                                    list[dataSourceRow2] = value;
                                }
                            }
                            else
                            {
                                PropertyDescriptorCollection properties = GetProperties(_itemType, false);
                                PropertyDescriptor propertyDescriptor = properties[dataSourceColumn2];
                                Type propertyType = propertyDescriptor.PropertyType;
                                Type type2 = (value != null) ? value.GetType() : null;
                                obj = propertyDescriptor.GetValue(obj2);
                                // A value is accepted without conversion when it is null, of the
                                // exact property type, a subclass of it, or an implementer of an
                                // interface property type. Anything else goes through
                                // Convert.ChangeType, which throws on failure.
                                bool flag4 = type2 == null || type2 == propertyType || type2.IsSubclassOf(propertyType);
                                if (!flag4 && value != null && propertyType.IsInterface)
                                {
                                    foreach (Type type3 in value.GetType().GetInterfaces())
                                    {
                                        if (type3 == propertyType)
                                        {
                                            flag4 = true;
                                            break;
                                        }
                                    }
                                }
                                if (value != null && !flag4)
                                {
                                    if (this.IsNullableType(propertyType))
                                    {
                                        Type underlyingType2 = Nullable.GetUnderlyingType(propertyType);
                                        if (type2 != underlyingType2)
                                        {
                                            value = Convert.ChangeType(value, underlyingType2);
                                        }
                                    }
                                    else
                                    {
                                        value = Convert.ChangeType(value, propertyType);
                                    }
                                }
                                if (obj2 is IEditableObject)
                                {
                                    ((IEditableObject)obj2).BeginEdit();
                                }
                                propertyDescriptor.SetValue(obj2, value);
                            }
                        }
                    }
                }
                // Notification fires only if the row count is unchanged and the old and new values
                // differ. On the list path both counts stay -1, so only the value comparison
                // decides.
                if (notify && count == count2 && ((obj != null && value == null) || (obj == null && value != null) || (obj != null && value != null && !obj.Equals(value))))
                {
                    this.Worksheet?.NotifyDataChanged(row, column, row, column, true, UI.ActionCategory.Data, true, triggerDependencyTree);
                }
                return flag;
            }
            return false;
        }
        /// <summary>
        /// Turns any conversion exception into a false return so the caller can reject the value
        /// without throwing; derived classes may override it.
        /// </summary>
        internal virtual bool ConvertChangeType(ref object value, Type fieldType)
        {
            try
            {
                value = Convert.ChangeType(value, fieldType);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true by default, including for unbound cells. Only an out-of-range column, a
        /// read-only or computed (Expression) DataColumn, or a read-only property returns false.
        /// </summary>
        private bool IsCellEditable(int row, int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                return false;
            }
            if (IsRowBound(row) && IsColumnBound(column))
            {
                DataTable dataTable = GetDataTable();
                if (dataTable != null)
                {
                    int dataSourceColumn = GetDataSourceColumn(column);
                    if (dataSourceColumn >= 0)
                    {
                        DataColumn dataColumn = dataTable.Columns[dataSourceColumn];
                        if (dataColumn.ReadOnly || (dataColumn.Expression != null && dataColumn.Expression.Length > 0))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        int dataSourceColumn2 = GetDataSourceColumn(column);
                        if (dataSourceColumn2 >= 0)
                        {
                            if (ItemPropertyCount == 0)
                            {
                                return true;
                            }
                            PropertyDescriptorCollection properties = GetProperties(_itemType, false);
                            if (dataSourceColumn2 < properties.Count)
                            {
                                return !properties[dataSourceColumn2].IsReadOnly;
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// An out-of-range index removes nothing. An entry of -1 is dropped from the map without
        /// removing any sheet row.
        /// </summary>
        private void RemoveRowIndex(int index)
        {
            int num = -1;
            if (this._rowIndexes != null && index < this._rowIndexes.Count)
            {
                num = this._rowIndexes[index];
                this._rowIndexes.RemoveAt(index);
            }
            if (num > -1)
            {
                // index is the sheet row that is removed, and every entry above the source index
                // num shifts down after the removal.
                this.Worksheet?.RemoveRows(index, 1, true);
                if (this._rowIndexes != null)
                {
                    for (int i = 0; i < this._rowIndexes.Count; i++)
                    {
                        if (this._rowIndexes[i] > num)
                        {
                            this._rowIndexes[i] = this._rowIndexes[i] - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a block of cells within this binding or to another manager or worksheet. All
        /// values are read first, with the storage fallback, so overlapping source and target
        /// ranges are captured before the source is cleared. Any exception other than the per-cell
        /// ones ignored below is recorded in actionData.Result and gives false.
        /// </summary>
        internal virtual bool Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ref ActionData actionData, bool includeFormulas, DataManagerBase targetDataManager = null)
        {
            if (GetCurrentDataView() != null || GetListSource() != null)
            {
                try
                {
                    bool flag = false;
                    // fromRow -1 means whole columns, so every bound row is moved and the column
                    // mappings move as well. A full-height move that includes headers is treated
                    // the same way.
                    if (fromRow == -1)
                    {
                        fromRow = 0;
                        toRow = 0;
                        rowCount = this.RowCount;
                        flag = true;
                    }
                    else if (fromRow == 0 && Worksheet != null && rowCount == Worksheet.RowCount && (actionData._options & BaseManipulationOptions.IncludeHeaders) != 0)
                        flag = true;

                    if (fromColumn == -1)
                    {
                        fromColumn = 0;
                        toColumn = 0;
                        columnCount = this.ColumnCount;
                    }
                    object[,] array = new object[rowCount, columnCount];
                    for (int i = fromRow; i < fromRow + rowCount; i++)
                    {
                        for (int j = fromColumn; j < fromColumn + columnCount; j++)
                        {
                            array[i - fromRow, j - fromColumn] = GetValue(i, j, true);
                        }
                    }
                    if (0 <= fromRow && fromRow < RowCount && 0 <= fromColumn && fromColumn < ColumnCount)
                    {
                        // Passing ignoreChanged false lets Clear drop sheet rows that leave the
                        // view as a result of the clearing.
                        this.Clear(fromRow, fromColumn, rowCount, columnCount, ref actionData, false, includeFormulas);
                    }
                    if (flag)
                    {
                        SparseArray<ColumnInfo>.Move(this._columns, fromColumn, this._columns, toColumn, columnCount);
                    }
                    Worksheet worksheet = actionData._targetWorksheet;
                    DataManagerBase dataManagerBase = null;
                    // The target is the given manager, else the target worksheet's manager when
                    // that sheet is bound, else plain worksheet cells.
                    if (targetDataManager != null)
                    {
                        dataManagerBase = targetDataManager;
                    }
                    else
                        dataManagerBase = worksheet.IsBindingData() ? worksheet.DataManager : null;
                    bool b;
                    if (dataManagerBase != null)
                    {
                        for (int k = fromRow; k < fromRow + rowCount; k++)
                        {
                            int row2 = k - fromRow;
                            int row = toRow + row2;
                            for (int l = fromColumn; l < fromColumn + columnCount; l++)
                            {
                                int index2 = l - fromColumn;
                                object value = array[row2, index2];
                                try
                                {
                                    int column = toColumn + index2;
                                    // Conversion and constraint failures on a single target cell
                                    // are ignored so the remaining cells still move.
                                    dataManagerBase.SetValue(row, column, value, true, out b, true, true, true);
                                }
                                catch (ArgumentException)
                                {
                                }
                                catch (FormatException)
                                {
                                }
                                catch (DataException)
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int m = fromRow; m < fromRow + rowCount; m++)
                        {
                            int num = toRow + m - fromRow;
                            for (int n = fromColumn; n < fromColumn + columnCount; n++)
                            {
                                object value2 = array[m - fromRow, n - fromColumn];
                                int num2 = toColumn + n - fromColumn;
                                worksheet.SetValue(num, num2, value2);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    actionData.Result = new ActionResult<object>(ex.Message, ex.GetType());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves count column mappings from index to before toIndex: empty slots are opened at
        /// toIndex, the source is copied into them, and the originals are removed. For example,
        /// columns A B C D E F with index 3, toIndex 1, count 2 give A D E B C F. When the source
        /// lies after the target, its position shifts by count once the slots are opened.
        /// </summary>
        internal void MoveColumns(int index, int toIndex, int count)
        {
            SparseArray<ColumnInfo> columns = this._columns;
            if (columns != null)
            {
                // _length is lowered by count before the insert and raised by count after the
                // removal, the same pairing used by RemoveColumns and InsertColumns below.
                columns._length -= count;
                columns.InsertRange(toIndex, count);
                if (index > toIndex)
                {
                    index += count;
                }
                SparseArray<ColumnInfo>.Copy(columns, index, columns, toIndex, count);
                columns.RemoveRange(index, count);
                columns._length += count;
            }
        }
        internal void RemoveColumns(int index, int count)
        {
            SparseArray<ColumnInfo> columns = this._columns;
            if (columns != null)
            {
                columns.RemoveRange(index, count);
                columns._length += count;
            }
        }

        internal void InsertColumns(int index, int count)
        {
            SparseArray<ColumnInfo> columns = this._columns;
            if (columns != null)
            {
                columns._length -= count;
                columns.InsertRange(index, count);
            }
        }

        /// <summary>
        /// Takes sheet-relative data coordinates. Unbound rows or columns map to -1, so TryGetValue
        /// fails and, when allowed, the worksheet storage cell at the offset position is returned
        /// instead.
        /// </summary>
        internal object GetValue(int row, int column, bool tryGetFromStorage)
        {
            int num = row;
            int num2 = column;
            row = GetDataSourceRow(row);
            column = GetDataSourceColumn(column);
            object value;
            if (TryGetValue(row, column, out value))
            {
                return value;
            }
            if (tryGetFromStorage && Worksheet != null)
            {
                Reference bindingRange = GetBindingRange();
                var worksheet = this.Worksheet;
                return worksheet._dataStorage.GetUnspilledValue(num + bindingRange.Row, num2 + bindingRange.Column);
            }
            return null;
        }
        /// <summary>
        /// Raw item count of the view or list, ignoring the row map.
        /// </summary>
        private protected int SourceItemCount
        {
            get
            {
                DataView dataView = GetCurrentDataView();
                if (dataView != null)
                {
                    return dataView.Count;
                }
                IList list = GetListSource();
                if (list != null)
                {
                    return list.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// With a non-empty map and a non-empty source, the count is the position of the last entry
        /// other than -1, plus one, so trailing unbound rows are not counted. For example,
        /// [0,-1,1,-1,-1] gives 3, and a map of only -1 entries gives 0. Otherwise the view's or
        /// list's own count is used.
        /// </summary>
        public int RowCount
        {
            get
            {
                DataView dataView = GetCurrentDataView();
                int result;
                if (dataView != null)
                {
                    int num = dataView.Count;
                    if (num != 0 && _rowIndexes != null)
                    {
                        int count = _rowIndexes.Count;
                        if (count != 0)
                        {
                            int i;
                            for (i = count - 1; i >=0 && _rowIndexes[i] == -1; i--)
                            {
                            }
                            return i + 1;
                        }
                    }
                    result = dataView.Count;
                }
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                    {
                        int num = list.Count;
                        if (num != 0 && _rowIndexes != null)
                        {
                            int count = _rowIndexes.Count;
                            if (count != 0)
                            {
                                int i;
                                for (i = count - 1; i >= 0 && _rowIndexes[i] == -1; i--)
                                {
                                }
                                return i + 1;
                            }
                        }
                        result = num;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// A non-empty map gives its entry, which may be -1, or -1 when the row is outside the map.
        /// A null or empty map is identity for rows below RowCount.
        /// </summary>
        public int GetDataSourceRow(int row)
        {
            if (_rowIndexes != null)
            {
                int count = _rowIndexes.Count;
                if (count != 0)
                {
                    if (row >= 0 && row < count)
                    {
                        return this._rowIndexes[row];
                    }
                    return -1;
                }
            }
            if (row < this.RowCount)
            {
                return row;
            }
            return -1;
        }
        /// <summary>
        /// Inverse of GetDataSourceRow by linear search: it gives -1 when the source row is not
        /// mapped, and identity when there is no map.
        /// </summary>
        internal int GetViewRow(int modelRow)
        {
            if (_rowIndexes != null)
            {
                return _rowIndexes.IndexOf(modelRow);
            }
            return modelRow;
        }
        /// <summary>
        /// Hook called with the new DataRow before InsertRows adds it to the table; the ref lets a
        /// derived class replace the row.
        /// </summary>
        internal virtual void AddRowToParent(ref DataRow aRow, DataTable dt)
        {

        }
        /// <summary>
        /// When a derived class returns true, IsRowBound and IsColumnBound report nothing as bound,
        /// so every value goes to sheet storage.
        /// </summary>
        internal virtual bool IgnoreDataSourceData
        {
            get
            {
                return false;
            }
        }
        internal virtual bool IgnoreItemChanged
        {
            get
            {
                return this._ignoreItemChanged;
            }
            set
            {
                this._ignoreItemChanged = value;
            }
        }
        /// <summary>
        /// A column counts as bound only inside the worksheet's column range. For tables, its
        /// mapped name must still exist in the DataTable, because the name is checked rather than
        /// the stored index. For lists with item properties, the name must match a property. For
        /// lists of plain values, only column 0 is bound.
        /// </summary>
        public bool IsColumnBound(int column)
        {
            Worksheet worksheet = this.Worksheet;
            if (column < 0 || worksheet == null || column >= worksheet.ColumnCount || IgnoreDataSourceData)
            {
                return false;
            }
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
            {
                if (this._columns[column] == null)
                {
                    return false;
                }
                string columnName = this._columns[column].ColumnName;
                DataColumn item = dataTable.Columns[columnName];
                return item != null;
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    Type itemType = ItemType;
                    if (ItemPropertyCount > 0)
                    {
                        if (this._columns[column] == null)
                        {
                            return false;
                        }
                        PropertyDescriptorCollection properties = GetProperties(this._itemType, false);
                        string columnName2 = this._columns[column].ColumnName;
                        PropertyDescriptor propertyDescriptor = properties[columnName2];
                        return propertyDescriptor != null;
                    }
                    return column == 0;
                }
            }
            return false;
        }
    }
}
