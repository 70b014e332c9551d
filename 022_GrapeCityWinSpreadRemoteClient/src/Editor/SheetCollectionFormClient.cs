using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.SheetCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public partial class SheetCollectionEditor
    {
        /// <summary>
        /// Client of the server's sheet collection view model: one sender per endpoint, bound to the server
        /// that owns the view model.
        /// </summary>
        private class CollectionFormClient : ViewModelClient
        {
            private readonly AddSheetItemEndpoint.Sender _addSheetItem;
            private readonly GetIsProtectedStructureEndpoint.Sender _getIsProtectedStructure;
            private readonly GetSheetItemsEndpoint.Sender _getSheetItems;
            private readonly GetUpdatedSheetItemEndpoint.Sender _getUpdatedSheetItem;
            private readonly MoveDownSheetItemEndpoint.Sender _moveDownSheetItem;
            private readonly MoveUpSheetItemEndpoint.Sender _moveUpSheetItem;
            private readonly RemoveSheetItemEndpoint.Sender _removeSheetItem;
            private readonly SelectedSheetItemEndpoint.Sender _selectedSheetItem;
            private readonly SheetCollectionCancelClickEndpoint.Sender _cancelClick;
            private readonly SheetCollectionOKClickEndpoint.Sender _okClick;

            public CollectionFormClient(ObjectProxy viewModel) : base(viewModel)
            {
                _addSheetItem = Client.Protocol.GetEndpoint<AddSheetItemEndpoint>().GetSender(Client);
                _getIsProtectedStructure = Client.Protocol.GetEndpoint<GetIsProtectedStructureEndpoint>().GetSender(Client);
                _getSheetItems = Client.Protocol.GetEndpoint<GetSheetItemsEndpoint>().GetSender(Client);
                _getUpdatedSheetItem = Client.Protocol.GetEndpoint<GetUpdatedSheetItemEndpoint>().GetSender(Client);
                _moveDownSheetItem = Client.Protocol.GetEndpoint<MoveDownSheetItemEndpoint>().GetSender(Client);
                _moveUpSheetItem = Client.Protocol.GetEndpoint<MoveUpSheetItemEndpoint>().GetSender(Client);
                _removeSheetItem = Client.Protocol.GetEndpoint<RemoveSheetItemEndpoint>().GetSender(Client);
                _selectedSheetItem = Client.Protocol.GetEndpoint<SelectedSheetItemEndpoint>().GetSender(Client);
                _cancelClick = Client.Protocol.GetEndpoint<SheetCollectionCancelClickEndpoint>().GetSender(Client);
                _okClick = Client.Protocol.GetEndpoint<SheetCollectionOKClickEndpoint>().GetSender(Client);
            }

            public bool GetIsProtectedStructureEndpoint() => _getIsProtectedStructure.Send(new GetIsProtectedStructureRequest(ViewModel)).IsProtectedStructure;
            public SheetItem[] GetItems() => _getSheetItems.Send(new GetSheetItemsRequest(ViewModel)).Items.Select(SheetItem.FromData).ToArray();
            public SheetItem GetUpdatedItem(int index) => SheetItem.FromData(_getUpdatedSheetItem.Send(new GetUpdatedSheetItemRequest(ViewModel, index)).Item);
            public SheetItem AddItem() => SheetItem.FromData(_addSheetItem.Send(new AddSheetItemRequest(ViewModel)).Item);
            public void RemoveItem(int index) => _removeSheetItem.Send(new RemoveSheetItemRequest(ViewModel, index));
            public void MoveUp(int index) => _moveUpSheetItem.Send(new MoveUpSheetItemRequest(ViewModel, index));
            public void MoveDown(int index) => _moveDownSheetItem.Send(new MoveDownSheetItemRequest(ViewModel, index));
            public void SetSelectedItem(int index) => _selectedSheetItem.Send(new SelectedSheetItemRequest(ViewModel, index));
            public void OKClick() => _okClick.Send(new SheetCollectionOKClickRequest(ViewModel));
            public void CancelClick() => _cancelClick.Send(new SheetCollectionCancelClickRequest(ViewModel));
        }
    }
}
