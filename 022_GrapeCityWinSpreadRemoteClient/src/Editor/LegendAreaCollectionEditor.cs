/*
 * Collection editor for legend areas whose data lives on the server. The nested form shows one
 * list entry per legend area and a property grid bound to the selected area's proxy. Each add,
 * remove, move or property edit is first sent through LegendAreaCollectionFormClient and then
 * mirrored in the local list box. The list box must stay in the same order as the server
 * collection, because every call passes the selected index. Button enablement is recomputed from
 * the item count and the selection after every change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LegendAreaCollectionEditor : CollectionEditor
    {
        public LegendAreaCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed name string reported to the base CollectionEditor instead of this class's own
        /// name.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.LegendAreaCollectionEditor";
        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            // A new client is built for each view model, so every opened form talks to the
            // collection behind that proxy.
            return new CollectionForm(this, new LegendAreaCollectionFormClient(viewModel));
        }

        class CollectionForm : CollectionForm<LegendAreaCollectionFormClient>
        {
            ListBox _listBox;
            PropertyGrid _propertyBrowser;
            Button _addButton;
            Button _removeButton;
            Button _cancelButton;
            Button _okButton;
            Button _downButton;
            Button _upButton;

            public CollectionForm(CollectionEditor editor, LegendAreaCollectionFormClient client)
                : base(editor, client)
            {
                // The layout helper creates the controls and returns them through out parameters,
                // so every field is set before the handlers below are attached.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(
                    this, out _listBox, out _addButton, out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser);

                // The title set by the layout is used as a format string and filled in with the
                // item kind.
                this.Text = string.Format(this.Text, "LegendArea");

                this.HelpButton = false;

                // Siting the grid routes its service lookups to the form's Context, so editors
                // opened inside the grid can resolve design-time services.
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
                // Selecting the first entry loads it into the property grid through
                // SelectedIndexChanged; an empty collection leaves nothing selected.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Gives null when nothing is selected, which clears the grid.
                var item = (_listBox.SelectedItem as LegendAreaItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }
            void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // Relies on a selected entry, since the grid only edits the selected item; the
                // refetched wrapper replaces the old one at the same position.
                int index = _listBox.SelectedIndex;
                var item = Client.GetUpdatedItem(index);
                _listBox.Items[index] = item;
            }

            void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem();
                // Items.Add returns the new entry's position, and that position becomes the
                // selection.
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
                // Keeps the selection at the same position, or moves it to the new last entry.
                // Example: removing index 2 of 3 leaves 2 items and selects index 1. When the list
                // becomes empty, Min gives -1.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            void BtnOk_Click(object sender, EventArgs e)
            {
                // Only the OK request is sent; this handler does not set DialogResult.
                Client.OKClick();
            }
            void MoveDown_Click(object sender, EventArgs e)
            {
                // The server moves first, then the selected entry is taken out and reinserted one
                // slot lower. Example: index 1 of 3 ends at index 2 and stays selected.
                int index = _listBox.SelectedIndex;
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
                // Moves the entry above the selection down one slot, which has the same effect as
                // moving the selection up. Example: with index 2 selected, entries 1 and 2 swap
                // and index 1 is selected.
                object item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;

                // If the new selection lies above the first visible row, the list scrolls so that
                // it stays in view.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }
            private void UpdateButtonState()
            {
                // Up is enabled only past the first entry, down is off on the last entry, and
                // remove needs a selection; all three are off when the list is empty.
                int count = _listBox.Items.Count;
                int index = _listBox.SelectedIndex;
                _downButton.Enabled = count > 0 && index != count - 1;
                _upButton.Enabled = count > 0 && index > 0;
                _removeButton.Enabled = count > 0 && index != -1;
            }

            /// <summary>
            /// Minimal site that gives the property grid the form context's services. It reports no
            /// container and no name, and design mode is off.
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
                /// Every service request is forwarded unchanged to the provider given at
                /// construction.
                /// </summary>
                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
