using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Used to bind a grid to a source
    /// </summary>
    internal class ListBindingManagerInfo
    {
        // Slots 
        private object _dataSource;
        /// <summary>
        /// A non-null manager always has this instance's ListChanged handler attached. The
        /// CurrencyManager setter maintains this.
        /// </summary>
        private CurrencyManager _currencyManager;
        private PropertyDescriptorCollection _propertyDescriptors;
        private BindingContext _dataContext;
        private string _dataMember = "";

        /// <summary>
        /// Instantiate a new instance of ListBindingManagerInfo
        /// </summary>
        public ListBindingManagerInfo()
        {
            // A private BindingContext is used, so the position here is independent of any form's
            // binding context unless DataContext is replaced.
            _dataContext = new BindingContext();
        }

        #region events
        /// <summary>
        /// Occurs when the DataSource property has changed.
        /// </summary>
        internal event EventHandler DataSourceChanged;

        /// <summary>
        /// Called when the value of the DataSource property has changed.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the DataMember property has changed.
        /// </summary>
        internal event EventHandler DataMemberChanged;

        /// <summary>
        /// Called when the value of the DataMember property has changed.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnDataMemberChanged(object sender, EventArgs e)
        {
            if (DataMemberChanged != null)
            {
                DataMemberChanged(sender, e);
            }
        }

        /// <summary>
        /// Raised when a data list is changed.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// Executes ListChanged event handlers.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A ListChangedEventArgs that contains the event data.</param>
        protected virtual void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (ListChanged != null)
            {
                ListChanged(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="CurrencyManager"/> property has changed.
        /// </summary>
        internal event EventHandler CurrencyManagerChanged;

        /// <summary>
        /// Called when the value of the <see cref="CurrencyManager"/> property has changed.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnCurrencyManagerChanged(object sender, EventArgs e)
        {
            if (CurrencyManagerChanged != null)
            {
                CurrencyManagerChanged(sender, e);
            }
        }
        #endregion

        #region property
        internal BindingContext DataContext
        {
            get
            {
                return _dataContext;
            }
            set
            {
                _dataContext = value;
            }
        }

        /// <summary>
        /// A <see cref="CurrencyManager"/> object used to manage the data source.
        /// </summary>
        public CurrencyManager CurrencyManager
        {
            get { return _currencyManager; }
            private set
            {
                // The assert is exact type equality, so derived currency managers fail it in debug
                // builds.
                Debug.Assert(value == null || value.GetType() == typeof(CurrencyManager));
                if (_currencyManager != value)
                {
                    if (_currencyManager != null)
                    {
                        // LogoutEvents also sets the field to null. The next line then stores the
                        // new value.
                        LogoutEvents();
                    }

                    _currencyManager = value;

                    if (_currencyManager != null)
                    {
                        RegisterEvents();
                    }

                    // The descriptors are refreshed before the event is raised, so handlers
                    // already see the new manager's properties.
                    UpdatesPropertyDescriptors();

                    // Raise the notification that the CurrencyManager has changed.
                    OnCurrencyManagerChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source for a control.
        /// </summary>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                if (_dataSource != value)
                {
                    // The Disposed handler is moved from the old source to the new one, so only
                    // the current source can reset this binding.
                    if (_dataSource is IComponent)
                    {
                        ((IComponent)_dataSource).Disposed -= DataSourceDisposed;
                    }

                    _dataSource = value;

                    if (_dataSource is IComponent)
                    {
                        ((IComponent)_dataSource).Disposed += DataSourceDisposed;
                    }

                    // A DataMember that still names a property of the new source is kept.
                    // Otherwise it is cleared, as it is for a null source.
                    if (ShouldChangeDataMember(value) || value == null)
                    {
                        DataMember = "";
                    }

                    try
                    {
                        UpdateCurrencyManager(value, DataMember);
                    }
                    catch
                    {
                        // If binding fails, DataMember falls back to empty. Its setter then tries
                        // binding again without a member, and that retry can throw too.
                        DataMember = "";
                    }

                    // Raise the notification that the DataSource has changed.
                    OnDataSourceChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a string describing the sub-list of data that should be shown 
        /// when the grid is bound to a data source contains list data or hierarchical data.
        /// </summary>
        public string DataMember
        {
            get
            {
                return _dataMember;
            }
            set
            {
                if (value == null)
                {
                    value = "";
                }

                // null is normalized to empty first, so null and "" count as the same member and
                // raise no change event.
                if (_dataMember != value)
                {
                    string oldDataMember = _dataMember;
                    _dataMember = value;

                    try
                    {
                        UpdateCurrencyManager(DataSource, value);
                    }
                    catch
                    {
                        // A member that cannot be bound is rolled back, and ArgumentException is
                        // thrown. The manager update has already failed, so the manager stays as
                        // it was.
                        _dataMember = oldDataMember;
                        throw new ArgumentException("CBMWrongMember", "DataMember");
                    }
                    OnDataMemberChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the index in the bound list associated with the current item.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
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
                // Out-of-range values, including -1, are ignored without error.
                if (CurrencyManager != null && CurrencyManager.Position != value)
                {
                    if (value > -1 && value < CurrencyManager.Count)
                    {
                        CurrencyManager.Position = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of records in the data source.
        /// </summary>
        public int Count
        {
            get
            {
                return (CurrencyManager == null) ? 0 : CurrencyManager.Count;
            }
        }

        /// <summary>
        /// Gets the bound list.
        /// </summary>
        /// <value>
        /// The bound list.
        /// </value>
        public IList List
        {
            get
            {
                if (_currencyManager == null)
                {
                    return null;
                }

                return _currencyManager.List;
            }
        }

        /// <summary>
        /// Returns the property descriptors for the data list.
        /// The property descriptors describe the bound properties available.
        /// </summary>
        public PropertyDescriptorCollection PropertyDescriptors
        {
            get
            {
                return _propertyDescriptors;
            }
        }
        #endregion

        /// <summary>
        /// Gets the data value at the specified source column, data row, and cell type.
        /// </summary>
        /// <param name="bindColumnIndex">The index of the bind column to return.</param>
        /// <param name="itemIndex">The index of the item to return.</param>
        public object GetValue(int bindColumnIndex, int itemIndex)
        {
            object value = null;

            // The upper check allows index == Count, which would overflow. That case and an
            // itemIndex past the list both rely on the out-of-range catches below.
            if (_propertyDescriptors == null || itemIndex < 0
                || bindColumnIndex > _propertyDescriptors.Count || bindColumnIndex < 0)
            {
                return null;
            }
            try
            {
                if (_currencyManager != null)
                {
                    if (_propertyDescriptors != null)
                    {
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
        /// Fetches the current DataSource's DataManager based on the 
        /// contents of DataSource and DataMember.
        /// </summary>
        public void UpdateCurrencyManager()
        {
            UpdateCurrencyManager(DataSource, DataMember);
        }

        /// <summary>
        /// Creates the column collection based on the item properties of the current
        /// currency manager. Properties that are lists which cannot be converted to
        /// an image are skipped.
        /// </summary>
        public List<ListColumnInfo> GetCollectionOfBoundListColumns()
        {
            if (_currencyManager == null)
            {
                return null;
            }

            PropertyDescriptorCollection itemProperties = _currencyManager.GetItemProperties();
            if (itemProperties == null)
            {
                // No item properties.
                return null;
            }
            List<ListColumnInfo> list = new List<ListColumnInfo>();
            for (int length = 0; length < itemProperties.Count; ++length)
            {
                ListColumnInfo newListColumnInfo = CreateNewBindingColumn(itemProperties[length]);
                if (newListColumnInfo != null)
                {
                    list.Add(newListColumnInfo);
                }
            }

            return list;
        }

        internal ListColumnInfo CreateNewBindingColumn(PropertyDescriptor propertyDescriptor)
        {
            // List-valued properties become columns only when an Image converter can take them.
            // Other nested lists are skipped.
            if (typeof(IList).IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                // if the property is an IList and can be converted to an image then
                // let it through, otherwise if it is an IList ignore it            
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(Image));
                if (!conv.CanConvertFrom(propertyDescriptor.PropertyType))
                {
                    return null;
                }
            }

            // this is a valid property; generate a new column
            //
            ListColumnInfo listColumnInfo = new ListColumnInfo();
            string propertyName = propertyDescriptor.Name;
            string displayName = propertyDescriptor.DisplayName;

            listColumnInfo.DataPropertyName = propertyName;
            listColumnInfo.IsBinding = true;
            // An empty display name falls back to the property name.
            listColumnInfo.Header.Text = displayName == null || displayName.Length == 0 ? propertyName : displayName;
            listColumnInfo.BindColumnIndex = GetBindColumnIndex(propertyName);

            SetColumnTypeFromPropertyDescriptor(propertyDescriptor, listColumnInfo);

            return listColumnInfo;
        }

        /// <summary>
        /// Gets the index of the bind column associated with the specified data property name.
        /// </summary>
        public int GetBindColumnIndex(string dataPorpertyName)
        {
            if (_currencyManager == null)
            {
                return -1;
            }

            // It is preferable to use the property descriptors set in the BindingCurrencyManager as it
            // takes nested properties into account
            PropertyDescriptorCollection itemProperties = null;
            if (_propertyDescriptors != null)
            {
                itemProperties = _propertyDescriptors;
            }
            else
            {
                itemProperties = _currencyManager.GetItemProperties();
            }

            if (itemProperties == null)
            {
                return -1;
            }

            int index = -1;
            for (int i = 0; i < itemProperties.Count; i++)
            {
                // The match ignores case and uses the invariant culture. For example, "name"
                // matches "Name", and the first match wins.
                if (string.Compare(itemProperties[i].Name, dataPorpertyName, true, CultureInfo.InvariantCulture) == 0)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Gets the property index.
        /// </summary>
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
        /// Sorts the specified column.
        /// </summary>
        /// <param name="columnIndex">The bind columen index of the column to sort.</param>
        /// <param name="sortOrder">Indicates if the column should be sorted ascending or descending.</param>
        public bool Sort(int columnIndex, SortOrder sortOrder)
        {
            // Only -1 is rejected here. Other indexes go straight to PropertyDescriptors and throw
            // when out of range.
            if (columnIndex == -1)
            {
                return false;
            }

            bool result = false;

            //IBindingList
            if (this.List is IBindingList)
            {
                PropertyDescriptor property = PropertyDescriptors[columnIndex];
                ListSortDirection direction =
                    (sortOrder == SortOrder.Descending)
                     ? ListSortDirection.Descending
                     : ListSortDirection.Ascending;

                (this.List as IBindingList).ApplySort(property, direction);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reset the sort.
        /// </summary>
        internal void RemoveSort()
        {
            //IBindingList
            if (this.List is IBindingList)
            {
                (this.List as IBindingList).RemoveSort();
            }
        }

        /// <summary>
        /// Check if the DataMember should be updated.
        /// </summary>
        private bool ShouldChangeDataMember(object dataSource)
        {
            bool shouldChange = true;
            BindingContext bindingContext = DataContext;

            // Without a binding context the member is never cleared. With a null source it stays
            // true, so the caller clears the member.
            if (bindingContext == null)
            {
                shouldChange = false;
            }
            else if (dataSource != null)
            {
                CurrencyManager cm = bindingContext[dataSource] as CurrencyManager;
                if (cm == null)
                {
                    shouldChange = false;
                }
                else
                {
                    PropertyDescriptorCollection itemProperties = cm.GetItemProperties();
                    // The member is kept only when it names a property of the new source's items.
                    if (DataMember.Length != 0 && itemProperties[DataMember] != null)
                    {
                        shouldChange = false;
                    }
                }
            }

            return shouldChange;
        }

        /// <summary>
        /// Updates the bound currency manager.
        /// </summary>
        private void UpdateCurrencyManager(object newDataSource, string newDataMember)
        {
            CurrencyManager newCurrencyManager = null;
            BindingContext bindingContext = DataContext;

            // DBNull is treated like null, so no manager is created and the binding is cleared.
            if (newDataSource != null && bindingContext != null && newDataSource != Convert.DBNull)
            {
                if (newDataMember == null)
                {
                    newDataMember = "";
                }

                newCurrencyManager = bindingContext[newDataSource, newDataMember] as CurrencyManager;
            }

            CurrencyManager = newCurrencyManager;
        }

        /// <summary>
        /// When current currency manager changes, register events.
        /// </summary>
        private void RegisterEvents()
        {
            Debug.WriteLine("Method Entry: Register Events");
            if (_currencyManager != null)
            {
                // The handler is a new delegate instance. LogoutEvents removes it by value
                // equality, which matches the same method and target.
                _currencyManager.ListChanged += new ListChangedEventHandler(CurrencyManager_ListChanged);
            }
        }

        /// <summary>
        /// When current currency manager changes, logout events.
        /// </summary>
        private void LogoutEvents()
        {
            if (_currencyManager != null)
            {
                _currencyManager.ListChanged -= new ListChangedEventHandler(CurrencyManager_ListChanged);
                _currencyManager = null;
            }
        }

        /// <summary>
        /// When list is changed, update property descriptors and raise event.
        /// </summary>
        private void CurrencyManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_currencyManager != null)
            {
                // The descriptors are refreshed on every list change, so schema changes such as
                // added columns are picked up before listeners run.
                _propertyDescriptors = _currencyManager.GetItemProperties();
            }
            OnListChanged(this, e);
        }

        /// <summary>
        /// When current data source is disposed, clean up listeners.
        /// </summary>
        private void DataSourceDisposed(object sender, System.EventArgs e)
        {
            Debug.WriteLine("Method Entry: DataSourceDisposed");
            // The member is cleared first. Its setter re-binds the disposed source with no member,
            // and then the manager is dropped.
            DataMember = String.Empty;
            CurrencyManager = null;
        }
        protected virtual void SetColumnTypeFromPropertyDescriptor(PropertyDescriptor propertyDescriptor, ListColumnInfo column)
        {
            // Byte arrays and images are shown as images. Every other type is shown as text.
            if (propertyDescriptor.PropertyType.Equals(typeof(Byte[])) || propertyDescriptor.PropertyType.Equals(typeof(Image)))
            {
                column.DataDisplayType = DataDisplayType.Image;
                return;
            }
            // Default 
            column.DataDisplayType = DataDisplayType.Text;
        }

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
    }
}
