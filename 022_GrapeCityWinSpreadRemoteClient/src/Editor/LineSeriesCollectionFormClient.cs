/*
 * Gives the line-series collection editor typed calls into the remote design-time server. The
 * constructor looks up seven protocol endpoints once and keeps a sender for each, bound to the
 * inherited Client. Every public method wraps the inherited ViewModel in a request, adding an
 * index where one applies, and sends it. Responses that carry item data become LineSeriesItem
 * wrappers, so callers never handle raw protocol data. Index arguments are positions in the remote
 * collection, so a caller's own list must stay in the same order.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineSeriesCollection;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class LineSeriesCollectionFormClient : ViewModelClient
    {
        public LineSeriesCollectionFormClient(Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) : base(viewModel)
        {
            // Each endpoint is fetched by its endpoint type and cast to its generic
            // request/response form so that GetSender yields a typed sender. The cast throws if
            // the registered endpoint uses other request or response types.
            _addLineSeriesItem = ((Endpoint<AddLineSeriesRequest, AddLineSeriesResponse>)Client.Protocol.GetEndpoint<AddLineSeriesEndpoint>()).GetSender(Client);
            _getLineSeriesItems = ((Endpoint<GetLineSeriesCollectionRequest, GetLineSeriesCollectionResponse>)Client.Protocol.GetEndpoint<GetLineSeriesCollectionEndpoint>()).GetSender(Client);
            _getUpdatedLineSeriesItem = ((Endpoint<GetUpdatedLineSeriesRequest, GetUpdatedLineSeriesResponse>)Client.Protocol.GetEndpoint<GetUpdatedLineSeriesEndpoint>()).GetSender(Client);
            _okClick = ((Endpoint<LineSeriesCollectionOKClickRequest, LineSeriesCollectionOKClickResponse>)Client.Protocol.GetEndpoint<LineSeriesCollectionOKClickEndpoint>()).GetSender(Client);
            _removeLineSeriesItem = ((Endpoint<RemoveLineSeriesRequest, RemoveLineSeriesResponse>)Client.Protocol.GetEndpoint<RemoveLineSeriesEndpoint>()).GetSender(Client);
            _moveUpLineSeriesItem = ((Endpoint<MoveUpLineSeriesRequest, MoveUpLineSeriesResponse>)Client.Protocol.GetEndpoint<MoveUpLineSeriesEndpoint>()).GetSender(Client);
            _moveDownLineSeriesItem = ((Endpoint<MoveDownLineSeriesRequest, MoveDownLineSeriesResponse>)Client.Protocol.GetEndpoint<MoveDownLineSeriesEndpoint>()).GetSender(Client);
        }

        private readonly Endpoint<AddLineSeriesRequest, AddLineSeriesResponse>.Sender _addLineSeriesItem;
        private readonly Endpoint<GetLineSeriesCollectionRequest, GetLineSeriesCollectionResponse>.Sender _getLineSeriesItems;
        private readonly Endpoint<GetUpdatedLineSeriesRequest, GetUpdatedLineSeriesResponse>.Sender _getUpdatedLineSeriesItem;
        private readonly Endpoint<LineSeriesCollectionOKClickRequest, LineSeriesCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveLineSeriesRequest, RemoveLineSeriesResponse>.Sender _removeLineSeriesItem;
        private readonly Endpoint<MoveUpLineSeriesRequest, MoveUpLineSeriesResponse>.Sender _moveUpLineSeriesItem;
        private readonly Endpoint<MoveDownLineSeriesRequest, MoveDownLineSeriesResponse>.Sender _moveDownLineSeriesItem;
        public LineSeriesItem AddItem() => LineSeriesItem.FromData(_addLineSeriesItem.Send(new AddLineSeriesRequest(ViewModel)).Item);
        /// <summary>
        /// Returns the whole remote collection in remote order, mapping each datum through
        /// LineSeriesItem.FromData; an empty collection gives an empty array.
        /// </summary>
        public LineSeriesItem[] GetItems() => _getLineSeriesItems.Send(new GetLineSeriesCollectionRequest(ViewModel)).Items.Select(LineSeriesItem.FromData).ToArray();
        /// <summary>
        /// Re-reads the item at index after a property edit, so the caller can replace its stale
        /// wrapper.
        /// </summary>
        public LineSeriesItem GetUpdatedItem(int index) => LineSeriesItem.FromData(_getUpdatedLineSeriesItem.Send(new GetUpdatedLineSeriesRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new LineSeriesCollectionOKClickRequest(ViewModel));
        /// <summary>
        /// Removal is by position, so index must match the remote order at the moment of the call.
        /// </summary>
        public void RemoveItem(int index) => _removeLineSeriesItem.Send(new RemoveLineSeriesRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpLineSeriesItem.Send(new MoveUpLineSeriesRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownLineSeriesItem.Send(new MoveDownLineSeriesRequest(ViewModel, index));
    }
}
