/*
 * Wraps the remote light collection view model as a set of typed, synchronous calls. The
 * constructor looks up one protocol endpoint sender per operation. Each method builds a request
 * carrying the ViewModel proxy, plus a type name or index where needed, and sends it. Calls that
 * return items convert the response data into LightItem objects; the others return nothing.
 * Indexes are positions in the server-side collection, so a caller's own list must keep the same
 * order.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class LightCollectionFormClient : ViewModelClient
    {
        /// <summary>
        /// Each sender is resolved once from the Client inherited from ViewModelClient and reused
        /// for every later call of that operation.
        /// </summary>
        private readonly AddLightEndpoint.Sender _addLightItem;
        private readonly GetLightCollectionEndpoint.Sender _getLightItems;
        private readonly GetUpdatedLightEndpoint.Sender _getUpdatedLightItem;
        private readonly LightCollectionOKClickEndpoint.Sender _okClick;
        private readonly RemoveLightEndpoint.Sender _removeLightItem;
        private readonly MoveUpLightEndpoint.Sender _moveUpLightItem;
        private readonly MoveDownLightEndpoint.Sender _moveDownLightItem;
        public LightCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addLightItem = Client.Protocol.GetEndpoint<AddLightEndpoint>().GetSender(Client);
            _getLightItems = Client.Protocol.GetEndpoint<GetLightCollectionEndpoint>().GetSender(Client);
            _getUpdatedLightItem = Client.Protocol
                .GetEndpoint<GetUpdatedLightEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<LightCollectionOKClickEndpoint>().GetSender(Client);
            _removeLightItem = Client.Protocol.GetEndpoint<RemoveLightEndpoint>().GetSender(Client);
            _moveUpLightItem = Client.Protocol.GetEndpoint<MoveUpLightEndpoint>().GetSender(Client);
            _moveDownLightItem = Client.Protocol.GetEndpoint<MoveDownLightEndpoint>().GetSender(Client);
        }
        public LightItem AddItem(string type) => LightItem.FromData(_addLightItem.Send(new AddLightRequest(ViewModel, type)).Item);
        /// <summary>
        /// Every returned item is converted in server order, so array position i is the index later
        /// passed to GetUpdatedItem, RemoveItem, MoveUp and MoveDown.
        /// </summary>
        public LightItem[] GetItems() => _getLightItems.Send(new GetLightCollectionRequest(ViewModel)).Items.Select(LightItem.FromData).ToArray();
        public LightItem GetUpdatedItem(int index) => LightItem.FromData(_getUpdatedLightItem.Send(new GetUpdatedLightRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new LightCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeLightItem.Send(new RemoveLightRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpLightItem.Send(new MoveUpLightRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownLightItem.Send(new MoveDownLightRequest(ViewModel, index));
    }
}
