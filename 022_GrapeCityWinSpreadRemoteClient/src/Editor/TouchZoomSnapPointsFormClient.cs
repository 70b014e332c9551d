/*
 * Forwards the touch zoom snap point editor's actions to the remote collection through seven
 * protocol senders, which the constructor resolves once. Item data that comes back is converted
 * into TouchZoomSnapPointItem values, and edits go out as an index plus a float. Each request
 * includes the ViewModel proxy. Indexes refer to the editor's list, which must match the remote
 * order.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;

using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class TouchZoomSnapPointsFormClient : ViewModelClient
    {
        private readonly Endpoint<AddTouchZoomSnapPointRequest, AddTouchZoomSnapPointResponse>.Sender _addTouchZoomSnapPointItem;
        private readonly Endpoint<GetTouchZoomSnapPointsRequest, GetTouchZoomSnapPointsResponse>.Sender _getTouchZoomSnapPointItems;
        private readonly Endpoint<UpdateTouchZoomSnapPointRequest, UpdateTouchZoomSnapPointResponse>.Sender _updateTouchZoomSnapPointItem;
        private readonly Endpoint<TouchZoomSnapPointsOKClickRequest, TouchZoomSnapPointsOKClickResponse>.Sender _okClick;
        private readonly Endpoint<RemoveTouchZoomSnapPointRequest, RemoveTouchZoomSnapPointResponse>.Sender _removeTouchZoomSnapPointItem;
        private readonly Endpoint<MoveUpTouchZoomSnapPointRequest, MoveUpTouchZoomSnapPointResponse>.Sender _moveUpTouchZoomSnapPointItem;
        private readonly Endpoint<MoveDownTouchZoomSnapPointRequest, MoveDownTouchZoomSnapPointResponse>.Sender _moveDownTouchZoomSnapPointItem;

        /// <summary>
        /// Client and ViewModel are provided by the ViewModelClient base; each field holds the
        /// sender for one endpoint type.
        /// </summary>
        public TouchZoomSnapPointsFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addTouchZoomSnapPointItem = Client.Protocol.GetEndpoint<AddTouchZoomSnapPointEndpoint>().GetSender(Client);
            _getTouchZoomSnapPointItems = Client.Protocol.GetEndpoint<GetTouchZoomSnapPointsEndpoint>().GetSender(Client);
            _updateTouchZoomSnapPointItem = Client.Protocol.GetEndpoint<UpdateTouchZoomSnapPointEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<TouchZoomSnapPointsOKClickEndpoint>().GetSender(Client);
            _removeTouchZoomSnapPointItem = Client.Protocol.GetEndpoint<RemoveTouchZoomSnapPointEndpoint>().GetSender(Client);
            _moveUpTouchZoomSnapPointItem = Client.Protocol.GetEndpoint<MoveUpTouchZoomSnapPointEndpoint>().GetSender(Client);
            _moveDownTouchZoomSnapPointItem = Client.Protocol.GetEndpoint<MoveDownTouchZoomSnapPointEndpoint>().GetSender(Client);
        }
        /// <summary>
        /// The new item comes back as data and is wrapped; the editor appends it to the end of its
        /// list.
        /// </summary>
        public TouchZoomSnapPointItem AddItem() => TouchZoomSnapPointItem.FromData(_addTouchZoomSnapPointItem.Send(new AddTouchZoomSnapPointRequest(ViewModel)).Item);
        /// <summary>
        /// Select keeps the order of the response, so array position i maps to remote index i.
        /// </summary>
        public TouchZoomSnapPointItem[] GetItems() => _getTouchZoomSnapPointItems.Send(new GetTouchZoomSnapPointsRequest(ViewModel)).Items.Select(TouchZoomSnapPointItem.FromData).ToArray();
        /// <summary>
        /// Sends only the index and the new float. The response is not read, so the local item
        /// keeps the value the grid wrote.
        /// </summary>
        public void UpdateItem(int index, float value) => _updateTouchZoomSnapPointItem.Send(new UpdateTouchZoomSnapPointRequest(ViewModel, index, value));
        public void OKClick() => _okClick.Send(new TouchZoomSnapPointsOKClickRequest(ViewModel));
        /// <summary>
        /// The index is sent unchecked; the editor returns early on a negative selection before
        /// calling this.
        /// </summary>
        public void RemoveItem(int index) => _removeTouchZoomSnapPointItem.Send(new RemoveTouchZoomSnapPointRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpTouchZoomSnapPointItem.Send(new MoveUpTouchZoomSnapPointRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownTouchZoomSnapPointItem.Send(new MoveDownTouchZoomSnapPointRequest(ViewModel, index));
    }
}
