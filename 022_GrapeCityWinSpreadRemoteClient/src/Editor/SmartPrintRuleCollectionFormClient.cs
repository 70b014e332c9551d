using System.Linq;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.SmartPrintRuleCollection;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using Microsoft.DotNet.DesignTools.Client.Views;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// View-model client for the smart print rule collection dialog, with one sender per server endpoint.
    /// </summary>
    internal class SmartPrintRuleCollectionFormClient : ViewModelClient
    {
        private readonly AddSmartPrintRuleEndpoint.Sender _addSmartPrintRuleItem;
        private readonly GetSmartPrintRuleCollectionEndpoint.Sender _getSmartPrintRuleItems;
        private readonly GetUpdatedSmartPrintRuleEndpoint.Sender _getUpdatedSmartPrintRuleItem;
        private readonly SmartPrintRuleCollectionOKClickEndpoint.Sender _okClick;
        private readonly RemoveSmartPrintRuleEndpoint.Sender _removeSmartPrintRuleItem;
        private readonly MoveUpSmartPrintRuleEndpoint.Sender _moveUpSmartPrintRuleItem;
        private readonly MoveDownSmartPrintRuleEndpoint.Sender _moveDownSmartPrintRuleItem;

        public SmartPrintRuleCollectionFormClient(ObjectProxy viewModel) : base(viewModel)
        {
            _addSmartPrintRuleItem = Client.Protocol.GetEndpoint<AddSmartPrintRuleEndpoint>().GetSender(Client);
            _getSmartPrintRuleItems = Client.Protocol.GetEndpoint<GetSmartPrintRuleCollectionEndpoint>().GetSender(Client);
            _getUpdatedSmartPrintRuleItem = Client.Protocol.GetEndpoint<GetUpdatedSmartPrintRuleEndpoint>().GetSender(Client);
            _okClick = Client.Protocol.GetEndpoint<SmartPrintRuleCollectionOKClickEndpoint>().GetSender(Client);
            _removeSmartPrintRuleItem = Client.Protocol.GetEndpoint<RemoveSmartPrintRuleEndpoint>().GetSender(Client);
            _moveUpSmartPrintRuleItem = Client.Protocol.GetEndpoint<MoveUpSmartPrintRuleEndpoint>().GetSender(Client);
            _moveDownSmartPrintRuleItem = Client.Protocol.GetEndpoint<MoveDownSmartPrintRuleEndpoint>().GetSender(Client);
        }

        public SmartPrintRuleItem AddItem(string type) => SmartPrintRuleItem.FromData(_addSmartPrintRuleItem.Send(new AddSmartPrintRuleRequest(ViewModel, type)).Item);
        public SmartPrintRuleItem[] GetItems() => _getSmartPrintRuleItems.Send(new GetSmartPrintRuleCollectionRequest(ViewModel)).Items.Select(SmartPrintRuleItem.FromData).ToArray();
        public SmartPrintRuleItem GetUpdatedItem(int index) => SmartPrintRuleItem.FromData(_getUpdatedSmartPrintRuleItem.Send(new GetUpdatedSmartPrintRuleRequest(ViewModel, index)).Item);
        public void OKClick() => _okClick.Send(new SmartPrintRuleCollectionOKClickRequest(ViewModel));
        public void RemoveItem(int index) => _removeSmartPrintRuleItem.Send(new RemoveSmartPrintRuleRequest(ViewModel, index));
        public void MoveUp(int index) => _moveUpSmartPrintRuleItem.Send(new MoveUpSmartPrintRuleRequest(ViewModel, index));
        public void MoveDown(int index) => _moveDownSmartPrintRuleItem.Send(new MoveDownSmartPrintRuleRequest(ViewModel, index));
    }

    /// <summary>
    /// List entry for one smart print rule proxy; the row shows the rule's type name.
    /// </summary>
    public class SmartPrintRuleItem
    {
        private SmartPrintRuleItem(ObjectProxy item) => Item = item;

        public ObjectProxy Item { get; }

        public override string ToString() => Item == null ? string.Empty : Item.TypeIdentity.Name;

        internal static SmartPrintRuleItem FromData(SmartPrintRuleItemData itemData) => new SmartPrintRuleItem((ObjectProxy)itemData.SmartPrintRule);
    }
}
