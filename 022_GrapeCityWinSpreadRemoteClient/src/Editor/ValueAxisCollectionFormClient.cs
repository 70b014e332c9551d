/*
 * Forwards each action of a value-axis collection editor to a remote design-time server. The
 * constructor looks up one endpoint sender per operation from the client protocol. Each public
 * method wraps the ViewModel proxy, plus an item index where needed, in a request and sends it.
 * Item data that comes back is turned into ValueAxisItem objects through FromData. Remove and move
 * calls return nothing, so a view that lists the items must read them again with GetItems or
 * GetUpdatedItem to show the result.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class ValueAxisCollectionFormClient : ViewModelClient
    {
        public ValueAxisCollectionFormClient(ObjectProxy viewModel)
            : base(viewModel)
        {
            // Senders are resolved once here and kept in readonly fields, so every later call
            // reuses them.
            _addValueAxisItem = Client.Protocol.GetEndpoint<AddValueAxisEndpoint>().GetSender(Client);
            _getValueAxisItems = Client.Protocol.GetEndpoint<GetValueAxisCollectionEndpoint>().GetSender(Client);
            _getUpdatedValueAxisItem = Client.Protocol.GetEndpoint<GetUpdatedValueAxisEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<ValueAxisCollectionOKClickEndpoint>().GetSender(Client);
            _removeValueAxisItem = Client.Protocol.GetEndpoint<RemoveValueAxisEndpoint>().GetSender(Client);
            _moveUpValueAxisItem = Client.Protocol.GetEndpoint<MoveUpValueAxisEndpoint>().GetSender(Client);
            _moveDownValueAxisItem = Client.Protocol.GetEndpoint<MoveDownValueAxisEndpoint>().GetSender(Client);
        }

        private readonly Endpoint<AddValueAxisRequest, AddValueAxisResponse>.Sender _addValueAxisItem;
        private readonly Endpoint<GetValueAxisCollectionRequest, GetValueAxisCollectionResponse>.Sender _getValueAxisItems;
        private readonly Endpoint<GetUpdatedValueAxisRequest, GetUpdatedValueAxisResponse>.Sender _getUpdatedValueAxisItem;
        private readonly Endpoint<ValueAxisCollectionOKClickRequest, ValueAxisCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveValueAxisRequest, RemoveValueAxisResponse>.Sender _removeValueAxisItem;
        private readonly Endpoint<MoveUpValueAxisRequest, MoveUpValueAxisResponse>.Sender _moveUpValueAxisItem;
        private readonly Endpoint<MoveDownValueAxisRequest, MoveDownValueAxisResponse>.Sender _moveDownValueAxisItem;
        public ValueAxisItem AddItem() => ValueAxisItem.FromData(_addValueAxisItem.Send(new AddValueAxisRequest(ViewModel)).Item);
        /// <summary>
        /// Converts each returned item with FromData into a fresh array, keeping the order of the
        /// response.
        /// </summary>
        public ValueAxisItem[] GetItems() => _getValueAxisItems.Send(new GetValueAxisCollectionRequest(ViewModel)).Items.Select(ValueAxisItem.FromData).ToArray();
        /// <summary>
        /// The index selects an item by its position in the server's collection, so it must match
        /// the list the caller last read.
        /// </summary>
        public ValueAxisItem GetUpdatedItem(int index) => ValueAxisItem.FromData(_getUpdatedValueAxisItem.Send(new GetUpdatedValueAxisRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new ValueAxisCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeValueAxisItem.Send(new RemoveValueAxisRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpValueAxisItem.Send(new MoveUpValueAxisRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownValueAxisItem.Send(new MoveDownValueAxisRequest(ViewModel, index));
    }
}
