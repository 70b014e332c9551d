/*
 * Holds one number copied from DoubleItemData.Value. The settable Value lets the property grid
 * edit it, and ToString formats it with the current culture.
 */
namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    using GrapeCity.Win.Spread.Protocol.Endpoints;
    using Microsoft.DotNet.DesignTools.Client.Proxies;


    public class DoubleItem
    {
        public double Value { get; set; }

        private DoubleItem(double value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        internal static DoubleItem FromData(DoubleItemData itemData)
        {
            return new DoubleItem(itemData.Value);
        }
    }
}
