/*
 * Collection editor for lights that lets the user choose which kind of light to add from a combo
 * box. The nested form keeps a list box of LightItem entries in the same order as the server
 * collection. It sends each add, remove, move and property edit through LightCollectionFormClient
 * with the selected index, then applies the same change locally. The property grid edits the
 * selected light's proxy, and after each edit that entry is refetched so its label stays current.
 * Button enablement is recomputed after each change.
 */
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LightCollectionEditor : CollectionEditor
    {
        public LightCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed name string reported to the base CollectionEditor.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.LightEditor";
        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            // A new client is built for each view model proxy, so the form works on that proxy's
            // light collection.
            return new CollectionForm(this, new LightCollectionFormClient(viewModel));
        }


        class CollectionForm : CollectionForm<LightCollectionFormClient>
        {
            Button _cancelButton;
            Button _okButton;
            Button _upButton;
            Button _downButton;
            ComboBox _newItemTypes;
            Button _addButton;
            ListBox _listBox;
            Label _selectedItemName;
            Button _removeButton;
            PropertyGrid _propertyBrowser;
            Label _lblMembers;

            public CollectionForm(CollectionEditor editor, LightCollectionFormClient client)
                : base(editor, client)
            {
                // The multiple-type layout adds a kind selector and two labels to the usual list,
                // buttons and grid, and returns all of them through out parameters.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(
                    this, out _listBox, out _addButton, out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser, out _newItemTypes, out _lblMembers, out _selectedItemName);
                this.Name = "LightCollectionEditor";
                // The two kind names are the strings sent to the server when adding a light.
                _newItemTypes.Items.AddRange(new string[] { "DirectionalLight", "PositionalLight" });
                // Preselecting the first kind gives Add a type name to send by default.
                _newItemTypes.SelectedIndex = 0;
                this.Text = string.Format(this.Text, "Light");

                this.HelpButton = false;

                // Routes the grid's service lookups to the form's design-time Context.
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
                // Selecting the first light loads it into the grid; an empty collection leaves
                // nothing selected.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Null when nothing is selected, which clears the grid.
                var item = (_listBox.SelectedItem as LightItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }
            void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // Relies on a selected entry; the refetched wrapper replaces the old one so its
                // label follows the server.
                int index = _listBox.SelectedIndex;
                var item = Client.GetUpdatedItem(index);
                _listBox.Items[index] = item;
            }

            void BtnAdd_Click(object sender, EventArgs e)
            {
                // Sends the chosen kind name; the as cast yields null if the combo box has no
                // string selected.
                var item = Client.AddItem(_newItemTypes.SelectedItem as string);
                int index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;
                UpdateButtonState();
            }

            void BtnRemove_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                if (index < 0)
                    return;
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                // Keeps the selection at the removed position, or moves it to the new last entry.
                // Example: removing index 0 of 1 leaves Min(0, -1) = -1, so nothing is selected.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();
                // After the OK request, setting DialogResult closes a modally shown form with OK.
                this.DialogResult = DialogResult.OK;
            }
            void MoveDown_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                // The server moves the light first; the list then removes it and reinserts it one
                // slot lower. Example: index 0 moves to 1.
                Client.MoveDown(index);
                object item = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            void MoveUp_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveUp(index);
                // Moves the entry above the selection down into its slot, which puts the selected
                // light one slot higher. Example: with index 3 selected, the new selection is 2.
                object item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;

                // Scrolls up when the new selection lies above the first visible row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }
            private void UpdateButtonState()
            {
                // Up is enabled only past the first entry, down is off on the last entry, and
                // remove needs a selection.
                int count = _listBox.Items.Count;
                int index = _listBox.SelectedIndex;
                _downButton.Enabled = count > 0 && index != count - 1;
                _upButton.Enabled = count > 0 && index > 0;
                _removeButton.Enabled = count > 0 && index != -1;
            }

            /// <summary>
            /// Site for the property grid that forwards service requests and reports no container,
            /// no name, and design mode off.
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
                public string Name { get => null; set { } }
                /// <summary>
                /// Forwards every lookup unchanged to the provider given at construction.
                /// </summary>
                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
