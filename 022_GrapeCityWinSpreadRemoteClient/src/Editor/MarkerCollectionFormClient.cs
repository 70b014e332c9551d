/*
 * Gives the marker collection editor typed calls into the remote design-time server. The
 * constructor resolves seven protocol endpoints once and stores a sender for each, bound to the
 * inherited Client. Each public method puts the inherited ViewModel into a request, with an index
 * or type name where needed, and sends it. Item data in responses is wrapped as MarkerItem, and
 * indices refer to positions in the remote collection.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Editors;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.MarkerCollection;
using GrapeCity.Win.Spread.Protocol.EndPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class MarkerCollectionFormClient : ViewModelClient
    {
        public MarkerCollectionFormClient(Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) : base(viewModel)
        {
            // Each endpoint is looked up by type and cast to its typed generic form so that
            // GetSender returns a sender for those request and response types; a mismatched
            // registration makes the cast throw.
            _addMarkerItem = ((Endpoint<AddMarkerRequest, AddMarkerResponse>)Client.Protocol.GetEndpoint<AddMarkerEndpoint>()).GetSender(Client);
            _getMarkerItems = ((Endpoint<GetMarkerCollectionRequest, GetMarkerCollectionResponse>)Client.Protocol.GetEndpoint<GetMarkerCollectionEndpoint>()).GetSender(Client);
            _getUpdatedMarkerItem = ((Endpoint<GetUpdatedMarkerRequest, GetUpdatedMarkerResponse>)Client.Protocol.GetEndpoint<GetUpdatedMarkerEndpoint>()).GetSender(Client);
            _okClick = ((Endpoint<MarkerCollectionOKClickRequest, MarkerCollectionOKClickResponse>)Client.Protocol.GetEndpoint<MarkerCollectionOKClickEndpoint>()).GetSender(Client);
            _removeMarkerItem = ((Endpoint<RemoveMarkerRequest, RemoveMarkerResponse>)Client.Protocol.GetEndpoint<RemoveMarkerEndpoint>()).GetSender(Client);
            _moveUpMarkerItem = ((Endpoint<MoveUpMarkerRequest, MoveUpMarkerResponse>)Client.Protocol.GetEndpoint<MoveUpMarkerEndpoint>()).GetSender(Client);
            _moveDownMarkerItem = ((Endpoint<MoveDownMarkerRequest, MoveDownMarkerResponse>)Client.Protocol.GetEndpoint<MoveDownMarkerEndpoint>()).GetSender(Client);
        }
        
        private readonly Endpoint<AddMarkerRequest, AddMarkerResponse>.Sender _addMarkerItem;
        private readonly Endpoint<GetMarkerCollectionRequest, GetMarkerCollectionResponse>.Sender _getMarkerItems;
        private readonly Endpoint<GetUpdatedMarkerRequest, GetUpdatedMarkerResponse>.Sender _getUpdatedMarkerItem;
        private readonly Endpoint<MarkerCollectionOKClickRequest, MarkerCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveMarkerRequest, RemoveMarkerResponse>.Sender _removeMarkerItem;
        private readonly Endpoint<MoveUpMarkerRequest, MoveUpMarkerResponse>.Sender _moveUpMarkerItem;
        private readonly Endpoint<MoveDownMarkerRequest, MoveDownMarkerResponse>.Sender _moveDownMarkerItem;
        /// <summary>
        /// The type name travels with the view model, so the server decides which kind of marker to
        /// create; its data comes back as a MarkerItem.
        /// </summary>
        public MarkerItem AddItem(string type) => MarkerItem.FromData(_addMarkerItem.Send(new AddMarkerRequest(ViewModel, type)).Item);
        /// <summary>
        /// Maps every returned datum through MarkerItem.FromData in remote order; no items gives an
        /// empty array.
        /// </summary>
        public MarkerItem[] GetItems() => _getMarkerItems.Send(new GetMarkerCollectionRequest(ViewModel)).Items.Select(MarkerItem.FromData).ToArray();
        /// <summary>
        /// Fetches the item at index again so a caller can refresh its wrapper after an edit.
        /// </summary>
        public MarkerItem GetUpdatedItem(int index) => MarkerItem.FromData(_getUpdatedMarkerItem.Send(new GetUpdatedMarkerRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new MarkerCollectionOKClickRequest(ViewModel));
        /// <summary>
        /// Index must match the remote order at the time of the call.
        /// </summary>
        public void RemoveItem(int index) => _removeMarkerItem.Send(new RemoveMarkerRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpMarkerItem.Send(new MoveUpMarkerRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownMarkerItem.Send(new MoveDownMarkerRequest(ViewModel, index));
    }
}
