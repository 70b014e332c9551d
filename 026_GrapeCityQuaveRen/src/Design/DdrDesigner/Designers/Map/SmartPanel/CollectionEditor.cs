/*
 * A smart-panel editor that lists the item designers of a DesignCollection in a one-column list
 * view under a toolbar, with optional per-item editor controls added below. Initialize must run
 * after construction: it builds the controls, fills the list, sets editor enablement and only then
 * subscribes to ListChanged. From then on, adds, deletes and moves in the collection are mirrored
 * into the list and its selection. Selecting a row rebinds the item editors to that designer, and
 * edits made through them refresh the selected row's text; AddItem and Delete go through the
 * collection's notifying methods and raise ItemChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using Task = System.Threading.Tasks.Task;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	internal class CollectionEditor<TItem, TDesigner> : DesignerActionContainer, INonSortableCollectionWithAddEditor
		where TDesigner: class, IItemDesigner<TItem>
	{
		private ListView _listView;
		private readonly DesignCollection<TItem, TDesigner> _collection;
		/// <summary>
		/// Null until AddItemEditors runs inside InitializeComponents; UpdateItemEditors iterates
		/// it, so Initialize keeps InitializeComponents first.
		/// </summary>
		private Control[] _itemEditors;

		public CollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection) : this(serviceProvider, collection, string.Empty)
		{
		}

		private readonly string _toolbarTitleText = string.Empty;

		public CollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText) : base (serviceProvider, true)
		{
			_toolbarTitleText = toolbarTitleText;
			_collection = collection;
		}

		public void Initialize()
		{
			InitializeComponents();
			UpdateListView();
			UpdateItemEditors();
			// Subscribed after the initial fill so that fill is not mirrored a second time;
			// Dispose removes this handler.
			_collection.ListChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, ListChangedEventArgs listChangedEventArgs)
		{
			switch (listChangedEventArgs.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// The new row is appended to the end of the list view and the last index is
					// selected, e.g. after adding to two items, index 2 becomes selected.
					AddItemToList(_collection[listChangedEventArgs.NewIndex]);
					_listView.Select();
					_listView.SelectedItems.Clear();
					_listView.SelectedIndices.Add(_collection.Count-1);
					break;

				case ListChangedType.ItemDeleted:
                    _listView.SelectedIndices.Clear();
                    var index = listChangedEventArgs.NewIndex;
                    _listView.Items.RemoveAt(index);
                    // Selection moves to the previous row, e.g. deleting row 2 selects row 1,
                    // while deleting row 0 selects the new row 0 if any rows remain.
                    var selectIndex = index > 0 ? index - 1 : index;
                    if (_listView.Items.Count > 0)
                    {
                        _listView.SelectedIndices.Add(selectIndex);
                    }
                    break;

                case ListChangedType.ItemMoved:
                    _listView.SelectedIndices.Clear();
                    // The same ListViewItem is reinserted, so its Tag keeps pointing at the moved
                    // designer.
                    var item = _listView.Items[listChangedEventArgs.OldIndex];
                    _listView.Items.RemoveAt(listChangedEventArgs.OldIndex);
                    _listView.Items.Insert(listChangedEventArgs.NewIndex, item);
                    _listView.SelectedIndices.Add(listChangedEventArgs.NewIndex);
                    break;

                default:
                    // Other change types clear the list and append every item again.
                    _listView.Items.Clear();
                    UpdateListView();
                    break;
            }
        }

        protected virtual ListViewItem ToNestedViewItem(TDesigner itemDesigner)
		{
			return new ListViewItem(itemDesigner.ToString());
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutNestedView(_listView);
		}

		protected virtual void LayoutNestedView(ListView view)
		{
			if (_listView.Columns.Count > 0)
			{
				// The single column is stretched to the list's full width because headers are
				// hidden.
				_listView.Columns[0].Width = _listView.Width;
			}
		}

		private void UpdateListView()
		{
			foreach (var item in _collection)
			{
				AddItemToList(item);
			}
		}

		protected virtual IEnumerable<Control> CreateItemEditors()
		{
			return Enumerable.Empty<Control>();
		}

		protected CollectionToolbar Toolbar { get; private set; }

		private void InitializeComponents()
		{
			Toolbar = new CollectionToolbar(this, _toolbarTitleText, ServiceProvider);

			_listView = InitializeNestedView();
			// Each selection change refreshes the toolbar button state and rebinds or disables the
			// item editors.
			_listView.SelectedIndexChanged += (b, j) =>
			{
				Toolbar.UpdateButtonState();
				UpdateItemEditors();
			};
			_listView.Height = _listView.Height;
			// hide columns headers
			_listView.HeaderStyle = ColumnHeaderStyle.None;

			var tableLayout = new AssociatedControlGroup(Toolbar, _listView, ServiceProvider);
			Controls.Clear();
			Controls.Add(tableLayout);

			AddItemEditors();
		}

		protected virtual ListView InitializeNestedView()
		{
			return new ListViewEx(ServiceProvider)
			{
				MultiSelect = false,
				View = View.Details,
				BorderStyle = BorderStyle.None,
				FullRowSelect = true,
				Columns = { string.Empty }
			};
		}

		private void AddItemEditors()
		{
			// CreateItemEditors returns no controls unless a subclass supplies them; only
			// TypedValueEditor instances are hooked so their edits refresh the selected row.
			_itemEditors = CreateItemEditors().ToArray();
			if (_itemEditors.Length > 0)
				Controls.AddRange(_itemEditors);
			
			foreach (var editor in _itemEditors.OfType<TypedValueEditor>())
			{
				editor.ValueChanged += (sender, args) => UpdateSelectedItems();
			}
		}
		
		/// <summary>
		/// Removes the current editor controls and builds a fresh set through CreateItemEditors.
		/// </summary>
		private void RefreshItemEditors()
		{
			foreach (var editor in _itemEditors)
			{
				Controls.Remove(editor);
			}
			AddItemEditors();
		}

		private void UpdateSelectedItems()
		{
			foreach (ListViewItem viewItem in _listView.SelectedItems)
			{
				// The row's Tag holds its designer, so the row text is rebuilt from a new
				// ListViewItem produced for that designer.
				var toViewItem = ToNestedViewItem((TDesigner)viewItem.Tag);
				viewItem.Text = toViewItem.Text;
				// Copies text only up to the shorter sub-item count, so extra columns on either
				// side are left unchanged.
				for (var i = 0; i < viewItem.SubItems.Count && i < toViewItem.SubItems.Count; i++)
				{
					var viewSubItem = viewItem.SubItems[i];
					var subItem = toViewItem.SubItems[i];
					viewSubItem.Text = subItem.Text;
				}
			}
		}

		private void UpdateItemEditors()
		{
			var hasSelection = (SelectedItem != null);
			SuspendLayout();
			foreach (var editor in _itemEditors)
			{
				editor.Enabled = hasSelection;
			}
			OnUpdateItemEditors(SelectedItem);
			ResumeLayout();
		}

		protected virtual void OnUpdateItemEditors(TDesigner selectedItem)
		{
			if (selectedItem != null)
			{
				foreach (var x in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
				{
					// Rebinds the editor to the property of the same name on the newly selected
					// designer.
					x.ComponentProperty = ComponentProperty.Create(selectedItem, x.ComponentProperty.Property.Name);
				}

				foreach (var x in _itemEditors.OfType<TableLayoutContainer>().Where(i => i.Visible).SelectMany(i => i.Items))
				{
					x.ComponentProperty = ComponentProperty.Create(selectedItem, x.ComponentProperty.Property.Name);
				}
			}
			else if (_collection.Count == 0)
			{
				// With an empty collection the editors are recreated, then the visible
				// TypedValueEditors are disabled.
				RefreshItemEditors();
				foreach (var x in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
				{
					x.Enabled = false;
				}
			}
		}

		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			ItemChanged?.Invoke(this, new EventArgs());
		}

		protected TDesigner SelectedItem
		{
			get
			{
				if (_listView.SelectedIndices.Count > 0)
				{
					var index = _listView.SelectedIndices[0];
					// The index is checked against the collection, so a row without a matching
					// collection item yields null rather than throwing.
					return index >= 0 && index < _collection.Count ? _collection[index] : default;
				}
				return default;
			}
		}

		protected DesignCollection<TItem, TDesigner> Collection => _collection;

		protected int SelectedIndex
		{
			get
			{
				if (_listView == null || _listView.SelectedIndices.Count <= 0)
				{
					// Returns -1 both before the list view exists and when nothing is selected.
					return -1;
				}
				return _listView.SelectedIndices[0];
			}
		}

		private void AddItemToList(TDesigner designer)
		{
			var viewItem = _listView.Items.Add(ToNestedViewItem(designer));
			// The Tag is what SelectedItem's siblings, such as UpdateSelectedItems, cast back to
			// TDesigner.
			viewItem.Tag = designer;
		}

		public void Delete()
		{
			if (!CanDelete)
			{
				return;
			}
			
			if (_listView.SelectedIndices.Count == 0)
			{
				return;
			}
			
			int index = _listView.SelectedIndices[0];
			var designer = _collection[index];
			// The removal raises ItemDeleted on the collection, and OnCollectionChanged then
			// updates the list and selection.
			_collection.RemoveWithNotify(designer);
			OnItemChanged();
		}

		public bool CanDelete => _listView != null && _listView.SelectedIndices.Count > 0;

		public ICollection GetEntries()
		{
			return _collection;
		}

		public void AddItem()
		{
			var length = _collection.Count;
			_collection.AddWithNotify();
			// If AddWithNotify did not grow the collection, ItemChanged is not raised.
			if (length == _collection.Count)
			{
				return;
			}
			var value = _collection[_collection.Count-1];
			OnItemChanged();
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			if (_collection != null)
			{
				// Unsubscribing keeps the collection from calling into this disposed control.
				_collection.ListChanged -= OnCollectionChanged;
			}
		}
	}
}
