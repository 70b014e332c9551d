/*
 * Pairs a light proxy with the kind name the server reports for it, so the light can be listed by
 * kind and its proxy edited in the property grid.
 */
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LightItem
    {
        public ObjectProxy Item { get; set; }
        /// <summary>
        /// Holds the kind string exactly as sent by the server.
        /// </summary>
        public string ItemType { get; set; }

        private LightItem(ObjectProxy item, string itemType)
        {
            Item = item;
            ItemType = itemType;
        }

        public override string ToString()
        {
            // The list shows only the kind name, so two lights of the same kind look identical.
            return ItemType;
        }

        internal static LightItem FromData(LightItemData itemData)
        {
            // The direct cast throws if the light data is not an object proxy; the kind string is
            // taken as given.
            return new LightItem((ObjectProxy)itemData.Light, itemData.Type);
        }
    }
}
