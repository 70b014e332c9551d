/*
 * Provides a designer collection editor for chart series. Its dialog runs in this process, while
 * the series objects live on a design-time server and are reached through object proxies. The
 * editor supplies its editor name and builds a dialog paired with a SeriesCollectionFormClient.
 * Each user action (add, remove, reorder, edit, OK) first sends a request through that client and
 * then repeats the change in the local list box, so both sides keep the same index order. The list
 * holds SeriesItem wrappers whose text is the proxied series' type name, and the property grid
 * edits the selected proxy directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class SeriesCollectionEditor : CollectionEditor
    {
        public SeriesCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        /// <summary>
        /// Fixed editor name returned to the base CollectionEditor; the base class decides how it
        /// is used.
        /// </summary>
        protected override string Name => "FarPoint.Win.Chart.Design.SeriesEditor";

        /// <summary>
        /// Called by the base editor with the server view model proxy; that same proxy backs the
        /// client that carries every request the dialog makes.
        /// </summary>
        protected override ICollectionForm  CreateCollectionForm(ObjectProxy viewModel) =>
                                    new CollectionForm(this, new SeriesCollectionFormClient(viewModel));

        /// <summary>
        /// Dialog for a collection that holds several series types: besides the list and property
        /// grid, it has a type combo box that picks which kind of series Add creates.
        /// </summary>
        private class CollectionForm : CollectionForm<SeriesCollectionFormClient>
        {
            private readonly Button _cancelButton;
            private readonly Button _okButton;
            private readonly Button _upButton;
            private readonly Button _downButton;
            private readonly ComboBox _newItemTypes;
            private readonly Button _addButton;
            private readonly ListBox _listBox;
            private readonly Label _selectedItemName;
            private readonly Button _removeButton;
            private readonly PropertyGrid _propertyBrowser;
            private readonly Label _lblMembers;

            public CollectionForm(CollectionEditor editor, SeriesCollectionFormClient client) : base(editor, client)
            {
                // The layout helper creates and positions the controls and hands each one back
                // through an out parameter, which is why the readonly fields can be assigned here;
                // the arguments must follow the helper's parameter order.
                EditorLayoutHelper.LayoutAsMultipleTypeCollectionEditorForm(this,
                                    out _listBox, out _addButton,
                                    out _removeButton, out _cancelButton, out _okButton,
                                    out _downButton, out _upButton, out _propertyBrowser,
                                    out _newItemTypes, out _lblMembers, out _selectedItemName);

                Name = "SeriesCollectionEditor";

                // Get the type of object
                var type = Context.Instance.GetTypeIdentity().FullName;
                // The offered series types depend on the full type name of the plot area being
                // edited: for example, an XYPlotArea offers only XYPointSeries, XYLineSeries and
                // XYBubbleSeries. The chosen string is later sent unchanged as the type for Add. A
                // type name that matches no case adds nothing.
                switch (type)
                {
                    case "FarPoint.Win.Chart.YPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "LineSeries",
                            "StackedLineSeries",
                            "PointSeries",
                            "StackedPointSeries",
                            "BarSeries",
                            "ClusteredBarSeries",
                            "StackedBarSeries",
                            "HighLowBarSeries",
                            "HighLowCloseSeries",
                            "OpenHighLowCloseSeries",
                            "CandlestickSeries",
                            "AreaSeries",
                            "StackedAreaSeries",
                            "HighLowAreaSeries",
                            "ClusteredBoxWhiskerSeries",
                            "HistogramSeries",
                            "ParetoSeries",
                            "WaterfallSeries",
                            "FunnelSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.XYPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "XYPointSeries",
                            "XYLineSeries",
                            "XYBubbleSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.XYZPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "XYZPointSeries",
                            "XYZLineSeries",
                            "XYZSurfaceSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.PiePlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "PieSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.SunburstPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "SunburstSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.TreemapPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "TreemapSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.PolarPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "PolarPointSeries",
                            "PolarLineSeries",
                            "PolarAreaSeries"
                        });
                        break;
                    case "FarPoint.Win.Chart.RadarPlotArea":
                        _newItemTypes.Items.AddRange(new string[] {
                            "RadarPointSeries",
                            "RadarLineSeries",
                            "RadarAreaSeries"
                        });
                        break;
                }

                // Preselects the first offered type so Add always has one; this expects the switch
                // above to have filled the combo box, since index 0 is out of range on an empty
                // one.
                _newItemTypes.SelectedIndex = 0;
                // Fills the {0} placeholder in the current title text with "Series"; a title
                // without a placeholder stays as it is.
                Text = string.Format(Text, "Series");

                HelpButton = false;

                // Gives the property grid a site whose GetService forwards to Context, so editors
                // and converters opened from the grid can reach the designer's services.
                _propertyBrowser.Site = new PropertyGridSite(Context, _propertyBrowser);

                // SelectedIndexChanged is wired here, before OnLoad fills the list, so the initial
                // selection made in OnLoad also loads the property grid.
                _addButton.Click += BtnAdd_Click;
                _removeButton.Click += BtnRemove_Click;
                _listBox.SelectedIndexChanged += lbxItems_SelectedIndexChanged;
                _propertyBrowser.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
                _okButton.Click += BtnOk_Click;
                _upButton.Click += MoveUp_Click;
                _downButton.Click += MoveDown_Click;
            }

            /// <summary>
            /// Items are fetched from the server when the form loads. Selecting index 0 raises
            /// SelectedIndexChanged and shows the first series; an empty collection leaves the
            /// selection at -1 and the grid empty.
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                var series = Client.GetItems();
                _listBox.Items.AddRange(series);
                _listBox.SelectedIndex = series.Length != 0 ? 0 : -1;
                UpdateButtonState();
            }

            void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The grid edits the ObjectProxy itself, not the wrapper; with no selection, the
                // cast yields null and the grid is cleared.
                var selectedObject = (_listBox.SelectedItem as SeriesItem)?.Item;
                _propertyBrowser.SelectedObject = selectedObject;
                UpdateButtonState();
            }

            /// <summary>
            /// After a property edit, the server is asked for a fresh item at the same index and
            /// the list entry is replaced, so the displayed type name follows the edit.
            /// </summary>
            void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;
                var updatedSeriesItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = updatedSeriesItem;
            }

            void BtnAdd_Click(object sender, EventArgs e)
            {
                // Sends the type name chosen in the combo box; the returned series is appended to
                // the end of the list and selected.
                var item = Client.AddItem(_newItemTypes.SelectedItem as string);
                int addedIndex = _listBox.Items.Add(item);
                _listBox.SelectedIndex = addedIndex;
                UpdateButtonState();
            }

            void BtnRemove_Click(object sender, EventArgs e)
            {
                // Without a selection, there is nothing to remove and no request is sent.
                int index = _listBox.SelectedIndex;
                if (index < 0)
                {
                    return;
                }

                // The server removes first, so both sides drop the same index. The selection then
                // stays at the same position or moves to the new last item: removing index 2 of 3
                // selects index 1, and removing the only item gives -1.
                Client.RemoveItem(index);
                _listBox.Items.RemoveAt(index);
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);
                UpdateButtonState();
            }

            void BtnOk_Click(object sender, EventArgs e)
            {
                // The server applies the edit first; setting DialogResult then closes the modal
                // dialog with OK.
                Client.OKClick();
                DialogResult = DialogResult.OK;
            }

            void MoveDown_Click(object sender, EventArgs e)
            {
                // The server moves the series first; the local entry is then taken out, reinserted
                // one slot lower and reselected, so with 4 items index 1 becomes index 2.
                int index = _listBox.SelectedIndex;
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

                // Moves the neighbour above down into the selected slot rather than lifting the
                // selected entry. This has the same effect: with the selection at 3, the item at 2
                // goes to 3 and index 2 is selected.
                var movedItem = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, movedItem);
                _listBox.SelectedIndex = index - 1;
                // When index of selected item moves out of top visible range, scroll to new selected index
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;

                UpdateButtonState();
            }

            /// <summary>
            /// Down is enabled unless the last item is selected, Up only above index 0, and Remove
            /// only with a selection. With 3 items and index 0, Down and Remove are on and Up is
            /// off.
            /// </summary>
            void UpdateButtonState()
            {
                var count = _listBox.Items.Count;
                var index = _listBox.SelectedIndex;

                _downButton.Enabled = count > 0 && (index != count - 1);
                _upButton.Enabled = count > 0 && index > 0;
                _removeButton.Enabled = count > 0 && (index != -1);
            }

            /// <summary>
            /// Minimal site that only routes the property grid's service requests to the editor
            /// context; it reports no container, no name and no design mode, and it ignores name
            /// assignments.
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
    /// Wrapper shown in the list box, which displays ToString; each entry therefore reads as the
    /// proxied series' type name, or as empty text when no proxy is held.
    /// </summary>
    public class SeriesItem
    {
        public ObjectProxy Item { get; set; }
        private SeriesItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString() => Item is null ? string.Empty : Item.TypeIdentity.Name;

        /// <summary>
        /// The series field is cast directly to ObjectProxy, so any other object type there throws
        /// InvalidCastException.
        /// </summary>
        internal static SeriesItem FromData(SeriesItemData itemData)
        {
            return new SeriesItem((ObjectProxy)itemData.Series);
        }
    }
}
