/*
 * Wraps remote chart data for display and carries each chart collection request to the server.
 * SpreadChartCollectionFormClient resolves one sender per protocol endpoint when it is built, then
 * each public method sends a request naming the view model, adding an index or a type name where
 * needed. Results come back as item data, which SpreadChartItem.FromData turns into a proxy plus
 * display text for the list box.
 */
using System.Linq;
using Ja = GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class SpreadChartItem
    {
        /// <summary>
        /// Private so items are built through FromData, and the text is required because it is what
        /// the list shows.
        /// </summary>
        private SpreadChartItem(
            Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy item,
            string text)
        {
            this.Item = item;
            this.Text = text ?? throw new System.ArgumentNullException(nameof(text));
        }

        public Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy Item { get; set; }
        public string Text { get; }

        /// <summary>
        /// List boxes call ToString to draw entries, so the server-supplied text is what the user
        /// sees.
        /// </summary>
        public override string ToString() => Text;

        /// <summary>
        /// The chart is cast through object to ObjectProxy, so a value of another type throws
        /// InvalidCastException here, while a null chart passes through as null.
        /// </summary>
        internal static SpreadChartItem FromData(
            GrapeCity.Win.Spread.Protocol.Endpoints.SpreadChartItemData itemData) => new SpreadChartItem((Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy)(object)itemData.SpreadChart, itemData.Text);
    }

    internal class SpreadChartCollectionFormClient : Microsoft.DotNet.DesignTools.Client.Views.ViewModelClient
    {
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.AddSpreadChartRequest, Ja.AddSpreadChartResponse>.Sender _addSpreadChartItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.GetSpreadChartCollectionRequest, Ja.GetSpreadChartCollectionResponse>.Sender _getSpreadChartItems;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.GetUpdatedSpreadChartRequest, Ja.GetUpdatedSpreadChartResponse>.Sender _getUpdatedSpreadChartItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.SpreadChartCollectionOKClickRequest, Ja.SpreadChartCollectionOKClickResponse>.Sender _okClick;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.RemoveSpreadChartRequest, Ja.RemoveSpreadChartResponse>.Sender _removeSpreadChartItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.MoveUpSpreadChartRequest, Ja.MoveUpSpreadChartResponse>.Sender _moveUpSpreadChartItem;
        private readonly Microsoft.DotNet.DesignTools.Protocol.Endpoints.Endpoint<Ja.MoveDownSpreadChartRequest, Ja.MoveDownSpreadChartResponse>.Sender _moveDownSpreadChartItem;

        public SpreadChartCollectionFormClient(
            Microsoft.DotNet.DesignTools.Client.Proxies.ObjectProxy viewModel)
            : base(viewModel)
        {
            // Senders are looked up once here and reused by every call on this client.
            _addSpreadChartItem = Client.Protocol.GetEndpoint<Ja.AddSpreadChartEndpoint>().GetSender(Client);
            _getSpreadChartItems = Client.Protocol.GetEndpoint<Ja.GetSpreadChartCollectionEndpoint>().GetSender(Client);
            _getUpdatedSpreadChartItem = Client.Protocol.GetEndpoint<Ja.GetUpdatedSpreadChartEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<Ja.SpreadChartCollectionOKClickEndpoint>().GetSender(Client);
            _removeSpreadChartItem = Client.Protocol.GetEndpoint<Ja.RemoveSpreadChartEndpoint>().GetSender(Client);
            _moveUpSpreadChartItem = Client.Protocol.GetEndpoint<Ja.MoveUpSpreadChartEndpoint>().GetSender(Client);
            _moveDownSpreadChartItem = Client.Protocol.GetEndpoint<Ja.MoveDownSpreadChartEndpoint>().GetSender(Client);
        }

        public SpreadChartItem[] GetItems()
        {
            Ja.GetSpreadChartCollectionResponse response = _getSpreadChartItems.Send(new Ja.GetSpreadChartCollectionRequest(ViewModel));
            // Converts the returned entries in order, so array positions match the remote
            // collection's indexes.
            return response.Items.Select(i => SpreadChartItem.FromData(i)).ToArray();
        }

        /// <summary>
        /// The response is discarded, and the caller updates its own list after this returns.
        /// </summary>
        public void MoveUp(int index) =>
            _ = _moveUpSpreadChartItem.Send(new Ja.MoveUpSpreadChartRequest(ViewModel, index));

        public void MoveDown(int index) =>
            _ = _moveDownSpreadChartItem.Send(new Ja.MoveDownSpreadChartRequest(ViewModel, index));

        /// <summary>
        /// Fetches the item at the index again so edited properties show up in its text.
        /// </summary>
        public SpreadChartItem GetUpdatedItem(int index)
        {
            Ja.GetUpdatedSpreadChartResponse response = _getUpdatedSpreadChartItem.Send(new Ja.GetUpdatedSpreadChartRequest(ViewModel, index));
            return SpreadChartItem.FromData(response.Item);
        }

        /// <summary>
        /// The type name comes from the form's chart type list.
        /// </summary>
        public SpreadChartItem AddItem(string itemType)
        {
            Ja.AddSpreadChartResponse response = _addSpreadChartItem.Send(new Ja.AddSpreadChartRequest(ViewModel, itemType));
            return SpreadChartItem.FromData(response.Item);
        }

        public void RemoveItem(int index) =>
            _ = _removeSpreadChartItem.Send(new Ja.RemoveSpreadChartRequest(ViewModel, index));

        /// <summary>
        /// Sends the confirmation with only the view model, and nothing from the response is used.
        /// </summary>
        public void OKClick()
        {
            _ = _okClick.Send(new Ja.SpreadChartCollectionOKClickRequest(ViewModel));
        }
    }
}
