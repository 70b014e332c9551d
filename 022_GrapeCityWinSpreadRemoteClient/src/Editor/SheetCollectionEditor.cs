/*
 * Provides the designer collection editor for a spreadsheet's sheets, with the dialog in this
 * process and the sheets reached through object proxies on the design-time server. The dialog
 * repeats every add, remove, reorder and property edit in its list box after sending the matching
 * request through CollectionFormClient. It also reports each selection change to the server and
 * forwards OK and Cancel clicks. When the server reports the structure as protected, the Add,
 * Remove, Up and Down buttons are disabled in the constructor and stay so, because
 * UpdateButtonState then returns early. List entries are SheetItem wrappers showing text supplied
 * by the server.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public partial class SheetCollectionEditor : CollectionEditor
    {
        public SheetCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Spread.Design.SheetCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel) =>
            new CollectionForm(this, new CollectionFormClient(viewModel));

        private class CollectionForm : CollectionForm<CollectionFormClient>
        {
            private readonly ListBox _listBox;
            private readonly PropertyGrid _propertyBrowser;
            private readonly Button _addButton;
            private readonly Button _removeButton;
            private readonly Button _cancelButton;
            private readonly Button _okButton;
            private readonly Button _downButton;
            private readonly Button _upButton;
            /// <summary>
            /// Set once from the server in the constructor; when true, UpdateButtonState leaves the
            /// buttons in the disabled state set there.
            /// </summary>
            private bool _isProtected;
            public CollectionForm(CollectionEditor editor, CollectionFormClient client) : base(editor, client)
            {
                // This layout has no type combo box, since Add here takes no type; the out
                // arguments must follow the helper's parameter order.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this,
                                     out _listBox, out _addButton,
                                     out _removeButton, out _cancelButton, out _okButton,
                                     out _downButton, out _upButton, out _propertyBrowser
                                    );
                // Fills the {0} placeholder in the current title text with "SheetView".
                Text = string.Format(Text, "SheetView");
                HelpButton = false;
                _propertyBrowser.Site = new PropertyGridSite(Context, _propertyBrowser);
                _addButton.Click += BtnAdd_Click;
                _removeButton.Click += BtnRemove_Click;
                _listBox.SelectedIndexChanged += lbxSheets_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
                _okButton.Click += BtnOk_Click;
                _cancelButton.Click += BtnCancelButton_Click;
                _upButton.Click += MoveUp_Click;
                _downButton.Click += MoveDown_Click;

                // Asks the server whether the structure is protected. If it is, the Visible
                // property of the grid's current object is made read-only and every
                // structure-changing button is turned off before the list is loaded.
                _isProtected = Client.GetIsProtectedStructureEndpoint();
                if (_isProtected)
                {
                    DisableVisiblePropertyOfSheet(_propertyBrowser.SelectedObject, true);
                    _addButton.Enabled = false;
                    _removeButton.Enabled = false;
                    _upButton.Enabled = false;
                    _downButton.Enabled = false;
                }

            }

            /// <summary>
            /// Looks up the ReadOnlyAttribute on the Visible property of the object's runtime type.
            /// Because IsReadOnly has no setter, it writes the attribute's private auto-property
            /// backing field by reflection. A null object returns at once, and if the field is not
            /// found, the null-conditional call skips the write.
            /// </summary>
            private void DisableVisiblePropertyOfSheet(object sheet, bool isDisabled)
            {
                if (sheet == null) { return; }
                var property = TypeDescriptor.GetProperties(sheet.GetType())["Visible"];
                var attribute = (ReadOnlyAttribute)property.Attributes[typeof(ReadOnlyAttribute)];
                var fi = attribute.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                fi?.SetValue(attribute, isDisabled);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                // Selecting index 0 raises SelectedIndexChanged, which fills the property grid and
                // reports the selection to the server; an empty collection leaves index -1.
                var items = Client.GetItems();
                _listBox.Items.AddRange(items);
                _listBox.SelectedIndex = items.Length != 0 ? 0 : -1;
                UpdateButtonState();
            }

            void lbxSheets_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Besides showing the selected sheet proxy, the handler sends the new index to the
                // server, -1 when nothing is selected, so the server learns which sheet is
                // current.
                var selectedObject = (_listBox.SelectedItem as SheetItem)?.SheetProxy;
                _propertyBrowser.SelectedObject = selectedObject;
                UpdateButtonState();
                Client.SetSelectedItem(_listBox.SelectedIndex);
            }

            void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // Replaces the edited entry with a fresh item from the server, so the displayed
                // text follows the edit.
                int index = _listBox.SelectedIndex;
                var updatedSheetItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = updatedSheetItem;
                UpdateButtonState();
            }

            void BtnAdd_Click(object sender, EventArgs e)
            {
                // The server creates the sheet with no type argument; the returned entry is
                // appended and selected, which also reports its index to the server.
                var item = Client.AddItem();
                int addedIndex = _listBox.Items.Add(item);
                _listBox.SelectedIndex = addedIndex;
                UpdateButtonState();
            }

            void BtnRemove_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                // The server removes first, then the list; the selection then clamps to the new
                // last index. Removing the last of 2 sheets selects index 0.
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            void BtnOk_Click(object sender, EventArgs e)
            {
                // These click handlers only notify the server and set no DialogResult here.
                Client.OKClick();
            }
            void BtnCancelButton_Click(object sender, EventArgs e)
            {
                Client.CancelClick();
            }
            void MoveDown_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                // The server moves first; the entry is then reinserted one slot lower and
                // reselected, so index 0 becomes 1 and the new index is reported to the server.
                Client.MoveDown(index);

                var movedItem = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, movedItem);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            void MoveUp_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveUp(index);

                // Moves the neighbour above down into the selected slot. From index 2, the item at
                // 1 goes to 2 and index 1 is selected.
                var movedItem = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, movedItem);
                _listBox.SelectedIndex = index - 1;
                // When index of selected item moves out of top visible range, scroll to new selected index
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;
                UpdateButtonState();
            }

            void UpdateButtonState()
            {
                // A protected structure returns before any button is touched, keeping all four
                // disabled.
                if (_isProtected) { return; }
                var count = _listBox.Items.Count;
                var index = _listBox.SelectedIndex;

                _downButton.Enabled = count > 0 && (index != count - 1);
                _upButton.Enabled = count > 0 && index > 0;
                _removeButton.Enabled = count > 0 && (index != -1);
            }

            /// <summary>
            /// Site that forwards the property grid's service lookups to the editor context; it has
            /// no container or name, is not in design mode and ignores name assignments.
            /// </summary>
            class PropertyGridSite : ISite
            {
                readonly IServiceProvider _serviceProvider;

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

    /// <summary>
    /// List entry pairing a sheet proxy with its display text; ListBox shows ToString, which is
    /// that text.
    /// </summary>
    class SheetItem
    {
        private SheetItem(ObjectProxy sheetProxy, string text)
        {
            // Null for either value throws ArgumentNullException, so FromData fails if the server
            // sends a missing sheet or text.
            SheetProxy = sheetProxy ?? throw new ArgumentNullException(nameof(sheetProxy));
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public ObjectProxy SheetProxy { get; }
        public string Text { get; }

        public override string ToString() => Text;

        internal static SheetItem FromData(SheetItemData itemData)
        {
            // The sheet field is cast directly to ObjectProxy; any other type throws
            // InvalidCastException.
            return new SheetItem((ObjectProxy)itemData.Sheet, itemData.Text);
        }
    }
}
