/*
 * Runs a designer dialog for editing a collection of stripes held in a server-side view model. It
 * follows the same pattern as the chart collection editor without the type chooser: the layout
 * helper supplies the controls, items are fetched on load, and each add, remove, move or property
 * edit sends a request through StripeCollectionFormClient before the list box is changed at the
 * same index. The property grid edits the proxy of the selected item, and OK sends a confirmation
 * request to the server.
 */
using Ja = GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Supplies its own form in place of the base editor's, bound to stripe endpoints.
    /// </summary>
    public class StripeCollectionEditor :
        Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor
    {
        public StripeCollectionEditor(System.Type collectionType) :
            base(collectionType) { }

        protected override string Name => "FarPoint.Win.Chart.Design.StripeCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(
            Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) =>
            new CollectionForm(
                this,
                new StripeCollectionFormClient(viewModel));

        private class CollectionForm :
            Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor.CollectionForm<StripeCollectionFormClient>
        {
            private System.Windows.Forms.ListBox _listBox;
            private System.Windows.Forms.PropertyGrid _propertyBrowser;
            private System.Windows.Forms.Button _addButton;
            private System.Windows.Forms.Button _removeButton;
            private System.Windows.Forms.Button _cancelButton;
            private System.Windows.Forms.Button _okButton;
            private System.Windows.Forms.Button _downButton;
            private System.Windows.Forms.Button _upButton;

            public CollectionForm(
                Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor editor,
                StripeCollectionFormClient client) : base(editor, client)
            {
                // All eight controls come back through out parameters, so the fields are set
                // before handlers are attached below.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(
                    this,
                    out _listBox,
                    out _addButton,
                    out _removeButton,
                    out _cancelButton,
                    out _okButton,
                    out _downButton,
                    out _upButton,
                    out _propertyBrowser);

                // Fills the caption template supplied by the layout with the item kind name.
                this.Text = string.Format(this.Text, "Stripe");

                this.HelpButton = false;

                // hook up event handlers
                _propertyBrowser.Site = new PropertyGridSite(this.Context, _propertyBrowser);

                _addButton.Click += BtnAdd_Click;
                _removeButton.Click += BtnRemove_Click;
                _listBox.SelectedIndexChanged += lbxItems_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += PropertyGrid_PropertyValueChanged;

                _okButton.Click += BtnOk_Click;
                _upButton.Click += MoveUp_Click;
                _downButton.Click += MoveDown_Click;
            }

            protected override void OnLoad(System.EventArgs e)
            {
                base.OnLoad(e);

                StripeItem[] items = Client.GetItems();
                _listBox.Items.AddRange(items);

                // An empty collection leaves no selection, and UpdateButtonState then disables the
                // move and remove buttons.
                _listBox.SelectedIndex = (items.Length > 0) ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, System.EventArgs e)
            {
                // The null-conditional yields a null proxy when nothing is selected, which clears
                // the grid.
                Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy item = (_listBox.SelectedItem as StripeItem)?.Item;

                _propertyBrowser.SelectedObject = item;

                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
            {
                int idx = _listBox.SelectedIndex;

                // Refetches the edited stripe so its list text reflects the change.
                StripeItem item = Client.GetUpdatedItem(idx);

                _listBox.Items[idx] = item;
            }

            private void BtnAdd_Click(object sender, System.EventArgs e)
            {
                // No type is chosen here, so the server decides what a new stripe looks like, and
                // it is appended at the end.
                StripeItem item = Client.AddItem();

                int idx = _listBox.Items.Add(item);

                _listBox.SelectedIndex = idx;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, System.EventArgs e)
            {
                int idx = _listBox.SelectedIndex;

                // Without a selection the method returns before any request is sent.
                if (idx < 0)
                {
                    return;
                }

                Client.RemoveItem(idx);

                _listBox.Items.RemoveAt(idx);

                // Removing index 0 of one item gives Min(0, -1) = -1 and no selection, while
                // removing index 3 of five selects the new index 3.
                _listBox.SelectedIndex = System.Math.Min(idx, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, System.EventArgs e)
            {
                // Only the confirmation request is sent here.
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, System.EventArgs e)
            {
                int selectedIndex = _listBox.SelectedIndex;

                Client.MoveDown(selectedIndex);

                // Removes the item and reinserts it one place lower, so index 1 of 4 becomes index
                // 2 and the selection follows it.
                var selectedItem = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(selectedIndex);
                _listBox.Items.Insert(selectedIndex + 1, selectedItem);
                _listBox.SelectedIndex = selectedIndex + 1;

                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, System.EventArgs e)
            {
                int selectedIndex = _listBox.SelectedIndex;

                Client.MoveUp(selectedIndex);

                // The item above is moved below the selected one, which is the same swap as moving
                // the selection up by one.
                var selectedItem = _listBox.Items[selectedIndex - 1];
                _listBox.Items.RemoveAt(selectedIndex - 1);
                _listBox.Items.Insert(selectedIndex, selectedItem);
                _listBox.SelectedIndex = selectedIndex - 1;

                // Brings the moved item into view if it is now above the top visible row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;

                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                int count = _listBox.Items.Count;
                int selectedIndex = _listBox.SelectedIndex;

                // With 4 items, index 3 disables down, index 0 disables up, and -1 disables
                // remove.
                _downButton.Enabled = ((count > 0) && (selectedIndex != count - 1));

                _upButton.Enabled = ((count > 0) && (selectedIndex > 0));

                _removeButton.Enabled = ((count > 0) && (selectedIndex != -1));
            }

            /// <summary>
            /// Gives the property grid a site so its service requests reach the form's context,
            /// with a null container and name and design mode reported as false.
            /// </summary>
            private class PropertyGridSite : System.ComponentModel.ISite
            {
                private readonly System.IServiceProvider _serviceProvider;
                public System.ComponentModel.IComponent Component { get; }

                public PropertyGridSite(
                    System.IServiceProvider serviceProvider,
                    System.ComponentModel.IComponent component)
                {
                    _serviceProvider = serviceProvider;
                    Component = component;
                }

                public System.ComponentModel.IContainer Container => null;

                public bool DesignMode => false;

                public string Name
                {
                    get => null;
                    set { }
                }

                /// <summary>
                /// Forwards the lookup unchanged to the context passed in.
                /// </summary>
                public object GetService(System.Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
