/*
 * Drives a modal list editor for a collection of double values kept on the server side of the
 * designer protocol. The nested form loads DoubleItem wrappers through DoubleCollectionFormClient.
 * Each add, remove or move is sent to the server by list index before the same change is made
 * locally, so both orders must stay in step. The property grid edits the DoubleItem itself, and
 * the new number is then pushed back with UpdateItem.
 */
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.DotNet.DesignTools.Client.Editors;
    using Microsoft.DotNet.DesignTools.Client.Proxies;

    public class DoubleCollectionEditor : CollectionEditor
    {
        public DoubleCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Chart.Design.DoubleCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new DoubleCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<DoubleCollectionFormClient>
        {
            private System.Windows.Forms.ListBox _listBox;
            private System.Windows.Forms.PropertyGrid _propertyBrowser;
            private System.Windows.Forms.Button _addButton;
            private System.Windows.Forms.Button _removeButton;
            private System.Windows.Forms.Button _cancelButton;
            private System.Windows.Forms.Button _okButton;
            private System.Windows.Forms.Button _downButton;
            private System.Windows.Forms.Button _upButton;

            public CollectionForm(CollectionEditor editor, DoubleCollectionFormClient client)
                : base(editor, client)
            {
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out this._listBox, out this._addButton, out this._removeButton,
                out this._cancelButton, out this._okButton, out this._downButton, out this._upButton, out this._propertyBrowser);
                // Text is used as a format pattern, so a {0} placeholder in it receives "Double".
                Text = string.Format(Text, "Double");
                HelpButton = false;
                _propertyBrowser.Site = new PropertyGridSite(this.Context, _propertyBrowser);
                // Hides the grid's command verb area.
                _propertyBrowser.CommandsVisibleIfAvailable = false;

                _addButton.Click += new EventHandler(this.BtnAdd_Click);
                _removeButton.Click += new EventHandler(this.BtnRemove_Click);
                _listBox.SelectedIndexChanged += new EventHandler(this.lbxItems_SelectedIndexChanged);
                _propertyBrowser.PropertyValueChanged += new PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
                _okButton.Click += new EventHandler(this.BtnOk_Click);
                // The list shows each item's Value property instead of calling ToString.
                _listBox.DisplayMember = "Value";
                _upButton.Click += new EventHandler(this.MoveUp_Click);
                _downButton.Click += new EventHandler(this.MoveDown_Click);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                var items = Client.GetItems();

                _listBox.Items.AddRange(items);

                // Selecting index 0 fires SelectedIndexChanged and fills the grid. An empty list
                // stays at -1 and fires nothing, so UpdateButtonState still runs to disable the
                // buttons.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;

                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The wrapper itself goes to the grid, so edits change DoubleItem.Value locally. A
                // null selection clears the grid.
                _propertyBrowser.SelectedObject = _listBox.SelectedItem;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;
                var newItem = _listBox.SelectedItem as DoubleItem;
                // The grid has already written the new number into the wrapper, so that Value is
                // sent to the server for the same index.
                Client.UpdateItem(index, newItem.Value);
                // Clearing and restoring DisplayMember makes the list reread Value, so the edited
                // number is shown.
                _listBox.DisplayMember = null;
                _listBox.DisplayMember = "Value";
                UpdateButtonState();
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                DoubleItem newItem = Client.AddItem();
                var item = _listBox.Items.Add(newItem);
                // Items.Add returns the appended position, and selecting it loads the new item
                // into the grid.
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

                // The server is told first; if that request throws, the local list is left
                // unchanged.
                Client.RemoveItem(index);

                _listBox.Items.RemoveAt(index);
                // Example: removing index 2 of 3 selects min(2, 1) = 1, and removing the only item
                // gives -1, which clears the grid.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                // Only notifies the server that OK was pressed.
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;

                Client.MoveDown(index);

                var item = _listBox.SelectedItem;
                // [A, B, C] at index 0 becomes [B, A, C] with index 1 selected, and the down
                // button is disabled on the last row.
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;

                Client.MoveUp(index);

                // The item above moves below the selection, so [A, B, C] at index 2 becomes [A, C,
                // B] with index 1 selected.
                var item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;

                // Scrolls so that the moved selection is not left above the first visible row.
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
            /// changes. It forwards every service request to the provider given at construction.
            /// </summary>
            private class PropertyGridSite : ISite
            {
                private readonly IServiceProvider _serviceProvider;

                public System.ComponentModel.IComponent Component { get; }

                public PropertyGridSite(IServiceProvider serviceProvider, System.ComponentModel.IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }

                public System.ComponentModel.IContainer Container => null;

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
