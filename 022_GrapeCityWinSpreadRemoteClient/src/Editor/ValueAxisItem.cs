/*
 * Wraps one value axis proxy so the list can hold it while the property grid edits the proxy.
 */
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.ValueAxisCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class ValueAxisItem
    {
        public ObjectProxy Item { get; set; }

        private ValueAxisItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            // Every entry shows the same label, so list rows differ only by their position.
            return "ValueAxis";
        }
        /// <summary>
        /// Casts the ValueAxis field of the protocol data to ObjectProxy; a non-null value of
        /// another type throws.
        /// </summary>
        internal static ValueAxisItem FromData(ValueAxisItemData itemData) => new ValueAxisItem((ObjectProxy)itemData.ValueAxis);
    }
}
