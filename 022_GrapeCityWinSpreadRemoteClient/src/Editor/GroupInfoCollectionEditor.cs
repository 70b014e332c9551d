/*
 * Provides a collection editor for GroupInfo entries whose data lives in a remote designer
 * process. CreateCollectionForm pairs a dialog with a GroupInfoCollectionFormClient built over the
 * view-model proxy. The dialog's list box holds GroupInfoItem wrappers, and its property grid
 * edits the proxy of the selected one. Each add, remove, move, edit refresh and OK click goes to
 * the server through the client first, keyed by list position. The dialog then mirrors the change
 * in the list, so the list order must match the server's collection order. UpdateButtonState runs
 * again after each change to the list or the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GroupInfoCollection = GrapeCity.Win.Spread.Protocol.Endpoints.GroupInfoCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class GroupInfoCollectionEditor : CollectionEditor
    {
        public GroupInfoCollectionEditor(Type collectionType)
            : base(collectionType)
        {
        }

        protected override string Name => "FarPoint.Win.Spread.Design.GroupInfoCollectionEditor";

        protected override ICollectionForm CreateCollectionForm(ObjectProxy viewModel)
        {
            return new CollectionForm(this, new GroupInfoCollectionFormClient(viewModel));
        }

        /// <summary>
        /// Dialog that keeps the list box and the remote collection in step; each handler calls the
        /// client before it changes the list, so both keep the same order.
        /// </summary>
        private class CollectionForm : CollectionForm<GroupInfoCollectionFormClient>
        {
            private readonly ListBox _listBox;
            private readonly PropertyGrid _propertyBrowser;
            private readonly Button _addButton;
            private readonly Button _removeButton;
            private readonly Button _cancelButton;
            private readonly Button _okButton;
            private readonly Button _downButton;
            private readonly Button _upButton;

            public CollectionForm(CollectionEditor editor, GroupInfoCollectionFormClient client) : base(editor, client)
            {
                // The layout helper builds and places the controls and hands them back through the
                // out parameters, so the readonly fields are set here, before any handler is
                // attached to them.
                EditorLayoutHelper.LayoutAsCollectionEditorForm(this, out _listBox, out _addButton, out _removeButton, out _cancelButton, out _okButton, out _downButton, out _upButton, out _propertyBrowser);
                // string.Format puts the element name into a {0} placeholder in the title set by
                // the layout, if the title has one.
                Text = string.Format(Text, "GroupInfo");
                HelpButton = false;
                // Giving the grid a site lets editors it opens resolve services through the form's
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

                GroupInfoItem[] items = Client.GetItems();
                ListBox.ObjectCollection objectCollection = _listBox.Items;
                object[] items1 = items;
                objectCollection.AddRange(items1);
                // Setting index 0 raises SelectedIndexChanged, which loads the first item into the
                // property grid; an empty collection leaves no selection.
                _listBox.SelectedIndex = items.Length > 0 ? 0 : -1;
                UpdateButtonState();
            }

            private void lbxItems_SelectedIndexChanged(object sender, EventArgs e)
            {
                // With no selection the expression yields null and the grid is cleared.
                ObjectProxy obj = (_listBox.SelectedItem as GroupInfoItem)?.Item;
                _propertyBrowser.SelectedObject = obj;
                UpdateButtonState();
            }

            private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                var index = _listBox.SelectedIndex;

                // After an edit, the server's copy at the same position is fetched again and
                // replaces the list entry, so the entry holds the proxy the server now returns.
                var updatedItem = Client.GetUpdatedItem(index);
                _listBox.Items[index] = updatedItem;
            }

            private void BtnAdd_Click(object sender, EventArgs e)
            {
                var item = Client.AddItem();
                // Items.Add returns the new entry's position, the last one; selecting it shows the
                // new item in the grid.
                int index = _listBox.Items.Add(item);
                _listBox.SelectedIndex = index;

                UpdateButtonState();
            }

            private void BtnRemove_Click(object sender, EventArgs e)
            {
                var index = _listBox.SelectedIndex;
                if (index < 0) return;

                Client.RemoveItem(index);

                _listBox.Items.RemoveAt(index);
                // Keeps the selection at the same position, or moves it to the new last entry:
                // removing index 2 of 3 items gives Min(2, 1) = 1, and removing the only item
                // gives -1, so nothing is selected.
                _listBox.SelectedIndex = Math.Min(index, _listBox.Items.Count - 1);

                UpdateButtonState();
            }

            private void BtnOk_Click(object sender, EventArgs e)
            {
                // Sends the OK request to the server; every list change has already been sent as
                // it happened.
                Client.OKClick();
            }

            private void MoveDown_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                // The server moves its element first; the list then takes out the selected entry
                // and reinserts it one place lower, so index 1 of 3 becomes index 2 and the
                // selection follows it.
                Client.MoveDown(index);
                object obj = _listBox.SelectedItem;
                _listBox.Items.RemoveAt(index);
                _listBox.Items.Insert(index + 1, obj);
                _listBox.SelectedIndex = index + 1;
                UpdateButtonState();
            }

            private void MoveUp_Click(object sender, EventArgs e)
            {
                int index = _listBox.SelectedIndex;
                Client.MoveUp(index);
                // The entry above is moved down instead of the selected one: for index 2, the
                // entry at 1 is removed, the selected entry shifts to 1, and the removed entry
                // goes back in at 2.
                object obj = _listBox.Items[index - 1];
                _listBox.Items.RemoveAt(index - 1);
                _listBox.Items.Insert(index, obj);
                _listBox.SelectedIndex = index - 1;
                // Scrolls up when the new selection lies above the first visible row, so it stays
                // in view.
                if (_listBox.SelectedIndex != -1 && _listBox.TopIndex > _listBox.SelectedIndex)
                    _listBox.TopIndex = _listBox.SelectedIndex;
                UpdateButtonState();
            }

            private void UpdateButtonState()
            {
                int count = _listBox.Items.Count;
                int selectedIndex = _listBox.SelectedIndex;
                // For 3 items with index 0 selected, down and remove are enabled and up is
                // disabled; with index 2 selected, down is disabled.
                _downButton.Enabled = count > 0 && selectedIndex != count - 1;
                _upButton.Enabled = count > 0 && selectedIndex > 0;
                _removeButton.Enabled = count > 0 && selectedIndex != -1;
            }

            /// <summary>
            /// Minimal site for the property grid: it has no container, is not in design mode,
            /// ignores its name and passes each service request on to the provider it was given.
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

                public string Name
                {
                    get => null;
                    set { }
                }

                public object GetService(Type serviceType)
                {
                    return _serviceProvider.GetService(serviceType);
                }
            }
        }
    }

    /// <summary>
    /// List entry wrapping the remote GroupInfo proxy; the list box shows its ToString, so every
    /// entry reads the same text and entries differ only by position.
    /// </summary>
    public class GroupInfoItem
    {
        public ObjectProxy Item { get; set; }

        /// <summary>
        /// Private, so instances come only from FromData.
        /// </summary>
        private GroupInfoItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            return "FarPoint.Win.Spread.GroupInfo";
        }

        internal static GroupInfoItem FromData(GroupInfoItemData itemData)
        {
            // The data's GroupInfo must be an ObjectProxy; otherwise the cast throws
            // InvalidCastException.
            return new GroupInfoItem((ObjectProxy)itemData.GroupInfo);
        }
    }

    /// <summary>
    /// Client side of the view model: each method sends one request that carries the view-model
    /// proxy, plus a list index where one element is meant, and uses the matching response.
    /// </summary>
    internal class GroupInfoCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<GroupInfoCollection.AddGroupInfoRequest, GroupInfoCollection.AddGroupInfoResponse>.Sender _addGroupInfoItem;
        private readonly Endpoint<GroupInfoCollection.GetGroupInfoCollectionRequest, GroupInfoCollection.GetGroupInfoCollectionResponse>.Sender _getGroupInfoItems;
        private readonly Endpoint<GroupInfoCollection.GetUpdatedGroupInfoRequest, GroupInfoCollection.GetUpdatedGroupInfoResponse>.Sender _getUpdatedGroupInfoItem;
        private readonly Endpoint<GroupInfoCollection.GroupInfoCollectionOKClickRequest, GroupInfoCollection.GroupInfoCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<GroupInfoCollection.RemoveGroupInfoRequest, GroupInfoCollection.RemoveGroupInfoResponse>.Sender _removeGroupInfoItem;
        private readonly Endpoint<GroupInfoCollection.MoveUpGroupInfoRequest, GroupInfoCollection.MoveUpGroupInfoResponse>.Sender _moveUpGroupInfoItem;
        private readonly Endpoint<GroupInfoCollection.MoveDownGroupInfoRequest, GroupInfoCollection.MoveDownGroupInfoResponse>.Sender _moveDownGroupInfoItem;

        public GroupInfoCollectionFormClient(ObjectProxy viewModel)
            : base(viewModel)
        {
            // Senders are resolved once, from the protocol of the view model's client, and reused
            // for every call.
            _addGroupInfoItem = Client.Protocol.GetEndpoint<GroupInfoCollection.AddGroupInfoEndpoint>().GetSender(Client);
            _getGroupInfoItems = Client.Protocol.GetEndpoint<GroupInfoCollection.GetGroupInfoCollectionEndpoint>().GetSender(Client);
            _getUpdatedGroupInfoItem = Client.Protocol.GetEndpoint<GroupInfoCollection.GetUpdatedGroupInfoEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<GroupInfoCollection.GroupInfoCollectionOKClickEndpoint>().GetSender(Client);
            _removeGroupInfoItem = Client.Protocol.GetEndpoint<GroupInfoCollection.RemoveGroupInfoEndpoint>().GetSender(Client);
            _moveUpGroupInfoItem = Client.Protocol.GetEndpoint<GroupInfoCollection.MoveUpGroupInfoEndpoint>().GetSender(Client);
            _moveDownGroupInfoItem = Client.Protocol.GetEndpoint<GroupInfoCollection.MoveDownGroupInfoEndpoint>().GetSender(Client);
        }

        public GroupInfoItem AddItem() => GroupInfoItem.FromData(_addGroupInfoItem.Send(new GroupInfoCollection.AddGroupInfoRequest(ViewModel)).Item);
        /// <summary>
        /// Converts each returned item in server order, which becomes the list order.
        /// </summary>
        public GroupInfoItem[] GetItems() => _getGroupInfoItems.Send(new GroupInfoCollection.GetGroupInfoCollectionRequest(ViewModel)).Items.Select(GroupInfoItem.FromData).ToArray();
        public GroupInfoItem GetUpdatedItem(int index) => GroupInfoItem.FromData(_getUpdatedGroupInfoItem.Send(new GroupInfoCollection.GetUpdatedGroupInfoRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new GroupInfoCollection.GroupInfoCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeGroupInfoItem.Send(new GroupInfoCollection.RemoveGroupInfoRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpGroupInfoItem.Send(new GroupInfoCollection.MoveUpGroupInfoRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownGroupInfoItem.Send(new GroupInfoCollection.MoveDownGroupInfoRequest(ViewModel, index));
    }
}
