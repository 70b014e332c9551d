/*
 * Sends each stripe collection editor action (add, list, refresh one entry, remove, move up or
 * down, confirm) as a request through the design-tools protocol and turns the returned item data
 * into StripeItem wrappers. The constructor looks up the seven senders once, and every call reuses
 * them. Every request carries the ViewModel proxy. Index arguments are positions in the editor's
 * list, so callers must keep that list in the same order as the remote collection.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class StripeCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<AddStripeRequest, AddStripeResponse>.Sender _addStripeItem;
        private readonly Endpoint<GetStripeCollectionRequest, GetStripeCollectionResponse>.Sender _getStripeItems;
        private readonly Endpoint<GetUpdatedStripeRequest, GetUpdatedStripeResponse>.Sender _getUpdatedStripeItem;
        private readonly Endpoint<StripeCollectionOKClickRequest, StripeCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveStripeRequest, RemoveStripeResponse>.Sender _removeStripeItem;
        private readonly Endpoint<MoveUpStripeRequest, MoveUpStripeResponse>.Sender _moveUpStripeItem;
        private readonly Endpoint<MoveDownStripeRequest, MoveDownStripeResponse>.Sender _moveDownStripeItem;

        /// <summary>
        /// Client and ViewModel come from the ViewModelClient base. The protocol gives one sender
        /// per endpoint type, and each is stored in a readonly field.
        /// </summary>
        public StripeCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addStripeItem = Client.Protocol.GetEndpoint<AddStripeEndpoint>().GetSender(Client);
            _getStripeItems = Client.Protocol.GetEndpoint<GetStripeCollectionEndpoint>().GetSender(Client);
            _getUpdatedStripeItem = Client.Protocol.GetEndpoint<GetUpdatedStripeEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<StripeCollectionOKClickEndpoint>().GetSender(Client);
            _removeStripeItem = Client.Protocol.GetEndpoint<RemoveStripeEndpoint>().GetSender(Client);
            _moveUpStripeItem = Client.Protocol.GetEndpoint<MoveUpStripeEndpoint>().GetSender(Client);
            _moveDownStripeItem = Client.Protocol.GetEndpoint<MoveDownStripeEndpoint>().GetSender(Client);
        }
        public StripeItem AddItem() => StripeItem.FromData(_addStripeItem.Send(new AddStripeRequest(ViewModel)).Item);
        /// <summary>
        /// Select keeps the order of the response, so array position i matches remote index i.
        /// </summary>
        public StripeItem[] GetItems() => _getStripeItems.Send(new GetStripeCollectionRequest(ViewModel)).Items.Select(StripeItem.FromData).ToArray();
        /// <summary>
        /// Builds a fresh wrapper for the entry at index, so a caller can swap it into its list
        /// after a property edit.
        /// </summary>
        public StripeItem GetUpdatedItem(int index) => StripeItem.FromData(_getUpdatedStripeItem.Send(new GetUpdatedStripeRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new StripeCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeStripeItem.Send(new RemoveStripeRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpStripeItem.Send(new MoveUpStripeRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownStripeItem.Send(new MoveDownStripeRequest(ViewModel, index));
    }
}
