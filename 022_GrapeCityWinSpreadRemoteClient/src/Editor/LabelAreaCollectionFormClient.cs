/*
 * Wraps the design-time protocol endpoints that act on a label area collection held by a remote
 * view model, so that a collection editor form can drive the collection through plain method
 * calls. The constructor resolves one sender per endpoint once. Each public method then builds a
 * request carrying the view model proxy and sends it. Where the server returns item data, the
 * method turns that data into LabelAreaItem wrappers. Index arguments are positions in the
 * server's collection, so a caller's local list must keep the same order.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LabelAreaCollection;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class LabelAreaCollectionFormClient : ViewModelClient
    {
        /// <summary>
        /// Each sender is typed by its request and response pair, so a wrong request type fails at
        /// compile time rather than on the wire.
        /// </summary>
        private readonly Endpoint<AddLabelAreaRequest, AddLabelAreaResponse>.Sender _addLabelAreaItem;
        private readonly Endpoint<GetLabelAreaCollectionRequest, GetLabelAreaCollectionResponse>.Sender _getLabelAreaItems;
        private readonly Endpoint<GetUpdatedLabelAreaRequest, GetUpdatedLabelAreaResponse>.Sender _getUpdatedLabelAreaItem;
        private readonly Endpoint<LabelAreaCollectionOKClickRequest, LabelAreaCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveLabelAreaRequest, RemoveLabelAreaResponse>.Sender _removeLabelAreaItem;
        private readonly Endpoint<MoveUpLabelAreaRequest, MoveUpLabelAreaResponse>.Sender _moveUpLabelAreaItem;
        private readonly Endpoint<MoveDownLabelAreaRequest, MoveDownLabelAreaResponse>.Sender _moveDownLabelAreaItem;

        /// <summary>
        /// All senders are bound to the base class's Client, the connection that owns the view
        /// model proxy passed in here.
        /// </summary>
        public LabelAreaCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addLabelAreaItem = Client.Protocol.GetEndpoint<AddLabelAreaEndpoint>().GetSender(Client);
            _getLabelAreaItems = Client.Protocol.GetEndpoint<GetLabelAreaCollectionEndpoint>().GetSender(Client);
            _getUpdatedLabelAreaItem = Client.Protocol.GetEndpoint<GetUpdatedLabelAreaEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<LabelAreaCollectionOKClickEndpoint>().GetSender(Client);
            _removeLabelAreaItem = Client.Protocol.GetEndpoint<RemoveLabelAreaEndpoint>().GetSender(Client);
            _moveUpLabelAreaItem = Client.Protocol.GetEndpoint<MoveUpLabelAreaEndpoint>().GetSender(Client);
            _moveDownLabelAreaItem = Client.Protocol.GetEndpoint<MoveDownLabelAreaEndpoint>().GetSender(Client);
        }

        /// <summary>
        /// Only the newly created entry comes back, not the whole collection, so callers add it to
        /// their own list themselves.
        /// </summary>
        public LabelAreaItem AddItem() => LabelAreaItem.FromData(_addLabelAreaItem.Send(new AddLabelAreaRequest(ViewModel)).Item);
        /// <summary>
        /// Select keeps the response order, so each wrapper's array position matches its position
        /// in the server's list.
        /// </summary>
        public LabelAreaItem[] GetItems() => _getLabelAreaItems.Send(new GetLabelAreaCollectionRequest(ViewModel)).Items.Select(LabelAreaItem.FromData).ToArray();
        /// <summary>
        /// Refetches one entry after an edit so its wrapper can be replaced; index must lie within
        /// the server collection's range.
        /// </summary>
        public LabelAreaItem GetUpdatedItem(int index) => LabelAreaItem.FromData(_getUpdatedLabelAreaItem.Send(new GetUpdatedLabelAreaRequest(ViewModel, index)).Item);
        /// <summary>
        /// The response is discarded; the OK action itself is handled by the view model on the
        /// server.
        /// </summary>
        public void OKClick() => _okClick.Send(new LabelAreaCollectionOKClickRequest(ViewModel));
        /// <summary>
        /// Remove and move calls return nothing, so the caller must apply the same change to its
        /// local list to stay aligned.
        /// </summary>
        public void RemoveItem(int index) => _removeLabelAreaItem.Send(new RemoveLabelAreaRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpLabelAreaItem.Send(new MoveUpLabelAreaRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownLabelAreaItem.Send(new MoveDownLabelAreaRequest(ViewModel, index));
    }
}
