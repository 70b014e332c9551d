/*
 * Pairs a proxy to a remote line object with its type name, so a ListBox can show the type while
 * the property grid edits the proxy through Item.
 */
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LineItem
    {
        public ObjectProxy Item { get; set; }
        public string ItemType { get; set; }

        private LineItem(ObjectProxy item, string itemType)
        {
            Item = item;
            ItemType = itemType;
        }

        public override string ToString()
        {
            return ItemType;
        }

        /// <summary>
        /// Casts the transferred line to ObjectProxy. Because the constructor is private, this is
        /// the only way to create an item.
        /// </summary>
        internal static LineItem FromData(LineItemData itemData)
        {
            return new LineItem((ObjectProxy)itemData.Line, itemData.LineType);
        }
    }
}
