/*
 * Holds one touch zoom snap point as a plain float that a property grid can edit locally.
 */
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.Endpoints.TouchZoomSnapPoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class TouchZoomSnapPointItem
    {
        public float Value { get; set; }

        private TouchZoomSnapPointItem(float value)
        {
            Value = value;
        }

        public override string ToString()
        {
            // The list shows the number itself, so 1.5 appears as "1.5", formatted with the
            // current culture.
            return $"{Value}";
        }
        internal static TouchZoomSnapPointItem FromData(TouchZoomSnapPointData itemData) => new TouchZoomSnapPointItem(itemData.Value);
    }
}
