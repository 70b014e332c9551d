/*
 * Client-side view model for the alternating row collection form, turning each form action into
 * one request about the same view model proxy. Three endpoint senders are resolved once in the
 * constructor from the client's protocol and bound to this client. The methods then fetch all
 * items, fetch one item again after an edit, or report the OK click, converting returned data into
 * AlternatingRowItem wrappers.
 */
using System.Linq;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.AlternatingRowCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    internal class AlternatingRowCollectionFormClient : ViewModelClient
    {
        private readonly Endpoint<GetAlternatingRowCollectionRequest, GetAlternatingRowCollectionResponse>.Sender
            _getAlternatingRowItems;

        private readonly Endpoint<GetUpdatedAlternatingRowRequest, GetUpdatedAlternatingRowResponse>.Sender
            _getUpdatedAlternatingRowItem;

        private readonly Endpoint<AlternatingRowCollectionOKClickRequest, AlternatingRowCollectionOKClickResponse>.Sender
            _okClick;

        public AlternatingRowCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _getAlternatingRowItems = Client.Protocol.GetEndpoint<GetAlternatingRowCollectionEndpoint>().GetSender(Client);
            _getUpdatedAlternatingRowItem = Client.Protocol.GetEndpoint<GetUpdatedAlternatingRowEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<AlternatingRowCollectionOKClickEndpoint>().GetSender(Client);
        }
        /// <summary>
        /// Items keep the order the server sends them in, and that order gives the list positions
        /// used by GetUpdatedItem.
        /// </summary>
        public AlternatingRowItem[] GetItems() => _getAlternatingRowItems.Send(new GetAlternatingRowCollectionRequest(ViewModel)).Items.Select(AlternatingRowItem.FromData).ToArray();
        /// <summary>
        /// The index is the list box position supplied by the form.
        /// </summary>
        public AlternatingRowItem GetUpdatedItem(int index) => AlternatingRowItem.FromData(_getUpdatedAlternatingRowItem.Send(new GetUpdatedAlternatingRowRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new AlternatingRowCollectionOKClickRequest(ViewModel));
    }
}
