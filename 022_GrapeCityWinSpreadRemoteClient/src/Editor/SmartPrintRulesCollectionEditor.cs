using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Collection editor for a sheet's smart print rules. Adds, removes and reorders are applied on the designer
    /// server, and the list box mirrors that collection by position.
    /// </summary>
    public class SmartPrintRulesCollectionEditor : CollectionEditor
    {
        public SmartPrintRulesCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        protected override CollectionEditor.ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new SmartPrintRuleCollectionFormClient(viewModel));
        }

        protected override string Name => "FarPoint.Win.Spread.Design.SmartPrintRulesCollectionEditor";

        private class CollectionForm : CollectionForm<SmartPrintRuleCollectionFormClient>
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

            public CollectionForm(CollectionEditor editor, SmartPrintRuleCollectionFormClient client) : base(editor, client)
            {
                // The layout helper creates every control and returns it through out parameters,
                // so no control field can be used before this call.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(this, out _listBox, out _addButton, out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser, out _newItemTypes, out _lblMembers, out _selectedItemName);

                Name = nameof(SmartPrintRulesCollectionEditor);
                _newItemTypes.Items.AddRange(new string[] { "BestFitColumnRule", "LandscapeRule", "ScaleRule", "SmartPaperRule" });
                // Preselecting the first type gives Add a type name to send before the user picks
                // one.
                _newItemTypes.SelectedIndex = 0;
                Text = string.Format(Text, "SmartPrintRule");
                HelpButton = false;

                // The site takes its services from the editor Context, so type editors opened from
                // the grid can reach designer services.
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
                // Selecting row 0 raises SelectedIndexChanged, which fills the property grid. An
                // empty list keeps -1 and an empty grid.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;

                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                var item = (_listBox.SelectedItem as SmartPrintRuleItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // The grid only shows an object while a row is selected, so index is a valid row
                // here. Assigning the re-fetched item back to the list refreshes the row text.
                int index = _listBox.SelectedIndex;
                var updated = Client.GetUpdatedItem(index);
                _listBox.Items[index] = updated;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem(_newItemTypes.SelectedItem as string);
                int index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;

                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                if (index < 0) return;

                Client.RemoveItem(index);

                _listBox.Items.RemoveAt(index);
                // Keeps the selection at the same position or on the new last row. Removing index
                // 2 of 3 selects 1, and removing the only row leaves -1.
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
                int index = _listBox.SelectedIndex;
                Client.MoveDown(index);

                var item = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;

                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveUp(index);

                // Moving the row above down one slot swaps the two rows. With index 3, the row at
                // 2 goes to 3 and the selection becomes 2.
                var item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;

                if (_listBox.SelectedIndex != -1)
                    if (_listBox.TopIndex > _listBox.SelectedIndex)
                        _listBox.TopIndex = _listBox.SelectedIndex;

                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                var count = _listBox.Items.Count;
                var index = _listBox.SelectedIndex;
                _downButton.Enabled = count > 0 && index != count - 1;
                _upButton.Enabled = count > 0 && index > 0;
                _removeButton.Enabled = count > 0 && !(index == -1);
            }

            /// <summary>
            /// Minimal site that only forwards GetService. It has no container or name and reports
            /// DesignMode false.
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

                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
