/*
 * Provides the remote editor for a collection of fill items. It opens a multiple-type editor form
 * whose list box mirrors the collection and whose property grid edits the selected item's proxy.
 * Every user action first goes through FillCollectionFormClient to change the collection on the
 * server. The form then changes its local list the same way, so both stay in the same order.
 * Button enablement is recomputed after each change.
 */
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using CollectionEditor = Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class FillCollectionEditor : CollectionEditor
    {

        public FillCollectionEditor(Type collectionType)
        : base(collectionType)
        {

        }

        /// <summary>
        /// A fixed editor type name that this class reports to its base.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.FillCollectionEditor";


        /// <summary>
        /// Each call wraps the given view model in a new client and a new dialog.
        /// </summary>
        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new FillCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<FillCollectionFormClient>
        {
            private Button _cancelButton;
            private Button _okButton;
            private Button _upButton;
            private Button _downButton;
            private ComboBox _newItemTypes;
            private Button _addButton;
            private ListBox _listBox;
            private Label _selectedItemName;
            private Button _removeButton;
            private PropertyGrid _propertyBrowser;
            private Label _lblMembers;

            /// <summary>
            /// The layout runs first because it assigns every control field through its out
            /// parameters, and everything after it uses those fields.
            /// </summary>
            public CollectionForm(CollectionEditor editor, FillCollectionFormClient client)
                : base(editor, client)
            {
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(this, out _listBox, out _addButton, out _removeButton,
                                        out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser,
                                        out _newItemTypes, out _lblMembers, out _selectedItemName);

                this.Name = "FillCollectionEditor";
                // These strings are the type names offered for new items. Index 0 ("Automatic") is
                // preselected, and AddItem sends whichever string is selected.
                _newItemTypes.Items.AddRange(new object[] { "Automatic", "NoFill", "SolidFill", "GradientFill", "ImageFill" });
                _newItemTypes.SelectedIndex = 0;
                Text = string.Format(Text, "Fill");
                HelpButton = false;

                // The site routes property-grid service requests to the editor's context.
                _propertyBrowser.Site = new PropertyGridSite(base.Context, _propertyBrowser);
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
                // Items are fetched from the server when the form loads. Setting SelectedIndex to
                // 0 fires the selection handler and fills the property grid; an empty list leaves
                // nothing selected.
                FillItem[] fillItems = base.Client.GetItems();
                _listBox.Items.AddRange(fillItems);
                _listBox.SelectedIndex = fillItems.Length == 0 ? -1 : 0;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
               // With no selection, SelectedItem is null, so the grid is cleared.
               var changeditem = (_listBox.SelectedItem as FillItem)?.Item;
               _propertyBrowser.SelectedObject = changeditem;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                int itemIndex = _listBox.SelectedIndex;
                // After an edit the item is fetched again and put back in the same slot, so the
                // list shows its current type text.
                var fillitem = base.Client.GetUpdatedItem(itemIndex);
                _listBox.Items[itemIndex] = fillitem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                // The server creates the item and returns it. It is appended and selected, which
                // also loads it into the property grid.
                var fillitem = base.Client.AddItem(_newItemTypes.SelectedItem as string);
                int index = _listBox.Items.Add(fillitem);
                _listBox.SelectedIndex = index;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                base.Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                // Moves the selection to the item that took the removed slot, or to the new last
                // item. Removing index 2 of 3 selects index 1. Removing the only item gives Min(0,
                // -1) = -1, which clears the selection.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                // Tells the server to commit before the dialog closes with OK.
                base.Client.OKClick();
                DialogResult = DialogResult.OK;
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                // The server moves the item first, then the list mirrors it. For index 1, the item
                // is taken out and reinserted at 2, and 2 is selected.
                base.Client.MoveDown(index);
                object item = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                int num = _listBox.SelectedIndex;
                // The item above the selection moves down one slot, which swaps the two. For num =
                // 2, the item at 1 goes to 2, and the moved item, now at 1, is selected.
                base.Client.MoveUp(num);
                object itemAtIndex = _listBox.Items[num - 1];
                _listBox.Items.RemoveAt(num - 1);
                _listBox.Items.Insert(num, itemAtIndex);
                _listBox.SelectedIndex = num - 1;
                // Scrolls up if needed so the moved item stays visible.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }

            /// <summary>
            /// For 3 items with index 2 selected, Down is disabled while Up and Remove are enabled.
            /// With no items, all three are disabled.
            /// </summary>
            private void UpdateButtonState()
            {
                int itemCount = _listBox.Items.Count;
                int selectedIndex = _listBox.SelectedIndex;
                _downButton.Enabled = itemCount > 0 && selectedIndex != itemCount - 1;
                _upButton.Enabled = itemCount > 0 && selectedIndex > 0;
                _removeButton.Enabled = itemCount > 0 && selectedIndex != -1;
            }

            /// <summary>
            /// A minimal site. It has no container, is not in design mode, ignores name changes,
            /// and passes every service lookup to the given provider.
            /// </summary>
            private class PropertyGridSite : ISite, IServiceProvider
            {
                private readonly IServiceProvider _serviceProvider;

                public IComponent Component
                {
                    get;
                }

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


    /// <summary>
    /// One list entry, pairing a fill's object proxy with its type name.
    /// </summary>
    public class FillItem
    {
        public ObjectProxy Item { get; set; }

        public string ItemType { get; set; }

        private FillItem(ObjectProxy item, string itemType)
        {
            Item = item;
            ItemType = itemType;
        }

        /// <summary>
        /// The list box shows this text, so each entry shows its type name.
        /// </summary>
        public override string ToString()
        {
            return ItemType;
        }

        internal static FillItem FromData(FillItemData itemData)
        {
            // Converts the wire data by casting its Fill to ObjectProxy.
            return new FillItem((ObjectProxy)itemData.Fill, itemData.Type);
        }
    }
}
