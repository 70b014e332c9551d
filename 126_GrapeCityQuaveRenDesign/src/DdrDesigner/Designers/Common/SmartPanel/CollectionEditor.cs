/*
 * List-based editor for a designer collection: a toolbar and a one-selection list view show the
 * item designers, and optional per-item editor controls sit below them and edit the selected item.
 * Initialize must be called after construction, and after DisplayMembers is filled if columns are
 * wanted. The list stays in step with the collection through ListChanged. Rows are refreshed when
 * IComponentChangeService reports a change to a displayed member or a typed editor raises
 * ValueChanged. Add and delete go through the collection's notify methods and then raise
 * ItemChanged; Dispose unhooks both external events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using ListViewItem = System.Windows.Forms.ListViewItem;
using LayoutEventArgs = System.Windows.Forms.LayoutEventArgs;
using ColumnHeaderStyle = System.Windows.Forms.ColumnHeaderStyle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel
{
	internal class CollectionEditor<TItem, TDesigner> : DesignerActionContainer, INonSortableCollectionWithAddEditor
		where TDesigner : class, IItemDesigner<TItem>
	{
		/// <summary>
		/// Property names shown as list columns, in order. When it is empty, rows show the
		/// designer's ToString instead.
		/// </summary>
		public List<string> DisplayMembers { get; } = new List<string>();

		public CollectionEditor(System.IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection)
			: this(serviceProvider, collection, string.Empty)
		{
		}

		private readonly string _toolbarTitleText = string.Empty;

		public CollectionEditor(System.IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText) : base(serviceProvider, true)
		{
			_toolbarTitleText = toolbarTitleText;
			_collection = collection;
			var changeService = ServiceProvider.FindService<IComponentChangeService>();
			if (changeService != null)
			{
				_changeService = changeService;
				// Only a change to a collection member whose member name is listed in
				// DisplayMembers refreshes rows. With DisplayMembers empty, this handler never
				// refreshes anything.
				_componentChangedHandler = (sender, args) =>
				{
					if (!((IEnumerable<object>)_collection).Contains(args.Component))
						return;
					if (!DisplayMembers.Contains(args.Member.Name))
						return;
					UpdateSelectedItems();
				};
				changeService.ComponentChanged += _componentChangedHandler;
			}
		}

		/// <summary>
		/// ListChanged is hooked last because OnCollectionChanged uses _listView, which exists only
		/// after InitializeComponents. Rows are built with the DisplayMembers in effect at this
		/// moment.
		/// </summary>
		public void Initialize()
		{
			InitializeComponents();
			UpdateListView();
			UpdateItemEditors();
			_collection.ListChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, ListChangedEventArgs listChangedEventArgs)
		{
			switch (listChangedEventArgs.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					// The new row is appended and the last row is selected, with focus moved to
					// the list first.
					AddItemToList(_collection[listChangedEventArgs.NewIndex]);
					_listView.Select();
					_listView.SelectedItems.Clear();
					_listView.SelectedIndices.Add(_collection.Count - 1);
					break;
				case ListChangedType.ItemDeleted:
					_listView.SelectedIndices.Clear();
					var index = listChangedEventArgs.NewIndex;
					_listView.Items.RemoveAt(index);
					// Selection moves to the previous row, or stays at the same index when the
					// first row was deleted. Deleting index 2 of 4 selects 1. Deleting index 0
					// selects the new row 0 if any rows remain.
					var selIndex = index > 0 ? index - 1 : index;
					if (_listView.Items.Count > 0) _listView.SelectedIndices.Add(selIndex);
					break;
				case ListChangedType.ItemMoved:
					_listView.SelectedIndices.Clear();
					// The same ListViewItem is moved, so its Tag still points to its designer.
					var item = _listView.Items[listChangedEventArgs.OldIndex];
					_listView.Items.RemoveAt(listChangedEventArgs.OldIndex);
					_listView.Items.Insert(listChangedEventArgs.NewIndex, item);
					_listView.SelectedIndices.Add(listChangedEventArgs.NewIndex);
					break;
			}
		}

		protected virtual ListViewItem ToNestedViewItem(TDesigner itemDesigner)
		{
			// With DisplayMembers such as {"Name", "Type"}, the row text is the Name value and its
			// first subitem the Type value, each converted to string. Property lookup is
			// case-sensitive.
			ListViewItem CreateItem()
			{
				if (DisplayMembers.Count > 0)
				{
					var properties = TypeDescriptor.GetProperties(itemDesigner);
					string GetValue(string x)
					{
						var property = properties.Find(x, ignoreCase: false);
						return property.GetConvertedValue<string>(itemDesigner);
					}

					return new ListViewItem(DisplayMembers.Select(GetValue).ToArray());
				}

				return new ListViewItem(itemDesigner.ToString());
			}
			return CreateItem();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutNestedView(_listView);
		}

		protected virtual void LayoutNestedView(System.Windows.Forms.ListView view)
		{
			// Only the first column is sized, to the full list width, which suits the single empty
			// column that InitializeNestedView creates.
			if (_listView.Columns.Count > 0)
			{
				_listView.Columns[0].Width = _listView.Width;
			}
		}

		private void UpdateListView()
		{
			foreach (TDesigner itemDesigner in _collection)
			{
				AddItemToList(itemDesigner);
			}
		}

		/// <summary>
		/// Base version gives no editors; subclasses return the controls that edit the selected
		/// item.
		/// </summary>
		protected virtual IEnumerable<Control> CreateItemEditors()
		{
			return Enumerable.Empty<Control>();
		}

		protected CollectionToolbar Toolbar { get; private set; }

		private void InitializeComponents()
		{
			Toolbar = new CollectionToolbar(this, _toolbarTitleText, ServiceProvider);
			_listView = InitializeNestedView();
			// A selection change updates both the toolbar buttons and the editors' bindings.
			_listView.SelectedIndexChanged += (a, b) =>
			{
				Toolbar.UpdateButtonState();
				UpdateItemEditors();
			};

			_listView.HeaderStyle = ColumnHeaderStyle.None;
			var associatedGroup = new AssociatedControlGroup(Toolbar, _listView, ServiceProvider);
			// Any existing controls are dropped before the toolbar/list group and the item editors
			// are added.
			Controls.Clear();
			Controls.Add(associatedGroup);
			AddItemEditors();
		}

		protected virtual System.Windows.Forms.ListView InitializeNestedView()
		{
			var result = new ListViewEx(ServiceProvider)
			{
				MultiSelect = false,
				View = System.Windows.Forms.View.Details,
				BorderStyle = BorderStyle.None,
				FullRowSelect = true
			};
			result.Columns.Add(string.Empty);
			return result;
		}

		private void AddItemEditors()
		{
			// Each TypedValueEditor is subscribed so that edits made in it refresh the selected
			// row's text.
			_itemEditors = CreateItemEditors().ToArray();
			if (_itemEditors.Length > 0)
				this.Controls.AddRange(_itemEditors);
			foreach (var itemEditor in _itemEditors.OfType<TypedValueEditor>())
			{
				itemEditor.ValueChanged += UpdateSelectedItems;
			}
		}

		/// <summary>
		/// Unsubscribes and removes the current editors before creating a fresh set, so no old
		/// editor stays wired to UpdateSelectedItems.
		/// </summary>
		private void RefreshItemEditors()
		{
			foreach (Control ctrl in _itemEditors)
			{
				var comboBox = ctrl as TypedValueEditor;
				if (comboBox != null)
				{
					comboBox.ValueChanged -= UpdateSelectedItems;
				}

				Controls.Remove(ctrl);
			}
			AddItemEditors();
		}

		private void UpdateSelectedItems(object sender, EventArgs args)
		{
			UpdateSelectedItems();
		}

		/// <summary>
		/// Rebuilds a row from the designer and copies the texts into the existing item, keeping
		/// its Tag and position. Only as many subitems as both rows have are copied.
		/// </summary>
		private void UpdateSelectedItems()
		{
			foreach (ListViewItem item in _listView.SelectedItems)
			{
				var designer = (TDesigner)item.Tag;
				ListViewItem newItem;
				item.Text = (newItem = ToNestedViewItem(designer)).Text;
				for (var i = 0; i < item.SubItems.Count && i < newItem.SubItems.Count; i++)
				{
					item.SubItems[i].Text = newItem.SubItems[i].Text;
				}
			}
		}

		private void UpdateItemEditors()
		{
			var hasSelection = SelectedItem != null;
			// Editors are enabled only while a row is selected; layout is suspended while they are
			// changed and rebound.
			SuspendLayout();
			foreach (var editor in _itemEditors)
				editor.Enabled = hasSelection;
			OnUpdateItemEditors(SelectedItem);
			ResumeLayout();
		}

		protected virtual void OnUpdateItemEditors(TDesigner selectedItem)
		{
			if (selectedItem != null)
			{
				// Each visible editor is rebound to the property of the same name on the newly
				// selected designer.
				foreach (var comboBox in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
				{
					comboBox.ComponentProperty = ComponentProperty.Create(selectedItem, comboBox.ComponentProperty.Property.Name);
				}
				foreach (var comboBox in _itemEditors.OfType<TableLayoutContainer>().Where(i => i.Visible).SelectMany(i => i.Items))
				{
					comboBox.ComponentProperty = ComponentProperty.Create(selectedItem, comboBox.ComponentProperty.Property.Name);
				}
			}
			else if (_collection.Count == 0)
			{
				// Once the collection is empty, the editors are rebuilt from CreateItemEditors,
				// and the visible typed editors are then disabled.
				RefreshItemEditors();
				foreach (var comboBox in _itemEditors.OfType<TypedValueEditor>().Where(i => i.Visible))
				{
					comboBox.Enabled = false;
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
				// Returns null when nothing is selected or the selected index is outside the
				// collection.
				if (_listView.SelectedIndices.Count > 0)
				{
					var selectedIndex = _listView.SelectedIndices[0];
					var index = selectedIndex;
					if (index >= 0 && index < _collection.Count)
						return _collection[selectedIndex];
				}
				return default;
			}
		}

		protected DesignCollection<TItem, TDesigner> Collection => _collection;

		protected int SelectedIndex
		{
			get
			{
				var nestedView = _listView;
				// Gives -1 when the list has not been created yet or has no selection.
				return nestedView?.SelectedIndices.Count > 0 ? _listView.SelectedIndices[0] : -1;
			}
		}

		private void AddItemToList(TDesigner designer)
		{
			var item = ToNestedViewItem(designer);
			item.Tag = designer;
			_listView.Items.Add(item);
		}

		private readonly DesignCollection<TItem, TDesigner> _collection;
		private System.Windows.Forms.ListView _listView;
		private Control[] _itemEditors;
		private IComponentChangeService _changeService;
		private ComponentChangedEventHandler _componentChangedHandler;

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
			var index = _listView.SelectedIndices[0];
			var item = _collection[index];
			// Only the collection is changed here; the list rows follow it through
			// OnCollectionChanged.
			_collection.RemoveWithNotify(item);
			OnItemChanged();
		}

		public bool CanDelete => !(_listView is null) && _listView.SelectedIndices.Count > 0;

		public ICollection GetEntries()
		{
			return _collection;
		}

		public void AddItem()
		{
			var cnt = _collection.Count;
			_collection.AddWithNotify();
			// The counts are compared to tell whether AddWithNotify actually added an item, and
			// ItemChanged is raised only when it did.
			if (cnt == _collection.Count)
				return;

			var c = _collection[_collection.Count - 1];
			OnItemChanged();
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			if (_collection != null)
			{
				// Removes the handlers added in Initialize and in the constructor, so the
				// collection and the change service stop calling into this control.
				_collection.ListChanged -= OnCollectionChanged;
			}
			if (_changeService != null)
			{
				_changeService.ComponentChanged -= _componentChangedHandler;
			}
		}
	}
}
