/*
 * Wraps seven protocol endpoints so the double-collection form can list, add, change, remove,
 * reorder and confirm values on the server through plain method calls. The constructor resolves
 * each sender once from Client.Protocol. Each method sends a request that carries ViewModel, plus
 * an index or value where needed. Only AddItem and GetItems read their reply, and they turn each
 * DoubleItemData into a DoubleItem.
 */
using System.Linq;
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using Microsoft.DotNet.DesignTools.Client.Views;
    using GrapeCity.Win.Spread.Protocol.Endpoints.DoubleCollection;
    using GrapeCity.Win.Spread.Protocol.EndPoints;

    internal class DoubleCollectionFormClient : ViewModelClient
    {
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<AddDoubleRequest, AddDoubleResponse>.Sender _addDoubleItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetDoubleCollectionRequest, GetDoubleCollectionResponse>.Sender _getDoubleItems;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<UpdateDoubleRequest, UpdateDoubleResponse>.Sender _updateDoubleItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<DoubleCollectionOKClickRequest, DoubleCollectionOKClickResponse>.Sender _okClick;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<RemoveDoubleRequest, RemoveDoubleResponse>.Sender _removeDoubleItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveUpDoubleRequest, MoveUpDoubleResponse>.Sender _moveUpDoubleItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveDownDoubleRequest, MoveDownDoubleResponse>.Sender _moveDownDoubleItem;

        public DoubleCollectionFormClient(Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) : base(viewModel)
        {
            // Each sender is resolved once here and reused for every later request.
            _addDoubleItem = Client.Protocol.GetEndpoint<AddDoubleEndpoint>().GetSender(Client);
            _getDoubleItems = Client.Protocol.GetEndpoint<GetDoubleCollectionEndpoint>().GetSender(Client);
            _updateDoubleItem = Client.Protocol.GetEndpoint<UpdateDoubleEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<DoubleCollectionOKClickEndpoint>().GetSender(Client);
            _removeDoubleItem = Client.Protocol.GetEndpoint<RemoveDoubleEndpoint>().GetSender(Client);
            _moveUpDoubleItem = Client.Protocol.GetEndpoint<MoveUpDoubleEndpoint>().GetSender(Client);
            _moveDownDoubleItem = Client.Protocol.GetEndpoint<MoveDownDoubleEndpoint>().GetSender(Client);
           
        }
        /// <summary>
        /// No value is sent; the reply's Item supplies the new entry's starting number.
        /// </summary>
        public DoubleItem AddItem() => DoubleItem.FromData(_addDoubleItem.Send(new AddDoubleRequest(ViewModel)).Item);
        /// <summary>
        /// Select keeps the server order, so array index i is the index later passed to UpdateItem,
        /// RemoveItem, MoveUp and MoveDown.
        /// </summary>
        public DoubleItem[] GetItems() => _getDoubleItems.Send(new GetDoubleCollectionRequest(ViewModel)).Items.Select(DoubleItem.FromData).ToArray();
        /// <summary>
        /// Sends the index with the full new value. The reply is not read, so the caller's wrapper
        /// is the only local copy of the change.
        /// </summary>
        public void UpdateItem(int index, double value) => _updateDoubleItem.Send(new UpdateDoubleRequest(ViewModel, index, value));
        public void OKClick() => _okClick.Send(new DoubleCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeDoubleItem.Send(new RemoveDoubleRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpDoubleItem.Send(new MoveUpDoubleRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownDoubleItem.Send(new MoveDownDoubleRequest(ViewModel, index));
    }
}
