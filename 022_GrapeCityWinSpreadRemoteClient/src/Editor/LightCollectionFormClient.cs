/*
 * Holds one protocol sender for each light collection operation: add, list, refetch, OK, remove,
 * move up and move down. All of them are resolved in the constructor from the protocol of the
 * client that owns the light collection view model proxy. Each sender is typed by its request and
 * response pair, so a request must match its endpoint at compile time.
 */
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LightCollection;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// The base ViewModelClient supplies the Client and ViewModel that the senders are bound to.
    /// </summary>
    internal class LightCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<AddLightRequest, AddLightResponse>.Sender _addLightItem;
        private readonly Endpoint<GetLightCollectionRequest, GetLightCollectionResponse>.Sender _getLightItems;
        private readonly Endpoint<GetUpdatedLightRequest, GetUpdatedLightResponse>.Sender _getUpdatedLightItem;
        private readonly Endpoint<LightCollectionOKClickRequest, LightCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveLightRequest, RemoveLightResponse>.Sender _removeLightItem;
        /// <summary>
        /// The move senders use the MoveUp and MoveDown endpoint types, not light-named ones.
        /// </summary>
        private readonly Endpoint<MoveUpRequest, MoveUpResponse>.Sender _moveUpItem;
        private readonly Endpoint<MoveDownRequest, MoveDownResponse>.Sender _moveDownItem;

        /// <summary>
        /// Every GetSender call binds to the same Client, so all requests travel over the
        /// connection that produced the view model proxy.
        /// </summary>
        public LightCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addLightItem = Client.Protocol.GetEndpoint<AddLightEndpoint>().GetSender(Client);
            _getLightItems = Client.Protocol.GetEndpoint<GetLightCollectionEndpoint>().GetSender(Client);
            _getUpdatedLightItem = Client.Protocol.GetEndpoint<GetUpdatedLightEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<LightCollectionOKClickEndpoint>().GetSender(Client);
            _removeLightItem = Client.Protocol.GetEndpoint<RemoveLightEndpoint>().GetSender(Client);
            _moveUpItem = Client.Protocol.GetEndpoint<MoveUpEndpoint>().GetSender(Client);
            _moveDownItem = Client.Protocol.GetEndpoint<MoveDownEndpoint>().GetSender(Client);
        }
    }
}
