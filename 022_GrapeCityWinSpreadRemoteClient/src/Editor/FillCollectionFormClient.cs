/*
 * Sends the fill editor's requests to the server. Each endpoint sender is looked up once in the
 * constructor. Every public method sends one request tagged with the view model and turns any
 * returned fill data into FillItem objects. Indices passed in are list positions, which the form
 * keeps in the same order as the server's collection.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints.FillCollection;
using Microsoft.DotNet.DesignTools.Client.Views;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class FillCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<AddFillRequest, AddFillResponse>.Sender _addFillItem;
        private readonly Endpoint<GetFillCollectionRequest, GetFillCollectionResponse>.Sender _getFillItems;
        private readonly Endpoint<GetUpdatedFillRequest, GetUpdatedFillResponse>.Sender _getUpdatedFillItem;
        private readonly Endpoint<FillCollectionOKClickRequest, FillCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveFillRequest, RemoveFillResponse>.Sender _removeFillItem;
        private readonly Endpoint<MoveUpFillRequest, MoveUpFillResponse>.Sender _moveUpFillItem;
        private readonly Endpoint<MoveDownFillRequest, MoveDownFillResponse>.Sender _moveDownFillItem;

        public FillCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            // Each sender comes from the protocol's endpoint registry for this client and is cast
            // to the typed sender so that Send returns the typed response.
            _addFillItem = (Endpoint<AddFillRequest, AddFillResponse>.Sender)base.Client.Protocol.GetEndpoint<AddFillEndpoint>().GetSender(base.Client);
            _getFillItems = (Endpoint<GetFillCollectionRequest, GetFillCollectionResponse>.Sender)base.Client.Protocol.GetEndpoint<GetFillCollectionEndpoint>().GetSender(base.Client);
            _getUpdatedFillItem = (Endpoint<GetUpdatedFillRequest, GetUpdatedFillResponse>.Sender)base.Client.Protocol.GetEndpoint<GetUpdatedFillEndpoint>().GetSender(base.Client);
            _okClick = (Endpoint<FillCollectionOKClickRequest, FillCollectionOKClickResponse>.Sender)base.Client.Protocol.GetEndpoint<FillCollectionOKClickEndpoint>().GetSender(base.Client);
            _removeFillItem = (Endpoint<RemoveFillRequest, RemoveFillResponse>.Sender)base.Client.Protocol.GetEndpoint<RemoveFillEndpoint>().GetSender(base.Client);
            _moveUpFillItem = (Endpoint<MoveUpFillRequest, MoveUpFillResponse>.Sender)base.Client.Protocol.GetEndpoint<MoveUpFillEndpoint>().GetSender(base.Client);
            _moveDownFillItem = (Endpoint<MoveDownFillRequest, MoveDownFillResponse>.Sender)base.Client.Protocol.GetEndpoint<MoveDownFillEndpoint>().GetSender(base.Client);
        }
        /// <summary>
        /// The type name is one of the strings offered in the form's combo box.
        /// </summary>
        public FillItem AddItem(string type) => FillItem.FromData(_addFillItem.Send(new AddFillRequest(ViewModel, type)).Item);
        /// <summary>
        /// Each returned entry is converted with FillItem.FromData, keeping the server's order.
        /// </summary>
        public FillItem[] GetItems() => _getFillItems.Send(new GetFillCollectionRequest(ViewModel)).Items.Select(FillItem.FromData).ToArray();
        /// <summary>
        /// Fetches the item at this index again after a property-grid edit.
        /// </summary>
        public FillItem GetUpdatedItem(int index) => FillItem.FromData(_getUpdatedFillItem.Send(new GetUpdatedFillRequest(ViewModel, index)).Item);
        /// <summary>
        /// Called before the form closes with OK.
        /// </summary>
        public void OKClick() => _okClick.Send(new FillCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeFillItem.Send(new RemoveFillRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpFillItem.Send(new MoveUpFillRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownFillItem.Send(new MoveDownFillRequest(ViewModel, index));
    }
}
