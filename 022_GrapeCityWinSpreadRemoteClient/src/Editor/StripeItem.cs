/*
 * Wraps the object proxy of one stripe so a list can hold it and show it under a fixed label.
 */
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.StripeCollection;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class StripeItem
    {
        public ObjectProxy Item { get; set; }

        private StripeItem(ObjectProxy item)
        {
            Item = item;
        }

        public override string ToString()
        {
            return "Stripe";
        }
        /// <summary>
        /// Casts the Stripe field of the protocol data to ObjectProxy; a non-null value of another
        /// type throws.
        /// </summary>
        internal static StripeItem FromData(StripeItemData itemData) => new StripeItem((ObjectProxy)itemData.Stripe);
    }
}
