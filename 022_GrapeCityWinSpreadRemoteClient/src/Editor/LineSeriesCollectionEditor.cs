/*
 * Shows a design-time editor for a chart's line series collection held in a remote designer
 * process. CreateCollectionForm pairs a nested dialog with a LineSeriesCollectionFormClient, and
 * the dialog's ListBox of LineSeriesItem entries mirrors the server collection by index. The Add,
 * Remove and move handlers call the server first and then repeat the change on the ListBox, so
 * positions stay aligned. UpdateButtonState refreshes Up, Down and Remove afterwards. There is no
 * item type choice: Add passes no arguments to the client.
 */
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Provides the line series collection editor.
    /// </summary>
    public class LineSeriesCollectionEditor : CollectionEditor
    {
        public LineSeriesCollectionEditor(Type collectionType) : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Chart.Design.LineSeriesCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new LineSeriesCollectionFormClient(viewModel));
        }

        private class CollectionForm : CollectionForm<LineSeriesCollectionFormClient>
        {
            private ListBox _listBox;
            private PropertyGrid _propertyBrowser;
            private Button _addButton;
            private Button _removeButton;
            private Button _cancelButton;
            private Button _okButton;
            private Button _downButton;
            private Button _upButton;
            public CollectionForm(CollectionEditor editor, LineSeriesCollectionFormClient client)
                : base(editor, client)
            {
                // The helper creates the controls and returns them through out parameters.
                // Handlers are wired only after this call has filled every field.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox, out _addButton,
                        out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton,
                        out _propertyBrowser);

                // Fills the inherited title format with "LineSeries".
                Text = string.Format(Text, "LineSeries");
                HelpButton = false;
                // Service requests from the property grid's site are answered by the form's
                // Context.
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
                // Selecting index 0 raises SelectedIndexChanged, which loads the first series into
                // the property grid. With no series, the selection stays at -1.
                _listBox.SelectedIndex = items.Length == 0 ? -1 : 0;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // SelectedItem is null when nothing is selected, so the grid is cleared.
                var item = (_listBox.SelectedItem as LineSeriesItem)?.Item;
                _propertyBrowser.SelectedObject = item;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // Fetches the edited series from the server again and replaces the list entry at
                // the same index, so the list redraws it.
                var index = _listBox.SelectedIndex;
                var newItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = newItem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem();
                // The appended index is selected, so the new series appears in the property grid.
                var index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;
                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                // The server is updated first, then the local list at the same index. When the
                // last row is removed, the selection falls back to the previous row: removing
                // index 4 of 5 gives Min(4, 3) = 3. Removing the only row gives -1.
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // The selected series is reinserted one row lower and stays selected. The Down
                // button is disabled on the last row, so index + 1 stays inside the list.
                Client.MoveDown(index);

                var itemToMove = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, itemToMove);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                // The row above the selection is moved down into the selected index. With
                // selection 2, the row at 1 moves to 2 and the selected series ends at 1. Up is
                // enabled only past the first row.
                Client.MoveUp(index);
                var itemToMove = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, itemToMove);
                _listBox.SelectedIndex = index - 1;

                // Keeps the selected row visible when it moves above the first displayed row.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                {
                    _listBox.TopIndex = _listBox.SelectedIndex;
                }
                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                var valueListCount = _listBox.Items.Count;
                var currentPosition = _listBox.SelectedIndex;
                // For 3 rows with selection 2, Down is off while Up and Remove are on. For an
                // empty list, all three are off.
                _downButton.Enabled = valueListCount > 0 && (currentPosition != valueListCount - 1);
                _upButton.Enabled = valueListCount > 0 && (currentPosition > 0);
                _removeButton.Enabled = valueListCount > 0 && (currentPosition != -1);
            }

            /// <summary>
            /// Site with no container or name that forwards each GetService call to the wrapped
            /// provider.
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

                public string Name { get { return null; } set { } }

                public object GetService(Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }
}
