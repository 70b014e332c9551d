/*
 * Shows a design-time editor for a collection of chart lines whose data lives in a remote designer
 * process. CreateCollectionForm pairs a nested WinForms dialog with a LineCollectionFormClient.
 * The dialog's ListBox of LineItem entries mirrors the server collection by index. Each handler
 * sends its change to the server through the client first and then applies the same change to the
 * ListBox, so both stay in step. UpdateButtonState runs after every selection or list change to
 * enable Up, Down and Remove. OK sends its request before the dialog result is set.
 */
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Provides the line collection editor.
    /// </summary>
    public class LineCollectionEditor : CollectionEditor
    {
        public LineCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed string, independent of the collectionType passed to the constructor.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.LineCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new LineCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<LineCollectionFormClient>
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
            public CollectionForm(CollectionEditor editor, LineCollectionFormClient client)
                : base(editor, client)
            {
                // The helper builds all controls and returns them through out parameters, so every
                // field is assigned here, before any handler below is attached.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(this, out _listBox, out _addButton,
                        out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton,
                        out _propertyBrowser, out _newItemTypes, out _lblMembers, out _selectedItemName);

                this.Name = "LineCollectionEditor";

                // These three type names are what AddItem sends to the server. Selecting index 0
                // up front means Add has a type to send even if the user never opens the list.
                _newItemTypes.Items.AddRange(new object[] { "Automatic", "NoLine", "SolidLine" });
                _newItemTypes.SelectedIndex = 0;

                // The inherited title is used as a format string and filled with "Line".
                Text = string.Format(Text, "Line");
                HelpButton = false;
                // Gives the property grid a site whose service requests are answered by the form's
                // Context.
                _propertyBrowser.Site = new PropertyGridSite(Context, _propertyBrowser);
                _addButton.Click += BtnAdd_Click;
                _removeButton.Click += BtnRemove_Click;
                _listBox.SelectedIndexChanged += lbxItems_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
                _okButton.Click += BtnOk_Click;
                _upButton.Click += MoveUp_Click;
                _downButton.Click += MoveDown_Click;
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                var items = Client.GetItems();
                _listBox.Items.AddRange(items);
                // Selecting index 0 raises SelectedIndexChanged, which loads the first item into
                // the property grid. An empty collection leaves nothing selected.
                _listBox.SelectedIndex = items.Length == 0 ? -1 : 0;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The item is null when nothing is selected, which clears the property grid.
                var item = (_listBox.SelectedItem as LineItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // After an edit, the item at the selected index is fetched again and replaces the
                // list entry, so the ListBox redraws it with the current ItemType text.
                var index = _listBox.SelectedIndex;
                var newItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = newItem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem(_newItemTypes.SelectedItem as string);

                // The ListBox appends the item and returns its index. Selecting that index shows
                // the new item in the property grid.
                var index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                // The server is told first, then the same index is removed locally, so positions
                // stay aligned. Selection moves to the item now at that index, or to the new last
                // item. Removing index 2 of 3 gives Min(2, 1) = 1, and removing the only item
                // gives Min(0, -1) = -1, which clears the selection.
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();
                // Setting DialogResult closes the modal form after the OK request has been sent.
                DialogResult = DialogResult.OK;
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // Mirrors the server move by taking the selected item out and reinserting it one
                // slot lower, so index 1 becomes 2, and keeps it selected. The Down button is
                // disabled on the last item, so index + 1 stays within the list.
                Client.MoveDown(index);

                var itemToMove = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, itemToMove);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // Rather than moving the selected item, the item above it is taken out and
                // reinserted at the selected index. With selection 3, the item at 2 goes to 3 and
                // the selected item ends at 2. Up is enabled only when the selection is past the
                // first item, so index - 1 is at least 0.
                Client.MoveUp(index);
                var itemToMove = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, itemToMove);
                _listBox.SelectedIndex = index - 1;

                // Scrolls the list up when the moved item would otherwise sit above the visible
                // area.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                var valueListCount = _listBox.Items.Count;
                var currentPosition = _listBox.SelectedIndex;
                // Down is off on the last item, Up is off on the first, and Remove is off when
                // nothing is selected. All three are off for an empty list.
                _downButton.Enabled = valueListCount > 0 && (currentPosition != valueListCount - 1);
                _upButton.Enabled = valueListCount > 0 && (currentPosition > 0);
                _removeButton.Enabled = valueListCount > 0 && (currentPosition != -1);
            }

            /// <summary>
            /// Minimal ISite for the property grid. It has no container or name, reports DesignMode
            /// as false, ignores name assignments and forwards every service request to the
            /// provider it was built with.
            /// </summary>
            private class PropertyGridSite : ISite, IServiceProvider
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

                public string Name { get { return null; } set { } }

                public object GetService(Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }
}
