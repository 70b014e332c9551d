/*
 * Runs a designer dialog for editing a collection of spreadsheet charts whose data lives in a
 * server-side view model. A layout helper supplies the controls, which are then filled with sorted
 * chart type names and, on load, with the items the client fetches. Add, remove, move and property
 * edits each send a request through SpreadChartCollectionFormClient first and then change the
 * local list box at the same index, so the list order has to stay in step with the remote
 * collection. The property grid shows the proxy of the selected item, and OK sends a confirmation
 * request before closing with an OK result.
 */
using Ja = GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Collection editor that supplies its own form, wired to chart-specific endpoints, in place of
    /// the base editor's form.
    /// </summary>
    public class SpreadChartCollectionEditor : 
        Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor
    {
        public SpreadChartCollectionEditor(System.Type collectionType) : 
            base(collectionType)
        {
        }
        /// <summary>
        /// Overrides the base editor's name with a fixed designer type name string.
        /// </summary>
        protected override string Name => 
            "FarPoint.Win.Spread.Design.SpreadChartCollectionEditor";

        /// <summary>
        /// Each form gets a fresh client bound to the view model proxy handed in by the base
        /// editor.
        /// </summary>
        protected override ICollectionForm CreateCollectionForm(
            Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) =>
            new CollectionForm(this, new SpreadChartCollectionFormClient(viewModel));

        /// <summary>
        /// The list box is the local mirror of the remote chart collection, and its indexes are the
        /// indexes sent to the server.
        /// </summary>
        private class CollectionForm :
            Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor.CollectionForm<SpreadChartCollectionFormClient>
        {
            private System.Windows.Forms.Button _cancelButton;
            private System.Windows.Forms.Button _okButton;
            private System.Windows.Forms.Button _upButton;
            private System.Windows.Forms.Button _downButton;
            private System.Windows.Forms.ComboBox _newItemTypes;
            private System.Windows.Forms.Button _addButton;
            private System.Windows.Forms.ListBox _listBox;
            private System.Windows.Forms.PropertyGrid _propertyBrowser;
            private System.Windows.Forms.Label _selectedItemName;
            private System.Windows.Forms.Button _removeButton;
            private System.Windows.Forms.Label _lblMembers;

            public CollectionForm(
                Microsoft.DotNet.DesignTools.Client.Editors.CollectionEditor editor,
                SpreadChartCollectionFormClient client) : base(editor, client)
            {
                // The helper hands back the controls through out parameters, which assigns all
                // eleven fields before any handler below is attached.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(
                    this,
                    out _listBox,
                    out _addButton,
                    out _removeButton,
                    out _cancelButton,
                    out _okButton,
                    out _downButton,
                    out _upButton,
                    out _propertyBrowser,
                    out _newItemTypes,
                    out _lblMembers,
                    out _selectedItemName);

                #region LayoutSpec

                // type chooser
                string[] chartTypes =
                {
                "Area",
                "Bar",
                "Candle Stick",
                "Clustered Bar",
                "High Low Area",
                "High Low Bar",
                "Line",
                "Open High Low Close",
                "Pie",
                "Sunburst",
                "Treemap",
                "Histogram",
                "Pareto",
                "Funnel",
                "WaterFall",
                "BoxWhisker",
                "Point",
                "Polar Area",
                "Polar Line",
                "Radar Area",
                "Radar Line",
                "Radar Point",
                "XY Line",
                "XY Point",
                "XYZ Line",
                "XYZ Point",
                "XYZ Surface",
                "Stacked Area",
                "Stacked Bar",
                "Stacked Line", 
                "Stacked Point", 
                "XY Bubble",
            };

                // Invariant-culture sorting gives the same combo box order in every locale; for
                // example "Bar" comes before "BoxWhisker".
                System.Array.Sort(chartTypes, System.StringComparer.InvariantCulture);
                _newItemTypes.Items.AddRange(chartTypes);
                // Selecting the first entry keeps SelectedItem non-null, so the add handler has a
                // type name to send right away.
                _newItemTypes.SelectedIndex = 0;

                // form
                this.Text = string.Format(this.Text, "SpreadChart");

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
                #endregion

            }

            protected override void OnLoad(System.EventArgs e)
            {
                base.OnLoad(e);

                // Runs after base.OnLoad, and the fetched items arrive in the remote collection's
                // order.
                SpreadChartItem[] items = this.Client.GetItems();
                _listBox.Items.AddRange(items);

                // An empty collection leaves no selection, and UpdateButtonState then disables the
                // move and remove buttons.
                _listBox.SelectedIndex = (items.Length > 0) ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, System.EventArgs e)
            {
                // A null selection yields a null proxy, which clears the property grid.
                Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy item = (_listBox.SelectedItem as SpreadChartItem)?.Item;

                _propertyBrowser.SelectedObject = item;

                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
            {
                int idx = _listBox.SelectedIndex;

                // After a grid edit the server is asked for a fresh copy of the item at that
                // index, because its display text may have changed.
                SpreadChartItem item = Client.GetUpdatedItem(idx);

                // Replacing the entry makes the list box redraw it with the new ToString text.
                _listBox.Items[idx] = item;
            }

            private void BtnAdd_Click(object sender, System.EventArgs e)
            {
                // The chosen combo box text names the chart type the server should create, and the
                // returned item is appended at the end of the list.
                SpreadChartItem item = Client.AddItem(_newItemTypes.SelectedItem as string);

                int idx = _listBox.Items.Add(item);

                // Selecting the new item shows it in the property grid through the
                // SelectedIndexChanged handler.
                _listBox.SelectedIndex = idx;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, System.EventArgs e)
            {
                int idx = _listBox.SelectedIndex;

                // With no selection there is nothing to remove, so no request is sent.
                if (idx < 0)
                {
                    return;
                }

                // The server removes first, then the list, keeping both at the same index.
                Client.RemoveItem(idx);

                _listBox.Items.RemoveAt(idx);

                // Keeps the selection on the same position, or on the new last item: removing
                // index 2 of three items leaves two, so Min(2, 1) selects index 1, and removing
                // the only item gives Min(0, -1) = -1, clearing the selection.
                _listBox.SelectedIndex = System.Math.Min(idx, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, System.EventArgs e)
            {
                // The server is told to commit before the dialog result closes the form.
                Client.OKClick();
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }

            private void MoveDown_Click(object sender, System.EventArgs e)
            {
                int selectedIndex = _listBox.SelectedIndex;

                // Swaps the selected item with the one below it, on the server and then locally,
                // and the selection follows the moved item.
                Client.MoveDown(selectedIndex);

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

                // Moving up takes the item above and reinserts it below the selected one; with
                // index 2 selected, the item at 1 is removed and inserted at 2, and the selection
                // moves to 1.
                var selectedItem = _listBox.Items[selectedIndex - 1];
                _listBox.Items.RemoveAt(selectedIndex - 1);
                _listBox.Items.Insert(selectedIndex, selectedItem);
                _listBox.SelectedIndex = selectedIndex - 1;

                // Scrolls the list when the moved item would sit above the first visible row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;

                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                int count = _listBox.Items.Count;
                int selectedIndex = _listBox.SelectedIndex;

                // Down is off for the last item and up for the first; with 3 items and index 2
                // selected, down is disabled and up enabled.
                _downButton.Enabled = ((count > 0) && (selectedIndex != count - 1));

                _upButton.Enabled = ((count > 0) && (selectedIndex > 0));

                _removeButton.Enabled = ((count > 0) && (selectedIndex != -1));
            }

            /// <summary>
            /// Minimal site that gives the property grid access to the form's context for service
            /// lookups; it has no container and no name, and it reports design mode as false.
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
                /// Each service request is passed straight to the provider given at construction.
                /// </summary>
                public object GetService(System.Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }
}
