/*
 * Provides a design-time editor for a chart's plot-area collection, whose dialog works through
 * PlotAreaCollectionFormClient. CreateCollectionForm pairs a new dialog with a client built from
 * the view model. When the dialog loads it reads every item. For add, remove, move up and move
 * down it sends the request first and then makes the same change to its ListBox, which keeps list
 * positions equal to server indexes. The property grid edits the selected item's ObjectProxy, and
 * after each edit that entry is fetched again. UpdateButtonState recomputes the enabled buttons
 * after each change.
 */
using System;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Proxies.Members;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class PlotAreaCollectionEditor : CollectionEditor
    {
        public PlotAreaCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Chart.Design.PlotAreaCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel) => new CollectionForm(this, new PlotAreaCollectionFormClient(viewModel));

        private class CollectionForm : CollectionForm<PlotAreaCollectionFormClient>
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
            private System.Windows.Forms.Label _lblMembers;

            public CollectionForm(CollectionEditor editor, PlotAreaCollectionFormClient client) : base(editor, client)
            {
                // The helper creates and places every control and returns each one through an out
                // parameter, so the fields are null until it returns and the event wiring below
                // has to come after this call.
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
                this.Name = "PlotAreaCollectionEditor";
                
                // These strings are sent unchanged as the item type when Add is clicked.
                _newItemTypes.Items.AddRange(new string[] { "YPlotArea", "XYPlotArea", "XYZPlotArea",  "PiePlotArea", "TreemapPlotArea", "PolarPlotArea", "RadarPlotArea", "SunburstPlotArea" });
                // Preselecting the first entry means Add always has a type string to send.
                _newItemTypes.SelectedIndex = 0;

                // The caption set by the layout is used as a format string, and any {0} in it
                // becomes PlotArea.
                Text = string.Format(Text, "PlotArea");

                HelpButton = false;
                
                // The site forwards service requests from the property grid to the editor's
                // Context, so type editors opened inside the grid can reach designer services.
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
                // Selecting index 0 raises SelectedIndexChanged, which fills the property grid. An
                // empty list keeps the selection at -1.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;

                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // With no selection SelectedItem is null, so the grid is cleared.
                var selectedItemPlotArea = (_listBox.SelectedItem as PlotAreaItem)?.Item;
                _propertyBrowser.SelectedObject = selectedItemPlotArea;

                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // The edited entry is fetched again and put back in place, so the ListBox text,
                // which comes from ToString, shows the current state.
                PlotAreaItem itemData = Client.GetUpdatedItem(index);
                _listBox.Items[index] = itemData;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var newItem = Client.AddItem(_newItemTypes.SelectedItem as string);
                // The new item is appended at the end of the list and selected, which also loads
                // it into the property grid.
                var newIndex = _listBox.Items.Add(newItem);
                _listBox.SelectedIndex = newIndex;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // With nothing selected, no request is sent.
                if (index < 0)
                {
                    return;
                }

                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                // Keeps the selection at the same position, or at the new last item. Example:
                // removing index 2 from 3 items leaves 2, and Math.Min(2, 1) selects 1. Removing
                // the only item selects -1.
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
                var index = _listBox.SelectedIndex;
                // The server moves the item first, then the same item is removed locally and
                // inserted one slot lower. Example: index 1 of 4 ends at index 2.
                Client.MoveDown(index);
                var item = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, item);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                Client.MoveUp(index);
                // Moving up is done by taking the item above the selection and inserting it at the
                // selection's position. Example: with index 3 selected, the item at 2 moves to 3
                // and the selection becomes 2.
                var item = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, item);
                _listBox.SelectedIndex = index - 1;
                // If the new selection is above the first visible row, the list scrolls so that it
                // can be seen.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }

                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                var length = _listBox.Items.Count;
                var index = _listBox.SelectedIndex;
                // Example with 3 items and index 2 selected: Down is disabled, while Up and Remove
                // are enabled.
                _downButton.Enabled = length > 0 && !(index == length - 1);
                _upButton.Enabled = length > 0 && index > 0;
                _removeButton.Enabled = length > 0 && !(index == -1);
            }

            /// <summary>
            /// Minimal site for the property grid: it has no container and no name and reports
            /// DesignMode false; only GetService does real work, by forwarding to the given
            /// provider.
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

                public string Name
                {
                    get => null;
                    set { }
                }

                public object GetService(Type serviceType) => _serviceProvider.GetService(serviceType);
            }
        }
    }


    /// <summary>
    /// List entry that wraps a plot area's ObjectProxy; ToString supplies the text the ListBox
    /// displays.
    /// </summary>
    public class PlotAreaItem
    {
        private PlotAreaItem(ObjectProxy item)
        {
            Item = item;
        }

        public ObjectProxy Item { get; set; }

        public override string ToString()
        {
            if (Item == null)
            {
                return string.Empty;
            }

            // Each entry shows only its type name, so two plot areas of the same type look the
            // same in the list.
            return Item.TypeIdentity.Name;
        }

        internal static PlotAreaItem FromData(PlotAreaItemData itemData)
        {
            // The data's PlotArea value is cast directly, so a value that is not an ObjectProxy
            // throws InvalidCastException.
            return new PlotAreaItem((ObjectProxy)itemData.PlotArea);
        }
    }
}
