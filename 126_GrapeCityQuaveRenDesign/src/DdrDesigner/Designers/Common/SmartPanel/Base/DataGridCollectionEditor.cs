/*
 * A grid-based editor for a DesignCollection, with a CollectionToolbar laid out above a
 * DataGridView. The constructor wraps the collection in a SortableCollectionAdapter that the
 * toolbar uses. Grid selection changes write the selected row's bound designer into that adapter's
 * SelectedItem. AddColumn picks a column type for each item property from that property's type
 * converter and type. The nested GridViewCollectionAdapter exposes the same collection as an
 * IBindingList and sends every change through the collection's notifying methods.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
    /// <summary>
    /// TDesigner must be a reference type so the grid's DataBoundItem can be cast to it and a
    /// missing selection can be null.
    /// </summary>
    internal class DataGridCollectionEditor<TItem, TDesigner> : fm
        where TDesigner : class, IItemDesigner<TItem>
    {
        private readonly DataGridView _gridView;
        private readonly CollectionToolbar _collectionToolbar;
        private const int ComboBoxSpacing = 3;
		
        /// <summary>
        /// The one collection that the toolbar adapter and the binding-list adapter both read and
        /// change.
        /// </summary>
        private readonly DesignCollection<TItem, TDesigner> _designCollection;
        private TDesigner _componentPrototype;
		
        /// <summary>
        /// Clears any existing children and then adds the toolbar and the grid; OnLayout later sets
        /// their bounds.
        /// </summary>
        private void InitializeComponent()
        {
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                _gridView.Dock = DockStyle.Fill;
                _gridView.Location = new System.Drawing.Point(0, 0);
                _gridView.Name = "DataGridEx";
                _gridView.RowHeadersWidth = 20;
                _gridView.TabIndex = 0;
                _gridView.DataError += OnSetValueFailed;
                Controls.Add(_collectionToolbar);
                Controls.Add(_gridView);
            }
        }
        
		
		public DataGridCollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> designCollection, string collectionTitle) : 
			base(serviceProvider)
		{
			// The argument is checked before it is used, because both adapters built below would
			// otherwise receive null.
			_designCollection = designCollection ?? throw new System.ArgumentNullException("designCollection"); 	
 			
            // The adapter must exist before the toolbar, which takes it as its editing target.
            var collectionAdapter = new SortableCollectionAdapter<TItem, TDesigner>(_designCollection);

            _collectionToolbar = new CollectionToolbar(ServiceProvider, collectionAdapter, collectionTitle);
            _gridView = new DataGridView();

            // Only the first selected cell counts, and its row gives the designer. With no
            // selection, or with a row that has no bound item, the adapter gets null, and its
            // CanDelete and CanMoveUp/CanMoveDown then report false. A bound item that is not a
            // TDesigner makes the cast throw.
            _gridView.SelectionChanged += (sender, args) =>
                collectionAdapter.SelectedItem = (TDesigner)_gridView.SelectedCells.OfType<DataGridViewCell>().FirstOrDefault()?.OwningRow?.DataBoundItem;

            InitializeComponent();
        }

        private void BindGrid()
        {
            _gridView.Hide();

            try
            {
                _gridView.Columns.Clear();
                _gridView.AutoGenerateColumns = false;
                _gridView.DataSource = new GridViewCollectionAdapter(_designCollection);
                _gridView.RowTemplate.Height = new ComboBox().Height + ComboBoxSpacing;
            }
            finally
            {
                _gridView.Show();
            }
        }

        /// <summary>
        /// Places the toolbar at the top at its own height and gives the grid the rest. For
        /// example, with a 300x200 client area and a 25-pixel toolbar, the grid is set to (0, 25,
        /// 300, 175).
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            var width = ClientRectangle.Width;
            var height = ClientRectangle.Height;
            var y = 0;

            _collectionToolbar.SetBounds(0, y, width, _collectionToolbar.Height);
            y = _collectionToolbar.Bottom;

            _gridView.SetBounds(0, y, width, height - y);
        }

        /// <summary>
        /// Adds one Fill-sized column bound to the named property of TItem, choosing its kind from
        /// a freshly created sample item.
        /// </summary>
        public void AddColumn(string propertyName, string headerText = null)
        {
            // The sample item is needed only to ask TypeDescriptor for its properties and to give
            // converters an instance in the context.
            var item = _designCollection.CreateInstance(typeof(TItem));
			var properties = TypeDescriptor.GetProperties(item).OfType<PropertyDescriptor>();
	         var pd =  properties.FirstOrDefault(x => x.Name == propertyName);
            // Property names must match exactly; an unknown name throws instead of adding a column
            // that can never bind.
            if (pd == null)
                throw new ArgumentOutOfRangeException(nameof(propertyName));

            headerText = headerText ?? pd.DisplayName;

            // The converter sees the sample item and the descriptor through this context.
            var context = new TdContext(ServiceProvider, item) { PropertyDescriptor = pd };

            // A converter with standard values gives a combo column. Exclusive values force
            // DropDownList, so free text cannot be typed; otherwise DropDown lets the user type
            // beyond the list.
            if (pd.Converter != null && pd.Converter.GetStandardValuesSupported(context))
            {
                _gridView.Columns.Add(new DataGridViewComboboxColumnEx(ServiceProvider)
                {
                    DataPropertyName = propertyName,
                    HeaderText = headerText,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                    DropDownStyle = pd.Converter.GetStandardValuesExclusive(context)
                        ? ComboBoxStyle.DropDownList
                        : ComboBoxStyle.DropDown,
                    DropDownItems = pd.Converter.GetStandardValues(context).Cast<object>().ToArray()
                });
            }
            else if (pd.PropertyType == typeof(ExpressionInfo))
            {
                // Expression-typed properties get an editable combo whose only preset entry is the
                // resource value-expression item.
                _gridView.Columns.Add(new DataGridViewComboboxColumnEx(ServiceProvider)
                {
                    DataPropertyName = propertyName,
                    HeaderText = headerText,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                    DropDownStyle = ComboBoxStyle.DropDown,
                    DropDownItems = new object[] { Resources.Ddr.Resources.ValueExpression }
                });
            }
            else
            {
                // Any other property falls back to a text column whose cells read and write
                // through property descriptors.
                _gridView.Columns.Add(new DataGridViewTextBoxColumnEx
                {
                    DataPropertyName = propertyName,
                    HeaderText = headerText,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
                });
            }
        }
        
        /// <summary>
        /// Handles the grid's DataError event by reporting the exception message against the grid
        /// control.
        /// </summary>
        private void OnSetValueFailed(object sender, DataGridViewDataErrorEventArgs args)
        {
            var categoty = Severity.Error;
            var errorMessage = args.Exception.Message;
            // The Severity value is cast to MessageKind, so both enums are relied on to share the
            // same numeric value for an error.
            UserMessageProvider.SetMessage(new UserMessage((MessageKind)categoty, errorMessage, _gridView));
            // Right after the error, an empty message of kind None is posted for the same control.
            UserMessageProvider.SetMessage(new UserMessage(MessageKind.None, string.Empty, _gridView));
        }
        
		
        /// <summary>
        /// A minimal converter context: services come from the editor's provider, change requests
        /// are always allowed, and Container stays null because nothing assigns it.
        /// </summary>
        private class TdContext : ITypeDescriptorContext
        {
            private readonly IServiceProvider _serviceProvider;
            private readonly object _obj;

            public TdContext(IServiceProvider serviceProvider, object obj)
            {
                _serviceProvider = serviceProvider;
                _obj = obj;
            }

            public object GetService(Type serviceType)
            {
                return _serviceProvider.GetService(serviceType);
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            public void OnComponentChanged()
            {
            }

            public IContainer Container { get; }
            public object Instance => _obj;
            public PropertyDescriptor PropertyDescriptor { get; set; }
        }
		
        /// <summary>
        /// Presents the DesignCollection to WinForms data binding. Add, Insert, Remove, Clear and
        /// AddNew all go through the collection's WithNotify methods, and ListChanged is forwarded
        /// to the collection's own event.
        /// </summary>
        private class GridViewCollectionAdapter : IBindingList, ICancelAddNew
        {
            private readonly DesignCollection<TItem, TDesigner> _collection;

            public object SyncRoot { get; } = new object();

            public GridViewCollectionAdapter(DesignCollection<TItem, TDesigner> collection)
            {
                _collection = collection ?? throw new ArgumentNullException(nameof(collection));
            }

            public IEnumerator GetEnumerator() => _collection.GetEnumerator();

            public void CopyTo(Array array, int index)
            {
                // The target array must be a TDesigner[]; any other array type fails the cast.
                _collection.CopyTo((TDesigner[])array, index);
            }

            public int Count => _collection.Count;
    
            public bool IsSynchronized { get; }
    
            /// <summary>
            /// The returned index is Count - 1, which takes for granted that AddWithNotify appended
            /// the item at the end.
            /// </summary>
            public int Add(object value)
            {
                _collection.AddWithNotify((TDesigner)value);
                return _collection.Count - 1;
            }
    
            public void Clear()
            {
                _collection.ClearWithNotify();
            }

            public bool Contains(object value)
            {
                var designer = value as TDesigner;
                return designer != null && _collection.Contains(designer);
            }

            public int IndexOf(object value)
            {
                return _collection.IndexOf((TDesigner)value);
            }

            public void Insert(int index, object value)
            {
                _collection.InsertWithNotify(index, (TDesigner)value);
            }

            public void Remove(object value)
            {
                _collection.RemoveWithNotify((TDesigner)value);
            }

            public void RemoveAt(int index)
            {
                _collection.RemoveWithNotify(_collection[index]);
            }

            public bool IsFixedSize => false;
    
            public bool IsReadOnly => false;
    
            /// <summary>
            /// Replacing an item removes the old designer and inserts the new one at the same
            /// index, so listeners see a removal followed by an insertion.
            /// </summary>
            public object this[int index]
            {
                get => _collection[index];
                set
                {
                    _collection.RemoveWithNotify(_collection[index]);
                    _collection.InsertWithNotify(index, (TDesigner)value);
                }
            }

            public void AddIndex(PropertyDescriptor property)
            {
                // Do nothing
            }

            public object AddNew()
            {
                return _collection.AddWithNotify();
            }

            public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
            {
                // Do nothing
            }

            public int Find(PropertyDescriptor property, object key)
            {
                return -1;
            }

            public void RemoveIndex(PropertyDescriptor property)
            {
                // Do nothing
            }

            public void RemoveSort()
            {
                // Do nothing
            }

            /// <summary>
            /// Subscribers attach straight to the collection's ListChanged event, so nothing is
            /// raised by this adapter itself.
            /// </summary>
            public event ListChangedEventHandler ListChanged
            {
                add => _collection.ListChanged += value;
                remove => _collection.ListChanged -= value;
            }

            public bool AllowEdit => true;

            public bool AllowNew => true;

            public bool AllowRemove => true;
    
            public bool IsSorted { get; }
    
            public ListSortDirection SortDirection { get; }
    
            public PropertyDescriptor SortProperty { get; }
    
            public bool SupportsChangeNotification => true;
    
            public bool SupportsSearching => false;
    
            public bool SupportsSorting => true;

            /// <summary>
            /// Cancelling a new row removes whichever designer now sits at that index through the
            /// notifying remove.
            /// </summary>
            public void CancelNew(int itemIndex)
            {
                _collection.RemoveWithNotify(_collection[itemIndex]);
            }

            public void EndNew(int itemIndex)
            {
                // Do nothing
            }
        }
		
    }
}
