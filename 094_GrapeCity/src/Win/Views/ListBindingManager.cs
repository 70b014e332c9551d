using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;
namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Provides a data source for binding <code>ListControl</code>.
    /// </summary>
    internal class ListBindingManager
    {
        /// <summary>
        /// Occurs when the value of the <code>DataSource</code> property changes.
        /// </summary>
        public event EventHandler DataSourceChanged;

        /// <summary>
        /// Raises the <code>DataSourceChanged</code> event
        /// </summary>
        /// <param name="sender">The <code>ListBindingManager</code>that fired the event.</param>
        /// <param name="e">A <code>EventArgs</code> containing event data.</param>
        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the value of the <code>DataMember</code> property changes.
        /// </summary>
        public event EventHandler DataMemberChanged;

        /// <summary>
        /// Raises the <code>DataMemberChanged</code> event
        /// </summary>
        /// <param name="sender">The <code>ListBindingManager</code>that fired the event.</param>
        /// <param name="e">A <code>EventArgs</code> containing event data.</param>
        protected virtual void OnDataMemberChanged(object sender, EventArgs e)
        {
            if (DataMemberChanged != null)
            {
                DataMemberChanged(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the <code>Position</code> of binding item data source changes .
        /// </summary>
        public event EventHandler PositionChanged;

        /// <summary>
        /// Raises the <code>PositionChanged</code> event
        /// </summary>
        /// <param name="sender">The <code>ListBindingManager</code>that fired the event.</param>
        /// <param name="e">A <code>EventArgs</code> containing event data.</param>
        protected virtual void OnPositionChanged(object sender, EventArgs e)
        {
            if (PositionChanged != null)
            {
                PositionChanged(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the list managed by the <code>ListBindingManager</code> changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Raises the <code>ListChanged</code> event
        /// </summary>
        /// <param name="sender">The <code>ListBindingManager</code>that fired the event.</param>
        /// <param name="e">A <code>EventArgs</code> containing event data.</param>
        protected virtual void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (ListChanged != null)
            {
                ListChanged(sender, e);
            }
        }


        /// <summary>
        /// Occurs when the <code>CurrencyManager</code> of binding changed
        /// </summary>
        public event EventHandler CurrencyManagerChanged;

        /// <summary>
        /// Raises the <code>CurrencyManagerChanged</code> event
        /// </summary>
        /// <param name="sender">The <code>ListBindingManager</code>that fired the event.</param>
        /// <param name="e">A <code>EventArgs</code> containing event data.</param>
        protected virtual void OnCurrencyManagerChanged(object sender, EventArgs e)
        {
            if (CurrencyManagerChanged != null)
            {
                CurrencyManagerChanged(sender, e);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CurrencyManager"/> of the <see cref="DataSource"/>
        /// </summary>
        public CurrencyManager CurrencyManager
        {
            // Replacing the manager detaches the handlers from the old one before attaching them
            // to the new one, so events are never forwarded from two lists at once. Property
            // descriptors are refreshed before CurrencyManagerChanged is raised, so handlers
            // already see the new columns.
            get { return _currencyManager; }
            private set
            {
                if (_currencyManager != value)
                {
                    if (_currencyManager != null)
                    {
                        // LogoutEvents also clears the field; the new value is stored just after.
                        LogoutEvents();
                    }
                    _currencyManager = value;
                    if (_currencyManager != null)
                    {
                        RegisterEvents();
                    }
                    // Runs for a null manager too, which clears the descriptors so GetValue and
                    // Sort work on no stale columns.
                    UpdatesPropertyDescriptors();
                    OnCurrencyManagerChanged(this, EventArgs.Empty);
                }
            }
        }

        #region properties

        /// <summary>
        /// Gets or sets the data source
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    // The Disposed handler follows the current source: it is taken off the old
                    // component before the new one gets it, so a disposed old source cannot reset
                    // this manager.
                    if (_dataSource is IComponent)
                    {
                        ((IComponent)_dataSource).Disposed -= new EventHandler(DataSourceDisposed);
                    }
                    _dataSource = value;
                    if (_dataSource is IComponent)
                    {
                        ((IComponent)_dataSource).Disposed += new EventHandler(DataSourceDisposed);
                    }

                    // The member is cleared when the source is null, when there is no
                    // BindingContext, or when the new source does not expose the current member as
                    // an item property; it is kept only when the source in the context still has
                    // it.
                    if (ShouldChangeDataMember(value) || value == null)
                    {
                        DataMember = "";
                    }

                    // A failure to build the manager clears DataMember instead of throwing, so the
                    // source is kept and DataSourceChanged is still raised.
                    try
                    {
                        UpdateCurrencyManager(value, DataMember);
                    }
                    catch 
                    {
                        //database is closed or something but don't crash.
                        DataMember = "";
                    }

                    OnDataSourceChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data DataMember.
        /// </summary>
        public string DataMember
        {
            get { return _dataMember; }
            set
            {
                // Null is stored as an empty string, so null and "" count as the same member and
                // raise no change.
                if (value == null) value = "";
                if (_dataMember != value)
                {
                    string oldDataMember = _dataMember;
                    _dataMember = value;

                    // The new member is stored before the lookup because UpdateCurrencyManager
                    // runs with it; on failure the old member is put back and the setter throws
                    // ArgumentException, so a bad member never stays set.
                    try
                    {
                        UpdateCurrencyManager(DataSource, value);
                    }
                    catch
                    {
                        _dataMember = oldDataMember;
                        throw new ArgumentException("CBMWrongMember", "DataMember");
                    }

                    OnDataMemberChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index specifying the currently selected item.  
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // -1 means no selection when nothing is bound, as in list controls.
                if (CurrencyManager == null)
                {
                    return -1;
                }
                else
                {
                    return CurrencyManager.Position;
                }

            }
            set
            {
                // Only positions inside 0..Count-1 that differ from the current one are applied;
                // anything else is ignored silently, and PositionChanged fires only through the
                // currency manager.
                if (CurrencyManager != null && CurrencyManager.Position != value && value > -1 && value < CurrencyManager.Count)
                {
                    CurrencyManager.Position = value;
                }
            }
        }

        /// <summary>
        /// Gets the list items count. 
        /// </summary>
        public int Count
        {
            get
            {
                if (CurrencyManager == null)
                {
                    return 0;
                }
                else
                {
                    return CurrencyManager.Count;
                }
            }
        }

        /// <summary>
        ///  Gets the list collection of the <code>CurrencyManager</code>
        /// </summary>
        public IList List
        {
            get
            {
                // Null, not an empty list, when nothing is bound; callers test for null.
                if (_currencyManager == null)
                {
                    return null;
                }

                return _currencyManager.List;
            }
        }

        /// <summary>
        /// Gets the <code>PropertyDescriptorCollection</code> of the list.
        /// </summary>
        public PropertyDescriptorCollection PropertyDescriptors
        {
            get { return _propertyDescriptors; }
        }

        /// <summary>
        /// Gets the data item of the specified row index and column index.
        /// </summary>
        /// <param name="bindColumnIndex">The bind column index of the specified item.</param>
        /// <param name="itemIndex">The row index of the specified item.</param>
        /// <returns>The data item of the specified row index and column index.</returns>
        public object GetValue(int bindColumnIndex, int itemIndex)
        {
            object value = null;
            // Out-of-range rows and columns give null instead of throwing; an index error while
            // reading is caught and also gives null.
            if (_propertyDescriptors == null || itemIndex < 0 || bindColumnIndex > _propertyDescriptors.Count || bindColumnIndex < 0)
            {
                return null;
            }

            try
            {
                if (_currencyManager != null)
                {
                    if (_propertyDescriptors != null)
                    {
                        // Reads a cell through the cached descriptors, so the column index follows
                        // their order.
                        value = _propertyDescriptors[bindColumnIndex].GetValue(_currencyManager.List[itemIndex]);
                    }
                    else
                    {
                        value = _currencyManager.GetItemProperties()[bindColumnIndex].GetValue(_currencyManager.List[itemIndex]);
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Updates the <code>CurrencyManager</code>.
        /// </summary>
        public void UpdateCurrencyManager()
        {
            UpdateCurrencyManager(DataSource, DataMember);
        }

        /// <summary>
        /// Gets the collection of the <code>ListColumn</code> bound to the list items.
        /// </summary>
        /// <returns>A collection of the <code>ListColumn</code> bound to the list items.</returns>
        public List<ListColumn> GetCollectionOfBoundListColumns()
        {
            if (_currencyManager == null)
            {
                return null;
            }

            // Built from the current item properties each call, one column per property except
            // those dropped by CreateNewBindingColumn.
            PropertyDescriptorCollection boundProperties = _currencyManager.GetItemProperties();
            if (boundProperties == null)
            {
                return null;
            }

            List<ListColumn> boundListColumns = new List<ListColumn>();
            for (int i = 0; i < boundProperties.Count; i++)
            {
                ListColumn bindingColumn = CreateNewBindingColumn(boundProperties[i]);
                if (bindingColumn != null)
                {
                    boundListColumns.Add(bindingColumn);
                }
            }

            return boundListColumns;
        }

        /// <summary>
        /// Create a new list column
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor of the list. </param>
        internal ListColumn CreateNewBindingColumn(PropertyDescriptor propertyDescriptor)
        {
            // A property holding a list is skipped unless the Image type converter can convert
            // from its type, so only list-typed properties that convert to an image become
            // columns.
            if (typeof(IList).IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Image));
                if (!converter.CanConvertFrom(propertyDescriptor.PropertyType))
                {
                    return null;
                }
            }

            ListColumn column = new ListColumn();
            string dataPorpertyName = propertyDescriptor.Name;
            string displayName = propertyDescriptor.DisplayName;
            column.DataPropertyName = dataPorpertyName;
            column.IsBinding = true;
            // Uses the property name as header text when the display name is null or empty.
            column.Header.Text = string.IsNullOrEmpty(displayName) ? dataPorpertyName : displayName;
            column.BindColumnIndex = GetBindColumnIndex(dataPorpertyName);
            SetColumnTypeFromPropertyDescriptor(propertyDescriptor, column);
            return column;
        }

        /// <summary>
        /// Gets the index of one column in the list bound.
        /// </summary>
        /// <param name="dataPorpertyName">The data porperty name of the binding column.</param>
        /// <returns>The column index if the list, -1 if the specified column was not found.</returns>
        public int GetBindColumnIndex(string dataPorpertyName)
        {
            if (_currencyManager == null)
            {
                return -1;
            }

            PropertyDescriptorCollection boundProperties = null;
            if (_propertyDescriptors != null)
            {
                boundProperties = _propertyDescriptors;
            }
            else
            {
                _currencyManager.GetItemProperties();
            }

            if (boundProperties == null)
            {
                return -1;
            }

            int bindColumnIndex = -1;
            for (int i = 0; i < boundProperties.Count; i++)
            {
                // Match is case-insensitive with the invariant culture, so "Name" and "NAME" give
                // the same index; the first match wins.
                if (String.Compare(boundProperties[i].Name, dataPorpertyName, true,
                    CultureInfo.InvariantCulture) == 0)
                {
                    bindColumnIndex = i;
                    break;
                }
            }
            return bindColumnIndex;
        }

        /// <summary>
        /// Gets the index of the property descriptor in the collection.
        /// </summary>
        /// <param name="propertyDescriptor">The <code>PropertyDescriptor</code></param>
        /// <returns>The index of the property descriptor in the collection</returns>
        public int GetPropertyDescriptorIndex(PropertyDescriptor propertyDescriptor)
        {
            int index = -1;
            if (_propertyDescriptors != null && propertyDescriptor != null)
            {
                index = _propertyDescriptors.IndexOf(propertyDescriptor);
            }
            return index;
        }

        /// <summary>
        /// Sorts the list items.
        /// </summary>
        /// <param name="columnIndex">The column index of the list</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <returns>true if the sort was successful; otherwise, false.</returns>
        public bool Sort(int columnIndex, SortOrder sortOrder)
        {
            // -1 is the not-found value from GetBindColumnIndex; false means nothing was sorted.
            if (columnIndex == -1)
            {
                return false;
            }

            bool sortResult = false;
            // Only lists that implement IBindingList can sort; any other list returns false and is
            // left unchanged.
            if (List is IBindingList)
            {
                PropertyDescriptor property = PropertyDescriptors[columnIndex];
                // Every order other than Descending, None included, sorts ascending.
                ListSortDirection direction = sortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                (List as IBindingList).ApplySort(property, direction);
                sortResult = true;
            }
            return sortResult;
        }
        #endregion

        /// <summary>
        /// True means the current DataMember must be cleared for the given source.
        /// </summary>
        private bool ShouldChangeDataMember(object dataSource)
        {
            bool result = true;
            // The binding context comes from the owning control through the delegate, so it must
            // be set before DataSource is assigned.
            BindingContext context = this.GetControlBindingContext.Invoke();

            if (context == null)
            {
                result = false;
            }
            else
            {
                if (dataSource != null)
                {
                    CurrencyManager mgr = context[dataSource] as CurrencyManager;
                    if (mgr == null)
                    {
                        result = false;
                    }
                    else
                    {
                        PropertyDescriptorCollection pdc = mgr.GetItemProperties();
                        if (DataMember.Length > 0 && pdc[DataMember] != null)
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        private void UpdateCurrencyManager(object newDataSource, string newDataMember)
        {
            CurrencyManager newListManager = null;
            BindingContext context = this.GetControlBindingContext.Invoke();
            if
                (
                    newDataSource != null &&
                    context != null &&
                    !newDataSource.Equals(DBNull.Value)
                )
            {
                // Get the CurrencyManager, even if DataMember=="" to listen to changes
                // in the list such as the BindingContext changes.
                if (newDataMember == null)
                {
                    newDataMember = "";
                }
                // The context creates or reuses one currency manager per source and member pair,
                // so controls bound to the same pair share position.
                newListManager = context[newDataSource, newDataMember] as CurrencyManager;
            }
            // Runs through the property setter so events are rewired and CurrencyManagerChanged is
            // raised; no source, no context or DBNull gives a null manager.
            CurrencyManager = newListManager;
        }

        private void RegisterEvents()
        {
            if (_currencyManager != null)
            {
                _currencyManager.PositionChanged += new EventHandler(CurrencyManager_PositionChanged);
                _currencyManager.ListChanged += new ListChangedEventHandler(CurrencyManager_ListChanged);
            }
        }

        private void LogoutEvents()
        {
            if (_currencyManager != null)
            {
                _currencyManager.PositionChanged -= new EventHandler(CurrencyManager_PositionChanged);
                _currencyManager.ListChanged -= new ListChangedEventHandler(CurrencyManager_ListChanged);
                _currencyManager = null;
            }
        }

        /// <summary>
        /// Re-raised with this manager as sender, so listeners do not depend on the currency
        /// manager.
        /// </summary>
        private void CurrencyManager_PositionChanged(object sender, EventArgs e)
        {
            if (_currencyManager != null)
            {
                OnPositionChanged(this, e);
            }
        }

        private void CurrencyManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_currencyManager != null)
            {
                // The list may change shape, so descriptors are read again before ListChanged
                // handlers look at columns.
                _propertyDescriptors = _currencyManager.GetItemProperties();
            }
            OnListChanged(this, e);
        }

        /// <summary>
        /// When the source component is disposed the binding is dropped, but the disposed object
        /// stays in DataSource.
        /// </summary>
        private void DataSourceDisposed(object sender, EventArgs e)
        {
            DataMember = string.Empty;
            CurrencyManager = null;
        }

        /// <summary>
        /// Set the <code>ListColumn</code> type using the <code>PropertyDescriptor</code>
        /// </summary>
        /// <param name="propertyDescriptor">The <code>PropertyDescriptor</code>.</param>
        /// <param name="column">The <code>ListColumn</code></param>
        protected virtual void SetColumnTypeFromPropertyDescriptor(PropertyDescriptor propertyDescriptor, ListColumn column)
        {
            // Byte arrays and images show as pictures; every other type shows as text.
            if (propertyDescriptor.PropertyType.Equals(typeof(byte[])) || propertyDescriptor.PropertyType.Equals(typeof(Image)))
            {
                column.DataDisplayType = DataDisplayType.Image;
            }
            else
            {
                column.DataDisplayType = DataDisplayType.Text;
            }
        }

        /// <summary>
        /// Updates the <code>PropertyDescriptors</code>.
        /// </summary>
        protected virtual void UpdatesPropertyDescriptors()
        {
            if (_currencyManager != null)
            {
                _propertyDescriptors = _currencyManager.GetItemProperties();
            }
            else
            {
                _propertyDescriptors = null;
            }
        }

        #region fields

        private string _dataMember = "";
        private object _dataSource;
        private CurrencyManager _currencyManager;
        private PropertyDescriptorCollection _propertyDescriptors;
        /// <summary>
        /// Delegate that yields the owning control's BindingContext; every binding update invokes
        /// it, so it must be set before use.
        /// </summary>
        internal GetControlBindingContext GetControlBindingContext;

        #endregion
    }
}
