/*
 * Wraps the server round trips behind the series collection dialog. Each method builds a request
 * carrying the view model proxy, plus an index or a type name where needed, sends it through a
 * protocol endpoint sender and uses the returned response. Where items come back, they are
 * converted into SeriesItem objects. Indices are positions in the series collection that the
 * dialog keeps equal to its list box order, calling these methods before changing its own list.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Protocol.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.SeriesCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    sealed class SeriesCollectionFormClient : ViewModelClient
    {
        readonly Endpoint<AddSeriesRequest, AddSeriesResponse>.Sender _addSeriesItem;
        readonly Endpoint<GetSeriesCollectionRequest, GetSeriesCollectionResponse>.Sender _getSeriesItems;
        readonly Endpoint<GetUpdatedSeriesRequest, GetUpdatedSeriesResponse>.Sender _getUpdatedSeriesItem;
        readonly Endpoint<SeriesCollectionOKClickRequest, SeriesCollectionOKClickResponse>.Sender _okClick;
        readonly Endpoint<RemoveSeriesRequest, RemoveSeriesResponse>.Sender _removeSeriesItem;
        readonly Endpoint<MoveUpSeriesRequest, MoveUpSeriesResponse>.Sender _moveUpSeriesItem;
        readonly Endpoint<MoveDownSeriesRequest, MoveDownSeriesResponse>.Sender _moveDownSeriesItem;

        /// <summary>
        /// One sender per endpoint is resolved once here from the client's protocol, so each later
        /// call only builds and sends a request.
        /// </summary>
        public SeriesCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addSeriesItem = Client.Protocol.GetEndpoint<AddSeriesEndpoint>().GetSender(Client);
            _getSeriesItems = Client.Protocol.GetEndpoint<GetSeriesCollectionEndpoint>().GetSender(Client);
            _getUpdatedSeriesItem = Client.Protocol.GetEndpoint<GetUpdatedSeriesEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<SeriesCollectionOKClickEndpoint>().GetSender(Client);
            _removeSeriesItem = Client.Protocol.GetEndpoint<RemoveSeriesEndpoint>().GetSender(Client);
            _moveUpSeriesItem = Client.Protocol.GetEndpoint<MoveUpSeriesEndpoint>().GetSender(Client);
            _moveDownSeriesItem = Client.Protocol.GetEndpoint<MoveDownSeriesEndpoint>().GetSender(Client);

        }
        public SeriesItem AddItem(string type) => SeriesItem.FromData(_addSeriesItem.Send(new AddSeriesRequest(ViewModel, type)).Item);
        /// <summary>
        /// Converts each returned item, in the order the server gives, into a SeriesItem; the
        /// dialog loads this array into its list on load.
        /// </summary>
        public SeriesItem[] GetItems() => _getSeriesItems.Send(new GetSeriesCollectionRequest(ViewModel)).Items.Select(SeriesItem.FromData).ToArray();
        public SeriesItem GetUpdatedItem(int index) => SeriesItem.FromData(_getUpdatedSeriesItem.Send(new GetUpdatedSeriesRequest(ViewModel, index)).Item);
        /// <summary>
        /// Only notifies the server; the dialog sets its own DialogResult afterwards.
        /// </summary>
        public void OKClick() => _okClick.Send(new SeriesCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeSeriesItem.Send(new RemoveSeriesRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpSeriesItem.Send(new MoveUpSeriesRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownSeriesItem.Send(new MoveDownSeriesRequest(ViewModel, index));
   }
}
