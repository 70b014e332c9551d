/*
 * Turns line collection editing operations into synchronous requests to the remote designer
 * process. The constructor fetches one endpoint sender per operation from the client's protocol.
 * Each public method wraps the ViewModel proxy, plus a type name or index where needed, in a
 * request. AddItem, GetItems and GetUpdatedItem convert the returned LineItemData into LineItem;
 * the remaining methods return nothing.
 */
using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints.LineCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class LineCollectionFormClient : ViewModelClient
    {
        /// <summary>
        /// Each sender is bound to the inherited Client at construction and reused for every later
        /// call of its operation.
        /// </summary>
        private readonly AddLineEndpoint.Sender _addLineItem;
        private readonly GetLineCollectionEndpoint.Sender _getLineItems;
        private readonly GetUpdatedLineEndpoint.Sender _getUpdatedLineItem;
        private readonly LineCollectionOKClickEndpoint.Sender _okClick;
        private readonly RemoveLineEndpoint.Sender _removeLineItem;
        private readonly MoveUpLineEndpoint.Sender _moveUpLineItem;
        private readonly MoveDownLineEndpoint.Sender _moveDownLineItem;
        public LineCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addLineItem = Client.Protocol.GetEndpoint<AddLineEndpoint>().GetSender(Client);
            _getLineItems = Client.Protocol.GetEndpoint<GetLineCollectionEndpoint>().GetSender(Client);
            _getUpdatedLineItem = Client.Protocol
                .GetEndpoint<GetUpdatedLineEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<LineCollectionOKClickEndpoint>().GetSender(Client);
            _removeLineItem = Client.Protocol.GetEndpoint<RemoveLineEndpoint>().GetSender(Client);
            _moveUpLineItem = Client.Protocol.GetEndpoint<MoveUpLineEndpoint>().GetSender(Client);
            _moveDownLineItem = Client.Protocol.GetEndpoint<MoveDownLineEndpoint>().GetSender(Client);
        }
        public LineItem AddItem(string type) => LineItem.FromData(_addLineItem.Send(new AddLineRequest(ViewModel, type)).Item);
        /// <summary>
        /// Items keep server order, so each array position is the index the form later passes back
        /// for update, removal and moves.
        /// </summary>
        public LineItem[] GetItems() => _getLineItems.Send(new GetLineCollectionRequest(ViewModel)).Items.Select(LineItem.FromData).ToArray();
        public LineItem GetUpdatedItem(int index) => LineItem.FromData(_getUpdatedLineItem.Send(new GetUpdatedLineRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new LineCollectionOKClickRequest(ViewModel));
        /// <summary>
        /// The index refers to the server collection. The form sends it before changing its own
        /// list, so both use the same positions.
        /// </summary>
        public void RemoveItem(int index) => _removeLineItem.Send(new RemoveLineRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpLineItem.Send(new MoveUpLineRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownLineItem.Send(new MoveDownLineRequest(ViewModel, index));
    }
}
