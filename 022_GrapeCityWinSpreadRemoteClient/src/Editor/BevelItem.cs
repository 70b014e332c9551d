/*
 * Wraps one bevel proxy for display in a list. FromData casts BevelItemData.Bevel to ObjectProxy,
 * and ToString shows the proxy's type name, or an empty string when it is null.
 */
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using GrapeCity.Win.Spread.Protocol.Endpoints;
    using Microsoft.DotNet.DesignTools.Client.Proxies;


    public class BevelItem
    {
        public ObjectProxy Item { get; set; }

        private BevelItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            if (Item == null)
            {
                return string.Empty;
            }
            return Item.TypeIdentity.Name;
        }

        internal static BevelItem FromData(BevelItemData itemData)
        {
            return new BevelItem((ObjectProxy)itemData.Bevel);
        }
    }

}
