/*
 * Wraps a proxy to a remote line series for the ListBox. Every entry shows the same fixed text, so
 * rows are told apart only by position.
 */
using GrapeCity.Win.Spread.Protocol.Endpoints;
using Microsoft.DotNet.DesignTools.Client.Proxies;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class LineSeriesItem
    {
        public ObjectProxy Item { get; set; }

        private LineSeriesItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            return "LineSeries";
        }

        /// <summary>
        /// The only way to build an item. It casts the transferred series to ObjectProxy.
        /// </summary>
        internal static LineSeriesItem FromData(LineSeriesItemData itemData)
        {
            return new LineSeriesItem((ObjectProxy)itemData.LineSeries);
        }
    }
}
