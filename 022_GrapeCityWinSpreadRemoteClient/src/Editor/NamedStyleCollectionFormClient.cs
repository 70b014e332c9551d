/*
 * Wraps the server-side operations of a named-style collection dialog as blocking request/response
 * calls: read all entries, add, remove, move up or down, re-read one entry, and confirm with OK.
 * The constructor resolves one sender per endpoint once, and each method builds a request that
 * carries ViewModel, plus a list position where it targets one entry. Returned data becomes
 * NamedStyleItem values through NamedStyleItem.FromData. Positions refer to the server's current
 * order, so a caller that keeps a local copy of the list must make the same change to that copy
 * after each add, remove or move.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.NamedStyleCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class NamedStyleCollectionFormClient : ViewModelClient
    {
        /// <summary>
        /// Every sender field is bound to Client once in the constructor and reused for each call,
        /// so no endpoint lookup happens per request.
        /// </summary>
        private readonly Endpoint<AddNamedStyleRequest, AddNamedStyleResponse>.Sender
            _addNamedStyleItem;
        private readonly Endpoint<GetNamedStyleCollectionRequest,
                GetNamedStyleCollectionResponse>.Sender
            _getNamedStyleItems;
        private readonly Endpoint<GetUpdatedNamedStyleRequest, GetUpdatedNamedStyleResponse>.Sender
            _getUpdatedNamedStyleItem;
        private readonly Endpoint<NamedStyleCollectionOKClickRequest, NamedStyleCollectionOKClickResponse>.Sender
            _okClick;
        private readonly Endpoint<RemoveNamedStyleRequest, RemoveNamedStyleResponse>.Sender
            _removeNamedStyleItem;
        private readonly Endpoint<MoveUpNamedStyleRequest, MoveUpNamedStyleResponse>.Sender
            _moveUpNamedStyleItem;
        private readonly Endpoint<MoveDownNamedStyleRequest, MoveDownNamedStyleResponse>.Sender
            _moveDownNamedStyleItem;

        public NamedStyleCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addNamedStyleItem = Client.Protocol.GetEndpoint<AddNamedStyleEndpoint>().GetSender(Client);
            _getNamedStyleItems = Client.Protocol.GetEndpoint<GetNamedStyleCollectionEndpoint>().GetSender(Client);
            _getUpdatedNamedStyleItem = Client.Protocol.GetEndpoint<GetUpdatedNamedStyleEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<NamedStyleCollectionOKClickEndpoint>().GetSender(Client);
            _removeNamedStyleItem = Client.Protocol.GetEndpoint<RemoveNamedStyleEndpoint>().GetSender(Client);
            _moveUpNamedStyleItem = Client.Protocol.GetEndpoint<MoveUpNamedStyleEndpoint>().GetSender(Client);
            _moveDownNamedStyleItem = Client.Protocol.GetEndpoint<MoveDownNamedStyleEndpoint>().GetSender(Client);
        }
        public NamedStyleItem AddItem() => NamedStyleItem.FromData(_addNamedStyleItem.Send(new AddNamedStyleRequest(ViewModel)).Item);
        /// <summary>
        /// Converts the returned entries in the order the server sends them; an empty collection
        /// gives an empty array.
        /// </summary>
        public NamedStyleItem[] GetItems() => _getNamedStyleItems.Send(new GetNamedStyleCollectionRequest(ViewModel)).Items.Select(NamedStyleItem.FromData).ToArray();
        /// <summary>
        /// Fetches a fresh copy of the entry at index, so a caller can replace a display copy that
        /// an edit has made stale.
        /// </summary>
        public NamedStyleItem GetUpdatedItem(int index) => NamedStyleItem.FromData(_getUpdatedNamedStyleItem.Send(new GetUpdatedNamedStyleRequest(ViewModel, index)).Item);
        /// <summary>
        /// Sends the confirm request and returns nothing; closing the dialog is left to the caller.
        /// </summary>
        public void OKClick() => _okClick.Send(new NamedStyleCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeNamedStyleItem.Send(new RemoveNamedStyleRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpNamedStyleItem.Send(new MoveUpNamedStyleRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownNamedStyleItem.Send(new MoveDownNamedStyleRequest(ViewModel, index));
    }
}
