/*
 * Provides a collection editor dialog for chart value axes whose entries are remote objects held
 * in ValueAxisItem wrappers. When the form opens it loads the list from
 * ValueAxisCollectionFormClient. Each later add, remove and move goes to the client first and is
 * then repeated in the ListBox at the same index, which keeps the local and remote orders aligned.
 * The property grid edits the remote proxy directly. After each edit, the list entry is replaced
 * with a fresh wrapper fetched for that index.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Values;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class ValueAxisCollectionEditor : CollectionEditor
    {
        public ValueAxisCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed identifier handed to the CollectionEditor base; it is not derived from this
        /// class's own namespace.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.ValueAxisCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new ValueAxisCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<ValueAxisCollectionFormClient>
        {
            private ListBox _listBox;
            private PropertyGrid _propertyBrowser;
            private Button _addButton;
            private Button _removeButton;
            private Button _cancelButton;
            private Button _okButton;
            private Button _downButton;
            private Button _upButton;

            public CollectionForm(CollectionEditor editor, ValueAxisCollectionFormClient client) : base(editor, client)
            {
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox,
                    out _addButton, out _removeButton,
                    out _cancelButton, out _okButton,
                    out _downButton, out _upButton,
                    out _propertyBrowser);

                // A {0} in the laid-out title becomes ValueAxis.
                this.Text = string.Format(this.Text, "ValueAxis");
                this.HelpButton = false;

                // Routes the grid's service requests to the form's Context.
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
                // Selecting index 0 raises SelectedIndexChanged, which fills the grid; with no
                // items the list stays unselected.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The grid gets the proxy rather than the wrapper, so it shows the axis's own
                // properties. With nothing selected the result is null and the grid is cleared.
                var item = (_listBox.SelectedItem as ValueAxisItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                int index = _listBox.SelectedIndex;
                // The edit went to the remote object through its proxy, so the entry at the same
                // index is re-read and swapped in; its label stays ValueAxis.
                var updatedItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = updatedItem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem();
                var index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                if (index < 0) { return; }
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                // Removing index 2 of 3 selects 1; removing the only entry leaves -1.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                int sourceIndex = _listBox.SelectedIndex;
                // The remote move comes first, then the local one. The down button is off on the
                // last entry, which keeps sourceIndex + 1 in range.
                Client.MoveDown(sourceIndex);
                var item = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(sourceIndex);
                _listBox.Items.Insert(sourceIndex + 1, item);
                _listBox.SelectedIndex = sourceIndex + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                int sourceIndex = _listBox.SelectedIndex;
                Client.MoveUp(sourceIndex);
                // The entry above moves down one place: with index 3 selected, the entry at 2
                // moves to 3 and the selection becomes 2.
                var item = _listBox.Items[sourceIndex - 1];
                _listBox.Items.RemoveAt(sourceIndex - 1);
                _listBox.Items.Insert(sourceIndex, item);
                _listBox.SelectedIndex = sourceIndex - 1;
                // Scrolls up if the new selection is above the first visible row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                int m_Count = _listBox.Items.Count;
                int index = _listBox.SelectedIndex;

                // With 3 entries and index 0 selected, Up is off while Down and Remove are on.
                _downButton.Enabled = m_Count > 0 && index != m_Count - 1;
                _upButton.Enabled = m_Count > 0 && index > 0;
                _removeButton.Enabled = m_Count > 0 && index != -1;
            }

            // ReSharper disable once InconsistentNaming
            // http://msdn.microsoft.com/ja-jp/library/system.windows.forms.propertygrid.site(v=vs.90).aspx
            private class PropertyGridSite : ISite
            {
                /// <summary>
                /// GetService forwards every request to this provider; the site has no container,
                /// name or design mode.
                /// </summary>
                private readonly IServiceProvider _serviceProvider;

                public PropertyGridSite(IServiceProvider serviceProvider, IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }
                public IComponent Component { get; }
                public IContainer Container => null;
                public bool DesignMode => false;
                public string Name { get { return null; } set { } }
                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
