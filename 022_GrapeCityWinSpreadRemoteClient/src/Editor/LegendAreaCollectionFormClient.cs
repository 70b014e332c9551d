/*
 * Gives a legend area collection editor form typed calls into the server's view model: add, list,
 * refetch one entry, OK, remove, and move up or down. The constructor binds one protocol sender
 * per operation to the client that owns the view model proxy. Each method sends a request tagged
 * with that proxy. Returned item data is wrapped in LegendAreaItem objects. Indices refer to
 * positions in the server's collection, which the form keeps in step with its list box.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.LegendAreaCollection;


namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// The base ViewModelClient supplies Client and ViewModel, which every sender and request below
    /// uses.
    /// </summary>
    internal class LegendAreaCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<AddLegendAreaRequest, AddLegendAreaResponse>.Sender _addLegendAreaItem;
        private readonly Endpoint<GetLegendAreaCollectionRequest, GetLegendAreaCollectionResponse>.Sender _getLegendAreaItems;
        private readonly Endpoint<GetUpdatedLegendAreaRequest, GetUpdatedLegendAreaResponse>.Sender _getUpdatedLegendAreaItem;
        private readonly Endpoint<LegendAreaCollectionOKClickRequest, LegendAreaCollectionOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveLegendAreaRequest, RemoveLegendAreaResponse>.Sender _removeLegendAreaItem;
        private readonly Endpoint<MoveUpLegendAreaRequest, MoveUpLegendAreaResponse>.Sender _moveUpLegendAreaItem;
        private readonly Endpoint<MoveDownLegendAreaRequest, MoveDownLegendAreaResponse>.Sender _moveDownLegendAreaItem;

        /// <summary>
        /// Senders are resolved once here and reused for every call made while the form is open.
        /// </summary>
        public LegendAreaCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addLegendAreaItem = Client.Protocol.GetEndpoint<AddLegendAreaEndpoint>().GetSender(Client);
            _getLegendAreaItems = Client.Protocol.GetEndpoint<GetLegendAreaCollectionEndpoint>().GetSender(Client);
            _getUpdatedLegendAreaItem = Client.Protocol.GetEndpoint<GetUpdatedLegendAreaEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<LegendAreaCollectionOKClickEndpoint>().GetSender(Client);
            _removeLegendAreaItem = Client.Protocol.GetEndpoint<RemoveLegendAreaEndpoint>().GetSender(Client);
            _moveUpLegendAreaItem = Client.Protocol.GetEndpoint<MoveUpLegendAreaEndpoint>().GetSender(Client);
            _moveDownLegendAreaItem = Client.Protocol.GetEndpoint<MoveDownLegendAreaEndpoint>().GetSender(Client);
        }

        /// <summary>
        /// The server creates the legend area and returns only that entry; the form appends it to
        /// its list and selects it.
        /// </summary>
        public LegendAreaItem AddItem() => LegendAreaItem.FromData(_addLegendAreaItem.Send(new AddLegendAreaRequest(ViewModel)).Item);
        /// <summary>
        /// Wrappers are built in response order, which is the order the form loads into its list
        /// box.
        /// </summary>
        public LegendAreaItem[] GetItems() => _getLegendAreaItems.Send(new GetLegendAreaCollectionRequest(ViewModel)).Items.Select(LegendAreaItem.FromData).ToArray();
        /// <summary>
        /// Called after a property grid edit so the list entry at index is replaced by a fresh
        /// wrapper.
        /// </summary>
        public LegendAreaItem GetUpdatedItem(int index) => LegendAreaItem.FromData(_getUpdatedLegendAreaItem.Send(new GetUpdatedLegendAreaRequest(ViewModel, index)).Item);
        /// <summary>
        /// The response carries nothing the form uses, so it is dropped.
        /// </summary>
        public void OKClick() => _okClick.Send(new LegendAreaCollectionOKClickRequest(ViewModel));
        /// <summary>
        /// The server applies the change and the form mirrors it locally; no item data comes back.
        /// </summary>
        public void RemoveItem(int index) => _removeLegendAreaItem.Send(new RemoveLegendAreaRequest(ViewModel, index));
        /// <summary>
        /// Index is the entry being moved; the form only enables this call when an entry above it
        /// exists.
        /// </summary>
        public void MoveUp(int index) => _moveUpLegendAreaItem.Send(new MoveUpLegendAreaRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownLegendAreaItem.Send(new MoveDownLegendAreaRequest(ViewModel, index));
    }
}
