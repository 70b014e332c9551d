/*
 * Wraps one marker from the server for the collection form: Item holds the proxy shown in the
 * property grid, and ItemType is the list box text returned by ToString. FromData builds it from
 * protocol data, casting the marker to ObjectProxy.
 */
using System;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class MarkerItem
    {
        public ObjectProxy Item { get; set; }
        public string ItemType { get; set; }

        private MarkerItem(ObjectProxy item, string itemType)
        {
            Item = item;
            ItemType = itemType;
        }

        public override string ToString()
        {
            return ItemType;
        }

        internal static MarkerItem FromData(MarkerItemData itemData)
        {
            return new MarkerItem((ObjectProxy)itemData.Marker, itemData.Type);
        }
    }
}
