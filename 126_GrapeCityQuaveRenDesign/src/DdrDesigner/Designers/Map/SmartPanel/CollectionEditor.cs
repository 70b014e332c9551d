/*
 * Smart-panel control that shows a DesignCollection of item designers as a one-column list, with a
 * toolbar above it and optional editor controls for the selected item. Initialize must be called
 * after construction: it builds the toolbar and list, fills the list, sets the editors' enabled
 * state and subscribes to the collection's ListChanged event. From then on, list row i stands for
 * collection item i, each row's Tag holding its designer, and OnCollectionChanged keeps rows in
 * step as items are added, deleted or moved. Selection changes refresh the toolbar buttons and
 * bind the editors to the selected designer. Subclasses can change row text, list creation, column
 * layout and the editor set through the virtual methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    /// <summary>
    /// TDesigner must be a reference type so SelectedItem can return null when no row is selected.
    /// </summary>
    internal class CollectionEditor<TItem, TDesigner> : DesignerActionContainer, INonSortableCollectionWithAddEditor
        where TDesigner : class, IItemDesigner<TItem>
    {
        public CollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem,TDesigner> collection)
            : this(serviceProvider, collection, string.Empty)
        {
        }

        private readonly string _toolbarTitleText = string.Empty;
        /// <summary>
        /// Only stores its arguments; the controls are built in Initialize, so _listView is null
        /// until then.
        /// </summary>
        public CollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText)
            : base(serviceProvider, true)
        {
            _toolbarTitleText = toolbarTitleText;
            _collection = collection;
        }

        public void Initialize()
        {
            InitializeComponents();
            UpdateListView();
            // Runs after the list is filled; no row is selected yet, so the editors start
            // disabled.
            UpdateItemEditors();

            _collection.ListChanged += new ListChangedEventHandler(OnCollectionChanged);
        }

        /// <summary>
        /// Обновление коллекций вложенного вида на основе коллекции дизайнеров элементов списка.
        /// </summary>
        private void OnCollectionChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // The row is appended and the last index is selected, which matches the
                    // collection when the new item is at its end; changing the selection raises
                    // SelectedIndexChanged, which rebinds the editors.
                    var newItem = _collection[e.NewIndex];
                    AddItemToList(newItem);
                    _listView.Select();
                    _listView.SelectedItems.Clear();
                    _listView.SelectedIndices.Add(_collection.Count-1);
                    break;
                case ListChangedType.ItemDeleted:
                    // Clears the selection before removing the row, then selects the previous row,
                    // or the new first row when row 0 was deleted: deleting index 3 selects 2,
                    // deleting index 0 selects 0 if any rows remain.
                    _listView.SelectedIndices.Clear();
                    var deletedIndex = e.NewIndex;
                    _listView.Items.RemoveAt(deletedIndex);
                    var selectedIndex = deletedIndex > 0 ? deletedIndex - 1 : deletedIndex;
                    if (_listView.Items.Count > 0)
                        _listView.SelectedIndices.Add(selectedIndex);
                    break;
                case ListChangedType.ItemMoved:
                    _listView.SelectedIndices.Clear();
                    // Reinserts the same ListViewItem so its Tag stays attached, and the selection
                    // follows it: moving from 2 to 1 removes row 2, inserts it at 1 and selects
                    // row 1.
                    var movedItem = _listView.Items[e.OldIndex];
                    _listView.Items.RemoveAt(e.OldIndex);
                    _listView.Items.Insert(e.NewIndex, movedItem);
                    _listView.SelectedIndices.Add(e.NewIndex);
                    break;
                default:
                    // Any other change, such as a reset, clears the list and appends every item
                    // again.
                    _listView.Items.Clear();
                    UpdateListView();
                    break;
            }
        }

        /// <summary>
        /// Default row text is the designer's ToString; overrides may add subitems, which
        /// UpdateSelectedItems copies when the item is edited.
        /// </summary>
        protected virtual ListViewItem ToNestedViewItem(TDesigner itemDesigner)
        {
            return new ListViewItem(itemDesigner.ToString());
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            LayoutNestedView(_listView);
        }

        /// <summary>
        /// Called on every layout pass, it stretches the first column to the list's width because
        /// the header is hidden.
        /// </summary>
        protected virtual void LayoutNestedView(ListView view)
        {
            if (_listView.Columns.Count > 0)
                _listView.Columns[0].Width = _listView.Width;
        }

        /// <summary>
        /// Appends in collection order so row indexes match collection indexes; it does not clear
        /// the list first, so callers must do that if rows already exist.
        /// </summary>
        private void UpdateListView()
        {
            foreach (var item in _collection)
                AddItemToList(item);
        }

        private ListView _listView;
        private readonly DesignCollection<TItem, TDesigner> _collection;
        /// <summary>
        /// Created by CreateItemEditors and enabled only while a row is selected.
        /// </summary>
        private Control[] _itemEditors;

        /// <summary>
        /// Returns none by default, so the base control shows only the toolbar and list.
        /// </summary>
        protected virtual IEnumerable<Control> CreateItemEditors()
        {
            return Enumerable.Empty<Control>();
        }

        protected CollectionToolbar Toolbar { get; private set; }

        private void InitializeComponents()
        {
            // The toolbar is created before the selection handler that calls its
            // UpdateButtonState.
            Toolbar = new CollectionToolbar(this, _toolbarTitleText, ServiceProvider);
            _listView = InitializeNestedView();
            _listView.SelectedIndexChanged += (sender, args) =>
            {
                Toolbar.UpdateButtonState();
                UpdateItemEditors();
            };
            _listView.Height = _listView.Height;
            _listView.HeaderStyle = ColumnHeaderStyle.None;

            var associatedGroup = new AssociatedControlGroup(Toolbar, _listView, ServiceProvider);
            // Removes whatever the container already holds so the toolbar-and-list group comes
            // first and the item editors are added after it.
            Controls.Clear();
            Controls.Add(associatedGroup);
            AddItemEditors();
        }

        /// <summary>
        /// A single empty-titled column with single selection; SelectedItem, SelectedIndex and
        /// Delete read only the first selected index.
        /// </summary>
        protected virtual ListView InitializeNestedView()
        {
            return new ListViewEx(ServiceProvider)
            {
                Columns = { string.Empty },
                MultiSelect = false,
                View = View.Details,
                BorderStyle = BorderStyle.None,
                FullRowSelect = true,
            };
        }

        /// <summary>
        /// Each TypedValueEditor value change refreshes the selected row's text so the list shows
        /// the edit at once.
        /// </summary>
        private void AddItemEditors()
        {
            _itemEditors = CreateItemEditors().ToArray();
            if (_itemEditors.Length > 0)
                Controls.AddRange(_itemEditors);

            foreach (var editor in _itemEditors.OfType<TypedValueEditor>())
            {
                editor.ValueChanged += (sender, args) => { UpdateSelectedItems(); };
            }
        }

        /// <summary>
        /// Removes the current editors and builds a fresh set from CreateItemEditors, attaching
        /// their ValueChanged handlers again.
        /// </summary>
        private void RefreshItemEditors()
        {
            foreach (var editor in _itemEditors)
                Controls.Remove(editor);

            AddItemEditors();
        }

        /// <summary>
        /// Builds a throwaway row from the designer and copies its texts into the existing row; if
        /// the old row has three subitems and the new one two, the third keeps its old text.
        /// </summary>
        private void UpdateSelectedItems()
        {
            foreach (ListViewItem viewItem in _listView.SelectedItems)
            {
                var selectedItem = (TDesigner)viewItem.Tag;
                var toViewItem = ToNestedViewItem(selectedItem);
                viewItem.Text = toViewItem.Text;
                for (var i = 0; i < viewItem.SubItems.Count; i++)
                {
                    if (i < toViewItem.SubItems.Count)
                        viewItem.SubItems[i].Text = toViewItem.SubItems[i].Text;
                }
            }
        }

        private void UpdateItemEditors()
        {
            var itemSelected = (SelectedItem != null);
            // Enabling and rebinding are done inside one suspended layout so the panel is laid out
            // once.
            SuspendLayout();
            foreach (var editor in _itemEditors)
                editor.Enabled = itemSelected;

            OnUpdateItemEditors(SelectedItem);
            ResumeLayout();
        }

        /// <summary>
        /// Binds each visible editor, including items of visible TableLayoutContainers, to the
        /// same-named property of the selected designer. With no selection and an empty collection,
        /// the editors are rebuilt and visible TypedValueEditors disabled; with no selection but
        /// items present, they keep their old binding while UpdateItemEditors leaves them disabled.
        /// </summary>
        protected virtual void OnUpdateItemEditors(TDesigner selectedItem)
        {
            if (selectedItem != null)
            {
                foreach (var editor in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
                    editor.ComponentProperty = ComponentProperty.Create(selectedItem, editor.ComponentProperty.Property.Name);

                foreach (var editor in _itemEditors.OfType<TableLayoutContainer>().Where(i => i.Visible).SelectMany(i => i.Items))
                    editor.ComponentProperty = ComponentProperty.Create(selectedItem, editor.ComponentProperty.Property.Name);
            }
            else if (_collection.Count == 0)
            {
                RefreshItemEditors();
                foreach (var editor in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
                    editor.Enabled = false;
            }
        }

        /// <summary>
        /// Raised only after Delete and after an AddItem that increased the count, not for moves or
        /// property edits.
        /// </summary>
        public event EventHandler ItemChanged;
        private void OnItemChanged()
        {
            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }

        protected TDesigner SelectedItem
        {
            get
            {
                // Maps the first selected row to the collection by position and returns null when
                // nothing is selected or the index is out of range.
                if (_listView.SelectedIndices.Count > 0)
                {
                    var index = _listView.SelectedIndices[0];
                    if (index >= 0 && index < _collection.Count)
                        return _collection[index];
                }

                return null;
            }
        }        

        /// <summary>
        /// Коллекция дизайнеров элементов списка.
        /// </summary>
        protected DesignCollection<TItem, TDesigner> Collection { get { return _collection; } }

        /// <summary>
        /// -1 before Initialize builds the list or when no row is selected.
        /// </summary>
        protected int SelectedIndex { get { return _listView != null && _listView.SelectedIndices.Count > 0 ? _listView.SelectedIndices[0] : -1; } }

        private void AddItemToList(TDesigner designer)
        {
            // The Tag holds the designer so UpdateSelectedItems can read it back from the row.
            _listView.Items.Add(ToNestedViewItem(designer)).Tag = designer;
        }

        /// <summary>
        /// Удаление выбранного элемента(одного).
        /// </summary>
        public void Delete()
        {
            // The row itself is not touched here; rows are removed only in OnCollectionChanged.
            if (!CanDelete)
                return;

            var item = _collection[_listView.SelectedIndices[0]];
            _collection.RemoveWithNotify(item);

            OnItemChanged();
        }

        public bool CanDelete
        {
            // False before Initialize, since _listView is still null.
            get { return _listView != null && _listView.SelectedIndices.Count > 0; }
        }

        public ICollection GetEntries()
        {
            // Returns the collection itself rather than a copy.
            return _collection;
        }

        public void AddItem()
        {
            // Comparing counts tells whether AddWithNotify added an item; if not, ItemChanged is
            // not raised.
            var oldCount = _collection.Count;
            _collection.AddWithNotify();
            if (oldCount == _collection.Count)
                return;
            var item = _collection[_collection.Count - 1];
                    
            OnItemChanged();
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            // The removed delegate wraps the same method and instance, so it equals the one added
            // in Initialize and the subscription is dropped.
            if (_collection != null)
                _collection.ListChanged -= new ListChangedEventHandler(OnCollectionChanged);
        }
    }
}
