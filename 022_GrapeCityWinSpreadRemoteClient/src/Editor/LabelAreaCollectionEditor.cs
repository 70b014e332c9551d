/*
 * Provides a collection editor for chart label areas held in a remote designer process.
 * CreateCollectionForm wraps the view-model proxy in a LabelAreaCollectionFormClient and builds a
 * dialog. The dialog's list box holds LabelAreaItem wrappers, and its property grid edits the
 * selected proxy. Each add, remove, move, refresh and OK click is sent to the server by list
 * position before the list is changed to match, so both must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using GrapeCity.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using LabelAreaCollection = GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LabelAreaCollectionEditor : CollectionEditor
    {
        public LabelAreaCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Chart.Design.LabelAreaCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new LabelAreaCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<LabelAreaCollectionFormClient>
        {
            private readonly ListBox _listBox;
            private readonly PropertyGrid _propertyBrowser;
            private readonly Button _addButton;
            private readonly Button _removeButton;
            private readonly Button _cancelButton;
            private readonly Button _okButton;
            private readonly Button _downButton;
            private readonly Button _upButton;

            public CollectionForm(CollectionEditor editor, LabelAreaCollectionFormClient client) : base(editor, client)
            {
                // The out parameters assign the readonly control fields, so this call has to come
                // before the handlers below are attached.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox, out _addButton, out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser);
                Text = string.Format(Text, "LabelArea");
                HelpButton = false;
                // Lets editors opened from the grid obtain services through the form's Context.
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

                LabelAreaItem[] items = Client.GetItems();
                ListBox.ObjectCollection objectCollection = _listBox.Items;
                object[] items1 = items;
                objectCollection.AddRange(items1);
                // Selecting index 0 fills the grid through SelectedIndexChanged; an empty
                // collection leaves the index at -1.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                ObjectProxy obj = (_listBox.SelectedItem as LabelAreaItem)?.Item;
                _propertyBrowser.SelectedObject = obj;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;

                var updatedItem = Client.GetUpdatedItem(index);
                // Swaps in the server's fresh copy at the edited position, so the entry holds the
                // proxy the server returns after the change.
                _listBox.Items[index] = updatedItem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem();
                // The new entry is appended last and selected, which shows it in the grid.
                int index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;

                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                if (index < 0) return;

                Client.RemoveItem(index);

                _listBox.Items.RemoveAt(index);
                // The selection stays at the removed position or moves to the new last entry;
                // removing the only item gives Min(0, -1) = -1, which clears the selection.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);

                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveDown(index);
                object obj = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                // The server has already moved its element; here the selected entry is reinserted
                // at index + 1, so index 0 becomes 1.
                _listBox.Items.Insert(index + 1, obj);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveUp(index);
                // The neighbour above is moved down instead: for index 1, the entry at 0 is
                // removed and reinserted at 1, which leaves the selected one at 0.
                object obj = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, obj);
                _listBox.SelectedIndex = index - 1;
                // Scrolls so the selected entry is not above the top visible row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;
                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                int count = _listBox.Items.Count;
                int selectedIndex = _listBox.SelectedIndex;
                // With 2 items and index 1 selected, down is off while up and remove are on.
                _downButton.Enabled = count > 0 && selectedIndex != count - 1;
                _upButton.Enabled = count > 0 && selectedIndex > 0;
                _removeButton.Enabled = count > 0 && selectedIndex != -1;
            }

            /// <summary>
            /// Site that passes each service lookup on to the given provider, and has no container,
            /// name or design mode.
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

                public string Name
                {
                    get => null;
                    set { }
                }

                public object GetService(Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }

    /// <summary>
    /// Wraps the remote LabelArea proxy; since ToString is fixed, every list entry shows the same
    /// caption.
    /// </summary>
    public class LabelAreaItem
    {
        public ObjectProxy Item { get; set; }

        private LabelAreaItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            return "LabelArea";
        }

        internal static LabelAreaItem FromData(LabelAreaItemData itemData)
        {
            // Throws InvalidCastException if the data's LabelArea is not an ObjectProxy.
            return new LabelAreaItem((ObjectProxy)itemData.LabelArea);
        }
    }
}
