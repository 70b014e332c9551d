/*
 * Wraps a legend area proxy sent by the server, so that it can be placed in a list box while its
 * proxy is kept for the property grid.
 */
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LegendAreaItem
    {
        public ObjectProxy Item { get; set; }

        private LegendAreaItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            // Every entry shows the same fixed text, so entries in the list differ only by
            // position.
            return "LegendArea";

        }

        internal static LegendAreaItem FromData(LegendAreaItemData itemData)
        {
            // The direct cast throws InvalidCastException if the data does not hold an object
            // proxy.
            return new LegendAreaItem((ObjectProxy)itemData.LegendArea);
        }
    }
}
