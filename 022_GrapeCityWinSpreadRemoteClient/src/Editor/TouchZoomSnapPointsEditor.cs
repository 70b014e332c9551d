/*
 * Provides a collection editor dialog for touch zoom snap points that keeps a local ListBox of
 * TouchZoomSnapPointItem values in step with a remote collection. On load the form fills the list
 * from GetItems. After that, every add, remove, move and value edit is first sent through
 * TouchZoomSnapPointsFormClient and then repeated in the list at the same index. Because local and
 * remote changes use the same positions, the two orders must never drift apart. UpdateButtonState
 * runs after each change and enables only the actions the current selection allows.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Values;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class TouchZoomSnapPointsEditor : CollectionEditor
    {
        public TouchZoomSnapPointsEditor(Type collectionType) : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed identifier passed to the CollectionEditor base; it is not derived from this
        /// class's own namespace.
        /// </summary>
        protected override string Name => "FarPoint.Win.Spread.Design.TouchZoomSnapPointsEditor";

        /// <summary>
        /// Each call builds a new form with its own client bound to the given view model.
        /// </summary>
        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new TouchZoomSnapPointsFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<TouchZoomSnapPointsFormClient>
        {
            private ListBox _listBox;
            private PropertyGrid _propertyBrowser;
            private Button _addButton;
            private Button _removeButton;
            private Button _cancelButton;
            private Button _okButton;
            private Button _downButton;
            private Button _upButton;

            public CollectionForm(CollectionEditor editor, TouchZoomSnapPointsFormClient client) : base(editor, client)
            {
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox,
                    out _addButton, out _removeButton,
                    out _cancelButton, out _okButton,
                    out _downButton, out _upButton,
                    out _propertyBrowser);

                // The laid-out title is used as a format string: a {0} in it becomes
                // TouchZoomSnapPoint.
                this.Text = string.Format(this.Text, "TouchZoomSnapPoint");
                this.HelpButton = false;

                // The site forwards the grid's service requests to the form's Context.
                _propertyBrowser.Site = new PropertyGridSite(Context, _propertyBrowser);
                _propertyBrowser.CommandsVisibleIfAvailable = false;

                _addButton.Click += BtnAdd_Click;
                _removeButton.Click += BtnRemove_Click;
                _listBox.SelectedIndexChanged += lbxItems_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
                _okButton.Click += BtnOk_Click;
                _listBox.DisplayMember = "Value";
                _upButton.Click += MoveUp_Click;
                _downButton.Click += MoveDown_Click;
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                var items = Client.GetItems();
                _listBox.Items.AddRange(items);
                // Setting the index raises SelectedIndexChanged, which loads the first item into
                // the grid; an empty list stays unselected.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                _propertyBrowser.SelectedObject = _listBox.SelectedItem;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;
                var selectedItem = _listBox.SelectedItem as TouchZoomSnapPointItem;
                // The grid has already written the new float into selectedItem itself, so only the
                // remote entry at the same index still needs it.
                Client.UpdateItem(index, selectedItem.Value);
                // Clearing and then restoring DisplayMember makes the list box re-read Value for
                // each entry, so an edit from 1.5 to 2 shows as 2.
                _listBox.DisplayMember = null;
                _listBox.DisplayMember = "Value";
                UpdateButtonState();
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
                // Keeps the selection at the same position or moves it to the new last entry:
                // removing index 2 of 3 selects 1, and removing the only entry leaves -1.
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
                // The remote move happens first and the list then repeats it. The down button is
                // disabled on the last entry, which keeps sourceIndex + 1 in range.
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
                // Moves the entry above down one place rather than moving the selected one up:
                // with index 3 selected, the entry at 2 goes to 3 and the selection becomes 2.
                var item = _listBox.Items[sourceIndex - 1];
                _listBox.Items.RemoveAt(sourceIndex - 1);
                _listBox.Items.Insert(sourceIndex, item);
                _listBox.SelectedIndex = sourceIndex - 1;
                // Scrolls the list up when the new selection sits above the first visible row.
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

                // With 3 entries and index 2 selected, Down is off while Up and Remove are on;
                // with index 0 selected, Up is off.
                _downButton.Enabled = m_Count > 0 && index != m_Count - 1;
                _upButton.Enabled = m_Count > 0 && index > 0;
                _removeButton.Enabled = m_Count > 0 && index != -1;
            }

            // http://msdn.microsoft.com/ja-jp/library/system.windows.forms.propertygrid.site(v=vs.90).aspx
            private class PropertyGridSite : ISite
            {
                /// <summary>
                /// Every GetService call is forwarded to this provider, which the form sets to its
                /// Context.
                /// </summary>
                private readonly IServiceProvider _serviceProvider;

                public PropertyGridSite(IServiceProvider serviceProvider, IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }
                public IComponent Component { get; }
                /// <summary>
                /// The site has no container, no design mode and no name; it only gives the grid a
                /// route to services.
                /// </summary>
                public IContainer Container => null;
                public bool DesignMode => false;
                public string Name { get { return null; } set { } }
                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
