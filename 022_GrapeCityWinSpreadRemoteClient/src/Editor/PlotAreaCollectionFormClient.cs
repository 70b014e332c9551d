/*
 * Wraps the plot-area collection dialog's server operations as blocking request/response calls for
 * the editor form. The constructor resolves one sender per endpoint from Client.Protocol and keeps
 * it in a readonly field. Each method sends a request that carries ViewModel, plus an item type or
 * list position where needed, and turns the returned data into PlotAreaItem values through
 * PlotAreaItem.FromData. None of these methods updates any local list, so the caller applies each
 * change to its own copy after the call returns.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.PlotAreaCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class PlotAreaCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<AddPlotAreaRequest, AddPlotAreaResponse>.Sender
            _addPlotAreaItem;
        private readonly Endpoint<GetPlotAreaCollectionRequest,
                GetPlotAreaCollectionResponse>.Sender
            _getPlotAreaItems;
        private readonly Endpoint<GetUpdatedPlotAreaRequest, GetUpdatedPlotAreaResponse>.Sender
            _getUpdatedPlotAreaItem;
        private readonly Endpoint<PlotAreaCollectionOKClickRequest, PlotAreaCollectionOKClickResponse>.Sender
            _okClick;
        private readonly Endpoint<RemovePlotAreaRequest, RemovePlotAreaResponse>.Sender
            _removePlotAreaItem;
        private readonly Endpoint<MoveUpPlotAreaRequest, MoveUpPlotAreaResponse>.Sender
            _moveUpPlotAreaItem;
        private readonly Endpoint<MoveDownPlotAreaRequest, MoveDownPlotAreaResponse>.Sender
            _moveDownPlotAreaItem;

        public PlotAreaCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addPlotAreaItem = Client.Protocol
                .GetEndpoint<AddPlotAreaEndpoint>()
                .GetSender(Client);

            _getPlotAreaItems = Client.Protocol
                .GetEndpoint<GetPlotAreaCollectionEndpoint>()
                .GetSender(Client);

            _getUpdatedPlotAreaItem = Client.Protocol.GetEndpoint<GetUpdatedPlotAreaEndpoint>().GetSender(Client);
            _okClick = Client.Protocol
                .GetEndpoint<PlotAreaCollectionOKClickEndpoint>()
                .GetSender(Client);

            _removePlotAreaItem = Client.Protocol
                .GetEndpoint<RemovePlotAreaEndpoint>()
                .GetSender(Client);

            _moveUpPlotAreaItem = Client.Protocol.GetEndpoint<MoveUpPlotAreaEndpoint>().GetSender(Client);
            _moveDownPlotAreaItem = Client.Protocol.GetEndpoint<MoveDownPlotAreaEndpoint>().GetSender(Client);
        }

        // Public Core Functions //
        public PlotAreaItem[] GetItems()
            => _getPlotAreaItems
                .Send(new GetPlotAreaCollectionRequest(ViewModel))
                .Items
                .Select(i => PlotAreaItem.FromData(i))
                .ToArray();

        /// <summary>
        /// Fetches the entry at itemIndex again after it has been edited, so the caller can replace
        /// its stale copy.
        /// </summary>
        public PlotAreaItem GetUpdatedItem(int itemIndex)
            => PlotAreaItem.FromData(
                _getUpdatedPlotAreaItem
                    .Send(new GetUpdatedPlotAreaRequest(ViewModel, itemIndex))
                    .Item
            );

        /// <summary>
        /// itemType is sent as given, for example "XYPlotArea" from the form's type list, and the
        /// response carries the created item.
        /// </summary>
        public PlotAreaItem AddItem(string itemType)
            => PlotAreaItem.FromData(
                _addPlotAreaItem
                    .Send(new AddPlotAreaRequest(ViewModel, itemType))
                    .Item
            );

        /// <summary>
        /// The index is a position in the server's current order, so it must be sent before the
        /// caller removes its local entry, while the two lists still match.
        /// </summary>
        public void RemoveItem(int index)
            => _removePlotAreaItem
                .Send(new RemovePlotAreaRequest(ViewModel, index));

        /// <summary>
        /// Sends only the confirm request; the form sets DialogResult itself afterwards.
        /// </summary>
        public void OKClick()
            => _okClick
                .Send(new PlotAreaCollectionOKClickRequest(ViewModel));

        /// <summary>
        /// Both move methods send only the position, and the caller mirrors the swap in its own
        /// list.
        /// </summary>
        public void MoveUp(int index) => _moveUpPlotAreaItem.Send(new MoveUpPlotAreaRequest(ViewModel, index));

        public void MoveDown(int index) => _moveDownPlotAreaItem.Send(new MoveDownPlotAreaRequest(ViewModel, index));
    }
}
