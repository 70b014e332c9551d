/*
 * Drives a modal list editor for a collection of bevel objects that live on the server side of the
 * designer protocol. The nested form fills its list from BevelCollectionFormClient when it loads.
 * Each add, remove or move first sends a request through that client and then makes the same
 * change to the local list, and a property edit refetches the edited item. Requests name items
 * only by list index, so the list order must stay identical to the server collection. BevelItem
 * wraps each returned proxy, and the property grid edits that proxy directly.
 */
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.DotNet.DesignTools.Client.Editors;
    using Microsoft.DotNet.DesignTools.Client.Proxies;
    using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
    using GrapeCity.Win.Spread.Protocol;
    using GrapeCity.Win.Spread.Protocol.Endpoints;

    public class BevelCollectionEditor : CollectionEditor
    {
        public BevelCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Chart.Design.BevelCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new BevelCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<BevelCollectionFormClient>
        {
            private System.Windows.Forms.Button _cancelButton;
            private System.Windows.Forms.Button _okButton;
            private System.Windows.Forms.Button _upButton;
            private System.Windows.Forms.Button _downButton;
            private System.Windows.Forms.ComboBox _newItemTypes;
            private System.Windows.Forms.Button _addButton;
            private System.Windows.Forms.ListBox _listBox;
            private System.Windows.Forms.Label _selectedItemName;
            private System.Windows.Forms.Button _removeButton;
            private System.Windows.Forms.PropertyGrid _propertyBrowser;        
            private System.Windows.Forms.Label _lblMembers;

            public CollectionForm(CollectionEditor editor, BevelCollectionFormClient client)
                : base(editor, client)
            {
                // The helper builds and places the controls and returns them through these out
                // parameters, so the controls used below exist only after this call.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(
                this,
                out this._listBox,
                out this._addButton,
                out this._removeButton,
                out this._cancelButton,
                out this._okButton,
                out this._downButton,
                out this._upButton,
                out this._propertyBrowser,
                out this._newItemTypes,
                out this._lblMembers,
                out this._selectedItemName);
                this.Name = "BevelCollectionEditor";
                // These strings are the type names offered for new items. The selected one is
                // passed unchanged to AddItem, and index 0 makes the first the default.
                this._newItemTypes.Items.AddRange(new object[] { "Automatic", "NoBevel", "CircleBevel" });
                this._newItemTypes.SelectedIndex = 0;
                // Text is used as a composite format pattern, so a {0} placeholder in it becomes
                // "Bevel".
                Text = string.Format(Text, "Bevel");
                HelpButton = false;
                _propertyBrowser.Site = new PropertyGridSite(this.Context, _propertyBrowser);
                _addButton.Click += new EventHandler(this.BtnAdd_Click);
                _removeButton.Click += new EventHandler(this.BtnRemove_Click);
                _listBox.SelectedIndexChanged += new EventHandler(this.lbxItems_SelectedIndexChanged);
                _propertyBrowser.PropertyValueChanged += new PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
                _okButton.Click += new EventHandler(this.BtnOk_Click);
                _upButton.Click += new EventHandler(this.MoveUp_Click);
                _downButton.Click += new EventHandler(this.MoveDown_Click);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                var items = Client.GetItems();

                _listBox.Items.AddRange(items);

                // Moving from -1 to 0 raises SelectedIndexChanged and loads the first item into
                // the grid. For an empty collection nothing fires, so UpdateButtonState is called
                // explicitly to disable the buttons.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;

                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The grid edits the wrapped proxy, not the BevelItem. With no selection this is
                // null and the grid is cleared.
                var selectedItem = (_listBox.SelectedItem as BevelItem)?.Item;

                _propertyBrowser.SelectedObject = selectedItem;

                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var itemIndex = _listBox.SelectedIndex;
                // The grid has already changed the proxy, so the item is fetched again by index
                // and replaces the list entry, which refreshes its displayed type name.
                var item = Client.GetUpdatedItem(itemIndex);
                _listBox.Items[itemIndex] = item;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                BevelItem newItem = Client.AddItem(_newItemTypes.SelectedItem as string);
                var item = _listBox.Items.Add(newItem);
                _listBox.SelectedIndex = item;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                // The server is updated first; if that request throws, the local list is left as
                // it was.
                Client.RemoveItem(index);

                _listBox.Items.RemoveAt(index);
                // The selection stays at the same position or moves to the new last row. With 3
                // items, removing index 2 selects min(2, 1) = 1, and removing the only item gives
                // -1, which clears the grid.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();

                DialogResult = DialogResult.OK;
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;

                Client.MoveDown(index);

                var item = _listBox.SelectedItem;
                // The entry is moved down by removing and reinserting it, so [A, B, C] at index 0
                // becomes [B, A, C] with index 1 selected. The down button is disabled on the last
                // row.
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;

                Client.MoveUp(index);

                // The entry above is moved below the selection, so [A, B, C] at index 2 becomes
                // [A, C, B] with index 1 selected.
                var item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;

                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }

                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                var itemCount = _listBox.Items.Count;
                var index = _listBox.SelectedIndex;

                // Example: 3 items with index 2 selected disables Down but enables Up and Remove,
                // and an empty list disables all three.
                _downButton.Enabled = itemCount > 0 && !(index == itemCount - 1);
                _upButton.Enabled = itemCount > 0 && index > 0;
                _removeButton.Enabled = itemCount > 0 && !(index == -1);
            }

            /// <summary>
            /// This site reports no container, no design mode and no name, and it ignores name
            /// assignments. It forwards every service lookup to the provider given at construction.
            /// </summary>
            private class PropertyGridSite : ISite
            {
                private readonly IServiceProvider _serviceProvider;

                public IComponent Component { get; }

                public PropertyGridSite(IServiceProvider serviceProvider, IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }

                public IContainer Container => null;

                public bool DesignMode => false;

                public string Name { get => null; set { } }

                public object GetService(Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }

}
