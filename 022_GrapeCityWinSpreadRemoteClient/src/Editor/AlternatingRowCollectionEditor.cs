/*
 * Collection editor for alternating rows whose form is a local WinForms dialog, backed by a client
 * that turns each form action into a server request. On load the form fetches all items and lists
 * them. Selecting an item puts its proxy into a property grid. After each property edit, that item
 * is fetched again by index and replaces its list entry, and OK sends a click request. The add,
 * remove, up and down buttons are hidden, so the form itself never changes the number or order of
 * rows.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class AlternatingRowCollectionEditor : CollectionEditor
    {
        public AlternatingRowCollectionEditor(System.Type collectionType) : base(collectionType)
        {
        }

        /// <summary>
        /// The server-side editor type name this editor stands for; the routing provider registers
        /// it under the same string.
        /// </summary>
        protected override string Name => "FarPoint.Win.Spread.Design.AlternatingRowCollectionEditor";

        /// <summary>
        /// The client built from the view model proxy carries every server call the form makes.
        /// </summary>
        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new AlternatingRowCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionEditor.CollectionForm<AlternatingRowCollectionFormClient>
        {
            private ListBox _listBox;
            private PropertyGrid _propertyBrowser;
            private Button _addButton;
            private Button _removeButton;
            private Button _cancelButton;
            private Button _okButton;
            private Button _downButton;
            private Button _upButton;

            public CollectionForm(CollectionEditor editor, AlternatingRowCollectionFormClient client) : base(editor, client)
            {
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox, out _addButton, out _removeButton,
                    out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser);
                // The laid-out title is used as a format string, with the placeholder filled by
                // the item kind.
                this.Text = string.Format(this.Text, "AlternatingRow");
                this.HelpButton = false;
                // Siting the grid with the form's context lets editors inside the grid reach
                // services through GetService.
                _propertyBrowser.Site = new PropertyGridSite(this.Context, _propertyBrowser);

                _listBox.SelectedIndexChanged += this.lbxItems_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += this.PropertyGrid_PropertyValueChanged;
                _okButton.Click += this.BtnOk_Click;

                // These stay hidden, though UpdateButtonState still sets their Enabled flags.
                _addButton.Visible = false;
                _removeButton.Visible = false;
                _upButton.Visible = false;
                _downButton.Visible = false;
            }

            protected override void OnLoad(System.EventArgs e)
            {
                base.OnLoad(e);
                var alternatingRows = this.Client.GetItems();

                _listBox.Items.AddRange(alternatingRows);
                // Selecting index 0 raises SelectedIndexChanged, so the grid shows the first row
                // at once; an empty list keeps -1 and the grid stays empty.
                _listBox.SelectedIndex = alternatingRows.Length == 0 ? -1 : 0;
                UpdateButtonState();
            }


            private void lbxItems_SelectedIndexChanged(object sender, System.EventArgs e)
            {
                // With no selection the proxy is null, which clears the grid.
                ObjectProxy proxy = (_listBox.SelectedItem as AlternatingRowItem)?.Item;  
                _propertyBrowser.SelectedObject = proxy;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // Edits can only happen while the grid holds a selected row's proxy, so the index
                // points at a valid list position; the server returns a fresh item for it.
                var i = _listBox.SelectedIndex;
                var item = this.Client.GetUpdatedItem(i);
                _listBox.Items[i] = item;
            }

            private void BtnOk_Click(object sender, System.EventArgs e)
            {
                // Only tells the server that OK was pressed; nothing is changed locally.
                this.Client.OKClick();
            }

            /// <summary>
            /// With 3 items and index 2: Down is off as the last row, Up is on, Remove is on. With
            /// index -1: Up and Remove are off, but Down is on because -1 is not 2.
            /// </summary>
            private void UpdateButtonState()
            {
                int count = _listBox.Items.Count;
                int index = _listBox.SelectedIndex;
                _downButton.Enabled = (count > 0) && (index != count - 1);
                _upButton.Enabled = (count > 0) && (index > 0);
                _removeButton.Enabled = (count > 0) && (index != -1);
            }

            /// <summary>
            /// Minimal site for the property grid: no container, not in design mode, no name, and
            /// every service lookup is passed to the provider given at construction.
            /// </summary>
            private class PropertyGridSite : ISite
            {
                private readonly System.IServiceProvider _serviceProvider;

                public IComponent Component { get; }

                public PropertyGridSite(System.IServiceProvider serviceProvider, IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }

                public IContainer Container => null;

                public bool DesignMode => false;

                public string Name { get { return null; } set { } }

                public object GetService(System.Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }

    // The ToString() is overridden
    public class AlternatingRowItem
    {
        /// <summary>
        /// Instances come only from FromData, which unwraps the row data received from the server.
        /// </summary>
        private AlternatingRowItem(ObjectProxy item)
        {
            Item = item;
        }

        public ObjectProxy Item { get; set; }

        public override string ToString()
        {
            // Every entry shows the same text, so rows in the list differ only by position.
            return "FarPoint.Win.Spread.AlternatingRow";
        }

        internal static AlternatingRowItem FromData(AlternatingRowItemData itemData)
        {
            // The cast throws if the received row is a non-null object that is not an ObjectProxy.
            return new AlternatingRowItem((ObjectProxy) itemData.AlternatingRow);
        }
    }
}
