/*
 * Wraps seven protocol endpoints so the bevel form can list, add, refetch, remove, reorder and
 * confirm bevels on the server through plain method calls. The constructor resolves a sender for
 * each endpoint once from Client.Protocol. Each method then sends a request that carries
 * ViewModel, plus an index or type name where needed. Replies that carry bevel data become
 * BevelItem wrappers, and the other methods ignore their response.
 */
using System.Linq;
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using Microsoft.DotNet.DesignTools.Client.Views;
    using GrapeCity.Win.Spread.Protocol.Endpoints.BevelCollection;
    using GrapeCity.Win.Spread.Protocol.EndPoints;

    internal class BevelCollectionFormClient : ViewModelClient
    {
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<AddBevelRequest, AddBevelResponse>.Sender _addBevelItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetBevelCollectionRequest, GetBevelCollectionResponse>.Sender _getBevelItems;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<GetUpdatedBevelRequest, GetUpdatedBevelResponse>.Sender _getUpdatedBevelItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<BevelCollectionOKClickRequest, BevelCollectionOKClickResponse>.Sender _okClick;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<RemoveBevelRequest, RemoveBevelResponse>.Sender _removeBevelItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveUpBevelRequest, MoveUpBevelResponse>.Sender _moveUpBevelItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<MoveDownBevelRequest, MoveDownBevelResponse>.Sender _moveDownBevelItem;

        public BevelCollectionFormClient(Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel) : base(viewModel)
        {
            // Each sender is resolved once here and reused for every later request.
            _addBevelItem = Client.Protocol.GetEndpoint<AddBevelEndpoint>().GetSender(Client);
            _getBevelItems = Client.Protocol.GetEndpoint<GetBevelCollectionEndpoint>().GetSender(Client);
            _getUpdatedBevelItem = Client.Protocol.GetEndpoint<GetUpdatedBevelEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<BevelCollectionOKClickEndpoint>().GetSender(Client);
            _removeBevelItem = Client.Protocol.GetEndpoint<RemoveBevelEndpoint>().GetSender(Client);
            _moveUpBevelItem = Client.Protocol.GetEndpoint<MoveUpBevelEndpoint>().GetSender(Client);
            _moveDownBevelItem = Client.Protocol.GetEndpoint<MoveDownBevelEndpoint>().GetSender(Client);
            
        }
        /// <summary>
        /// The chosen type name travels unchanged in the request, and the reply's Item becomes the
        /// new wrapper.
        /// </summary>
        public BevelItem AddItem(string type) => BevelItem.FromData(_addBevelItem.Send(new AddBevelRequest(ViewModel, type)).Item);
        /// <summary>
        /// Select keeps the server order, so index i in the returned array is the index later sent
        /// by GetUpdatedItem, RemoveItem, MoveUp and MoveDown.
        /// </summary>
        public BevelItem[] GetItems() => _getBevelItems.Send(new GetBevelCollectionRequest(ViewModel)).Items.Select(BevelItem.FromData).ToArray();
        public BevelItem GetUpdatedItem(int index) => BevelItem.FromData(_getUpdatedBevelItem.Send(new GetUpdatedBevelRequest(ViewModel, index)).Item);
        /// <summary>
        /// Only the view model is sent, because the client holds no collection state of its own to
        /// commit.
        /// </summary>
        public void OKClick() => _okClick.Send(new BevelCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeBevelItem.Send(new RemoveBevelRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpBevelItem.Send(new MoveUpBevelRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownBevelItem.Send(new MoveDownBevelRequest(ViewModel, index));
    }
}
